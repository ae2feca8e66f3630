using System;
using System.Collections;

namespace ExporterWrapper
{
    /// <summary>
    /// Memory Stick / PSP export: videos (ONI_INPUT_WRAPPER) and images (file names) are written
    /// to the device; status comes back through the attached CExporterCallback.
    /// </summary>
    public partial class CMSExporterWrapper
    {
        MSExporterEngine m_engine = new MSExporterEngine();

        public void AttachNotify(CExporterCallback notify)
        {
            m_engine.Callback = notify;
        }

        /// <summary>
        /// Starts a new output for the device type given (0 Memory Stick, 1 PSP, 2 Mylo).
        /// </summary>
        public void Init(uint deviceType)
        {
            m_engine.Sources.Clear();
            m_engine.DeviceType = deviceType;
        }

        public void SetVideoSource(ArrayList videoSource)
        {
            m_engine.Sources.AddRange(videoSource);
        }

        public void SetImageSource(ArrayList imageSource)
        {
            m_engine.Sources.AddRange(imageSource);
        }

        public void StartOutput()
        {
            m_engine.Start();
        }

        public void StopOutput()
        {
            m_engine.Stop();
        }

        public void GetErrorFiles(ArrayList errorFiles)
        {
            errorFiles.AddRange(m_engine.ErrorFiles);
        }
    }
}
