/*
 * Turns ImporterEngine results into the wrapper's report types and deletes leftover files by best
 * effort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ImporterEngine;

namespace ImporterWrapper
{
	/// <summary>
	/// The engine's results as the importers report them.
	/// </summary>
	internal static class EngineResults
	{
		internal const long BytesPerSecond = VideoProbe.BytesPerSecond;

		internal static videoSystem VideoSystemOf(string file)
		{
			// Any standard other than Ntsc or Pal maps to VideoSystem_Invalid.
			switch (VideoProbe.Standard(file))
			{
				case VideoStandard.Ntsc:
					return videoSystem.VideoSystem_NTSC;
				case VideoStandard.Pal:
					return videoSystem.VideoSystem_PAL;
				default:
					return videoSystem.VideoSystem_Invalid;
			}
		}

		internal static CopyFileInfo CopyInfo(string source, string dest)
		{
			CopyFileInfo info = new CopyFileInfo();
			info.filePath = source;
			info.destPath = dest;
			// All three times come from dest, so they describe the copy rather than the source
			// file.
			info.fileCreateTime = File.GetCreationTime(dest);
			info.lastModifyTime = File.GetLastWriteTime(dest);
			info.lastAccessTime = File.GetLastAccessTime(dest);
			return info;
		}

		internal static void Delete(List<string> files)
		{
			foreach (string file in files)
			{
				// Only IO and access errors are swallowed, so one locked file doesn't stop the
				// remaining deletes; other exceptions still propagate.
				try
				{
					File.Delete(file);
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
		}
	}
}
