/*
 * Fetches a JSON copy of the game settings from a fixed web address and overwrites the shared
 * GameSettingData with it. Start launches the download coroutine only while CanGetWebConfig is
 * set. A successful overwrite clears that flag.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;
using System.Collections;

public class DownloadGameSettingConfig : MonoBehaviour
{
    GameSettingData _gameSettingData;
    GameSettingData gameSettingData
    {
        get
        {
            // Fetched from the DataStore singleton on first use and then cached.
            if (_gameSettingData == null)
                _gameSettingData = SingletonWithOutMono<DataStore>.instance.DataProvider<GameSettingData>();
            return _gameSettingData;
        }
    }

    void Start()
    {
        if (gameSettingData.CanGetWebConfig)
            StartCoroutine(GetServerConfigFromWeb());
    }

    IEnumerator GetServerConfigFromWeb()
    {
        string url = "https://config.gamesettings.example/json/chicken.io.gamesetting.json";

        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            // Connection failures and HTTP error statuses take this branch.
            if (www.isNetworkError || www.isHttpError)
            {
                UnityEngine.Debug.Log("取服务端配置失败:" + www.error);
            }
            else
            {
                // Show results as text
                var json = www.downloadHandler.text;

                if (!string.IsNullOrEmpty(json))
                {
                    try
                    {
                        gameSettingData.RewriteThisFromJsonOverwrite(json);
                        // The flag is cleared only after the overwrite succeeds. A failed request,
                        // an empty body or an exception leaves it set, so a later Start downloads
                        // again.
                        gameSettingData.CanGetWebConfig = false;
                        Debug.Log("成功取到服务端配置");
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("取服务端的Json配置替换当前Gamesetting时出错:" + ex);
                    }
                }
                else
                {
                    Debug.Log("没取到服务端的GameSetting配置");
                }
            }
        }
    }
}
