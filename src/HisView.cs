/*
 * On wake, hands each title in the fixed his list to the matching story entry, which fetches and
 * shows that story.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HisView : MonoBehaviour
{
    public List<string> his = new List<string>
    {
       "破釜沉舟","呆若木鸡","指鹿为马","三顾茅庐","水滴石穿"
    };

    public List<HisViewItem> items;
    private void Awake()
    {
        for (int i = 0; i < his.Count; i++)
        {
            // Entry i gets his[i], so items needs at least his.Count entries; each call blocks on
            // a network lookup.
            items[i].Content(his[i]);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnValueChanged(bool value)
    {

    }
}
