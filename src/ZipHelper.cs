/*
 * Extracts zip archives held in memory into a folder, and builds zip files from lists of files and
 * folders, using SharpZipLib. UnPack reports failure by returning false, while Pack wraps any
 * error in an exception, so callers must handle the two differently. UnPack skips entries whose
 * resolved path leaves the target folder. Pack takes entry names from FileTool.RemoveParentPath
 * and skips .DS_Store and .manifest files.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ZipHelper  {
    const int BufferSize = 4096;
    /// <summary>
    /// Bounds for CheckCompressionLevel, which clamps 12 to 9 and -1 to 0.
    /// </summary>
    public const int CompressionLevelMin = 0;
    public const int CompressionLevelMax = 9;

    public static bool UnPack(string outPath, byte[] zipByte, string password = "")  {
        bool ret = true;
        FileStream fs = null;
        ZipInputStream s = null;
        ZipEntry entry = null;
        Debug.LogFormat ("开始解压到{0}", outPath);
        if (!Directory.Exists (outPath))
            Directory.CreateDirectory (outPath);
        try  {
            // The trailing separator keeps the prefix test strict: root "/data/out/" does not
            // match "/data/outside/x", but a bare "/data/out" would.
            string rootFullPath = Path.GetFullPath (outPath);
            if (!rootFullPath.EndsWith (Path.DirectorySeparatorChar.ToString ()) && !rootFullPath.EndsWith (Path.AltDirectorySeparatorChar.ToString ()))
                rootFullPath += Path.DirectorySeparatorChar;
            s = new ZipInputStream (new MemoryStream (zipByte));
            if (!string.IsNullOrEmpty (password)) {
                s.Password = password;
            }
            while ((entry = s.GetNextEntry ()) != null) {
                if (!string.IsNullOrEmpty (entry.Name)) {
                    string fileName = Path.Combine (outPath, entry.Name);
                    // Backslashes become "/" so that names with either separator are handled
                    // alike, including the directory check below.
                    fileName = fileName.Replace ('\\', '/');
                    // Entries such as "../x" resolve outside the root and are skipped with a
                    // warning instead of being extracted.
                    if (!IsInsideFolder (rootFullPath, fileName)) {
                        Debug.LogWarningFormat ("跳过解压目录之外的条目{0}", entry.Name);
                        continue;
                    }
                    // Names ending in "/" are directory entries and carry no data.
                    if (fileName.EndsWith ("/")) {
                        Directory.CreateDirectory (fileName);
                        continue;
                    }
                    // Parent folders are created first, because an entry may arrive without its
                    // own directory entry.
                    Directory.CreateDirectory (Path.GetDirectoryName (fileName));
                    fs = File.Create (fileName);
                    int size = BufferSize;
                    byte[] data = new byte[size];
                    while (true) {
                        // Reads this entry's data in 4096-byte pieces until the stream returns 0
                        // for the entry.
                        size = s.Read (data, 0, data.Length);
                        if (size > 0)
                            fs.Write (data, 0, size);
                        else
                            break;
                    }
                    fs.Close ();
                }
            }
            fs = null;
            s.Close ();
            s = null;
        } catch (System.Exception e) {
            Debug.Log(e.ToString());
            // Any error ends extraction with false, and files already written stay on disk.
            ret = false;
        } finally {
            if (fs != null)
                fs.Close ();
            if (s != null)
                s.Close ();
            if (entry != null)
                entry = null;
            System.GC.Collect ();
            System.GC.Collect (1);
        }
        Debug.LogFormat ("解压完成！");
        return ret;
    }

    //压缩文件列表"sourceList",压缩后的文件路径"zipFilePath",自定义注释"comment",密码设置"password",压缩等级"compressionLevel"
    public static bool Pack(IEnumerable<string> sourceList, string zipFilePath, string comment = null, string password = null, int compressionLevel = 6)  {
        // Copied to a list because sourceList is enumerated again by PrepareFileSystementities,
        // and the list is passed to RemoveParentPath for each entry.
        List<string> rootPath = new List<string> (sourceList);
        bool ret = false;
        try  {
            //检查压缩文件路径，没有则创建
            string _rootPath = Path.GetDirectoryName (zipFilePath);
            if (!Directory.Exists (_rootPath))
                Directory.CreateDirectory (_rootPath);
            //获取压缩文件列表
            Dictionary<string, string> source = FileTool.PrepareFileSystementities (sourceList);
            using (ZipOutputStream zipStream = new ZipOutputStream (File.Create (zipFilePath))) {
                //定义压缩包的属性
                zipStream.Password = password;
                // SharpZipLib 1.4 rejects a null comment, so no comment is written as an empty one.
                zipStream.SetComment (comment ?? "");
                zipStream.SetLevel (compressionLevel);
                //压缩文件
                foreach (string item in source.Keys) {
                    // Keys of source are paths on disk. An existing file is zipped under the entry
                    // name made from its value, and any other key is treated as a folder.
                    if (File.Exists (item))  {
                        if (item.EndsWith (".DS_Store") || item.EndsWith (".manifest")) {
                            continue;
                        }
                        //如果是个文件
                        FileInfo fileInfo = new FileInfo (item);

                        using (FileStream readStream = fileInfo.Open (FileMode.Open, FileAccess.Read, FileShare.Read)) {
                            ZipEntry zipEntry = new ZipEntry (FileTool.RemoveParentPath (rootPath, source[item]));
                            zipEntry.DateTime = fileInfo.LastWriteTime;
                            zipEntry.Size = readStream.Length;
                            zipStream.PutNextEntry (zipEntry);

                            //压缩
                            int count = 0;
                            byte[] buffer = new byte[BufferSize];
                            // Copies while each read fills the buffer: a 10000-byte file is read
                            // as 4096, 4096 and 1808 bytes, and the loop stops after the short
                            // read.
                            do  {
                                count = readStream.Read (buffer, 0, BufferSize);
                                zipStream.Write (buffer, 0, count);
                            } while (count == BufferSize);
                            readStream.Close ();
                        }
                    }else  {
                        //如果是个目录
                        string temp = FileTool.RemoveParentPath (rootPath, source[item] + "\\");
                        if (temp == null || temp == "\\" || temp == "/")
                            continue;
                        ZipEntry zipEntry = new ZipEntry (temp);
                        zipStream.PutNextEntry (zipEntry);
                    }
                }
                zipStream.Flush ();
                zipStream.Finish ();
                zipStream.Close ();
            }
            ret = true;
        } catch (System.Exception ex) {
            // Any failure is rethrown wrapped, so the method either returns true or throws.
            throw new System.Exception ("compress files fail", ex);
        }
        return ret;
    }

    private static bool IsInsideFolder(string rootFullPath, string path)  {
        string fullPath = Path.GetFullPath (path);
        return fullPath.StartsWith (rootFullPath, System.StringComparison.Ordinal);
    }

    private static int CheckCompressionLevel(int compressionLevel)  {
        compressionLevel = compressionLevel < CompressionLevelMin ? CompressionLevelMin : compressionLevel;
        compressionLevel = compressionLevel > CompressionLevelMax ? CompressionLevelMax : compressionLevel;
        return compressionLevel;
    }
}
