/*
 * Code-behind for the export progress page. It exposes per-file and overall progress, their
 * percentage texts and the remaining-time text as bindable properties. Each setter stores the
 * value and raises PropertyChanged with its own property name, so bound controls refresh on every
 * assignment.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.ComponentModel;

namespace Exporter
{
    public partial class FileExportOutPut : Page, INotifyPropertyChanged
    {
        private StringLoader stringLoader;

        /// <summary>
        /// The string loader is read from the application resource StringLoaderKey before
        /// InitializeComponent runs. If that resource is absent or is not an ObjectDataProvider,
        /// the constructor throws and the page is never built.
        /// </summary>
        public FileExportOutPut()
        {
            stringLoader = (StringLoader)((ObjectDataProvider)Application.Current.Resources["StringLoaderKey"]).Data;
            InitializeComponent();
        }

        private void On_Loaded(object sender, RoutedEventArgs e)
        { }

        #region 绑定

        public event PropertyChangedEventHandler PropertyChanged;

        // Invoke the eventhandler with specified sender
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Copying the event into a local first means a handler removed on another thread
            // between the null check and the call cannot leave a null delegate being invoked. Null
            // or empty property names are never raised.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (!String.IsNullOrEmpty(propertyName) && handler != null)
            {
                // Handlers run synchronously on the calling thread, in the order of setter calls.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private double m_subProgress;
        public double SubProgress
        {
            get { return m_subProgress; }
            set
            {
                // There is no equality check, so assigning the same value still notifies; the
                // setters below behave the same way.
                m_subProgress = value;
                OnPropertyChanged("SubProgress");
            }
        }
        private double m_MainProgress;
        public double MainProgress
        {
            get { return m_MainProgress; }
            set
            {
                m_MainProgress = value;
                OnPropertyChanged("MainProgress");
            }
        }

        private string m_singleFilePercent;
        public String SingleFilePercent
        {
            get { return m_singleFilePercent; }
            set
            {
                m_singleFilePercent = value;
                OnPropertyChanged("SingleFilePercent");
            }
        }

        private string m_totalPercent;
        public string TotalPercent
        {
            get { return m_totalPercent; }
            set { m_totalPercent = value;
            OnPropertyChanged("TotalPercent");
            }
        }

        private string m_remainTime;
        public string RemainTime
        {
            get { return m_remainTime; }
            set { m_remainTime = value; OnPropertyChanged("RemainTime"); }
        }
        #endregion
    }
}
