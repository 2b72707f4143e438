/*
 * Assembles the app's object tree under one canvas: it attaches view components and fills their
 * public references to buttons, labels and panels, then activates the canvas. Build and
 * BuildTestScene both start from Canvas. Build gives each of its four pages to a helper, which
 * returns that page's root for MenuView to hold. Child, Add, Label and Labels form a chain in
 * which each creates a named child under a parent and returns the new object or component.
 * PointAtIdiomApi only rewrites SearchCommon's static URL templates, so it affects only URLs read
 * after it runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the app's objects in code the way its scene holds them, and wires the public fields as
/// the Inspector would. The player and the tests both start the app from here.
/// </summary>
public static class AppScene
{
    public const string AboutLink = "https://docs.example/product/cyjd/about.html";

    /// <summary>Points SearchCommon's four services at an idiom API at baseUrl (such as the stand-in in stubs/IdiomApi).</summary>
    public static void PointAtIdiomApi(string baseUrl)
    {
        // Every path here begins with a slash, so baseUrl should not end with one. The {0} is left
        // in the string as a format placeholder for the word.
        SearchCommon.cydg_url = baseUrl + "/chengyu/allusion?word={0}";
        SearchCommon.cyzd_url = baseUrl + "/chengyu/query?word={0}";
        SearchCommon.gsdq_url = baseUrl + "/wiki/story?word={0}&num=1";
        // Unlike the other three, this template takes no {0} placeholder and carries its whole
        // query itself.
        SearchCommon.ktccy_url = baseUrl + "/API/game_ktccy.php?msg=开始游戏&id=YOUR_ID";
    }

    /// <summary>
    /// Passing active as false leaves the new object inactive, which holds back its components'
    /// Awake until something activates it.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Most nodes are made this way: a new named child carrying one component of type T, which is
    /// returned so the caller can store it in a view's field.
    /// </summary>
    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    static Text Label(GameObject parent, string name, string text, bool active = true)
    {
        var t = Add<Text>(parent, name, active);
        t.text = text;
        return t;
    }

    /// <summary>
    /// Creates count empty labels named prefix plus index; prefix "py_" with count 4 gives py_0 to
    /// py_3, in order. ToList is needed because Select is lazy and would create nothing until
    /// enumerated.
    /// </summary>
    static List<Text> Labels(GameObject parent, string prefix, int count)
    {
        return Enumerable.Range(0, count).Select(i => Label(parent, prefix + i, "")).ToList();
    }

    /// <summary>The canvas is held inactive while it is built, so Awake runs once every field is set.</summary>
    static GameObject Canvas()
    {
        // The screen and the canvas rect share one 720 by 1280 portrait size, and the canvas
        // centre sits at half of each dimension.
        Screen.width = 720;
        Screen.height = 1280;
        var canvas = new GameObject("UI Canvas");
        // Children added with active true still count as inactive in the hierarchy until the
        // canvas itself is activated.
        canvas.SetActive(false);
        var rect = (RectTransform)canvas.transform;
        rect.sizeDelta = new Vector2(720, 1280);
        rect.localPosition = new Vector3(360, 640, 0);
        Add<EventSystem>(canvas, "EventSystem");
        // Tagged so that Camera.main can find it.
        Add<Camera>(canvas, "Main Camera").tag = "MainCamera";
        return canvas;
    }

    public static GameObject Build()
    {
        var canvas = Canvas();

        var consent = Add<PreUserInfoView>(canvas, "Consent");
        consent.btn_ok = Add<Button>(consent.gameObject, "btn_ok");
        consent.btn_no = Add<Button>(consent.gameObject, "btn_no");
        consent.tex_warring = Label(consent.gameObject, "tex_warring", "不同意使用条款将无法使用本应用，再次点击不同意将退出", false);

        // Loading starts inactive, and the consent view holds it as pre_loading.
        var loading = Add<PreLoadingView>(canvas, "Loading", false);
        consent.pre_loading = loading.gameObject;
        loading.time = 3;
        loading.slider = Add<Slider>(loading.gameObject, "slider");
        loading.pt = Label(loading.gameObject, "pt", "0%");

        // Pages and Menu both start inactive and are handed to the loading view as mainObj and
        // menuObj.
        var pages = Child(canvas, "Pages", false);
        var menu = Add<MenuView>(canvas, "Menu", false);
        loading.mainObj = pages;
        loading.menuObj = menu.gameObject;

        // Each helper returns its page's root for MenuView. Only Home is created active;
        // Dictionary, Picture and Stories start hidden.
        menu.homeObj = BuildHome(pages);
        menu.dicObj = BuildDictionary(pages);
        menu.picObj = BuildPicture(pages);
        menu.hisObj = BuildStories(pages);
        // All four toggles share one ToggleGroup, so only one can be on at a time. togglehome is
        // switched on after the group is assigned, so it becomes the selected one.
        var group = menu.gameObject.AddComponent<ToggleGroup>();
        menu.togglehome = Add<Toggle>(menu.gameObject, "toggle_home");
        menu.toggledic = Add<Toggle>(menu.gameObject, "toggle_dic");
        menu.togglepic = Add<Toggle>(menu.gameObject, "toggle_pic");
        menu.togglehis = Add<Toggle>(menu.gameObject, "toggle_his");
        foreach (var t in new[] { menu.togglehome, menu.toggledic, menu.togglepic, menu.togglehis }) t.group = group;
        menu.togglehome.isOn = true;

        // Activating the canvas last wakes the whole active subtree now that every reference is
        // filled. Objects created inactive wait until they are activated themselves.
        canvas.SetActive(true);
        return canvas;
    }

    static GameObject BuildHome(GameObject pages)
    {
        var home = Add<HomeView>(pages, "Home");
        home.btn_home_page = Add<Button>(home.gameObject, "btn_home_page");

        var settings = Add<PopHomePageView>(home.gameObject, "Settings", false);
        home.objHomePage = settings.gameObject;
        var go = settings.gameObject;
        settings.btn_about_us = Add<Button>(go, "btn_about_us");
        settings.btn_fwxy = Add<Button>(go, "btn_fwxy");
        settings.btn_yszc = Add<Button>(go, "btn_yszc");
        settings.btn_exit = Add<Button>(go, "btn_exit");
        settings.btn_clear_account = Add<Button>(go, "btn_clear_account");
        settings.btn_close = Add<Button>(go, "btn_close");
        settings.btn_not = Add<Button>(go, "btn_not");
        settings.btn5_text = Label(settings.btn_not.gameObject, "btn5_text", "关闭个性化推荐");
        settings.btn_report = Add<Button>(go, "btn_report");

        // About and Report are children of Settings, so they can show only while Settings is
        // active.
        var about = Add<PopAboutUsView>(go, "About", false);
        settings.obj_about_us = about.gameObject;
        about.btn_close = Add<Button>(about.gameObject, "btn_about_close");
        Add<URLText>(about.gameObject, "url_text").text = AboutLink;

        var report = Add<PopHomeReportView>(go, "Report", false);
        settings.obj_report = report.gameObject;
        report.btn_close = Add<Button>(report.gameObject, "btn_report_close");
        Label(report.gameObject, "report_text", "错误报告");
        return home.gameObject;
    }

    static GameObject BuildDictionary(GameObject pages)
    {
        var dic = Add<DicView>(pages, "Dictionary", false);
        dic.items = new List<DicViewItem>();
        for (int i = 0; i < 20; i++)
        {
            // The items are named dic_item_0 to dic_item_19. Each item's Text and Button sit on
            // the item's own object rather than on children.
            var item = Add<DicViewItem>(dic.gameObject, "dic_item_" + i);
            item.text = item.gameObject.AddComponent<Text>();
            item.btn_open = item.gameObject.AddComponent<Button>();
            dic.items.Add(item);
        }

        // PopDic is added after the twenty items, so it is the last child and draws above them.
        var pop = Add<PopDicView>(dic.gameObject, "PopDic", false);
        dic.pop_dic_view = pop;
        pop.pys = Labels(pop.gameObject, "py_", 4);
        pop.wzs = Labels(pop.gameObject, "wz_", 4);
        pop.sy = Label(pop.gameObject, "sy", "");
        pop.cc = Label(pop.gameObject, "cc", "");
        pop.btn_close = Add<Button>(pop.gameObject, "btn_dic_close");
        return dic.gameObject;
    }

    static GameObject BuildPicture(GameObject pages)
    {
        var pic = Add<PicView>(pages, "Picture", false);
        // Only one item is built here; its four answer labels are answer_0 to answer_3.
        var item = Add<PicViewItem>(pic.gameObject, "PicItem");
        item.pic = Add<Image>(item.gameObject, "pic");
        item.texts = Labels(item.gameObject, "answer_", 4);
        return pic.gameObject;
    }

    static GameObject BuildStories(GameObject pages)
    {
        var his = Add<HisView>(pages, "Stories", false);
        // The popup has to exist before the items, because each item stores a reference to it, but
        // that makes it the first child.
        var pop = Add<HisPopView>(his.gameObject, "HisPop", false);
        pop.title = Label(pop.gameObject, "his_pop_title", "");
        pop.content = Label(pop.gameObject, "his_pop_content", "");
        pop.btn_close = Add<Button>(pop.gameObject, "btn_his_close");

        his.items = new List<HisViewItem>();
        for (int i = 0; i < 5; i++)
        {
            var item = Add<HisViewItem>(his.gameObject, "his_item_" + i);
            item.title = Label(item.gameObject, "his_title_" + i, "");
            item.content = Label(item.gameObject, "his_content_" + i, "");
            item.btn_self = item.gameObject.AddComponent<Button>();
            item.pop_view = pop;
            his.items.Add(item);
        }
        // This moves the popup behind the five items so it draws on top: with 6 children,
        // childCount - 1 is 5.
        pop.transform.SetSiblingIndex(his.transform.childCount - 1);
        return his.gameObject;
    }

    /// <summary>The second scene: the Test component that runs all four lookups.</summary>
    public static GameObject BuildTestScene()
    {
        // Follows the same pattern as Build: the Test fields are set while the canvas is inactive,
        // and the canvas is activated last.
        var canvas = Canvas();
        var test = Add<Test>(canvas, "Test");
        test.pic = Add<Image>(test.gameObject, "pic");
        test.text = Label(test.gameObject, "text", "");
        canvas.SetActive(true);
        return canvas;
    }
}
