/*
 * Static file-system helpers that prepare a path before writing and read a file's size.
 */
using System.IO;
using System.Security.AccessControl;
using UnityEngine;

public static class FileHelper
{
	/// <summary>
	/// Clears only the ReadOnly bit and keeps the other attributes; a missing file is left alone.
	/// </summary>
	public static void EnsureWritable(string path) {
		if (File.Exists(path)) {
			// Ensure the file exists and is writable.
			FileAttributes fileAttributes = File.GetAttributes(path);
			if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
				// Strip read-only flags.
				fileAttributes &= ~FileAttributes.ReadOnly;
				File.SetAttributes(path, fileAttributes);
			}
		}		
	}
	
	/// <summary>
	/// Creates the parent directory of a file path, not the path itself. A bare file name has no
	/// directory part and is skipped.
	/// </summary>
	public static void EnsureDirectory(string path) {
		string directory = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory)) {
			Directory.CreateDirectory(directory);
		}
	}
	
	/// <summary>
	/// FileInfo.Length throws FileNotFoundException if the file does not exist.
	/// </summary>
	public static long GetFileSize(string path) {
		var fileInfo = new FileInfo(path);
		return fileInfo.Length;
	}
}
