using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one idiom; a click looks up its allusion and dictionary entry and opens the shared popup.
/// </summary>
public class DicViewItem : MonoBehaviour
{
    public Text text;
    //成语详细
    public Button btn_open;
    private PopDicView pop;
    void Start()
    {
        btn_open.onClick.AddListener(OnButtonClick);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnButtonClick()
    {

        // Both lookups block until they return; an idiom either service does not know leaves the
        // popup closed.
        var dg = SearchCommon.CYGS(text.text);

        var zd = SearchCommon.CYZD(text.text);
        if (dg == null || zd == null)
            return;

        pop.Content(dg, zd);
        pop.gameObject.SetActive(true);
    }

    /// <summary>
    /// Must run before the first click, because pop stays null until it is set here.
    /// </summary>
    public void Content(string content,PopDicView pop )
    {
        this.text.text = content;
        this.pop = pop;
    }
}
