/*
 * Shows one recommended game as a banner. Start picks a weighted random game and hides the panel
 * if there is none. Otherwise it loads the banner through an image cache keyed by the URL's MD5
 * and slides it in from the right. A click opens the game's Google Play link.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RecommendGamesPanel : MonoBehaviour
{
    RecommendGameItem currentItem;
    RawImage bannerImage;
    Text nameText;

    RecommendGameData _recommendGameData;
    RecommendGameData recommendGameData
    {
        get
        {
            if(_recommendGameData == null)
            {
                _recommendGameData =  DataStore.instance.DataProvider<RecommendGameData>();
            }
            return _recommendGameData;
        }
    }
    private void Awake()
    {
        bannerImage = GetComponentInChildren<RawImage>();
        nameText = GetComponentInChildren<Text>();
    }
    private void Start()
    {
        currentItem = recommendGameData.GetRandomGame();
        if(currentItem == null)
        {
            gameObject.SetActive(false);
            return;
        }
        LoadItem();
        
        // The banner starts at x 550 and eases to x -50 over two seconds, with the slight
        // overshoot that OutBack gives.
        Vector3 localPos = bannerImage.transform.localPosition;
        localPos.x = 550f;
        bannerImage.transform.localPosition = localPos;
        bannerImage.transform.DOLocalMoveX(-50f, 2f).SetEase(Ease.OutBack);
    }
    void LoadItem()
    {
        var url = currentItem.BannerImageUrl;
        var key = CacheImage.GetMD5WithString(url);
        CacheImage.Cache(this, CacheEvent).DownLoad(url,key);
        nameText.text = currentItem.Name;
    }
    void CacheEvent(Texture2D t)
    {
        bannerImage.texture = t;
    }
    public void OnBannerBtnClicked()
    {
        Application.OpenURL(currentItem.GooglePlayUrl);
    }
}
