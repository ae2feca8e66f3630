// Stand-in for the native folder-watch engine (the Folder Watch service's FolderWatchManage object), not the real thing.
// It keeps the registered folders and their status in a plain text file, one folder a line
// (path, owner application, user, status), in %LOCALAPPDATA%\FolderWatch or the folder named by the FOLDERWATCH_STORE setting.
// A registered folder is watched while it can be reached and stopped while it cannot. Logging on to a network (\\server\share)
// folder connects to the share with the given user and password through the OS (mpr.dll WNetAddConnection2).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

internal unsafe struct FolderWatchManage
{
    private const int S_OK = 0;
    private const int E_UNEXPECTED = unchecked((int)0x8000FFFF);
    private const int E_INVALIDARG = unchecked((int)0x80070057);
    private const int ERROR_BAD_NETPATH = 53;

    private const int STATUS_WATCHING = 0;
    private const int STATUS_STOPPED = 1;
    private const int BEHAVIOR_MONITOR = 1;     // FWBEHAVIOR.vzfwBehaviorMonitor
    private const int PRIORITY_NORMAL = 2;      // VZFW_PRIORITY.vzfwPriorityNormal

    // The folder last registered and its credentials, for LogonEnvironmentForRegisteredFolder (kept in memory only).
    private static string s_logonPath;
    private static string s_logonUser;
    private static string s_logonPassword;

    private int m_constructed;

    public static FolderWatchManage* Construct(FolderWatchManage* memory)
    {
        memory->m_constructed = 1;
        return memory;
    }

    public void release()
    {
        m_constructed = 0;
    }

    public int CreateRegisteredFolder(ushort* owner, ushort* path, ushort* user, ushort* password)
    {
        string folder = FromBSTR(path);
        if (string.IsNullOrEmpty(folder))
            return E_INVALIDARG;
        List<string[]> folders = Load();
        folders.RemoveAll(delegate(string[] f) { return string.Equals(f[0], folder, StringComparison.OrdinalIgnoreCase); });
        folders.Add(new string[] { folder, FromBSTR(owner), FromBSTR(user), STATUS_STOPPED.ToString() });
        Save(folders);
        s_logonPath = folder;
        s_logonUser = FromBSTR(user);
        s_logonPassword = FromBSTR(password);
        return S_OK;
    }

    public int LogonEnvironmentForRegisteredFolder()
    {
        if (s_logonPath == null)
            return E_UNEXPECTED;
        if (s_logonPath.StartsWith(@"\\"))
        {
            int err = ConnectShare(s_logonPath, s_logonUser, s_logonPassword);
            if (err != 0)
                return HResultFromWin32(err);
        }
        int status = SetStatus(s_logonPath);
        return status == STATUS_WATCHING ? S_OK : HResultFromWin32(ERROR_BAD_NETPATH);
    }

    public int RegisteredFolderRefresh()
    {
        List<string[]> folders = Load();
        foreach (string[] f in folders)
            f[3] = (Directory.Exists(f[0]) ? STATUS_WATCHING : STATUS_STOPPED).ToString();
        Save(folders);
        return S_OK;
    }

    public int GetStatusCount(ref int count, ref int stopped)
    {
        List<string[]> folders = Load();
        count = folders.Count;
        stopped = folders.FindAll(delegate(string[] f) { return f[3] == STATUS_STOPPED.ToString(); }).Count;
        return S_OK;
    }

    public int GetStatus(int index, ref string path, ref string desc, ref int status, ref int behavior, ref int priority)
    {
        List<string[]> folders = Load();
        if (index < 0 || index >= folders.Count)
            return E_INVALIDARG;
        path = folders[index][0];
        desc = folders[index][1];
        status = int.Parse(folders[index][3]);
        behavior = BEHAVIOR_MONITOR;
        priority = PRIORITY_NORMAL;
        return S_OK;
    }

    private static int SetStatus(string folder)
    {
        int status = Directory.Exists(folder) ? STATUS_WATCHING : STATUS_STOPPED;
        List<string[]> folders = Load();
        foreach (string[] f in folders)
            if (string.Equals(f[0], folder, StringComparison.OrdinalIgnoreCase))
                f[3] = status.ToString();
        Save(folders);
        return status;
    }

    private static string StoreFile()
    {
        string dir = Environment.GetEnvironmentVariable("FOLDERWATCH_STORE");
        if (string.IsNullOrEmpty(dir))
            dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FolderWatch");
        return Path.Combine(dir, "RegisteredFolders.txt");
    }

    private static List<string[]> Load()
    {
        List<string[]> folders = new List<string[]>();
        string file = StoreFile();
        if (File.Exists(file))
            foreach (string line in File.ReadAllLines(file))
                if (line.Length > 0)
                    folders.Add(line.Split('\t'));
        return folders;
    }

    private static void Save(List<string[]> folders)
    {
        string file = StoreFile();
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        List<string> lines = new List<string>();
        foreach (string[] f in folders)
            lines.Add(string.Join("\t", f));
        File.WriteAllLines(file, lines.ToArray());
    }

    private static string FromBSTR(ushort* bstr)
    {
        return bstr == null ? null : new string((char*)bstr);
    }

    private static int HResultFromWin32(int err)
    {
        return unchecked((int)0x80070000) | (err & 0xFFFF);
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct NETRESOURCE
    {
        public int dwScope;
        public int dwType;
        public int dwDisplayType;
        public int dwUsage;
        public string lpLocalName;
        public string lpRemoteName;
        public string lpComment;
        public string lpProvider;
    }

    [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
    private static extern int WNetAddConnection2(ref NETRESOURCE netResource, string password, string username, int flags);

    // Connects to the \\server\share part of the path with the user's credentials; 0 on success, else a Win32 error.
    private static int ConnectShare(string path, string user, string password)
    {
        string[] part = path.TrimStart('\\').Split('\\');
        NETRESOURCE res = new NETRESOURCE();
        res.dwType = 1;     // RESOURCETYPE_DISK
        res.lpRemoteName = part.Length > 1 ? @"\\" + part[0] + @"\" + part[1] : path;
        return WNetAddConnection2(ref res, password, user, 0);
    }
}
