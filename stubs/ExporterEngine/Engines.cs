// Stand-in for the objects inside the native export engine (not the real thing): editor/player,
// material database, authoring server with its drive detector, file exporter, Memory Stick
// exporter and device watch, intermediate-file manager. Each does plain work on the folders
// described in EXPORTERSONYPC.cs and reports progress, then completion, through the callback the
// caller attached, from a worker thread as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using ExporterWrapper;

/// <summary>
/// Runs one job at a time on a background thread; Cancel asks it to stop.
/// </summary>
internal class EngineJob
{
    Thread m_thread;
    volatile bool m_cancel;

    public bool Cancelled { get { return m_cancel; } }

    public void Start(ThreadStart job)
    {
        m_cancel = false;
        m_thread = new Thread(job);
        m_thread.IsBackground = true;
        m_thread.Start();
    }

    public void Cancel()
    {
        m_cancel = true;
    }

    /// <summary>
    /// The milliseconds left of a job started at started that is wholePercent tenths of a percent done,
    /// at the pace so far.
    /// </summary>
    public static uint RemainTime(DateTime started, uint wholePercent)
    {
        return wholePercent == 0 ? 0 : (uint)((DateTime.Now - started).TotalMilliseconds * (1000 - wholePercent) / wholePercent);
    }

    public void Wait()
    {
        Thread thread = m_thread;
        if (thread != null)
        {
            thread.Join();
        }
    }

    /// <summary>
    /// Copies a file (its first limit bytes) in chunks, calling progress(percent) as it goes; false
    /// when cancelled, and then the partly written target is removed.
    /// </summary>
    public bool Copy(string source, string target, Action<uint> progress, bool append = false, long limit = long.MaxValue)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(target));
        using (FileStream input = File.OpenRead(source))
        using (FileStream output = append ? new FileStream(target, FileMode.Append) : File.Create(target))
        {
            byte[] buffer = new byte[1 << 16];
            long length = Math.Max(1, Math.Min(input.Length, limit));
            long done = 0;
            int read;
            while (done < limit && (read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, limit - done))) > 0)
            {
                if (m_cancel)
                {
                    break;
                }
                output.Write(buffer, 0, read);
                done += read;
                progress((uint)(done * 100 / length));
            }
        }
        if (m_cancel)
        {
            File.Delete(target);
            return false;
        }
        progress(100);
        return true;
    }
}

/// <summary>
/// One disc drive: a folder under Drives, its medium described by media.txt.
/// </summary>
internal class StandInDrive
{
    public string Folder;

    public StandInDrive(string folder)
    {
        Folder = folder;
    }

    public sbyte Letter { get { return (sbyte)Char.ToUpper(Path.GetFileName(Folder)[0]); } }
    public string DiscFolder { get { return Path.Combine(Folder, "disc"); } }
    public string MediaFile { get { return Path.Combine(Folder, "media.txt"); } }

    public static List<StandInDrive> List(string root)
    {
        List<StandInDrive> drives = new List<StandInDrive>();
        foreach (string folder in Directory.GetDirectories(root))
        {
            if (Path.GetFileName(folder).Length == 1)
            {
                drives.Add(new StandInDrive(folder));
            }
        }
        drives.Sort((a, b) => a.Letter.CompareTo(b.Letter));
        return drives;
    }

    string[] Media { get { return File.Exists(MediaFile) ? File.ReadAllLines(MediaFile) : new string[0]; } }

    public bool HasMedia { get { return File.Exists(MediaFile); } }

    /// <summary>
    /// Takes the disc out: the drive reads no medium until a media.txt is written again.
    /// </summary>
    public void Eject()
    {
        File.Delete(MediaFile);
    }

    /// <summary>
    /// Empties the disc's content (an erase, or a format before writing).
    /// </summary>
    public void Clear()
    {
        if (Directory.Exists(DiscFolder))
        {
            Directory.Delete(DiscFolder, true);
        }
    }

    public MediaType MediaType
    {
        get
        {
            MediaType type = MediaType.MT_NONE;
            if (Media.Length > 0 && !Enum.TryParse(Media[0].Trim(), out type))
            {
                type = MediaType.MT_UNKNOWN;
            }
            return type;
        }
    }

    public MediaStatus Status
    {
        get
        {
            MediaStatus status = MediaStatus.MS_NOMEDIA;
            if (HasMedia)
            {
                status = MediaStatus.MS_UNKNOWN;
                if (Media.Length > 1)
                {
                    Enum.TryParse(Media[1].Trim(), out status);
                }
            }
            return status;
        }
        set
        {
            string[] media = Media;
            File.WriteAllLines(MediaFile, new string[] { media.Length > 0 ? media[0] : MediaType.MT_UNKNOWN.ToString(), value.ToString(), Capacity.ToString() });
        }
    }

    public ulong Capacity
    {
        get
        {
            ulong capacity = 0;
            string[] media = Media;
            if (media.Length > 2)
            {
                UInt64.TryParse(media[2].Trim(), out capacity);
            }
            return capacity;
        }
    }

    public ulong UsedSpace
    {
        get
        {
            ulong used = 0;
            if (Directory.Exists(DiscFolder))
            {
                foreach (string file in Directory.GetFiles(DiscFolder, "*", SearchOption.AllDirectories))
                {
                    used += (ulong)new FileInfo(file).Length;
                }
            }
            return used;
        }
    }
}

