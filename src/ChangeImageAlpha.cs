/*
 * Fades the attached Image to a given alpha over 0.6 seconds, doing nothing if no Image was found.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChangeImageAlpha : MonoBehaviour
{
	Image img;

	void Awake()
	{
		img = GetComponent<Image>();
	}

	public void ChangeAlpha(float _alpha)
	{
		if(img == null)
		{
			return;
		}
		img.DOFade(_alpha, 0.6f);
	}
}
