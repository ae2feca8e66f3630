/*
 * Builds message records that pair a file name with localized text looked up by a string key, and
 * keeps a process-wide collection that AddFileInfo appends to. The error overload maps four
 * add-file error codes to their message keys.
 */
using ExporterWrapper;
using Exporter.FileExportCollections;

namespace EditorDll.EditorUtility
{
    internal static class FileExporterInfoFactory
    {
        private static readonly StringLoader stringloader = StringLoaderCreator.GetStringLoader;

        private static FileExporterCollection fileExporterCollection = new FileExporterCollection();

        internal static FileExporterInfo GetFileInfo(string key, string fileName)
        {
            // The key is resolved through the shared string loader on each call; the file name is
            // passed through unchanged.
            FileExporterInfo fileExporterInfo = new FileExporterInfo(fileName, stringloader.GetString(key));

            return fileExporterInfo;
        }

        internal static FileExporterInfo GetFileInfo(materialAddFileError error, string fileName)
        {
            FileExporterInfo fileExporterInfo = null;

            // Any error value other than these four leaves the result null, so callers must check
            // it before use.
            switch (error)
            {
                case materialAddFileError.MA_ERROR_FILE_ACCESS_DENIED:
                    //不能访问指定目录下的文件
                    fileExporterInfo = GetFileInfo("EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE_S", fileName);
                    break;
                case materialAddFileError.MA_ERROR_FILE_NOT_FOUND:
                    //指定的文件不存在
                    fileExporterInfo = GetFileInfo("EXP_MES_SPECIFIED_FILE_NOT_FOUND_S", fileName);
                    break;
                case materialAddFileError.MA_ERROR_UNEXPECTED:
                    //意料之外的错误
                    fileExporterInfo = GetFileInfo("EXP_MES_UNEXPECTED_ERROR_S", fileName);
                    break;
                case materialAddFileError.MA_ERROR_FILE_NOT_SUPPORTED:
                    //不支持的文件
                    fileExporterInfo = GetFileInfo("EXP_MES_UNSUPPORTED_FILE", fileName);
                    break;
            }

            return fileExporterInfo;
        }


        /// <summary>
        /// Both overloads append to the same static collection, which every caller shares for as
        /// long as the type lives.
        /// </summary>
        internal static void AddFileInfo(string key, string fileName)
        {
            fileExporterCollection.Add(GetFileInfo(key, fileName));
        }

        internal static void AddFileInfo(FileExporterInfo fileExporterInfo)
        {
            fileExporterCollection.Add(fileExporterInfo);
        }
    }
}
