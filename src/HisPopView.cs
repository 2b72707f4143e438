/*
 * Popup that shows one story's title and text, and hides itself when its close button is clicked;
 * HisViewItem fills and opens it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HisPopView : MonoBehaviour
{
    public SearchCommon.gsStruct gs;
    public Text title;
    public Text content;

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

    public void Content(SearchCommon.gsStruct gs)
    {
        title.text = gs.title;
        // Real newline characters are removed, so the story text runs on as one paragraph.
        content.text = gs.content.Replace("\n", "");
        this.gameObject.SetActive(true);
    }
}
