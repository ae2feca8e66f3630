/*
 * Code-behind for a progress page with two bars, one for the current item and one for the overall
 * job. A caller pushes each update through UpdateProgress. The overall bar only moves forward. The
 * remaining time, given in seconds, uses a localized pattern chosen by whether hours or minutes
 * are nonzero.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Exporter
{
	public partial class DiscBuringDiskWritting : Page
	{
		StringLoader stringLoader;
		/// <summary>
		/// Highest overall percentage shown so far; it starts at 0 for each page instance.
		/// </summary>
		private uint midTime = 0;
		#region function
		/// <summary>
		/// Page constructor
		/// </summary>
		public DiscBuringDiskWritting()
		{
			InitializeComponent();
			this.stringLoader = (StringLoader)((ObjectDataProvider)
									   App.Current.Resources["StringLoaderKey"]).Data;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// initialize the progress bar
			this.proMini.Maximum = 100;
			this.proMini.Minimum = 0;
		}

		/// <summary>
		/// update the progress state
		/// </summary>
		/// <param name="currentvalue"></param>
		/// <param name="timeRemain"></param>
		public void UpdateProgress(int currentvalue, uint timeRemain, uint totalPro)
		{
			this.proMini.Value = currentvalue;
			this.txtFinishedPercent.Text = String.Format("{0:D}%", currentvalue);
			// Totals over 100, or below the last shown total, are ignored, so the overall bar
			// cannot move backward; the item bar is always set.
			if (totalPro <= 100 && totalPro >= midTime)
			{
				this.proTotal.Value = totalPro;
				this.txtTotalPercent.Text = String.Format("{0:D}%",totalPro);
				midTime = totalPro;
			}
			this.txtTimeRemain.Text = this.GetRemainTime(timeRemain);
		}

		/// <summary>
		/// Get the format of the remaining time.
		/// </summary>
		/// <param name="ulRemainTime"></param>
		/// <returns></returns>
		private string GetRemainTime(uint ulRemainTime)
		{
			String RemainTime = "";
			uint tmpTime = ulRemainTime;
			uint uilHour = tmpTime / 3600;
			tmpTime = tmpTime - uilHour * 3600;
			uint uilMinute = tmpTime / 60;
			tmpTime = tmpTime - uilMinute * 60;
			uint uilSecond = tmpTime;
			// Example: 3,725 s is 1 h 2 min 5 s and uses the hour pattern with "01" and "02",
			// dropping the seconds; 125 s uses the minute pattern with "02"; 45 s shows "45".
			if (uilHour != 0)
			{
				RemainTime = String.Format(this.stringLoader.GetString("EXP_DI-EXP10_STR_11-1"), uilHour.ToString("00"), uilMinute.ToString("00"));
				// "残り時間 {0}時間{1}分"
			}
			else if (uilMinute != 0)
			{
				RemainTime = String.Format(this.stringLoader.GetString("EXP_DI-EXP10_STR_11-2"), uilMinute.ToString("00"));
				// "残り時間 {0}分"
			}
			else
			{
				RemainTime = String.Format(this.stringLoader.GetString("EXP_DI-EXP10_STR_11-3"),uilSecond.ToString("00"));
				// "残り時間 {0}秒"
			}
		
			return RemainTime;
		}
		#endregion function
	}
}
