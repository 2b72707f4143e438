/*
 * Static file-system helpers built on System.IO that mostly report failures through Unity's Debug
 * log and a bool or null result instead of throwing. SaveFile, LoadFile and AppendFile move whole
 * byte arrays to and from disk, CopyFile chains LoadFile into SaveFile, and CreateFolder runs
 * first whenever a target file does not exist yet. The hash helpers turn bytes into lowercase hex,
 * PrepareFileSystementities and RemoveParentPath turn absolute paths into relative names, and the
 * rest clear folders, test paths, read write times and scan for zero bytes. No state is kept
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using System.IO;

public class FileTool
{

    /// <summary>
    /// 保存文件，会自动覆盖当前文件
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="outPath"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static bool SaveFile(byte[] bytes, string outPath, string fileName = null)
    {
        // Any exception from the path, delete or write steps, including one from a null bytes
        // array, is logged and turned into false.
        try
        {
            // The path is plain concatenation with no separator added, so outPath must end in one
            // when fileName is given; a null fileName adds nothing, leaving outPath as the whole
            // file path.
            FileInfo t = new FileInfo(outPath + fileName );
            if (t.Exists)
            {
                // The existing file is removed first; its folder therefore already exists, which
                // is why CreateFolder only runs in the else branch.
                t.Delete();
            }
            else
            {
                CreateFolder(t.DirectoryName);
            }
            // The using block closes the new file, so the bytes are written out before true is
            // returned.
            using (Stream sw = t.Create())
            {
                sw.Write(bytes, 0, bytes.Length);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Save File Error : " + e.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 加载文件的Bytes
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="autoCreate">当不存在是否自动创建保存</param>
    /// <returns></returns>
    public static byte[] LoadFile(string filePath, bool autoCreate = false)
    {
        // Only IOException, which includes FileNotFoundException, is caught; other failures such
        // as denied access or a malformed path propagate to the caller.
        try
        {
            FileInfo t = new FileInfo(filePath);
            if (!t.Exists)
            {
                // With autoCreate an empty file is written for later calls, but this call still
                // returns null rather than an empty array.
                if (autoCreate)
                {
                    SaveFile(new byte[0], filePath);
                }
                else
                {
                    Debug.LogError("Load File Error : Not found " + t);
                }
                return null;
            }
            using (Stream streamReader = t.OpenRead())
            {
                // The whole file is read into one array sized from the stream length cast to int.
                int length = (int)streamReader.Length;
                byte[] data = new byte[length];
                streamReader.Read(data, 0, length);
                return data;
            }
        }
        catch (IOException e)
        {
            Debug.LogError("Load File Error : " + e.Message);
            return null;   
        }

    }

    /// <summary>
    /// 拼接每次append写入
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="outPath"></param>
    /// <returns></returns>
    public static bool AppendFile(byte[] bytes, string outPath, string fileName = null)
    {
        FileStream fs = null;
        try
        {
            FileInfo t = new FileInfo(outPath + fileName);
            if (!t.Exists)
            {
                CreateFolder(t.DirectoryName);
            }
            // File.OpenWrite creates a missing file and keeps an existing file's contents,
            // starting at position 0.
            fs = File.OpenWrite(outPath + fileName);
            //设定书写的开始位置为文件的末尾
            fs.Position = fs.Length;
            //将待写入内容追加到文件末尾
            fs.Write(bytes, 0, bytes.Length);

        }
        catch (Exception e)
        {
            Debug.LogError("Append File Error : " + e.Message);
            return false;
        }
        finally
        {
            // The stream is closed on success and failure alike; fs is still null when the path or
            // folder step throws before opening.
            if (fs != null)
            {
                fs.Close();
            }
        }
        return true;
    }

    /// <summary>
    /// 从文件到文件
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    public static bool CopyFile(string from, string to)
    {
        try
        {
            // Copying raw bytes keeps binary content unchanged; LoadFile returns null for a
            // missing or unreadable source, which ends the copy with false and leaves the target
            // untouched.
            byte[] data = FileTool.LoadFile(from);
            if (data != null)
            {
                // A failed write is reported as false.
                return FileTool.SaveFile(data, to);

            }
            else
            {
                return false;
            }
        }
        catch (FileNotFoundException e)
        {
            Debug.LogError("Copy File Error : " + e.Message);
            return false;
        }
        return true;
        // 用streamreader 和 streamwriter 去做的话，需要先判断是不是文本格式的，字节将会丢失   
    }

    /// <summary>
    /// 复制文件夹以及子文件夹 排除后缀
    /// </summary>
    /// <param name="source_root_dir"></param>
    /// <param name="dest_root_dir"></param>
    /// <param name="exclude_file_extension"></param>
    /// <returns></returns>
    public static bool CopyAllInFolder(string source_root_dir, string dest_root_dir, List<string> exclude_file_extension = null)
    {
        try
        {
            // When the caller passes a list, ".DS_Store" is added to that same list and stays
            // there after the call.
            if (exclude_file_extension == null)
            {
                exclude_file_extension = new List<string>();
            }
            if (!exclude_file_extension.Contains(".DS_Store"))
            {
                exclude_file_extension.Add(".DS_Store");
            }
            //create dest file
            CreateFolder(dest_root_dir);
            // Every subdirectory at any depth is recreated first, so File.Copy below finds its
            // target folder.
            string[] directorys = Directory.GetDirectories(source_root_dir, "*.*", System.IO.SearchOption.AllDirectories);
            foreach (string floder in directorys)
            {
                // Destination paths come from text replacement of the source root: with roots
                // "A/src" and "B/out", "A/src/x/y.png" becomes "B/out/x/y.png".
                CreateFolder(floder.Replace(source_root_dir, dest_root_dir));
            }
            //copy file
            string[] files = Directory.GetFiles(source_root_dir, "*.*", System.IO.SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i];
                bool is_copy = true;
                // Every extension is tested against each file; the return inside the lambda only
                // ends that one test.
                exclude_file_extension.ForEach((extension) => {
                    // A true suffix test: ".png" excludes "a.png" but not "a.png.meta".
                    if (file.EndsWith(extension))
                    {
                        is_copy = false;
                    }
                    return;
                });
                if (is_copy)
                {
                    // Existing destination files are overwritten; the first exception stops the
                    // rest of the copy, leaves what was already copied in place, and yields false.
                    File.Copy(file, file.Replace(source_root_dir, dest_root_dir), true);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("CopyAllInFolder Error: " + e.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 删除文件
    /// </summary>
    /// <param name="path"></param>
    public static bool DeleteFile(string path)
    {
        // Returns true only when the file existed and was deleted; a missing file or a failed
        // delete is logged with Debug.Log and gives false.
        if (CheckFilePath(path))
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
        else
        {
            Debug.Log("欲删除的文件不存在 path:" + path);
        }
        return false;
    }

    /// <summary>
    /// 获取文件的MD5值
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static string GetFileMD5(byte[] bytes)
    {
        // BitConverter yields dash-separated upper-case pairs such as "AB-0F-…", which become
        // "ab0f…", 32 characters for the 16 hash bytes.
        return BitConverter.ToString(MD5.Create().ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
    }

    public static string GetFileSHA1(byte[] buffer)
    {
        byte[] res = new SHA1CryptoServiceProvider().ComputeHash(buffer);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < res.Length; i++)
        {
            // The "x2" format gives two lowercase hex digits per byte, so the 20 SHA-1 bytes make
            // a 40-character string in the same style as GetFileMD5.
            sb.Append(res[i].ToString("x2"));
        }
        return sb.ToString();
    }


    /// <summary>
    /// 检查文件MD5值是否一致
    /// </summary>
    /// <param name="fileBytes"></param>
    /// <param name="MD5"></param>
    /// <returns></returns>
    public static bool CheckFileMD5(byte[] fileBytes, string MD5)
    {
        // The comparison is an exact ordinal match, so the expected value must be lowercase and
        // without dashes, as GetFileMD5 produces.
        return GetFileMD5(fileBytes) == MD5;
    }
        
    /// <summary>
    /// 转换所有待处理路径到Dictionary中
    /// 包含文件夹本身
    /// </summary>
    /// <param name="sourceFileEntityPathList"></param>
    /// <returns></returns>
    public static Dictionary<string,string> PrepareFileSystementities(IEnumerable<string> sourceFileEntityPathList)
    {
        // Keys are absolute paths and values are those paths relative to the parent of each input
        // entry, so the entry's own name is kept: input "D:\proj\Assets\" maps
        // "D:\proj\Assets\a.txt" to "Assets\a.txt".
        Dictionary<string, string> targetFiles = new Dictionary<string, string>();
        string topDirectory = "";
        foreach (string sourceFileEntityPath in sourceFileEntityPathList)
        {
            string fullPath = sourceFileEntityPath;
            // Only a trailing backslash is trimmed, so GetDirectoryName returns the real parent
            // rather than the folder itself.
            if (fullPath.EndsWith("\\"))
            {
                fullPath = fullPath.Remove(fullPath.LastIndexOf("\\"));
            }
            topDirectory = Path.GetDirectoryName(fullPath) + "\\";
            // For an entry directly under a drive root, GetDirectoryName already ends in a
            // backslash, so "C:\Data" gives "C:\" plus "\", and the doubled separator is collapsed
            // back to "C:\".
            if (topDirectory.EndsWith(":\\\\"))
            {
                topDirectory = topDirectory.Replace("\\\\", "\\");
            }
            Dictionary<string, string> files = GetAllFileSystemEntities(fullPath, topDirectory);

            foreach (string key in files.Keys)
            {
                // When inputs overlap, the first input to list a path decides its relative value
                // and later ones are ignored.
                if (!targetFiles.ContainsKey(key))
                {
                    targetFiles.Add(key, files[key]);
                }
            }
        }
        return targetFiles;
    }

    /// <summary>
    /// 获取该文件(夹)下的所有子项
    /// </summary>
    /// <param name="source"></param>
    /// <param name="topDirectory"></param>
    /// <returns></returns>
    private static Dictionary<string,string> GetAllFileSystemEntities(string source, string topDirectory)
    {
        Dictionary<string, string> files = new Dictionary<string, string>();
        // The entry itself is always included; a file, or a path that does not exist, yields only
        // this one item, while a folder adds its whole tree below.
        files.Add(source, source.Replace(topDirectory, ""));
        if (Directory.Exists(source))
        {
            string[] directorys = Directory.GetDirectories(source, "*.*", System.IO.SearchOption.AllDirectories);
            foreach (string floder in directorys)
            {
                files.Add(floder, floder.Replace(topDirectory, ""));
            }

            string[] allfiles = Directory.GetFiles(source, "*.*", System.IO.SearchOption.AllDirectories);
            foreach (string file in allfiles)
            {
                files.Add(file, file.Replace(topDirectory, ""));
            }
        } 
        return files;
    }

    public static string RemoveParentPath(List<string> parentPath, string currentPath)
    {
        foreach (string path in parentPath)
        {
            // Parents are tried in list order and the first prefix match wins; a path equal to a
            // parent is skipped, and no match at all returns null.
            if (currentPath.StartsWith(path) && !currentPath.Equals(path)) 
            {
                // The remainder keeps its leading separator and switches to forward slashes:
                // parent "D:\proj\Assets" and path "D:\proj\Assets\a\b.txt" give "/a/b.txt".
                return currentPath.Substring(path.Length, currentPath.Length - path.Length).Replace('\\','/');
            }
        }
        return null;
    }

    public static string DisposePath(string path)
    {
        string rootPath = Application.dataPath;
        // In the editor Application.dataPath ends in "Assets", so cutting six characters leaves
        // the project folder with its trailing slash: "/proj/Game/Assets" with "Build/x" gives
        // "/proj/Game/Build/x".
        rootPath = rootPath.Substring(0, rootPath.Length - "Assets".Length) + path;
        return rootPath;
    }


    public static void ClearFolder(string path)
    {
        try
        {
            // Only direct children are listed; subfolders are deleted recursively and files
            // directly, so the folder itself remains, now empty.
            FileSystemInfo[] fileinfo = new DirectoryInfo(path).GetFileSystemInfos();
            foreach (FileSystemInfo i in fileinfo)
            {
                if (i is DirectoryInfo)     //判断是否文件夹
                {
                    DirectoryInfo subdir = new DirectoryInfo(i.FullName);
                    subdir.Delete(true);          //删除子目录和文件
                }
                else
                {
                    File.Delete(i.FullName);      //删除指定文件
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            // The error is logged and rethrown with its stack intact, so a missing folder or
            // locked file still reaches the caller.
            throw;
        }
    }

    public static void CreateFolder(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    public static bool CheckFilePath(string path)
    {
        return File.Exists(path);
    }

    public static bool CheckDirPath(string path)
    {
        return Directory.Exists(path);
    }

    /// <summary>
    /// 获取文件修改时间
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static long GetLastWriteTime(string path)
    {
        // 0 is returned for both a missing file and an error.
        long lastWriteTime = 0;
        try
        {
            FileInfo t = new FileInfo(path);
            if (t.Exists)
            {
                DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                // LastWriteTime is local, so the epoch is converted into the current zone before
                // subtracting; ticks divided by 10000 are milliseconds, so a write one second
                // after the epoch yields 1000.
                lastWriteTime = (t.LastWriteTime - startTime).Ticks / 10000;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("GetLastWriteTime Error : " + e.Message);
        }
        return lastWriteTime;

    }

    /// <summary>
    /// 判断是不是二进制文本
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static bool CheckIsTextFile(string fileName)
    {
        // The stream is opened before the try, so a missing or locked file throws straight to the
        // caller.
        FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        bool IsText = true;
        try
        {
            // Bytes are read one at a time and the loop stops at the first zero byte, which gives
            // false; an empty file, or one with no zero byte, counts as text.
            for (int i = 0, fileLen = (int)fs.Length; i < fileLen && IsText; i++)
            {
                byte tmp = (byte)fs.ReadByte();
                IsText = tmp != 0;
            }
            return IsText;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
            }
        }
    }

}