/// <summary>
/// The editor/player behind CEditorWrapper: a timeline of (file, first frame, last frame) entries
/// and a play position; playing steps the position by the frame rate and reports it to the preview
/// window with the player's notify messages.
/// </summary>
internal class FileEditorEngine
{
    public const uint M_DRP_PREVIEW_NOTIFY_INITIALIZED = 0x0464;
    public const uint M_DRP_PREVIEW_NOTIFY_STARTED = 0x0465;
    public const uint M_DRP_PREVIEW_NOTIFY_PROGRESS = 0x0466;
    public const uint M_DRP_PREVIEW_NOTIFY_END = 0x0467;
    public const uint M_DRP_PREVIEW_NOTIFY_SEEK = 0x0468;

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

    string m_file;
    Dictionary<string, string> m_info = new Dictionary<string, string>();
    List<uint[]> m_timeline;
    IntPtr m_hWnd;
    uint m_position;
    Timer m_timer;
    int m_direction;

    public bool OpenFile(string fileName)
    {
        if (!File.Exists(fileName))
        {
            return false;
        }
        m_file = fileName;
        m_info = EXPORTERSONYPC.ReadVideoInfo(fileName);
        if (new MaterialAccessorEngine().IsSupportedImage(fileName))
        {
            // A still picture: its size is read for real (the device content page sizes its
            // thumbnail from it).
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(fileName))
            {
                m_info["width"] = image.Width.ToString();
                m_info["height"] = image.Height.ToString();
            }
        }
        m_position = 0;
        return true;
    }

    public void CloseFile()
    {
        StopPlay();
        m_file = null;
        m_info.Clear();
    }

    public uint Info(string key)
    {
        return EXPORTERSONYPC.InfoValue(m_info, key);
    }

    public void CreateTimeline()
    {
        m_timeline = new List<uint[]>();
    }

    public void DeleteTimeline()
    {
        m_timeline = null;
    }

    public void AddSource(uint from, uint to)
    {
        if (m_timeline != null)
        {
            m_timeline.Add(new uint[] { from, to });
        }
    }

    public uint TotalFrame
    {
        get
        {
            if (m_timeline == null || m_timeline.Count == 0)
            {
                return Info("frames");
            }
            uint total = 0;
            foreach (uint[] cut in m_timeline)
            {
                total += cut[1] - cut[0] + 1;
            }
            return total;
        }
    }

    public void InitPlay(IntPtr hWnd)
    {
        m_hWnd = hWnd;
        Notify(M_DRP_PREVIEW_NOTIFY_INITIALIZED, 0);
    }

    public void SetPosition(uint frame)
    {
        m_position = Math.Min(frame, TotalFrame);
        Notify(M_DRP_PREVIEW_NOTIFY_SEEK, m_position);
    }

    public uint Position { get { return m_position; } }

    /// <summary>
    /// Starts stepping: direction 1 plays, 0 pauses; forward/reverse step one frame.
    /// </summary>
    public void Play()
    {
        m_direction = 1;
        // STARTED carries the frame count, PROGRESS and SEEK the current frame.
        Notify(M_DRP_PREVIEW_NOTIFY_STARTED, TotalFrame);
        uint rate = Math.Max(1, Info("rate") / Math.Max(1, Info("scale")));
        if (m_timer == null)
        {
            m_timer = new Timer(Tick, null, 0, (int)(1000 / rate));
        }
    }

    public void Pause()
    {
        m_direction = 0;
    }

    public void StopPlay()
    {
        m_direction = 0;
        if (m_timer != null)
        {
            m_timer.Dispose();
            m_timer = null;
        }
    }

    public void Step(int frames)
    {
        long position = (long)m_position + frames;
        SetPosition((uint)Math.Max(0, position));
    }

    void Tick(object state)
    {
        if (m_direction == 0)
        {
            return;
        }
        if (m_position + 1 >= TotalFrame)
        {
            StopPlay();
            Notify(M_DRP_PREVIEW_NOTIFY_END, m_position);
            return;
        }
        m_position++;
        Notify(M_DRP_PREVIEW_NOTIFY_PROGRESS, m_position);
    }

    void Notify(uint msg, uint frame)
    {
        if (m_hWnd != IntPtr.Zero)
        {
            PostMessage(m_hWnd, msg, (IntPtr)frame, IntPtr.Zero);
        }
    }

    /// <summary>
    /// The stand-in decodes no video: a frame comes back black (all pixels 0).
    /// </summary>
    public void GetPicture(uint width, uint height, uint[] pixels)
    {
        Array.Clear(pixels, 0, (int)Math.Min((long)pixels.Length, (long)width * height));
    }

    public bool SavePicture(string path)
    {
        uint width = Math.Max(1, Info("width"));
        uint height = Math.Max(1, Info("height"));
        // Saved in the format the file name's extension names (PNG when no encoder names it).
        string pattern = "*" + Path.GetExtension(path).ToUpperInvariant();
        System.Drawing.Imaging.ImageCodecInfo codec = Array.Find(System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders(), c => Array.IndexOf(c.FilenameExtension.Split(';'), pattern) >= 0);
        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)width, (int)height))
        {
            bitmap.Save(path, codec == null ? System.Drawing.Imaging.ImageFormat.Png : new System.Drawing.Imaging.ImageFormat(codec.FormatID));
        }
        return true;
    }
}

