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
        /// Starts a new output for the device type given (1 Memory Stick, 2 PSP); the stand-in
        /// writes both to its MemoryStick folder.
        /// </summary>
        public void Init(uint deviceType)
        {
            m_engine.Sources.Clear();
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
