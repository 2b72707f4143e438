/*
 * Exercises the file helpers on real files under EngineTest's Folder: FileTool's save, load, copy,
 * delete, digest and time helpers, FileVerify's MD5 manifest, and the two zip helpers. Make writes
 * a text file, creating its folders first. Tree reduces a folder to sorted "relative path=content"
 * strings, so a whole copied or unpacked tree compares in one assertion. Each test builds inputs
 * with Make, runs a helper, and checks its boolean result, the bytes on disk or the Tree output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

public class FileTests : EngineTest
{
    string Make(string relative, string content)
    {
        var path = Path.Combine(Folder, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, content);
        return path;
    }

    static string[] Tree(string root)
    {
        // Cutting off root and then a leading '/' leaves the relative path. For example, root
        // ".../dst" and file ".../dst/sub/b.txt" holding "b" give "sub/b.txt=b".
        return Directory.GetFiles(root, "*", SearchOption.AllDirectories)
            .Select(f => f.Substring(root.Length).TrimStart('/') + "=" + File.ReadAllText(f)).OrderBy(f => f).ToArray();
    }

    [Fact]
    public void FileTool_SaveLoadAppendCopyDelete()
    {
        // The old content is longer than the new, so a save that left the old tail in place would
        // fail the next check.
        var path = Make("f.txt", "a much longer old content");
        Assert.True(FileTool.SaveFile(Encoding.UTF8.GetBytes("new"), Folder + "/", "f.txt"));
        Assert.Equal("new", File.ReadAllText(path));
        // A full path whose folders x/y do not exist yet must be saved too.
        Assert.True(FileTool.SaveFile(Encoding.UTF8.GetBytes("deep"), Folder + "/x/y/z.txt"));
        Assert.Equal("deep", File.ReadAllText(Folder + "/x/y/z.txt"));

        Assert.True(FileTool.AppendFile(Encoding.UTF8.GetBytes("+more"), path));
        Assert.Equal("new+more", Encoding.UTF8.GetString(FileTool.LoadFile(path)));

        var missing = Folder + "/none.txt";
        Assert.Null(FileTool.LoadFile(missing));
        Assert.False(File.Exists(missing));
        // Passing true still gives null for the missing file, yet the next plain call returns an
        // empty array. So the flag leaves an empty file behind.
        Assert.Null(FileTool.LoadFile(missing, true));
        Assert.Empty(FileTool.LoadFile(missing));

        var binary = Path.Combine(Folder, "b.bin");
        // All 256 byte values, so a text-mode or lossy copy would show up as a mismatch.
        var bytes = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
        File.WriteAllBytes(binary, bytes);
        Assert.True(FileTool.CopyFile(binary, Folder + "/copy.bin"));
        Assert.Equal(bytes, File.ReadAllBytes(Folder + "/copy.bin"));
        // The target's folder would have to be made inside a file, so the write fails.
        Assert.False(FileTool.CopyFile(binary, binary + "/inside.bin"));
        // A missing source file makes the copy return false.
        Assert.False(FileTool.CopyFile(missing + ".no", Folder + "/c2.bin"));

        Assert.True(FileTool.DeleteFile(binary));
        Assert.False(File.Exists(binary));
        // Deleting a file that is already gone returns false.
        Assert.False(FileTool.DeleteFile(binary));
    }

    [Fact]
    public void FileTool_CopyAllInFolderLeavesOutExcludedExtensionsAndDsStore()
    {
        var src = Folder + "/src";
        Make("src/a.txt", "a");
        Make("src/sub/b.txt", "b");
        Make("src/sub/c.png", "c");
        // .DS_Store must be left out even though the exclude list names only .png.
        Make("src/.DS_Store", "mac");
        Make("src/empty/keep.txt", "k");
        var exclude = new List<string> { ".png" };
        Assert.True(FileTool.CopyAllInFolder(src, Folder + "/dst", exclude));
        Assert.Equal(new[] { "a.txt=a", "empty/keep.txt=k", "sub/b.txt=b" }, Tree(Folder + "/dst"));
        // A source folder that does not exist gives false.
        Assert.False(FileTool.CopyAllInFolder(Folder + "/nowhere", Folder + "/dst2"));
        // A folder of files alone goes into a destination that does not exist yet.
        Assert.True(FileTool.CopyAllInFolder(src + "/sub", Folder + "/new/sub"));
        // With no exclude list, the .png is copied as well.
        Assert.Equal(new[] { "b.txt=b", "c.png=c" }, Tree(Folder + "/new/sub"));
    }

    [Fact]
    public void FileTool_DigestsTimesTextCheckAndClearFolder()
    {
        var abc = Encoding.ASCII.GetBytes("abc");
        // The well-known MD5 and SHA-1 digests of "abc", as lowercase hex.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", FileTool.GetFileMD5(abc));
        Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", FileTool.GetFileSHA1(abc));
        Assert.True(FileTool.CheckFileMD5(abc, "900150983cd24fb0d6963f7d28e17f72"));

        var text = Make("t.txt", "plain text");
        var bin = Path.Combine(Folder, "z.bin");
        // A file with a zero byte between two letters must count as not text.
        File.WriteAllBytes(bin, new byte[] { 65, 0, 66 });
        Assert.True(FileTool.CheckIsTextFile(text));
        Assert.False(FileTool.CheckIsTextFile(bin));

        var when = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Local);
        File.SetLastWriteTime(text, when);
        var epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Expected value: milliseconds from the local-time 1970 epoch to the file's last write
        // time. A missing file gives 0.
        Assert.Equal((long)(when - epoch).TotalMilliseconds, FileTool.GetLastWriteTime(text));
        Assert.Equal(0, FileTool.GetLastWriteTime(Folder + "/missing"));

        Make("sub/deep/x.txt", "x");
        // Nested folders go as well, but Folder itself must remain, since it is listed afterwards.
        FileTool.ClearFolder(Folder);
        Assert.Empty(Directory.GetFileSystemEntries(Folder));
    }

    [Fact]
    public void FileVerify_ManifestOfMd5s_ChecksACopy_ReportsChangedAndMissingFiles()
    {
        Make("data/sub/a.txt", "first");
        Make("data/sub/b.txt", "second");
        var manifest = Folder + "/verify.json";
        // The manifest keys are paths relative to the folder given, with '/' separators (for
        // example "sub/a.txt"), stored with data version 3.
        FileVerify.CreateVerifyFile(new[] { Folder + "/data/" }, 3, manifest);

        var data = FileVerify.LoadVerifyFile(manifest);
        Assert.Equal(3, data.DataVersion);
        Assert.Equal(FileTool.GetFileMD5(Encoding.UTF8.GetBytes("first")), data.FileInfo["sub/a.txt"]);
        Assert.Equal(2, data.FileInfo.Count);

        FileTool.CopyAllInFolder(Folder + "/data", Folder + "/copy");
        // CheckFile returns the keys whose file differs or is missing, so an untouched copy gives
        // none and a changed file plus a deleted one give both.
        Assert.Empty(FileVerify.CheckFile(data, Folder + "/copy/"));
        File.WriteAllText(Folder + "/copy/sub/a.txt", "changed");
        File.Delete(Folder + "/copy/sub/b.txt");
        Assert.Equal(new[] { "sub/a.txt", "sub/b.txt" }, FileVerify.CheckFile(data, Folder + "/copy/").OrderBy(k => k));

        FileVerify.SaveVerifyFile(data, Folder + "/again.json");
        Assert.Equal(data.FileInfo, FileVerify.LoadVerifyFile(Folder + "/again.json").FileInfo);
        // A manifest file that does not exist loads as an empty map, not null.
        Assert.Empty(FileVerify.LoadVerifyFile(Folder + "/none.json").FileInfo);
    }

    [Fact]
    public void ZipHelper_PacksAFolderAndUnpacksTheSameFiles_SkipsEscapingEntries()
    {
        Make("in/top.txt", "top");
        Make("in/sub/inner.txt", "inner");
        Make("in/sub/skip.manifest", "m");
        // The .manifest file is left out when packing, so only the two text files come back out.
        Assert.True(ZipHelper.Pack(new[] { Folder + "/in/" }, Folder + "/zips/in.zip"));
        Assert.True(ZipHelper.UnPack(Folder + "/out", File.ReadAllBytes(Folder + "/zips/in.zip")));
        Assert.Equal(new[] { "sub/inner.txt=inner", "top.txt=top" }, Tree(Folder + "/out"));

        // A hand-built archive with an entry that climbs out of the target folder. UnPack must
        // still return true, writing the other two entries and skipping that one.
        var ms = new MemoryStream();
        using (var zip = new ZipOutputStream(ms))
        {
            foreach (var name in new[] { "../escaped.txt", "fine.txt", "sub/x.txt" })
            {
                zip.PutNextEntry(new ZipEntry(name));
                zip.Write(Encoding.ASCII.GetBytes(name), 0, name.Length);
            }
        }
        Assert.True(ZipHelper.UnPack(Folder + "/evil/in", ms.ToArray()));
        Assert.True(File.Exists(Folder + "/evil/in/fine.txt"));
        Assert.True(File.Exists(Folder + "/evil/in/sub/x.txt"));
        // "../escaped.txt" would land in evil/, one level above the unpack folder evil/in.
        Assert.False(File.Exists(Folder + "/evil/escaped.txt"));
    }

    [Fact]
    public void IZipHelper_PacksSeveralFoldersUnderTheirNames_AndUnpacksBytesOrFile()
    {
        Make("A/one.txt", "1");
        Make("A/deepA/two.txt", "2");
        Make("A/one.txt.meta", "meta");
        Make("B/three.txt", "3");
        Make("B/.DS_Store", "mac");
        var zip = Folder + "/both.zip";
        // Each folder is packed under its own name. The .meta and .DS_Store files are left out, as
        // the expected tree shows.
        Assert.True(IZipHelper.Pack(new[] { Folder + "/A", Folder + "/B" }, zip));

        Assert.True(IZipHelper.UnPack(Folder + "/fromBytes", File.ReadAllBytes(zip)));
        var expected = new[] { "A/deepA/two.txt=2", "A/one.txt=1", "B/three.txt=3" };
        Assert.Equal(expected, Tree(Folder + "/fromBytes"));
        Assert.True(IZipHelper.UnPackFile(Folder + "/fromFile", zip));
        Assert.Equal(expected, Tree(Folder + "/fromFile"));

        IZipHelper.compressDir(Folder + "/A", 5, Folder + "/a.zip");
        Assert.True(IZipHelper.UnPackFile(Folder + "/flat", Folder + "/a.zip"));
        // compressDir stores the contents of A without the "A/" prefix.
        Assert.Equal(new[] { "deepA/two.txt=2", "one.txt=1" }, Tree(Folder + "/flat"));
        // Packing over an old archive starts anew, even when the first folder is missing.
        Assert.True(IZipHelper.Pack(new[] { Folder + "/none", Folder + "/B" }, zip));
        Assert.True(IZipHelper.UnPackFile(Folder + "/again", zip));
        Assert.Equal(new[] { "B/three.txt=3" }, Tree(Folder + "/again"));
        // A zip file that does not exist makes UnPackFile return false.
        Assert.False(IZipHelper.UnPackFile(Folder + "/bad", Folder + "/none.zip"));
    }
}
