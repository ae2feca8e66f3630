/*
 * Shows warning dialogs whose text and title are looked up by key through one shared StringLoader.
 * The warning overloads use the common library's message box with an OK button and an exclamation
 * icon. One overload formats a number into the text, and another picks the keys from a file-add
 * error code. The yes/no question uses the Windows Forms message box and returns the user's
 * choice.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using OnimushaUICommon;

namespace Exporter
{
    static class MessageBoxMgr
    {
        private static readonly StringLoader m_stringloader = new StringLoader();

        internal static void ShowWarningMessage(String infoKey, String titleKey)
        {
            String info = m_stringloader.GetString(infoKey);
            String title = m_stringloader.GetString(titleKey);
            OnimushaUICommon.MessageBox.Show(info, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        internal static void ShowWarningMessage(String infoKey, String titleKey, long argument)
        {
            // The looked-up text is used as a format string, so its {0} placeholder receives the
            // number.
            String info = string.Format(m_stringloader.GetString(infoKey), argument);
            String title = m_stringloader.GetString(titleKey);
            OnimushaUICommon.MessageBox.Show(info, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        internal static void ShowWarningMessage(ExporterWrapper.materialAddFileError error)
        {
            // All four handled errors share one title key; any other error value shows nothing.
            switch (error)
            {
                case (ExporterWrapper.materialAddFileError.MA_ERROR_FILE_ACCESS_DENIED):
                    ShowWarningMessage("EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE", "EXP_MW-EXP00_RES_1");
                    break;
                case (ExporterWrapper.materialAddFileError.MA_ERROR_FILE_NOT_FOUND):
                    ShowWarningMessage("EXP_MES_SPECIFIED_FILE_NOT_FOUND", "EXP_MW-EXP00_RES_1");
                    break;
                case (ExporterWrapper.materialAddFileError.MA_ERROR_UNEXPECTED):
                    ShowWarningMessage("EXP_MES_UNEXPECTED_ERROR", "EXP_MW-EXP00_RES_1");
                    break;
                case (ExporterWrapper.materialAddFileError.MA_ERROR_FILE_NOT_SUPPORTED):
                    ShowWarningMessage("EXP_MES_UNSUPPORTED_FILE", "EXP_MW-EXP00_RES_1");
                    break;
            }
        }

        internal static DialogResult ShowYesNoWarningMessage(String infokey, String titlekey)
        {
            // Button2 makes No the default button, so pressing Enter answers No.
            return System.Windows.Forms.MessageBox.Show(m_stringloader.GetString(infokey), m_stringloader.GetString(titlekey), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
        }
    }
}
