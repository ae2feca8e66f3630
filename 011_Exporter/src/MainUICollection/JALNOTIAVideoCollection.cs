/*
 * Observable list of video entries that keeps a running unit count, m_AllCount, below MAX_VALUE.
 * An entry counts as one unit, or as the number of items in its DivisionCellection. InsertItem
 * admits an entry only if the count stays under the cap, and it subscribes to that entry's
 * DivisionCellection events so chapter inserts, removals and clears keep the count current;
 * RemoveItem unsubscribes and subtracts. Rejected entries become messages in the collection made
 * by BeginInsert. WholeDuration sums the CutSumDuration of each entry and formats it with a
 * StringLoader resource.
 */
using System;
using System.Collections.ObjectModel;
using Exporter.MainUIUitility;
using Exporter.FileExportCollections;
using System.ComponentModel;

namespace Exporter.MainUICollection
{
	/// <summary>
	/// ビデオコレクションクラス
	/// </summary>
    public class JALNOTIAVideoCollection : ObservableCollection<JALNOTIAVideoInfo>,INotifyPropertyChanged
	{
		/// <summary>
		/// ディスク上限
		/// </summary>
		public const Int32 MAX_VALUE = 500;

		/// <summary>
		/// Taken from application resources in the constructor; it supplies the duration format
		/// string.
		/// </summary>
		private StringLoader stringLoader;

        #region 新規にイベントハンドルしたイベント
        /// <summary>
        /// Backing delegate for Maximumed; within this class it is invoked only through
        /// OnMaximumed.
        /// </summary>
        private event MaximumedEventHandler m_maximumed;

        /// <summary>
        /// DISC情報が500を超えた時のイベント
        /// </summary>
        public event MaximumedEventHandler Maximumed
        {
            add { m_maximumed += value; }
            remove { m_maximumed -= value; }
        }

        /// <summary>
        /// 起動時に500を超えるDISCがあったためにイベントに通知する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnMaximumed(MaximumedEventArgs e)
        {
 	        if (m_maximumed != null)
            {
                m_maximumed(this, e);
            }
        }

        /// <summary>
        /// InsertItem admits entries only while this count stays below MAX_VALUE; the
        /// DivisionCellection handlers adjust it without checking the cap.
        /// </summary>
        private Int32 m_AllCount;
        /// <summary>
        /// 起動時のみ保持して返却するためのDISC数取得
        /// </summary>
        public Int32 AllCount
        {
            get { return m_AllCount; }
            set { m_AllCount = value; }
        }

        #endregion

        #region InsertItem,RemoveItem,ClearItmesのOverRide
        /// <summary>
        /// DISC追加時OverRideする500個以上取り込んだ時昇華させる
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        protected override void InsertItem(int index, JALNOTIAVideoInfo item)
        {
            //500オーバーはエラーになる
            //ここでItemを追加する前にファイル数が500以下であるかチェックする

            if (m_AllCount < MAX_VALUE)
            {
                // While under the cap, a null item is dropped without a message.
                if (item != null)
                {
                    // Units for this entry: 1 with no divisions, otherwise the division count.
                    Int32 cutCount = 1;

                    //チャプターがかかっていれば個々の容量ごとで考える
                    if (item.DivisionCellection.Count > 0)
                        cutCount = item.DivisionCellection.Count;

                    //もし500になったときもエラーって感じ　ということで500未満に制限する
                    if (m_AllCount + cutCount < MAX_VALUE)
                    {
                        // Example: a count of 495 plus 4 divisions gives 499, which is accepted. A
                        // following single entry would make 500, which is not below 500, so it is
                        // rejected.
                        m_AllCount += cutCount;
                        // These handlers let later chapter changes adjust m_AllCount; RemoveItem
                        // detaches the same three.
                        item.DivisionCellection.InsertItemed += new InsertItemEventHandler(DivisionCellection_InsertItemed);
                        item.DivisionCellection.RemoveItemed += new RemoveItemEventHandler(DivisionCellection_RemoveItemed);
                        item.DivisionCellection.ClearItemed += new ClearItemEventHandler(DivisionCellection_ClearItemed);
                        
                        base.InsertItem(index, item);
                        
                    }
                    else
                    {
                        // Rejection adds an EXP_MES_TOO_MUCH_SCENES_S message with the file name.
                        // fileExporterCollection exists only after BeginInsert, so BeginInsert
                        // must run before inserting.
                        fileExporterCollection.Add(FileExporterInfoFactory.GetFileInfo("EXP_MES_TOO_MUCH_SCENES_S", System.IO.Path.GetFileName(item.FileName)));                   
                    }
                }
            }
            else
            {
                // Once the count has reached the cap, every entry is rejected with the same
                // message, whatever its size.
                fileExporterCollection.Add(FileExporterInfoFactory.GetFileInfo("EXP_MES_TOO_MUCH_SCENES_S", System.IO.Path.GetFileName(item.FileName)));                   
            }
        }

        /// <summary>
        /// チャプターをクリアした場合カウントをもどす
        /// </summary>
        void DivisionCellection_ClearItemed(object sender, ClearItemEventArgs e)
        {
            // Subtracts the count reported by the cleared DivisionCellection.
            m_AllCount -= e.ClearCount;
        }


