using System;
using System.IO;

namespace OnimushaUICommon
{
	/// <summary>
	/// File and folder checks before the programs read or write.
	/// </summary>
	public static class FileOperation
	{
		/// <summary>
		/// Whether the file can be opened for reading now.
		/// </summary>
		public static bool IsCanReadFile(string path)
		{
			try
			{
				using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Whether the folder is hidden.
		/// </summary>
		public static bool IsHiddenFolder(string path)
		{
			DirectoryInfo folder = new DirectoryInfo(path);
			return folder.Exists && (folder.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
		}

		/// <summary>
		/// How many folders deep the path is below its drive root ("C:\a\b" is 2).
		/// </summary>
		public static int FolderLevel(string path)
		{
			string root = Path.GetPathRoot(path) ?? string.Empty;
			string rest = path.Substring(root.Length);
			return rest.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Length;
		}
	}
}
