/*
 * Abstract base whose subclasses implement three int-returning callbacks, each taking a folder or
 * file string and integer reason and parameter values.
 */
using System;
namespace FolderWatchWrapper
{
    public abstract class EventFolderWatcherWrapper
    {
        public abstract int OnRefreshFolder(String folder, int reason, int param, int progress);
        public abstract int OnStatusChange(String folder, int reason, int param);
        public abstract int OnLoadingComplete(String file, int reason, int param);
    }
}
