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
	public partial class CILinkImporterWrapper : IPlayControl, IDisposable
	{
		public CILinkImporterWrapper()
		{
		}

		public virtual void SetPreviewRect(int left, int top, int right, int bottom)
		{
		}

		/// <summary>
		/// The engine stand-in decodes no video, so it draws no preview into the host window.
		/// </summary>
		public unsafe void InitPlay(HWND__* hWnd, HWND__* hWndParent)
		{
		}

		/// <summary>
		/// The tape is the folder of IMPORTER_TAPE_FOLDER; without it no camcorder is connected.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool InitializeVideoDevice()
		{
			this.m_tape = EngineSettings.TapeFolder;
			this.m_stateToReport = this.m_tape != null;
			return this.m_tape != null;
		}

		public void UninitializeVideoDevice()
		{
			this.StopCapturing();
			this.m_tape = null;
		}

		public void Destroy()
		{
			this.Release();
		}

		private void Release()
		{
			this.DetachNotify();
			this.UninitializeVideoDevice();
		}

		/// <summary>
		/// The first attach after InitializeVideoDevice found the tape reports the camcorder's state,
		/// as a connected camcorder does: a tape is in (291), then VTR (playback) mode (288).
		/// </summary>
		public void AttachNotify(ILinkCallbackRef notify)
		{
			this.m_notify = notify;
			if (this.m_stateToReport)
			{
				this.m_stateToReport = false;
				Thread thread = new Thread(delegate()
				{
					notify.DeviceStateChanged(291);
					notify.DeviceStateChanged(288);
				});
				thread.IsBackground = true;
				thread.Start();
			}
		}

		public void DetachNotify()
		{
			this.m_notify = null;
		}

		/// <summary>
		/// A connected tape plays back (VTR mode); with no tape the mode is unknown.
		/// </summary>
		public camcorderMode GetCamcorderMode()
		{
			return (this.m_tape != null) ? camcorderMode.kVtr : camcorderMode.kUnknown;
		}

		public videoDeviceState GetDeviceState()
		{
			return videoDeviceState.kStop;
		}

		/// <summary>
		/// The camcorder as its tape's first recording shows it: an HD MPEG-2 (HDV) stream is in the
		/// HDV mode of its picture height (1080 lines 1080i, 720 lines 720p); DV and AVCHD are not HDV.
		/// </summary>
		public videoDeviceHdvMode GetHdvMode()
		{
			List<string> files = EngineSettings.FilesOf(this.m_tape);
			int height = (files.Count > 0) ? VideoProbe.Mpeg2Height(files[0]) : 0;
			return (height == 1080) ? videoDeviceHdvMode.kHdv1080i : (height == 720) ? videoDeviceHdvMode.kHdv720p : videoDeviceHdvMode.kNotHdv;
		}

		/// <summary>
		/// An AVCHD (H.264) recording is an AVCHD camcorder (OT_AVCHD); DV and HDV camcorders report none
		/// of the AVCHD/HDD capabilities.
		/// </summary>
		public uint GetVideoDeviceCapabilities()
		{
			List<string> files = EngineSettings.FilesOf(this.m_tape);
			return (files.Count > 0 && VideoProbe.IsAvc(files[0])) ? (uint)SonyCapabilities.OT_AVCHD : 0u;
		}

		public videoSystem GetVideoSystem()
		{
			List<string> files = EngineSettings.FilesOf(this.m_tape);
			return (files.Count > 0) ? EngineResults.VideoSystemOf(files[0]) : videoSystem.VideoSystem_Invalid;
		}

		/// <summary>
		/// One record section per recording (file) on the tape.
		/// </summary>
		public void GetRecordSectionList(ref ArrayList list)
		{
			foreach (string file in EngineSettings.FilesOf(this.m_tape))
			{
				recordSection section = default(recordSection);
				section.fileName = Path.GetFileName(file);
				section.recordingDateTime = File.GetLastWriteTime(file).ToString("yyyy/MM/dd HH:mm:ss");
				list.Add(section);
			}
		}

		/// <summary>
		/// The recorded time in milliseconds, from the DV data rate (3,600,000 bytes a second).
		/// </summary>
		public uint GetTapeRecordTime()
		{
			long bytes = 0;
			foreach (string file in EngineSettings.FilesOf(this.m_tape))
			{
				bytes += new FileInfo(file).Length;
			}
			return (uint)(bytes * 1000 / EngineResults.BytesPerSecond);
		}

		/// <summary>
		/// The stand-in captures the tape's recordings as they are (from its start, one file per recording): it does
		/// not transcode, split, preview or manage power, so these settings change nothing it writes.
		/// </summary>
		public void SetCapturingFileType(VIDEO_CODEC codec, uint bitrate)
		{
		}

		public void SetCapturingFlag([MarshalAs(UnmanagedType.U1)] bool fromHeader, [MarshalAs(UnmanagedType.U1)] bool split)
		{
		}

		public void SetCapturingFolder(string folder)
		{
			this.m_captureFolder = folder;
		}

		public void SetFlags(powerStatus status)
		{
		}

		public void SetNoPreviewWindow()
		{
		}

		public void SetOnTheFly([MarshalAs(UnmanagedType.U1)] bool onTheFly)
		{
		}

		public void SetPreviewVolume(uint volume)
		{
		}

		/// <summary>
		/// Reads the tape's recordings on a worker thread, then reports ScanTapeComplete.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool StartScanningTape()
		{
			if (this.m_tape == null)
			{
				return false;
			}
			this.m_scanning = true;
			Thread thread = new Thread(delegate()
			{
				bool complete = EngineSettings.FilesOf(this.m_tape).Count > 0 && this.m_scanning;
				ILinkCallbackRef notify = this.m_notify;
				if (notify != null)
				{
					notify.ScanTapeComplete(complete);
				}
			});
			thread.IsBackground = true;
			thread.Start();
			return true;
		}

		public void StopScanningTape()
		{
			this.m_scanning = false;
		}

		/// <summary>
		/// Captures every recording of the tape into the capturing folder: AUTOSTATESTART (296) and the
		/// start time, each file as it is created and closed, then CAPTURE_SUCCESSED (260),
		/// ERROR_DISK_FULL (264), ERROR_USER_ABORTED (274) or CAPTURE_FAILED (259).
		/// </summary>
		public void StartAutoCapturing()
		{
			CopyJob job = new CopyJob(EngineSettings.FilesOf(this.m_tape), this.m_captureFolder, false);
			uint fileCount = 0;
			job.FileStarted += delegate(int index, int count, string source, string dest, int percent)
			{
				ILinkCallbackRef notify = this.m_notify;
				if (notify != null)
				{
					if (index == 0)
					{
						notify.DeviceStateChanged(296);
						notify.onNotifyCaptureStartTime();
					}
					notify.onNotifyCreateCaptureFile(dest);
				}
			};
			job.FileCopied += delegate(int index, int count, string source, string dest, int percent)
			{
				ILinkCallbackRef notify = this.m_notify;
				if (notify != null)
				{
					notify.onNotifyFileCount(++fileCount);
					notify.onCloseCaptureFileComplete(EngineResults.CopyInfo(source, dest));
				}
			};
			job.Finished += delegate(CopyResult result)
			{
				ILinkCallbackRef notify = this.m_notify;
				if (notify != null)
				{
					notify.DeviceStateChanged(result == CopyResult.Completed ? 260 : result == CopyResult.DiskFull ? 264 : result == CopyResult.Cancelled ? 274 : 259);
				}
			};
			this.m_job = job;
			job.Start();
		}

		public void StopCapturing()
		{
			if (this.m_job != null)
			{
				this.m_job.Cancel();
				this.m_job.Wait();
			}
		}

		public void Stop()
		{
			this.StopScanningTape();
			this.StopCapturing();
		}

		/// <summary>
		/// Unlike the other wrappers, this one also returns null on OutOfMemoryException. The
		/// caller frees the result.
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
			catch (OutOfMemoryException)
			{
			}
			return result;
		}

		/// <summary>
		/// Release runs only when disposing, never from a finalizer.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool p)
		{
			if (p)
			{
				this.Release();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private ILinkCallbackRef m_notify;

		private string m_tape;

		private string m_captureFolder;

		private CopyJob m_job;

		private volatile bool m_scanning;

		private bool m_stateToReport;
	}
}
