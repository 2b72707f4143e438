/*
 * Fills the idiom list from the fixed his list when the object wakes, and gives every entry the
 * shared detail popup that the entry opens on click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DicView : MonoBehaviour
{
    public List<string> his = new List<string>
    {
        "见怪不怪","论功行赏","近在咫尺","白头偕老","余音绕梁","耐人寻味","十万火急","比翼双飞","急中生智","名正言顺",
        "谢天谢地","德高望重","水到渠成","落落大方","风格各异","如日中天","千秋万代","大展宏图","风吹草动","人之常情"
    };

    public List<DicViewItem> items;
    public PopDicView pop_dic_view;
    private void Awake()
    {
        for (int i = 0; i < his.Count; i++)
        {
            // Entry i shows his[i], so items must hold at least his.Count entries; a shorter list
            // throws at the first missing index.
            items[i].Content(his[i], pop_dic_view);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
