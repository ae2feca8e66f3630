/*
 * Seeds and repairs the exporter's stored settings, and copies a few of them onto this window and
 * into member fields. Most methods follow one pattern: read one key from a module section through
 * RegisterEditor, and write a fixed default only when the read returns null, so a value already
 * saved survives untouched. The folder methods also replace a stored path whose directory does not
 * exist. The converted-file methods keep a per-user copy and a common copy of a path in step. The
 * window methods move the saved position and size onto this window. Methods with a try block pass
 * any exception to STrace.ExceptionErrorTrace and return normally, so a failed step leaves
 * whatever state was reached before it.
 */
using ExporterWrapper;
using FolderSelector;
using System;
using System.IO;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Exporter
{
    public partial class MainUI : Window
    {
        /// <summary>
        /// Seeds FILETYPE in the File section with 2 when the key is absent. The test is against
        /// null only, so a key that exists with any text, even an empty string, is kept as it is
        /// and no range check is made on it.
        /// </summary>
        private void InitRegister_FileType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE, 2);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds ASSEMBLEFILE with 0 under the same absent-only rule, so a stored 1 or any other
        /// value is never reset here.
        /// </summary>
        private void InitRegister_AssembleFile()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, ASSEMBLEFILE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, ASSEMBLEFILE, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Loads display flags and install checks into fields rather than seeding keys. There is no
        /// try block, so an exception from RegisterEditor or from either wrapper reaches the
        /// caller, and fields assigned before the failure keep their new values.
        /// </summary>
        private void InitRegister_ShowMenu()
        {
            // Only the exact text "1" turns the flag on. Null, "0", " 1" or any other text leaves
            // the flag false, so a missing key behaves like an explicit "0".
            if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, "ShowMenu") == "1")
            {
                m_isShowPSP = true;
            }
            else
            {
                m_isShowPSP = false;
            }

            // Same exact-text test for the second module's ShowMenu key; the two flags are read
            // independently.
            if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, "ShowMenu") == "1")
            {
                m_isShowMYLO = true;
            }
            else
            {
                m_isShowMYLO = false;
            }

            // A new wrapper instance is created just for these two install checks and is not kept
            // in a field.
            var exporterUtilityTool = new IExporterUtilityToolWrapper();
            m_isInstalledDVgatePlus = exporterUtilityTool.HasSetupDvgatePlus();
            m_isInstalledCTDBD = exporterUtilityTool.HasSetupClickToDVDBD();
            // The third install flag comes from CheckCTDExist in this class rather than from the
            // wrapper.
            m_isInstalledCToD = CheckCTDExist();

			// Starts from kType_None so the mask has a defined value before GetUsableThemes fills
			// it through the ref argument.
			discThemeType usableThemes = discThemeType.kType_None;
			CIDiscExporterWrapper.GetUsableThemes(ref usableThemes);
			// Each bit is tested on its own, so several metadata flags can be raised together. For
			// example, a mask holding the Video and BDJ bits sets m_isInstallMetaDataVideo and
			// m_isInstallMetaDataBDJ. These three fields are only ever set to true here; a clear
			// bit leaves its field with whatever value it held before the call.
			if ((usableThemes & discThemeType.kType_Video) != 0) // has DVD MetaData
			{
				m_isInstallMetaDataVideo = true;
			}
			if ((usableThemes & discThemeType.kType_BDHDMV) != 0) // has BD(HDMV) MetaData
			{
				m_isInstallMetaDataBDHDMV = true;
			}
			if ((usableThemes & discThemeType.kType_BDJ) != 0) // has BD-J MetaData
			{
				m_isInstallMetaDataBDJ = true;
			}
        }

        /// <summary>
        /// Clears ASSEMBLEDFILENAME when the stored text has exactly the shape four digits, hyphen,
        /// two digits, hyphen, two digits. Any other non-empty value, an empty value and a missing
        /// key are all left as they are.
        /// </summary>
        private void InitRegister_AssembledFileName()
        {
            try
            {
                // Anchored at both ends, so "1234-56-78" matches but "1234-56-78a" or
                // "x1234-56-78" do not. The digits are not checked as a real calendar value.
                string pattern = @"^\d{4}-\d{2}-\d{2}$";
                string read = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, ASSEMBLEDFILENAME);
                // IsNullOrEmpty is tested first so Regex.IsMatch is never handed null, which would
                // throw ArgumentNullException.
                if (!string.IsNullOrEmpty(read) && System.Text.RegularExpressions.Regex.IsMatch(read, pattern))
                {
                    // The key is overwritten with an empty string rather than removed.
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, ASSEMBLEDFILENAME, string.Empty);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds FILENAMEENABLED with 0 when absent.
        /// </summary>
        private void InitRegister_FileNameEnabled()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, FILENAMEENABLED) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILENAMEENABLED, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        private void InitRegister_FileNamePrefix()
        {
            try
            {
                string pattern = @"^\d{4}-\d{2}-\d{2}$";
                string read = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, FILENAMEPREFIX);
                if (string.IsNullOrEmpty(read) && System.Text.RegularExpressions.Regex.IsMatch(read, pattern))
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILENAMEPREFIX,
                        System.DateTime.Today.ToString("yyyy-MM-dd"));
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds FILENAMESTARTNUMBER with 1 when absent; a stored value is not checked for being a
        /// number.
        /// </summary>
        private void InitRegister_FileNameStartNumber()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, FILENAMESTARTNUMBER) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, FILENAMESTARTNUMBER, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// The AVI pair seeds aspect ratio with 1 here and audio type with 2 below. The numbers are
        /// written as given; what each one selects is decided by the code that reads these keys.
        /// </summary>
        private void InitRegister_AVIAspectRatio()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, AVIASPECTRATIO) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, AVIASPECTRATIO, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds AVIAUDIOTYPE with 2 when absent.
        /// </summary>
        private void InitRegister_AVIAudioType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, AVIAUDIOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, AVIAUDIOTYPE, 2);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// All three MPEG1 keys default to 0, while the MPEG2 group that follows uses 5, 1, 3 and 0
        /// for bitrate, aspect ratio, audio type and field order.
        /// </summary>
        private void InitRegister_MPEG1Bitrate()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, MPEG1BITRATE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, MPEG1BITRATE, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds MPEG1ASPECTRATIO with 0 when absent.
        /// </summary>
        private void InitRegister_MPEG1AspectRatio()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, MPEG1ASPECTRATIO) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, MPEG1ASPECTRATIO, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds MPEG1AUDIOTYPE with 0 when absent.
        /// </summary>
        private void InitRegister_MPEG1AudioType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, MPEG1AUDIOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, MPEG1AUDIOTYPE, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds MPEG2BITRATE with 5 when absent.
        /// </summary>
        private void InitRegister_MPEG2Bitrate()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, MPEG2BITRATE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, MPEG2BITRATE, 5);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds MPEG2ASPECTRATIO with 1 when absent.
        /// </summary>
        private void InitRegister_MPEG2AspectRatio()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, MPEG2ASPECTRATIO) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, MPEG2ASPECTRATIO, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds MPEG2AUDIOTYPE with 3 when absent.
        /// </summary>
        private void InitRegister_MPEG2AudioType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, MPEG2AUDIOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, MPEG2AUDIOTYPE, 3);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds MPEG2FIELDORDER with 0 when absent.
        /// </summary>
        private void InitRegister_MPEG2FieldOrder()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, MPEG2FIELDORDER) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, MPEG2FIELDORDER, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// The MICROMV pair seeds audio type with 0 and aspect ratio with 1, the same defaults as
        /// the HDV pair below.
        /// </summary>
        private void InitRegister_MICROMVAudioType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, MICROMVAUDIOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, MICROMVAUDIOTYPE, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds MICROMVASPECTRATIO with 1 when absent.
        /// </summary>
        private void InitRegister_MICROMVAspectRatio()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, MICROMVASPECTRATIO) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, MICROMVASPECTRATIO, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds HDVAUDIOTYPE with 0 when absent.
        /// </summary>
        private void InitRegister_HDVAudioType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, HDVAUDIOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, HDVAUDIOTYPE, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds HDVASPECTRATIO with 1 when absent.
        /// </summary>
        private void InitRegister_HDVAspectRatio()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, HDVASPECTRATIO) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, HDVASPECTRATIO, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// The AVCHD group defaults bitrate to 5, audio type to 2 and aspect ratio to 1.
        /// </summary>
        private void InitRegister_AVCHDBitrate()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, AVCHDBITRATE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, AVCHDBITRATE, 5);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds AVCHDAUDIOTYPE with 2 when absent.
        /// </summary>
        private void InitRegister_AVCHDAudioType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, AVCHDAUDIOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, AVCHDAUDIOTYPE, 2);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds AVCHDASPECTRATIO with 1 when absent.
        /// </summary>
        private void InitRegister_AVCHDAspectRatio()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, AVCHDASPECTRATIO) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, AVCHDASPECTRATIO, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// The MP4 group defaults bitrate to 0, aspect ratio to 1 and audio type to 0.
        /// </summary>
        private void InitRegister_MP4Bitrate()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, MP4BITRATE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, MP4BITRATE, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds MP4ASPECTRATIO with 1 when absent.
        /// </summary>
        private void InitRegister_MP4AspectRatio()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, MP4ASPECTRATIO) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, MP4ASPECTRATIO, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds MP4AUDIOTYPE with 0 when absent.
        /// </summary>
        private void InitRegister_MP4AudioType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, MP4AUDIOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, MP4AUDIOTYPE, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// Seeds DVPPROJECTFILETYPE with 0 in the File section when absent.
        /// </summary>
        private void InitRegister_DVPProjectFileType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, DVPPROJECTFILETYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, DVPPROJECTFILETYPE, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// Falls back to the user's Personal folder in two cases: the key is absent, or the stored
        /// path is not an existing directory. Directory.Exists also returns false for an empty or
        /// malformed path, so those values are replaced too. A path that names an existing
        /// directory is left alone.
        /// </summary>
        private void InitRegister_DVPProjectFileOutputFolder()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, DVPPROJECTFILEOUTPUTFOLDER) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, DVPPROJECTFILEOUTPUTFOLDER,
                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                }
                else if (!System.IO.Directory.Exists(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, DVPPROJECTFILEOUTPUTFOLDER)))
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, DVPPROJECTFILEOUTPUTFOLDER,
                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        private void InitRegister_DVPProjectFileOutputFile()
        {
        }
        /// <summary>
        /// Defaults to 0, whereas the matching LAUNCHCTDAFTEREXPORT key in the DVD section defaults
        /// to 1.
        /// </summary>
        private void InitRegister_LaunchDVPAfterExport()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, LAUNCHDVPAFTEREXPORT) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, LAUNCHDVPAFTEREXPORT, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// The DVD drive and title keys are seeded with empty text rather than a number.
        /// </summary>
        private void InitRegisterDVD_Drive()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, DRIVE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, DRIVE, "");
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds the DVD TITLE key with empty text when absent.
        /// </summary>
        private void InitRegisterDVD_Title()
        {
            try
            { 
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, TITLE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, TITLE, "");
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// DISCTYPE has its own DiscType section and is seeded with the string "0", not the integer
        /// overload used for most other keys.
        /// </summary>
        private void InitRegister_DiscType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DiscType, DISCTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DiscType, DISCTYPE, "0");
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// DEVICETYPE likewise has its own DeviceType section and gets the string "0".
        /// </summary>
        private void InitRegister_DeviceType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DeviceType, DEVICETYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DeviceType, DEVICETYPE,"0");
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// ADJUSTMENT sits in the DVD section and defaults to the integer 0.
        /// </summary>
        private void InitRegisterDVD_Adjustment()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, ADJUSTMENT) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, ADJUSTMENT,0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// This project-file type is kept in the DVD section, not the File section used by
        /// DVPPROJECTFILETYPE; it defaults to 0.
        /// </summary>
        private void InitRegister_CtDProjectFileType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, CTDPROJECTFILETYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, CTDPROJECTFILETYPE, 0);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// Same two-case fallback to the Personal folder as the DVP output folder, but for the key
        /// in the DVD section.
        /// </summary>
        private void InitRegister_CtDProjectFileFolder()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, CTDPROJECTFILEFOLDER) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, CTDPROJECTFILEFOLDER,
                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                }
                else if (!System.IO.Directory.Exists(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, CTDPROJECTFILEFOLDER)))
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, CTDPROJECTFILEFOLDER,
                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        private void InitRegister_CtDProjectFileName()
        {
        }
        /// <summary>
        /// Defaults to 1 when absent; an existing 0 is kept.
        /// </summary>
        private void InitRegister_LaunchCtdAfterExport()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.DVD, LAUNCHCTDAFTEREXPORT) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.DVD, LAUNCHCTDAFTEREXPORT, 1);
                }
            }
            catch(Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }//LaunchCtDAfterExport

        /// <summary>
        /// The BD section gets the same empty-text defaults for DRIVE and TITLE as the DVD section.
        /// </summary>
        private void InitRegister_BD_Drive()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.BD, DRIVE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.BD, DRIVE, "");
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds the BD TITLE key with empty text when absent.
        /// </summary>
        private void InitRegister_BD_Title()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.BD, TITLE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.BD, TITLE, "");
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Each of the four device sections that follow gets the same four keys with the same
        /// defaults: DRIVE as empty text, VIDEOTYPE 0, VIDEOASPECT 1 and PHOTOTYPE 0.
        /// </summary>
        private void InitRegister_MS_Drive()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, DRIVE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, DRIVE, "");
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds VIDEOTYPE with 0 in this section when absent.
        /// </summary>
        private void InitRegister_MS_VideoType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, VIDEOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, VIDEOTYPE, 0);
                }

            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds VIDEOASPECT with 1 in this section when absent.
        /// </summary>
        private void InitRegister_MS_VideoAspect()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, VIDEOASPECT) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, VIDEOASPECT, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds PHOTOTYPE with 0 in this section when absent.
        /// </summary>
        private void InitRegister_MS_PhotoType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, PHOTOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, PHOTOTYPE, 0);
                }

            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Second device section: DRIVE seeded with empty text.
        /// </summary>
        private void InitRegister_WALKMAN_Drive()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Walkman, DRIVE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Walkman, DRIVE, "");
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds VIDEOTYPE with 0 in the second device section when absent.
        /// </summary>
        private void InitRegister_WALKMAN_VideoType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Walkman, VIDEOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Walkman, VIDEOTYPE, 0);
                }

            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds VIDEOASPECT with 1 in the second device section when absent.
        /// </summary>
        private void InitRegister_WALKMAN_VideoAspect()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Walkman, VIDEOASPECT) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Walkman, VIDEOASPECT, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds PHOTOTYPE with 0 in the second device section when absent.
        /// </summary>
        private void InitRegister_WALKMAN_PhotoType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Walkman, PHOTOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Walkman, PHOTOTYPE, 0);
                }

            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// Third device section, the same one whose ShowMenu key InitRegister_ShowMenu reads.
        /// </summary>
        private void InitRegister_PSP_Drive()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, DRIVE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, DRIVE, "");
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds VIDEOTYPE with 0 in the third device section when absent.
        /// </summary>
        private void InitRegister_PSP_VideoType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, VIDEOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, VIDEOTYPE, 0);
                }

            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds VIDEOASPECT with 1 in the third device section when absent.
        /// </summary>
        private void InitRegister_PSP_VideoAspect()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, VIDEOASPECT) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, VIDEOASPECT, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds PHOTOTYPE with 0 in the third device section when absent.
        /// </summary>
        private void InitRegister_PSP_PhotoType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, PHOTOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, PHOTOTYPE, 0);
                }

            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// Fourth device section, also read for ShowMenu.
        /// </summary>
        private void InitRegister_MYLO_Drive()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, DRIVE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, DRIVE, "");
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds VIDEOTYPE with 0 in the fourth device section when absent.
        /// </summary>
        private void InitRegister_MYLO_VideoType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, VIDEOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, VIDEOTYPE, 0);
                }

            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds VIDEOASPECT with 1 in the fourth device section when absent.
        /// </summary>
        private void InitRegister_MYLO_VideoAspect()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, VIDEOASPECT) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, VIDEOASPECT, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Seeds PHOTOTYPE with 0 in the fourth device section when absent.
        /// </summary>
        private void InitRegister_MYLO_PhotoType()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, PHOTOTYPE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, PHOTOTYPE, 0);
                }

            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// With no stored X position, asks WPF to centre the window and stores the current Left as
        /// an int. Convert.ToInt32 rounds halves to even, so 100.5 is stored as 100 and 101.5 as
        /// 102. With a stored value, Left is restored from it.
        /// </summary>
        private void InitRegister_WindowXPosition()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWXPOSITION) == null)
                {
                    // WindowStartupLocation only affects where the window opens if it is set
                    // before the window is shown. The Left stored next is whatever the property
                    // holds at this moment, not the centred position.
                    this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWXPOSITION,
                        System.Convert.ToInt32(this.Left));
                }
                else
                {
                    // A stored value that double.Parse cannot read throws FormatException. The
                    // catch logs it and Left keeps its previous value.
                    this.Left = double.Parse(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWXPOSITION));
                    // The parsed value is kept only when it lies strictly between 0 and the
                    // primary screen's working-area width; anything else puts the window at 0.
                    // With a width of 1920, 300 stays 300, while 2500 and -40 both become 0. The
                    // width is turned into text and parsed back, which gives the same number.
                    this.Left = (this.Left > 0 && this.Left <
                        double.Parse((System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width).ToString())) ? this.Left : 0;
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Mirror of the X position logic for Top, using the working-area height as the upper
        /// bound.
        /// </summary>
        private void InitRegister_WindowYPosition()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWYPOSITION) == null)
                {
                    this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWYPOSITION,
                        System.Convert.ToInt32(this.Top));
                }
                else
                {
                    this.Top = double.Parse(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWYPOSITION));
                    // The bound is strictly between 0 and the height. With a height of 1040, 500
                    // stays 500 and 1200 becomes 0.
                    this.Top = (this.Top > 0 && this.Top <
                        double.Parse(((System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height)).ToString())) ? this.Top : 0;
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// With no stored width, the rounded MinWidth is written and Width is set to MinWidth
        /// itself. A MinWidth of 800.6 stores 801 but sets Width to 800.6. Otherwise Width is
        /// restored from the stored text.
        /// </summary>
        private void InitRegister_WindowXSize()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWXSIZE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWXSIZE,
                        System.Convert.ToInt32(this.MinWidth));
                    this.Width = this.MinWidth;
                }
                else
                {
                    // The check is a plain text comparison with the current culture's string for
                    // NaN, made before double.Parse gets the value. Any other text that parses
                    // still goes straight to Width.
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWXSIZE) == double.NaN.ToString())
                    {
                        //Width が NaN の場合はその値を保持、Register には保存しない（保存しない方が安全だと思うので）
                        return;
                    }
                    // No range check is made here, unlike the position methods; WPF's own MinWidth
                    // and MaxWidth still limit the size the window actually takes.
                    this.Width = double.Parse(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWXSIZE));
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// Mirror of the width logic for Height, using MinHeight as the default.
        /// </summary>
        private void InitRegister_WindowYSize()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWYSIZE) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWYSIZE,
                        System.Convert.ToInt32(this.MinHeight));
                    this.Height = this.MinHeight;
                }
                else
                {
                    // Same text comparison against NaN as for the width.
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWYSIZE) == double.NaN.ToString())
                    {
                        //Height が NaN の場合はその値を保持、Register には保存しない（保存しない方が安全だと思うので）
                        return;
                    }
                    // As with Width, the parsed value is not range-checked here.
                    this.Height = double.Parse(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWYSIZE));
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// Only the absent case does anything: it stores 0 and sets WindowState to Normal. When the
        /// key exists, its value is not read here and WindowState is left unchanged.
        /// </summary>
        private void InitRegister_WindowMaximized()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWMAXIMIZED) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, WINDOWMAXIMIZED, 0);
                    this.WindowState = System.Windows.WindowState.Normal;
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }

        /// <summary>
        /// Reconciles the converted-file folder between the common store and the per-user store, so
        /// that after any branch both hold the same path. The common value wins when it names an
        /// existing directory. The per-user value is used only when the common key is absent. A new
        /// default from GetMiddleFilesFirstPath replaces both copies whenever the chosen value is
        /// not an existing directory.
        /// </summary>
        private void InitRegister_ConvertedFileFolderInPro()
        {
            // Starts empty and is filled through ref by GetMiddleFilesFirstPath only in the
            // branches that need a new default.
            string OutputFolderPath = string.Empty;
            try
            {
                // First case: no common key at all, so the per-user key decides what both stores
                // end up holding.
                if (RegisterEditor.ReadCommon(CONVERTEDFILEFOLDER) == null)//ユーザー共通ではkeyがみつからない
                {
                    // Neither store has the key, so a default path is fetched and written to both.
                    if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDER) == null)//個人ではkeyがみつからない
                    {
                        OnimushaUICommon.DiskInfoManager.GetMiddleFilesFirstPath(ref OutputFolderPath);
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDER, OutputFolderPath);
                        RegisterEditor.WriteCommon(CONVERTEDFILEFOLDER, OutputFolderPath);

                    }
                    else if (!System.IO.Directory.Exists(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDER)))
                    {
                        // The per-user key exists but does not name an existing directory, so both
                        // copies are replaced by the default.
                        OnimushaUICommon.DiskInfoManager.GetMiddleFilesFirstPath(ref OutputFolderPath);
                        RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDER, OutputFolderPath);
                        RegisterEditor.WriteCommon(CONVERTEDFILEFOLDER, OutputFolderPath);

                    }
                    else
                    {
                        // The per-user path is a real directory, so it is copied into the common
                        // store unchanged.
                        RegisterEditor.WriteCommon(CONVERTEDFILEFOLDER,
                            RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDER));
                    }

                }
                else if (!System.IO.Directory.Exists(RegisterEditor.ReadCommon(CONVERTEDFILEFOLDER)))
                {
                    // The common key exists but its directory is missing. A new default replaces
                    // both copies, and the per-user value is not consulted even if it is valid.
                    OnimushaUICommon.DiskInfoManager.GetMiddleFilesFirstPath(ref OutputFolderPath);
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDER, OutputFolderPath);
                    RegisterEditor.WriteCommon(CONVERTEDFILEFOLDER, OutputFolderPath);

                }
                else
                {
                    // The common path is valid, so it overwrites the per-user copy.
                    OutputFolderPath = RegisterEditor.ReadCommon(CONVERTEDFILEFOLDER);
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDER, OutputFolderPath);
                }

            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }//InitRegister_ConvertedFileFolderInPro()
        /// <summary>
        /// Picks a folder under the machine-wide application data folder for the converted-file
        /// management file, then records the full file path in both stores. It tries three folders
        /// in order: the main folder, which it creates if missing; a second folder, which is only
        /// checked; and finally the bare application data folder.
        /// </summary>
        private void InitRegister_ConvertedManageFile()
        {
            string path = string.Empty;
            try
            {
                // CommonApplicationData is shared by all users of the machine.
                path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                // Appended by plain string concatenation, so any path separator must be part of
                // the constant itself.
                path += SONY_COROPRATION_INFOMATION;

                DirectoryInfo info = new DirectoryInfo(path);
                if (!info.Exists)
                {
                    // DirectoryInfo caches its Exists state, so Refresh is what lets the next
                    // check see whether Create took effect.
                    info.Create();
                    info.Refresh();
                    if (!info.Exists)
                    {

                        // The second folder is built under the same root but is never created; it
                        // is used only if it already exists.
                        path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                        path += SONYCONVERTFOLDER_ERROR;
                        DirectoryInfo infoError = new DirectoryInfo(path);
                        if (!infoError.Exists)
                        {

                            // Last resort: the bare CommonApplicationData folder, so the file name
                            // below is joined to it directly.
                            path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

                        }
                    }
                }
                // Written to both stores on every call, replacing any earlier value, even when the
                // folder already existed. If Create throws, the catch runs first and neither store
                // is written.
                RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEMANAGEMENTFILEPATH, path + MANAGEFILENAME);
                RegisterEditor.WriteCommon(CONVERTEDFILEMANAGEMENTFILEPATH, path + MANAGEFILENAME);
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }//InitRegister_ConvertedManageFile()

        /// <summary>
        /// With the key absent or its path not an existing directory, the stored output folder
        /// becomes the path that FetchSpecialFolder reports in VIDEOFOLDERPATH.
        /// </summary>
        private void InitRegister_OutputFolder()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, OUTPUTFOLDER) == null)
                {
                    // VIDEOFOLDERPATH is read only after FetchSpecialFolderInfo has run on the
                    // same instance.
                    FetchSpecialFolder fetchSpecialFolder = new FetchSpecialFolder();
                    fetchSpecialFolder.FetchSpecialFolderInfo();
                    string OutputFolderPath = fetchSpecialFolder.VIDEOFOLDERPATH;
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, OUTPUTFOLDER, OutputFolderPath);
                }
                else if (!System.IO.Directory.Exists(RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, OUTPUTFOLDER)))
                {
                    FetchSpecialFolder fetchSpecialFolder = new FetchSpecialFolder();
                    fetchSpecialFolder.FetchSpecialFolderInfo();
                    string OutputFolderPath = fetchSpecialFolder.VIDEOFOLDERPATH;
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.File, OUTPUTFOLDER, OutputFolderPath);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }
        }
        /// <summary>
        /// The three COMBINESEGMENTS keys in the device sections all default to 1.
        /// </summary>
        private void InitRegister_PSPCombineSegments()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.PSP, COMBINESEGMENTS) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.PSP, COMBINESEGMENTS, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }

        }
        /// <summary>
        /// Seeds COMBINESEGMENTS with 1 in the fourth device section when absent.
        /// </summary>
        private void InitRegister_MYLOCombineSegments()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MYLO, COMBINESEGMENTS) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MYLO, COMBINESEGMENTS, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }

        }
        /// <summary>
        /// Seeds COMBINESEGMENTS with 1 in the first device section when absent.
        /// </summary>
        private void InitRegister_MSCombineSegments()
        {
            try
            {
                if (RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, COMBINESEGMENTS) == null)
                {
                    RegisterEditor.Write(OnimushaType.EXPORTER, OnimushaModule.MemoryStick, COMBINESEGMENTS, 1);
                }
            }
            catch (Exception ex)
            {
                STrace.ExceptionErrorTrace(" ", ex);
            }

        }//InitRegister_MSCombineSegments()

        /// <summary>
        /// インストールフォルダを取り出す
        /// </summary>
        private void GetInstallPath()
        {
            // Uses the process's current working directory at the time of the call, not the
            // executable's location.
            System.IO.DirectoryInfo Folder = new System.IO.DirectoryInfo(System.Environment.CurrentDirectory);
            // Name holds only the last segment of the path. A current directory ending in \Tools
            // gives "Tools", not the full path.
            m_installPath = Folder.Name;
        }


    }
}
