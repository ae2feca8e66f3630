using System.ComponentModel;

namespace Exporter.FileExportCollections
{
	/// <summary>
	/// ファイルメッセージ情報クラス
	/// </summary>
	public class FileExporterInfo : INotifyPropertyChanged
	{
		/// <summary>
		/// フィールド
		/// </summary>
		private string m_fileInfoContent = "";
		private string m_fileInfoValue = "";
		/// <summary>
		/// コンストラクタ
		/// </summary>
        /// <param name="content"></param>
        /// <param name="value"></param>
		public FileExporterInfo(string content,string value)
		{
			// Fields are set directly, so the initial values raise no PropertyChanged.
			m_fileInfoContent = content;
			m_fileInfoValue = value;
		}

        /// <summary>
        /// メッセージについて
		/// </summary>
		public string FileInfoContent
		{
			get { return m_fileInfoContent; }
			set
			{
				// PropertyChanged is raised even when the new value equals the old one.
				m_fileInfoContent = value;
				NotifyPropertyChanged("FileInfoContent");
			}
		}

		/// <summary>
		/// メッセージの値
		/// </summary>
		public string FileInfoValue
		{
			get { return m_fileInfoValue; }
			set
			{
				m_fileInfoValue = value;
				// The name passed must match the property name, or bindings miss the change.
				NotifyPropertyChanged("FileInfoValue");
			}
		}

        #region INotifyPropertyChanged メンバ
		//INotifiyPropaty変更を使用しているので
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// コンテンツを変更していく
		/// </summary>
		/// <param name="info"></param>
		private void NotifyPropertyChanged(string info)
		{
			if (PropertyChanged != null)
			{
				//コンテンツが変わったことを知らせる
				PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}
        #endregion
    }
}
