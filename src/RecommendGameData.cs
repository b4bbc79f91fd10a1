/*
 * Fetches and stores a list of recommended games. DownloadRecommedGameConfig requests a JSON file
 * on Start when the GameSettingData gate is open, and passes a non-empty reply to
 * RecommendGameData.LoadJson. LoadJson parses the reply, filters it and saves it; otherwise
 * RecommendGameData starts from what was saved earlier. GetRandomGame picks an enabled item
 * weighted by its Weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class DownloadRecommedGameConfig : MonoBehaviour
{
    GameSettingData _gameSettingData;
    private GameSettingData gameSettingData
    {
        get
        {
            if (_gameSettingData == null)
            {
                _gameSettingData = DataStore.instance.DataProvider<GameSettingData>();
            }
            return _gameSettingData;
        }
    }



    private void Start()
    {
        // While the gate is closed, no request is made at all.
        if (gameSettingData.CanGetWebConfig)
        {
            StartCoroutine(GetServerConfigFromWeb());
        }
    }

    System.Collections.IEnumerator GetServerConfigFromWeb()
    {
        //服务器地址
        string url = "https://config.game-host.example/json/games.json";

        // The using block disposes the request when the coroutine ends, whichever branch ran.
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            // Transport failures and HTTP error statuses are caught here.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("取服务端配置失败:" + www.error);
            }
            else
            {
                string json = www.downloadHandler.text;

                if (!string.IsNullOrEmpty(json))
                {
                    // On a parse error the exception is logged and the previously stored items are
                    // kept, since SetItems is never reached.
                    try
                    {
                        DataStore.instance.DataProvider<RecommendGameData>().LoadJson(json);

                        Debug.Log("成功取到服务端配置");
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("取服务端的Json配置: 推荐游戏列表:" + e.ToString());
                    }

                }
                else
                {
                    Debug.Log("没取到服务端的Game推荐列表配置");
                }

            }
        }
    }
}

public class RecommendGameData : DataProviderSaved
{
    [SerializeField]
    public List<RecommendGameItem> Items;

    public static RecommendGameData Create()
    {
        var instance = new RecommendGameData();

        instance.Initiailize();
        return instance;
    }

    public override void Initiailize()
    {
        base.Initiailize();

        ReadFromJson();
    }

    public void LoadJson(string json)
    {
        var recommendGameDataConfig = JsonMapper.ToObject<RecommendGameDataConfig>(new JsonReader(json));
        List<RecommendGameItem> items = recommendGameDataConfig.Games.ToList();
        SetItems(items);
    }

    public void SetItems(List<RecommendGameItem> _items)
    {

        // Drops this app's own entry and every entry without a Google Play link, then saves the
        // result.
        Items = _items.Where(n => n.BundleIdentifier != Application.identifier).ToList();

        Items.RemoveAll(n => string.IsNullOrEmpty(n.GooglePlayUrl));
        WriteToJson();
    }

    public RecommendGameItem GetRandomGame()
    {
        if (Items == null || Items.Count == 0) return null;
        var items = Items.Where(n => n.Enable).ToList();
        var totalWeight = items.Sum(n => n.Weight);
        // Example: weights 1, 3 and 6 total 10. A draw of 2.5 passes the first item at 1 and
        // reaches 4 at the second, so the second is returned. With no enabled items the total is
        // 0, the loop never runs and the final null is returned.
        var randomWeight = UnityEngine.Random.Range(0f, totalWeight);
        float weight = 0f;
        foreach (var item in items)
        {
            weight += item.Weight;
            if (randomWeight <= weight)
            {
                return item;
            }
        }
        return null;
    }
}
