/*
 * Exposes one shared folder watcher to the rest of the program and turns its status entries into a
 * plain list of folder paths. Trailing backslashes are removed from each path, and any path found
 * in HiddenFolderCollection is left out. Callers get the watcher through GetInstance and the
 * visible folders through GetWatchedFolder, and both use the same static instance created when the
 * class is first used. The file also holds a class overriding the watcher wrapper's three event
 * callbacks and a WPF style selector that picks the "expand" style for tree items.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using PelrinixUICommon;

namespace FolderSelector
{
    /// <summary>
    /// フォルダサーチャーのマネージャ
    /// </summary>
	public class FolderWatcherMananger
	{
		public FolderWatcherMananger()
		{
		}

        /// <summary>
        /// Returns the shared watcher rather than a new one, so every caller sees the same
        /// registered-folder state.
        /// </summary>
        public static FolderWatchWrapper.FolderWatcher GetInstance()
        {
            return s_FolderWatcher;
        }

        /// <summary>
        /// 監視フォルダのリストをコレクションで返しま
        /// す
        /// </summary>
        /// <returns>
        /// 監視フォルダのリスト
        /// </returns>
        public static ArrayList GetWatchedFolder()
        {
            // The list is created before the try block, so an exception inside the loop still
            // returns the paths collected up to that point, possibly none.
            ArrayList retList = new ArrayList();
            try
            {
                int iCount = 0;
                int iStopedCount = 0;
                int iHide = 0;
                string path = string.Empty;
                string desc = string.Empty;
                // Only the total count drives the loop; the stopped count is read but not used
                // here.
                s_FolderWatcher.GetStatusCount(ref iCount, ref iStopedCount);
                for (int i = 0; i < iCount; ++i)
                {
                    // The three trailing values are all written into iHide and then ignored; only
                    // path is used.
                    s_FolderWatcher.GetStatus(i, ref path, ref desc, ref iHide, ref iHide, ref iHide);
                    // Trimming makes "C:\Data\" and "C:\Data" compare equal against the hidden
                    // set, and a bare root such as "C:\" becomes "C:".
                    path = path.TrimEnd(BACKSLASH);
                    if (!HiddenFolderCollection.Contains(path))
                    {
                        retList.Add(path);
                    }
                }
            }
            catch
            {
            }
            return retList;
        }

        /// <summary>
        /// Created once during static initialization and shared by GetInstance and
        /// GetWatchedFolder.
        /// </summary>
        private static FolderWatchWrapper.FolderWatcher s_FolderWatcher = new FolderWatchWrapper.FolderWatcher();

        private const char BACKSLASH    = '\\';

        private static readonly string APPTITLE =
            new StringLoader().GetString("EXP_GENERAL_APP_SERIES_NAME");
    }

	public class EventManager :FolderWatchWrapper.EventFolderWatcherWrapper
	{
		#region IEventFolderWatcherWrapper メンバ

		public override int   OnStatusChange(string folder, int reason, int param)
		{
			throw (new System.Exception("The method or operation is not implemented."));
		}

		public override int OnLoadingComplete(string file, int reason, int param)
		{
			throw (new System.Exception("The method or operation is not implemented."));
		}

		public override int OnRefreshFolder(string folder, int reason, int param, int progress)
		{
			throw (new System.Exception("The method or operation is not implemented."));
		}
		#endregion
	}

    /// <summary>
    /// ツリービューのアイテムスタイル
    /// </summary>
    public class ExpandStyleSelector : System.Windows.Controls.StyleSelector
    {
        private const string EXPAND = "expand";
        private const string DOUBLE_BACKSLASH = @"\\";
        private const string DIRECTORY_SUFFIX = @"\";
        private const char BACKSLASH = '\\';
        #region override 

        /// <summary>
        /// Returns the "expand" style from the parent items control's resources, or null when
        /// either the item or its parent control is missing.
        /// </summary>
        public override System.Windows.Style SelectStyle(object item,
            System.Windows.DependencyObject container)
        {
            System.Windows.Style style = null;
            System.Windows.Controls.ItemsControl parentItem
                = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(container);
            if (item != null && parentItem != null)
            {
                style = parentItem.FindResource(EXPAND)
                    as System.Windows.Style;
            }
            return style;
        }
        #endregion 
    }
}
