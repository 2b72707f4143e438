// Stand-in for the lzip native zip plug-in (class lzip), handing the zip work to
// System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

public class lzip
{
    /// <summary>Adds one file to the archive under entryName, creating the archive or appending to it; 1 on success.</summary>
    public static int compress_File(int levelOfCompression, string zipArchive, string inFilePath, bool append, string fileName,
        string comment, string password, bool useBz2, int diskSplit)
    {
        if (!File.Exists(inFilePath)) return -10;
        var mode = append && File.Exists(zipArchive) ? ZipArchiveMode.Update : ZipArchiveMode.Create;
        using (var stream = new FileStream(zipArchive, mode == ZipArchiveMode.Create ? FileMode.Create : FileMode.Open))
        using (var archive = new ZipArchive(stream, mode))
        {
            var level = levelOfCompression == 0 ? CompressionLevel.NoCompression : CompressionLevel.Optimal;
            using (var entry = archive.CreateEntry(fileName, level).Open())
            using (var input = File.OpenRead(inFilePath))
                input.CopyTo(entry);
        }
        return 1;
    }

    /// <summary>Extracts an archive, given by path or by its bytes, into outPath; 1 on success.</summary>
    public static int decompress_File(string zipArchive, string outPath, int[] progress, byte[] FileBuffer, int[] proc, string password)
    {
        try
        {
            Stream source = FileBuffer != null ? (Stream)new MemoryStream(FileBuffer) : File.OpenRead(zipArchive);
            using (var archive = new ZipArchive(source, ZipArchiveMode.Read))
            {
                var root = Path.GetFullPath(outPath + "/");
                foreach (var entry in archive.Entries)
                {
                    var target = Path.GetFullPath(Path.Combine(root, entry.FullName));
                    if (!target.StartsWith(root, StringComparison.Ordinal)) continue;
                    if (entry.FullName.EndsWith("/")) { Directory.CreateDirectory(target); continue; }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (var input = entry.Open())
                    using (var output = File.Create(target))
                        input.CopyTo(output);
                    if (progress != null) progress[0]++;
                }
            }
            return 1;
        }
        catch (IOException) { return -1; }
        catch (InvalidDataException) { return -2; }
    }
}
