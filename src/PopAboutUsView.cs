/*
 * About panel whose only behaviour is to hide itself when its close button is clicked;
 * PopHomePageView opens it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopAboutUsView : MonoBehaviour
{

    public Button btn_close;
    void Start()
    {
        btn_close.onClick.AddListener(OnButtonCloseClick);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnButtonCloseClick()
    {
        this.gameObject.SetActive(false);
    }
}
