using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.IO;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ExporterWrapper;
using ImporterEngine;

namespace ImporterWrapper
{
	public partial class IDiscImporterWrapper : IPlayControl, IDisposable
	{
		/// <summary>
		/// The callback starts as null until it is set up elsewhere.
		/// </summary>
		public unsafe IDiscImporterWrapper()
		{
			this.m_callback = null;
		}

		/// <summary>
		/// The engine stand-in decodes no video, so it draws no preview into the host window.
		/// </summary>
		public unsafe void InitPlay(HWND__* hWnd, HWND__* hWndParent)
		{
		}

		public unsafe void AttacheObserver(DiscEventObserverRef observer)
		{
			NativeCallback.Free(this.m_callback);
			this.m_callback = NativeCallback.Create<CDiscEventObserverImpl>(observer);
		}

		public unsafe void DetacheObserver(DiscEventObserverRef observer)
		{
			NativeCallback.Free(this.m_callback);
			this.m_callback = null;
		}

		/// <summary>
		/// The drives are the folders of IMPORTER_DISC_FOLDERS (each one a disc drive or a camcorder);
		/// the label is the folder's name. GetDiscType tells the callers which kind each one is.
		/// </summary>
		public void GetDiscDriveList(ArrayList driveLetters, ArrayList driveLabels, [MarshalAs(UnmanagedType.U1)] bool isDisk)
		{
			foreach (string folder in EngineSettings.DiscFolders)
			{
				driveLetters.Add(folder);
				driveLabels.Add(Path.GetFileName(folder.TrimEnd('\\', '/')));
			}
		}

		/// <summary>
		/// A folder has no copy protection.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool SelectDiscDrive(string drive, [MarshalAs(UnmanagedType.U1)] ref bool isCopyProtection)
		{
			this.PrepareChanageDriver();
			this.m_drive = drive;
			isCopyProtection = false;
			return DiscReader.Classify(drive) != MediaKind.NoMedia;
		}

		/// <summary>
		/// For discs the format the folder holds; for camcorders and cards (isDisk false) a hard disk or a
		/// removable disk.
		/// </summary>
		public dvdDiscType GetDiscType(string drive, [MarshalAs(UnmanagedType.U1)] bool isDisk)
		{
			MediaKind kind = DiscReader.Classify(drive);
			if (!isDisk && (kind == MediaKind.HardDisk || kind == MediaKind.Avchd))
			{
				return dvdDiscType.HardDisk;
			}
			switch (kind)
			{
				case MediaKind.NoMedia:
					return dvdDiscType.NoDisc;
				case MediaKind.Empty:
					return dvdDiscType.Unformatted;
				case MediaKind.DvdVideo:
					return dvdDiscType.DVDVideo;
				case MediaKind.DvdVr:
					return dvdDiscType.DVDVRMode2;
				case MediaKind.Bdmv:
					return dvdDiscType.HDMV;
				case MediaKind.BdJava:
					return dvdDiscType.BDJava;
				case MediaKind.Bdav:
					return dvdDiscType.BDAV;
				case MediaKind.Avchd:
					return dvdDiscType.AVCHD;
				case MediaKind.HardDisk:
					return dvdDiscType.HardDisk;
				case MediaKind.Card:
					return dvdDiscType.RemovableDisk;
				default:
					return dvdDiscType.Unknown;
			}
		}

		public void PrepareChanageDriver()
		{
			this.Stop();
			this.ContentsCopyCancel();
			this.m_contents = new List<string>();
		}