/// <summary>
/// The material database behind CMaterialAccessorWrapper: file checks and properties.
/// </summary>
internal class MaterialAccessorEngine
{
    static readonly string[] VideoExtensions = { ".mpg", ".mpeg", ".m2p", ".m2ts", ".mts", ".m2t", ".ts", ".avi", ".dv", ".mp4", ".mov", ".wmv", ".mod", ".vob", ".dvr-ms", ".mmv" };
    static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".bmp", ".png", ".gif", ".tif", ".tiff" };

    public static bool IsVideo(string fileName)
    {
        return Array.IndexOf(VideoExtensions, Path.GetExtension(fileName).ToLowerInvariant()) >= 0;
    }

    public bool IsSupportedImage(string fileName)
    {
        return Array.IndexOf(ImageExtensions, Path.GetExtension(fileName ?? "").ToLowerInvariant()) >= 0;
    }

    public materialAddFileError GetVideoInfo(ref MaterialVideoInfo info)
    {
        if (!File.Exists(info.fileName))
        {
            return materialAddFileError.MA_ERROR_FILE_NOT_FOUND;
        }
        if (!IsVideo(info.fileName))
        {
            return materialAddFileError.MA_ERROR_FILE_NOT_SUPPORTED;
        }
        Dictionary<string, string> values = EXPORTERSONYPC.ReadVideoInfo(info.fileName);
        FileInfo file = new FileInfo(info.fileName);
        info.createDate = file.CreationTime.ToString();
        info.changeDate = file.LastWriteTime.ToString();
        info.widthSize = EXPORTERSONYPC.InfoValue(values, "width");
        info.heightSize = EXPORTERSONYPC.InfoValue(values, "height");
        info.frameNum = EXPORTERSONYPC.InfoValue(values, "frames");
        info.framerate = EXPORTERSONYPC.InfoValue(values, "rate");
        info.framerateBase = EXPORTERSONYPC.InfoValue(values, "scale");
        info.frameRate = info.framerateBase == 0 ? 0 : (float)info.framerate / info.framerateBase;
        info.duration = EXPORTERSONYPC.InfoValue(values, "duration");
        if (info.duration == 0 && Path.GetExtension(info.fileName).ToLowerInvariant() == ".dv")
        {
            // DV has a fixed data rate (3,600,000 bytes a second), so its length gives its duration.
            info.duration = (uint)(file.Length * 1000 / 3600000);
        }
        info.aspectNum = EXPORTERSONYPC.InfoValue(values, "aspectNum");
        info.aspectDen = EXPORTERSONYPC.InfoValue(values, "aspectDen");
        info.bDvrms = Path.GetExtension(info.fileName).ToLowerInvariant() == ".dvr-ms";
        info.mediaType = info.bDvrms ? ExDrpMediaTypeRef.DrpMediaTypeDvrms : ExDrpMediaTypeRef.DrpMediaTypeMpeg2SD;
        info.bDecodeSuccess = values.Count > 0;
        // The thumbnail: a black 192x108 Bgr24 picture (no video is decoded).
        info.thumbnailsPtr = new byte[192 * 3 * 108];
        return materialAddFileError.MA_ERROR_NONE;
    }

    public materialAddFileError GetImageInfo(string fileName, ref MaterialImageInfo info)
    {
        if (!File.Exists(fileName))
        {
            return materialAddFileError.MA_ERROR_FILE_NOT_FOUND;
        }
        if (!IsSupportedImage(fileName))
        {
            return materialAddFileError.MA_ERROR_IMAGE_NOT_SUPPORTED;
        }
        FileInfo file = new FileInfo(fileName);
        info.fileName = fileName;
        info.createDate = file.CreationTime.ToString();
        info.changeDate = file.LastWriteTime.ToString();
        try
        {
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(fileName))
            {
                info.width = (uint)image.Width;
                info.height = (uint)image.Height;
            }
        }
        catch (Exception)
        {
            return materialAddFileError.MA_ERROR_FILE_ACCESS_DENIED;
        }
        return materialAddFileError.MA_ERROR_NONE;
    }
}

/// <summary>
/// The authoring server and drive detector behind CIDiscExporterWrapper. Converting copies the
/// source videos into the work folder; recording copies them onto the selected drive's disc folder
/// (a DVD-VR recording into its DVD_RTAV folder, a BDAV one into BDAV\STREAM, each as the next
/// numbered file, so a written disc shows the format's folder and can be added to).
/// </summary>
internal class DiscExporterEngine
{
    public IAuthoringServerCallbackRef AuthoringCallback;
    public IDiscExportConvertCallbackRef ConvertCallback;
    public List<IDeviceChangeNotifyRef> DeviceCallbacks = new List<IDeviceChangeNotifyRef>();
    public bool Initialized;
    public ArrayList VideoData = new ArrayList();
    public ArrayList StillData = new ArrayList();
    public string WorkFolder;
    public DvdType DvdType = DvdType.DvdTypeUnknown;
    public VideoSystem VideoSystem = VideoSystem.Invalid;
    public discExportType ExportType = discExportType.DVD;
    public bool AdjustBitrate;
    public bool Format;
    int m_drive = -1;
    EngineJob m_job = new EngineJob();
    FileSystemWatcher m_watcher;

    public List<StandInDrive> Drives
    {
        get { return StandInDrive.List(EXPORTERSONYPC.Folder("Drives")); }
    }

    public StandInDrive CurrentDrive
    {
        get
        {
            List<StandInDrive> drives = Drives;
            return m_drive >= 0 && m_drive < drives.Count ? drives[m_drive] : null;
        }
    }

    public uint CurrentIndex { get { return (uint)m_drive; } }

    public AuthoringServerResult Initialize()
    {
        Initialized = true;
        if (WorkFolder == null)
        {
            WorkFolder = EXPORTERSONYPC.Folder("Work");
        }
        return AuthoringServerResult.ResultSucess;
    }

    public AuthoringServerResult SelectDrive(int index)
    {
        if (!Initialized)
        {
            return AuthoringServerResult.ResultErrorNotInitialized;
        }
        if (index < 0 || index >= Drives.Count)
        {
            return AuthoringServerResult.ResultErrorDriveNotFound;
        }
        m_drive = index;
        return AuthoringServerResult.ResultSucess;
    }

    public AuthoringServerResult SelectDriveByLetter(sbyte letter)
    {
        return SelectDrive(Drives.FindIndex(d => d.Letter == Char.ToUpper((char)letter)));
    }

