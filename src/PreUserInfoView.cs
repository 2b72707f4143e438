/*
 * Consent screen shown before loading. Awake turns off Unity Analytics and performance reporting.
 * It shows this screen only if the save flag is unset, and otherwise starts loading at once.
 * Accepting stores the flag and starts loading. The first refusal shows a warning and the second
 * quits.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class PreUserInfoView : MonoBehaviour
{
    //同意使用条款
    public Button btn_ok;
    //不同意使用条款
    public Button btn_no;
    //加载场景
    public GameObject pre_loading;
    //警告
    public Text tex_warring;
    //点击不同意次数
    public int time = 0;
    private void Awake()
    {
        //停用使用分析工具
        Analytics.enabled = false;
        //不允许收集日志数据
        Analytics.deviceStatsEnabled = false;
        //不允许初始化
        Analytics.initializeOnStartup = false;
        Analytics.limitUserTracking = false;
        //停用分析工具
        PerformanceReporting.enabled = false;

        // save is 0 on first launch and after PlayerPrefs.DeleteAll, so consent is asked again in
        // both cases.
        if (PlayerPrefs.GetInt("save", 0) == 0)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            pre_loading.SetActive(true);
        }
    }
    void Start()
    {
        btn_ok.onClick.AddListener(OnButtonClick);
        btn_no.onClick.AddListener(OnNoButtonClick);
    }

    public void OnNoButtonClick()
    {
        // On the first refusal time goes from 0 to 1 and the warning shows; the second refusal
        // quits with code 3.
        if (time >= 1)
        {
            //退出
            Application.Quit(3);
        }
        else
        {

            time++;
            tex_warring.gameObject.SetActive(true);
        }

    }
    public void OnButtonClick()
    {
        Debug.Log("aaaa");
        PlayerPrefs.SetInt("save", 1);
        pre_loading.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
