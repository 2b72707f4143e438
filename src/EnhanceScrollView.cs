/*
 * Lays out a row of EnhanceItem objects along animation curves, with one item centred and
 * selected. A single float, curHorizontalValue, drives the whole layout: each item samples the
 * position, scale and depth curves at that value plus its own CenterOffSet, so changing the value
 * slides every item together. Init creates the items, spaces their offsets by dFactor and snaps to
 * the start item. Button clicks, index requests and drags then change the value, either at once or
 * through a lerp that Update advances each frame. canChangeItem blocks new selections until that
 * lerp ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 向左右滑动的，改装自NGUI专属的SimpleViewCarouselFactory
/// </summary>
public class EnhanceScrollView : MonoBehaviour
{
    /// <summary>
    /// 输入系统是NGUI还是UGUI
    /// </summary>
    public enum InputSystemType
    {
        NGUIAndWorldInput,
        UGUIInput
    }
    /// <summary>
    /// Chooses how drag input arrives: NGUI mode adds a camera ray-cast drag controller, while UGUI
    /// drags come through UDragEnhanceView components on the items.
    /// </summary>
    public InputSystemType inputType;

    // 3d排列时的depth曲线
    public AnimationCurve depthCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
    // 变化比例的曲线
    public AnimationCurve scaleCurve;
    // 位置的曲线
    public AnimationCurve positionCurve;

    public float cellWidth = 10;//格子间的间距
    /// <summary>
    /// Recomputed in Init as item count times cellWidth; the normalised x from positionCurve is
    /// multiplied by it.
    /// </summary>
    float totalHorizontalWidth = 500;//总宽 = 格子数 * cellWidth

    // y轴值, 以修正对齐
    public float yFixedPositionValue = 46;
    public float lerpDuration = 0.2f;
    /// <summary>
    /// Seconds elapsed in the current tween, clamped to lerpDuration.
    /// </summary>
    float mCurrentDuration;//当前累计的tween时间
    /// <summary>
    /// While true, Update advances the tween each frame.
    /// </summary>
    public bool enableLerpTween = true; //使能目标补偿的lerp

    [Tooltip("The Start center index")]
    public int startCenterIndex = 0;    //初始中心index
    int mCenterIndex;       //中心item的index
    /// <summary>
    /// Cleared when a new centre is requested and set again only when a tween finishes, so clicks
    /// during a move are ignored.
    /// </summary>
    bool canChangeItem = true;
    EnhanceItem curCenterItem;     //当前中心item
    EnhanceItem preCenterItem;      //上一位中心的item

    /// <summary>
    /// Gap between neighbouring items' CenterOffSet values: 1 divided by the item count, rounded to
    /// four decimals.
    /// </summary>
    float dFactor = 0.2f;           //单位距离
    /// <summary>
    /// Start value of the current tween.
    /// </summary>
    float originHorizontalValue = 0.1f;
    /// <summary>
    /// Holds the tween's target, not necessarily what is on screen mid-tween; the centre item is
    /// the one whose offset plus this value equals 0.5.
    /// </summary>
    public float curHorizontalValue = 0.5f;
    int depthFactor = 5;
    /// <summary>
    /// A separate copy, so sorting by x never reorders listEnhanceItems, whose order matches the
    /// data and CurveOffSetIndex.
    /// </summary>
    List<EnhanceItem> listSortedItems = new List<EnhanceItem>();

    [Tooltip("Camera for drag ray cast")]
    public Camera sourceCamera;
    /// <summary>
    /// Converts drag pixels into horizontal value: 20 px at 0.001 moves the value by 0.02.
    /// </summary>
    public float factor = 0.001f;
    EnhanceScrollViewDragController dragController;

    public List<EnhanceItem> listEnhanceItems;

    /// <summary>
    /// 根据外界输入或UI拖拽控制中心动态补偿
    /// </summary>
    public void EnableDrag(bool isEnabled)
    {
        if (isEnabled)
        {
            // Read again on every enable, replacing any camera assigned in the inspector.
            sourceCamera = Camera.main;
            if (inputType == InputSystemType.NGUIAndWorldInput)
            {
                if (sourceCamera == null)
                {
                    Debug.LogError("## Source Camera for drag scroll view is null ##");
                    // In NGUI mode the view has no camera to ray-cast from, so the controller is
                    // not set up.
                    return;
                }

                // Added once and reused on later calls.
                if (dragController == null)
                {
                    dragController = gameObject.AddComponent<EnhanceScrollViewDragController>();
                }

                dragController.enabled = true;
                // Limits ray casts to the layer named "UI".
                dragController.SetTargetCameraAndMask(sourceCamera, 1 << LayerMask.NameToLayer("UI"));
            }
        }
        else
        {
            if (dragController != null)
            {
                // The component is kept, so a later EnableDrag(true) can enable it again.
                dragController.enabled = false;
            }
        }
    }

    /// <summary>
    /// 子类继承实现, 因为子类可能有自己对应的item类型, 而不是继承BaseView的类型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="datas"></param>
    public virtual void Init<T>(List<T> datas)
    {
        canChangeItem = true;
        // Rebuilds listEnhanceItems to match the data count; when ItemObject is null the existing
        // list is kept.
        CreatItem(datas.Count);
       
        //公差
        int num = listEnhanceItems.Count;
        // With no items there is nothing to lay out or centre.
        if (num == 0)
            return;
       // E.g. 5 items give 2000 * 0.0001 = 0.2, and 3 items give 3333 * 0.0001 = 0.3333.
       dFactor = Mathf.RoundToInt((1f / num) * 10000f) * 0.0001f;
        // The position from before the first Init is kept, so later calls start from the same
        // baseline and not from the shifted one.
        if (!m_IsInit)
        {
            m_DefultPos = transform.localPosition;
            m_IsInit = true;
        }
        Vector3 startPos = Vector3.zero;
        // Shifts left by half the row width: 5 items at cellWidth 10 give -25 plus the absolute
        // default x.
        startPos.x = -(num / 2f * cellWidth) + Mathf.Abs(m_DefultPos.x);
        transform.localPosition = startPos;
        (transform as RectTransform).anchoredPosition = new Vector2((transform as RectTransform).anchoredPosition.x, 0);
        // Middle index: 5 items give 2; 4 items give 1, the left of the two middle items.
        mCenterIndex = num / 2;
        if (num % 2 == 0)
        {
            mCenterIndex = num / 2 - 1;
        }
      
        int count = 0;
        // Walks from the last item to the first while count rises from 0, so item i gets count =
        // num - 1 - i.
        for (int i = num - 1; i >= 0; --i)
        {
            listEnhanceItems[i].SetData(datas[i], this);
            // Keeps the data order, which the left and right buttons step through.
            listEnhanceItems[i].CurveOffSetIndex = i;
            // With 5 items, dFactor 0.2 and centre 2, item 4 gets 0.4, item 2 gets 0 and item 0
            // gets -0.4, so higher indices sample the curves further along.
            listEnhanceItems[i].CenterOffSet = dFactor * (mCenterIndex - count);  //每隔dFactor, 使用lerp做补偿
            listEnhanceItems[i].SetSelectState(false);

            GameObject itemObj = listEnhanceItems[i].gameObject;
            if(inputType== InputSystemType.NGUIAndWorldInput)
            {
                DragEnhanceView dragEnhanceView = itemObj.GetComponent<DragEnhanceView>();
                if (dragEnhanceView != null)    //用于Drag接受反馈
                {
                    dragEnhanceView.SetScrollView(this);
                }
            }
            else
            {
                UDragEnhanceView dragEnhanceView = itemObj.GetComponent<UDragEnhanceView>();
                if (dragEnhanceView != null)    //用于Drag接受反馈
                {
                    dragEnhanceView.SetScrollView(this);
                }

            }
   
            count++;
        }
        // An out-of-range start index is logged and replaced by the middle index.
        if (startCenterIndex < 0 || startCenterIndex >= num)
        {
            Debug.LogError("## startCenterIndex < 0 || startCenterIndex >= listEnhanceItems.Count  out of index ##");
            startCenterIndex = mCenterIndex;
        }
        //排序一遍
        listSortedItems = new List<EnhanceItem>(listEnhanceItems.ToArray());
        totalHorizontalWidth = cellWidth * listEnhanceItems.Count;
        curCenterItem = listEnhanceItems[startCenterIndex];

        // Makes the start item sample the curves at exactly 0.5; for item 0 above this is 0.5 -
        // (-0.4) = 0.9.
        curHorizontalValue = 0.5f - curCenterItem.CenterOffSet;

        // Places the items at once without a tween and selects the start item.
        LerpTweenToTarget(0, curHorizontalValue);
        
        EnableDrag(true);
    }

    
    public void CreatItem(int num)
    {
        // Without a template nothing is created or destroyed.
        if (ItemObject != null)
        {
            for (int i = 0; i <listEnhanceItems.Count; i++)
            {
                // Unity's Destroy takes effect at the end of the frame, but the list is cleared at
                // once so only the new copies are used.
                Destroy(listEnhanceItems[i].gameObject);
            }
            listEnhanceItems.Clear();
            for (int i = 0; i < num; i++)
            {
                GameObject go = Instantiate(ItemObject.gameObject, transform);

                go.name = "Item Priority :" + i;
                // Gives each item a UDragEnhanceView so its UGUI drags reach this view once Init
                // calls SetScrollView.
                go.AddComponent<UDragEnhanceView>();
                // The template must carry an EnhanceItem; otherwise GetComponent adds a null
                // entry.
                listEnhanceItems.Add(go.GetComponent<EnhanceItem>());

                go.SetActive(true);
            }
        }
    }
    #region 动态tween相关
    /// <summary>
    /// 根据targetValue执行差值动画
    /// </summary>
    /// <param name="needTween">加上补间效果, 一般需要, 当机型不支持动态补偿时设为false</param>
    void LerpTweenToTarget(float originValue, float targetValue, bool needTween = false)
    {
        // Instant path: sorts to refresh RealIndex, sets origin and target to the same value,
        // draws the final layout and selects the new centre.
        if (!needTween)
        {
            SortEnhanceItem();
            originHorizontalValue = targetValue;
            curHorizontalValue = originHorizontalValue;
            UpdateEnhanceScrollView(targetValue);
            OnTweenOver();
            // Leaving the tween on makes Update run TweenViewToTarget with origin equal to target;
            // it redraws the same layout and, once mCurrentDuration reaches lerpDuration, sets
            // canChangeItem again for callers that cleared it.
            enableLerpTween = true;
            return;
        }

        originHorizontalValue = originValue;
        curHorizontalValue = targetValue;
        // Tween path: restarts the clock, and Update moves from originValue to targetValue over
        // lerpDuration.
        mCurrentDuration = 0;

        enableLerpTween = needTween;
    }

    public void DisableLerpTween()
    {
        enableLerpTween = false;
    }
    /// <summary>
    /// 根据当前计算的水平值, 更新各个EnhanceItem的位置、比例大小、显示层级
    /// </summary>
    /// <param name="fValue"></param>
    public void UpdateEnhanceScrollView(float fValue)
    {
        // Each item samples the curves at fValue plus its own offset, so at fValue 0.9 item 0
        // (offset -0.4) sits at curve time 0.5.
        for (int i = 0; i < listEnhanceItems.Count; ++i)
        {
            EnhanceItem item = listEnhanceItems[i];
            float xPos = GetXPosValue(fValue, item.CenterOffSet);
            float scale = GetScaleValue(fValue, item.CenterOffSet);
            float depth = depthCurve.Evaluate(fValue + item.CenterOffSet);
            // depthFactor and the item count are passed along for the item's own layering.
            item.UpdateScrollViewItems(xPos, depth, depthFactor, listEnhanceItems.Count, yFixedPositionValue, scale);
        }
    }

    void Update()
    {
        if (enableLerpTween)
        {
            TweenViewToTarget();
        }
    }
    /// <summary>
    /// 动态补偿
    /// </summary>
    void TweenViewToTarget()
    {
        mCurrentDuration += Time.deltaTime;
        if (mCurrentDuration > lerpDuration)
        {
            mCurrentDuration = lerpDuration;
        }

        // With lerpDuration 0.2 and 0.05 s frames, percent runs 0.25, 0.5, 0.75 and 1 over four
        // frames.
        float percent = mCurrentDuration / lerpDuration;
        float curValue = Mathf.Lerp(originHorizontalValue, curHorizontalValue, percent);

        //更新外观
        UpdateEnhanceScrollView(curValue);

        // At the end, selection unlocks, Update stops tweening and the selected state moves to the
        // new centre.
        if (mCurrentDuration >= lerpDuration)
        {
            canChangeItem = true;
            enableLerpTween = false;
            OnTweenOver();
        }
    }
    /// <summary>
    /// 已经补偿完, 取消上一个中心的选中状态, 对齐当前中心的为选中状态
    /// </summary>
    void OnTweenOver()
    {
        if (preCenterItem != null)
        {
            preCenterItem.SetSelectState(false);
        }
        if (curCenterItem != null)
        {
            curCenterItem.SetSelectState(true);
        }
    }
    #endregion
    #region 动态曲线计算
    float GetScaleValue(float sliderValue, float added)
    {
        return scaleCurve.Evaluate(sliderValue + added);
    }
    float GetXPosValue(float sliderValue, float added)
    {
        // positionCurve gives a normalised position, scaled here to the row's total width.
        return positionCurve.Evaluate(sliderValue + added) * totalHorizontalWidth;
    }
    /// <summary>
    /// 曲线需要走的单位数量
    /// </summary>
    /// <param name="preCenterItem"></param>
    /// <param name="newCenterItem"></param>
    /// <returns></returns>
    int GetMoveCurveFactorCount(EnhanceItem preCenterItem, EnhanceItem newCenterItem)
    {
        // Sorting first makes RealIndex match the current order on screen, so the count is the
        // slot distance, e.g. RealIndex 1 and 3 give 2.
        SortEnhanceItem();
        return (int)Mathf.Abs(Mathf.Abs(newCenterItem.RealIndex) - Mathf.Abs(preCenterItem.RealIndex));  //realIndex可能为负值
    }
    /// <summary>
    /// 按照当前坐标,依照从左到右排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int SortPosition(EnhanceItem a, EnhanceItem b)
    {
        Vector3 posA = a.transform.localPosition;
        // Ascending by local x, so the leftmost item comes first.
        return posA.x.CompareTo(b.transform.localPosition.x);
    }
    void SortEnhanceItem()
    {

        listSortedItems.Sort(SortPosition);
        for (int i = listSortedItems.Count - 1; i >= 0; i--)
        {
            // RealIndex becomes the item's slot on screen, 0 for the leftmost.
            listSortedItems[i].RealIndex = i;
        }
    }

    #endregion

    /// <summary>
    /// 外部指定的index
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool SetHorizontalTargetItemIndex(int index)
    {
        // Returns false when index is not below the item count; otherwise the jump is instant,
        // without a tween.
        if (listEnhanceItems.Count > index)
        {
            SetHorizontalTargetItemIndex(listEnhanceItems[index], false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 外界设置居中显示的item, 有补偿
    /// </summary>
    /// <param name="selectItem"></param>
    public void SetHorizontalTargetItemIndex(EnhanceItem selectItem, bool needTween)
    {
        //防止点击过快
        if (!canChangeItem) return;

        //只点击中心
        if (curCenterItem == selectItem) return;

        // Stays locked until the resulting tween completes; the instant path unlocks on a later
        // Update pass.
        canChangeItem = false;

        preCenterItem = curCenterItem;
        curCenterItem = selectItem;

        //是否点击中心右侧
        float positionCenterValue = positionCurve.Evaluate(0.5f);
        // The x at which positionCurve places time 0.5, which is the centre slot.
        float center = positionCenterValue * totalHorizontalWidth;
        bool isLeft = false;
        // isLeft is set when the chosen item lies right of centre; the value must then decrease to
        // bring that item in.
        if (selectItem.transform.localPosition.x > center )
        {
            isLeft = true;
        }
        //保存次数
        int moveFactorCount = GetMoveCurveFactorCount(preCenterItem, selectItem);
        float d = 0;
        if (isLeft)
        {
            // E.g. dFactor 0.2 and a right-hand item two slots away give d = -0.4.
            d = -dFactor * moveFactorCount;
        }
        else
        {
            d = dFactor * moveFactorCount;
        }

        // Starts from the stored target, so a request made after a drag begins from the dragged
        // value.
        LerpTweenToTarget(curHorizontalValue, curHorizontalValue + d, needTween);
    }
    /// <summary>
    /// 外界设置居中显示的item, 带补间
    /// </summary>
    /// <param name="selectItem"></param>
    public virtual void SetHorizontalTargetItemIndex(EnhanceItem selectItem)
    {
        SetHorizontalTargetItemIndex(selectItem, true);
    }

    public void OnBtnRightClick()
    {
        // Ignored while a tween is running.
        if (!canChangeItem) return;

        // Steps to the next item in data order, wrapping from the last back to the first.
        int selectItemIndex = curCenterItem.CurveOffSetIndex + 1;
        if (selectItemIndex > listEnhanceItems.Count - 1)
        {
            selectItemIndex = 0;
        }
        SetHorizontalTargetItemIndex(listEnhanceItems[selectItemIndex]);
    }


    public void OnBtnLeftClick()
    {
        if (!canChangeItem) return;

        // Steps to the previous item in data order, wrapping from the first to the last.
        int selectItemIndex = curCenterItem.CurveOffSetIndex - 1;
        if (selectItemIndex < 0)
        {
            selectItemIndex = listEnhanceItems.Count - 1;
        }
        SetHorizontalTargetItemIndex(listEnhanceItems[selectItemIndex]);
    }


    public void OnDragEnhanceViewMove(Vector2 delta)
    {
        if (Mathf.Abs(delta.x) > 0)
        {
            // Each drag event moves the layout at once by delta.x times factor, with no tween.
            curHorizontalValue += delta.x * factor;
            LerpTweenToTarget(0, curHorizontalValue);
        }
    }

    /// <summary>
    /// 拖动后的目标补偿处理
    /// </summary>
    public virtual void OnDragEnhanceViewEnd()
    {
        int targetItem = 0;
        // Fractional part, which keeps its sign because the cast truncates toward zero: 1.93 gives
        // 0.93 and -1.2 gives -0.2.
        float horizontalValueNoOffset = curHorizontalValue - (int)curHorizontalValue;
        float miniValue = float.MaxValue;
        // Centre reference of 0.5, taking the sign of the current value.
        float centerOffSet = 0.5f * (curHorizontalValue < 0 ? -1 : 1);

        for (int i = 0; i < listEnhanceItems.Count; ++i)
        {
            // Picks the item whose offset from centre is closest to the fraction; with 5 items and
            // fraction 0.93, item 0 needs |0.5 + 0.4| = 0.9, a distance of 0.03. On a tie the
            // lower index wins.
            float valueToScalleCenter = Mathf.Abs(Mathf.Abs(horizontalValueNoOffset) - Mathf.Abs((centerOffSet - listEnhanceItems[i].CenterOffSet)));
            if (valueToScalleCenter < miniValue)
            {
                targetItem = i;
                miniValue = valueToScalleCenter;
            }
        }
        //计算补偿的数值
        originHorizontalValue = curHorizontalValue;
        // Keeps the whole part so the target stays next to the current value: 0.93 snaps to 0 +
        // 0.9 = 0.9.
        float tmpTargetHorizontalValue = (int)curHorizontalValue + (centerOffSet - listEnhanceItems[targetItem].CenterOffSet);

        preCenterItem = curCenterItem;
        curCenterItem = listEnhanceItems[targetItem];
        LerpTweenToTarget(originHorizontalValue, tmpTargetHorizontalValue, true);

        // Locked until the snap tween completes.
        canChangeItem = false;
    }

    public EnhanceItem GetCurCenterItem()
    {
        return curCenterItem;
    }

    /// <summary>
    /// Template that CreatItem copies.
    /// </summary>
    public EnhanceItem ItemObject;
    private bool m_IsInit = false;

    /// <summary>
    /// 初始位置
    /// </summary>
    private Vector3 m_DefultPos = Vector3.zero;
}