    public AuthoringServerResult MediaCheck()
    {
        if (!Initialized)
        {
            return AuthoringServerResult.ResultErrorNotInitialized;
        }
        if (CurrentDrive == null)
        {
            return AuthoringServerResult.ResultErrorNoDvdDrive;
        }
        return CurrentDrive.HasMedia ? AuthoringServerResult.ResultSucess : AuthoringServerResult.ResultErrorNoMedia;
    }

    /// <summary>
    /// Total bytes of the source videos and stills: the stand-in's image size.
    /// </summary>
    public ulong SourceSize
    {
        get
        {
            ulong size = 0;
            foreach (string file in SourceFiles)
            {
                if (File.Exists(file))
                {
                    size += (ulong)new FileInfo(file).Length;
                }
            }
            return size;
        }
    }

    public List<string> SourceFiles
    {
        get
        {
            List<string> files = new List<string>();
            foreach (object item in VideoData)
            {
                files.Add(item is videoData ? ((videoData)item).fileName : item as string);
            }
            foreach (object item in StillData)
            {
                files.Add(item is stillData ? ((stillData)item).source : item as string);
            }
            return files;
        }
    }

    /// <summary>
    /// Converts (copies) the sources into the work folder, reporting the whole job's percent and
    /// the milliseconds left (the rest copied at 10 MB/s, as the time estimates take it).
    /// </summary>
    public void Convert()
    {
        m_job.Start(delegate
        {
            List<string> files = SourceFiles;
            ulong total = SourceSize, before = 0;
            Converted(c => c.FileConvertNotifyProcess(0, CopyTime(total), 0, (uint)files.Count, false, false));
            for (int i = 0; i < files.Count; i++)
            {
                if (!File.Exists(files[i]))
                {
                    Converted(c => c.FileConvertFailed(fileConvertErrorCode.FCEC_NOT_FIND_SOURCE_FILES));
                    return;
                }
                uint index = (uint)i;
                ulong length = (ulong)new FileInfo(files[i]).Length, done = before;
                if (!m_job.Copy(files[i], Path.Combine(WorkFolder ?? EXPORTERSONYPC.Folder("Work"), Path.GetFileName(files[i])),
                    p => Converted(c => c.FileConvertNotifyProcess((uint)((index * 100 + p) / files.Count),
                        CopyTime(total - done - length * p / 100), index, (uint)files.Count, false, false))))
                {
                    return;
                }
                before += length;
            }
            Converted(c => c.FileConvertCompleted());
        });
    }

    static uint CopyTime(ulong bytes)
    {
        return (uint)((bytes * 1000 + 10 * 1024 * 1024 - 1) / (10 * 1024 * 1024));
    }

    /// <summary>
    /// Writes the converted files (or the sources) onto the current drive's disc folder. More than
    /// the disc's free space fails with nothing written, unless the disc info asked for the bitrate
    /// to be adjusted: then, as a lower bitrate keeps fewer bytes, each file is written cut to its
    /// share of the free space (the stand-in does not transcode). A "Format" disc info counts the
    /// whole disc as free and empties it before writing.
    /// </summary>
    public discExporterErrorCode Record()
    {
        StandInDrive drive = CurrentDrive;
        if (drive == null || !drive.HasMedia)
        {
            return discExporterErrorCode.UNKNOWN;
        }
        m_job.Start(delegate
        {
            List<string> files = new List<string>();
            ulong size = 0, free = drive.Capacity - Math.Min(drive.Capacity, Format ? 0 : drive.UsedSpace);
            AuthoringProgressInfo info = new AuthoringProgressInfo();
            info.curAuthoringPhase = AuthoringPhase.WritingDiscPhase;
            foreach (string file in SourceFiles)
            {
                string converted = Path.Combine(WorkFolder, Path.GetFileName(file));
                string source = File.Exists(converted) ? converted : file;
                if (!File.Exists(source))
                {
                    Authored(c => c.AuthoringFailed(AuthoringServerResult.ResultErrorFailedConverting));
                    return;
                }
                files.Add(source);
                size += (ulong)new FileInfo(source).Length;
            }
            if (size > free && !AdjustBitrate)
            {
                Authored(c => c.AuthoringFailed(AuthoringServerResult.ResultErrorCapacityOverUpperLimit));
                return;
            }
            if (Format)
            {
                drive.Clear();
            }
            string folder = Path.Combine(drive.DiscFolder, ExportType == discExportType.DVD_RW ? "DVD_RTAV" :
                ExportType == discExportType.BDAV ? Path.Combine("BDAV", "STREAM") : "");
            for (int i = 0; i < files.Count; i++)
            {
                string source = files[i];
                int index = i;
                string name = folder == drive.DiscFolder ? Path.GetFileName(source) :
                    String.Format("{0:D5}{1}", (Directory.Exists(folder) ? Directory.GetFiles(folder).Length : 0) + 1, Path.GetExtension(source));
                long length = new FileInfo(source).Length;
                if (!m_job.Copy(source, Path.Combine(folder, name),
                    p => Authored(c => c.WritingProgress((uint)((index * 100 + p) / files.Count), 0, info)), false,
                    size > free ? (long)((double)length * free / size) : length))
                {
                    Authored(c => c.AuthoringAborted());   // a cancelled or failed write is aborted, as the callers wait for
                    return;
                }
            }
            drive.Status = MediaStatus.MS_COMPLETE;
            Authored(c => c.AuthoringCompleted());
        });
        return discExporterErrorCode.DER_NO_ERR;
    }

    // A wrapper made without callbacks (no-argument constructor) gets no notifications.
    void Converted(Action<IDiscExportConvertCallbackRef> notify)
    {
        if (ConvertCallback != null)
        {
            notify(ConvertCallback);
        }
    }

