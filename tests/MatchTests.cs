/*
 * Drives whole matches from the home screen. StartMatch taps Start, runs 0.1 s and by default
 * disables each EnemyController so rivals stand still; tests then steer the player through the
 * joystick's onMove, move characters by hand, or call Kill and UpdateArea directly, and check
 * scores, deaths, bulletin lines, camera targets and saved records. Combat and Player are read
 * anew from the CombatManager singleton on each access, so after a second StartMatch they refer to
 * the new match while a held reference keeps the old one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest
{
    static Combatbase Combat => Singleton<CombatManager>.Instance.combat;

    /// <summary>
    /// First PlayerController among the match's characters; First throws if there is none.
    /// </summary>
    static PlayerController Player => Combat.Characters.OfType<PlayerController>().First();

    static UserData User => DataStore.instance.DataProvider<UserData>();

    static string TextOf(string name) => Find<Text>(name).text;

    /// <summary>
    /// Joins the text of every bulletin item in the scene, one per line; FindObjectsOfType gives no
    /// order, so tests only count lines or use Contains.
    /// </summary>
    static string Bulletin => string.Join("\n", UnityEngine.Object.FindObjectsOfType<BulletinBoardPanelItem>().Select(n => n.GetComponent<Text>().text));

    /// <summary>
    /// Reads the private characterColors pool by reflection; a killed character's color is expected
    /// back in it.
    /// </summary>
    static List<Color> ColorPool => (List<Color>)typeof(Combatbase).GetField("characterColors", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Combat);

    /// <summary>Taps Start on the home screen; the rivals stand still unless told to move.</summary>
    static Character[] StartMatch(bool freeze = true)
    {
        Find<Button>("StartButton").onClick.Invoke();
        Run(0.1f);
        var rivals = Combat.Characters.OfType<EnemyController>().ToArray();
        foreach (var rival in rivals)
        {
            // A disabled EnemyController stops running its updates, so frozen rivals neither move
            // nor draw trails until a test enables them.
            rival.enabled = !freeze;
        }
        return rivals;
    }

    static void Steer(float x, float y, float seconds)
    {
        var joystick = UnityEngine.Object.FindObjectOfType<ETCJoystick>();
        // Treats each Step as 0.02 s: 1.2 s rounds to 60 steps, each with one onMove call.
        for (int i = 0; i < Mathf.RoundToInt(seconds / 0.02f); i++)
        {
            joystick.onMove.Invoke(new Vector2(x, y));
            EngineLoop.Step();
        }
    }

    static void Place(Character character, Vector3 position, float yaw)
    {
        // Sets the transform directly, so the character jumps with no movement in between.
        character.transform.position = position;
        character.transform.rotation = Quaternion.Euler(0, yaw, 0);
    }

    [Fact]
    public void StartPlacesThePlayerAndTenRivals()
    {
        Boot();
        var skin = DataStore.instance.DataProvider<CharacterSkinTable>().GetRandomSkin();
        User.CurrentSkin = new SkinItem(skin.SkinName, skin.FaceName, DateTime.Now.AddHours(1));
        StartMatch(false);
        var all = Combat.Characters;
        // There are 19 spawn points but 11 characters; 11 distinct colors means no two characters
        // share one.
        Assert.Equal(19, GameObject.Find("Ground").GetComponentsInChildren<SpawnPoint>().Length);
        Assert.Equal(10, all.OfType<EnemyController>().Count());
        Assert.Equal(11, all.Select(n => n.Color).Distinct().Count());
        Assert.All(all, n => Assert.False(string.IsNullOrEmpty(n.NickName)));
        Assert.All(all, n => Assert.NotNull(n.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial));
        Assert.Equal(skin.SkinName, Player.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.name);
        // Exactly five join lines are expected in the bulletin, though ten rivals spawn.
        Assert.Equal(5, Bulletin.Split('\n').Count(n => n.EndsWith("加入战斗")));
        Assert.Equal("战斗开始\r\n拖动屏幕控制方向", TextOf("MessageText"));
        Assert.Same(Player.transform, UnityEngine.Object.FindObjectOfType<CinemachineVirtualCamera>().Follow);
        // Starting a match raises the saved play count from 0 to 1.
        Assert.Equal(1, User.PlayCombatCount);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ALoopOutAndHomeClaimsLandAndCutsTheRivalItCrosses()
    {
        Boot();
        var rival = StartMatch()[0];
        var p = Player;
        rival.transform.position = p.transform.position + new Vector3(6, 0, 17);
        // Reset is called after the move, so it runs at the new spot.
        rival.Reset();
        float score = p.Score, rivalScore = rival.Score;
        // Up 1.2 s, right 1.2 s, down 1.6 s, left 1.6 s: the longer return legs bring the loop
        // back into the player's land, closing an area that crosses the rival placed 6 across and
        // 17 ahead.
        Steer(0, 1, 1.2f);
        Steer(1, 0, 1.2f);
        Steer(0, -1, 1.6f);
        Steer(-1, 0, 1.6f);
        Assert.True(p.Score > score * 2);
        Assert.True(p.AreaVertices.Count > 20);
        Assert.Equal($"+{p.Score - score:N2}%", TextOf("AddAreaText"));
        Assert.Equal($"1-{p.Score:N2}% {p.NickName}", TextOf("InfoText"));
        Assert.False(rival.IsDeath);
        // The rival survives with its area cut to at most 90 % of its score but above zero.
        Assert.InRange(rival.Score, 0.01f, rivalScore * 0.9f);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TouchingARivalsTrailKillsItAndTheRivalsAreToppedUp()
    {
        Boot();
        var rivals = StartMatch();
        var p = Player;
        var r = rivals[0];
        // The spawn point owned by this rival; it must be freed when the rival dies.
        var spawn = UnityEngine.Object.FindObjectsOfType<SpawnPoint>().Single(n => n.Owner == r);
        r.enabled = true;
        r.GetComponent<Animator>().enabled = false;
        var home = p.transform.position;
        // The rival heads along -z from 12 ahead and the player along +x at 5 ahead, so the
        // player's path crosses the trail the rival draws.
        Place(r, home + new Vector3(20, 0, 12), 180);
        Place(p, home + new Vector3(10, 0, 5), 90);
        Run(1.2f);
        Assert.True(r.IsDeath);
        Assert.Equal(1, p.KillCount);
        Assert.Equal("击杀", TextOf("KillMessageText"));
        Assert.Contains("击杀了", Bulletin);
        Assert.Contains("Vibrate", Printed);
        Assert.Null(spawn.Owner);
        Assert.Contains(r.Color, ColorPool);
        // One rival fewer right after the kill; with the player stopped, 4 s later the match is
        // back to 11 characters.
        Assert.Equal(10, Combat.Characters.Count);
        p.enabled = false;
        Run(4f);
        Assert.Equal(11, Combat.Characters.Count);

        // The message depends on the kill count: the second kill gives one text, and forcing the
        // count to 7 makes the next kill the eighth, giving another.
        p.Kill(rivals[1]);
        Assert.Equal("嗒啵杀", TextOf("KillMessageText"));
        p.KillCount = 7;
        p.Kill(rivals[2]);
        Assert.Equal("超神!", TextOf("KillMessageText"));
    }

    [Fact]
    public void RunningIntoItsOwnTrailIsASelfKill()
    {
        Boot();
        StartMatch();
        var p = Player;
        Run(1.5f);
        // Turning back after running 1.5 s makes the player cross its own fresh trail within the
        // next second.
        p.transform.rotation = Quaternion.Euler(0, 180, 0);
        Run(1f);
        Assert.True(p.IsDeath);
        Assert.Equal(0, p.KillCount);
        Assert.Equal("呃!", TextOf("KillMessageText"));
        Assert.Contains(p.NickName + "</color>误杀了自己", Bulletin);
        // A self-kill adds no kill and does not vibrate.
        Assert.DoesNotContain("Vibrate", Printed);
    }

    [Fact]
    public void AnAreaKillsTheRivalsItWhollyEncloses()
    {
        Boot();
        var r = StartMatch();
        var p = Player;
        // The square spans 15 each way around o. r[0] and its trail point are inside and die; r[1]
        // has a trail point 30 out and lives; r[2] stands inside with no trail added and also
        // lives.
        var o = r[0].transform.position;
        r[0].NewAreaVertices.Add(o + new Vector3(1, 0, 1));
        r[1].transform.position = o + new Vector3(3, 0, 0);
        r[1].Reset();
        r[1].NewAreaVertices.Add(o + new Vector3(30, 0, 0));
        r[2].transform.position = o - new Vector3(3, 0, 0);
        p.AreaVertices = new List<Vector3> { o + new Vector3(-15, 0, -15), o + new Vector3(-15, 0, 15), o + new Vector3(15, 0, 15), o + new Vector3(15, 0, -15) };
        // Rebuilds the 2D copy of AreaVertices, which must match before UpdateArea runs.
        p.RecreateVertices2d();
        p.UpdateArea();
        Assert.True(r[0].IsDeath);
        Assert.False(r[1].IsDeath);
        Assert.False(r[2].IsDeath);
        Assert.Equal(1, p.KillCount);
    }

    [Fact]
    public void DeathWritesTheRecordsShowsThePanelAndHomeLeadsToASecondMatch()
    {
        Boot();
        // Count 2 becomes 3 at this start and 4 at the second one.
        User.PlayCombatCount = 2;
        var r = StartMatch();
        var first = Combat;
        var p = Player;
        var ad = DataStore.instance.DataProvider<UnityAdData>();
        p.Kill(r[0]);
        float score = p.Score;
        // The game-over ad is pending while alive and cleared about 1.1 s after death; the
        // game-over panel appears only a second later.
        Assert.True(ad.IsNeedShowGameOverAd());
        r[1].Kill(p);
        Assert.Equal(score, User.MaxScoreRecord);
        Assert.Equal(1, User.MaxKillRecord);
        Assert.Equal(1, User.TotalKillCountRecord);
        Run(1.1f);
        Assert.False(ad.IsNeedShowGameOverAd());
        Assert.Null(GameObject.Find("GameOverPanel"));
        Run(1f);
        Assert.StartsWith("击杀: 1", TextOf("KillCountText"));
        Assert.StartsWith($"成绩: {score:N2}%", TextOf("AreaText"));
        Assert.Matches(@"^存活时间: \d+秒$", TextOf("TimeText"));
        // The killer's name is wrapped in a color tag with its RGBA hex.
        Assert.Equal($"击杀者: <color=#{ColorUtility.ToHtmlStringRGBA(r[1].Color)}>{r[1].NickName}</color>", TextOf("KillerText"));
        Find<Button>("HomeButton").onClick.Invoke();
        // Going home deactivates all of the first match's characters at once, before Boot reloads.
        Assert.All(first.Characters, n => Assert.False(n.gameObject.activeSelf));
        Run(0.1f);
        Assert.Contains("Scene loaded: Boot", Printed);
        Assert.Equal(Scenes.Home, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        StartMatch(false);
        Assert.NotSame(first, Combat);
        Assert.Equal(11, Combat.Characters.Count);
        Assert.Equal(4, User.PlayCombatCount);
        var before = first.Characters.ToList();
        // Picks a character of the new match that was also in the old one, showing characters are
        // reused; the old match's list must not change when it dies.
        Player.Kill(Combat.Characters.First(before.Contains));
        Run(1f);
        Assert.Equal(before, first.Characters);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheCameraFollowsTheKillerThreeSecondsLaterAndAFinishedMatchsCameraNoLonger()
    {
        Boot();
        var r = StartMatch();
        var old = UnityEngine.Object.FindObjectOfType<CinemachineVirtualCamera>();
        Player.Kill(r[0]);
        // The first match ends here, leaving its camera behind.
        UnityEngine.Object.FindObjectOfType<CombatUIManager>().GoToHomePage();
        Run(0.1f);
        r = StartMatch();
        var cam = UnityEngine.Object.FindObjectOfType<CinemachineVirtualCamera>();
        var p = Player;
        r[1].Kill(p);
        // The camera stays on the dead player until about 3 s, then moves to the killer; the old
        // match's camera still follows the old player.
        Run(2.9f);
        Assert.Same(p.transform, cam.Follow);
        Run(0.2f);
        Assert.Same(r[1].transform, cam.Follow);
        Assert.Same(p.transform, old.Follow);
    }

    [Fact]
    public void AfterASelfKillTheCameraFollowsALivingRival()
    {
        Boot();
        StartMatch();
        var cam = UnityEngine.Object.FindObjectOfType<CinemachineVirtualCamera>();
        var p = Player;
        Run(1.5f);
        p.transform.rotation = Quaternion.Euler(0, 180, 0);
        // After a self-kill there is no killer, so the camera is expected on some living rival.
        Run(4f);
        Assert.True(p.IsDeath);
        var c = cam.Follow.GetComponent<Character>();
        Assert.NotSame(p, c);
        Assert.False(c.IsDeath);
    }
}
