/*
 * Groups one HDD video item's paths, split data, duration, recording time and format flags; struct
 * copies share the same ArrayLists.
 */
using System.Collections;

namespace ImporterWrapper
{
    public struct hddVideoContentInfo
    {
        public ArrayList filePaths;
        public ArrayList splitInfos;
        public long duration;
        public string recordingDateTime;
        public videoSystem videoFormat;
        public bool isMpeg2psOrAvchd;
        public bool isAVCHD;
        public int width;
    }
}
