using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UrlImageLoader : MonoBehaviour
{
    private WWW downloadWWW;

    /// <summary>
    /// Writes the raw download to savePath and a PNG re-encode to savePath plus the url hash code;
    /// on a download error it writes nothing and does not touch the image. The download is
    /// disposed either way.
    /// </summary>
    public IEnumerator Load(string url, string savePath, Image image = null)
    {
        downloadWWW = new WWW(url);
        yield return downloadWWW;
        if (downloadWWW.error == null)
        {
            try
            {
                byte[] bytes = downloadWWW.bytes;
                File.WriteAllBytes(savePath, bytes);

                Texture2D tex = downloadWWW.texture;
                byte[] itemBGBytes = tex.EncodeToPNG();
                File.WriteAllBytes(savePath + (url.GetHashCode()).ToString(), itemBGBytes);

                // The pivot is the bottom-left corner (Vector2.zero), not the centre.
                Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                if (image != null)
                    image.sprite = sprite;
            }
            catch (Exception e)
            {
                LoggerHelper.Except(e);
            }
        }
        downloadWWW.Dispose();
    }
}
