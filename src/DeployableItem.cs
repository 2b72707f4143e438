/*
 * Base for list rows: SetData stores a row's index and data, then calls OnDataReset so a subclass
 * can refresh; every hook here is empty.
 */
using UnityEngine;

public class DeployableItem : MonoBehaviour
{
    protected int m_Index = 0;
    protected object m_Data;

    public void SetData(int index, object data)
    {
        m_Data = data;
        m_Index = index;
        OnDataReset(data);
    }

    /// <summary>当Item对应的数据被重置时</summary>
    protected virtual void OnDataReset(object data)
    {
    }

    /// <summary>当Item显示动画开始时</summary>
    protected virtual void OnShowStart()
    {
    }

    /// <summary>当Item隐藏动画开始时</summary>
    protected virtual void OnHideStart()
    {
    }
}
