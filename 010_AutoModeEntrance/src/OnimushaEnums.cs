namespace AutoModeEntrance
{
    /// <summary>
    /// おにむしゃの処理モジュール
    /// </summary>
    public enum OnimushaModule
    {
        /// <summary>
        /// Values run 0 to 6 in order; the trailing numbers in the comments must stay in step if an
        /// entry is inserted.
        /// </summary>
        Still = 0,              // 静止画  0
        Disc,                   // Disc    1
        HDD,                    // HDD     2
        iLINK,                  // DV      3
        Analog,                 // アナログ4
        DLNA,                   // DLNA    5
        Common,                 // 共通    6
    }

    /// <summary>
    /// おにむしゃのタイプ
    /// </summary>
    public enum OnimushaType
    {
        /// <summary>
        /// The values are set explicitly, so reordering the entries keeps their numbers.
        /// </summary>
        IMPORTER = 0,            // 取り込み
        EXPORTER = 1,            // エクスポータ
        ONIMUSHA = 2             // おにむしゃ
    }
}
