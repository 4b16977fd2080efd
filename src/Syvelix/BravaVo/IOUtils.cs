using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;

namespace Syvelix.BravaVo {
	public class IOUtils {
		private IOUtils() {}
		
		/// <summary>
		/// Un compress data using the GZIP algorithm
		/// </summary>
		/// <param name="bytes">Possibly compressed bytes.</param>
		public static string DecompressJsonIfNeeded(byte[] bytes) {
			string str = string.Empty;

			try {

				// The stream is never disposed; it only wraps an in-memory buffer.
				GZipInputStream gzipStream = new GZipInputStream(new MemoryStream(bytes));
				byte[] unCompressedData = ReadFully(gzipStream);
				
				// Any failure, including a header that is not GZIP, falls through to reading the
				// raw bytes as UTF-8 text.
				str = Encoding.UTF8.GetString(unCompressedData);
			} catch (Exception) {
				// file was not compressed.
				str = Encoding.UTF8.GetString(bytes);
			}
			
			return str;
		}
		
		private static byte[] ReadFully (Stream input) {
			// Reads in 16 KB chunks until Read returns 0, so the input length need not be known in
			// advance.
			byte[] buffer = new byte[16*1024];
			int bytesRead;
			using (MemoryStream ms = new MemoryStream()) {
				while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0) {
					ms.Write(buffer, 0, bytesRead);
				}

				return ms.ToArray();
			}
		}	

		/// <summary>
		/// Removes a file specified by path. 
		/// </summary>
		/// <remarks>
		/// Maily used to remove corrupted cache files
		/// </remarks>
		/// <param name="localFilePath">Local file path.</param>
		public static bool RemoveFile(string localFilePath) {
			try {
				File.Delete(localFilePath);	
				if (!File.Exists(localFilePath)) {
					return true;
				}
			} catch (Exception e) {
				Debug.LogError("Error removing corrupted file " + e.Message);
			}	
			
			return false;
		}

		/// <summary>
		/// Extracts a zip file into a directory. 
		/// </summary>
		/// <returns><c>true</c>, if extraction was successfull, <c>false</c> otherwise.</returns>
		/// <param name="zipFilePath">Zip file path.</param>
		/// <param name="extractionZipDir">Extraction zip dir.</param>
		public static bool Extract(string zipFilePath, string extractionZipDir) {
			try {
				
				if (!Directory.Exists(extractionZipDir)) {
					Directory.CreateDirectory(extractionZipDir);
				}
				
				ExtractArchive(zipFilePath, extractionZipDir);
				return true;
			} catch (Exception) {
				// The directory is deleted with whatever was extracted into it.
				Directory.Delete(extractionZipDir, true);
				// Zipfile is corrupted! Delete it.
				return false;
			}
		}
		
		private static void ExtractArchive(string zipFilePath, string extractionZipDir) { 
			ZipInputStream archive = new ZipInputStream(File.OpenRead(zipFilePath)); 
			ZipEntry entry; 
			// Entries whose name ends in "/" are directories and only create the folder.
			while ((entry = archive.GetNextEntry()) != null) { 
				if (entry.Name.EndsWith("/")) { 
					Directory.CreateDirectory(GetEntryPath(extractionZipDir, entry.Name)); 
					continue; 
				} 
				
				FileStream fs = File.Create(GetEntryPath(extractionZipDir, entry.Name)); 
				long size = entry.Size; 
				// Sized by the entry's declared length, or 16 KB when the length is unknown; the loop
				// writes whatever each Read returns until it returns 0.
				byte[] data = new byte[size < 0 ? 16*1024 : size]; 
				for(;;) { 
					size = archive.Read(data, 0, data.Length); 
					if (size > 0) { 
						fs.Write(data, 0, (int)size); 
					} else { 
						break; 
					} 
				} 
				fs.Close(); 
			} 
			archive.Close(); 
		} 

		private static string GetEntryPath(string extractionZipDir, string entryName) {
			// Plain concatenation, so extractionZipDir must already end with a separator, e.g.
			// "dir/" + "a/b.json" gives "dir/a/b.json" where the separator is '/'.
			string path = string.Format("{0}{1}", extractionZipDir, entryName.Replace('/', Path.DirectorySeparatorChar));
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(extractionZipDir) ? "." : extractionZipDir);
			string fullPath = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
			// Rejects entries such as "../x" whose resolved path leaves the extraction directory;
			// the exception makes Extract return false.
			if (!fullPath.StartsWith(basePath, StringComparison.Ordinal)) {
				throw new IOException("Zip entry is outside of the extraction directory: " + entryName);
			}
			return path;
		}
		
		/// <summary>
		/// Gets the file content 
		/// </summary>
		/// <remarks>
		/// It's used to read the JSON file
		/// </remarks>
		/// <returns>The file content.</returns>
		/// <param name="filePath">File path.</param>
		public static string GetFileContent(string filePath) {
			StringBuilder objStringBuilder = new StringBuilder ();
			using (StreamReader objReader = new StreamReader(filePath)) {
				string sLine = "";
				// AppendLine adds a newline after every line, including the last one.
				while (sLine != null) {
					sLine = objReader.ReadLine();
					if (sLine != null) {
						objStringBuilder.AppendLine(sLine);
					}
				}
			}
			
			return objStringBuilder.ToString ();
		}

	}
}
