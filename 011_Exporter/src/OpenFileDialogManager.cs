/*
 * Hands out three dialogs, one for choosing media files, one for opening a project file and one
 * for saving it. Each is created on first request, kept in a static field and returned again on
 * later calls. Filters and multiselect are set only at creation, with labels from a StringLoader
 * built in the static constructor. The initial directory and owner handle are overwritten on every
 * call, so all callers share one dialog object per kind and its most recent settings.
 */
using System;
using System.Text;

namespace Exporter
{
    public static class OpenFileDialogManager
    {
        /// <summary>
        /// Each template puts a localized label into {0}, followed by a pipe and
        /// semicolon-separated patterns. This is the description-and-pattern pair format used by
        /// Windows file dialog filters.
        /// </summary>
        const string OPENFILE_FILTER_STRING_DEFAULT = @"{0}|*.m2t;*.m2ts;*.avi;*.mpg;*.mpeg;*.mp4;*.wmv;*.mmv;*.dvr-ms;*.jpg;*.jpeg;*.tif;*.tiff;*.bmp;*.png;*.gif";
        const string OPENFILE_FILTER_STRING_VIDEO = @"{0}|*.m2t;*.m2ts;*.avi;*.mpg;*.mpeg;*.mp4;*.wmv;*.mmv;*.dvr-ms";
        const string OPENFILE_FILTER_STRING_IAMGE = @"{0}|*.jpg;*.jpeg;*.tif;*.tiff;*.bmp;*.png;*.gif";
        const string OPENFILE_FILTER_STRING_ALL = @"{0}|*.*";

        const string PROJECTFILETOUPPER = ".VCE";
        const string PROJECTFILE = "vce";
        const string PROJECTFILEFILTER = @"|*.vce";

        const string FILE_FILTER_SPLITTOR = "|";

        const bool MULTISELECT_DEFAULT = false;

        static ExporterOpenFileDialog m_ProjectFileSelectDialog;
        static ExporterOpenFileDialog m_MaterialsSelectDialog;
        static ExporterSaveFileDialog m_ProjectFileSaveDialog;
        static StringLoader loader;

        static OpenFileDialogManager()
        {
            loader = new StringLoader();
        }

        public static IOpenFileDialog GetMaterialsSelectDialog(IntPtr hwnd, string InitialDirectory)
        {
            if (null == m_MaterialsSelectDialog)
            {
                m_MaterialsSelectDialog = new ExporterOpenFileDialog();
                // The four pairs are joined with pipes in the order combined, video-only,
                // image-only and all files, so the dialog lists them in that order.
                StringBuilder filter = new StringBuilder(String.Format(OPENFILE_FILTER_STRING_DEFAULT, loader.GetString("EXP_GENERAL_FILE_OPEN_VIDEO_AND_PICT")));
                filter.Append(FILE_FILTER_SPLITTOR);
                filter.Append(String.Format(OPENFILE_FILTER_STRING_VIDEO, loader.GetString("EXP_GENERAL_FILE_OPEN_VIDEO_ONLY")));
                filter.Append(FILE_FILTER_SPLITTOR);
                filter.Append(String.Format(OPENFILE_FILTER_STRING_IAMGE, loader.GetString("EXP_GENERAL_FILE_OPEN_PICT_ONLY")));
                filter.Append(FILE_FILTER_SPLITTOR);
                filter.Append(String.Format(OPENFILE_FILTER_STRING_ALL, loader.GetString("EXP_GENERAL_FILE_OPEN_ALL_FILES")));
                m_MaterialsSelectDialog.Filter = filter.ToString();
                // Multiple selection is enabled only for materials. Both project dialogs keep
                // single selection.
                m_MaterialsSelectDialog.Multiselect = true;
            }
            // Set on every call, so each request can point the shared dialog at its own folder and
            // owner window.
            m_MaterialsSelectDialog.InitialDirectory = InitialDirectory;
            m_MaterialsSelectDialog.HWnd = hwnd;
            return m_MaterialsSelectDialog;
        }

        public static IOpenFileDialog GetProjectFileSelectDialog(IntPtr hwnd, string InitialDirectory)
        {
            if (null == m_ProjectFileSelectDialog)
            {
                m_ProjectFileSelectDialog = new ExporterOpenFileDialog();
                // The localized label is concatenated with the vce pattern, giving one filter
                // entry that shows only project files.
                m_ProjectFileSelectDialog.Filter = loader.GetString("EXP_GENERAL_FILE_DIALOG_FILTER_VCE") + PROJECTFILEFILTER;
                m_ProjectFileSelectDialog.Multiselect = false;
            }
            m_ProjectFileSelectDialog.InitialDirectory = InitialDirectory;
            m_ProjectFileSelectDialog.HWnd = hwnd;
            return m_ProjectFileSelectDialog;
        }

        public static ISaveFileDialog GetProjectFileSaveDialog(IntPtr hwnd, int projectIndex, string InitialDirectory)
        {
            if (null == m_ProjectFileSaveDialog)
            {
                m_ProjectFileSaveDialog = new ExporterSaveFileDialog();
                m_ProjectFileSaveDialog.Multiselect = false;
                m_ProjectFileSaveDialog.Filter = loader.GetString("EXP_GENERAL_FILE_DIALOG_FILTER_VCE") + PROJECTFILEFILTER;
            }
            // As with the other dialogs, the folder and owner handle are refreshed per call while
            // the filter stays as first built.
            m_ProjectFileSaveDialog.InitialDirectory = InitialDirectory;
            m_ProjectFileSaveDialog.HWnd = hwnd;
            return m_ProjectFileSaveDialog;
        }
    }
}
