/*
 * Progress page whose five properties are set from code and read by XAML bindings. Each setter
 * stores the value as given and raises PropertyChanged with the property's name, which is how
 * bound controls refresh. The double progress values get no range check. The percent and
 * remaining-time values are already-formatted text.
 */
using System;
using System.Windows.Controls;
using System.ComponentModel;

namespace Exporter
{
    /// <summary>
    /// The converting step of the file export progress window (its sibling FileExportOutPut shows
    /// the writing step).
    /// </summary>
    public partial class FileExportFileConvert : Page, INotifyPropertyChanged
    {
        public FileExportFileConvert()
        {
            // Loads the page's XAML, which creates the controls bound to the properties below.
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Copying the handler first keeps a subscriber that leaves between the check and the
            // call from causing a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private double m_subProgress;
        public double SubProgress
        {
            get { return m_subProgress; }
            // Raises the event even when the value is unchanged, so every set refreshes the
            // bindings.
            set { m_subProgress = value; OnPropertyChanged("SubProgress"); }
        }

        private double m_mainProgress;
        public double MainProgress
        {
            get { return m_mainProgress; }
            set { m_mainProgress = value; OnPropertyChanged("MainProgress"); }
        }

        private string m_singleFilePercent;
        public string SingleFilePercent
        {
            get { return m_singleFilePercent; }
            set { m_singleFilePercent = value; OnPropertyChanged("SingleFilePercent"); }
        }

        private string m_totalPercent;
        public string TotalPercent
        {
            get { return m_totalPercent; }
            set { m_totalPercent = value; OnPropertyChanged("TotalPercent"); }
        }

        private string m_remainTime;
        public string RemainTime
        {
            get { return m_remainTime; }
            set { m_remainTime = value; OnPropertyChanged("RemainTime"); }
        }
    }
}