    void Authored(Action<IAuthoringServerCallbackRef> notify)
    {
        if (AuthoringCallback != null)
        {
            notify(AuthoringCallback);
        }
    }

    public void Cancel()
    {
        m_job.Cancel();
    }

    /// <summary>
    /// Ejects the current drive's disc; the drive watcher, when running, reports it as it does any
    /// eject, else the listeners are told here.
    /// </summary>
    public void Eject()
    {
        CurrentDrive.Eject();
        if (m_watcher == null)
        {
            NotifyDevices(CurrentDrive.MediaFile, false);
        }
    }

    public void Wait()
    {
        m_job.Wait();
    }

    /// <summary>
    /// Writes a ClickToDVD project into the folder: the videos and stills (the converted copies
    /// where there are any) go to "<title>.files", and "<title>.ctd" lists them with the title,
    /// video system and list names. A taken name becomes "<title>(n)", as the exporter expects.
    /// </summary>
    public discExporterErrorCode WriteProject(string folder, dvdInformation info)
    {
        if (String.IsNullOrEmpty(folder) || !Directory.Exists(folder) || String.IsNullOrEmpty(info.contentTitle))
        {
            return discExporterErrorCode.UNKNOWN;
        }
        string name = info.contentTitle;
        for (int n = 1; File.Exists(Path.Combine(folder, name + ".ctd")); n++)
        {
            name = info.contentTitle + "(" + n + ")";
        }
        string files = Path.Combine(folder, name + ".files");
        Directory.CreateDirectory(files);
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        using (XmlWriter writer = XmlWriter.Create(Path.Combine(folder, name + ".ctd"), settings))
        {
            writer.WriteStartElement("project");
            writer.WriteAttributeString("title", info.contentTitle);
            writer.WriteAttributeString("system", info.systemInformation ?? "");
            writer.WriteAttributeString("topMenu", info.topMenuStart ?? "");
            WriteProjectList(writer, "cutList", info.cutListName, VideoData, files);
            WriteProjectList(writer, "stillList", info.stillListName, StillData, files);
            writer.WriteEndElement();
        }
        return discExporterErrorCode.DER_NO_ERR;
    }

    void WriteProjectList(XmlWriter writer, string element, string listName, ArrayList items, string files)
    {
        writer.WriteStartElement(element);
        writer.WriteAttributeString("name", listName ?? "");
        foreach (object item in items)
        {
            string source = item is videoData ? ((videoData)item).fileName : item is stillData ? ((stillData)item).source : item as string;
            string converted = Path.Combine(WorkFolder ?? EXPORTERSONYPC.Folder("Work"), Path.GetFileName(source));
            string copy = Path.Combine(files, Path.GetFileName(source));
            File.Copy(File.Exists(converted) ? converted : source, copy, true);
            writer.WriteElementString("file", copy);
        }
        writer.WriteEndElement();
    }

    public AuthoringServerResult Erase()
    {
        AuthoringServerResult result = MediaCheck();
        if (result == AuthoringServerResult.ResultSucess)
        {
            CurrentDrive.Clear();
            CurrentDrive.Status = MediaStatus.MS_BLANK;
        }
        return result;
    }

    /// <summary>
    /// Watches the drive folders: a media.txt appearing or going is a disc insert or eject.
    /// </summary>
    public void StartWatcher()
    {
        if (m_watcher != null)
        {
            return;
        }
        m_watcher = new FileSystemWatcher(EXPORTERSONYPC.Folder("Drives"), "media.txt");
        m_watcher.IncludeSubdirectories = true;
        m_watcher.Created += (s, e) => NotifyDevices(e.FullPath, true);
        m_watcher.Deleted += (s, e) => NotifyDevices(e.FullPath, false);
        m_watcher.EnableRaisingEvents = true;
    }

    public void StopWatcher()
    {
        if (m_watcher != null)
        {
            m_watcher.Dispose();
            m_watcher = null;
        }
    }

    void NotifyDevices(string mediaFile, bool inserted)
    {
        sbyte letter = new StandInDrive(Path.GetDirectoryName(mediaFile)).Letter;
        foreach (IDeviceChangeNotifyRef notify in DeviceCallbacks.ToArray())
        {
            if (inserted)
            {
                notify.DiskInsert(letter);
            }
            else
            {
                notify.DiskEject(letter);
            }
        }
    }

    public static discThemeType UsableThemes
    {
        get
        {
            string themes = EXPORTERSONYPC.Folder("Themes");
            discThemeType type = discThemeType.kType_None;
            if (Directory.Exists(Path.Combine(themes, "DVD"))) type |= discThemeType.kType_Video;
            if (Directory.Exists(Path.Combine(themes, "BD"))) type |= discThemeType.kType_BDHDMV;
            if (Directory.Exists(Path.Combine(themes, "BDJ"))) type |= discThemeType.kType_BDJ;
            return type;
        }
    }
}

/// <summary>
/// The file exporter behind CFileExporterWrapper: writes the input files into the folder, format and
/// names the exporter's pages stored in the registry (ExportSettings), reporting START (the writing
/// step, SECTION_END) with progress in tenths of a percent, then COMPLETE or ERROR per file. The
/// format's quality values go into "<file>.info" beside each file written, with the source's own.
/// </summary>
internal class FileExporterEngine
{
    public FileExporterCallbackRef Callback;
    EngineJob m_job = new EngineJob();

    public const uint ERROR_FILE_NOTEXIST = 2, ERROR_CREATEFILE = 4;

    public static string OutputFolder { get { return ExportSettings.OutputFolder(ExportSettings.FileType); } }

