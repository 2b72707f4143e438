/*
 * Runs the download manager, the request queue and the address helper against local HTTP servers.
 * Cdn serves the in-memory Files table with a Last-Modified header and answers a "bytes=a-b" Range
 * with 206 and just that slice, so a partly written temp file can be resumed. Reply echoes the
 * request's word back as EchoData inside an errcode/errtype/gzip/result envelope, or returns HTML
 * or a gzipped base64 result when asked. Each test points the manager or ServerCommand at its
 * server, pumps EngineHost until callbacks or log lines appear, then checks counts, file contents
 * and the requests the server recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The shape Reply serialises: the HTTP method that carried the request, and the word echoed back.
/// </summary>
public class EchoData
{
    public string service;
    public string word;
}

public class NetworkTests : EngineTest
{
    /// <summary>
    /// a.bin's 3000 bytes are i mod 256, which is large enough to split for a resume, and b.bin is
    /// a short text.
    /// </summary>
    static readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>
    {
        { "a.bin", Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray() },
        { "b.bin", Encoding.UTF8.GetBytes("second file") },
    };

    /// <summary>A CDN: HEAD gives the size and an old Last-Modified, GET honours Range with 206.</summary>
    static void Cdn(HttpListenerContext ctx)
    {
        byte[] body;
        // An unknown path gets an empty body with status 404.
        if (!Files.TryGetValue(ctx.Request.Url.AbsolutePath.TrimStart('/'), out body)) { LocalServer.Send(ctx, new byte[0], 404); return; }
        ctx.Response.AddHeader("Last-Modified", new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToString("R"));
        var range = ctx.Request.Headers["Range"];
        // With no Range header the whole file is sent with the default status.
        if (range == null) { LocalServer.Send(ctx, body); return; }
        // Both ends must be given and are inclusive, so "bytes=1000-2999" returns 2000 bytes.
        var bounds = range.Substring("bytes=".Length).Split('-').Select(int.Parse).ToArray();
        LocalServer.Send(ctx, body.Skip(bounds[0]).Take(bounds[1] - bounds[0] + 1).ToArray(), 206);
    }

    [Fact]
    public void DownloadManager_FetchesTheQueueIntoTheCache_ResumesAPartialFile_CallsBackOnTheMainThread()
    {
        using (var cdn = new LocalServer(Cdn))
        {
            var cache = Path.Combine(Application.temporaryCachePath, "DownloadTemp");
            Directory.CreateDirectory(cache);
            // The first 1000 bytes of a.bin are planted under the manager's temp name, so the
            // manager has to resume that file rather than start it again.
            File.WriteAllBytes(Path.Combine(cache, "a.bin.downloadtemp"), Files["a.bin"].Take(1000).ToArray());

            var manager = DownloadManager.Instance;
            manager.m_CDN = cdn.Url.TrimEnd('/');
            // The main thread's id is kept so that each step callback can be checked to run on it.
            int steps = 0, all = 0, mainThread = Thread.CurrentThread.ManagedThreadId;
            var threads = new List<int>();
            manager.onStepComplete = () => { steps++; threads.Add(Thread.CurrentThread.ManagedThreadId); };
            manager.onAllComplete = () => all++;
            // The resumed file is checked against its MD5; b.bin names none.
            manager.InitializeDownloadQuene(new List<DownloadDataInfo> { new DownloadDataInfo("a.bin", FileTool.GetFileMD5(Files["a.bin"]), 0), new DownloadDataInfo("b.bin", "", 0) });
            manager.StartDownload();
            // RunUntil pumps frames until the all-complete callback has fired, and five more
            // frames let any late callback show up.
            Assert.True(EngineHost.RunUntil(() => all > 0));
            Frames(5);

            Assert.Equal(2, steps);
            Assert.Equal(1, all);
            Assert.All(threads, t => Assert.Equal(mainThread, t));
            Assert.False(manager.IsDownloading);
            Assert.Equal("", manager.CurrentDownloadFileName);
            // Both files end up complete under their .downloadtemp names, and the server log shows
            // that a.bin was fetched from byte 1000 to its end.
            Assert.Equal(Files["a.bin"], File.ReadAllBytes(Path.Combine(cache, "a.bin.downloadtemp")));
            Assert.Equal(Files["b.bin"], File.ReadAllBytes(Path.Combine(cache, "b.bin.downloadtemp")));
            Assert.Contains(cdn.Requests, r => r == "GET /a.bin bytes=1000-2999");
        }
    }

    [Fact]
    public void DownloadManager_MissingFileStopsTheQueueWithItsError()
    {
        using (var cdn = new LocalServer(Cdn))
        {
            var manager = DownloadManager.Instance;
            manager.m_CDN = cdn.Url.TrimEnd('/');
            int steps = 0;
            manager.onStepComplete = () => steps++;
            // The missing file is queued first. Its 404 is logged with the full URL, no step
            // fires, both entries stay counted as residue, and b.bin is never requested.
            manager.InitializeDownloadQuene(new List<DownloadDataInfo> { new DownloadDataInfo("missing.bin", "", 0), new DownloadDataInfo("b.bin", "", 0) });
            manager.StartDownload();
            Assert.True(EngineHost.RunUntil(() => Logs.Any(l => l.Contains("ERROR: " + cdn.Url + "missing.bin"))));
            // Another half-second of frames with a condition that is never true gives a queued
            // b.bin time to be requested, so its absence shows the queue stopped.
            EngineHost.RunUntil(() => false, seconds: 0.5);
            Assert.Equal(0, steps);
            Assert.Equal(2, manager.DownloadResidueNum);
            Assert.DoesNotContain(cdn.Requests, r => r.Contains("b.bin"));
        }
    }

    [Fact]
    public void DownloadManager_AFailedGetOrAWrongMd5IsAnErrorAndNoStep()
    {
        // Shared body: queue one entry, wait for a log line containing the given text, then
        // confirm that no step fired.
        void DownloadLogsAndMakesNoStep(LocalServer cdn, DownloadDataInfo info, string logged)
        {
            var manager = DownloadManager.Instance;
            manager.m_CDN = cdn.Url.TrimEnd('/');
            int steps = 0;
            manager.onStepComplete = () => steps++;
            manager.InitializeDownloadQuene(new List<DownloadDataInfo> { info });
            manager.StartDownload();
            Assert.True(EngineHost.RunUntil(() => Logs.Any(l => l.Contains(logged))));
            EngineHost.RunUntil(() => false, seconds: 0.5);
            Assert.Equal(0, steps);
        }

        // HEAD answers, GET fails.
        using (var cdn = new LocalServer(ctx => { if (ctx.Request.HttpMethod == "GET") LocalServer.Send(ctx, new byte[0], 500); else Cdn(ctx); }))
            DownloadLogsAndMakesNoStep(cdn, new DownloadDataInfo("a.bin", "", 0), "500");
        using (var cdn = new LocalServer(Cdn))
            DownloadLogsAndMakesNoStep(cdn, new DownloadDataInfo("b.bin", FileTool.GetFileMD5(Files["a.bin"]), 0), "MD5");
        // The temp file of the download that failed its hash is expected to be deleted.
        Assert.False(File.Exists(Path.Combine(Application.temporaryCachePath, "DownloadTemp", "b.bin.downloadtemp")));
    }

    static string Reply(HttpListenerContext ctx)
    {
        // Parameters come from the body for POST and from the query string for GET. Every pair
        // must contain '=', and values are URL-decoded.
        var query = ctx.Request.HttpMethod == "POST"
            ? new StreamReader(ctx.Request.InputStream).ReadToEnd()
            : ctx.Request.Url.Query.TrimStart('?');
        var args = query.Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => WebUtility.UrlDecode(p[1]));
        // "html" returns a page that is not JSON.
        if (args.ContainsKey("html")) return "<html>Service Unavailable</html>";
        var data = JsonConvert.SerializeObject(new EchoData { service = ctx.Request.HttpMethod, word = args["word"] });
        // "zip" gzips the JSON, base64-encodes it and sets gzip to 1 with errcode 7 and errtype 2,
        // so the caller's code and type can be told apart from a plain reply.
        if (args.ContainsKey("zip"))
        {
            var ms = new MemoryStream();
            var bytes = Encoding.UTF8.GetBytes(data);
            // The GZipStream has to be disposed before ms.ToArray so that all compressed data is
            // flushed, and MemoryStream.ToArray still works after the stream is closed.
            using (var gz = new GZipStream(ms, CompressionMode.Compress)) gz.Write(bytes, 0, bytes.Length);
            return "{\"errcode\":7,\"errtype\":2,\"gzip\":1,\"result\":\"" + Convert.ToBase64String(ms.ToArray()) + "\"}";
        }
        return "{\"errcode\":0,\"errtype\":0,\"gzip\":0,\"result\":" + data + "}";
    }

    [Fact]
    public void ServerCommand_SendsOneRequestAtATime_ParsesEachReply_SignalsTheEnd()
    {
        using (var server = new LocalServer(ctx => LocalServer.Send(ctx, Encoding.UTF8.GetBytes(Reply(ctx)))))
        {
            ServerCommand.gsListURL = server.Url;
            var results = new List<string>();
            int seenAtFirstReply = -1, over = 0;
            EventDispatcher.AddEventListener(UIEventKey.AllRequestActionOver, () => over++);

            // By default create sends GET, as the echoed service field shows, while the third
            // request asks for Post explicitly.
            ServerCommand.create(new Command()).addPostValue("word", "马到成功").send<EchoData>((code, type, data) =>
            {
                // Only one request has reached the server when the first reply arrives, which
                // shows the queue waits for each reply before it sends the next.
                seenAtFirstReply = server.Requests.Count;
                results.Add(code + "/" + type + "/" + data.service + "/" + data.word);
            });
            // A reply that is not JSON is a data error, and the queue goes on.
            ServerCommand.create(new Command()).addPostValue("word", "x").addPostValue("html", 1)
                .send<EchoData>((code, type, data) => results.Add(code + "/" + type + "/" + (data == null)));
            ServerCommand.create(new Command(), ServerCommand.SendType.Post).addPostValue("word", "一帆 风顺").addPostValue("zip", 1)
                .send<EchoData>((code, type, data) => results.Add(code + "/" + type + "/" + data.service + "/" + data.word));
            Assert.True(EngineHost.RunUntil(() => results.Count == 3));
            Frames(3);

            Assert.Equal(1, seenAtFirstReply);
            // The HTML reply is reported as code -2 with null data, and the zipped one as its
            // envelope's 7/2 with the word decompressed. The Chinese words, including the space,
            // survive URL encoding and decoding.
            Assert.Equal(new[] { "0/0/GET/马到成功", "-2/0/True", "7/2/POST/一帆 风顺" }, results);
            // AllRequestActionOver fires once, after the whole queue, not once per request.
            Assert.Equal(1, over);
        }
    }

    [Fact]
    public void UIEventKey_EachEventHasItsOwnName()
    {
        // Every public field is read with a null target, so each must be static and hold a string
        // for the cast to succeed.
        var names = typeof(UIEventKey).GetFields().Select(f => (string)f.GetValue(null)).ToList();
        Assert.Equal(names.Count, names.Distinct().Count());
    }

    [Fact]
    public void ServerCommand_UnreachableServerAnswersTimeOutAfterTheRetries()
    {
        // No server listens on this port, so each attempt fails to connect and the callback
        // finally gets TimeOut.
        ServerCommand.gsListURL = "http://127.0.0.1:" + FreePort() + "/";
        int code = 0;
        // got starts out non-null, so the Null check proves the callback replaced it with null
        // data.
        EchoData got = new EchoData();
        ServerCommand.create(new Command()).send<EchoData>((c, t, d) => { code = c; got = d; });
        Assert.True(EngineHost.RunUntil(() => code != 0));
        Assert.Equal(Server_Error_Code.TimeOut, code);
        Assert.Null(got);
    }

    [Fact]
    public void IPManager_GivesAnAddressOfThisMachine()
    {
        var ip = IPManager.GetIP(ADDRESSFAM.IPv4);
        var own = NetworkInterface.GetAllNetworkInterfaces().SelectMany(n => n.GetIPProperties().UnicastAddresses)
            .Select(a => a.Address.ToString());
        // The returned address must be one of this machine's unicast addresses and must parse as
        // an IPv4 (InterNetwork) address.
        Assert.Contains(ip, own);
        Assert.Equal(System.Net.Sockets.AddressFamily.InterNetwork, IPAddress.Parse(ip).AddressFamily);
    }
}
