/*
 * Decodes compressed server payloads. Base64AndGZipDecompress turns base64 text into bytes, and
 * UnZip gunzips them and reads the result as UTF-8; an empty result comes back as "" rather than
 * null.
 */
using System.IO;
using Unity.IO.Compression;
using System.Text;
using UnityEngine;
using System;

public static  class ServerExtensions  {

	static public string Base64AndGZipDecompress(this string str)
	{
		string json_str = UnZip (System.Convert.FromBase64String (str));
		if (string.IsNullOrEmpty (json_str)) {
			json_str = "";
		}
		return json_str;
	}

	static public string UnZip(byte[] value)
	{
		byte[] outValue =value;
	
		MemoryStream minMs = new MemoryStream(outValue);
		GZipStream inGZip = new GZipStream(minMs, CompressionMode.Decompress);
	
		outValue = new byte[128*1024];

		int readLen=0;
		MemoryStream output = new MemoryStream();
		// Reads 128 KB at a time until Read returns 0; the final zero-length Write adds nothing.
		do {
			readLen=inGZip.Read (outValue, 0, outValue.Length);
			output.Write (outValue, 0, readLen);
		} while(readLen > 0);
		
		inGZip.Close();
		minMs.Close();
		inGZip.Dispose();
		minMs.Dispose();
		string text = Encoding.UTF8.GetString (output.ToArray ());
		Debug.Log (text);
		return text;
	}
}
