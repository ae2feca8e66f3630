using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace ExporterWrapper
{
    /// <summary>
    /// Intermediate ("mid") files: conversion of recordings and the record of which source each
    /// intermediate file belongs to. Status and drive notifications go to every attached listener.
    /// </summary>
    unsafe public partial class CMidFileMgrWrapper
    {
        MidFileMgrEngine m_engine = new MidFileMgrEngine();

        /// <summary>
        /// Adds a listener; each status and drive notification is handed to it.
        /// </summary>
        public void AttachNotify(IMidFileMgrCallbackWrapper notify)
        {
            m_List.Add(notify);
        }

        public void OnNotifyStatus(msNotifyArg arg)
        {
            foreach (IMidFileMgrCallbackWrapper item in m_List)
            {
                item.OnNotifyStatus(arg);
            }
        }

        public void SetSource(ArrayList fileNameList)
        {
            m_engine.Sources = new ArrayList(fileNameList);
        }

        /// <summary>
        /// Converts the sources on the engine's thread; its progress is passed on through the
        /// native callback to OnNotifyStatus.
        /// </summary>
        public void StartConvert()
        {
            CMidFileMgrCallback* callback = m_Callback;
            m_engine.Start(arg => callback->Target.OnNotifyStatus(arg));
        }

        public void StopConvert()
        {
            m_engine.Stop();
        }

        public bool NeedToConvert(String fileName)
        {
            return MidFileMgrEngine.NeedToConvert(fileName);
        }

        /// <summary>
        /// The intermediate file made from fileName, or an empty string when there is none.
        /// </summary>
        public String GetInterMediateFilePath(String fileName)
        {
            String path;
            return MidFileMgrEngine.Index.TryGetValue(fileName, out path) ? path : String.Empty;
        }

        /// <summary>
        /// Adds to fileList the intermediate files recorded in the given folder.
        /// </summary>
        public void GetFilesFromXML(String folder, ArrayList fileList)
        {
            foreach (String path in MidFileMgrEngine.Index.Values)
            {
                if (String.Equals(Path.GetDirectoryName(path), Path.GetFullPath(folder).TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase))
                {
                    fileList.Add(path);
                }
            }
        }

        /// <summary>
        /// Forgets the intermediate file given (by its own path or by its source's path).
        /// </summary>
        public void DeleteFromXML(String filePath)
        {
            Dictionary<String, String> index = MidFileMgrEngine.Index;
            foreach (KeyValuePair<String, String> pair in new List<KeyValuePair<String, String>>(index))
            {
                if (String.Equals(pair.Key, filePath, StringComparison.OrdinalIgnoreCase) || String.Equals(pair.Value, filePath, StringComparison.OrdinalIgnoreCase))
                {
                    index.Remove(pair.Key);
                }
            }
            MidFileMgrEngine.Index = index;
        }

        /// <summary>
        /// The engine reads its settings (folder, size limit) again on its next call.
        /// </summary>
        public void UpdatedInformation()
        {
        }

        /// <summary>
        /// Deletes the oldest intermediate files until the folder is within its size limit.
        /// </summary>
        public void AdjustFilesByLimitedSize()
        {
            Dictionary<String, String> index = MidFileMgrEngine.Index;
            List<KeyValuePair<String, String>> files = new List<KeyValuePair<String, String>>(index);
            files.Sort((a, b) => File.GetLastWriteTime(a.Value).CompareTo(File.GetLastWriteTime(b.Value)));
            long size = 0;
            foreach (KeyValuePair<String, String> pair in files)
            {
                size += new FileInfo(pair.Value).Length;
            }
            for (int i = 0; i < files.Count && size > MidFileMgrEngine.SizeLimit; i++)
            {
                size -= new FileInfo(files[i].Value).Length;
                File.Delete(files[i].Value);
                index.Remove(files[i].Key);
            }
            MidFileMgrEngine.Index = index;
        }

        void ReleaseMidiaFileManager()
        {
            m_engine.Stop();
            ReleaseMidiaFileManagerFinalizer();
        }

        void ReleaseMidiaFileManagerFinalizer()
        {
            if (m_Callback != null)
            {
                CMidFileMgrCallback.Delete(m_Callback);
                m_Callback = null;
            }
        }
    }
}
