using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ExporterWrapper;
using ImporterEngine;

namespace ImporterWrapper
{
	public partial class CAnalogDeviceImporterWrapper : IPlayControl, IDisposable
	{
		public CAnalogDeviceImporterWrapper()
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
		/// The analog device is the folder of IMPORTER_ANALOG_FOLDER; each sub-folder is one input
		/// (named as the device names it, e.g. "VIDEO INPUT", "S VIDEO INPUT").
		/// </summary>
		public unsafe ErrorCode InitializeAnalogDevice(IAnalogCallbackRef callback)
		{
			NativeCallback.Free(this.m_callback);
			this.m_callback = NativeCallback.Create<CIAnalogCallbackImpl>(callback);
			this.m_device = EngineSettings.AnalogFolder;
			return (this.m_device != null) ? ErrorCode.SUCCESS : ErrorCode.ERROR_CWNDDEVICEIMPORT_NO_DEVICE;
		}

		public unsafe void UninitializeAnalogDevice()
		{
			this.StopCapturing();
			NativeCallback.Free(this.m_callback);
			this.m_callback = null;
			this.m_device = null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.UninitializeAnalogDevice();
			}
		}

		public void QueryInputResult(ArrayList inputs)
		{
			string[] folders = this.Inputs();
			for (int i = 0; i < folders.Length; i++)
			{
				videoInput input = default(videoInput);
				input.Name = Path.GetFileName(folders[i]);
				input.iIndex = i;
				inputs.Add(input);
			}
		}

		/// <summary>
		/// Whether a capture of the given minutes can start now: a device, no capture running, and room
		/// in the capture folder for the selected bit rate.
		/// </summary>
		public ErrorCode QueryCanCapturing(uint minutes)
		{
			if (this.m_device == null && EngineSettings.AnalogFolder == null)
			{
				return ErrorCode.ERROR_CWNDDEVICEIMPORT_NO_DEVICE;
			}
			if (this.IsAnalogCapturing())
			{
				return ErrorCode.ERROR_CWNDDEVICEIMPORT_INUSE;
			}
			if (this.m_filePath != null && Directory.Exists(this.m_filePath))
			{
				long needed = (long)minutes * 60L * (long)this.m_bitRate / 8L;
				if (new DriveInfo(Path.GetPathRoot(Path.GetFullPath(this.m_filePath))).AvailableFreeSpace < needed)
				{
					return ErrorCode.RESERVE_TIME_IS_NOT_ENOUGH;
				}
			}
			return ErrorCode.SUCCESS;
		}

		public ErrorCode QueryTunnerIsFree()
		{
			return this.IsAnalogCapturing() ? ErrorCode.ERROR_CWNDDEVICEIMPORT_INUSE : ErrorCode.SUCCESS;
		}

		public void SelectInput(uint index)
		{
			this.m_input = index;
		}

		public void SetCapturingQualityByBitRate(uint bitRate)
		{
			this.m_bitRate = bitRate;
		}

		public void SetFilePath(string path)
		{
			this.m_filePath = path;
		}

		/// <summary>
		/// The stand-in has no power manager.
		/// </summary>
		public void SetFlags(powerStatus status)
		{
		}

		/// <summary>
		/// Captures the selected input (its files) into the file path: the elapsed time of the given
		/// minutes in milliseconds as the data arrives, then CapturingCompleted; a full disk or a failure
		/// is reported as such.
		/// </summary>
		public void StartCapturing(uint minutes)
		{
			string[] inputs = this.Inputs();
			string input = (this.m_input < inputs.Length) ? inputs[this.m_input] : this.m_device;
			CopyJob job = new CopyJob(EngineSettings.FilesOf(input), this.m_filePath, false);
			job.Progress += delegate(int index, int count, string source, string dest, int percent)
			{
				IAnalogCallbackRef callback = this.Callback;
				if (callback != null)
				{
					callback.WritingTickTime((uint)((long)minutes * 60000L * percent / 100L));
				}
			};
			job.Finished += delegate(CopyResult result)
			{
				IAnalogCallbackRef callback = this.Callback;
				if (callback == null)
				{
					return;
				}
				if (result == CopyResult.Completed || result == CopyResult.Cancelled)
				{
					callback.CapturingCompleted();
				}
				else if (result == CopyResult.DiskFull)
				{
					callback.NotifyAnalogCapturingDiskIsFull();
				}
				else
				{
					callback.NotifyCapturingFailed(1);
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

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsAnalogCapturing()
		{
			return this.m_job != null && this.m_job.IsRunning;
		}

		public videoSystem GetTunerVideoSystem(uint index)
		{
			string[] inputs = this.Inputs();
			List<string> files = EngineSettings.FilesOf((index < inputs.Length) ? inputs[index] : this.m_device);
			return (files.Count > 0) ? EngineResults.VideoSystemOf(files[0]) : videoSystem.VideoSystem_Invalid;
		}

		private string[] Inputs()
		{
			string device = this.m_device ?? EngineSettings.AnalogFolder;
			if (device == null)
			{
				return new string[0];
			}
			string[] folders = Directory.GetDirectories(device);
			Array.Sort(folders, StringComparer.OrdinalIgnoreCase);
			return folders;
		}

		private unsafe IAnalogCallbackRef Callback
		{
			get
			{
				return (IAnalogCallbackRef)NativeCallback.Target(this.m_callback);
			}
		}

		/// <summary>
		/// Returns null when marshalling throws ArgumentException. The returned block comes from
		/// the global heap, and the caller owns it and must free it.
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
		/// Suppresses finalization after disposal, so native resources are released only once.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe CIAnalogCallbackImpl* m_callback;

		private string m_device;

		private uint m_input;

		private uint m_bitRate;

		private string m_filePath;

		private CopyJob m_job;
	}
}
