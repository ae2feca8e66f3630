/*
 * Lets the user choose between adding to a disc and formatting it, with two option buttons that
 * clear each other, and reports each choice to one static handler through a DiskInitEventArgs
 * carrying true for format, false for add.
 */
using System.Windows;
using System.Windows.Controls;

namespace AutoMode
{
    public partial class SingleDriveSelectAddOrFormatPage : Page
    {
        public delegate void SingleDriveDiskFormatHandler(object sender, DiskInitEventArgs e);
        /// <summary>
        /// Static, so one handler serves every instance of this page; a plain assignment replaces
        /// any earlier handler.
        /// </summary>
        public static SingleDriveDiskFormatHandler exporter;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SingleDriveSelectAddOrFormatPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// [追加記録]ボタンクリック処理
        /// 記録方式の変更を行う 追記記録のみ
        /// </summary>
        private void OnRboAddDiskClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool whose Value throws when null; a click leaving the
            // button unchecked raises nothing.
            if (rboAddDisk.IsChecked.Value)
            {
                rboInitDisk.IsChecked = false;
                SetDiskFormatStatus(false);
            }
        }

        /// <summary>
        /// [新規記録]ボタンクリック処理
        /// 記録方式の変更を行う ディスクフォーマット
        /// </summary>
        private void OnRboInitDiskClick(object sender, RoutedEventArgs e)
        {
            if (rboInitDisk.IsChecked.Value)
            {
                rboAddDisk.IsChecked = false;
                SetDiskFormatStatus(true);
            }
        }

        #region private method
        /// <summary>
        /// ディスクフォーマットイベントを発行
        /// </summary>
        protected virtual void OnDiskFormat(DiskInitEventArgs e)
        {
            // With no handler set, the choice is silently dropped.
            if (exporter != null)
            {
                exporter(this, e);
            }
        }
        #endregion private method

        #region private method helper
        /// <summary>
        /// ディスクフォーマットチェック状態
        /// </summary>
        /// <param name="isInit">ディスクフォーマットチェック状態 true:フォーマットチェックあり、false:フォーマットチェックなし</param>
        private void SetDiskFormatStatus(bool isInit)
        {
            DiskInitEventArgs e = new DiskInitEventArgs(isInit);
            OnDiskFormat(e);
        }
        #endregion private method helper
    }

}