    /// <summary>
    /// The DV project file the last export wrote (null when it wrote none).
    /// </summary>
    public string ProjectFile;

    /// <summary>
    /// From the inputs' "<file>.info": an HD picture (720 lines or more) asks for the HD confirmation
    /// (FileExporterInitInvalidAudio, as the pages read it), more than two audio channels for the
    /// downmix notice.
    /// </summary>
    public fileExporterInitErrorCode Initialize(ArrayList inputs)
    {
        fileExporterInitErrorCode code = fileExporterInitErrorCode.FileExporterInitOK;
        foreach (ONI_INPUT_WRAPPER input in inputs)
        {
            Dictionary<string, string> info = EXPORTERSONYPC.ReadVideoInfo(input.fileName);
            if (EXPORTERSONYPC.InfoValue(info, "height") >= 720)
            {
                return fileExporterInitErrorCode.FileExporterInitInvalidAudio;
            }
            if (EXPORTERSONYPC.InfoValue(info, "channels") > 2)
            {
                code = fileExporterInitErrorCode.FileExporterInitDolbyDownmix;
            }
        }
        return code;
    }

    public void Execute(ArrayList inputs)
    {
        int fileType = ExportSettings.FileType;
        string folder = ExportSettings.OutputFolder(fileType);
        string extension = ExportSettings.Extension(fileType);
        List<string> sources = new List<string>();
        foreach (ONI_INPUT_WRAPPER input in inputs)
        {
            sources.Add(input.fileName);
        }
        List<string> names = ExportSettings.Names(sources);
        string project = null;
        if (fileType == 7)
        {
            // The DV project: "<name>.clf" listing its clips, the clips in "<name>.files"; when the
            // name is taken, the first free "<name>(n)", as the page looks for it.
            project = ExportSettings.Read("File", "DVPProjectFileOutputFile");
            if (String.IsNullOrEmpty(project))
            {
                project = DateTime.Today.ToString("yyyy-MM-dd");
            }
            string name = project;
            for (int n = 1; File.Exists(Path.Combine(folder, project + ".clf")); n++)
            {
                project = name + "(" + n + ")";
            }
        }
        DateTime started = DateTime.Now;
        m_job.Start(delegate
        {
            List<string> written = new List<string>();
            for (int i = 0; i < sources.Count; i++)
            {
                string source = sources[i];
                bool assembled = names.Count < sources.Count;
                string name = names[assembled ? 0 : i] + extension;
                if (project != null)
                {
                    name = Path.Combine(project + ".files", name);
                }
                string target = Path.Combine(folder, name);
                fileOutputProgressState state = new fileOutputProgressState();
                state.filename = name;
                state.state = fileExporterStatusCode.START;
                state.flag = sectionFlag.SECTION_END;
                state.totalProgress = (uint)(i * 1000 / sources.Count);
                Notify(state);
                int index = i;
                bool found = File.Exists(source);
                bool done = false;
                try
                {
                    done = found && m_job.Copy(source, target, p =>
                    {
                        state.currentItemProgress = p * 10;
                        state.totalProgress = (uint)((index * 100 + p) * 10 / sources.Count);
                        double seconds = (DateTime.Now - started).TotalSeconds;
                        state.remainTime = state.totalProgress == 0 ? 0 : (uint)(seconds * (1000 - state.totalProgress) / state.totalProgress);
                        Notify(state);
                    }, assembled && i > 0);
                }
                catch (IOException)
                {
                }
                if (m_job.Cancelled)
                {
                    return;
                }
                if (!done)
                {
                    state.state = fileExporterStatusCode.ERROR;
                    state.errorCode = found ? ERROR_CREATEFILE : ERROR_FILE_NOTEXIST;
                    Notify(state);
                    return;
                }
                List<string> info = new List<string>(ExportSettings.QualityLines(fileType));
                if (File.Exists(source + ".info"))
                {
                    info.InsertRange(0, File.ReadAllLines(source + ".info"));
                }
                File.WriteAllLines(target + ".info", info.ToArray());
                if (!written.Contains(target))
                {
                    written.Add(target);
                }
                if (assembled && i < sources.Count - 1)
                {
                    continue;
                }
                state.state = fileExporterStatusCode.COMPLETE;
                state.remainTime = 0;
                Notify(state);
            }
            if (project != null)
            {
                ProjectFile = Path.Combine(folder, project + ".clf");
                File.WriteAllLines(ProjectFile, written.ToArray());
            }
        });
    }

    /// <summary>
    /// Starts the DV editing program (<root>\Programs\DVgatePlus\DVProject.exe, stubs/DVProject) on the project file.
    /// </summary>
    public bool StartDVProjectProgram()
    {
        string program = Path.Combine(Path.Combine(Path.Combine(EXPORTERSONYPC.Root, "Programs"), "DVgatePlus"), "DVProject.exe");
        if (ProjectFile == null || !File.Exists(program))
        {
            return false;
        }
        System.Diagnostics.Process.Start(program, "\"" + ProjectFile + "\"");
        return true;
    }

    void Notify(fileOutputProgressState state)
    {
        FileExporterCallbackRef callback = Callback;
        if (callback != null)
        {
            callback.OnNotifyStatus(state);
        }
    }

    public void Stop()
    {
        m_job.Cancel();
    }

    public void Wait()
    {
        m_job.Wait();
    }
}

