/*
 * Event data for Maximumed that exposes, read-only, the FileExporterCollection of messages passed
 * to its constructor.
 */
using System;
using Exporter.FileExportCollections;

namespace Exporter.MainUICollection
{
	/// <summary>
	/// 最大値より大きいと分かった場合発生するイベント
	/// </summary>
    public class MaximumedEventArgs : EventArgs
    {
        /// <summary>
        /// Stored exactly as given, with no null check.
        /// </summary>
        private FileExporterCollection m_fileExporterCollection;
        public MaximumedEventArgs(FileExporterCollection fileExporterCollection)
        {
            m_fileExporterCollection = fileExporterCollection;
        }

        public FileExporterCollection FileExporterCollection
        {
            get{
                return m_fileExporterCollection;
            }
        }
    }
}
