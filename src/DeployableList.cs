/*
 * Builds a two-level, accordion-style list inside a ScrollRect. It shows one row per parent data
 * entry and, under at most one parent at a time, a run of child rows from the child data stored
 * for that parent's index. Callers fill the data, then call Init to lay out the parent rows, and
 * Unfold opens, switches or closes a parent through DOTween sequences. Positions and content
 * height come from the two prefab sizes and spacings. Row objects are pooled in per-level cache
 * lists rather than destroyed.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>一个可以伸缩的ScrollList </summary>
public class DeployableList : MonoBehaviour
{
    #region Inspector Settings
    /// <summary>上级Item</summary>
    public RectTransform m_ParentItem;

    /// <summary>下级Item</summary>
    public RectTransform m_ChildItem;

    /// <summary>上级Item间距</summary>
    public float m_ParentItemLineSpace = 0;

    /// <summary>下级Item间距</summary>
    public float m_ChildItemLineSpace = 0;

    /// <summary>上级Item点击事件</summary>
    public Action<int, GameObject> onParentItemClick;

    /// <summary>下级Item点击事件</summary>
    public Action<int, GameObject> onChildItemClick;

    /// <summary>用于解决伸缩列表上级Item和下级Item之间的间隙</summary>
    public float m_ChildZeroPositionOffset;

    /// <summary>展开动画时间</summary>
    public float m_UnfoldAnimationTime = 1;

    /// <summary>聚焦上级Item的速度控制</summary>
    public float m_FocusParentItemSpeed = 1;

    /// <summary>动画进行时禁用滚动列表</summary>
    public bool InAnimation;

    #endregion

    /// <summary>
    /// Turned off while InAnimation is set, so dragging can't fight the tweens.
    /// </summary>
    private ScrollRect m_ScrollRect;

    private RectTransform m_ContentRect;


    /// <summary>当前的上级Item列表</summary>
    private List<GameObject> m_ParentItemObjects;

    /// <summary>当前的下级Item列表</summary>
    private List<GameObject> m_ChildItemObjects;

    /// <summary>缓存上级Item, 用于复用</summary>
    private List<GameObject> m_ParentItemCache;

    /// <summary>缓存下级Item, 用于复用</summary>
    private List<GameObject> m_ChildItemCache;

    /// <summary>上级Item对应的数据</summary>
    private List<object> m_ParentItemData;

    /// <summary>
    /// Child data keyed by parent index; a parent without a key here can't be unfolded.
    /// </summary>
    private Dictionary<int, List<object>> m_ChildItemData;

    /// <summary>当前展开的上级Item的下标</summary>
    private int m_CurrentUnfoldItemIndex = -1;

    /// <summary>当前展开的上级Item的下标</summary>
    public int CurrentUnfoldItemIndex => m_CurrentUnfoldItemIndex;

    #region Life

    private void Awake()
    {
        m_ScrollRect = transform.GetComponent<ScrollRect>();
        m_ContentRect = m_ScrollRect.content;

        m_ParentItemObjects = new List<GameObject>();
        m_ChildItemObjects = new List<GameObject>();

        m_ChildItemCache = new List<GameObject>();
        m_ParentItemCache = new List<GameObject>();

        m_ParentItemData = new List<object>();
        m_ChildItemData = new Dictionary<int, List<object>>();
    }
    #endregion

    /// <summary>
    /// Rebuilds the rows from the current data. Every row goes back to the caches, rows are taken
    /// again for each parent entry and placed in collapsed layout, and the parent that was open is
    /// reopened if its index still exists.
    /// </summary>
    public void Init()
    {
        m_ScrollRect.content.transform.localPosition = Vector3.zero;
        while (m_ChildItemObjects.Count > 0)
            RemoveItemObject(0, m_ChildItemCache, m_ChildItemObjects);
        RemoveAllParentObject();
        var unfoldIndex = m_CurrentUnfoldItemIndex;
        // Cleared before sizing and placing so the layout is the collapsed one; Unfold then
        // reopens it.
        m_CurrentUnfoldItemIndex = -1;
        ReSetContentHeight();
        for (var i = 0; i < m_ParentItemData.Count; i++)
        {
            var item = CreateParentObject();
            SetItemData(i, m_ParentItemData[i], item);
            item.transform.localPosition = GetParentItemPosition(i);
        }

        if (unfoldIndex != -1 && m_ParentItemData.Count > unfoldIndex)
            Unfold(unfoldIndex);
    }

    /// <summary>
    /// Toggles a parent: the open one collapses, and any other first collapses the open one, then
    /// opens itself once that finishes.
    /// </summary>
    public void Unfold(int index)
    {
        // Ignored while a previous open or close is still running.
        if (InAnimation) return;
        InAnimation = true;
        m_ScrollRect.enabled = !InAnimation;
        var sequence = DOTween.Sequence();
        // No child data for this index: release the lock and do nothing.
        if (!m_ChildItemData.ContainsKey(index))
        {
            InAnimation = false;
            m_ScrollRect.enabled = !InAnimation;
            return;
        }
        if (index == m_CurrentUnfoldItemIndex)
        {
            sequence.Insert(0, PackUp());
            sequence.OnComplete(() =>
            {
                InAnimation = false;
                m_ScrollRect.enabled = !InAnimation;
            });
        }
        else
        {
            if (m_CurrentUnfoldItemIndex != -1)
            {
                // PackUp runs now, while the old index is still current, so the children shrink
                // back to the old parent and the rows below move to collapsed slots; only
                // afterwards is the new index stored.
                sequence.Insert(0, PackUp());
            }
            m_CurrentUnfoldItemIndex = index;
            sequence.OnComplete(() =>
            {
                var unfoldSequence = DOTween.Sequence();

                var maxItemAnimationTime = 0f;

                // Sized with the new index, so the padding that lets the opened parent reach the
                // top is there before the focus scroll.
                ReSetContentHeight();

                // FocusParentItem writes its duration into maxItemAnimationTime; the rows below
                // and the children start when the scroll ends.
                unfoldSequence.Append(FocusParentItem(index, ref maxItemAnimationTime));
                var reSetParentItemPosTween = ReSetParentItemPos(index + 1);
                if (reSetParentItemPosTween != null)
                {
                    unfoldSequence.Append(reSetParentItemPosTween);
                }

                for (int i = 0; i < m_ChildItemData[index].Count; i++)
                {
                    var childItemObj = CreateChildObject();
                    SetItemData(i, m_ChildItemData[index][i], childItemObj);
                    // Read after the collapse has finished, so the parent is at rest. Each child
                    // starts at the parent, moved down by m_ChildZeroPositionOffset, and slides to
                    // its slot.
                    var startPos = m_ParentItemObjects[index].transform.localPosition;
                    startPos.y -= m_ChildZeroPositionOffset;
                    childItemObj.transform.localPosition = startPos;
                    var tween = GetTween(childItemObj.transform as RectTransform, GetChildItemPosition(index, i),
                        GetChildItemAnimationTime(i));
                    unfoldSequence.Insert(maxItemAnimationTime, tween);
                }
                unfoldSequence.Play().SetAutoKill();
                // The lock is released only when the whole opening sequence has finished.
                unfoldSequence.OnComplete(() =>
                {
                    InAnimation = false;
                    m_ScrollRect.enabled = !InAnimation;
                });

            });
            sequence.Play().SetAutoKill();
        }
    }

    /// <summary>
    /// Starts collapsing the open parent and returns its tweens; with nothing open it returns an
    /// empty sequence. RemoveChildObject is built before the index is cleared because it reads the
    /// open parent's position. Height and row targets are then computed for the collapsed layout.
    /// </summary>
    public Sequence PackUp()
    {
        var sequence = DOTween.Sequence();
        if (m_CurrentUnfoldItemIndex != -1)
        {
            sequence.Insert(0, RemoveChildObject());
            var index = m_CurrentUnfoldItemIndex;
            m_CurrentUnfoldItemIndex = -1;
            ReSetContentHeight();

            var reSetParentItemPosTween = ReSetParentItemPos(index + 1);
            if (reSetParentItemPosTween != null)
            {
                sequence.Insert(0, reSetParentItemPosTween);
            }
        }
        return sequence;
    }

    private Tween GetTween(RectTransform trans, Vector3 endPos, float duration)
    {
        // Completes any running tween on this transform first, so it jumps to the old target
        // before the new move begins.
        trans.DOKill(true);
        return trans.DOLocalMove(endPos, duration);
    }

    /// 设置上级Item的位置到Start下标后的位置
    private Sequence ReSetParentItemPos(int startIndex)
    {
        var sequence = DOTween.Sequence();
        // Null when no rows follow startIndex; callers check for it.
        if (startIndex >= m_ParentItemObjects.Count) return null;
        for (var i = startIndex; i < m_ParentItemObjects.Count; i++)
        {
            var item = m_ParentItemObjects[i];
            sequence.Insert(0, GetTween(item.transform as RectTransform, GetParentItemPosition(i),
    m_UnfoldAnimationTime));
        }
        return sequence;
    }

    /// 设置整个列表的高度
    private void ReSetContentHeight()
    {
        var size = m_ContentRect.sizeDelta;

        size.y = GetAllParentItemHeight() + GetAllChildItemHeight();
        // While a parent is open, the content is padded so that the open parent, the rows below it
        // and its children fill at least the viewport, letting the open parent scroll to the top.
        // Example: 10 rows of 100 with no spacing, open index 8 with 2 children of 50, viewport
        // 600. The tail is 200 + 100 = 300, so 300 is added to 1100, giving 1400.
        if (m_CurrentUnfoldItemIndex != -1)
        {
            var aimHeight = GetParentItemHeight(m_ParentItemData.Count - m_CurrentUnfoldItemIndex) +
                            GetAllChildItemHeight();
            var maxHeight = (m_ScrollRect.transform as RectTransform).sizeDelta.y;
            if (aimHeight < maxHeight)
            {
                size.y += maxHeight - aimHeight;
            }
        }
        m_ContentRect.sizeDelta = size;
    }

    /// <summary>上级Item的总高度</summary>
    private float GetAllParentItemHeight()
    {
        return GetParentItemHeight(m_ParentItemData.Count);
    }

    /// <summary>num行上级Item的总高度</summary>
    private float GetParentItemHeight(int num)
    {
        return (m_ParentItem.sizeDelta.y + m_ParentItemLineSpace) * num;
    }

    /// <summary>当前展开下级Item的总高度</summary>
    private float GetAllChildItemHeight()
    {
        var height = 0f;
        if (m_CurrentUnfoldItemIndex != -1)
        {
            var count = m_ChildItemData[m_CurrentUnfoldItemIndex].Count;
            height += (m_ChildItem.sizeDelta.y + m_ChildItemLineSpace) * count;
        }
        return height;
    }

    /// <summary>上级Item的正确localPosition</summary>
    private Vector3 GetParentItemPosition(int index)
    {
        var aimPos = Vector3.zero;

        aimPos.x += m_ParentItem.sizeDelta.x / 2;
        // Row i sits one spacing below the top and one row stride lower per index; rows after the
        // open one also drop by the children's height. Example: height 100, spacing 10, index 2
        // gives -10 - 220 = -230. With parent 0 open on 3 children of 40 and no child spacing, it
        // becomes -350.
        aimPos.y = -m_ParentItemLineSpace - (m_ParentItem.sizeDelta.y + m_ParentItemLineSpace) * index;
        if (index > m_CurrentUnfoldItemIndex && m_CurrentUnfoldItemIndex != -1)
        {
            aimPos.y -= GetAllChildItemHeight();
        }
        return aimPos;
    }

    /// <summary>下级Item的正确localPosition</summary>
    private Vector3 GetChildItemPosition(int parentIndex, int childIndex)
    {
        var aimPos = Vector3.zero;

        aimPos.x += m_ChildItem.sizeDelta.x / 2;
        // Uses the parent's current y, not its computed slot: child 0 sits one parent height below
        // it, and each later child one child stride lower.
        aimPos.y = m_ParentItemObjects[parentIndex].transform.localPosition.y - m_ParentItem.sizeDelta.y - (m_ChildItem.sizeDelta.y + m_ChildItemLineSpace) * childIndex;
        return aimPos;
    }

    private GameObject CreateParentObject()
    {
        return CreateItemObject(m_ParentItem.gameObject, m_ParentItemCache, m_ParentItemObjects);
    }

    private GameObject CreateChildObject()
    {
        return CreateItemObject(m_ChildItem.gameObject, m_ChildItemCache, m_ChildItemObjects);
    }

    /// <summary>使用item创建一个Item</summary>
    /// <param name="itemObj">预设</param>
    /// <param name="cacheList">缓存列表</param>
    /// <param name="activeList">激活列表</param>
    private GameObject CreateItemObject(GameObject itemObj, List<GameObject> cacheList, List<GameObject> activeList)
    {
        GameObject obj;
        if (cacheList.Count > 0)
        {
            obj = cacheList[0];
            cacheList.RemoveAt(0);
        }
        else
        {
            obj = Instantiate(itemObj);
        }
        activeList.Add(obj);
        obj.transform.SetParent(m_ContentRect);
        // SetParent keeps world scale by default, so the local scale is reset after reparenting.
        obj.transform.localScale = Vector3.one;
        // Each new row becomes the first sibling and so renders behind rows created before it;
        // children therefore slide out from behind their parent.
        obj.transform.SetSiblingIndex(0);
        obj.SetActive(true);
        return obj;
    }

    /// 将激活列表的全部Parent Remove
    private void RemoveAllParentObject()
    {
        while (m_ParentItemObjects.Count > 0)
            RemoveParentObject(0);
    }

    /// <summary>将激活列表的对应Parent Remove</summary>
    /// <param name="index">激活列表中的下标</param>
    private void RemoveParentObject(int index)
    {
        RemoveItemObject(index, m_ParentItemCache, m_ParentItemObjects);
    }

    /// <summary>将激活列表的所有Child Remove</summary>
    private Sequence RemoveChildObject()
    {
        var sequence = DOTween.Sequence();

        // Each child slides back to the open parent's position, and a callback at the end of its
        // slide returns the first active child to the cache. All slides share one duration, so the
        // number of callbacks matches the number of children when the sequence was built.
        for (var i = 0; i < m_ChildItemObjects.Count; i++)
        {
            var endPos = m_ParentItemObjects[m_CurrentUnfoldItemIndex].transform.localPosition;
            endPos.y -= m_ChildZeroPositionOffset;
            var itemAnimationTime = GetChildItemAnimationTime(i);
            var tween = GetTween(m_ChildItemObjects[i].transform as RectTransform, endPos, itemAnimationTime);
            sequence.InsertCallback(itemAnimationTime, () =>
                {
                    RemoveItemObject(0, m_ChildItemCache, m_ChildItemObjects);
                });
            sequence.Insert(0, tween);
        }
        return sequence;
    }

    private void RemoveItemObject(int index, List<GameObject> cacheList, List<GameObject> activeList)
    {
        // Rows are only deactivated and cached, never destroyed.
        var obj = activeList[index];
        activeList.RemoveAt(index);
        cacheList.Add(obj);
        obj.SetActive(false);
    }

    /// <summary>通知Item, 数据已重置</summary>
    private void SetItemData(int index, object data, GameObject item)
    {
        item.GetComponent<DeployableItem>().SetData(index, data);
    }

    /// <summary>聚焦上级Item</summary>
    private Tween FocusParentItem(int index, ref float time)
    {
        // The scroll target equals the height of the rows above the parent, which brings that
        // parent to the top of the viewport.
        var aimScrollListPos = GetParentItemHeight(index);
        var distance = aimScrollListPos - m_ContentRect.localPosition.y;
        time = GetFocusParentItemTime(distance);
        var pos = m_ContentRect.localPosition;
        pos.y = aimScrollListPos;
        return m_ContentRect.DOLocalMove(pos, time);
    }

    /// <summary>聚焦上级Item动画时间</summary>
    private float GetFocusParentItemTime(float distance)
    {
        // Duration is the distance in viewport heights times m_FocusParentItemSpeed: 600 units in
        // a 300-high view takes 2 s at speed 1 and 4 s at speed 2.
        return Math.Abs(distance / (m_ScrollRect.transform as RectTransform).sizeDelta.y * m_FocusParentItemSpeed);
    }

    /// <summary>展开Item动画时间</summary>
    private float GetChildItemAnimationTime(int index)
    {
        // Every child uses the same duration whatever its index.
        return m_UnfoldAnimationTime;
    }

    /// <summary>设置上级Item数据</summary>
    public void SetParentItemData<T>(List<T> datas) where T : class
    {
        // Replaces the data only; rows change on the next Init.
        CleraParentItemData();
        foreach (var data in datas)
        {
            m_ParentItemData.Add(data);
        }
    }

    /// <summary>增加上级Item数据</summary>
    public void AddParentItemData<T>(T data) where T : class
    {
        m_ParentItemData.Add(data);
    }

    /// <summary>插入上级Item数据</summary>
    /// <param name="index">插入下标</param>
    public void InsertParentItemDat<T>(int index, T data) where T : class
    {
        m_ParentItemData.Insert(index, data);
    }

    /// <summary>清除上级Item数据</summary>
    public void CleraParentItemData()
    {
        m_ParentItemData.Clear();
    }

    /// <summary>设置下级Item数据</summary>
    public void SetChildItemData<T>(int index, List<T> datas) where T : class
    {
        if (m_ChildItemData.ContainsKey(index))
        {
            ClearChildItemData(index);
        }
        else
        {
            m_ChildItemData.Add(index, new List<object>());
        }

        foreach (var data in datas)
        {
            m_ChildItemData[index].Add(data);
        }
    }

    /// <summary>增加下级Item数据</summary>
    public void AddChildItemData<T>(int index, T data) where T : class
    {
        if (!m_ChildItemData.ContainsKey(index))
        {
            m_ChildItemData.Add(index, new List<object>());
        }
        m_ChildItemData[index].Add(data);
        // Clears the open index and recomputes the height at once; the returned sequence isn't
        // kept.
        PackUp();
    }

    /// <summary>插入下级Item数据</summary>
    /// <param name="parentIndex">上级Item下标</param>
    /// <param name="dataIndex">插入数据的下标</param>
    /// <param name="data">数据</param>
    public void InsertChildItemData<T>(int parentIndex, int dataIndex, T data) where T : class
    {
        if (!m_ChildItemData.ContainsKey(parentIndex))
        {
            m_ChildItemData.Add(parentIndex, new List<object>());
        }
        m_ChildItemData[parentIndex].Insert(dataIndex, data);
        PackUp();
    }

    /// <summary>清除下级Item的数据</summary>
    /// <param name="index">上级Item的下标</param>
    public void ClearChildItemData(int index)
    {
        // The key stays, so Unfold still proceeds for this parent with no children.
        if (m_ChildItemData.ContainsKey(index))
        {
            m_ChildItemData[index].Clear();
        }
    }

    public void ClearAll()
    {
        // Clears data only; existing rows stay until Init.
        m_ChildItemData.Clear();
        m_ParentItemData.Clear();
    }
}
