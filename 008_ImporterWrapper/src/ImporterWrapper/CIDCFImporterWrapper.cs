/*
 * Copies videos and stills from a card folder to a destination. SetInitInfo supplies the source,
 * destination and options, and InitCopyManager turns them into the file list m_contents.
 * StartCopyContents runs a CopyJob over that list and forwards progress and the result to the copy
 * observer. The observer is looked up anew on each event, so a detach takes effect mid-copy.
 * Pause, stop, wait and removal act on the last job started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ImporterEngine;

namespace ImporterWrapper
{
	public class CIDCFImporterWrapper : IDisposable
	{
		public CIDCFImporterWrapper()
		{
		}

		public void InitImporter()
		{
			this.m_initInfo = default(InitInfo);
		}

		public void InitDCFFinder()
		{
			// Dropping the list makes the next StartCopyContents rebuild it from the init info.
			this.m_contents = null;
		}

		public void SetInitInfo(InitInfo initInfo)
		{
			this.m_initInfo = initInfo;
		}

		/// <summary>
		/// The card is the folder of IMPORTER_CARD_FOLDER, else the drive named in the init info read as a
		/// folder. The files to copy are the init info's indexes into its contents (videos, then stills),
		/// or all of them when the list is empty; stills are copied only with importpicture.
		/// </summary>
		public void InitCopyManager()
		{
			List<string> contents = DiscReader.Contents(EngineSettings.CardFolder(this.m_initInfo.sourceDrive));
			this.m_contents = new List<string>();
			// Listed indexes select from the card's contents; an out-of-range index is skipped and
			// a repeated index is added twice. Example: with contents a.mp4, b.mp4, c.jpg and
			// fileList 2, 7, only c.jpg is kept.
			if (this.m_initInfo.fileList != null && this.m_initInfo.fileList.Count > 0)
			{
				foreach (object index in this.m_initInfo.fileList)
				{
					int i = Convert.ToInt32(index);
					if (i >= 0 && i < contents.Count)
					{
						this.m_contents.Add(contents[i]);
					}
				}
			}
			else
			{
				this.m_contents.AddRange(contents);
			}
			// Stills are removed after selection, so a listed still is dropped too when
			// importpicture is false; in the example above the list would end empty.
			if (!this.m_initInfo.importpicture)
			{
				this.m_contents.RemoveAll(DiscReader.IsStill);
			}
		}

		public void UnInitCopyManager()
		{
			// Cancels without waiting; WaitForThreadOver is the call that blocks until the job
			// ends.
			this.StopCopyContents();
			this.m_contents = null;
		}

		public unsafe void CopyAttatchObserver(IDCFCallback observer)
		{
			// The earlier observer handle is freed before the new one is created, so attaching
			// twice keeps only the latest.
			NativeCallback.Free(this.m_cpyCallBack);
			this.m_cpyCallBack = NativeCallback.Create<CDCFCallback>(observer);
		}

		public unsafe void CopyDetatchObserver(IDCFCallback observer)
		{
			NativeCallback.Free(this.m_cpyCallBack);
			this.m_cpyCallBack = null;
		}

		public unsafe void AttachPowerObserver(IDCFCallback observer)
		{
			NativeCallback.Free(this.m_powerCallback);
			this.m_powerCallback = NativeCallback.Create<CDCFCallback>(observer);
		}

		public unsafe void DetachPowerObserver(IDCFCallback observer)
		{
			NativeCallback.Free(this.m_powerCallback);
			this.m_powerCallback = null;
		}

		/// <summary>
		/// The stand-in has no power manager.
		/// </summary>
		public void SetFlags(powerStatus status)
		{
		}

		/// <summary>
		/// Copies on a worker thread: progress (percentage in tenths, as the callers divide by 10), then
		/// COMPLETED; a failure is reported as a MEDIA_INSERT_INFO error.
		/// </summary>
		public void StartCopyContents()
		{
			// Builds the list on demand when InitCopyManager was never called or InitDCFFinder
			// cleared it.
			if (this.m_contents == null)
			{
				this.InitCopyManager();
			}
			string destDir = this.m_initInfo.destDir;
			CopyJob job = new CopyJob(this.m_contents, destDir, this.m_initInfo.notduplicates);
			job.SortByKind = true;
			job.Progress += delegate(int index, int count, string source, string dest, int percent)
			{
				ProgressInTime progress = new ProgressInTime();
				// The job reports whole percents and observers get tenths, so 45 percent is sent
				// as 450.
				progress.percentage = (uint)percent * 10u;
				progress.passedCounts = (uint)index;
				progress.totalCounts = (uint)count;
				IDCFCallback callback = this.CopyObserver;
				if (callback != null)
				{
					callback.OnNotifyStatus(UPDATEINFOTYPE.FILE_PROGRESSINFO, progress, ERRORTYPE.OK);
				}
			};
			job.Finished += delegate(CopyResult result)
			{
				// Cleanup runs before the observer is told. On completion with
				// removeImportedContents, the card's source files are deleted; on cancel without
				// leaveContentsWhenCancel, the files this job wrote are deleted.
				if (result == CopyResult.Completed && this.m_initInfo.removeImportedContents)
				{
					EngineResults.Delete(this.m_contents);
				}
				else if (result == CopyResult.Cancelled && !this.m_initInfo.leaveContentsWhenCancel)
				{
					EngineResults.Delete(job.WrittenFiles);
				}
				IDCFCallback callback = this.CopyObserver;
				// A cancelled copy sends no final status. With no observer, notification is
				// skipped, but the cleanup above has already run.
				if (callback == null || result == CopyResult.Cancelled)
				{
					return;
				}
				if (result == CopyResult.Completed)
				{
					callback.OnNotifyStatus(UPDATEINFOTYPE.FILE_PROGRESSINFO, ERRORTYPE.COMPLETED);
				}
				else
				{
					callback.OnNotifyStatus(UPDATEINFOTYPE.MEDIA_INSERT_INFO, DcfError(result));
				}
			};
			this.m_job = job;
			job.Start();
		}

		public void PauseCopyContents([MarshalAs(UnmanagedType.U1)] bool pause)
		{
			if (this.m_job != null)
			{
				this.m_job.Pause(pause);
			}
		}

		public void StopCopyContents()
		{
			if (this.m_job != null)
			{
				this.m_job.Cancel();
			}
		}

		public void WaitForThreadOver()
		{
			if (this.m_job != null)
			{
				this.m_job.Wait();
			}
		}

		/// <summary>
		/// Removes the copies this importer wrote into the destination folder.
		/// </summary>
		public void RemoveContentsFromDrive([MarshalAs(UnmanagedType.U1)] bool remove)
		{
			// Only the files written by the most recent job are removed; with remove false, or
			// before any copy, nothing happens.
			if (remove && this.m_job != null)
			{
				EngineResults.Delete(this.m_job.WrittenFiles);
			}
		}

		private unsafe IDCFCallback CopyObserver
		{
			get
			{
				return (IDCFCallback)NativeCallback.Target(this.m_cpyCallBack);
			}
		}

		/// <summary>
		/// DiskFull and ReadFailed get their own codes; every other result reports ERROR_WRITE_HDD.
		/// </summary>
		private static ERRORTYPE DcfError(CopyResult result)
		{
			switch (result)
			{
				case CopyResult.DiskFull:
					return ERRORTYPE.InsufficiencyDiskFreeSpace;
				case CopyResult.ReadFailed:
					return ERRORTYPE.ERROR_READ_HDD;
				default:
					return ERRORTYPE.ERROR_WRITE_HDD;
			}
		}

		private unsafe void Release()
		{
			// Only m_callback is destructed and deleted here; the copy and power observers are
			// freed through NativeCallback when they are detached.
			CDCFCallback* callback = this.m_callback;
			if (callback != null)
			{
				CDCFCallback* callback2 = callback;
				Module1.DestructDcfCallback(callback2);
				Module1.delete(callback2);
				this.m_callback = null;
			}
		}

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

		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool p)
		{
			if (p)
			{
				CDCFCallback* callback = this.m_callback;
				if (callback != null)
				{
					CDCFCallback* callback2 = callback;
					Module1.DestructDcfCallback(callback2);
					Module1.delete(callback2);
					this.m_callback = null;
				}
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe CDCFCallback* m_callback;

		private unsafe CDCFCallback* m_cpyCallBack;

		private unsafe CDCFCallback* m_powerCallback;

		private InitInfo m_initInfo;

		private List<string> m_contents;

		private CopyJob m_job;
	}
}
