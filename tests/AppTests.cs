/*
 * Drives the app's scene through the test engine: most tests restart the app, click named objects,
 * advance frames, and check which objects are active and what their texts say. The class fixture
 * supplies a local idiom API server. The constructor points the scene at that server before each
 * test, so lookups, stories and the picture puzzle answer from idioms.json. PassConsentAndLoading
 * is the shared path past consent and loading. Tests that need a failing server start a
 * LocalServer of their own. Quits are checked through EngineHost.QuitCode and opened links through
 * EngineHost.OpenedURLs.
 */
using Bitmap = System.Drawing.Bitmap;
using Size = System.Drawing.Size;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The app as the player starts it: consent, loading, tabs, home and settings, and the idiom pages.</summary>
public class AppTests : EngineTest, IClassFixture<IdiomApiFixture>
{
    /// <summary>
    /// Kept so the image loader test can build its download URL from the fixture server's base
    /// address.
    /// </summary>
    readonly IdiomApiFixture m_Api;

    public AppTests(IdiomApiFixture api)
    {
        m_Api = api;
        AppScene.PointAtIdiomApi(api.Server.BaseUrl);
    }

    /// <summary>
    /// Find yields nothing for an object that is switched off, as the loading test shows after
    /// Pages.SetActive(false), so this reads as "shown".
    /// </summary>
    static bool Active(string name) { return Find(name) != null; }
    static string TextOf(string name) { return Find(name).GetComponent<Text>().text; }

    void PassConsentAndLoading()
    {
        Restart();
        Click("btn_ok");
        // The loading test reaches 50% at 75 frames and full at 75 + 80 = 155 frames, so 160
        // frames lands past the end of loading.
        Frames(160);
        Assert.True(Active("Menu"));
    }

    [Fact]
    public void Consent_NoTwiceQuitsWith3_OkIsStoredAndSkipsConsentNextStart()
    {
        Restart();
        Assert.True(Active("Consent"));
        Assert.False(Active("Loading"));
        Click("btn_no");
        Assert.True(Active("tex_warring"));
        Assert.Null(EngineHost.QuitCode);
        // The first No only shows the warning, and the quit code stays null; the second No quits
        // with code 3.
        Click("btn_no");
        Assert.Equal(3, EngineHost.QuitCode);

        // Refusing stores nothing, so the next start shows consent again instead of loading.
        Restart();
        Assert.False(Active("Loading"));
        Click("btn_ok");
        Assert.True(Active("Loading"));

        // After OK, a fresh start skips consent and opens on loading, so the answer persists
        // across restarts.
        Restart();
        Assert.True(Active("Loading"));
    }

    [Fact]
    public void Loading_RisesOverItsTime_ThenShowsPagesAndMenuOnce()
    {
        Restart();
        Click("btn_ok");
        Frames(75);
        var slider = Find("slider").GetComponent<Slider>();
        // 75 frames is half the loading time, so the slider sits near 0.5, the label reads 50%,
        // and the pages are not yet shown.
        Assert.InRange(slider.value, 0.49f, 0.51f);
        Assert.Equal("50%", TextOf("pt"));
        Assert.False(Active("Pages"));

        Frames(80);
        Assert.Equal(1f, slider.value);
        Assert.True(Active("Pages") && Active("Menu"));

        // The pages are hidden by hand after loading has finished. Five more frames must not show
        // them again, which is the "once" in the test's name.
        Find("Pages").SetActive(false);
        Frames(5);
        Assert.False(Active("Pages"));
    }

    [Fact]
    public void Tabs_EachToggleShowsOnlyItsPage()
    {
        PassConsentAndLoading();
        var pages = new[] { "Home", "Dictionary", "Picture", "Stories" };
        foreach (var tab in new[] { "toggle_dic", "toggle_pic", "toggle_his", "toggle_home" })
        {
            Click(tab);
            var shown = pages.Where(Active).ToArray();
            Assert.Single(shown);
            // Maps the one shown page back to the toggle expected for it, by its index in pages.
            // For example, clicking toggle_pic must show only Picture, at index 2, and index 2 of
            // the toggle list is toggle_pic.
            Assert.Equal(tab, new[] { "toggle_home", "toggle_dic", "toggle_pic", "toggle_his" }[System.Array.IndexOf(pages, shown[0])]);
            Assert.True(Find(tab).GetComponent<Toggle>().isOn);
        }
        // A tab that is on stays on when clicked again, so one page is always shown.
        Click("toggle_home");
        Assert.True(Active("Home"));
    }

