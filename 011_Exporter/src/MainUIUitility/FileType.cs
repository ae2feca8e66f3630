namespace Exporter.MainUIUitility
{
    /// <summary>
    /// Media kinds of clips from SxS cards, as engine media types (the size estimate leaves them out).
    /// </summary>
    public enum FileType
    {
        SxSMPEGHD = ExporterWrapper.ExDrpMediaTypeRef.DrpMediaTypeEx,
        SxSAVC = ExporterWrapper.ExDrpMediaTypeRef.mediaNetworkXAVC,
    }
}
