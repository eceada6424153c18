/*
 * Stand-in for the device's photo-album plugin. Save waits for the frame to end, then writes the
 * screen as a PNG into a folder named after the album in the working directory. There is no renderer
 * here, so the picture is a blank image of the screen's size.
 */
using System;
using System.Buffers.Binary;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.IO.Hashing;
using System.Linq;
using System.Text;
using UnityEngine;

public class ScreenshotManager
{
	/// <summary>
	/// Counts the pictures taken, kept in PlayerPrefs so that a restart doesn't overwrite earlier files.
	/// </summary>
	public static int ScreenShotNumber
	{
		get { return PlayerPrefs.GetInt("ScreenShotNumber", 0); }
		set
		{
			PlayerPrefs.SetInt("ScreenShotNumber", value);
			PlayerPrefs.Save();
		}
	}

	public static IEnumerator Save(string fileName, string albumName)
	{
		yield return null;
		Directory.CreateDirectory(albumName);
		File.WriteAllBytes(Path.Combine(albumName, fileName), BlankPng(Screen.width, Screen.height));
	}

	private static byte[] BlankPng(int width, int height)
	{
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		byte[] header = new byte[13];
		BinaryPrimitives.WriteInt32BigEndian(header, width);
		BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
		header[8] = 8; // bits a channel
		header[9] = 2; // RGB
		Chunk(png, "IHDR", header);
		MemoryStream pixels = new MemoryStream();
		using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			zlib.Write(new byte[(width * 3 + 1) * height]);
		Chunk(png, "IDAT", pixels.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	private static void Chunk(Stream png, string type, byte[] data)
	{
		byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		byte[] number = new byte[4];
		BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
		png.Write(number);
		png.Write(typed);
		BinaryPrimitives.WriteUInt32BigEndian(number, Crc32.HashToUInt32(typed));
		png.Write(number);
	}
}
