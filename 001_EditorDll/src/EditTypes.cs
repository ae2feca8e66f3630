using System.Windows;
using System.Windows.Media.Imaging;

namespace EditorDll
{
    #region 隔变状态
    /// <summary>隔变状态</summary>
    public enum EditorPlayState
    {
        /// <summary>播放状态</summary>
        Playing,
        /// <summary>停在状态</summary>
        Paused,
        /// <summary>停在状态</summary>
        Stoped,
        /// <summary>快速前进</summary>
        FastForward,
        /// <summary>快速倒回</summary>
        FastReverse
    }

    #endregion
    

    #region 隔信息结构

    /// <summary>隔信息结构</summary>
    public struct DivisionMessage
    {
        /// <summary> 帧号 </summary>
        public int FramNo;

        /// <summary>结束帧号</summary>
        public int EndFramNo;
        
        /// <summary>TAB栏起时刻</summary>
        public int InTime;

        /// <summary>TAB栏终端时刻</summary>
        public int OutTime;

        /// <summary>标记 </summary>
        public bool Marked;

        /// <summary>略图</summary>
        public BitmapSource Thumbnail;
    }
    #endregion

}
