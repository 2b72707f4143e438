// Stand-in for the EasierHttp plug-in (EasierHttp.HttpHelper): a blocking HTTP GET.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace EasierHttp
{
    public static class HttpHelper
    {
        /// <summary>GETs url with the headers, params added to the query, and returns the body.</summary>
        public static byte[] GetBytes(string url, Dictionary<string, string> parameters, Dictionary<string, string> headers)
        {
            if (parameters != null && parameters.Count > 0)
                url += (url.Contains("?") ? "&" : "?") + string.Join("&", parameters.Select(p => WebUtility.UrlEncode(p.Key) + "=" + WebUtility.UrlEncode(p.Value)));
            var req = (HttpWebRequest)WebRequest.Create(url);
            foreach (var h in headers) req.Headers[h.Key] = h.Value;
            using (var res = req.GetResponse())
            using (var ms = new MemoryStream())
            {
                res.GetResponseStream().CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
