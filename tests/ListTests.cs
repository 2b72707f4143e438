/*
 * Drives the project's scrolling list components with real engine objects. SimpleList fills a
 * ScrollRect's content from a template, and SuperList keeps a fixed pool of grid views that it
 * rebinds as the content scrolls. DeployableList stacks parent rows and animates a block of child
 * rows in under one parent, and EnhanceScrollView places items along position and scale curves and
 * moves them on button clicks or drags. LabelItem, GridItem and RowItem are small item subclasses
 * that give each list concrete views to create and the checks a type to search for. Builder
 * methods wire templates, sizes and data in the order each component needs, and the assertions
 * read positions and bound data back from the content's children.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>An item view of the caller's: shows its index and data in a child label.</summary>
public class LabelItem : SimpleItem
{
    public Text label;
    /// <summary>
    /// Shows the slot index and the bound value joined by ':' (slot 2 bound to "c" shows "2:c"), so
    /// a check can see both the reuse order and the data.
    /// </summary>
    public override void SetData(object data) { label.text = index + ":" + data; }
}

/// <summary>
/// GridItem and RowItem are empty subclasses that give GetComponentsInChildren a type to find the
/// views by.
/// </summary>
public class GridItem : SuperItem { }

public class RowItem : DeployableItem { }

public class ListTests : EngineTest
{
    /// <summary>
    /// Sets width and height on the object's RectTransform and returns it, so a caller can size an
    /// object and assign it in one expression.
    /// </summary>
    static RectTransform Rect(GameObject go, float w, float h)
    {
        var r = (RectTransform)go.transform;
        r.sizeDelta = new Vector2(w, h);
        return r;
    }

    /// <summary>
    /// Creates a named object under parent, so the parent's child searches and name-prefix filters
    /// can find it.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    [Fact]
    public void SimpleList_FillsFromTheTemplate_ReusesItemsAndHidesTheSurplus()
    {
        var listObj = new GameObject("list");
        var scroll = listObj.AddComponent<ScrollRect>();
        scroll.content = (RectTransform)Child(listObj, "content").transform;
        // The template sits beside content rather than inside it, so it is never counted among the
        // list's items, and it is expected to be hidden once the list is filled.
        var template = Child(listObj, "template").AddComponent<LabelItem>();
        template.label = Child(template.gameObject, "label").AddComponent<Text>();
        var list = listObj.AddComponent<SimpleList>();
        list.m_ItemObj = template;

        list.InitList(new List<string> { "a", "b", "c" });
        Assert.False(template.gameObject.activeSelf);
        // The true argument includes inactive children, so any hidden item would also be counted
        // here.
        var items = scroll.content.GetComponentsInChildren<LabelItem>(true);
        Assert.Equal(new[] { "0:a", "1:b", "2:c" }, items.Select(i => i.label.text));

        // Growing to five rebinds the first three objects in place (same instances, same order)
        // and adds two new ones after them.
        list.InitList(new List<int> { 1, 2, 3, 4, 5 });
        var refilled = scroll.content.GetComponentsInChildren<LabelItem>(true);
        Assert.Equal(items, refilled.Take(3));
        Assert.Equal(new[] { "0:1", "1:2", "2:3", "3:4", "4:5" }, refilled.Select(i => i.label.text));

        // Shrinking to two hides the surplus rather than removing it: the active-only query finds
        // two items, while content still holds all five children.
        list.InitList(new List<string> { "x", "y" });
        Assert.Equal(new[] { "0:x", "1:y" }, scroll.content.GetComponentsInChildren<LabelItem>().Select(i => i.label.text));
        Assert.Equal(5, scroll.content.childCount);
    }

    SuperList MakeSuperList(out RectTransform content)
    {
        var listObj = new GameObject("grid");
        // The viewport is 500x300, cells are 88x88, five go in a row, and a pool of ten views
        // serves 40 entries. The content height starts at 0, so Init has to size it.
        Rect(listObj, 500, 300);
        var scroll = listObj.AddComponent<ScrollRect>();
        content = Rect(Child(listObj, "content"), 500, 0);
        scroll.content = content;
        var template = new GameObject("cell");
        Rect(template, 88, 88);
        template.AddComponent<GridItem>();
        Child(template, "button").AddComponent<Button>();
        var list = listObj.AddComponent<SuperList>();
        list.ItemObject = template;
        list.CacheNum = 10;
        list.OneLineNum = 5;
        list.AddData(Enumerable.Range(0, 40).Select(i => "entry" + i).ToList());
        return list;
    }

    static int[] ShownIndexes(RectTransform content)
    {
        // Views with no data, or with an x of 5000 or more, are left out, and that is where this
        // check expects unused pool views to be.
        return content.GetComponentsInChildren<GridItem>().Where(i => i.Data != null && i.transform.localPosition.x < 5000)
            .Select(i => i.Index).OrderBy(i => i).ToArray();
    }

    [Fact]
    public void SuperList_PlacesThePool_RecyclesOnScroll_ReportsClicks_MovesToBottom()
    {
        RectTransform content;
        var list = MakeSuperList(out content);
        Assert.True(list.Init());
        // Forty entries at five per row make 8 rows, and a height of 800 gives a row pitch of 100
        // units.
        Assert.Equal(800, content.sizeDelta.y);
        var views = content.GetComponentsInChildren<GridItem>();
        Assert.Equal(10, views.Length);
        Assert.Equal(Enumerable.Range(0, 10), ShownIndexes(content));
        var sixth = views.Single(v => v.Index == 6);
        // Index 6 is row 1, column 1 (counting from 0), which is expected at (-106, -156).
        Assert.Equal(new Vector3(-106, -156, 0), sixth.transform.localPosition);
        Assert.Equal("entry6", sixth.Data);

        int clicked = -1;
        list.OnItemClick = (index, sender) => clicked = index;
        // Moving the content up by one row and firing onValueChanged by hand starts the recycling,
        // so the top row's views are rebound and indexes 5..14 show.
        content.localPosition = new Vector3(0, 100, 0);
        list.GetComponent<ScrollRect>().onValueChanged.Invoke(Vector2.zero);
        Assert.Equal(Enumerable.Range(5, 10), ShownIndexes(content));
        // views was captured before the scroll, so finding index 12 among those same objects
        // proves a view was rebound rather than newly created.
        var recycled = views.Single(v => v.Index == 12);
        Assert.Equal("entry12", recycled.Data);
        // The click comes from the cell's child Button and reports the index the view is bound to
        // now, not the one it first held.
        recycled.GetComponentInChildren<Button>().onClick.Invoke();
        Assert.Equal(12, clicked);

        list.MoveToBottom();
        // The bottom position is the content height minus the viewport height, 800 - 300 = 500.
        // The ten-view pool then covers rows 5 and 6, which are indexes 25..34.
        Assert.Equal(500, content.anchoredPosition.y);
        Assert.Equal(Enumerable.Range(25, 10), ShownIndexes(content));
        // At 400 the pool covers rows 4 and 5, which are indexes 20..29.
        content.localPosition = new Vector3(0, 400, 0);
        list.GetComponent<ScrollRect>().onValueChanged.Invoke(Vector2.zero);
        Assert.Equal(Enumerable.Range(20, 10), ShownIndexes(content));
    }

    [Fact]
    public void SuperList_WithNoDataHidesEveryView_DataAddedLaterShows_CacheNumChangesResizeThePool()
    {
        RectTransform content;
        var list = MakeSuperList(out content);
        list.ClearData();
        // With the data cleared, Init reports false and nothing shows, yet the ScrollRect stays
        // enabled. AddDataDynamic then binds the new entries without another Init.
        Assert.False(list.Init());
        Assert.Empty(ShownIndexes(content));
        Assert.True(list.GetComponent<ScrollRect>().enabled);
        list.AddDataDynamic(new List<string> { "late0", "late1" });
        Assert.Equal(new[] { 0, 1 }, ShownIndexes(content));

        // A new CacheNum takes effect on the next Init, which here grows the pool to 15 views,
        // inactive ones included.
        list.CacheNum = 15;
        Assert.True(list.Init());
        Assert.Equal(15, content.GetComponentsInChildren<GridItem>(true).Length);
        list.AddDataDynamic(Enumerable.Range(2, 10).Select(i => "late" + i).ToList());
        Assert.Equal(Enumerable.Range(0, 12), ShownIndexes(content));
        list.CacheNum = 5;
        // Shrinking to 5 leaves only 5 views under content even when inactive ones are counted, so
        // the extra views leave the content.
        Assert.True(list.Init());
        Assert.Equal(Enumerable.Range(0, 5), ShownIndexes(content));
        Assert.Equal(5, content.GetComponentsInChildren<GridItem>(true).Length);
    }

    DeployableList MakeDeployableList(out RectTransform content)
    {
        var listObj = new GameObject("deploy");
        // The object is built inactive and activated only once the templates and spacing are set,
        // so anything the component runs on activation sees complete fields. Parent rows are 100
        // high with 10 spacing, child rows are 50 high with 5, the unfold takes 0.5 s, and only
        // parent 1 has children.
        listObj.SetActive(false);
        Rect(listObj, 400, 600);
        var scroll = listObj.AddComponent<ScrollRect>();
        content = Rect(Child(listObj, "content"), 400, 0);
        scroll.content = content;
        var list = listObj.AddComponent<DeployableList>();
        list.m_ParentItem = Rect(new GameObject("parent"), 400, 100);
        list.m_ParentItem.gameObject.AddComponent<RowItem>();
        list.m_ChildItem = Rect(new GameObject("child"), 400, 50);
        list.m_ChildItem.gameObject.AddComponent<RowItem>();
        list.m_ParentItemLineSpace = 10;
        list.m_ChildItemLineSpace = 5;
        list.m_UnfoldAnimationTime = 0.5f;
        listObj.SetActive(true);
        list.SetParentItemData(new List<string> { "p0", "p1", "p2" });
        list.SetChildItemData(1, new List<string> { "c0", "c1" });
        list.Init();
        return list;
    }

    static float[] RowsY(RectTransform content, bool parents)
    {
        // Rows are told apart by name prefix, which works because the created views keep their
        // template's name at the start. The active-only search skips hidden child rows.
        return content.GetComponentsInChildren<RowItem>().Where(r => r.name.StartsWith(parents ? "parent" : "child"))
            .Select(r => r.transform.localPosition.y).OrderByDescending(y => y).ToArray();
    }

    [Fact]
    public void DeployableList_UnfoldAnimatesChildrenIn_PushesLaterParentsDown_UnfoldAgainFolds()
    {
        RectTransform content;
        var list = MakeDeployableList(out content);
        // Each parent gets 10 spacing above it: y -10, then -120 (10 + 100 + 10 lower), then -230,
        // and the content height is 3 x 110 = 330.
        Assert.Equal(new[] { -10f, -120f, -230f }, RowsY(content, true));
        Assert.Equal(330, content.sizeDelta.y);

        // Unfold starts an animation that is still running 20 frames in, with the children not yet
        // at their final places.
        list.Unfold(1);
        Assert.True(list.InAnimation);
        Frames(20);
        Assert.True(list.InAnimation);
        Assert.NotEqual(new[] { -220f, -275f }, RowsY(content, false));
        Frames(40);
        Assert.False(list.InAnimation);
        Assert.Equal(1, list.CurrentUnfoldItemIndex);
        // Once settled, parent 2 is pushed down by 110 (two child rows of 50 + 5 each), from -230
        // to -340, and the children sit under parent 1 at -220 and -275.
        Assert.Equal(new[] { -10f, -120f, -340f }, RowsY(content, true));
        Assert.Equal(new[] { -220f, -275f }, RowsY(content, false));
        // The content's local y ends at 110, the height of the inserted block.
        Assert.Equal(110, content.localPosition.y, 3);

        // Unfolding the parent that is already open folds it, so no child rows stay active and the
        // parents return to their first places.
        list.Unfold(1);
        Frames(40);
        Assert.False(list.InAnimation);
        Assert.Equal(-1, list.CurrentUnfoldItemIndex);
        Assert.Empty(RowsY(content, false));
        Assert.Equal(new[] { -10f, -120f, -230f }, RowsY(content, true));

        // New child data while unfolded folds the parent back, leaving no gap.
        list.Unfold(1);
        Frames(60);
        list.AddChildItemData(1, "c2");
        Frames(40);
        Assert.Equal(-1, list.CurrentUnfoldItemIndex);
        Assert.Empty(RowsY(content, false));
        Assert.Equal(new[] { -10f, -120f, -230f }, RowsY(content, true));
        Assert.Equal(330, content.sizeDelta.y);

        // Parent 0 has no child data, so Unfold(0) starts no animation and nothing opens.
        list.Unfold(0);
        Assert.False(list.InAnimation);
        Assert.Equal(-1, list.CurrentUnfoldItemIndex);
    }

    EnhanceScrollView MakeCarousel(EnhanceScrollView.InputSystemType input, int startCenter)
    {
        var camera = new GameObject("camera").AddComponent<Camera>();
        // The camera is created first and tagged MainCamera, so Camera.main finds it.
        camera.tag = "MainCamera";
        var view = new GameObject("carousel").AddComponent<EnhanceScrollView>();
        view.inputType = input;
        view.positionCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        // The position curve is linear, while the scale curve peaks at 1 in the middle and falls
        // to 0.5 at both ends.
        view.scaleCurve = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(0.5f, 1), new Keyframe(1, 0.5f));
        view.listEnhanceItems = new List<EnhanceItem>();
        view.startCenterIndex = startCenter;
        var template = new GameObject("item");
        template.SetActive(false);
        view.ItemObject = template.AddComponent<EnhanceItem>();
        view.Init(new List<string> { "a", "b", "c", "d", "e" });
        return view;
    }

    [Fact]
    public void EnhanceScrollView_CentresTheStartItem_ButtonsMoveAndWrap_DragSnaps()
    {
        var view = MakeCarousel(EnhanceScrollView.InputSystemType.UGUIInput, 2);
        var items = view.listEnhanceItems;
        Assert.Equal(5, items.Count);
        // Items start at x 5, 15, 25, 35 and 45 in list order, ten apart. Item 2, the start
        // centre, sits on the 25 centre at full scale.
        Assert.Equal(new[] { 5f, 15f, 25f, 35f, 45f }, items.Select(i => (float)System.Math.Round(i.transform.localPosition.x, 3)));
        Assert.Equal(1f, items[2].transform.localScale.x);
        Assert.Same(items[2], view.GetCurCenterItem());

        // A right click brings the next item to the centre: three frames in, item 3 is somewhere
        // between its old 35 and 25, and after 15 more frames it has settled on 25.
        view.OnBtnRightClick();
        Frames(3);
        Assert.InRange(items[3].transform.localPosition.x, 25.01f, 34.99f);
        Frames(15);
        Assert.Equal(25f, items[3].transform.localPosition.x, 3);
        Assert.Same(items[3], view.GetCurCenterItem());

        view.OnBtnLeftClick();
        Frames(15);
        view.OnBtnLeftClick();
        Frames(15);
        view.OnBtnLeftClick();
        Frames(15);
        Assert.Same(items[0], view.GetCurCenterItem());
        // Three left clicks return to item 0, and one more wraps round to the last item. The
        // reported centre changes at once, before the tween has run.
        view.OnBtnLeftClick();
        Assert.Same(items[4], view.GetCurCenterItem());
        Frames(15);

        // A fresh carousel is built, because the button checks left the centre moved.
        view = MakeCarousel(EnhanceScrollView.InputSystemType.UGUIInput, 2);
        items = view.listEnhanceItems;
        var drag = items[0].GetComponent<UDragEnhanceView>();
        // A 150-pixel drag to the left moves item 3 from 35 to 27.5, three-quarters of the way to
        // the centre, at once and with no frames run.
        drag.OnDrag(new PointerEventData(null) { delta = new Vector2(-150, 0) });
        Assert.Equal(27.5f, items[3].transform.localPosition.x, 3);
        // Ending the drag snaps to the nearest item, 3, which then tweens onto the 25 centre.
        drag.OnEndDrag(new PointerEventData(null));
        Frames(15);
        Assert.Same(items[3], view.GetCurCenterItem());
        Assert.Equal(25f, items[3].transform.localPosition.x, 3);

        // Initialising again with an empty list leaves no items.
        view.Init(new List<string>());
        Assert.Empty(view.listEnhanceItems);
    }

    [Fact]
    public void EnhanceScrollView_WorldInputDragsWithTheMouseAndSnaps()
    {
        var view = MakeCarousel(EnhanceScrollView.InputSystemType.NGUIAndWorldInput, 2);
        var items = view.listEnhanceItems;
        // In world-input mode the view is expected to carry a drag controller that reads the
        // pointer rather than UI events.
        Assert.NotNull(view.GetComponent<EnhanceScrollViewDragController>());
        // Pressing at x 300 and moving to 150 while held is the same 150-pixel leftward drag as in
        // the UI test and gives the same 27.5. The release then snaps item 3 to 25.
        EngineHost.Pointer(new Vector3(300, 200, 0), true);
        Frames(1);
        EngineHost.Pointer(new Vector3(150, 200, 0), true);
        Frames(1);
        Assert.Equal(27.5f, items[3].transform.localPosition.x, 3);
        EngineHost.Pointer(new Vector3(150, 200, 0), false);
        Frames(15);
        Assert.Same(items[3], view.GetCurCenterItem());
        Assert.Equal(25f, items[3].transform.localPosition.x, 3);

        // A press that does not move is no drag: the button's tween runs on.
        view.OnBtnRightClick();
        // The press and release land on one spot while the tween is running, and item 4 is still
        // moving between 35 and 25 afterwards.
        EngineHost.Pointer(new Vector3(150, 200, 0), true);
        Frames(1);
        EngineHost.Pointer(new Vector3(150, 200, 0), false);
        Frames(2);
        Assert.InRange(items[4].transform.localPosition.x, 25.01f, 34.99f);
    }
}