/// <summary>
/// The Memory Stick exporter behind CMSExporterWrapper, in two steps as the device export dialog
/// expects: converting (each video copied to Work\MemoryStick as its device file; status 1 with
/// progress, 0 per file, 2 on a failed file, 4 when all are converted), then transferring onto the
/// device the page chose (its module's Drive value in the registry; ExportSettings.DeviceRoot) in the
/// layout the content page reads: videos MP_ROOT\100MNV01\M4V_nnnn.mp4, images DCIM\100MSDCF\DSC_nnnn
/// (PICTURE\ on a Mylo); status 11 with progress, 7 per file, 8 when all are written; 3 once stopped. Percents in
/// tenths; the whole percent runs over both steps, the remaining time (milliseconds) is estimated
/// from it. The source's own "<file>.info" lines, then the module's VideoType, VideoAspect and
/// CombineSegments go into "<video>.info" beside each video, PhotoType beside each image.
/// </summary>
internal class MSExporterEngine
{
    public const uint STATUS_FINISHED = 0, STATUS_CONVERTING = 1, STATUS_FAILED = 2, STATUS_CANCEL = 3, STATUS_FINISHED_ALL = 4, STATUS_TRANSFER_FINISHED = 7, STATUS_TRANSFER_FINISHED_ALL = 8, STATUS_TRANSFERING = 11;
    public const uint ERROR_NO_FILE = 0x10000010;
    public CExporterCallback Callback;
    public ArrayList Sources = new ArrayList();
    public ArrayList ErrorFiles = new ArrayList();
    public uint DeviceType;
    EngineJob m_job = new EngineJob();
    DateTime m_started;

    public void Start()
    {
        m_started = DateTime.Now;
        string root = ExportSettings.DeviceRoot(DeviceType);
        string module = ExportSettings.DeviceModule(DeviceType);
        string work = EXPORTERSONYPC.Folder(Path.Combine("Work", "MemoryStick"));
        m_job.Start(delegate
        {
            ErrorFiles.Clear();
            // Step 1: the videos become device files.
            List<string[]> transfers = new List<string[]>();
            for (int i = 0; i < Sources.Count; i++)
            {
                if (!(Sources[i] is ONI_INPUT_WRAPPER))
                {
                    transfers.Add(new string[] { (string)Sources[i], (string)Sources[i] });
                    continue;
                }
                string source = ((ONI_INPUT_WRAPPER)Sources[i]).fileName;
                string converted = Path.Combine(work, i + ".mp4");
                msNotifyArg arg = new msNotifyArg();
                arg.fileConverting = source;
                bool done = Copy(source, converted, arg, STATUS_CONVERTING, 0, i, Sources.Count);
                if (m_job.Cancelled)
                {
                    Cancelled();
                    return;
                }
                if (!done)
                {
                    ErrorFiles.Add(source);
                    arg.ulStatus = STATUS_FAILED;
                    arg.ulErrorCode = ERROR_NO_FILE;
                    Callback.OnNotifyStatus(arg);
                    continue;
                }
                arg.ulStatus = STATUS_FINISHED;
                arg.ulSinglePercent = 1000;
                arg.ulWholePercent = (uint)((i + 1) * 500 / Sources.Count);
                Callback.OnNotifyStatus(arg);
                transfers.Add(new string[] { source, converted });
            }
            msNotifyArg converting = new msNotifyArg();
            converting.ulStatus = STATUS_FINISHED_ALL;
            converting.ulWholePercent = 500;
            Callback.OnNotifyStatus(converting);

            // Step 2: the files go onto the device.
            for (int i = 0; i < transfers.Count; i++)
            {
                string source = transfers[i][0];
                string file = transfers[i][1];
                bool video = file != source;
                string target = video
                    ? ExportSettings.NextFree(Path.Combine(Path.Combine(root, "MP_ROOT"), "100MNV01"), "M4V_", ".mp4")
                    : ExportSettings.NextFree(Path.Combine(Path.Combine(root, DeviceType == 2 ? "PICTURE" : "DCIM"), "100MSDCF"), "DSC_", Path.GetExtension(source));
                msNotifyArg arg = new msNotifyArg();
                arg.fileConverting = source;
                bool done = Copy(file, target, arg, STATUS_TRANSFERING, 500, i, transfers.Count);
                if (video)
                {
                    File.Delete(file);
                }
                if (m_job.Cancelled)
                {
                    Cancelled();
                    return;
                }
                if (!done)
                {
                    ErrorFiles.Add(source);
                    arg.ulStatus = STATUS_FAILED;
                    Callback.OnNotifyStatus(arg);
                    continue;
                }
                List<string> info = new List<string>(video
                    ? new string[]
                    {
                        "videoType=" + ExportSettings.Read(module, "VideoType"),
                        "videoAspect=" + ExportSettings.Read(module, "VideoAspect"),
                        "combineSegments=" + ExportSettings.Read(module, "CombineSegments"),
                    }
                    : new string[] { "photoType=" + ExportSettings.Read(module, "PhotoType") });
                if (File.Exists(source + ".info"))
                {
                    info.InsertRange(0, File.ReadAllLines(source + ".info"));
                }
                File.WriteAllLines(target + ".info", info.ToArray());
                arg.ulStatus = STATUS_TRANSFER_FINISHED;
                arg.ulSinglePercent = 1000;
                arg.ulWholePercent = (uint)(500 + (i + 1) * 500 / transfers.Count);
                Callback.OnNotifyStatus(arg);
            }
            msNotifyArg all = new msNotifyArg();
            all.ulStatus = STATUS_TRANSFER_FINISHED_ALL;
            all.ulWholePercent = 1000;
            Callback.OnNotifyStatus(all);
        });
    }

    /// <summary>
    /// Copies one file of a step, reporting the status with the file's percent and the whole
    /// percent (the step's half, from start); false when it fails or is stopped.
    /// </summary>
    bool Copy(string from, string to, msNotifyArg arg, uint status, uint start, int index, int count)
    {
        arg.ulStatus = status;
        try
        {
            return File.Exists(from) && m_job.Copy(from, to, p =>
            {
                arg.ulSinglePercent = p * 10;
                arg.ulWholePercent = (uint)(start + (index * 100 + p) * 5 / count);
                arg.ulRemainTime = EngineJob.RemainTime(m_started, arg.ulWholePercent);
                Callback.OnNotifyStatus(arg);
            });
        }
        catch (IOException)
        {
            return false;
        }
    }

