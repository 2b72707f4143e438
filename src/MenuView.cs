/*
 * Switches between the four main sections by copying each menu toggle's on/off state straight onto
 * its section's root object, so a section shows exactly while its toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuView : MonoBehaviour
{
    //首页菜单
    public Toggle togglehome;
    //首页根节点
    public GameObject homeObj;
    //猜词典故菜单
    public Toggle toggledic;
    //猜词典故根节点
    public GameObject dicObj;
    //看图猜故事菜单
    public Toggle togglepic;
    //看图猜故事根节点
    public GameObject picObj;
    //历史故事菜单
    public Toggle togglehis;
    //历史故事根节点
    public GameObject hisObj;

    void Start()
    {
        // onValueChanged fires when a toggle turns on and when it turns off, so the same handler
        // also hides the section.
        togglehome.onValueChanged.AddListener(OnHomeValueChanged);

        toggledic.onValueChanged.AddListener(OnDicValueChanged);

        togglepic.onValueChanged.AddListener(OnPicValueChanged);
        togglehis.onValueChanged.AddListener(OnHisValueChanged);
    }


    void OnHomeValueChanged(bool value)
    {

        homeObj.SetActive(value);
    }
    void OnDicValueChanged(bool value)
    {
        dicObj.SetActive(value);
    }
    void OnPicValueChanged(bool value)
    {

        picObj.SetActive(value);
    }
    void OnHisValueChanged(bool value)
    {

        hisObj.SetActive(value);
    }

}
