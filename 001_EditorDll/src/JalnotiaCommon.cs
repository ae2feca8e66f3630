namespace Exporter
{
    /// <summary>
    /// Onimusha type define
    /// </summary>
    public enum OnimushaType
    {
        IMPORTER = 0,
        EXPORTER = 1,
    }

    /// <summary>
    /// Onimusha module define
    /// </summary>
    public enum OnimushaModule
    {
        /// <summary>
        /// These values are set by hand; adding a module must not reuse a number.
        /// </summary>
        Common = 0,     //解析DATA中不存在于其他MODULE的符号

        //软件类
        DVD = 1,      //输出DVD
        BD = 2,       //输出BD

        //便携类
        MemoryStick = 3,  //记忆棒
        Walkman = 4,      //随身听
        File = 5,         //输出文件
        PSP = 6,          //PSP 输出记忆棒
        MYLO = 7,

        //JALNOTIA module user
        DiscType = 8,
        DeviceType = 9,
    }

    public enum OutPutEnumerator
    {
        //ディスク画質
        SELECTE_DISCVIDEO = 0, 
        SELECTE_DISCVR = 1,   //DVD
        SELECTE_DISCBDMV = 2,

        //BD
        SELECTE_DISCBDAV = 3,
        SELECTE_DISCBDJAVA = 4,
        SELECTE_DISCHDMV = 5,
        SELECTE_CLICK2DVD = 6,

        //ファイル画質
        SELECTE_FILEMPEG1 = 7,//ファイル画質をVIDEO-CDに選択する
        SELECTE_FILEMPEG2 = 8,//ファイル画質をMPEG2に選択する
        SELECTE_FILEMPEG4 = 9,
        SELECTE_FILEDVCODEAVI = 10,//ファイル画質(DVCODEC)をAVIファイルに選択する

        SELECTE_FILEMICROMV = 11,
        SELECTE_FILEHDV108I = 12,
        SELECTE_FILEAVCHD108I = 13,
        SELECTE_FILEDVGATEPLUS = 14,

        //デバイス画質
        SELECTE_DEVICEMEMORYSTICK=15, //デバイスをメモリスティックに選択する
        SELECTE_DEVICEPSP = 16,       //デバイスをPSPに選択する
        SELECTE_DEVICEWALKMAN = 17,   //デバイスをWalkmanに選択する
        SELECTE_DEVICEMYLO = 18,      //デバイスをMyloに選択する
        SELECTE_NONE = 19,
    }
}
