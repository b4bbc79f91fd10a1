/*
 * Kill feed that turns character death and spawn events into coloured rich-text lines and shows
 * them on a pool of BulletinBoardPanelItem children. The pool is found in Awake, where the
 * listeners are also registered; OnDestroy removes them. Each message takes the first hidden item,
 * or the last pooled item when all are showing.
 */
using UnityEngine;
using System.Linq;

public class BulletinBoardPanel : MonoBehaviour, IEvent
{
	private BulletinBoardPanelItem[] Items;
    private PlayerController _player;

    void Awake()
	{
		// GetComponentsInChildren skips inactive objects, so the items must start active; they are
		// hidden right after.
		Items = GetComponentsInChildren<BulletinBoardPanelItem>();
        AddLinsters();
		foreach (var item in Items) {
			item.gameObject.SetActive(false);
		}
	}

    void OnDestroy()
    {
        RemoveLinsters();
    }

    public void AddLinsters()
    {
        EventCenter.AddListener<Character, Character>(EventDefine.OnCharacterDeath, HandheldOnCharacterDeath);
        EventCenter.AddListener<Character>(EventDefine.OnCharacterSpawn, HandheldOnCharacterSpawn);
    }

    public void RemoveLinsters()
    {
        EventCenter.RemoveListener<Character, Character>(EventDefine.OnCharacterDeath, HandheldOnCharacterDeath);
        EventCenter.RemoveListener<Character>(EventDefine.OnCharacterSpawn, HandheldOnCharacterSpawn);
    }

    private void HandheldOnCharacterDeath(Character killer, Character death)
    {
        string msg = string.Empty;
        // When killer and victim are the same character, the self-kill wording is used instead.
        if(killer != death)
        {
            msg = "<color=#" + ColorUtility.ToHtmlStringRGBA(killer.Color) + ">" + killer.NickName + "</color>" +
                    "击杀了" + "<color=#" + ColorUtility.ToHtmlStringRGBA(death.Color) + ">" + death.NickName + "</color>";
            // Lines where either side is a PlayerController are bolded.
            if(killer is PlayerController || death is PlayerController)
            {
                msg = "<b>" + msg + "</b>";
            }
        }else
        {
            msg = "<color=#" + ColorUtility.ToHtmlStringRGBA(killer.Color) + ">" + killer.NickName + "</color>" + "误杀了自己";
        }
        
        HandledOnShowBulletinBoardMsg(msg);
    }

    private void HandheldOnCharacterSpawn(Character character)
    {
        string msg = "<color=#" + ColorUtility.ToHtmlStringRGBA(character.Color) + ">" + character.NickName + "</color>" + "加入战斗";
        HandledOnShowBulletinBoardMsg(msg);
    }

    private void HandledOnShowBulletinBoardMsg(string msg)
    {
        BulletinBoardPanelItem item;
        if(Items.Any(n => !n.gameObject.activeSelf))
        {
            item = Items.First(n => !n.gameObject.activeSelf);
        }else
        {
            item = Items.Last();
        }
        
        item.transform.SetParent(this.transform);
        item.transform.localRotation = Quaternion.identity;
        item.transform.localScale = Vector3.one;
        item.Show(msg);
        // Moving the item to the last sibling puts the newest message at the end of the panel's
        // child order.
        item.transform.SetAsLastSibling();
    }
}
