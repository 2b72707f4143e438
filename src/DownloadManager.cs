/*
 * Downloads a list of files from a CDN one after another. InitializeDownloadQuene builds one
 * Downloader per DownloadDataInfo in list order, so the queue and m_DownloadInfo line up, and
 * StartDownload then runs the head of the queue. Each finished download calls OnStepComplete,
 * which drops the head, fires onStepComplete and starts the next one; once the queue is empty it
 * clears IsDownloading and fires onAllComplete instead. Set m_CDN first, then call
 * InitializeDownloadQuene and then StartDownload. StopDownload, also run from OnDisable, aborts
 * every queued Downloader and drops the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[SerializeField]
public class DownloadDataInfo
{
    public string name;
    public string path;
    public string md5;
    /// <summary>
    /// 0:不压缩 1:压缩
    /// </summary>
    public int isZip;
    public long size;

    public DownloadDataInfo (){}
    public DownloadDataInfo(string _name, string _path, string _md5, int _isZip, long _size)
    {
        name = _name;
        path = _path;
        md5 = _md5;
        isZip = _isZip;
        size = _size;
    }
    public DownloadDataInfo(string _name, string _md5, int _isZip)
    {
        name = _name;
        path = "";
        md5 = _md5;
        isZip = _isZip;
        size = 0;
    }
}

public class DownloadManager : MonoBehaviour {

    /// <summary>
    /// CDN地址
    /// </summary>
    public string m_CDN;
    string m_DownloadCachePath;

    /// <summary>
    /// Pending downloads; index 0 is the one running, and it is removed only when it completes.
    /// </summary>
    List<Downloader> m_DownloadQuene;
    List<DownloadDataInfo> m_DownloadInfo;

    public Action onStepComplete;
    public Action onAllComplete;
    public bool IsDownloading = false;


    public string CurrentDownloadFileName
    {
        get
        {
            // Empty once the queue is done or stopped.
            if (m_DownloadInfo != null && m_DownloadQuene != null && m_DownloadQuene.Count > 0)
            {
                // Finished downloads leave the front of the queue, so the current index is the
                // total minus the remaining count: 5 files with 3 left gives index 2, the third
                // file.
                return m_DownloadInfo[m_DownloadInfo.Count - m_DownloadQuene.Count].name;
            }
            return "";
        }
    }
    public int DownloadNum
    {
        get { return m_DownloadInfo != null ? m_DownloadInfo.Count : 0; }
    }

    /// <summary>
    /// Counts files not yet finished, the running one included; DownloadNum minus this is the
    /// number finished.
    /// </summary>
    public int DownloadResidueNum
    {
        get { return m_DownloadQuene != null ? m_DownloadQuene.Count : 0; }
    }

    public Downloader CurrentDowload
    {
        get { 
            if (m_DownloadQuene != null && m_DownloadQuene.Count >0) 
                return m_DownloadQuene[0];
            return null;
        }
    }

    static DownloadManager m_This;
    
    private DownloadManager() { }
	public static DownloadManager Instance
    {
        get {
            // Created lazily on first access, as a new GameObject that holds this component.
            if (m_This == null)
                m_This = new GameObject("DownloadManager").AddComponent<DownloadManager>();
            return m_This;
        }
    }

    public void OnEnable(){
    }

    public  void InitializeDownloadQuene(List<DownloadDataInfo> downloadInfo)
    {
        m_DownloadQuene = new List<Downloader>();
        m_DownloadInfo = downloadInfo;
        m_DownloadCachePath = Application.temporaryCachePath + "/DownloadTemp/";
        FileTool.CreateFolder(m_DownloadCachePath);
        foreach (DownloadDataInfo temp in downloadInfo)
        {
            // With m_CDN "cdn", path "res/" and name "a.bin", the URL is "cdn/res/a.bin" and the
            // file is saved as "a.bin.downloadtemp" in the DownloadTemp cache folder.
            var remoteFileName = string.Format("{0}/{1}{2}", m_CDN, temp.path, temp.name);
            var saveFilePath = string.Format("{0}{1}.downloadtemp", m_DownloadCachePath, temp.name);
            Debug.LogFormat("URL:{0}    SAVE PATH:{1}", remoteFileName, saveFilePath);

            var download = new Downloader(remoteFileName, saveFilePath, temp.md5);
            download.debug = true;
            m_DownloadQuene.Add(download);
           
        }
    }

    public void StartDownload()
    {
        // Downloaders report back through Loom, which must be started on the main thread.
        Loom.Initialize();
        IsDownloading = true;
        // Reads the queue with no null check, so InitializeDownloadQuene must come first.
        if (m_DownloadQuene.Count > 0)
            m_DownloadQuene[0].Start(() => OnStepComplete());
    }

    public void OnStepComplete()
    {
        // Only the head is ever started, so the head is the download that just finished.
        m_DownloadQuene.RemoveAt(0);
        if (onStepComplete != null)
            onStepComplete();
        if (m_DownloadQuene.Count > 0)
        {
            m_DownloadQuene[0].Start(() => OnStepComplete());
            return;
        }
        IsDownloading = false;
        if (onAllComplete != null)
            onAllComplete();
    }

    public void StopDownload()
    {
        IsDownloading = false;
        if (m_DownloadQuene == null)
            return;
        foreach (Downloader d in m_DownloadQuene)
        {
            d.Abort();
        }
        m_DownloadQuene = null;
    }
   

    void Start(){}

    void OnDisable()
    {
        StopDownload();
    }
    
    


}
