/*
 * Settings panel opened from the home button. Its buttons open the about and report panels, open
 * the terms and privacy pages in the browser, quit, wipe saved data, or flip the recommendation
 * label. Every listener is attached in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopHomePageView : MonoBehaviour
{
    //关于 按钮
    public Button btn_about_us;
    //关于的弹出页面
    public GameObject obj_about_us;
    //服务协议 按钮
    public Button btn_fwxy;
    //隐私政策 按钮
    public Button btn_yszc;
    //退出应用 按钮
    public Button btn_exit;
    //清除账户 按钮
    public Button btn_clear_account;
    //关闭 按钮
    public Button btn_close;
    //个性化推荐 按钮
    public Button btn_not;
    //错误报告 按钮
    public Button btn_report;
    //个性化推荐 按钮的文本
    public Text btn5_text;
    //错误报告 的弹出页面
    public GameObject obj_report;
    //禁止个性化广告
    public bool is_b5_open = false;
    void Start()
    {
        btn_about_us.onClick.AddListener(OnButtonAboutUsClick);
        btn_fwxy.onClick.AddListener(OnButtonFWXYClick);
        btn_yszc.onClick.AddListener(OnButtonYSZCClick);
        btn_exit.onClick.AddListener(OnButtonExitClick);
        btn_close.onClick.AddListener(OnButtonCloseClick);

        btn_clear_account.onClick.AddListener(OnButtonClearAccountClick);
        btn_not.onClick.AddListener(OnBtn5Click);
        btn_report.onClick.AddListener(OnBtn6Click);
    }

    public void OnButtonClearAccountClick()
    {
        // Removes every PlayerPrefs key, including the save flag that PreUserInfoView checks, so
        // the next launch asks for consent again; the app then quits with exit code 1.
        PlayerPrefs.DeleteAll();
        Application.Quit(1);
    }
    public void OnButtonAboutUsClick()
    {

        this.obj_about_us.SetActive(true);
    }
    public void OnButtonExitClick()
    {
        // Exit code 0 here, against 1 after clearing the account and 3 after a second refused
        // consent.
        Application.Quit(0);
    }
    public void OnButtonFWXYClick()
    {
        Application.OpenURL("https://docs.example/product/terms/cyjd/rights.html");
    }
    public void OnButtonYSZCClick()
    {
        Application.OpenURL("https://docs.example/product/terms/cyjd/privacypolicy.html");
    }
    public void OnButtonCloseClick()
    {
        this.gameObject.SetActive(false);
    }
    public void OnBtn6Click()
    {
        this.obj_report.SetActive(true);
    }
    public void OnBtn5Click()
    {

        // The flag alternates on each click and the label follows it; the first click sets the
        // flag to true.
        is_b5_open = !is_b5_open;
        if (is_b5_open)
        {
            btn5_text.text = "打开个性化推荐";
        }
        else
        {
            btn5_text.text = "关闭个性化推荐";
        }
    }
}
