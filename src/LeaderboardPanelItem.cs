/*
 * Shows one leaderboard row: the character's colour as background, plus a one-based rank, the
 * score and the nickname.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPanelItem : MonoBehaviour
{
    [SerializeField]
    private Image backgroundImage;
    [SerializeField]
    private Text infoText;

    private int index;
    private Character currentCharacter;

    public void SetCharacter(Character character, int _index)
    {
        currentCharacter = character;
        index = _index;
        ReloadData();
    }

    private void ReloadData()
    {
        backgroundImage.color = currentCharacter.Color;
        // Index 0 with a score of 12.5 renders as 1-12.50% followed by the name.
        infoText.text = string.Format("{0}-{1:N2}% {2}", index + 1, currentCharacter.Score, currentCharacter.NickName);
    }

}
