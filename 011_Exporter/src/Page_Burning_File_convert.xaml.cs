/*
 * Shows conversion progress on two bars, a current one and a total one. Callers push values
 * through UpdateProgress, and the total bar only moves forward, with the last accepted value kept
 * in midValue.
 */
namespace Exporter {
    #region

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    #endregion

    /// <summary>
    /// Interaction logic for DiscBuringFileConvert.xaml
    /// </summary>
    public partial class DiscBuringFileConvert : Page {
        #region

        private readonly StringLoader stringLoader;

        #endregion

        /// <summary>
        /// 记录上次的进度值
        /// </summary>
        private uint midValue = 0;

        /// <summary>
        /// Initializes a new instance of the DiscBuringFileConvert class.
        /// </summary>
        public DiscBuringFileConvert() {
            this.InitializeComponent();
            this.stringLoader = (StringLoader)((ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            this.proMini.Maximum = 100;
            this.proMini.Minimum = 0;
        }

        /// <summary>
        /// 以时分秒的格式显示剩余时间
        /// </summary>
        /// <param name="ulRemainTime">总的毫秒数</param>
        private string GetRemainTime(uint ulRemainTime)
        {
            string strRemainTime = "";
            uint ulTemp = ulRemainTime;
            // Splits milliseconds into whole hours, minutes and seconds: 3,725,000 ms gives 1 h,
            // the remaining 125,000 gives 2 min, and the remaining 5,000 gives 5 s.
            uint ulHour = ulTemp / 3600000;
            ulTemp = ulTemp - ulHour * 3600000;
            uint ulMinute = ulTemp / 60000;
            ulTemp = ulTemp - ulMinute * 60000;
            uint ulSecond = ulTemp / 1000;

            // Only the largest nonzero unit picks the format, so with hours present, minutes are
            // shown and seconds are dropped, and under one minute 800 ms shows as 00.
            if (ulHour != 0)
            {
                strRemainTime = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_7-1"), ulHour.ToString("00"), ulMinute.ToString("00"));
            }
            else if (ulMinute != 0)
            {
                strRemainTime = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_7-2"), ulMinute.ToString("00"));
            }
            else
            {
                strRemainTime = string.Format(this.stringLoader.GetString("EXP_DI-EXP11_STR_7-3"), ulSecond.ToString("00"));
            }

            return strRemainTime;
        }

        public void UpdateProgress(int currentvalue, uint timeRemain, uint totalvalue) {
            this.proMini.Value = currentvalue;

            this.txtFinishedPercent.Text = string.Format("{0:D}%", currentvalue);

            // Rejects a total that falls below the last accepted value or exceeds 100, so the
            // total bar and its text never step back; after 40, a later 35 is ignored.
            if (totalvalue >= this.midValue && totalvalue <= 100) {
                this.proTotal.Value = totalvalue;
                this.txtTotalPercent.Text = string.Format("{0:D}%", totalvalue);
                this.midValue = totalvalue;
            }
        }
    }
}
