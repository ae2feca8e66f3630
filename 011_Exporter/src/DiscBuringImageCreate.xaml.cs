/*
 * Code-behind for a progress page with one bar. UpdateProgress sets the bar and the percent text
 * from the caller's value. It formats the remaining seconds with a localized pattern chosen by the
 * largest nonzero unit: hours with minutes, minutes alone, or seconds alone.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
namespace Exporter
{
	public partial class DiscBuringImageCreate : Page
	{
		StringLoader stringLoader;
		#region constructor
		public DiscBuringImageCreate()
		{
			InitializeComponent();
			this.stringLoader = (StringLoader)((ObjectDataProvider)
									   App.Current.Resources["StringLoaderKey"]).Data;
		}
		#endregion constructor

		#region function
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.proMini.Maximum = 100;
			this.proMini.Minimum = 0;
		}

		/// <summary>
		/// Update the progress state
		/// </summary>
		/// <param name="currentvalue"></param>
		/// <param name="timeRemain"></param>
		public void UpdateProgress(int currentvalue, uint timeRemain)
		{
			// The percent text shows the value exactly as given, while the bar's value is kept
			// within the 0 to 100 range that OnLoaded sets.
			this.proMini.Value = currentvalue;
			this.txtFinishedPercent.Text = String.Format("{0:D}%", currentvalue);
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
			// Only the leading unit's pattern is used: 59 s shows "59" in the seconds pattern, 60
			// s shows "01" in the minute pattern, and 3,600 s shows "01" and "00" in the hour
			// pattern.
			if (uilHour != 0)
			{
				RemainTime = String.Format(this.stringLoader.GetString("EXP_DI-EXP05_RES_21_1"), uilHour.ToString("00"), uilMinute.ToString("00"));
				//Time remaining 
				//downhour(hh) : min(mm)
			}
			else if (uilMinute != 0)
			{
				RemainTime = String.Format(this.stringLoader.GetString("EXP_DI-EXP05_RES_21_2"), uilMinute.ToString("00"));
				//Time remaining 
				//downmin(mm)
			}
			else
			{
				RemainTime = String.Format(this.stringLoader.GetString("EXP_DI-EXP05_RES_21_3"), uilSecond.ToString("00"));
				//Time remaining 
				//downsecond(ss)
			}
	
			return RemainTime;
		}
		#endregion function
	}
}
