using System.Collections.ObjectModel;

namespace Exporter.FileExportCollections
{
	/// <summary>
	/// ファイルエクスポートルストレーションメッセージ格納コレクション
	/// </summary>
	public class FileExporterCollection : ObservableCollection<FileExporterInfo>
	{

		/// <summary>
		/// Holds the messages for files that JALNOTIAVideoCollection rejected at its item limit.
		/// </summary>
		public FileExporterCollection()
	    {
    
	    }
	}
}
