/*
 * Plain data model for scene lists. A SceneListCollection holds SceneList entries, and each entry
 * has a unit value, a video flag and a collection of FileItems. Each FileItem holds a source path
 * and a collection of Scenes, and each Scene has unsigned in and out points and a state. The
 * collections raise change notifications when items are added or removed, but none of these
 * classes notifies when one of its own properties changes.
 */
using System.Collections.ObjectModel;

namespace EditorDll.EditorUtility
{
    public class Scene
    {
        uint m_inPoint;
        uint m_outPoint;
        bool m_state;

        public Scene() { }

        public Scene(uint inPoint, uint outPoint, bool state)
        {
            m_inPoint = inPoint;
            m_outPoint = outPoint;
            m_state = state;
        }

        public uint InPoint { get { return m_inPoint; } set { m_inPoint = value; } }

        public uint OutPoint { get { return m_outPoint; } set { m_outPoint = value; } }

        public bool State { get { return m_state; } set { m_state = value; } }
    }

    public class SceneCollection : ObservableCollection<Scene>
    {
    }

    public class FileItem
    {
        string m_sourcePath;
        /// <summary>
        /// Created together with the item, so MySceneCollection is non-null unless the setter
        /// assigns null.
        /// </summary>
        SceneCollection m_SceneCollection = new SceneCollection();

        public FileItem() { }

        public FileItem(string sourcePath)
        {
            m_sourcePath = sourcePath;
        }

        public string SourcePath { get { return m_sourcePath; } set { m_sourcePath = value; } }

        public SceneCollection MySceneCollection { get { return m_SceneCollection; } set { m_SceneCollection = value; } }
    }

    public class FileItemCollection : ObservableCollection<FileItem>
    {
    }

    public class SceneList
    {
        uint m_unit;
        /// <summary>
        /// Defaults to true whichever constructor is used, because neither constructor sets it.
        /// </summary>
        bool m_IsVideo = true;
        FileItemCollection m_FileItemCollection = new FileItemCollection();

        public SceneList()
        {
        }

        public SceneList(uint unit)
        {
            m_unit = unit;
        }

        public bool IsVideo { get { return m_IsVideo; } set { m_IsVideo = value; } }

        public uint Unit { get { return m_unit; } set { m_unit = value; } }

        public FileItemCollection MyFileItemCollection { get { return m_FileItemCollection; } set { m_FileItemCollection = value; } }
    }

    public class SceneListCollection : ObservableCollection<SceneList>
    {
    }
}
