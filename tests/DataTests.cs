/*
 * Tests saving, remote settings, recommended games and leaderboard records of the data layer.
 * Serve and direct pages writes set up responses that StartServer answers from a local
 * HttpListener on a free loopback port, where UnityWebRequest.HostOverride is pointed; each
 * request path is counted in hits, and unknown paths get 404. Requests finish on another thread,
 * so RunUntil steps the engine until a condition holds and fails after 10 seconds. Dispose shuts
 * the listener down before the base class cleans up.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DataTests : GameTest
{
    const string SettingsPath = "/json/chicken.io.gamesetting.json";
    const string GamesPath = "/json/games.json";
    /// <summary>
    /// Leaderboard ids are this prefix plus a suffix, e.g. "score".
    /// </summary>
    const string Board = "com.solbezo.chicken.io.";
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, byte[]> pages = new Dictionary<string, byte[]>();
    readonly ConcurrentDictionary<string, int> hits = new ConcurrentDictionary<string, int>();

    public override void Dispose()
    {
        // Only tests that called StartServer have a listening listener; Close runs either way.
        if (listener.IsListening)
        {
            listener.Stop();
        }
        listener.Close();
        base.Dispose();
    }

    static int FreePort()
    {
        // Port 0 lets the system pick a free port, which is released at once so the listener can
        // bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    void Serve(string path, string body)
    {
        pages[path] = Encoding.UTF8.GetBytes(body);
    }

    void StartServer()
    {
        string host = "http://127.0.0.1:" + FreePort();
        listener.Prefixes.Add(host + "/");
        listener.Start();
        UnityWebRequest.HostOverride = host;
        // Tests fill pages before calling StartServer, so this loop only reads it.
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                string path = context.Request.Url.AbsolutePath;
                hits.AddOrUpdate(path, 1, (_, n) => n + 1);
                if (pages.TryGetValue(path, out byte[] body))
                {
                    // The body is sent with the default status 200.
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        });
    }

    static void RunUntil(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 10000)
        {
            EngineLoop.Step();
            // The 5 ms pause lets the server thread and the request complete between frames.
            Thread.Sleep(5);
        }
        Assert.True(done());
    }

    static T Data<T>() where T : DataProvider
    {
        return DataStore.instance.DataProvider<T>();
    }

    static void LoadHome()
    {
        SceneManager.LoadScene(Scenes.Home);
        EngineLoop.Step();
        EngineLoop.Step();
    }

    static long Best(string id)
    {
        var board = Social.CreateLeaderboard();
        board.id = Board + id;
        board.LoadScores(null);
        // -1 when the local user has no score on that board.
        return board.localUserScore == null ? -1 : board.localUserScore.value;
    }

    [Fact]
    public void PauseSavesAndANewDataStoreReadsItBack()
    {
        Boot();
        var user = Data<UserData>();
        var skin = Data<CharacterSkinTable>().GetRandomSkin();
        user.CurrentSkin = skin;
        user.MaxKillRecord = 4;
        user.MaxScoreRecord = 37.5f;
        user.AddTotalKillCount(9);
        string nick = user.GetGameNick();

        // The pause is what saves the data; UnInitialize then drops the providers, so the next
        // Data call builds new ones that read it back.
        EngineLoop.SendApplicationPause(true);
        DataStore.instance.UnInitialize();

        Assert.NotSame(user, Data<UserData>());
        user = Data<UserData>();
        Assert.Equal(4, user.MaxKillRecord);
        Assert.Equal(37.5f, user.MaxScoreRecord);
        Assert.Equal(9, user.TotalKillCountRecord);
        Assert.Equal(nick, user.GetGameNick());
        Assert.Equal(skin.SkinName, user.CurrentSkin.SkinName);
        Assert.Equal(skin.FaceName, user.CurrentSkin.FaceName);
    }

    [Fact]
    public void SaveBeforeDataStoreIsInitialisedIsRefused()
    {
        // Marked not initialised, WriteToJson saves nothing and prints an error line starting
        // "Error: UserData".
        DataStore.instance.DataInited = false;
        Data<UserData>().WriteToJson();
        Assert.False(PlayerPrefs.HasKey("UserData"));
        Assert.Contains(Printed, line => line.StartsWith("Error: UserData"));
    }

    [Fact]
    public void RemoteSettingsOverwriteGameSettingAndHoldOffTheNextCheck()
    {
        Serve(SettingsPath, "{\"AskRateAfterPlayCount\":4,\"UnityAd_GameOverAd_IntervalMinute\":7.5}");
        StartServer();
        Boot();
        var settings = Data<GameSettingData>();
        RunUntil(() => settings.AskRateAfterPlayCount == 4);
        Assert.Equal(7.5f, settings.UnityAd_GameOverAd_IntervalMinute);
        // After a successful fetch the next check is held off.
        Assert.False(settings.CanGetWebConfig);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FailedSettingsRequestLeavesThemAsTheyWere(bool serverDown)
    {
        if (serverDown)
        {
            // A free loopback port with no listener, so the request fails.
            UnityWebRequest.HostOverride = "http://127.0.0.1:" + FreePort();
        }
        Boot();
        // Waits for two printed lines starting with 取服务端配置失败, then finds the bundled value 10
        // unchanged and further checks still allowed.
        RunUntil(() => Printed.Count(line => line.StartsWith("取服务端配置失败")) == 2);
        var settings = Data<GameSettingData>();
        Assert.Equal(10, settings.AskRateAfterPlayCount);
        Assert.True(settings.CanGetWebConfig);
    }

    [Fact]
    public void RecommendedGamesAreFilteredAndTheBannerIsShownCachedAndOpened()
    {
        string own = "{\"Name\":\"Own\",\"BundleIdentifier\":\"" + Application.identifier + "\",\"Enable\":true,\"Weight\":1.5,\"GooglePlayUrl\":\"https://play.example/own\"}";
        Serve(GamesPath, "{\"Games\":[" + own
            + ",{\"Name\":\"NoLink\",\"Enable\":true,\"Weight\":1.5}"
            + ",{\"Name\":\"Off\",\"Enable\":false,\"Weight\":1.5,\"GooglePlayUrl\":\"https://play.example/off\"}"
            + ",{\"Name\":\"Good\",\"Enable\":true,\"Weight\":1.5,\"GooglePlayUrl\":\"https://play.example/good\",\"BannerImageUrl\":\"https://cdn.example/banner.png\"}]}");
        // A minimal byte array served as the banner; the assertions below expect a texture 7 wide
        // from it.
        var png = new byte[24];
        png[1] = (byte)'P';
        png[2] = (byte)'N';
        png[3] = (byte)'G';
        png[19] = 7;
        pages["/banner.png"] = png;
        StartServer();
        Boot();
        Assert.Null(GameObject.Find("RecommendGamesPanel"));
        RunUntil(() => Data<RecommendGameData>().Items != null);
        // The entry with this app's own identifier and the one with no GooglePlayUrl are dropped;
        // Off stays in Items although disabled.
        Assert.Equal(new[] { "Off", "Good" }, Data<RecommendGameData>().Items.Select(n => n.Name));

        LoadHome();
        RunUntil(() => Find<RawImage>("BannerImage").texture != null);
        Assert.Equal(7, Find<RawImage>("BannerImage").texture.width);
        Assert.Equal("Good", Find<Text>("GameNameText").text);
        Find<Button>("BannerButton").onClick.Invoke();
        Assert.Contains("OpenURL: https://play.example/good", Printed);

        LoadHome();
        Assert.Equal(7, Find<RawImage>("BannerImage").texture.width);
        // The second home load takes the banner from the cache: still one request, and a file
        // named by CacheImage.GetMD5WithString of the URL lies in DataPath.
        Assert.Equal(1, hits["/banner.png"]);
        Assert.True(File.Exists(Path.Combine(DataPath, CacheImage.GetMD5WithString("https://cdn.example/banner.png"))));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SignInReadsTheRecordsBackFromTheLeaderboards()
    {
        // Scores reported before UserData is first read become its records.
        Social.localUser.Authenticate(null);
        Social.ReportScore(6, Board + "singleKillCount", null);
        Social.ReportScore(40, Board + "totalKillCount", null);
        Social.ReportScore(55, Board + "score", null);
        var user = Data<UserData>();
        Assert.Equal(6, user.MaxKillRecord);
        Assert.Equal(40, user.TotalKillCountRecord);
        Assert.Equal(55f, user.MaxScoreRecord);
    }

    [Fact]
    public void PlayerDeathReportsTheRecords()
    {
        Boot();
        Find<Button>("StartButton").onClick.Invoke();
        Run(0.1f);
        var characters = Singleton<CombatManager>.Instance.combat.Characters;
        var player = characters.OfType<PlayerController>().Single();
        player.KillCount = 3;
        player.Score = 42.5f;
        characters.First(n => n != player).Kill(player);
        Assert.Equal(3, Best("singleKillCount"));
        Assert.Equal(3, Best("totalKillCount"));
        // The score of 42.5 is reported as the whole number 42.
        Assert.Equal(42, Best("score"));
    }

    [Fact]
    public void RecordsOnlyGoUp()
    {
        var user = Data<UserData>();
        user.MaxKillRecord = 5;
        user.MaxKillRecord = 2;
        user.MaxScoreRecord = 30f;
        user.MaxScoreRecord = 10f;
        user.SetTotalKillCount(12);
        user.SetTotalKillCount(4);
        // Lower values written after higher ones leave the records as they were.
        Assert.Equal(5, user.MaxKillRecord);
        Assert.Equal(30f, user.MaxScoreRecord);
        Assert.Equal(12, user.TotalKillCountRecord);
    }

    [Fact]
    public void GameSettingReadsTheBundledDefaultOnlyWhenNothingWasSaved()
    {
        Data<GameSettingData>().AskRateAfterPlayCount = 4;
        Data<GameSettingData>().WriteToJson();
        Assert.Equal(4, GameSettingData.Create().AskRateAfterPlayCount);
        PlayerPrefs.DeleteAll();
        // With nothing saved, Create falls back to the bundled default of 10.
        Assert.Equal(10, GameSettingData.Create().AskRateAfterPlayCount);
    }

    [Fact]
    public void RandomGameIsAWeightedPickAmongTheEnabled()
    {
        var data = Data<RecommendGameData>();
        data.Items = new List<RecommendGameItem>
        {
            new RecommendGameItem { Name = "A", Enable = true, Weight = 1 },
            new RecommendGameItem { Name = "Off", Enable = false, Weight = 50 },
            new RecommendGameItem { Name = "B", Enable = true, Weight = 3 },
        };
        var picks = Enumerable.Range(0, 400).Select(_ => data.GetRandomGame().Name).ToList();
        Assert.DoesNotContain("Off", picks);
        // Among the enabled items B has weight 3 of 4, so about 300 of 400 picks; Off never comes
        // up despite its weight of 50, and with every item disabled the pick is null.
        Assert.InRange(picks.Count(n => n == "B"), 270, 330);
        data.Items.ForEach(n => n.Enable = false);
        Assert.Null(data.GetRandomGame());
    }
}
