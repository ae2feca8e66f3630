using System;
using System.Collections;

namespace ExporterWrapper
{
    /// <summary>
    /// File export (ONI_INPUT_WRAPPER items): progress comes back through the attached
    /// FileExporterCallbackRef.
    /// </summary>
    public partial class CFileExporterWrapper
    {
        FileExporterEngine m_engine = new FileExporterEngine();

        public void AttachNotify(FileExporterCallbackRef notify)
        {
            m_engine.Callback = notify;
        }

        public void DetachNotify()
        {
            m_engine.Callback = null;
        }

        public fileExporterInitErrorCode Initialize(ArrayList inputs)
        {
            return m_engine.Initialize(inputs);
        }

        public void Execute(ArrayList inputs)
        {
            m_engine.Execute(inputs);
        }

        public void StopOutput()
        {
            m_engine.Stop();
        }

        /// <summary>
        /// Hardware transcoding; the stand-in engine has no transcoder board, so it is ignored.
        /// </summary>
        public void SetTsubakiFlags(bool useTsubaki)
        {
        }

        /// <summary>
        /// Waits until the running export has ended.
        /// </summary>
        public void WaitForTsubakiTransformComplete()
        {
            m_engine.Wait();
        }

        /// <summary>
        /// Opens the exported DV project in the separate DV editing program; false when it is not
        /// installed or there is no project.
        /// </summary>
        public bool StartDVgatePlus()
        {
            return m_engine.StartDVProjectProgram();
        }

        /// <summary>
        /// The bitrate the export uses: the highest bitrate among the clips (VideoInfoOfUILayer).
        /// </summary>
        public static ulong CalculateBitrateForMpeg2Ex(ArrayList videoInfoList, bool isNTSC)
        {
            ulong bitrate = 0;
            foreach (VideoInfoOfUILayer info in videoInfoList)
            {
                bitrate = Math.Max(bitrate, info.bitrate);
            }
            return bitrate;
        }

        public static ulong CalculateBitrateForAvchdEx(ArrayList videoInfoList, bool isNTSC)
        {
            return CalculateBitrateForMpeg2Ex(videoInfoList, isNTSC);
        }
    }
}
