/*
 * Redraws the leaderboard on each update event. Characters sorted by descending score fill every
 * item but the last, which is kept for the PlayerController when it ranks below the shown slice.
 */
using UnityEngine;
using System.Linq;

public class LeaderboardPanel : MonoBehaviour, IEvent
{
    [SerializeField]
    private LeaderboardPanelItem[] Items;

    void Awake()
    {
        AddLinsters();
    }

    void OnDestroy()
    {
        RemoveLinsters();
    }

    public void AddLinsters()
    {
        EventCenter.AddListener(EventDefine.OnUpdateLeaderboard, HandheldOnUpdateLeaderboard);
    }

    public void RemoveLinsters()
    {
        EventCenter.RemoveListener(EventDefine.OnUpdateLeaderboard, HandheldOnUpdateLeaderboard);
    }

    private void HandheldOnUpdateLeaderboard()
    {
        var characters = Singleton<CombatManager>.Instance.combat.Characters.OrderByDescending(n => n.Score).ToList();
        var topCharacters = characters.Take(Items.Length - 1).ToArray();

        for (int i = 0; i < topCharacters.Length; i++)
        {
            Items[i].SetCharacter(characters[i], i);
        }

        int index = characters.FindIndex(n => n is PlayerController);
        var lastItem = Items.Last();
        // With five items, a player at index 6 shows in the last item as rank 7; a player inside
        // the top four, or no player at all (index -1), hides it.
        if(index >= topCharacters.Length)
        {
            lastItem.gameObject.SetActive(true);
            lastItem.SetCharacter(characters[index], index);
        }else
        {
            lastItem.gameObject.SetActive(false);
        }
    }
}
