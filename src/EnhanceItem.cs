using UnityEngine;

/// <summary>
/// One carousel item: EnhanceScrollView gives it its curve offset and places, scales and orders
/// it through UpdateScrollViewItems. Subclasses show the data.
/// </summary>
public class EnhanceItem : MonoBehaviour
{
    // 在曲线上的偏移
    public float CenterOffSet { get; set; }
    // 在列表中的位置
    public int CurveOffSetIndex { get; set; }
    // 按当前x从左到右的排序
    public int RealIndex { get; set; }

    protected object m_Data;
    protected EnhanceScrollView m_ScrollView;
    protected bool m_IsSelected;

    public virtual void SetData(object data, EnhanceScrollView scrollView)
    {
        m_Data = data;
        m_ScrollView = scrollView;
    }

    /// <summary>
    /// True for the centre item once a move has finished.
    /// </summary>
    public virtual void SetSelectState(bool isCenter)
    {
        m_IsSelected = isCenter;
    }

    /// <summary>
    /// Deeper items are drawn later, on top: the sibling index is depth times the item count.
    /// </summary>
    public void UpdateScrollViewItems(float xValue, float depthCurveValue, int depthFactor, float itemCount, float yValue, float scaleValue)
    {
        transform.localPosition = new Vector3(xValue, yValue, 0);
        transform.localScale = new Vector3(scaleValue, scaleValue, 1);
        transform.SetSiblingIndex((int)(depthCurveValue * itemCount));
    }
}
