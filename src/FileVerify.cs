/*
 * Builds, stores, loads and checks a JSON manifest that maps relative file paths to lowercase MD5
 * strings, using FileTool for disk access and hashing and Newtonsoft.Json for the format.
 * CreateVerifyFile writes a manifest from source paths, LoadVerifyFile and SaveVerifyFile move a
 * FileVerifyData between disk and memory with the same text encoding, and CheckFile rehashes files
 * under a root against a loaded manifest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.IO;
using Newtonsoft.Json;


[SerializeField]
public class FileVerifyData
{
    public int DataVersion;
    /// <summary>
    /// Keys are paths in the form RemoveParentPath returns; values are hashes in the form
    /// GetFileMD5 returns.
    /// </summary>
    public Dictionary<string, string> FileInfo = new Dictionary<string, string>();
}

public class FileVerify : MonoBehaviour
{
    public static void CreateVerifyFile(IEnumerable<string> sourceList,int version, string outPath)
    {
        FileVerifyData result = new FileVerifyData();
        List<string> parentPath = new List<string>(sourceList);
        Dictionary<string, string> fileDic = FileTool.PrepareFileSystementities(sourceList);

        result.DataVersion = version;
        foreach (var path in fileDic.Keys)
        {
            if (File.Exists(path))
            {

                // The file is read from, and named in the manifest by, the entry's mapped value
                // rather than its absolute key.
                byte[] fileBytes = FileTool.LoadFile(fileDic[path]);
                var finalPath = FileTool.RemoveParentPath(parentPath, fileDic[path]);
                var md5 = FileTool.GetFileMD5(fileBytes);

                // Add throws on a repeated or null key, and nothing in this method catches it.
                result.FileInfo.Add(finalPath, md5);
            }

        }
        var verifyFileStr = JsonConvert.SerializeObject(result);
        var verifyFileArr = Encoding.Default.GetBytes(verifyFileStr);
        FileTool.SaveFile(verifyFileArr, outPath);
    }


    public static List<string> CheckFile(FileVerifyData verifyData, string filePath)
    {
        List<string> errorGroup = new List<string>();
        foreach (var keyStr in verifyData.FileInfo.Keys)
        {
            // Keys are appended to filePath with no separator; a missing file gives null and is
            // reported like a hash mismatch, so an empty result means every entry matched.
            byte[] fileBytes = FileTool.LoadFile(filePath + keyStr);
            if (fileBytes == null || !FileTool.CheckFileMD5(fileBytes, verifyData.FileInfo[keyStr]))
            {
                Debug.LogErrorFormat("File Check Error : {0}", keyStr);
                errorGroup.Add(keyStr);
            }
        }
        return errorGroup;
    }

    public static FileVerifyData LoadVerifyFile(string path)
    {
        // A missing file is created empty; that case, an empty file and unreadable JSON all end in
        // a fresh FileVerifyData, so the result is never null.
        byte[] fileBytes = FileTool.LoadFile(path,true);
        FileVerifyData result = null;
        if (fileBytes != null)
        {
            try
            {
                result = JsonConvert.DeserializeObject<FileVerifyData>(Encoding.Default.GetString(fileBytes));
            }
            catch (JsonException e)
            {
                Debug.LogError("Load Verify File Error : " + e.Message);
            }
        }

        if (result == null)
        {
            result = new FileVerifyData();
        }
        return result;
    }

    public static void SaveVerifyFile(FileVerifyData data,string path)
    {
        string str = JsonConvert.SerializeObject(data);
        byte[] bytes = Encoding.Default.GetBytes(str);
        FileTool.SaveFile(bytes, path);
    }

}
