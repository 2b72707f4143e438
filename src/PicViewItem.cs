/*
 * Loads one picture puzzle: Start fetches the puzzle synchronously, then a coroutine downloads its
 * image, shows it as a sprite, and writes one answer character into each Text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using  UnityEngine.UI;

public class PicViewItem : MonoBehaviour
{
    public Image pic;
    //呈现成语答案
    public List<Text> texts;
    void Start()
    {

        //看图猜成语
        var puzzle = SearchCommon.KTCCY();
        // KTCCY blocks until its reply arrives; only the image download runs over later frames.
        StartCoroutine(UnityWebRequestGetData(puzzle));
    }

    IEnumerator UnityWebRequestGetData(SearchCommon.ktccyStruct t)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(t.pic))
        {
            yield return uwr.SendWebRequest();

            if (uwr.isHttpError || uwr.isNetworkError)
            {
                Debug.Log(uwr.error);
            }
            else if (uwr.isDone)
            {
                // The sprite takes a fixed 390 by 260 region from the texture's lower-left corner,
                // with the pivot at its center.
                int width = 390, height = 260;
                pic.sprite = Sprite.Create(DownloadHandlerTexture.GetContent(uwr), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
                for (var i = 0; i < texts.Count; i++)
                {
                    // Text i gets character i of the answer, so the answer needs at least
                    // texts.Count characters.
                    texts[i].text = t.answer[i].ToString();
                }

                Resources.UnloadUnusedAssets();
            }
        }
    }
}
