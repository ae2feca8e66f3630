using System;

namespace Exporter
{
    /// <summary>
    /// Onimusha State Define Enumerator
    /// </summary>
    public enum WorkState
    {
        /// <summary>
        /// The position of each entry gives its number, so adding or moving entries changes the
        /// values of the ones after it.
        /// </summary>
        Prepare,       //メイン画面
        FileConvert,   //変換処理中
        ImageCreate,   //イメージ作成中
        Buring,        //焚付　
        Completed,     //処理終了
        SureFormat,    //フォーマット確認中
        DiskError,     //イジェクトができないor ディスクに容量が残ってないなど
        UserEjectDisk, //ユーザーからイジェクト要求
        DiskSpaceNotEnough,   //容量オーバー
        BDJPlayListOverLimit, //作成したファイルの数がオーバー
        Idle
    }

    public enum PlayState
    {
        Playing=0,
        Paused,
        Stoped,
        Forward,
        Reverse,
    }

    public class AddMessageOfVideo
    {
        public float PlayRate;
        public UInt64 TimeOfSelected;
        public UInt64 VideoFrame;
    }

    /// <summary>
    /// File open dialog cancel message define.
    /// </summary>
    [FlagsAttribute]
    public enum VistaFileDialogResualt
    {
        Cancel,//On cancel button down
        OK     //On Ok button down
    }

    /// <summary>
    /// File check enum
    /// </summary>
    enum FileCheckResult
    {
        /// <summary>
        /// Unknown is -1, so the recognized kinds start at 0.
        /// </summary>
        Unknown =-1,
        MaterialFile,
        VideoFile,
        ProjectFile,
        PMBXML,
    }

    enum ParseXMLResult
    {
        ProjectError,  //读取project时发生错误
        StopAdd,       //不支持添加xml的情况
        Normal        //正常情况
    }

    enum PhotoSort
    {
        Bydate,
        Byname,
        Nochange
    }

    delegate void OutShowFileConvertUI();
}
