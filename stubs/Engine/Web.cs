// Stand-in for the Unity engine's web requests (UnityEngine.WWW, UnityEngine.Networking), doing
// real HTTP on a worker thread while coroutines wait on them.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>One HTTP exchange run on a worker thread.</summary>
    internal sealed class HttpExchange
    {
        volatile bool m_Done;
        public byte[] Bytes;
        public string Error;
        public long ResponseCode;
        public bool NetworkError;
        public bool Done { get { return m_Done; } }

        public HttpExchange(string url, byte[] postData)
        {
            Task.Run(() =>
            {
                try
                {
                    var req = (HttpWebRequest)WebRequest.Create(url);
                    if (postData != null)
                    {
                        req.Method = "POST";
                        req.ContentType = "application/x-www-form-urlencoded";
                        using (var s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
                    }
                    using (var res = (HttpWebResponse)req.GetResponse()) Read(res);
                }
                catch (WebException e) when (e.Response is HttpWebResponse)
                {
                    var res = (HttpWebResponse)e.Response;
                    ResponseCode = (long)res.StatusCode;
                    Error = ResponseCode + " " + res.StatusDescription;
                    res.Close();
                }
                catch (Exception e)
                {
                    NetworkError = true;
                    Error = e.Message;
                }
                finally
                {
                    m_Done = true;
                }
            });
        }

        void Read(HttpWebResponse res)
        {
            ResponseCode = (long)res.StatusCode;
            var ms = new MemoryStream();
            res.GetResponseStream().CopyTo(ms);
            Bytes = ms.ToArray();
        }

        internal static Texture2D Decode(byte[] bytes)
        {
            var tex = new Texture2D(8, 8);
            if (bytes == null || !tex.LoadImage(bytes)) throw new InvalidOperationException("The download is not an image.");
            return tex;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpExchange m_Exchange;

        public WWW(string url) { m_Exchange = new HttpExchange(url, null); }
        public WWW(string url, byte[] postData) { m_Exchange = new HttpExchange(url, postData); }

        public bool isDone { get { return m_Exchange.Done; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return m_Exchange.Error; } }
        public byte[] bytes { get { return m_Exchange.Bytes ?? new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return HttpExchange.Decode(m_Exchange.Bytes); } }
        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where disposing a WWW aborts a request
        /// still running and frees it; here the worker thread runs on to the end.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string m_Url;
        internal HttpExchange m_Exchange;

        public UnityWebRequest(string url) { m_Url = url; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Exchange = new HttpExchange(m_Url, null);
            return new UnityWebRequestAsyncOperation { webRequest = this, m_IsDone = () => isDone };
        }

        public bool isDone { get { return m_Exchange != null && m_Exchange.Done; } }
        public bool isNetworkError { get { return isDone && m_Exchange.NetworkError; } }
        public bool isHttpError { get { return isDone && m_Exchange.ResponseCode >= 400; } }
        public string error { get { return m_Exchange == null ? null : m_Exchange.Error; } }
        public long responseCode { get { return m_Exchange == null ? 0 : m_Exchange.ResponseCode; } }
        /// <summary>
        /// Also empty here, unlike Unity's UnityWebRequest.Dispose, which aborts an unfinished
        /// request and releases its handlers.
        /// </summary>
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        /// <summary>
        /// Gives a plain request with no texture download handler, unlike Unity, which attaches a
        /// DownloadHandlerTexture; in this stub, DownloadHandlerTexture.GetContent decodes the
        /// bytes that every exchange keeps.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri); }
    }

    public static class DownloadHandlerTexture
    {
        public static Texture2D GetContent(UnityWebRequest www) { return HttpExchange.Decode(www.m_Exchange.Bytes); }
    }
}
