/*
 * Builds FileExporterInfo records that pair a file name with a localized message and can collect
 * them in one static FileExporterCollection. A native add-file error code is first mapped to a
 * message key. That key is resolved through a StringLoader the class creates itself, and the
 * resulting record can be appended to the shared collection.
 */
namespace Exporter {

    #region

    using Exporter.FileExportCollections;

    using ExporterWrapper;

    #endregion

    internal static class FileExporterInfoFactory {
        #region

        private static readonly StringLoader m_stringloader = new StringLoader();


         /// <summary>
         /// Shared by every caller for the life of the process, and AddFileInfo only appends, so
         /// entries accumulate across uses.
         /// </summary>
         private static FileExporterCollection fileExporterCollection = new FileExporterCollection();
      

        #endregion

        #region

        internal static FileExporterInfo GetFileInfo(string key, string fileName) {
            FileExporterInfo fileExporterInfo = new FileExporterInfo(fileName, m_stringloader.GetString(key));
            return fileExporterInfo;
        }

        /// <summary>
        /// Each known materialAddFileError selects its own message key, and any other value falls
        /// back to the unexpected-error key also used by MA_ERROR_UNEXPECTED, so the result is
        /// never null.
        /// </summary>
        internal static FileExporterInfo GetFileInfo(materialAddFileError error, string fileName) {
            FileExporterInfo fileExporterInfo = null;
            switch (error) {
                case materialAddFileError.MA_ERROR_FILE_ACCESS_DENIED:
                    fileExporterInfo = GetFileInfo("EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE_S", fileName);
                    break;
                case materialAddFileError.MA_ERROR_FILE_NOT_FOUND:
                    fileExporterInfo = GetFileInfo("EXP_MES_SPECIFIED_FILE_NOT_FOUND_S", fileName);
                    break;
                case materialAddFileError.MA_ERROR_UNEXPECTED:
                    fileExporterInfo = GetFileInfo("EXP_MES_UNEXPECTED_ERROR_S", fileName);
                    break;
                case materialAddFileError.MA_ERROR_FILE_NOT_SUPPORTED:
                    fileExporterInfo = GetFileInfo("EXP_MES_UNSUPPORTED_FILE_S", fileName);
                    break;
                default:
                    fileExporterInfo = GetFileInfo("EXP_MES_UNEXPECTED_ERROR_S", fileName);
                    break;
            }

            return fileExporterInfo;
        }

        internal static void AddFileInfo(string key, string fileName) {
            fileExporterCollection.Add(GetFileInfo(key, fileName));
        }

        internal static void AddFileInfo(FileExporterInfo fileExporterInfo) {
            fileExporterCollection.Add(fileExporterInfo);
        }

        #endregion
    }
}
