/*
 * Timed progress bar: each frame Update advances cur by the frame time until it reaches time,
 * updates the slider and the percent text, then shows the main page and the menu once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreLoadingView : MonoBehaviour
{
    //进度条目标时间
    public float time = 0;
    //进度条当前时间
    public float cur = 0;
    //加载完成进入的主页面
    public GameObject mainObj;
    //加载完成进入的主菜单
    public GameObject menuObj;
    public Slider slider;
    //进度文本
    public Text pt;

    public bool on = true;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (cur < time)
        {
            cur += Time.deltaTime;
            //目标->完成的百分值
            float progress = cur / time;

            slider.value = progress;

            // With time 2 and cur 0.5, progress is 0.25 and the text reads 25%; cur can overshoot
            // time on the last step, so progress can pass 1.
            pt.text = (System.Math.Floor(progress * 100)).ToString() + "%";
            return;
        }
        // on makes the pages activate only on the first frame after the bar completes; with time
        // at 0 they activate on the first frame.
        if (on)
        {
            mainObj.SetActive(true);
            menuObj.SetActive(true);
        }
        on = false;
    }
}
