/*
 * Compresses folder trees into a zip archive through lzip and extracts archives from a file path
 * or from bytes in memory. compressDir adds each file as its own entry, so Pack deletes any old
 * archive once and then calls compressDir in append mode for each folder, which yields one archive
 * holding every folder under its own root name. cProgress counts the files added and is reset at
 * the start of each folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class IZipHelper
{
	public static int cProgress = 0;

	public static void compressDir(string sourceDir, int levelOfCompression, string zipArchive, bool includeRoot = false, bool append = false)
	{
		var dir = sourceDir.Replace("\\", "/");

		if (Directory.Exists(dir))
		{
			// Each file is appended to the archive, so an old file must be removed first, unless
			// this folder is added to an archive being built.
			if (!append && File.Exists(zipArchive)) File.Delete(zipArchive);

			var temp = dir.Split('/');
			// The last path segment names the root in the archive, so "Assets/Res/ui" gives "ui".
			var dirName = temp[temp.Length - 1];
			var rootName = dirName;
			cProgress = 0;
			// Clamps the level to the range 0 to 10.
			if (levelOfCompression < 0) levelOfCompression = 0;
			if (levelOfCompression > 10) levelOfCompression = 10;
			var allFiles   = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);

			foreach (var fullPath in allFiles)
			{
				// Turns "Assets/Res/ui/a/b.png" into "ui/a/b.png", and without includeRoot the
				// "ui/" prefix is then cut, giving "a/b.png".
				var pathInZip = fullPath.Replace(dir, dirName).Replace("\\", "/");
				if (!includeRoot && pathInZip.StartsWith(rootName + "/"))
					pathInZip = pathInZip.Substring(rootName.Length + 1);

				//DS_Store，manifest，meta 文件直接排除掉
				if (pathInZip.EndsWith(".DS_Store") || pathInZip.EndsWith(".manifest") || pathInZip.EndsWith(".meta"))
					continue;

				var ret = lzip.compress_File(levelOfCompression,
										   zipArchive,
										   fullPath,
										   true, pathInZip, null, null, false, 0);
				// Any result other than 1 aborts, and the entries already written stay in the
				// archive.
				if (ret != 1)
				{
					throw (new Exception("lzip.compress_File ret = " + ret));

				}
				// Only files that are written are counted, not the skipped ones.
				cProgress += 1;
			}
		}
	}

	public static bool Pack(IEnumerable<string> sourceList, string zipFilePath, int compressionLevel = 9)
	{
		var sourceDirs = new List<string>(sourceList);
		var count = sourceDirs.Count;
		// An old archive is removed once; every folder is then appended to the new one.
		if (File.Exists(zipFilePath)) File.Delete(zipFilePath);
		// Any failure comes out as an exception from compressDir, so a normal return is always
		// true.
		for (var i = 0; i < count; ++i) compressDir(sourceDirs[i], compressionLevel, zipFilePath, true, true);
		return true;
	}

	public static bool UnPack(string outPath,  byte[] zipByte)
	{
		Debug.LogFormat("开始解压到{0}", outPath);
		int ret = -1;
		try
		{
			// A null path with a byte array makes lzip read the archive from memory.
			ret = lzip.decompress_File(null, outPath, new int[1], zipByte, null, null);
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
		finally
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
		Debug.Log("解压完成");
		// Both a thrown exception and a non-1 result give false.
		return (ret == 1);

	}

	public static bool UnPackFile(string outPath, string zipFilePath)
	{
		Debug.LogFormat("开始解压到{0}", outPath);
		int ret = -1;
		try
		{
			ret = lzip.decompress_File(zipFilePath, outPath, new int[1], null, null, null);
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
		Debug.Log("解压完成");
		return (ret == 1);
	}
}
