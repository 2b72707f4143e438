/*
 * Shows a long data list as a grid in a ScrollRect, using a fixed pool of CacheNum item views that
 * are reused as the user scrolls. Callers fill ListData through the AddData methods and then call
 * Init. Init looks up the ScrollRect and item template, builds or resets the pool, sizes the
 * content and binds the first views; AddDataDynamic can append items later. On each scroll value
 * change, OnMove works out the first index of the top line and moves whole lines of views from one
 * end of the pool to the other, rebinding them through Arrange. The pool list stays in ascending
 * index order, which MoveItem depends on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SuperList : MonoBehaviour
{
    #region PUBLIC

    // 缓存多少个
    [SerializeField] private int m_CacheNum = 35;

    /// <summary>
    /// Read by Init to size the pool and by MoveItem to shift indexes, so change it only before
    /// calling Init.
    /// </summary>
    public int CacheNum
    {
        get => m_CacheNum;
        set => m_CacheNum = value;
    }

    // 横排多少个
    [SerializeField] private int m_OneLineNum = 5;

    /// <summary>
    /// Columns per line. It is a divisor in layout, height and scroll-index math, so it must be
    /// above zero.
    /// </summary>
    public int OneLineNum
    {
        get => m_OneLineNum;
        set => m_OneLineNum = value;
    }

    // 行间距
    [SerializeField] private float m_LineSpace = 12f;

    /// <summary>
    /// The gap added below each line's height, used in content height, row positions and
    /// scroll-index math.
    /// </summary>
    public float LineSpace
    {
        get => m_LineSpace;
        set => m_LineSpace = value;
    }

    // 列间距
    [SerializeField] private float m_ColumnSpace = 12f;

    /// <summary>
    /// Gap between columns; only the x position in GetPositionByIndex uses it.
    /// </summary>
    public float ColumnSpace
    {
        get => m_ColumnSpace;
        set => m_ColumnSpace = value;
    }

    // 列表内容
    private List<object> m_ListData;

    /// <summary>
    /// Created on first read, so AddData works before Init.
    /// </summary>
    public List<object> ListData
    {
        get { return m_ListData ?? (m_ListData = new List<object>()); }
    }

    // 单元素预设体路径
    private string m_ItemPath;

    /// <summary>
    /// Resources path, loaded only when ItemObject is unset, in Init and CreatItem.
    /// </summary>
    [Obsolete("使用Inspector面板设置Item Object", false)]
    public string ItemPath
    {
        get => m_ItemPath;
        set => m_ItemPath = value;
    }

    /// <summary>
    /// Template cloned for each pooled view. Its RectTransform size, read once in Init, sets the
    /// cell size for the whole grid, and each clone needs a SuperItem component.
    /// </summary>
    public GameObject ItemObject
    {
        get => m_ItemObject;
        set => m_ItemObject = value;
    }

    // 单击事件
    [SerializeField] private GameObject m_ItemObject;
    [SerializeField] private Action<int, GameObject> m_OnItemClick;

    /// <summary>
    /// Called with the clicked view's data index and the Button's GameObject. The index is read at
    /// click time, so a recycled view reports its new index.
    /// </summary>
    public Action<int, GameObject> OnItemClick
    {
        get => m_OnItemClick;
        set => m_OnItemClick = value;
    }

    private Action m_OnListMove;

    /// <summary>
    /// Raised by OnMove after views are recycled for a new top line; it is not raised when the top
    /// line is unchanged.
    /// </summary>
    public Action OnListMove
    {
        get => m_OnListMove;
        set => m_OnListMove = value;
    }

    #endregion

    #region PRIVATE

    /// <summary>
    /// Set only when Init finishes with data; OnEnable uses it to decide whether to reset the
    /// scroll position.
    /// </summary>
    private bool m_IsInit = false;
    private GameObject m_Content;
    private RectTransform m_ContentRect;

    // 当前内容包含行数
    private int m_LineNum = 0;

    // Item队列
    private List<GameObject> m_ItemObjs;
    /// <summary>
    /// Template's RectTransform. GetMinIndexAt reads its height directly, while layout uses the
    /// copy in m_ItemSize.
    /// </summary>
    private RectTransform m_ItemRect;

    // 最后一次List首端index
    private int m_LastMinIndex;

    /// <summary>
    /// Copied from the template in Init; layout gives every index this cell size.
    /// </summary>
    private Vector2 m_ItemSize;
    /// <summary>
    /// Null until the first Init, so Init uses it to run its one-time lookup and listener setup.
    /// </summary>
    private ScrollRect m_Scroll;

    #endregion

    #region Unity回调

    void Awake()
    {
        
    }

    // Use this for initialization
    public bool Init(bool moveToBottom = false)
    {
        // Init can be called again after the data changes to rebind the pool from the top.
        if (m_ListData == null)
        {
            m_ListData = new List<object>();
        }
        //设置为active，强制走下awake和start，保证下面代码执行顺序
        OnEnable();
        if (m_ListData == null)
        {
            m_ListData = new List<object>(); //重复保险
        }

        if (m_Scroll == null)
        {
            // Needs a ScrollRect on this object; its content becomes the parent of every pooled
            // view.
            m_Scroll = transform.GetComponent<ScrollRect>();
            m_Content = m_Scroll.content.gameObject;
            if (ItemObject == null)
            {
                m_ItemObject = Resources.Load<GameObject>(m_ItemPath);
            }
            m_ItemRect = ItemObject.GetComponent<RectTransform>();
            m_ItemSize = m_ItemRect.sizeDelta;
            m_ContentRect = m_Content.GetComponent<RectTransform>();
            // Registered once, because this block runs only while m_Scroll is null; any scroll
            // value change then runs OnMove.
            m_Scroll.onValueChanged.AddListener((a) => { OnMove(); });
        }

        // Scrolling is off from here until the views are bound, so drags aren't handled while the
        // pool is rebuilt.
        m_Scroll.enabled = false;
        // The first call builds CacheNum views. Later calls destroy extra views or reset a full
        // pool to hidden views indexed 0 to CacheNum-1.
        CreatItem(m_CacheNum);
        // Height is set before MoveToBottom, which reads it to find the bottom offset.
        SetContentHeight();
        // With no data every pooled view is left hidden and the list reports it is not
        // initialised; scrolling is back on for data added later.
        if (m_ListData.Count <= 0)
        {
            m_Scroll.enabled = true;
            return false;
        }
        if (moveToBottom) //资料库需求，滚轮直接滚到底部
        {
            MoveToBottom();
        }
        else
        {
            // The pool holds CacheNum views; the first views get the first indexes and the rest are
            // hidden, keeping their place as index for data added later.
            for (int i = 0; i < m_CacheNum; i++)
            {
                if (i < m_ListData.Count)
                {
                    Arrange(i, m_ItemObjs[i]);
                }
                else
                {
                    var superItem = m_ItemObjs[i].GetComponent<SuperItem>();
                    superItem.wasSetData = false;
                    superItem.SetActiveStatus(false);
                    superItem.SetIndex(i);
                }
            }
        }

        m_IsInit = true;
        m_Scroll.enabled = true;
        return m_IsInit;
    }

    #endregion

    #region ADD REMOVE

    public void AddData<T>(T[] data)
    {
        // Copies the array into a list so it goes through the per-item path; views are not
        // updated.
        AddData(new List<T>(data));
    }

    public void AddData<T>(List<T> data)
    {
        foreach (var d in data)
        {
            AddData(d);
        }
    }

    public void AddData<T>(T data)
    {
        // Changes data only. Views and content height stay as they are until Init or
        // AddDataDynamic runs.
        ListData.Add(data);
    }

    /// <summary>
    /// Appends the item, grows the content height, then shows hidden pool views whose index now has
    /// data. It needs a prior Init, since it uses the content rect and the pool.
    /// </summary>
    public void AddDataDynamic<T>(T data)
    {
        AddData(data);
        SetContentHeight();
        ArrangeSpareItems();
    }

    /// <summary>
    /// Same as the single-item form, but height and spare views are updated once, after all items
    /// are added.
    /// </summary>
    public void AddDataDynamic<T>(List<T> data)
    {
        foreach (var d in data)
        {
            AddData(d);
        }

        SetContentHeight();
        ArrangeSpareItems();
    }

    /// <summary>
    /// 显示缓存中刚有数据的空闲Item
    /// </summary>
    private void ArrangeSpareItems()
    {
        foreach (var ob in m_ItemObjs)
        {
            var superItem = ob.GetComponent<SuperItem>();
            // Example: 35 views and 20 items leave views 20 to 34 hidden; adding 3 items shows
            // views 20 to 22. Views already bound are not rebound here.
            if (!superItem.wasSetData && superItem.Index < m_ListData.Count)
            {
                Arrange(superItem.Index, ob);
            }
        }
    }

    private void SetContentHeight()
    {
        // The line count is the item count divided by OneLineNum, rounded up: 23 items at 5 per
        // line give 4 plus 1, so 5 lines.
        m_LineNum = m_ListData.Count / m_OneLineNum;
        if (m_ListData.Count % m_OneLineNum != 0)
        {
            m_LineNum++;
        }

        // Each line takes the item height plus LineSpace: 5 lines of 100-high items with spacing
        // 12 give 560. The width is kept.
        m_ContentRect.sizeDelta = new Vector2(
            m_ContentRect.sizeDelta.x, m_LineNum * (m_ItemSize.y + m_LineSpace));
    }

    public void RemoveData<T>(T data)
    {
        // Removes the first item equal to data. Content height and bound views keep their old
        // state until the next Init.
        ListData.Remove(data);
    }

    public void InsertData<T>(int index, T data)
    {
        // Later items shift up by one index; bound views are not rebound here.
        ListData.Insert(index, data);
    }

    /// <summary>
    /// 清空数据
    /// </summary>
    public void ClearData()
    {
        // Views and height are left as they are. Calling Init afterwards hides every view, sets
        // the height to 0 and returns false.
        if(ListData != null)
            ListData.Clear();
    }

    #endregion

    #region Tool

/// <summary>
    /// 填充数据
    /// 需要在ListData之后再赋值index
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    void Arrange(int index, GameObject item)
    {
        // Name and index are set before the range check, so even hidden views carry the index that
        // ArrangeSpareItems and MoveItem work from.
        item.name = index.ToString();
        var superItem = item.GetComponent<SuperItem>();
        superItem.SetIndex(index);

        // An index below zero or past the data is hidden and marked unbound; this happens at both
        // ends while recycling.
        if (index >= m_ListData.Count || index < 0)
        {
            superItem.wasSetData = false;
            superItem.SetActiveStatus(false);
            return;
        }

        item.transform.localPosition = GetPositionByIndex(index);
        superItem.SetData(m_ListData[index]);
        superItem.wasSetData = true;
        superItem.SetActiveStatus(true);
    }

    /// <summary>
    /// 根据index得出位置
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    Vector3 GetPositionByIndex(int index)
    {
        // outerLineIndex becomes the 1-based line number, which is (index + 1) divided by
        // OneLineNum and rounded up: at 5 per line, index 4 gives 1 and index 5 gives 2.
        int outerLineIndex = (index + 1) / m_OneLineNum;
        Vector3 pos = new Vector3(0f, 0f, 0f);
        if ((index + 1) % m_OneLineNum != 0)
        {
            outerLineIndex++;
        }

        pos.y = (m_ItemSize.y / 2 - (m_ItemSize.y + m_LineSpace) * outerLineIndex);
        pos.x = (m_ItemSize.x + m_ColumnSpace) * (index % m_OneLineNum) - m_ContentRect.sizeDelta.x / 2 + m_ItemSize.x / 2;

        return pos;
    }

    /// <summary>
    /// 根据isUP判断是移动顶部还是底部
    /// </summary>
    /// <param name="isUP"></param>
    void MoveItem(bool isUP)
    {
        // Scrolling down takes the lowest-index view from the front, gives it an index CacheNum
        // further on and puts it last, so the pool stays ascending: with 35 views, index 0 becomes
        // 35.
        if (isUP)
        {
            GameObject ob = m_ItemObjs[0];
            int index = ob.GetComponent<SuperItem>().Index + m_CacheNum;
            ob.GetComponent<SuperItem>().SetIndex(index);
            Arrange(index, ob);
            m_ItemObjs.RemoveAt(0);
            m_ItemObjs.Add(ob);
        }
        else
        {
            // Scrolling up does the reverse: the last view moves CacheNum back and goes to the
            // front, so with 35 views index 40 becomes 5.
            GameObject ob = m_ItemObjs[m_ItemObjs.Count - 1];
            int index = ob.GetComponent<SuperItem>().Index - m_CacheNum;
            ob.GetComponent<SuperItem>().SetIndex(index);
            Arrange(index, ob);
            m_ItemObjs.RemoveAt(m_ItemObjs.Count - 1);
            m_ItemObjs.Insert(0, ob);
        }
    }

    void CreatItem(int num)
    {
        // A null pool means first use, and the loop below builds up to num views.
        if (m_ItemObjs == null)
        {
            m_ItemObjs = new List<GameObject>();
        }
        else
        {
            // Views past CacheNum, left from a larger CacheNum, are destroyed. A full pool is
            // reused and hidden instead of being rebuilt, each view indexed by its place; a partly
            // filled pool is topped up by num more views, up to CacheNum.
            while (m_ItemObjs.Count > m_CacheNum)
            {
                Destroy(m_ItemObjs[m_ItemObjs.Count - 1]);
                m_ItemObjs.RemoveAt(m_ItemObjs.Count - 1);
            }
            if (m_ItemObjs.Count == m_CacheNum)
            {
                for (int i = 0; i < m_ItemObjs.Count; i++)
                {
                    var superItem = m_ItemObjs[i].GetComponent<SuperItem>();
                    superItem.wasSetData = false;
                    superItem.SetActiveStatus(false);
                    superItem.SetIndex(i);
                }

                return;
            }
        }

        // Stops at CacheNum even if num is larger; each new view is indexed by its place in the
        // pool.
        for (int i = 0; i < num && m_ItemObjs.Count < m_CacheNum; i++)
        {
            if (ItemObject==null)
            {
                m_ItemObject = Resources.Load<GameObject>(m_ItemPath);
            }
            GameObject ob = Instantiate(ItemObject);

            // SetParent keeps the world transform by default, so the scale is reset to one after
            // parenting.
            ob.transform.SetParent(m_Content.transform);
            ob.transform.localScale = Vector3.one;
            ob.gameObject.SetActive(true);

            var superItem = ob.GetComponent<SuperItem>();
            superItem.wasSetData = false;
            superItem.SetActiveStatus(false);
            superItem.SetIndex(m_ItemObjs.Count);

            // Passing true also hooks buttons on inactive children.
            Button[] btns = ob.GetComponentsInChildren<Button>(true);
            foreach (var btn in btns)
            {
                var superItemEvent = ob.GetComponent<SuperItem>();
                btn.onClick.AddListener(() => { OnItemClicked(superItemEvent.Index, btn.gameObject); });
            }

            m_ItemObjs.Add(ob);
        }
    }


    /// <summary>
    /// Runs on every scroll value change and from OnEnable.
    /// </summary>
    public void OnMove()
    {
        int _minIndex = GetMinIndexAt(m_ContentRect.localPosition.y);
        int differ = 1;
        int itemIndex = 0;
        // Offsets whose top index is negative, or at or past the data count, leave the pool as it
        // is.
        if (_minIndex < 0 || _minIndex >= m_ListData.Count)
            return;
        if (m_LastMinIndex != _minIndex)
        {
            // The first active view in pool order gives the index the pool currently starts from.
            for (int i = 0; i < m_ItemObjs.Count; i++)
            {
                if (m_ItemObjs[i].activeSelf)
                {
                    itemIndex = m_ItemObjs[i].GetComponent<SuperItem>().Index;
                    break;
                }
            }
            // This is the number of lines to shift. At 5 per line, a pool starting at 0 with a new
            // top index of 10 gives 2, so 10 views move from front to back and 35 views then cover
            // 10 to 44.
            differ = Mathf.Abs((_minIndex - itemIndex) / m_OneLineNum);
            if (m_LastMinIndex < _minIndex)
            {
                for (int i = 0; i < m_OneLineNum * differ; i++)
                {
                    MoveItem(true);
                }
            }
            else
            {
                for (int i = 0; i < m_OneLineNum * differ; i++)
                {
                    MoveItem(false);
                }
            }

            m_LastMinIndex = _minIndex;
            
            if (OnListMove != null)
            {
                OnListMove();
            }
        }
    }
    
    /// <summary>
    /// Scrolls so the end of the content meets the bottom of the viewport, then binds the pool from
    /// that offset. The viewport height is the ScrollRect object's sizeDelta.y.
    /// </summary>
    public void MoveToBottom()
    {
        float listH = 0f;
        float listContainerH = (m_Scroll.transform as RectTransform).sizeDelta.y;
        // Content shorter than the viewport leaves offset 0, so the list stays at the top.
        // Example: content 1120 high in a 560 viewport gives offset 560, which is 5 lines at 112
        // per line, so index 25 at 5 per line. Views then take 25 to 59, and those past the data
        // are hidden.
        if (m_ContentRect.sizeDelta.y > listContainerH) listH = m_ContentRect.sizeDelta.y - listContainerH;
        float diff = 0f;
        // Starts the pool at the first entry of the first line shown at that offset, and records
        // it so the next scroll recycles from there.
        int index = GetMinIndexAt(listH);
        if (index < 0) index = 0;
        m_LastMinIndex = index;

        m_ContentRect.anchoredPosition = new Vector2(diff, listH);
        for (int i = 0; i < m_ItemObjs.Count; i++)
        {
            var superItem = m_ItemObjs[i].GetComponent<SuperItem>();
            Arrange(index + i, m_ItemObjs[i]);
            superItem.SetIndex(index + i);
        }
    }

    /// <summary>
    /// 滚动offsetY时首行的第一个index
    /// </summary>
    private int GetMinIndexAt(float offsetY)
    {
        // Counts whole lines scrolled past and multiplies by OneLineNum: offset 300 at 112 per
        // line gives 2 lines, so index 10 at 5 per line. The cast truncates toward zero, so an
        // offset of -50 gives 0.
        return (int) (offsetY / (m_ItemRect.sizeDelta.y + m_LineSpace)) * m_OneLineNum;
    }

    private void OnEnable()
    {
        // When an initialised list is re-enabled, the content returns to y 0 and OnMove shifts the
        // pool back toward the top line.
        if (m_IsInit)
        {
            m_Content.transform.localPosition = new Vector3(m_Content.transform.localPosition.x, 0, 0);
            OnMove();
        }
    }

    private void OnItemClicked(int index, GameObject sender)
    {
        if (OnItemClick != null)
        {
            OnItemClick(index, sender);
        }
    }

    #endregion
    
    private IEnumerator CreateItemAndArrange() //下拉增加图像
    {
        while (m_CacheNum > m_ItemObjs.Count)
        {
            m_Scroll.enabled = false;
            CreatItem(1);
            yield return new WaitForSeconds(0.1f);
            Arrange(m_ItemObjs.Count - 1, m_ItemObjs[m_ItemObjs.Count - 1]);
        }

        m_Scroll.enabled = true;
    }
}
