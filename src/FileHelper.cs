/*
 * Static file-system helpers: recursive and guarded deletes, rename with overwrite, extension and
 * URL file-name handling, a streaming CRC-32 and thin wrappers over File, Directory and Path. Most
 * pass exceptions straight to the caller.
 */
using UnityEngine;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

public class FileHelper
{
	public static void DeleteDirectory(string directoryPath)
	{
		if (Directory.Exists (directoryPath)) {
			string[] files = Directory.GetFiles (directoryPath);
			string[] dirs = Directory.GetDirectories (directoryPath);
			
			foreach (string file in files) {
				// Clearing attributes such as read-only lets File.Delete remove the file.
				File.SetAttributes (file, FileAttributes.Normal);
				File.Delete (file);
			}
			
			foreach (string dir in dirs) {
				DeleteDirectory (dir);
			}
			
			// A non-recursive delete is enough because files and subfolders were removed above.
			Directory.Delete (directoryPath, false);
		}
	}

	public static void DeleteFile(string filePath)
	{
		if (File.Exists (filePath))
		{
			File.Delete (filePath);
		}
	}

	public static void RenameFile(string filePath, string newFilePath)
	{
		// File.Move fails when the target exists, so any existing target is deleted first.
		DeleteFile (newFilePath);
		File.Move (filePath, newFilePath);
	}

	public static string ReplaceExtension(string path, string newExtension)
	{
		// "a/b.mp4" with ".srt" gives "a/b.srt"; a path with no dot, or only a leading one, gives
		// an empty string.
		int lastIndexOfDot = path.LastIndexOf (".");
		if (lastIndexOfDot > 0)
		{
			string filePathWithoutExtension = path.Substring (0, lastIndexOfDot);
			return filePathWithoutExtension + newExtension;
		}
		return string.Empty;
	}

	public static string GetFileNameFromURL(string url)
	{
		return Path.GetFileName (new Uri (url).AbsolutePath);
	}
	
	public static string GetFileNameFromLocalURL(string url)
	{
		return Path.GetFileName(new Uri (url).LocalPath);
	}

	public static long GenerateCRC32(string filePath)
	{
		Crc32 crc = new Crc32 ();
		// Reads 4096 bytes at a time. A missing file is logged and the CRC of empty input is
		// returned.
		if (File.Exists (filePath)) {
			using (FileStream fs = new FileStream (filePath, FileMode.Open, FileAccess.Read)) {
				byte[] buffer = new byte[4096];
				int read;
				while ((read = fs.Read (buffer, 0, buffer.Length)) > 0) {
					crc.Update (new ArraySegment<byte>(buffer, 0, read));
				}
			}
		} else {
			UnityEngine.Debug.LogError("File not found at " + filePath);
		}
		return crc.Value;
	}

	public static long GetFileSizeInBytes(string filePath)
	{
		FileInfo fileInfo = new FileInfo (filePath);
		return fileInfo.Length;
	}

	public static void CreateDirectoryIfNotExists(string folder)
	{
		if (!Directory.Exists (folder)) {
			Directory.CreateDirectory(folder);
		}
	}

	public static bool DirectoryExists(string folder)
	{
		return Directory.Exists (folder);
	}

	public static void CreateDirectory(string folder)
	{
		Directory.CreateDirectory (folder);
	}

	public static bool FileExists(string filePath)
	{
		return File.Exists (filePath);
	}

	public static string GetExtension(string path) 
	{
		return Path.GetExtension (path);
	}

	public static string ChangeExtension(string path, string extension)
	{
		return Path.ChangeExtension(path, extension);
	}


}