    [Fact]
    public void Home_SettingsPopupsLinksLabelExitAndClearAccount()
    {
        PassConsentAndLoading();
        Click("btn_home_page");
        Assert.True(Active("Settings"));

        Click("btn_about_us");
        Assert.True(Active("About"));
        // The about link is the first URL opened, which is why the next check skips one entry.
        Click("url_text");
        Assert.Contains(AppScene.AboutLink, EngineHost.OpenedURLs);
        Click("btn_about_close");
        Assert.False(Active("About"));

        Click("btn_fwxy");
        Click("btn_yszc");
        // The terms button and then the privacy button must open these two links, in that order,
        // after the about link.
        Assert.Equal(new[] { "https://docs.example/product/terms/cyjd/rights.html", "https://docs.example/product/terms/cyjd/privacypolicy.html" },
            EngineHost.OpenedURLs.Skip(1));

        Assert.Equal("关闭个性化推荐", TextOf("btn5_text"));
        // Each click on btn_not flips the label between its two texts, so two clicks restore the
        // first.
        Click("btn_not");
        Assert.Equal("打开个性化推荐", TextOf("btn5_text"));
        Click("btn_not");
        Assert.Equal("关闭个性化推荐", TextOf("btn5_text"));

        Click("btn_report");
        Assert.True(Active("Report"));
        Click("btn_report_close");
        Assert.False(Active("Report"));

        Click("btn_close");
        Assert.False(Active("Settings"));
        Click("btn_home_page");
        // Exit quits with code 0. Clearing the account further down quits with 1 and erases the
        // stored consent, so the following start shows consent again.
        Click("btn_exit");
        Assert.Equal(0, EngineHost.QuitCode);

        PassConsentAndLoading();
        Click("btn_home_page");
        Click("btn_clear_account");
        Assert.Equal(1, EngineHost.QuitCode);
        Restart();
        Assert.True(Active("Consent"));
        Assert.False(Active("Loading"));
    }

    [Fact]
    public void Dictionary_ListsTwentyIdioms_ClickShowsCharactersPinyinMeaningAndSource()
    {
        PassConsentAndLoading();
        Click("toggle_dic");
        Assert.Equal("见怪不怪", TextOf("dic_item_0"));
        // The list is filled at indexes 0 to 19, and its first and last entries are checked.
        Assert.Equal("人之常情", TextOf("dic_item_19"));

        Click("dic_item_2");
        Assert.True(Active("PopDic"));
        // Each character and each syllable has its own text; joining wz_0..3 gives the idiom and
        // joining py_0..3 with spaces gives the pinyin.
        Assert.Equal("近在咫尺", string.Concat(Enumerable.Range(0, 4).Select(i => TextOf("wz_" + i))));
        Assert.Equal("jin zai zhi chi", string.Join(" ", Enumerable.Range(0, 4).Select(i => TextOf("py_" + i))));
        Assert.Equal("形容距离很近。", TextOf("sy"));
        Assert.Contains("左传", TextOf("cc"));

        // Clicking another item while the popup is open replaces its contents. This checks one
        // slot of item 12.
        Click("dic_item_12");
        Assert.Equal("渠", TextOf("wz_2"));
        Assert.Equal("qu", TextOf("py_2"));
        Click("btn_dic_close");
        Assert.False(Active("PopDic"));

        // The dictionary reply's "from" is the source; an idiom the services lack opens nothing.
        Assert.Contains("左传", SearchCommon.CYZD("近在咫尺").from_);
        // The click looks up the item's current label, so rewriting it to a word missing from
        // idioms.json makes the lookup fail and no popup opens.
        Find("dic_item_0").GetComponent<DicViewItem>().text.text = "无此成语";
        Click("dic_item_0");
        Assert.False(Active("PopDic"));
    }

    [Fact]
    public void Stories_FiveItemsFromTheApi_ClickOpensTheFullText()
    {
        PassConsentAndLoading();
        Click("toggle_his");
        // Five stories are listed; titles 0 and 4 and the start of story 0's text are checked.
        Assert.Equal("破釜沉舟", TextOf("his_title_0"));
        Assert.Equal("水滴石穿", TextOf("his_title_4"));
        Assert.Contains("项羽", TextOf("his_content_0"));

        Click("his_item_1");
        Assert.True(Active("HisPop"));
        Assert.Equal("呆若木鸡", TextOf("his_pop_title"));
        Assert.Contains("木头", TextOf("his_pop_content"));
        Assert.DoesNotContain("\n", TextOf("his_pop_content"));
        Click("btn_his_close");
        Assert.False(Active("HisPop"));
        // The story lookup gives null for an idiom the server answers with not found.
        Assert.Null(SearchCommon.GSDQ("无此成语"));
    }