    /// <summary>
    /// A stopped output ends with status 3, on which the dialog closes.
    /// </summary>
    void Cancelled()
    {
        msNotifyArg arg = new msNotifyArg();
        arg.ulStatus = STATUS_CANCEL;
        Callback.OnNotifyStatus(arg);
    }

    public void Stop()
    {
        m_job.Cancel();
    }
}

/// <summary>
/// The intermediate-file manager behind CMidFileMgrWrapper: converting a file copies it into the
/// intermediate-file folder and records the pair in midfiles.txt there (source|intermediate per line).
/// The folder and its size limit are the ones the exporter's intermediate-file settings store
/// (Exporter\Common ConvertedFileFolder, ConvertedFileFolderLimitEnabled, ConvertedFileFolderLimitGBytes).
/// The source's "<file>.info" goes beside the intermediate file. Percents in tenths; remaining time
/// in milliseconds. A file that cannot be read or written fails (status 2).
/// </summary>
internal class MidFileMgrEngine
{
    public const uint STATUS_FINISHED = 0, STATUS_CONVERTING = 1, STATUS_FAILED = 2, STATUS_CANCEL = 3, STATUS_FINISHED_ALL = 4;
    public ArrayList Sources = new ArrayList();
    EngineJob m_job = new EngineJob();

    /// <summary>
    /// Common\ConvertedFileFolder; the engine's Work\MidFiles when none is set.
    /// </summary>
    public static string Folder
    {
        get
        {
            string folder = ExportSettings.Read("Common", "ConvertedFileFolder");
            if (String.IsNullOrEmpty(folder))
            {
                return EXPORTERSONYPC.Folder(Path.Combine("Work", "MidFiles"));
            }
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>
    /// Bytes the intermediate files may take: ConvertedFileFolderLimitGBytes gigabytes when the limit
    /// is enabled, else no limit.
    /// </summary>
    public static long SizeLimit
    {
        get
        {
            long gigabytes;
            if (ExportSettings.Read("Common", "ConvertedFileFolderLimitEnabled") == "1" && Int64.TryParse(ExportSettings.Read("Common", "ConvertedFileFolderLimitGBytes"), out gigabytes))
            {
                return gigabytes * 1024 * 1024 * 1024;
            }
            return Int64.MaxValue;
        }
    }
    static string IndexFile { get { return Path.Combine(Folder, "midfiles.txt"); } }

    public static Dictionary<string, string> Index
    {
        get
        {
            Dictionary<string, string> index = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(IndexFile))
            {
                foreach (string line in File.ReadAllLines(IndexFile))
                {
                    string[] pair = line.Split('|');
                    if (pair.Length == 2 && File.Exists(pair[1]))
                    {
                        index[pair[0]] = pair[1];
                    }
                }
            }
            return index;
        }
        set
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in value)
            {
                lines.Add(pair.Key + "|" + pair.Value);
            }
            File.WriteAllLines(IndexFile, lines.ToArray());
        }
    }

    /// <summary>
    /// Recordings (.dvr-ms) need an intermediate file before they can be edited or exported.
    /// </summary>
    public static bool NeedToConvert(string fileName)
    {
        return Path.GetExtension(fileName).ToLowerInvariant() == ".dvr-ms" && !Index.ContainsKey(fileName);
    }

    public void Start(Action<msNotifyArg> notify)
    {
        DateTime started = DateTime.Now;
        m_job.Start(delegate
        {
            for (int i = 0; i < Sources.Count; i++)
            {
                string source = (string)Sources[i];
                string target = null;
                msNotifyArg arg = new msNotifyArg();
                arg.fileConverting = source;
                arg.ulStatus = STATUS_CONVERTING;
                int index = i;
                bool done = false;
                try
                {
                    target = Path.Combine(Folder, Path.GetFileNameWithoutExtension(source) + ".mpg");
                    done = File.Exists(source) && m_job.Copy(source, target, p =>
                    {
                        arg.ulSinglePercent = p * 10;
                        arg.ulWholePercent = (uint)((index * 100 + p) * 10 / Sources.Count);
                        arg.ulRemainTime = EngineJob.RemainTime(started, arg.ulWholePercent);
                        notify(arg);
                    });
                    if (done && File.Exists(source + ".info"))
                    {
                        File.Copy(source + ".info", target + ".info", true);
                    }
                    else if (done)
                    {
                        File.Delete(target + ".info");   // an older file's properties are not this one's
                    }
                }
                catch (Exception)
                {
                    // A folder that cannot be written or a source that cannot be read: this file fails.
                    done = false;
                }
                if (m_job.Cancelled)
                {
                    arg.ulStatus = STATUS_CANCEL;
                    notify(arg);
                    return;
                }
                if (done)
                {
                    Dictionary<string, string> map = Index;
                    map[source] = target;
                    Index = map;
                    arg.fileConverting = target;
                }
                arg.ulStatus = done ? STATUS_FINISHED : STATUS_FAILED;
                arg.ulErrorCode = File.Exists(source) ? 0 : MSExporterEngine.ERROR_NO_FILE;
                notify(arg);
            }
            msNotifyArg all = new msNotifyArg();
            all.ulStatus = STATUS_FINISHED_ALL;
            all.ulWholePercent = 1000;
            notify(all);
        });
    }

    public void Stop()
    {
        m_job.Cancel();
    }

    public void Wait()
    {
        m_job.Wait();
    }
}
