/*
 * Animates the button's image forever: a one-second spin to -360 degrees, then a 1.2-second fade
 * of alpha to zero. The sequence yoyos, so it then fades back in and spins back.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ChangeSkinBtn : MonoBehaviour
{
    private Image starImg;
    private float rote = 0f;
    private float colors = 1f;
    private Color startColor;

    void Awake()
    {
        starImg = GetComponent<Image>();
        startColor = starImg.color;
    }

    void Start()
    {
        StarRote();
    }

    private void StarRote()
    {
        // The tweens drive plain fields, and the OnUpdate callbacks copy them onto the rotation
        // and colour, keeping the starting RGB.
        var s1 = DOTween.To(() => rote, x => rote = x, -360, 1f).SetEase(Ease.OutQuad);
        s1.OnUpdate(() =>
        {
            starImg.GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, rote);
        });


        var s2 = DOTween.To(() => colors, x => colors = x, 0f, 1.2f).SetEase(Ease.OutQuad);
        s2.OnUpdate(() =>
        {
            starImg.color = new Color(startColor.r, startColor.g, startColor.b, colors);
        });

        DOTween.Sequence().SetLoops(-1, LoopType.Yoyo).Append(s1).Append(s2);
    }
}
