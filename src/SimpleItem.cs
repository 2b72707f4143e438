/*
 * Base list entry holding its index; subclasses override SetData to display data.
 */
using UnityEngine;
using UnityEngine.Events;

public class SimpleItem : MonoBehaviour
{
    protected int index;

    public void SetIndex(int _index)
    {
        this.index = _index;
    }

    public virtual void SetData(object data)
    {

    }
}
