/*
 * Startup check of the services: Awake calls all four lookups and discards the first three
 * results, so they only appear in the log. It then downloads the puzzle picture and shows it
 * together with the whole answer in one Text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;


public class Test : MonoBehaviour
{
    public Image pic;
    public Text text;

    public void Awake()
    {

        //查成语典故
        SearchCommon.CYGS("马到成功");

        //查成语字典
        SearchCommon.CYZD("马到成功");

        //成语的故事
        SearchCommon.GSDQ("破釜沉舟");

        //看图猜成语
        var puzzle = SearchCommon.KTCCY();
        // The picture loads in a coroutine over later frames, but each of the four lookups before
        // it blocks Awake until its reply arrives.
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
                int width = 390, height = 260;
                pic.sprite = Sprite.Create(DownloadHandlerTexture.GetContent(uwr), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
                text.text = t.answer;


                Resources.UnloadUnusedAssets();
            }
        }
    }
}
