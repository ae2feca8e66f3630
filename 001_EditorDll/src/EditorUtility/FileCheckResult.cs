namespace EditorDll.EditorUtility
{
    /// <summary>
    /// File check enum (EditorDll's own, as FileExtensionChecker is internal here; VCExporter keeps its own internal one)
    /// </summary>
    internal enum FileCheckResult
    {
        Unknown = -1,
        MaterialFile,
        VideoFile,
        ProjectFile,
    }
}
