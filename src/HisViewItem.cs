/*
 * List entry for one story: Content fetches the story by its title through GSDQ and shows it, and
 * a click passes the stored story to the shared popup.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;

public class HisViewItem : MonoBehaviour
{
    public SearchCommon.gsStruct gs;

    public HisPopView pop_view;
    public Text title;
    public Text content;
    public Button btn_self;
    void Start()
    {
        btn_self.onClick.AddListener(OnButtonClick);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnButtonClick()
    {
        // gs stays null when the lookup found nothing, so such an entry does nothing when clicked.
        if (gs == null)
            return;
        pop_view.Content(gs);
        pop_view.gameObject.SetActive(true);
    }

    public void Content(string text)
    {
        gs = SearchCommon.GSDQ(text);
        if (gs == null)
            return;
        title.text = gs.title;
        // The verbatim string matches the two characters backslash and n, not a newline, and each
        // such pair becomes a space.
        content.text = gs.content.Replace(@"\n", " ");
    }
}
