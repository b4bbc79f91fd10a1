/*
 * Singleton registry of the game's DataProvider instances. Initialize registers a double-to-float
 * importer with LitJson, creates the providers, then sets DataInited, which gates SaveData and
 * each provider's WriteToJson. SaveData writes every DataProviderSaved, ResetData resets the
 * IResetData ones and then saves, and DataProvider<T> finds one by type.
 */
using LitJson;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataStore : SingletonWithOutMono<DataStore>, IResetData
{
    private List<DataProvider> providers = new List<DataProvider>();
    public bool DataInited { get; set; }

    /// <summary>
    /// 数据初始化, 注册所有数据类
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        // Lets LitJson fill float fields from JSON numbers it reads as doubles.
        JsonMapper.RegisterImporter<double, float>(value => (float)value);

        RegisterDataProviders();

        // 初始化完
        DataInited = true;
    }

    public void SaveData()
    {
        if (!DataInited)
        {
            return;
        }

        // 保存数据
        var saveProviders = providers.Where(n => n is DataProviderSaved).Cast<DataProviderSaved>().ToList();
        foreach (var provider in saveProviders)
        {
            provider.WriteToJson();
        }
    }

    public void ResetData()
    {
        // Only providers that also implement IResetData are reset; the save that follows does
        // nothing before initialization finishes.
        var resetProviders = providers.Where(n => n is IResetData).Cast<IResetData>();
        foreach (var provider in resetProviders)
        {
            provider.ResetData();
        }
        SaveData();
    }

    public void ClearAllData()
    {
        // DataInited stays set, so later saves run over an empty list.
        providers.Clear();
    }

    private void RegisterDataProviders()
    {
        providers.Clear();
        RegisterDataProvider(CharacterSkinTable.Create());
        RegisterDataProvider(UserData.Create());
        RegisterDataProvider(NickNameTable.Create());
        RegisterDataProvider(UnityAdData.Create());
        RegisterDataProvider(InternetData.Create());
        RegisterDataProvider(GameSettingData.Create());
        RegisterDataProvider(RecommendGameData.Create());
        RegisterDataProvider(GameCenterData.Create());
    }

    private void RegisterDataProvider(DataProvider dp)
    {
        providers.Add(dp);
    }

    public T DataProvider<T>() where T : DataProvider
    {
        // Returns the first registered provider assignable to T, so a base type matches whichever
        // subclass was registered first; null when none match.
        for (var i = 0; i < providers.Count; i++)
        {
            var provider = providers[i];
            if (provider is T)
            {
                return provider as T;
            }
        }
        return null;
    }
}
