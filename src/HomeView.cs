using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the home-page popup when its button is clicked.
/// </summary>
public class HomeView : MonoBehaviour
{
    //主页
    public Button btn_home_page;
    //主页的弹出界面
    public GameObject objHomePage;

    private void Awake()
    {
        btn_home_page.onClick.AddListener(OnButtonHomePageClick);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnButtonHomePageClick()
    {
        objHomePage.SetActive(true);
    }
}
