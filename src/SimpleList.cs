/*
 * Shows a list of data by reusing SimpleItem copies of one template, creating more only when the
 * data outgrows the pool and hiding any surplus. InitList accepts any element type, copies the
 * entries into an object list and passes it to Init, which binds each entry by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SimpleList : MonoBehaviour
{
    public SimpleItem m_ItemObj;
    private List<SimpleItem> m_Items;
    private List<object> m_ListDatas;
    private ScrollRect m_Scroll;
    private Transform m_Parent;

    public void InitList<T>(List<T> datas)
    {
        // First call only: hides the template and picks the parent, which is the ScrollRect
        // content if present and otherwise this object.
        if (m_ListDatas == null)
        {
            m_ItemObj.gameObject.SetActive(false);
            m_Scroll = this.transform.GetComponent<ScrollRect>();
            if (m_Scroll == null)
            {
                m_Parent = this.transform;
            }
            else
            {
                m_Parent = m_Scroll.content;
            }

            m_ListDatas = new List<object>();
        }
        else
        {
            m_ListDatas.Clear();
        }
        foreach (var item in datas)
        {
            m_ListDatas.Add(item);
        }

        Init(m_ListDatas);
    }
    private void Init(List<object> datas)
    {
        if(m_Items==null)
        {
            m_Items = new List<SimpleItem>();
        }

        if (m_Scroll != null)
        {
            // Resets the content so the list starts from its origin.
            m_Parent.localPosition = Vector3.zero;
        }

        for (int i = 0; i < datas.Count; i++)
        {
            SimpleItem item;
            if (i < m_Items.Count)
            {
                item = m_Items[i];
                item.gameObject.SetActive(true);
                item.SetIndex(i);
                item.SetData(datas[i]);
            }
            else
            {
                item = CreatObject();
                item.SetIndex(i);
                item.SetData(datas[i]);
            }

            // Keeps sibling order equal to data order for layout.
            item.transform.SetSiblingIndex(i);
        }

        if (m_Items.Count > datas.Count)
        {
            for (int i = datas.Count; i < m_Items.Count; i++)
            {
                m_Items[i].gameObject.SetActive(false);
            }
        }

        // Rebuilds the layout now so sizes and positions are correct in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }
    public SimpleItem CreatObject()
    {
        GameObject go = GameObject.Instantiate(m_ItemObj.gameObject, m_Parent);
        go.SetActive(true);

        SimpleItem simpleItem = go.GetComponent<SimpleItem>();
        m_Items.Add(simpleItem);
        return simpleItem;
    }
}
