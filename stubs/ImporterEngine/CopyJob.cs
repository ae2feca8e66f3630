// A stand-in for the native import engines' capture/copy worker; not the real thing.
// It copies source files into the target folder on a worker thread and reports progress, then completion.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ImporterEngine
{
	public enum CopyResult
	{
		Completed,
		Cancelled,
		DiskFull,
		ReadFailed,
		WriteFailed
	}

	public class CopyJob
	{
		/// <summary>(index of the file, file count, source file, written file, percent of all bytes)</summary>
		public event Action<int, int, string, string, int> FileStarted;
		public event Action<int, int, string, string, int> Progress;
		public event Action<int, int, string, string, int> FileCopied;
		public event Action<CopyResult> Finished;

		private readonly List<string> m_files;
		private readonly string m_target;
		private readonly bool m_skipExisting;
		private readonly ManualResetEvent m_running = new ManualResetEvent(true);
		private volatile bool m_cancel;
		private Thread m_thread;
		private readonly List<string> m_written = new List<string>();

		/// <summary>Videos go into the target's Video folder and stills into its Photo folder (the disc and card imports' layout).</summary>
		public bool SortByKind;

		public CopyJob(IEnumerable<string> files, string targetFolder, bool skipExisting)
		{
			m_files = new List<string>(files);
			m_target = targetFolder;
			m_skipExisting = skipExisting;
		}

		public List<string> WrittenFiles
		{
			get { lock (m_written) { return new List<string>(m_written); } }
		}

		public bool IsRunning
		{
			get { return m_thread != null && m_thread.IsAlive; }
		}

		public void Start()
		{
			m_thread = new Thread(Run);
			m_thread.IsBackground = true;
			m_thread.Start();
		}

		public void Pause(bool pause)
		{
			if (pause) { m_running.Reset(); } else { m_running.Set(); }
		}

		public void Cancel()
		{
			m_cancel = true;
			m_running.Set();
		}

		public void Wait()
		{
			Thread thread = m_thread;
			if (thread != null && thread != Thread.CurrentThread)
			{
				thread.Join();
			}
		}

		private void Run()
		{
			Finished?.Invoke(CopyFiles());
		}

		private CopyResult CopyFiles()
		{
			long total = 0, done = 0;
			foreach (string file in m_files)
			{
				total += new FileInfo(file).Length;
			}
			byte[] buffer = new byte[64 * 1024];
			for (int i = 0; i < m_files.Count; i++)
			{
				string source = m_files[i];
				string folder = SortByKind ? Path.Combine(m_target, DiscReader.IsStill(source) ? "Photo" : "Video") : m_target;
				string dest = Path.Combine(folder, Path.GetFileName(source));
				if (m_skipExisting && File.Exists(dest))
				{
					continue;
				}
				FileStarted?.Invoke(i, m_files.Count, source, dest, Percent(done, total));
				try
				{
					Directory.CreateDirectory(folder);
					using (FileStream input = File.OpenRead(source))
					using (FileStream output = File.Create(dest))
					{
						lock (m_written) { m_written.Add(dest); }
						int read;
						while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
						{
							m_running.WaitOne();
							if (m_cancel)
							{
								return CopyResult.Cancelled;
							}
							output.Write(buffer, 0, read);
							done += read;
							Progress?.Invoke(i, m_files.Count, source, dest, Percent(done, total));
						}
					}
				}
				catch (IOException e) when (IsDiskFull(e))
				{
					return CopyResult.DiskFull;
				}
				catch (Exception) when (!File.Exists(source))
				{
					return CopyResult.ReadFailed;
				}
				catch (Exception)
				{
					return CopyResult.WriteFailed;
				}
				FileCopied?.Invoke(i, m_files.Count, source, dest, Percent(done, total));
			}
			return m_cancel ? CopyResult.Cancelled : CopyResult.Completed;
		}

		private static int Percent(long done, long total)
		{
			return total == 0 ? 100 : (int)(done * 100 / total);
		}

		private static bool IsDiskFull(IOException e)
		{
			// ERROR_HANDLE_DISK_FULL (39) and ERROR_DISK_FULL (112) in the HRESULT's low word.
			int code = e.HResult & 0xFFFF;
			return code == 39 || code == 112;
		}
	}
}
