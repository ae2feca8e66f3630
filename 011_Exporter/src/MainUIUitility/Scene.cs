/*
 * Holds a nested model for scene selection: a SceneListCollection holds SceneList objects, each
 * SceneList holds FileItems, and each FileItem holds Scene entries with in and out frames,
 * thumbnail, timing and aspect data. The collection types derive from ObservableCollection, so
 * adding or removing items raises change notifications for bound views. The plain properties raise
 * none, so these classes don't push a value changed after binding to the UI. Each child collection
 * is created with its owner, so a new object returns an empty collection rather than null unless a
 * caller assigns null.
 */
using System;
using System.Collections.ObjectModel;

namespace Exporter.MainUIUitility
{
    public class Scene
    {
        /// <summary>
        /// 30 means EditRange.FrontFrame is 30, 31 means EditRange.FrontFrame is 31
        /// </summary>
        private UInt32 m_inPoint;

        /// <summary>
        /// 120 means EditRange.BackFrame is 120, 121 means EditRange.BackFrame is 121
        /// </summary>
        private UInt32 m_outPoint;
        private bool m_state;

        /// <summary>
        /// It's for video snap
        /// </summary>
        private string m_thumnailPath = string.Empty;
        /// <summary>
        /// String fields start as empty rather than null, so readers can use them without null
        /// checks unless a setter assigns null.
        /// </summary>
        private string m_guid = string.Empty;
        private string m_titile = string.Empty;
        private string m_originalDateTime = string.Empty;
        private string m_modifiedDateTime = string.Empty;

        /// <summary>
        /// Length of scene by ms
        /// </summary>
        private UInt32 m_duration;
        private AspectValue m_AspectValue = AspectValue.VZASPECT_UNKNOWN;

        /// <summary>
        /// drp file path to copy to cpstg(temp folder)
        /// </summary>
        private string m_drpEditInfo = string.Empty;

        /// <summary>
        /// Leaves both frame points and Duration at 0, State false, and every string empty.
        /// </summary>
        public Scene()
        {
        }

        /// <summary>
        /// Sets only the frame range, state and thumbnail; Guid, title, dates, duration and drp
        /// path keep their defaults.
        /// </summary>
        public Scene(UInt32 inPoint, UInt32 outPoint, bool state, string thumnail)
        {
            m_inPoint = inPoint;
            m_outPoint = outPoint;
            m_state = state;
            m_thumnailPath = thumnail;
        }

        /// <summary>
        /// Per the field notes, this value equals EditRange.FrontFrame and OutPoint equals
        /// EditRange.BackFrame; nothing here checks that InPoint is not after OutPoint.
        /// </summary>
        public UInt32 InPoint
        {
            get { return m_inPoint; }
            set { m_inPoint = value; }
        }

        public UInt32 OutPoint
        {
            get { return m_outPoint; }
            set { m_outPoint = value; }
        }

        public bool State
        {
            get { return m_state; }
            set { m_state = value; }
        }

        public string ThumnailPath
        {
            get { return m_thumnailPath; }
            set { m_thumnailPath = value; }
        }

        public string Guid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }

        public string Titile
        {
            get { return m_titile; }
            set { m_titile = value; }
        }

        public string OriginalDateTime
        {
            get { return m_originalDateTime; }
            set { m_originalDateTime = value; }
        }

        public string ModifiedDateTime
        {
            get { return m_modifiedDateTime; }
            set { m_modifiedDateTime = value; }
        }

        public UInt32 Duration
        {
            get { return m_duration; }
            set { m_duration = value; }
        }

        public AspectValue AspectValue
        {
            get { return m_AspectValue; }
            set { m_AspectValue = value; }
        }

        /// <summary>
        /// drp file path to copy to cpstg(temp folder)
        /// </summary>
        public string DrpEditInfo
        {
            get { return m_drpEditInfo; }
            set { m_drpEditInfo = value; }
        }
    }

    /// <summary>
    /// Adds no members; it names an ObservableCollection of Scene so FileItem can expose a typed,
    /// observable list.
    /// </summary>
    public class SceneCollection : ObservableCollection<Scene>
    {
    }


    public class FileItem
    {
        private string m_sourcePath;

        /// <summary>
        /// 标示文件是否是TimeLineEX
        /// </summary>
        private bool m_isTimeLineEX;

        /// <summary>
        /// Assigning MySceneCollection replaces this instance, so anything still holding the old
        /// collection keeps seeing its items rather than the new ones.
        /// </summary>
        private SceneCollection m_SceneCollection = new SceneCollection();

        public FileItem()
        {
        }

        /// <summary>
        /// Only the path is set; IsTimeLineEX stays false and the scene collection starts empty.
        /// </summary>
        public FileItem(string sourcePath)
        {
            m_sourcePath = sourcePath;
        }

        public string SourcePath
        {
            get { return m_sourcePath; }
            set { m_sourcePath = value; }
        }

        public bool IsTimeLineEX
        {
            get { return m_isTimeLineEX; }
            set { m_isTimeLineEX = value; }
        }

        public SceneCollection MySceneCollection
        {
            get { return m_SceneCollection; }
            set { m_SceneCollection = value; }
        }
    }

    /// <summary>
    /// FileItemCollection
    /// </summary>
    public class FileItemCollection : ObservableCollection<FileItem>
    {
        public FileItemCollection()
        {
        }
    }

    public class SceneList
    {
        private UInt32 m_unit;
        /// <summary>
        /// A new SceneList starts with IsVideo and IsSortByName both true; Unit is 0 unless given
        /// to the constructor.
        /// </summary>
        private bool m_IsVideo = true;
        private bool m_IsSortByName = true;
        private FileItemCollection m_FileItemCollection = new FileItemCollection();

        public SceneList()
        {
        }

        public SceneList(UInt32 unit)
        {
            m_unit = unit;
        }

        public bool IsVideo
        {
            get { return m_IsVideo; }
            set { m_IsVideo = value; }
        }

        public bool IsSortByName
        {
            get { return m_IsSortByName; }
            set { m_IsSortByName = value; }
        }

        public UInt32 Unit
        {
            get { return m_unit; }
            set { m_unit = value; }
        }

        public FileItemCollection MyFileItemCollection
        {
            get { return m_FileItemCollection; }
            set { m_FileItemCollection = value; }
        }
    }


    /// <summary>
    /// SceneCollection
    /// </summary>
    public class SceneListCollection : ObservableCollection<SceneList>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SceneListCollection()
        {
        }
    }
}
