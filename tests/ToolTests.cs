/*
 * Checks helpers built directly by each test: the INT number type with unit suffixes, JsonData
 * readers, XML and timestamp conversion, timers, stencil mask allocation, the area mesh, and small
 * MonoBehaviours and animator state behaviours run through EngineLoop frames. TimerManager is
 * ticked by hand; only the last test boots the game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ToolTests : GameTest
{
    /// <summary>
    /// Rows: 1500 and 2,500,000 move into K and M; 9.999 shows 9.99 and 55.55 shows 55.5, cut to
    /// three digits, not rounded; units 5 and 31 add AA and AAA.
    /// </summary>
    [Theory]
    [InlineData(1500f, 0, "1.50K")]
    [InlineData(2500000f, 0, "2.50M")]
    [InlineData(9.999f, 0, "9.99")]
    [InlineData(55.55f, 0, "55.5")]
    [InlineData(1f, 5, "1.00AA")]
    [InlineData(1f, 31, "1.00AAA")]
    public void IntCarriesUnitsAndTruncatesItsText(float number, int unit, string text)
    {
        Assert.Equal(text, new INT(number, unit).ToString());
    }

    [Fact]
    public void IntArithmeticAlignsUnits()
    {
        var k = new INT(1.5f, EINTUnitType.K);
        // Units are aligned before adding: 1.5K plus 500 is 2K in either order.
        Assert.Equal(new INT(2, EINTUnitType.K), k + new INT(500));
        Assert.Equal(new INT(2, EINTUnitType.K), new INT(500) + k);
        Assert.Equal("200", (new INT(1.2f, EINTUnitType.K) - new INT(1, EINTUnitType.K)).ToString());
        Assert.Equal(new INT(1, EINTUnitType.K), k - new INT(500));
        // 500 minus 1.5K gives zero rather than a negative value.
        Assert.Equal(INT.zero, new INT(500) - k);
        Assert.Equal(new INT(4.5f, EINTUnitType.K), k * 3);
        // A product below one unit drops a unit: 0.5K becomes 500.
        Assert.Equal(new INT(500), new INT(0.5f, EINTUnitType.K) * 1);
        Assert.Equal(new INT(750), k / 2);
        Assert.Throws<Exception>(() => k / 0f);
        // INT over INT gives a plain float ratio: 1500/1.5 = 1000 and 1.5/1500 = 0.001, compared
        // to six places.
        Assert.Equal(1000f, k / new INT(1.5f));
        Assert.Equal(0.001f, new INT(1.5f) / k, 6);
        // Zero over zero gives 0, but a nonzero value over zero throws.
        Assert.Equal(0f, INT.zero / INT.zero);
        Assert.Throws<Exception>(() => k / INT.zero);
        Assert.True(k > new INT(999) && new INT(999) < k && new INT(1500) >= k && INT.one <= k);
        Assert.False(new INT(999) > k);
        Assert.Equal(1500f, k.ToFloat());
    }

    [Fact]
    public void JsonReadersConvertAndFallBack()
    {
        var d = JsonMapper.ToObject("{\"i\":7,\"s\":\"TRUE\",\"f\":\"3.5\",\"n\":null,\"v\":[1,2],\"a\":[10,20,30],\"p\":[1500,0],\"e\":\"M\"}");
        Assert.Equal(7L, (long)d.Get("i"));
        Assert.Equal(7.0, (double)d.Get("i"));
        Assert.Equal(7m, (decimal)d.Get("i"));
        // The string "TRUE" reads as true, and "3.5" reads as a float.
        Assert.True((bool)d.Get("s"));
        Assert.Equal(3.5f, (float)d.Get("f"));
        // "3.5" does not read as an int, so the default 4 is returned.
        Assert.Equal(4, (int)d.Get("f", 4));
        Assert.Equal(9, (int)d.Get("missing", 9));
        // A missing value takes a default of another type.
        Assert.True((bool)d.Get("missing", 1));
        Assert.Equal(5L, (long)d.Get("missing", 5));
        Assert.Equal(2.0, (double)d.Get("missing", 2));
        Assert.Equal(1.5m, (decimal)d.Get("missing", 1.5m));
        var time = new DateTime(2020, 5, 6, 7, 8, 9);
        Assert.Equal(time, (DateTime)d.Get("missing", time));
        // Numbers are timestamps in seconds.
        Assert.Equal(new DateTime(1970, 1, 1, 0, 1, 0), (DateTime)d.Get("missing", 60.0));
        Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 7), (DateTime)d.Get("i"));
        // A JSON null reads as an empty string.
        Assert.Equal("", (string)d.Get("n"));
        // A two-element array gives value and unit: [1500, 0] becomes 1.50K.
        Assert.Equal("1.50K", ((INT)d.Get("p")).ToString());
        Assert.Equal(new Vector3(1, 2, 0), d.GetVector3("v"));
        Assert.Equal(new[] { 10, 20, 30 }, d.GetIntArray("a"));
        Assert.Empty(d.GetIntArray("missing"));
        // Index 2 gives 20 and index 5, past the end, gives the last value 30.
        Assert.Equal(20f, d.GetFloatValue("a", 2));
        Assert.Equal(30f, d.GetFloatValue("a", 5));
        Assert.Equal(1f, d.GetFloatValue("missing", 1, 1f));
        Assert.Throws<Exception>(() => ((JsonData)null).Get("i"));
        Assert.Equal(EINTUnitType.M, d.ToEnum<EINTUnitType>("e"));
        Assert.Equal(EINTUnitType.None, "".ToEnum<EINTUnitType>());
        // Enum parsing is case-sensitive, so lowercase m throws.
        Assert.Throws<ArgumentException>(() => "m".ToEnum<EINTUnitType>());
    }

    [Fact]
    public void XmlAndTimestampsRoundTrip()
    {
        var xml = CustomXMLData.getInstance();
        var text = xml.SerializeObject(new[] { 3, 1, 2 }, typeof(int[]));
        // SerializeObject also prints its XML, which is found in Printed.
        Assert.Contains(text, Printed);
        Assert.Equal(new[] { 3, 1, 2 }, (int[])xml.DeserializeObject(text, typeof(int[])));
        // The save folder may not exist yet, and the file write needs it.
        Directory.CreateDirectory(DataPath);
        var file = Path.Combine(DataPath, "a.xml");
        xml.SerializeObjectXML(new[] { 5 }, typeof(int[]), file);
        Assert.Equal(new[] { 5 }, (int[])xml.DeserializeObject(File.ReadAllText(file), typeof(int[])));

        var time = new DateTime(2020, 5, 6, 7, 8, 9);
        // Seconds since the epoch: one minute gives 60.
        Assert.Equal(60L, new DateTime(1970, 1, 1, 0, 1, 0).GetTimeStamp());
        Assert.Equal(time, time.GetTimeStamp().GetTime());
    }

    [Fact]
    public void TimersFireOnceAfterTheirSteps()
    {
        var timers = new GameObject("TimerManager").AddComponent<TimerManager>();
        int fired = 0, arg = 0;
        timers.SetTimer(0.05f, () => fired++);
        timers.SetTimer(0.01f, x => arg = x, 5);
        // One Tick fires the 0.01 s timer with argument 5 but not the 0.05 s one; three ticks fire
        // that one once.
        timers.Tick();
        Assert.Equal((0, 5), (fired, arg));
        timers.Tick();
        timers.Tick();
        Assert.Equal(1, fired);
        timers.SetTimer(0.01f, () => fired++);
        // Clearing drops the pending timer, so fired stays 1.
        timers.ClearTimers();
        timers.Tick();
        Assert.Equal(1, fired);

        // fired already holds 1; with a 0.5 s wait, 0.4 s of ticks fires nothing and 0.8 s fires
        // it once more.
        var noPause = new NoPauseTimer(0.5f, () => fired++);
        noPause.Tick(0.2f);
        noPause.Tick(0.2f);
        Assert.Equal(1, fired);
        noPause.Tick(0.2f);
        noPause.Tick(0.2f);
        Assert.Equal(2, fired);
    }

    [Fact]
    public void AutoDestoryDestroysItsObjectAndRunsItsHandler()
    {
        new GameObject("TimerManager").AddComponent<TimerManager>();
        var go = new GameObject("Effect");
        var auto = go.AddComponent<AutoDestory>();
        auto.WaitSecond = 0.4f;
        bool ran = false;
        auto.on_destory += () => ran = true;
        // Each frame both Steps the engine and ticks the timers; 15 frames is short of 0.4 s and
        // 25 is past it.
        Ticked(15);
        Assert.False(go == null || ran);
        Ticked(10);
        // Unity's overloaded == makes a destroyed object compare equal to null.
        Assert.True(go == null && ran);
    }

    static void Ticked(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.Step();
            Singleton<TimerManager>.Instance.Tick();
        }
    }

    [Fact]
    public void StencilMasksGoToTheLeastUsed()
    {
        for (int i = 0; i < 8; i++)
        {
            StencilMaskGenerator.GetStencilMask();
        }
        // After eight masks are taken, releasing 16 leaves it least used, so it is handed out
        // next.
        StencilMaskGenerator.ReleaseStencilMask(16);
        Assert.Equal(16, StencilMaskGenerator.GetStencilMask());
        Assert.Equal(2, StencilMaskGenerator.GetStencilMask(1));
        Assert.Equal(1, StencilMaskGenerator.GetStencilMask());
    }

    [Fact]
    public void MeshIsAFanAroundTheCentre()
    {
        var mesh = MeshGenerator.GenerateMesh(new List<Vector3> { new(0, 0, 0), new(2, 0, 0), new(2, 0, 2), new(0, 0, 2) });
        // Vertex 0 is the centre (1,0,1); the four corners follow as 1 to 4.
        Assert.Equal(new Vector3(1, 0, 1), mesh.vertices[0]);
        // Each triangle starts at the centre, and the last one closes back to corner 1.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 1 }, mesh.triangles);
    }

    [Fact]
    public void SearchBoneFindsADeepChild()
    {
        var root = new GameObject("Root").transform;
        var arm = new GameObject("Arm").transform;
        var hand = new GameObject("Hand").transform;
        arm.SetParent(root);
        hand.SetParent(arm);
        Assert.Same(hand, root.SearchBone("Hand"));
        // The search also matches the root itself and returns null when no name matches.
        Assert.Same(root, root.SearchBone("Root"));
        Assert.Null(root.SearchBone("Leg"));
    }

    [Fact]
    public void GrayUsesTheSharedGrayMaterial()
    {
        var image = new GameObject("Image").AddComponent<Image>();
        image.Gray(true);
        Assert.Equal("UISpritesDefaultGray", image.material.name);
        image.Gray(false);
        // Turning gray off clears the material back to null.
        Assert.Null(image.material);
    }

    [Fact]
    public void MultiDisplayNeedsAnActiveSecondDisplay()
    {
        // Display.displays is static, so it is restored in finally for later tests.
        var old = Display.displays;
        try
        {
            Assert.False(MultiDisplayUtils.IsMultiDisplay());
            Display.displays = new[] { new Display(), new Display(false) };
            Assert.False(MultiDisplayUtils.IsMultiDisplay());
            Display.displays[1].Activate();
            Assert.True(MultiDisplayUtils.IsMultiDisplay());
        }
        finally
        {
            Display.displays = old;
        }
    }

    [Fact]
    public void SortLayerSetAppliesItsLayerOnAwake()
    {
        var prefab = EngineLoop.BuildAsset(() =>
        {
            var go = new GameObject("Shadow", typeof(MeshRenderer));
            go.AddComponent<SortLayerSet>().layer_name = "Shadow";
            return go;
        });
        // Instantiate runs Awake, which sets the renderer's sorting layer from layer_name.
        Assert.Equal("Shadow", UnityEngine.Object.Instantiate(prefab).GetComponent<MeshRenderer>().sortingLayerName);
        // An object with no renderer must not log an error.
        new GameObject("Empty").AddComponent<SortLayerSet>();
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AutoHideHidesAfterItsLifeTimeOnEachEnable()
    {
        var go = new GameObject("Message");
        go.SetActive(false);
        go.AddComponent<AutoHide>().LifeTime = 0.5f;
        // Each enable restarts the countdown: still shown at 0.4 s, hidden by 0.6 s, on both
        // rounds.
        for (int i = 0; i < 2; i++)
        {
            go.SetActive(true);
            Run(0.4f);
            Assert.True(go.activeSelf);
            Run(0.2f);
            Assert.False(go.activeSelf);
        }
    }

    [Fact]
    public void ChangeImageAlphaFadesOverSixTenths()
    {
        var image = new GameObject("Image").AddComponent<Image>();
        image.gameObject.AddComponent<ChangeImageAlpha>().ChangeAlpha(0f);
        Run(0.3f);
        // Half-way through the fade alpha lies between the ends; by 0.62 s it is 0.
        Assert.InRange(image.color.a, 0.01f, 0.99f);
        Run(0.32f);
        Assert.Equal(0f, image.color.a);
        // An object with no Image must not log an error.
        new GameObject("NoImage").AddComponent<ChangeImageAlpha>().ChangeAlpha(0f);
        Run(0.1f);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ChangeSkinBtnStarSpinsThenFades()
    {
        var star = new GameObject("SkinButton", typeof(RectTransform)).AddComponent<Image>();
        star.gameObject.AddComponent<ChangeSkinBtn>();
        Run(0.5f);
        // By 0.5 s the star has spun but not faded; by 1.6 s its alpha is falling.
        Assert.NotEqual(0f, star.transform.eulerAngles.z);
        Assert.Equal(1f, star.color.a);
        Run(1.1f);
        Assert.InRange(star.color.a, 0.01f, 0.99f);
    }

    [Fact]
    public void MessageTextShowSetsHideAfterShowSecond()
    {
        var show = ScriptableObject.CreateInstance<MessageTextShowBegaviour>();
        show.ShowSecond = 0.5f;
        var animator = new GameObject("MessageText").AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController()
            .AddState("Show", show).AddState("Hidden").AddTransition("Show", "Hidden", "Hide", null);
        // With ShowSecond 0.5 the Hide trigger fires between 0.4 s and 0.6 s, moving to Hidden.
        Run(0.4f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Show"));
        Run(0.2f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Hidden"));
    }

    [Fact]
    public void HomeActionsPickARandomActionAndComeBack()
    {
        var idle = ScriptableObject.CreateInstance<HomePageRandomActionBehaviour>();
        var back = ScriptableObject.CreateInstance<HomePageBackActionBehaviour>();
        idle.minTime = idle.maxTime = back.minTime = back.maxTime = 0.3f;
        var controller = new RuntimeAnimatorController().AddState("Idle", idle).AddState("Action", back);
        for (int i = 0; i < 6; i++)
        {
            // Idle moves to Action for Action values 0 to 5; value 100 leads back to Idle.
            controller.AddTransition("Idle", "Action", "Action", i);
        }
        controller.AddTransition("Action", "Idle", "Action", 100);
        var animator = new GameObject("HomeCharacter").AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        Run(0.2f);
        // While idle the parameter is 100; after the 0.3 s wait a value 0 to 5 is drawn and the
        // state moves to Action.
        Assert.Equal(100, animator.GetInteger("Action"));
        Run(0.2f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Action"));
        Assert.InRange(animator.GetInteger("Action"), 0, 5);
        Run(0.4f);
        // After the action's 0.3 s the parameter is set back to 100 and the state returns to Idle.
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.Equal(100, animator.GetInteger("Action"));
    }

    [Fact]
    public void DirectActionTransformIsSetOnStart()
    {
        var direct = new GameObject("Player").AddComponent<ETCSetDirectActionTransform>();
        direct.axisName1 = "Horizontal";
        // The transform is registered in Start, so nothing is set before the first Step.
        Assert.Null(ETCInput.GetAxisDirecTransform("Horizontal"));
        EngineLoop.Step();
        Assert.Same(direct.transform, ETCInput.GetAxisDirecTransform("Horizontal"));
    }

    [Fact]
    public void VibrateEventShakesTheHandheld()
    {
        Boot();
        Assert.DoesNotContain("Vibrate", Printed);
        // The vibrate handler is registered during Boot and prints Vibrate when the event is
        // broadcast.
        EventCenter.Broadcast(EventDefine.OnHandheldVibrate);
        Assert.Contains("Vibrate", Printed);
    }
}
