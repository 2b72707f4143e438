/*
 * Checks the project's static helpers and engine components inside EngineTest's simulated host. It
 * covers Util's string, number, colour, reward, time and JSON helpers, StrUtil's text helpers, UI
 * and particle helpers, camera shake, pointer hit-testing, panel capture, texture resizing,
 * delayed invocation, the two singleton bases and the WebSocket event-argument types. Each test
 * builds its own GameObjects and advances time with Frames or EngineHost.Frame, so a check made
 * after a frame step depends on that many update ticks having run. Counter and Runner are host
 * types: Counter counts the singleton base's Init calls, and Runner is an empty behaviour that
 * starts coroutines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using WebSocketSharp;
using ErrorEventArgs = WebSocketSharp.ErrorEventArgs;
using Xunit;
using Bitmap = System.Drawing.Bitmap;
using DrawingColor = System.Drawing.Color;

public class Counter : MonoSingleton<Counter>
{
    /// <summary>
    /// Init adds one here, and the singleton test expects 1 after two reads of Instance, so Init
    /// must run once per created instance.
    /// </summary>
    public int inits;
    public override void Init() { inits++; }
}

/// <summary>
/// StartCoroutine needs a MonoBehaviour instance, and this empty one is used to own the capture and
/// delay coroutines.
/// </summary>
public class Runner : MonoBehaviour { }

public class HelperTests : EngineTest
{
    [Fact]
    public void Util_NumbersColoursRewardsAndRandoms()
    {
        Assert.False(Util.hasCn(null));
        Assert.False(Util.hasCn("abc"));
        Assert.True(Util.hasCn("ab中"));

        // With 300 draws it is very unlikely that 1, 2 or 3 never appears, so the set check shows
        // that rand_range includes both of its bounds.
        var seen = new HashSet<int>(Enumerable.Range(0, 300).Select(i => Util.rand_range(1, 3)));
        Assert.Equal(new[] { 1, 2, 3 }, seen.OrderBy(i => i));
        // Range(3, 5) means start at 3 with a count of 5, so rand_list(3, 7) must return each of
        // 3..7 exactly once, in any order.
        Assert.Equal(Enumerable.Range(3, 5), Util.rand_list(3, 7).OrderBy(i => i));

        // The expected results are 1.2 to 2, -1.2 to -2, and a whole 2 stays 2, so a non-integer
        // moves to the next whole number away from zero.
        Assert.Equal(new[] { 2, -2, 2 }, new[] { 1.2f, -1.2f, 2f }.Select(Util.floor_int));
        // Halves round away from zero (2.5 to 3, -2.5 to -3), unlike Math.Round's default to-even
        // rounding, which gives 2 and -2. 2.4 and -2.4 drop to 2 and -2.
        Assert.Equal(new[] { 3, -3, 2, -2 }, new[] { 2.5f, -2.5f, 2.4f, -2.4f }.Select(Util.ChineseRound));

        // The channels come from the low three bytes, read as 0xRRGGBB (0x12, 0x34, 0x56). Alpha
        // is expected to be 0xFF even though the top byte is 0x7F, so that byte is not read as
        // alpha.
        var c = Util.IntToColor(0x7F123456);
        Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0xFF }, new[] { c.r, c.g, c.b, c.a });

        // A reward string is a ';'-separated list of 'key:comma list' entries. Here key 1 maps to
        // 1,2,3 and key 2 maps to 5,6,7, and the keys keep their input order.
        var reward = Util.StringToReward("1:1,2,3;2:5,6,7");
        Assert.Equal(new[] { 1, 2 }, reward.Keys);
        Assert.Equal(new[] { 5, 6, 7 }, reward[2]);
        // The blank entry before the first ';' and the 'x' with no ':' are expected to be skipped
        // rather than throw, so key 9 is the only entry left.
        Assert.Equal(new[] { 9 }, Util.StringToReward(";x;9:9").Single(p => p.Key == 9).Value);
        Assert.Single(Util.StringToReward(";x;9:9"));

        // An 11-digit number that starts with 13 passes. A 12 prefix, only ten digits, or a comma
        // inside all fail.
        Assert.True(Util.IsPhoneNumber("13812345678"));
        Assert.False(Util.IsPhoneNumber("12812345678"));
        Assert.False(Util.IsPhoneNumber("1381234567"));
        Assert.False(Util.IsPhoneNumber("15,12345678"));

        // The displacement is reduced to a sign per axis: (2,-3) becomes (1,-1) and (-1,0) stays
        // (-1,0), so the result is not a normalised vector.
        Assert.Equal(new Vector2(1, -1), Util.GetDirVec2(new Vector3(0, 0, 0), new Vector3(2, -3, 0)));
        Assert.Equal(new Vector2(-1, 0), Util.GetDirVec2(new Vector3(1, 1, 0), new Vector3(0, 1, 0)));
    }

    [Fact]
    public void Util_TimeSpanTextsPickTheirBranch()
    {
        // Each of the five spans hits a different largest unit: days, hours, minutes, seconds, and
        // a half-second that has no whole unit.
        var spans = new[] { new TimeSpan(1, 5, 0, 0), new TimeSpan(2, 0, 0), new TimeSpan(0, 3, 0), new TimeSpan(0, 0, 4), TimeSpan.FromMilliseconds(500) };
        // Only the largest non-zero unit is printed, followed by its text key, so 1 day 5 hours
        // gives "1str_day". Half a second falls through to 0 seconds.
        Assert.Equal(new[] { "1str_day", "2str_hour", "3str_minute", "4str_second", "0str_second" }, spans.Select(Util.GetTimeSpanStr));
        // Days, hours and minutes each map to their own key, while whole seconds and the
        // sub-second span share the last key.
        Assert.Equal(new[] { "prefab_explore6", "prefab_explore7", "prefab_explore8", "prefab_explore9", "prefab_explore9" }, spans.Select(Util.GetLeftTimeSpanStr));
        // Hours do not wrap at 24: a span of 30 hours, 5 minutes and 2 seconds prints as 30:05:02.
        Assert.Equal("30:05:02", Util.GetTimeSpanStrHHMMSS(new TimeSpan(30, 5, 2)));

        // Years are chosen at 400 days and months at 61 days (2 months), then days, hours and
        // minutes. A zero span is expected to read 1 second, not 0.
        var rough = new[] { TimeSpan.FromDays(400), TimeSpan.FromDays(61), TimeSpan.FromDays(3), TimeSpan.FromHours(5), TimeSpan.FromMinutes(7), TimeSpan.Zero, TimeSpan.FromSeconds(9) };
        Assert.Equal(new[] { "1Str_Year_ago", "2Str_Month_ago", "3Str_Days_ago", "5Str_Hours_ago", "7Str_Minutes_ago", "1Str_Second_ago", "9Str_Second_ago" },
            rough.Select(Util.GetTimeSpanRoughStr));

        var left = new[] { TimeSpan.FromHours(30), TimeSpan.FromHours(3), TimeSpan.FromMinutes(5), TimeSpan.FromSeconds(-5) };
        // The one-unit text puts a negative span on the same key as minutes, while GetLeftTimeStr
        // gives all four spans distinct keys.
        Assert.Equal(new[] { "prefab_title_tower22", "prefab_title_tower20", "prefab_title_tower21", "prefab_title_tower21" }, left.Select(Util.GetLeftOneTimeStr));
        Assert.Equal(new[] { "ui_system_info20", "ui_system_info21", "ui_system_info22", "ui_system_info23" }, left.Select(Util.GetLeftTimeStr));

        var when = new DateTime(2024, 2, 29, 13, 14, 15);
        // The value has whole seconds only, so the round trip through the integer form shows that
        // second precision is kept.
        Assert.Equal(when, Util.ConvertIntToDateTime(Util.ConvertDateTimeToInt(when)));
    }

    [Fact]
    public void Util_JsonAndChineseWords_StrUtilTexts()
    {
        // The indent is four spaces. CRLF is normalised to '\n' before comparing, so either
        // newline style from FormatJsonString passes.
        Assert.Equal("{\n    \"a\": [\n        1\n    ]\n}", Util.FormatJsonString("{\"a\":[1]}").Replace("\r\n", "\n"));
        Assert.Equal("", Util.FormatJsonString(""));

        var words = Util.GenerateChineseWords(20);
        Assert.Equal(20, words.Count);
        // Every generated word must be a single character that hasCn accepts, and w is passed as
        // the message so a failure names the character.
        Assert.All(words, w => Assert.True(w.Length == 1 && Util.hasCn(w), w));

        // The string "0" is treated as no text, the same as an empty string.
        Assert.Equal("", StrUtil.GetText("0"));
        Assert.Equal("", StrUtil.GetText(""));
        // A literal backslash-n pair becomes a real newline, and a newline that is already real is
        // left alone.
        Assert.Equal("line\nnext", StrUtil.GetText(@"line\nnext"));
        Assert.Equal("line\nnext", StrUtil.GetText("line\nnext"));
        // With arguments given, placeholders are filled the way string.Format fills them.
        Assert.Equal("1 of 2", StrUtil.GetText("{0} of {1}", 1, 2));
        Assert.Equal("1;2;3", StrUtil.JoinList(new List<int> { 1, 2, 3 }, ";"));
        // Chinese and Latin letters are allowed, while underscore and backslash count as illegal.
        Assert.False(StrUtil.hasIllegalCharacter("成语abc"));
        Assert.True(StrUtil.hasIllegalCharacter("a_b"));
        Assert.True(StrUtil.hasIllegalCharacter("a\\b"));
    }

    [Fact]
    public void EngineHelpers_ImageColourButtonAndParticles()
    {
        var panel = new GameObject("panel");
        var img = new GameObject("img").AddComponent<Image>();
        img.transform.SetParent(panel.transform);
        // The image is an inactive child of the panel, yet the Normal colour still clears its
        // material, so SetImageColor reaches inactive children.
        img.gameObject.SetActive(false);
        img.material = new Material();
        Util.SetImageColor(panel, Util.ImageColorType.Normal);
        Assert.Null(img.material);

        var btn = new GameObject("btn").AddComponent<Button>();
        var btnImage = btn.gameObject.AddComponent<Image>();
        var mat = new Material();
        btnImage.material = mat;
        // The button becomes non-interactable, but the image on the same object keeps the material
        // it already had.
        Util.GrayButton(btn);
        Assert.False(btn.interactable);
        Assert.Same(mat, btnImage.material);

        var fx = new GameObject("fx");
        var a = fx.AddComponent<ParticleSystem>();
        var child = new GameObject("child");
        child.transform.SetParent(fx.transform);
        var b = child.AddComponent<ParticleSystem>();
        // Playing a and then advancing ten frames makes a.time non-zero, so the zero check after
        // PlayParticleSystem shows a restart, and the child system must be playing too.
        a.Play(true);
        Frames(10);
        Util.PlayParticleSystem(fx);
        Assert.True(a.isPlaying && b.isPlaying);
        Assert.Equal(0, a.time);
    }

    [Fact]
    public void EngineHelpers_CameraShakeMovesWithinItsUnitsAndPutsTheCameraBack()
    {
        var camera = new GameObject("camera").AddComponent<Camera>();
        // Every shake sample is measured from this rest position, and the camera must return to it
        // at the end.
        camera.transform.localPosition = new Vector3(1, 2, 0);
        var effect = new GameObject("effect");
        var shake = new GameObject("shake");
        shake.transform.SetParent(effect.transform);
        var cs = shake.AddComponent<CameraShake>();
        cs.duration = 0.2f;
        cs.shakeAmount = 2;
        Frames(1);
        // The shake sits on a child of the effect object. It is expected to switch itself off
        // within one frame and stay off until it is triggered.
        Assert.False(cs.enabled);

        Util.StartCameraShaking(camera, effect);
        var moved = false;
        // Eight steps of 0.02 s (0.16 s in all) stay inside the 0.2 s duration. Each offset must
        // stay within one unit per axis even though shakeAmount is 2, and at least one step must
        // move the camera.
        for (int i = 0; i < 8; i++)
        {
            EngineHost.Frame(0.02f);
            var d = camera.transform.localPosition - new Vector3(1, 2, 0);
            Assert.InRange(Math.Abs(d.x), 0, 1);
            Assert.InRange(Math.Abs(d.y), 0, 1);
            moved |= d != Vector3.zero;
        }
        Assert.True(moved);
        // Ten more frames pass the duration, after which the component is disabled and the camera
        // is exactly back at (1, 2, 0).
        Frames(10);
        Assert.False(cs.enabled);
        Assert.Equal(new Vector3(1, 2, 0), camera.transform.localPosition);
    }

    [Fact]
    public void EngineHelpers_PointerOverUiAndPanelCapture()
    {
        var canvas = AppScene.BuildTestScene();
        var pic = GameObject.Find("pic");
        ((RectTransform)pic.transform).sizeDelta = new Vector2(100, 100);
        // The picture is a 100x100 box at local (-200, 300). In the test scene's layout the screen
        // point (160, 940) lands on it and (600, 100) lands on no UI.
        pic.transform.localPosition = new Vector3(-200, 300, 0);
        EngineHost.Pointer(new Vector3(160, 940, 0), false);
        Assert.True(Util.IsPointerOverUIObject());
        EngineHost.Pointer(new Vector3(600, 100, 0), false);
        Assert.False(Util.IsPointerOverUIObject());

        ((RectTransform)canvas.transform).sizeDelta = new Vector2(360, 640);
        var runner = new GameObject("runner").AddComponent<Runner>();
        var path = Folder + "/shots/panel.jpg";
        // Starting the coroutine writes nothing yet: the file only appears after one frame step.
        runner.StartCoroutine(Util.CapturePanelImageCoroutine(100, 50, path));
        Assert.False(File.Exists(path));
        Frames(1);
        // A capture requested at 100x50 is saved as a 200x100 JPEG, twice each dimension, with the
        // canvas set to 360x640.
        using (var jpg = new Bitmap(path))
            Assert.Equal(new System.Drawing.Size(200, 100), jpg.Size);
    }

    [Fact]
    public void EngineHelpers_ResizeKeepsNearestPixels_DelayToInvoke_Singletons()
    {
        // The 2x2 source has a different colour in each pixel and is loaded from a PNG that
        // System.Drawing encoded, so each pixel's position is known.
        var source = new Texture2D(2, 2);
        using (var bmp = new Bitmap(2, 2))
        using (var ms = new MemoryStream())
        {
            bmp.SetPixel(0, 0, DrawingColor.Red);
            bmp.SetPixel(1, 0, DrawingColor.Lime);
            bmp.SetPixel(0, 1, DrawingColor.Blue);
            bmp.SetPixel(1, 1, DrawingColor.White);
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            Assert.True(source.LoadImage(ms.ToArray()));
        }
        // Scaling 2x2 to 4x4 with nearest sampling turns each source pixel into a 2x2 block, and
        // Resize is expected to set the source's filter mode to Point.
        var resized = Util.Resize(source, 4, 4);
        Assert.Equal(FilterMode.Point, source.filterMode);
        using (var big = new Bitmap(new MemoryStream(resized.EncodeToPNG())))
        {
            Assert.Equal(4, big.Width);
            // Both sides use Bitmap coordinates, so source pixel (x, y) should fill the block at
            // columns 2x..2x+1 and rows 2y..2y+1. One pixel is checked per block: (1,1) red, (2,0)
            // lime, (0,3) blue, (3,2) white.
            Assert.Equal(DrawingColor.Red.ToArgb(), big.GetPixel(1, 1).ToArgb());
            Assert.Equal(DrawingColor.Lime.ToArgb(), big.GetPixel(2, 0).ToArgb());
            Assert.Equal(DrawingColor.Blue.ToArgb(), big.GetPixel(0, 3).ToArgb());
            Assert.Equal(DrawingColor.White.ToArgb(), big.GetPixel(3, 2).ToArgb());
        }

        var runner = new GameObject("runner").AddComponent<Runner>();
        var done = 0;
        // For the 0.1 s delay, the action must still be pending after four frames and must have
        // run exactly once after two more.
        runner.StartCoroutine(DelayToInvoke.DelayToInvokeDo(() => done++, 0.1f));
        Frames(4);
        Assert.Equal(0, done);
        Frames(2);
        Assert.Equal(1, done);

        // The plain generic singleton hands out one shared instance per type argument.
        Assert.Same(Singleton<List<int>>.Instance, Singleton<List<int>>.Instance);
        // The first access creates the object, runs Init once and parents it under an object named
        // SingletonObjects. Later reads return that same object.
        var counter = Counter.Instance;
        Assert.Same(counter, Counter.Instance);
        Assert.Equal(1, counter.inits);
        Assert.Equal("SingletonObjects", counter.transform.parent.name);
    }

    [Fact]
    public void WebSocket_CloseEventArgsReadsAndWritesTheClosePayload_ErrorEventArgsKeepsItsCause()
    {
        // A close payload holds a two-byte big-endian status code followed by a UTF-8 reason: 0x03
        // 0xE8 is 1000, then "bye".
        var bye = new CloseEventArgs(new PayloadData(new byte[] { 0x03, 0xE8 }.Concat(Encoding.UTF8.GetBytes("bye")).ToArray()));
        Assert.Equal(1000, bye.Code);
        Assert.Equal("bye", bye.Reason);

        // A one-byte payload is too short to hold a code, so Code falls back to NoStatus and
        // Reason to empty.
        var shortPayload = new CloseEventArgs(new PayloadData(new byte[] { 0x03 }));
        Assert.Equal((ushort)CloseStatusCode.NoStatus, shortPayload.Code);
        Assert.Equal("", shortPayload.Reason);

        // Building from a code writes it in the same layout, 1001 becoming 0x03 0xE9, and appends
        // the reason only when one is given. With no code at all the application data is empty.
        var built = new CloseEventArgs(1001, "going");
        Assert.Equal(new byte[] { 0x03, 0xE9 }.Concat(Encoding.UTF8.GetBytes("going")), built.PayloadData.ApplicationData);
        Assert.Equal(new byte[] { 0x03, 0xE9 }, new CloseEventArgs((ushort)1001).PayloadData.ApplicationData);
        Assert.Empty(new CloseEventArgs().PayloadData.ApplicationData);

        var cause = new InvalidOperationException("boom");
        // The message and the original exception are kept as given, and the one-argument form
        // leaves Exception null.
        var error = new ErrorEventArgs("failed", cause);
        Assert.Equal("failed", error.Message);
        Assert.Same(cause, error.Exception);
        Assert.Null(new ErrorEventArgs("plain").Exception);
    }
}
