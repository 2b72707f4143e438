// Stand-in for the idiom web services that SearchCommon calls (allusion, dictionary, story and
// picture puzzle), answering from idioms.json on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

public class IdiomEntry
{
    public string word, pinyin, meaning, source, allusion, example, story;
}

public class IdiomApiServer
{
    readonly HttpListener m_Listener = new HttpListener();
    readonly Dictionary<string, IdiomEntry> m_Idioms;
    readonly System.Random m_Random = new System.Random();
    public readonly string BaseUrl;

    public IdiomApiServer(int port, string dataFile)
    {
        m_Idioms = JsonConvert.DeserializeObject<List<IdiomEntry>>(File.ReadAllText(dataFile)).ToDictionary(e => e.word);
        BaseUrl = "http://127.0.0.1:" + port;
        m_Listener.Prefixes.Add(BaseUrl + "/");
    }

    public IdiomApiServer Start()
    {
        m_Listener.Start();
        new Thread(() =>
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_Listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
            }
        }) { IsBackground = true }.Start();
        return this;
    }

    public void Stop() { m_Listener.Close(); }

    void Answer(HttpListenerContext ctx)
    {
        var res = ctx.Response;
        var path = ctx.Request.Url.AbsolutePath;
        if (path.StartsWith("/pic/"))
        {
            // Every /pic/ path gets the same blank white 390×260 PNG, whatever idiom it names, so
            // the picture shows no puzzle, as a picture-guessing service's would.
            Send(res, "image/png", BlankPicture());
            return;
        }
        var query = ctx.Request.Url.Query.TrimStart('?').Split('&').Select(p => p.Split(new[] { '=' }, 2))
            .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");
        string word;
        query.TryGetValue("word", out word);
        IdiomEntry e;
        m_Idioms.TryGetValue(word ?? "", out e);
        object reply;
        switch (path)
        {
            case "/chengyu/allusion":
                reply = e == null ? NotFound() : Ok(new[] { new { chengyu = e.word, e.pinyin, diangu = e.allusion, chuchu = e.source, fanli = e.example } });
                break;
            case "/chengyu/query":
                reply = e == null ? NotFound() : Ok(new
                {
                    head = e.word.Substring(0, 1), e.pinyin, chengyujs = e.meaning, @from = e.source, e.example,
                    tongyi = new string[0], fanyi = new string[0]
                });
                break;
            case "/wiki/story":
                reply = e == null || e.story == null ? NotFound() : Ok(new[] { new { storytype = 1, title = e.word, content = e.story } });
                break;
            case "/API/game_ktccy.php":
                var all = m_Idioms.Values.ToList();
                var pick = all[m_Random.Next(all.Count)];
                reply = new { code = 0, tips = "看图猜成语", data = new { msg = "看图猜成语", pic = BaseUrl + "/pic/" + Uri.EscapeDataString(pick.word) + ".png", answer = pick.word } };
                break;
            default:
                res.StatusCode = 404;
                reply = NotFound();
                break;
        }
        Send(res, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply)));
    }

    static object Ok(object data) { return new { code = 0, message = "ok", data }; }
    static object NotFound() { return new { code = 1, message = "not found", data = (object)null }; }

    static byte[] BlankPicture()
    {
        using (var bmp = new Bitmap(390, 260))
        using (var ms = new MemoryStream())
        {
            using (var g = Graphics.FromImage(bmp)) g.Clear(Color.White);
            bmp.Save(ms, ImageFormat.Png);
            return ms.ToArray();
        }
    }

    static void Send(HttpListenerResponse res, string type, byte[] body)
    {
        res.ContentType = type;
        res.ContentLength64 = body.Length;
        res.OutputStream.Write(body, 0, body.Length);
        res.Close();
    }

    /// <summary>Usage: IdiomApi.exe [port]; serves until killed.</summary>
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
        var dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "idioms.json");
        var server = new IdiomApiServer(port, dataFile).Start();
        Console.WriteLine("Idiom API listening on " + server.BaseUrl);
        Thread.Sleep(Timeout.Infinite);
    }
}
