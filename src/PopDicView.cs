/*
 * Idiom detail popup: Content spreads the pinyin and the characters over one label each, fills the
 * meaning and source, then shows itself; the close button hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopDicView : MonoBehaviour
{
    public List<Text> pys;
    public List<Text> wzs;
    //成语释义
    public Text sy;
    //成语出处
    public Text cc;
    public Button btn_close;

    void Start()
    {
        btn_close.onClick.AddListener(OnButtonClick);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnButtonClick()
    {
        this.gameObject.SetActive(false);
    }
    public void Content(SearchCommon.dgStruct dg, SearchCommon.zdStruct zd)
    {
        // The pinyin is split on single spaces, so four space-separated syllables fill pys[0] to
        // pys[3]; pys must not hold more labels than there are syllables.
        var pyst = zd.pinyin.Split(' ');
        for (var i = 0; i < pys.Count; i++)
        {
            pys[i].text = pyst[i];
        }
        for (var i = 0; i < wzs.Count; i++)
        {
            // Label i shows character i of the idiom, so the idiom needs at least wzs.Count
            // characters.
            wzs[i].text = dg.chengyu[i].ToString();
        }

        cc.text = dg.chuchu;
        sy.text = zd.chengyujs;
        this.gameObject.SetActive(true);
    }
}
