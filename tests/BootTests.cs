/*
 * Boots the game and checks that DataStore is initialised and its skin, nickname, game setting and
 * game center providers are loaded, the setting with its default of 10.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootRegistersEveryProviderFromTheResources()
    {
        Boot();
        var store = DataStore.instance;
        Assert.True(store.DataInited);
        Assert.NotNull(store.DataProvider<CharacterSkinTable>().GetRandomSkin().SkinName);
        Assert.False(string.IsNullOrEmpty(store.DataProvider<NickNameTable>().GetRandomName()));
        Assert.Equal(10, store.DataProvider<GameSettingData>().AskRateAfterPlayCount);
        Assert.NotNull(store.DataProvider<GameCenterData>());
    }
}
