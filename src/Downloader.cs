/*
 * Downloads one file on a worker thread and resumes a partial local file with an HTTP range
 * request. Download first sends a HEAD request for the remote size and last-modified time.
 * GetContent then keeps, deletes or extends the local file, streams the rest to disk and checks
 * the MD5 before queuing onComplete through Loom. A second thread, TimeOutChecker, watches
 * m_CheckPoint and closes the stream when no chunk arrives for too long. Failures go to
 * NetWorkError with a tag: -1 short body, -2 stall, -3 exception, -4 HEAD failure, -5 MD5
 * mismatch.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class Downloader  {
	Thread thread;
    /// <summary>
    /// Milliseconds; this is the GET timeout, and in seconds it is also the stall limit.
    /// </summary>
    private int m_TimeOutTime = 30000;
    Thread m_TimeOut;
    string m_DownloadURL;
    string m_SavePath;
    string m_MD5;

    DateTime m_RemoteLastModified;
    DateTime m_LocalLastModified;
    long m_SaveFileSize = 0;
    long m_DownloadSize = 0;
    bool m_HadError = false;
    bool m_IsDone = false;
    bool m_IsRun = false;
    bool m_Abort = false;
    /// <summary>
    /// The finally block in GetContent chooses between the completion report and the error report
    /// from this value.
    /// </summary>
    int closeType = 0;
    Action onComplete;
    int m_CheckPoint = 0;
    Stream inStream;

	public Downloader (string downloadURL,string savePath,string md5)
    {
        m_DownloadURL = downloadURL;
        m_SavePath = savePath;
        m_MD5 = md5;
        // Both threads are created here but started only in Start, and a Thread can be started
        // just once, so each Downloader runs a single time.
        thread = new Thread (() =>{Download ();});

        m_TimeOut = new Thread(() => { TimeOutChecker(); });
    }

    public void Start(Action _onComplete)
    {
        onComplete = _onComplete;
        thread.Start();
        m_TimeOut.Start();
    }

    public void Abort()
    {
        m_IsRun = false;
        m_Abort = true;
    }

    public bool IsDone
    {
        get
        {
            return m_IsDone;
        }
    }

    public float Process
    {
        get;
        set;
    }

    public long FileSize
    {
        get { return m_SaveFileSize; }
    }

    public long DownloadSize
    {
        get { return m_DownloadSize; }
    }

    public bool debug
    {
        get;
        set;
    }

    public bool IsOutdated
    {
        get { 
            // Outdated when there is no local file or the server copy was modified after it. The
            // local time is read only in GetHead, and only when the file exists.
            return !File.Exists(m_SavePath) || (m_RemoteLastModified > m_LocalLastModified);
        }
    }

    void Download()
	{
        // GetHead fills m_SaveFileSize and m_RemoteLastModified, which GetContent needs, so a
        // failed HEAD stops here.
        if (!GetHead())
            return;
        Debug.LogFormat("开始下载{0},大小{1}kb", m_DownloadURL, m_SaveFileSize/1024);
        GetContent();
    }

    void TimeOutChecker()
    {
        // Counts whole seconds with no new chunk. With 30000 ms the abort comes once the count
        // passes 30, about 31 seconds after the last progress.
        int checkPoint = m_CheckPoint;
        int count = 0;
        while (!m_Abort)
        {
            if (checkPoint != m_CheckPoint)
            {
                count = 0;
                checkPoint = m_CheckPoint;
            }else
            {
                if (count > m_TimeOutTime / 1000)
                {
                    m_Abort = true;
                    closeType = -2;
                    // Closing the stream reaches a Read in GetContent that is blocked waiting for
                    // data; m_Abort alone is only checked after a Read returns.
                    if (inStream != null)
                        inStream.Close();
                }
                count++;
            }
            Thread.Sleep(1000);
        }
    }

    bool GetHead()
    {
        if (File.Exists(m_SavePath))
            m_LocalLastModified = File.GetLastWriteTime(m_SavePath);

        // This callback is set on the static ServicePointManager, so it applies to every
        // HttpWebRequest in the process, not only to this one.
        ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(MyRemoteCertificateValidationCallback); 
        HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(m_DownloadURL);
        webReq.Method = "HEAD";
        HttpWebResponse webRes =null;
        try
        {
            webRes = (HttpWebResponse)webReq.GetResponse();
        }
        catch (Exception e)
        {
            Debug.LogWarning("<color=red>ERROR: " + m_DownloadURL + "</color>");
            Debug.LogWarning("ERROR: " + e);
            m_HadError = true;
            NetWorkError("ui_connect_info14", "-4");
            return false;
        }
        m_RemoteLastModified = webRes.LastModified;
        m_SaveFileSize = webRes.ContentLength;
        webRes.Close();
        return true;
    }

    public bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)  
    {
        bool isOk = true;  
        // A name mismatch or a missing certificate is refused at once; other errors go on to the
        // chain check below.
        if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None)
            return false;
        // If there are errors in the certificate chain, look at each error to determine the cause.  
        if (sslPolicyErrors != SslPolicyErrors.None)  
        {  
            for (int i = 0; i < chain.ChainStatus.Length; i++)  
            {  
                // Any chain status other than unknown revocation causes the chain to be rebuilt
                // with online revocation checks over the whole chain and a one-minute fetch
                // timeout. A failed build refuses the certificate.
                if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)  
                {  
                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;  
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;  
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);  
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;  
                    bool chainIsValid = chain.Build((X509Certificate2)certificate);  
                    if (!chainIsValid)  
                    {  
                        isOk = false;  
                        break;  
                    }  
                }  
            }  
        }  
        return isOk;  
    }  

    void GetContent()
    {
        if (m_HadError)
            return;
        // m_IsRun stops a second run while one is in progress; Abort clears it.
        if (m_IsRun)
            return;
        m_IsRun = true;
        long length = 0;

        if (File.Exists(m_SavePath))
        {
            length = new FileInfo(m_SavePath).Length;
        }
        // A file of the same size as the server copy that is not older is taken as complete, and
        // only its MD5 is checked.
        if (length == m_SaveFileSize && !IsOutdated)
        {
            Debug.Log(m_SavePath+"已经下载");
            if (!CheckMD5())
                return;
            Loom.QueueOnMainThread(() =>
            {
                onComplete();
            });
            return;
        }
        else if (length>m_SaveFileSize || IsOutdated)
        {
            // Reached when the local file is larger than the remote one or is outdated, so it is
            // deleted and fetched from byte 0. A shorter, current file skips this block and is
            // resumed.
            if (!IsOutdated)
                Debug.LogWarning("本地文件大于远程文件,但没有过时.");
            if (IsOutdated)
                Debug.Log("本地文件已经过时,删除!");
            try
            {
                if(File.Exists(m_SavePath))
                    File.Delete(m_SavePath);
            }catch (Exception e)
            {
                Debug.LogWarning("文件删除失败！");
                Debug.LogError(e);
            }
            length = 0;
        }
        Debug.LogFormat("本地已下载{0}kb", length / 1024);
        ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(MyRemoteCertificateValidationCallback);

        int buffSize = 1024000;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_DownloadURL);
        req.Timeout = m_TimeOutTime;
        // Range ends are inclusive, so with 400 bytes of a 1000-byte file on disk the request asks
        // for bytes 400 to 999.
        req.AddRange((int)length,(int) m_SaveFileSize-1);
  
        req.Method = "GET";
        FileStream fw = null;

        int read = 0;
        byte[] downloadBuff = new byte[buffSize];
        long totalRead = length;
        try
        {
            WebResponse webRes =req.GetResponse();
            inStream = webRes.GetResponseStream();
            fw = new FileStream(m_SavePath, length>0?FileMode.Append:FileMode.Create,FileAccess.Write,FileShare.ReadWrite);
            while ((read = inStream.Read(downloadBuff, 0, buffSize)) > 0)
            {
                // m_Abort is checked after a Read returns, so the chunk in hand is dropped; the
                // short total then sets closeType to -1 unless it was already set.
                if (m_Abort)
                    break;
                m_CheckPoint++;
                fw.Write(downloadBuff, 0, read);
                totalRead += read;
                // The fraction counts the bytes from before the resume: 400 resumed plus 300 read
                // of 1000 gives 0.7.
                Process = (float)totalRead / m_SaveFileSize;
                m_DownloadSize = totalRead;
                fw.Flush();
            }
            if (totalRead != m_SaveFileSize && closeType==0)
            {
                closeType = -1;
            }
        }catch (Exception e)
        {
            Debug.LogError(e);
            if (closeType == 0)
                closeType = -3;
            NetWorkError("ui_connect_info14", "-3");
        }finally
        {

            if (fw != null)
            {
                fw.Flush();
                fw.Close();
            }
            if (inStream != null)
                inStream.Close();
            req.Abort();
            Abort();
            switch (closeType)
            {
                // Completion is reported only after a normal end with a matching MD5; a failed MD5
                // check has already reported -5.
                case 0:
                    if (!CheckMD5())
                        break;
                    Debug.Log("下载完成！");
                    Loom.QueueOnMainThread(() =>
                    {
                        onComplete();
                    });
                    break;
                case -1:
                    NetWorkError("ui_connect_info14", "-1");
                    break;
                case -2:
                    NetWorkError("ui_connect_info14", "-2");
                    break;
            }
        }
    }

    /// <summary>
    /// 校验MD5，不一致时删除文件并报错；没有给出MD5时不校验
    /// </summary>
    bool CheckMD5()
    {
        if (string.IsNullOrEmpty(m_MD5) || FileTool.CheckFileMD5(File.ReadAllBytes(m_SavePath), m_MD5))
            return true;
        Debug.LogErrorFormat("MD5校验失败: {0}", m_SavePath);
        FileTool.DeleteFile(m_SavePath);
        NetWorkError("ui_connect_info14", "-5");
        return false;
    }

    void NetWorkError(string tipKey,string tag)
    {
        Loom.QueueOnMainThread(() =>
        {
            string tips = StrUtil.GetText(tipKey);
            string str = string.Format("{0}\n[{1}]", tips, tag);
            Abort();
        });      
    }
    
}
