/*
 * Runs the WPF App through the Visual Basic single-instance application base. On first start it
 * reads CapturingParameter.xml from the temp folder. It takes the AutoMode node's type attribute
 * as the input kind and its ExportType text as the output kind, then runs the matching window on
 * the single App from CurrentApp. A second launch only calls Activate on the existing App.
 */
using System.Windows;

using System.IO;

using Microsoft.VisualBasic.ApplicationServices;
using UICommon;
using OnimushaUICommon;


namespace AutoMode
{
    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        private static App app;
        string inputType;
        string outputType;
        const string xmlName = "CapturingParameter.xml";
      
        const string xmlNodePath = "PELVOVAN_VPS/AutoMode";

        const string xmlAttributeName = "type";
        const string xmlAttributeOutput = "ExportType";

        const string Analog = "Analog";
        const string Disc = "Disc";
        const string HDD = "HDD";
        const string Ilink = "iLINK";

        public SingleInstanceManager()
        {
            this.IsSingleInstance = true;
        }

        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs eventArgs)
        {
            try
            {
                // GetTempPath ends with a separator, so the file name is appended directly.
                string strXmlPath = Path.GetTempPath() + xmlName;

                XmlOperator.XMLPath = strXmlPath;

                this.inputType = XmlOperator.GetAttrivuteValue(xmlNodePath, xmlAttributeName);
                this.outputType = XmlOperator.GetNodeText(xmlNodePath, xmlAttributeOutput);

                // Matching is exact and case-sensitive; a null or unknown type falls to default,
                // shows no window and still returns true.
                switch (this.inputType)
                {
                    case Disc:
                    {
                        DiscToDiscUI objApp = new DiscToDiscUI(OnimushaModule.Disc, outputType);
                        CurrentApp.MainWindow = objApp;
                        // Application.Run blocks until the WPF app exits, so OnStartup returns
                        // only after the window closes.
                        CurrentApp.Run(objApp);

                        break;
                    }
                    case HDD:
                        {
                            DiscToDiscUI objApp = new DiscToDiscUI(OnimushaModule.HDD, outputType);
                            CurrentApp.MainWindow = objApp;
                            CurrentApp.Run(objApp);

                            break;
                        }
                    case Ilink:
                    case Analog:
                        {
                            AutoModelProgressUI objApp = new AutoModelProgressUI();
                            CurrentApp.MainWindow = objApp;
                            CurrentApp.Run(objApp);
                            break;
                        }
                    default:
                        break;
                }
            }
            catch
            {
                // Returning false tells the base class not to go on with startup.
                return false;
            }

            return true;
        }

        // return current App instance
        public static App CurrentApp
        {
            get
            {
                // Main reads this first, so InitializeComponent and Run act on the same App.
                if (app == null)
                    app = new App();

                return app;
            }
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            CurrentApp.Activate();
        }
    }
}