        /// <summary>
        /// 削除したアイテムがあったばあいのオーバライド
        /// </summary>
        /// <param name="index"></param>
        protected override void RemoveItem(int index)
        {
            // The units subtracted follow the same rule as InsertItem, using the division count at
            // the time of removal.
            JALNOTIAVideoInfo item = Items[index] as JALNOTIAVideoInfo;
            Int32 cutCount = 1;
            if (item.DivisionCellection.Count > 0)
                cutCount = item.DivisionCellection.Count;
            // Removing a newly created delegate works because delegate equality compares target
            // and method, so the handlers added in InsertItem are detached.
            item.DivisionCellection.InsertItemed -= new InsertItemEventHandler(DivisionCellection_InsertItemed);
            item.DivisionCellection.RemoveItemed -= new RemoveItemEventHandler(DivisionCellection_RemoveItemed);
            item.DivisionCellection.ClearItemed -= new ClearItemEventHandler(DivisionCellection_ClearItemed);
            base.RemoveItem(index);
            m_AllCount -= cutCount;
        }
        /// <summary>
        /// アイテムをすべて削除した場合のオーバーライド
        /// </summary>
        protected override void ClearItems()
        {
            // All entries leave at once, so the count restarts from zero.
            m_AllCount=0;
            base.ClearItems();
        }

        /// <summary>
        /// チャプター単位での削除をした場合のオーバライド
        /// </summary>
        void DivisionCellection_RemoveItemed(object sender, RemoveItemEventArgs e)
        {
            // One chapter removed lowers the count by one.
            m_AllCount--;
        }

        /// <summary>
        /// チャプター単位での挿入をした場合のオーバライド
        /// </summary>
        void DivisionCellection_InsertItemed(object sender, InsertItemEventArgs e)
        {
            // One chapter inserted raises the count by one.
            m_AllCount++;
        }
        #endregion

        #region ディスクの全体再生時間

        // ディスクの全体再生時間関連
        public string WholeDuration
        {
            get
            {
                return GetDuration();
            }
        }
		
		/// <summary>
		/// Sums the CutSumDuration of every entry as UInt32 milliseconds; an empty collection
		/// formats zero.
		/// </summary>
		private string GetDuration()
        {
			UInt32 duration = 0;
			string durationString = "";

            for (Int32 count = 0; count < Items.Count; count++)
			{
				duration += Items[count].CutSumDuration;
			}

			durationString = DurationToDateTimeByMillSecond(duration);
            return durationString;
			
		}
		//SAP01116-09512 先頭／最終がシーン単位の場合に0になるので対処
		private string DurationToDateTimeByMillSecond(UInt32 durationPiont)
		{
			UInt32 hour, min, sec, mod;
			UInt32 durationMilliSec = durationPiont;
            string _DurationString = "";
            // Hours and then minutes are taken off by integer division; the remaining milliseconds
            // become seconds.
            hour = durationMilliSec / 3600000;
            durationMilliSec -= hour * 3600000;
            min = durationMilliSec / 60000;
            durationMilliSec -= min * 60000;
            sec = 0;
			//ミリ秒から秒に・・・
			double setmil = (double)durationMilliSec / 1000;
			// Seconds are rounded half up, so 59.6 s becomes 60.
			mod = (UInt32)setmil;
			double decpoint = setmil - mod;

			//秒単位でのっすうてんとしてきると・・・
			if (decpoint >= 0.5)
			{
				//四捨五入している
				sec = (UInt32)Math.Floor((double)durationMilliSec / 1000) + 1;

			}
			else
			{
				sec = (UInt32)Math.Floor((double)durationMilliSec / 1000);
			}

			// Example: 3,599,600 ms gives 0 h, 59 min and 59,600 ms; 59.6 rounds to 60 s, which
			// carries to 60 min and then to 1 h 0 min 0 s.
			if (sec == 60)
			{
				sec = 0;
				min++;
			}

			if (min == 60)
			{
				hour++;
				min = 0;
			}

            // The resource string is the format, with hour, minute and second passed as arguments
            // 0, 1 and 2, each padded to at least two digits.
            _DurationString = string.Format(stringLoader.GetString("EXP_DI-EXP01_RES_21"), hour.ToString("00"), min.ToString("00"), sec.ToString("00"));

			return _DurationString;
		}
        #endregion

        #region 起動時選択を500以上にした場合にいったんすべて反映させたうえでイベントハンドルしたイベントに通知
		/// <summary>
		/// Null until BeginInsert creates it; InsertItem adds rejection messages here.
		/// </summary>
		private Exporter.FileExportCollections.FileExporterCollection fileExporterCollection=null;
        /// <summary>
        /// 起動時に500個を超えた分の
        /// </summary>
        public Exporter.FileExportCollections.FileExporterCollection ErrorCollection
        {
            get
            {
                return fileExporterCollection;
            }
        }

		/// <summary>
		/// 起動時ファイル取り込みコレクションの開始
		/// </summary>
        public void BeginInsert()
		{
			// Later calls clear and reuse the same instance, so any ErrorCollection reference a
			// caller holds remains the live collection.
			if(fileExporterCollection==null)
				fileExporterCollection = new Exporter.FileExportCollections.FileExporterCollection();
			else
			fileExporterCollection.Clear();
		}

        /// <summary>
        /// 起動時ファイル取り込みコレクションの終了
        /// </summary>
        public void EndInsert()
        {
            // Clears the messages but keeps the instance; BeginInsert must have run first.
            fileExporterCollection.Clear();
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public JALNOTIAVideoCollection()
        {
            // Needs Application.Current with an ObjectDataProvider under StringLoaderKey; without
            // it, the constructor throws.
            stringLoader = (StringLoader)(System.Windows.Application.Current.Resources["StringLoaderKey"] as System.Windows.Data.ObjectDataProvider).Data as StringLoader; 

        }

        #endregion

	}
}
