namespace FolderSelector
{
    /// <summary>
    /// Members take implicit values 0 and 1 in listed order, so inserting one shifts any stored
    /// value.
    /// </summary>
    public enum CanOutputNet
    {
        YES, // can be included in the FileOutput.Txt file and in FileOutput.Xml
        NO,  // cannot be included in the FileOutput.Txt file nor in FileOutput.Xml
    }
    /// <summary>
    /// Implicit values are 0, 1 and 2 in listed order, so inserting or reordering members changes
    /// any stored or compared value.
    /// </summary>
    public enum FWBEHAVIOR
    {
        vzfwBehaviorIgnore,       // folder is excluded from Folder Watch
        vzfwBehaviorMonitor,      // folder is currently monitored by Folder Watch
        vzfwBehaviorMonitorOnce,  // folder meets criteria to be included in Folder Watch
    }
    /// <summary>
    /// Tri-state for a folder's children: All or None when they agree, Some when only part are
    /// selected.
    /// </summary>
    public enum ChildSelection
    {
        All,
        Some,
        None,
    }
    internal enum FOLDER_CLASSIC
    {
        HIDDEN,           // folder is not visible in the tree
        INHIBITED         // define all folders of which the children should not be shown in the tree
    }
    internal enum VMIS_FOLDER
    {
       /// <summary>
       /// Explicit numbers keep each folder's value stable even if members are reordered.
       /// </summary>
       UploadRoot = 0,
       RecordingFolder = 1,
       TemporaryFolder = 2,
       ThumbnailFolder = 3,
    }
    /// <summary>
    /// Implicit values rise from 0 (lowest) to 4 (highest), so numeric comparison ranks priority;
    /// keep this order.
    /// </summary>
    internal enum VZFW_PRIORITY
    {
        vzfwPriorityLowest,
        vzfwPriorityLow,
        vzfwPriorityNormal,
        vzfwPriorityHigh,
        vzfwPriorityHighest
    }
    internal enum VZFW_STARTUP
    {
        vzfwStartupSilent,       // nothing happens
        vzfwStartupRefresh,      // for all Selected folders refresh FolderWatch
        vzfwStartupRefreshOnce,  // for Selected folders that have not been monitored, refresh FolderWatch
    }
    /// <summary>
    /// Values are explicit and not in numeric order; each number names one special folder, so never
    /// renumber or treat them as a sequence.
    /// </summary>
    public enum ShellFolder
    {
        Desktop = 0x0000, // <desktop>
        DesktopDirectory = 0x0010,        // C: Users\<User>\Desktop
        MyComputer = 0x0011, // My Computer
        MyDocuments = 0x0005,
        MyPictures = 0x0027,     //My Pictures
        History = 0x0022,    // C:\Users\<user>\AppData\Local\Microsoft\Windows\History
        Favorites = 0x0006,  // C:\Users\<user>\Favorites
        Fonts = 0x0014,      // C:\Windows\Fonts
        ControlPanel = 0x0003,   //Control Panel
        TemporaryInternetFiles = 0x0020, //C:\Users\<user>\AppData\Local\Microsoft\Windows\Temporary Internet Files 
        MyNetworkPlaces = 0x0013,    // My Network Places
        NetworkNeighborhood = 0x0012, //Network Neighborhood
        ProgramFiles = 0x0026,   // "C:\Program Files (x86)"
        RecentFiles = 0x0008,    // C:\Users\<user>\AppData\Roaming\Microsoft\Windows\Recent
        StartMenu = 0x000B,  // C:\ProgramData\Microsoft\Windows\Start Menu
        Windows = 0x0024, // C:\Windows
        Printers = 0x0004, // Printers
        RecycleBin = 0x000A, // Recycle Bin
        Cookies = 0x0021,    // C:\Users\<user>\AppData\Local\Microsoft\Windows\INetCookies
        ApplicationData = 0x001A, // C:\Users\<user>\AppData\Roaming
        SendTo = 0x0009, // SendTo
        StartUp = 0x0007, // C:\Users\<user>\AppData\Roaming\Microsoft\Windows\Start Menu\Programs\StartUp
    }
}
