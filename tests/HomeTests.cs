/*
 * Tests the home scene end to end. Each test writes UserData fields before Boot, then drives the
 * UI by invoking button onClick handlers and reads back text, panel state, character materials and
 * saved data. Helpers look objects up by name, so renaming a scene object breaks these tests.
 * Persistence is checked by calling DataStore.instance.UnInitialize and then reading User again,
 * so what follows checks what was saved rather than the old in-memory object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{
    /// <summary>
    /// Each access goes through DataStore again, so after UnInitialize it returns the provider of
    /// the new store state rather than a held reference.
    /// </summary>
    static UserData User => DataStore.instance.DataProvider<UserData>();

    /// <summary>
    /// The play count at which the rate panel appears; tests set PlayCombatCount relative to it, so
    /// they follow any change to the setting.
    /// </summary>
    static int RateAfter => DataStore.instance.DataProvider<GameSettingData>().AskRateAfterPlayCount;

    static void Tap(string button)
    {
        // Calls the handler directly, skipping input, raycasts and the interactable flag;
        // GameObject.Find skips inactive objects, so a hidden button throws NullReferenceException
        // here.
        Find<Button>(button).onClick.Invoke();
    }

    static GameObject Panel(string name)
    {
        // Transform.Find under Canvas also reaches inactive children, which GameObject.Find would
        // miss, so panels whose active state is asserted are looked up this way.
        return GameObject.Find("Canvas").transform.Find(name).gameObject;
    }

    static string Message()
    {
        var message = Panel("MessageText");
        // Null when the message object is hidden, so comparing with expected text fails both for
        // wrong text and for no message.
        return message.activeSelf ? message.GetComponent<Text>().text : null;
    }

    static Material Worn(string part)
    {
        // Callers compare the material's name with SkinName or FaceName, so material names must
        // match those values.
        return GameObject.Find("HomeCharacter").transform.Find(part).GetComponent<SkinnedMeshRenderer>().material;
    }

    /// <summary>
    /// Rows trace the rule: in the first, score 0 is dropped and both kill lines show; in the
    /// second, both kill records are 0, leaving only the score with two decimals after a leading
    /// line break.
    /// </summary>
    [Theory]
    [InlineData(3, 0f, 12, "最佳击杀：3\r\n生涯击杀：12")]
    [InlineData(0, 87.5f, 0, "\r\n最佳成绩：87.50%")]
    public void RecordTextShowsOnlyTheRecordsAboveZero(int maxKill, float maxScore, int totalKill, string expected)
    {
        User.MaxKillRecord = maxKill;
        User.MaxScoreRecord = maxScore;
        // This adds to the stored total; each test has a fresh save folder, so adding 12 gives 12.
        User.AddTotalKillCount(totalKill);
        Boot();
        Assert.Equal(expected, Find<Text>("RecordText").text);
    }

    /// <summary>
    /// Rows: after one match online the level loads; on the first match it loads even offline;
    /// after one match offline it stays home and shows the network message.
    /// </summary>
    [Theory]
    [InlineData(1, false, true)]
    [InlineData(0, true, true)]
    [InlineData(1, true, false)]
    public void StartGameNeedsTheAdsOnlineAfterTheFirstMatch(int plays, bool offline, bool loads)
    {
        User.PlayCombatCount = plays;
        Advertisement.Offline = offline;
        Boot();
        Tap("StartButton");
        // One Step lets the requested scene load take effect before the active scene is read.
        EngineLoop.Step();
        Assert.Equal(loads ? "Level_001" : Scenes.Home, SceneManager.GetActiveScene().name);
        if (!loads)
        {
            Assert.Equal("信号不好，请检查网络...", Message());
        }
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheSkinAdGivesARandomSkinForAnHourOnTheHomeCharacter()
    {
        Boot();
        var panel = Panel("AskChangeSkinAlertPanel");
        Tap("SkinButton");
        Assert.True(panel.activeSelf);
        Tap("WatchAdButton");
        Tap("CloseSkinPanelButton");
        Tap("SkinButton");
        Assert.False(panel.activeSelf);

        EngineLoop.Step();
        var skin = User.CurrentSkin;
        // The lower bound leaves a minute of slack for time passed since the grant; the upper
        // bound is read after it.
        Assert.InRange(skin.InvalidTime, DateTime.Now.AddMinutes(59), DateTime.Now.AddHours(1));
        Assert.Equal(skin.SkinName, Worn("Body").name);
        Assert.Equal(skin.FaceName, Worn("Face").name);
        Assert.True(Find<Animator>("HomeCharacter").GetCurrentAnimatorStateInfo(0).IsName("Hello"));
        Assert.Empty(EngineLoop.Errors);

        // Reloading the store shows the skin and its expiry were saved, not just held in memory.
        DataStore.instance.UnInitialize();
        Assert.Equal(skin.SkinName, User.CurrentSkin.SkinName);
        Assert.False(User.CurrentSkin.IsInvalid);
    }

    /// <summary>
    /// Rows: 30 minutes left keeps the skin on; one minute past expiry leaves the default body.
    /// </summary>
    [Theory]
    [InlineData(30, true)]
    [InlineData(-1, false)]
    public void ASavedSkinIsPutOnOnlyUntilItExpires(int minutesLeft, bool worn)
    {
        var skin = DataStore.instance.DataProvider<CharacterSkinTable>().GetRandomSkin();
        skin.InvalidTime = DateTime.Now.AddMinutes(minutesLeft);
        User.SetSkin(skin);
        // Unloading before Boot makes the home character read the skin from saved data.
        DataStore.instance.UnInitialize();
        Boot();
        Assert.Equal(worn, Worn("Body").name == skin.SkinName);
    }

    [Fact]
    public void ASkinOfASecondModeIsPutOn()
    {
        var table = DataStore.instance.DataProvider<CharacterSkinTable>();
        // The private Modes list is read by reflection to add a second mode whose skin and face
        // paths are swapped against their names, so the asserts show the body takes Face01 and the
        // face takes Skin01 from that mode's lists.
        var modes = (List<CharacterSkinTableItem>)typeof(CharacterSkinTable).GetField("Modes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(table);
        modes.Add(new CharacterSkinTableItem { Name = "Cat", SkinMaterials = new[] { "Materials/Faces/Face01" }, FaceMaterials = new[] { "Materials/Skins/Skin01" } });
        var skin = table.GetRandomSkin();
        // Draws until the added mode is picked; the Random seed from GameTest keeps the draws the
        // same on every run.
        while (skin.SkinName != "Face01")
        {
            skin = table.GetRandomSkin();
        }
        skin.InvalidTime = DateTime.Now.AddMinutes(30);
        User.SetSkin(skin);
        Boot();
        Assert.Equal("Face01", Worn("Body").name);
        Assert.Equal("Skin01", Worn("Face").name);
    }

    [Fact]
    public void SettingsRenameThePlayerAndSilenceTheGame()
    {
        Boot();
        // The pooled player's name tag stays inactive and listening while home.
        var tag = new GameObject("NameTag", typeof(Text));
        // The tag is left inactive so the test shows a rename reaches a listener that is not
        // active.
        Scenes.Set(tag.AddComponent<PlayerNameText>(), "nameText", tag.GetComponent<Text>());
        tag.SetActive(false);
        var music = Find<AudioSource>("AudioManager");
        Assert.True(music.isPlaying);

        Tap("SettingsButton");
        EngineLoop.Step();
        Tap("RandomNameButton");
        var name = User.CustomGameNick;
        Assert.False(string.IsNullOrEmpty(name));
        Assert.Equal(name, tag.GetComponent<Text>().text);

        // A nickname of only spaces is not saved; the earlier random name stays.
        Find<InputField>("NickNameInputField").text = "  ";
        Find<Toggle>("MusicToggle").isOn = false;
        Find<Toggle>("SoundToggle").isOn = false;
        Tap("SaveSettingButton");
        Assert.Equal(name, User.CustomGameNick);
        // Music off stops the AudioManager source and sound off pauses the AudioListener; GameTest
        // clears that pause before each test.
        Assert.False(music.isPlaying);
        Assert.True(AudioListener.pause);

        Tap("SettingsButton");
        // Surrounding spaces are trimmed, so " Zed " is shown as "Zed".
        Find<InputField>("NickNameInputField").text = " Zed ";
        Tap("SaveSettingButton");
        Assert.Equal("Zed", tag.GetComponent<Text>().text);
        Assert.Empty(EngineLoop.Errors);
    }

    [Theory]
    [InlineData(3)]
    [InlineData(5)]
    public void RatingLightsTheStarsSavesAndThanks(int stars)
    {
        // Setting the count to the threshold makes the rate panel open on boot.
        User.PlayCombatCount = RateAfter;
        Boot();
        Tap("Star" + stars);
        for (int i = 0; i < 5; i++)
        {
            // For 3 stars, Star1 to Star3 are yellow and Star4 and Star5 black.
            Assert.Equal(i < stars ? Color.yellow : Color.black, Find<Image>("Star" + (i + 1)).color);
        }

        Tap("SubmitRateButton");
        Assert.False(Panel("AlertRatePanel").activeSelf);
        Assert.Equal("谢谢", Message());
        var store = "OpenURL: https://play.google.com/store/apps/details?id=" + Application.identifier;
        // The store page is opened only for five stars, seen as the OpenURL line in Printed.
        Assert.Equal(stars == 5, Printed.Contains(store));

        DataStore.instance.UnInitialize();
        Assert.True(User.HaveRatedGame);
        Assert.Equal(stars, User.RateGameStart);
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(0, true)]
    public void TheRatePanelWaitsForItsMatchesAndNotOnceRated(int fewer, bool rated)
    {
        // Rows: one match short of the threshold, and at the threshold but already rated; in both
        // the panel stays hidden.
        User.PlayCombatCount = RateAfter - fewer;
        User.HaveRatedGame = rated;
        Boot();
        Assert.False(Panel("AlertRatePanel").activeSelf);
    }
}
