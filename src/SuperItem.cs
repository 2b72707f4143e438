/*
 * Base list entry holding an index and data, with an active flag kept apart from the GameObject's
 * own. SetActiveStatus hides an item by moving it far off-screen instead of deactivating it. It
 * calls OnItemEnable or OnItemDisable only when the flag changes or the item is still parked at
 * the hide position.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class SuperItem : MonoBehaviour
{
    protected int m_Index = -1;
    public int Index { get { return m_Index; } }

    private object m_Data;
    public object Data { get { return m_Data; } }

    private bool m_ActiveStatus = false;
    protected bool ActiveStatus { get { return m_ActiveStatus; } }

    private Vector3 hidePos = Vector3.zero;

    [NonSerialized]
    public bool wasSetData = false;
    private void Awake()
    {
    }


    public void SetIndex(int index)
    {
        m_Index = index;
    }
    public void SetData<T>(T data) where T : class
    {
        m_Data = data;
        OnDataChaneged(data);
    }

    protected virtual void OnDataChaneged(object data) { }

    #region 控制item开关状态
    public void SetActiveStatus(bool status)
    {
        if (hidePos == Vector3.zero)
        {
            // The hide position is set on first use.
            hidePos = new Vector3(10000f, 10000f, 0f);
        }

        if (status)//控制开
        {
            Vector3 currPos = this.transform.localPosition;

            // Also calls OnItemEnable again for an item still parked at the hide position, even if
            // it is already flagged active.
            if ((!ActiveStatus) || (currPos == hidePos))
            {
                OnItemEnable();
                m_ActiveStatus = true;
            }
        }
        else//控制关
        {
            //隐藏对象时将对象移到10000f, 10000f位置
            if(!wasSetData)
                this.transform.localPosition = hidePos;
            if (ActiveStatus)
            {
                OnItemDisable();
                m_ActiveStatus = false;
            }
        }
    }

    protected virtual void OnItemEnable() { }
    protected virtual void OnItemDisable() { }

    /// <summary>
    /// With error set, any code that calls these methods fails to compile.
    /// </summary>
    [Obsolete("Use OnItemEnable()", true)]
    protected virtual void OnEnable()
    {
        if (!ActiveStatus)
        {
            if (wasSetData)
                SetActiveStatus(true);
        }
    }

    [Obsolete("Use OnItemDisable()", true)]
    protected virtual void OnDisable()
    {
        if (ActiveStatus)
        {
            SetActiveStatus(false);
        }
    }

    private void OnDestroy()
    {
        // Lets subclasses release state through OnItemDisable when destroyed while active.
        if (ActiveStatus)
        {
            SetActiveStatus(false);
        }
    }
    #endregion
}