    [Fact]
    public void Picture_ShowsThePuzzleAndItsAnswer_OrLogsAFailedPicture()
    {
        PassConsentAndLoading();
        Click("toggle_pic");
        var pic = Find("pic").GetComponent<Image>();
        // Waits for the picture download. 390×260 is the size of the blank picture the fixture
        // server sends.
        Assert.True(EngineHost.RunUntil(() => pic.sprite != null));
        Assert.Equal(390, pic.sprite.rect.width);
        Assert.Equal(260, pic.sprite.rect.height);
        var answer = string.Concat(Enumerable.Range(0, 4).Select(i => TextOf("answer_" + i)));
        Assert.Equal(4, answer.Length);
        // The server picks the puzzle at random, so the test only checks that the four-character
        // answer is one of the idioms in the data file.
        Assert.Contains(answer, File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "idioms.json")));

        // /puzzle answers with a valid puzzle whose picture URL points back at this same server.
        // Every other path, including /none.png, returns 404.
        using (var broken = new LocalServer(ctx => LocalServer.Send(ctx, System.Text.Encoding.UTF8.GetBytes(
                   ctx.Request.Url.AbsolutePath == "/puzzle"
                       ? "{\"code\":0,\"data\":{\"pic\":\"" + "http://" + ctx.Request.Url.Authority + "/none.png\",\"answer\":\"马到成功\"}}"
                       : "missing"), ctx.Request.Url.AbsolutePath == "/puzzle" ? 200 : 404)))
        {
            // Set before the restart so the newly loaded puzzle page asks the broken server.
            SearchCommon.ktccy_url = broken.Url + "puzzle";
            PassConsentAndLoading();
            Click("toggle_pic");
            // Waits for a logged line containing 404 from the failed picture. If it never appears,
            // the assertion message lists all logs.
            Assert.True(EngineHost.RunUntil(() => Logs.Any(l => l.Contains("404"))), string.Join("\n", Logs));
            // A few more frames let any late result land. Even though the reply carried an answer,
            // answer_0 stays empty when the picture fails.
            Frames(3);
            Assert.Null(Find("pic").GetComponent<Image>().sprite);
            Assert.Equal("", TextOf("answer_0"));
        }
    }

    [Fact]
    public void TestScene_RunsTheFourLookupsAndShowsThePuzzle()
    {
        // The test scene starts its own lookups; its text ends up holding the four-character
        // puzzle answer once the picture arrives.
        var root = AppScene.BuildTestScene();
        var test = root.GetComponentInChildren<Test>();
        Assert.True(EngineHost.RunUntil(() => test.pic.sprite != null));
        Assert.Equal(4, test.text.text.Length);
        // Nothing the scene ran may log a line starting with "Exception".
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void UrlImageLoader_SavesTheDownloadAndAPngCopy_SetsTheSprite_WritesNothingOnError()
    {
        var loader = new GameObject("loader").AddComponent<UrlImageLoader>();
        var image = loader.gameObject.AddComponent<Image>();
        var url = m_Api.Server.BaseUrl + "/pic/a.png";
        var save = Path.Combine(Folder, "a.img");
        loader.StartCoroutine(loader.Load(url, save, image));
        Assert.True(EngineHost.RunUntil(() => image.sprite != null));
        using (var client = new System.Net.WebClient())
            Assert.Equal(client.DownloadData(url), File.ReadAllBytes(save));
        // The PNG copy sits at the save path followed by url.GetHashCode(). That hash is only
        // stable within one process, which is why the test computes it here.
        using (var png = new Bitmap(save + url.GetHashCode()))
            Assert.Equal(new Size(390, 260), png.Size);

        var missing = Path.Combine(Folder, "b.img");
        using (var server = new LocalServer(ctx => LocalServer.Send(ctx, new byte[0], 404)))
        {
            var image2 = new GameObject("i2").AddComponent<Image>();
            loader.StartCoroutine(loader.Load(server.Url + "b.png", missing, image2));
            // The failed download answers in well under a second of frames.
            EngineHost.RunUntil(() => false, seconds: 1);
            Assert.NotEmpty(server.Requests);
            Assert.Null(image2.sprite);
        }
        // On a failed download, neither the saved file nor its PNG copy (anything starting with
        // b.img) is written.
        Assert.Empty(Directory.GetFiles(Folder, "b.img*"));
    }
}
