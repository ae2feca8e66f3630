using System;
using System.Collections.Generic;

namespace Exporter
{
    /// <summary>
    /// A file the export wrote, to be handed to the media browser for import.
    /// </summary>
    public class ImportFileInfo
    {
        public string Name;
        public string ImportDirPath;
        public string Tittle;
        public DateTime DateTimeCreated;
        public DateTime DateTimeModified;
        public DateTime DateTimeOriginal;
    }

    /// <summary>
    /// The files exported in this session (one list for the program), waiting to be handed to the
    /// media browser.
    /// </summary>
    public class ImportArray
    {
        private static ImportArray m_instance = new ImportArray();
        private List<ImportFileInfo> m_itemList = new List<ImportFileInfo>();

        public static ImportArray GetInstance()
        {
            return m_instance;
        }

        public List<ImportFileInfo> ItemList
        {
            get { return m_itemList; }
        }

        public void AddItemList(ImportFileInfo item)
        {
            lock (m_itemList)
            {
                m_itemList.Add(item);
            }
        }
    }
}