		/// <summary>
		/// Reads the selected drive's contents on a worker thread: one DiscUpdateGetListProgress per
		/// item (its file and the percent listed), then DiscUpdateGetListComplete.
		/// </summary>
		public void RefreshContents()
		{
			string drive = this.m_drive;
			Thread thread = new Thread(delegate()
			{
				List<string> contents = DiscReader.Contents(drive);
				this.m_contents = contents;
				for (int i = 0; i < contents.Count; i++)
				{
					this.Notify(discEventCode.DiscUpdateGetListProgress, contents[i], i, contents.Count, (i + 1) * 100 / contents.Count, 0, null, null);
				}
				this.Notify(discEventCode.DiscUpdateGetListComplete, null, contents.Count, contents.Count, 100, 100, null, null);
			});
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// The videos and stills of the selected drive; importList holds indexes into its contents
		/// (videos, then stills), or is empty for all. Stills come only with importAllPictures or when listed.
		/// </summary>
		public void GetHDDContentList(ref ArrayList videos, ref ArrayList stills, ArrayList importList, [MarshalAs(UnmanagedType.U1)] bool importAllPictures)
		{
			foreach (string file in this.Selected(importList, importAllPictures))
			{
				if (DiscReader.IsStill(file))
				{
					hddStillInfo still = default(hddStillInfo);
					still.source = file;
					still.caption_title = Path.GetFileNameWithoutExtension(file);
					still.photo_date_time = File.GetLastWriteTime(file).ToString();
					stills.Add(still);
				}
				else
				{
					string extension = Path.GetExtension(file).ToLowerInvariant();
					hddVideoContentInfo video = default(hddVideoContentInfo);
					video.filePaths = new ArrayList();
					video.filePaths.Add(file);
					video.splitInfos = new ArrayList();
					video.recordingDateTime = File.GetLastWriteTime(file).ToString("yyyy/MM/dd HH:mm:ss");
					video.videoFormat = EngineResults.VideoSystemOf(file);
					video.isAVCHD = extension == ".mts" || extension == ".m2ts";
					video.isMpeg2psOrAvchd = video.isAVCHD || extension == ".mpg" || extension == ".mpeg" || extension == ".mod" || extension == ".vob";
					videos.Add(video);
				}
			}
		}

		/// <summary>
		/// The stills of the selected drive: their count, their size, and the free space where they go.
		/// </summary>
		public void GetPhotoInfo(ref int count, ref long size, ref long availableSize)
		{
			count = 0;
			size = 0;
			foreach (string file in DiscReader.Stills(this.m_drive))
			{
				count++;
				size += new FileInfo(file).Length;
			}
			availableSize = new DriveInfo(Path.GetPathRoot(Path.GetTempPath())).AvailableFreeSpace;
		}

		public void GetPrepareImportCount(ref int count, [MarshalAs(UnmanagedType.U1)] bool dontImportTwice)
		{
			count = this.m_contents.Count;
			if (dontImportTwice && this.m_lastDestination != null)
			{
				foreach (string file in this.m_contents)
				{
					if (File.Exists(Path.Combine(this.m_lastDestination, DiscReader.IsStill(file) ? "Photo" : "Video", Path.GetFileName(file))))
					{
						count--;
					}
				}
			}
		}

		public videoSystem GetVideoSystem()
		{
			List<string> videos = DiscReader.Videos(this.m_drive);
			return (videos.Count > 0) ? EngineResults.VideoSystemOf(videos[0]) : videoSystem.VideoSystem_Invalid;
		}

		/// <summary>
		/// Copies the listed contents into the destination on a worker thread:
		/// DiscUpdateUICopyProgress while copying, then DiscUpdateUICopyComplete, or DiscUpdateDiskFull /
		/// DiscUpdateCopyError.
		/// </summary>
		public void ImportDiscContents(ArrayList importList, string destination, [MarshalAs(UnmanagedType.U1)] bool importAllPictures, [MarshalAs(UnmanagedType.U1)] bool dontImportTwice)
		{
			this.m_lastDestination = destination;
			CopyJob job = new CopyJob(this.Selected(importList, importAllPictures), destination, dontImportTwice);
			job.SortByKind = true;
			DateTime start = DateTime.Now;
			job.Progress += delegate(int index, int count, string source, string dest, int percent)
			{
				int remain = (percent == 0) ? 0 : (int)((DateTime.Now - start).TotalSeconds * (100 - percent) / percent);
				this.Notify(discEventCode.DiscUpdateUICopyProgress, Path.GetFileName(source), index + 1, count, percent, percent, dest, null, remain);
			};
			job.FileCopied += delegate(int index, int count, string source, string dest, int percent)
			{
				this.Notify(discEventCode.DiscUpdateUICopyProgress, Path.GetFileName(source), index + 1, count, 100, percent, dest, EngineResults.CopyInfo(source, dest), 0);
			};
			job.Finished += delegate(CopyResult result)
			{
				if (result == CopyResult.Completed)
				{
					this.Notify(discEventCode.DiscUpdateUICopyComplete, null, 0, 0, 100, 100, destination, null, 0);
				}
				else if (result == CopyResult.DiskFull)
				{
					this.Notify(discEventCode.DiscUpdateDiskFull, null, 0, 0, 0, 0, destination, null, 0);
				}
				else if (result != CopyResult.Cancelled)
				{
					this.Notify(discEventCode.DiscUpdateCopyError, null, 0, 0, 0, 0, destination, null, 0);
				}
			};
			this.m_job = job;
			job.Start();
		}

		/// <summary>
		/// The stand-in copies every listed file in one pass and never asks for a next file, so there is
		/// no request to answer.
		/// </summary>
		public void ImportNextFile(int first, int second)
		{
		}

		public void ContentsCopyPause()
		{
			if (this.m_job != null)
			{
				this.m_job.Pause(true);
			}
		}

		public void ContentsCopyContinue()
		{
			if (this.m_job != null)
			{
				this.m_job.Pause(false);
			}
		}

		public void ContentsCopyCancel()
		{
			if (this.m_job != null)
			{
				this.m_job.Cancel();
				this.m_job.Wait();
			}
		}

		/// <summary>
		/// Deletes the files the last import wrote (when told to; a copy still running is stopped first)
		/// and forgets them.
		/// </summary>
		public void DeleteImportedFile([MarshalAs(UnmanagedType.U1)] bool delete)
		{
			if (this.m_job != null)
			{
				if (delete)
				{
					this.ContentsCopyCancel();
					EngineResults.Delete(this.m_job.WrittenFiles);
				}
				this.m_job = null;
			}
		}

		public unsafe void Destroy()
		{
			this.ContentsCopyCancel();
			this.Stop();
			NativeCallback.Free(this.m_callback);
			this.m_callback = null;
		}

		private void DestroyImpl()
		{
			this.Destroy();
		}

		/// <summary>
		/// The stand-in has no decoder: the preview keeps its file, position and play state only.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Play()
		{
			this.m_playing = this.m_currentFile >= 0 && this.m_currentFile < this.m_contents.Count;
			return this.m_playing;
		}

		public void Pause()
		{
			this.m_playing = false;
		}

		public void Stop()
		{
			this.m_playing = false;
			this.m_previewPos = 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool SetCurrentFile(int index)
		{
			this.Stop();
			this.m_currentFile = index;
			return index >= 0 && index < this.m_contents.Count;
		}

		public void SetPreviewPos(long position)
		{
			this.m_previewPos = position;
		}

		public long GetPreviewPos()
		{
			return this.m_previewPos;
		}

		/// <summary>
		/// Without a player or power manager in the stand-in, volume, power and auto-mode settings change nothing.
		/// </summary>
		public void SetAudioVolume(int volume)
		{
		}

		public void SetFlags(powerStatus status)
		{
		}

		public void SetAutoModeFlags([MarshalAs(UnmanagedType.U1)] bool autoMode)
		{
		}

		public void SetPlayUnitKeyValue(List<KeyValuePair<int, int>> playUnits)
		{
		}

		private List<string> Selected(ArrayList importList, bool importAllPictures)
		{
			List<string> contents = DiscReader.Contents(this.m_drive);
			List<string> selected = new List<string>();
			if (importList != null && importList.Count > 0)
			{
				foreach (object index in importList)
				{
					int i = Convert.ToInt32(index);
					if (i >= 0 && i < contents.Count && !selected.Contains(contents[i]))
					{
						selected.Add(contents[i]);
					}
				}
				if (importAllPictures)
				{
					foreach (string still in DiscReader.Stills(this.m_drive))
					{
						if (!selected.Contains(still))
						{
							selected.Add(still);
						}
					}
				}
			}
			else
			{
				selected.AddRange(importAllPictures ? contents : DiscReader.Videos(this.m_drive));
			}
			return selected;
		}

		private void Notify(discEventCode code, string fileName, int currentNo, int totalNum, int progress, int totalProgress, string destFileName, CopyFileInfo info, int remainTime = 0)
		{
			DiscEventObserverRef observer = this.Observer;
			if (observer != null)
			{
				observer.Update(code, fileName, null, currentNo, totalNum, progress, totalProgress, remainTime, destFileName, info);
			}
		}

		private unsafe DiscEventObserverRef Observer
		{
			get
			{
				return (DiscEventObserverRef)NativeCallback.Target(this.m_callback);
			}
		}

		private void FinalizeImpl()
		{
			Module1.ReleaseDiscImporterResources();
		}

		public virtual void SetPreviewRect(int left, int top, int right, int bottom)
		{
		}

		/// <summary>
		/// Returns null on ArgumentException. The caller frees the result.
		/// </summary>
		private unsafe ushort* GetUnmanagedString(string s)
		{
			ushort* result = null;
			try
			{
				result = (ushort*)(void*)Marshal.StringToHGlobalAuto(s);
			}
			catch (ArgumentException)
			{
			}
			return result;
		}

		/// <summary>
		/// Disposal releases instance resources, while the finalizer path calls a module-level
		/// release.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.DestroyImpl();
				return;
			}
			this.FinalizeImpl();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe CDiscEventObserverImpl* m_callback;

		private string m_drive;

		private List<string> m_contents = new List<string>();

		private string m_lastDestination;

		private CopyJob m_job;

		private bool m_playing;

		private int m_currentFile = -1;

		private long m_previewPos;
	}
}
