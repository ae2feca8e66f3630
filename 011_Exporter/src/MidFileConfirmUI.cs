/*
 * WPF page that, when loaded, lists the file names given to its constructor and shows the
 * ConvertedFileFolder value read through RegisterEditor.
 */
namespace Exporter
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;



    public partial class MidFileConfirmUI : Page
    {
        private List<string> m_FileNameList;

        public MidFileConfirmUI(List<string> fileNameList)
        {
            InitializeComponent();

            m_FileNameList = fileNameList;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Names are added in list order at load time, so an empty list leaves the box empty.
            for (int i = 0; i < m_FileNameList.Count; i++)
                this.lsbFileName.Items.Add(m_FileNameList[i]);

            this.txtFileFolder.Text = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, "ConvertedFileFolder");
        }

    }
}
