using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Closes the error-report popup.
/// </summary>
public class PopHomeReportView : MonoBehaviour
{
    public Button btn_close;
    void Start()
    {
        btn_close.onClick.AddListener(OnButtonCloseClick);
    }

    public void OnButtonCloseClick()
    {
        this.gameObject.SetActive(false);
    }
}
