using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A single feed line: fades in, then hides itself after 5 seconds.
/// </summary>
public class BulletinBoardPanelItem : MonoBehaviour
{
	[SerializeField]
	private Text infoText;

	public void Show(string msg)
	{
		infoText.text = msg;
		// A reused item drops the hide still pending or fading from its earlier message.
		CancelInvoke("Hide");
		infoText.DOKill();
		infoText.DOFade(1, 0.5f);
		gameObject.SetActive(true);
		Invoke("Hide", 5);
	}

	public void Hide()
	{
		// The object is deactivated only after the fade ends, so the item counts as in use until
		// then.
		infoText.DOFade(0, 1f).OnComplete(() =>
		{
			gameObject.SetActive(false);
		});
	}
}
