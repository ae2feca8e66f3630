/*
 * Main-window logic for the output-device pulldown, saving the project XML, rebuilding source-list
 * data from a dropped project, and turning clip media types into display labels.
 * DeviceMenuItemLoad rebuilds m_outPutItems from the PSP and Mylo visibility flags and picks a
 * row; a disabled device menu item can then override that choice. Both save methods call
 * WriteInfoToXmlByCm to fill m_ExporterDoc and write it through a FileStream opened with
 * FileMode.Create. On a failure they warn and call themselves again with the save dialog, so
 * retries end only when a save succeeds or the user cancels. DragAndDropProjectFile walks an
 * XmlNode tree recursively and stores entries keyed by the running m_indexList field.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Xml;
using DiscDetailSettingDLL;
using ExporterWrapper;
using OnimushaUICommon;

namespace Exporter {
    /// <summary>
    /// MainUI.xaml の相互作用ロジック
    /// </summary>
    public partial class MainUI : Window, ExporterWrapper.IMemoryStickMgrCallbackRef, ExporterWrapper.IDeviceChangeNotifyRef, System.Windows.Forms.IWin32Window {

        /// <summary>
        /// Builds rows in a fixed order: PSP (only when m_isShowPSP), MEMORYSTICK, MYLO (only when
        /// m_isShowMYLO), then the help button. When a device row is hidden, a fileType naming that
        /// device is rewritten to DEVICETYPE_MEMORYSTICK before the switch. Any exception is
        /// swallowed, so the list and selection can be left half built.
        /// </summary>
        private void DeviceMenuItemLoad(string fileType) {
            try {
                Type menuItemType = typeof(MenuItem);
                // Receives the Name of the last disabled MenuItem found in menuDevice; it stays
                // empty when none is disabled, which selects the fallback branch below.
                string isEnabledMenu = "";

                // The list is rebuilt on every call, so clearing it first keeps rows from being
                // appended twice.
                m_outPutItems.Clear();
                MainUIUitility.OutPutItem item;
                if (m_isShowPSP == true) {//PSP
                    item = new MainUIUitility.OutPutItem(this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_31"), this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_32"), MainUIUitility.SpecialFeatures.DeviceItem, "PSP", this.stringLoader.GetString("EXP_DI-EXT00_RES_1-1"));
                    m_outPutItems.Add(item);
                } else {
                    if (fileType == DEVICETYPE_PSP) {
                        fileType = DEVICETYPE_MEMORYSTICK;
                    }
                }
                item = new MainUIUitility.OutPutItem(this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_26"), this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_27"), MainUIUitility.SpecialFeatures.DeviceItem, "MEMORYSTICK", this.stringLoader.GetString("EXP_DI-EXT00_RES_1-2"));
                m_outPutItems.Add(item);

                //Mylo
                if (m_isShowMYLO == true) {
                    item = new MainUIUitility.OutPutItem(this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_28"), this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_29"), MainUIUitility.SpecialFeatures.DeviceItem, "MYLO", this.stringLoader.GetString("EXP_DI-EXT00_RES_1-3"));
                    m_outPutItems.Add(item);
                } else {
                    if (fileType == DEVICETYPE_MYLO) {
                        fileType = DEVICETYPE_MEMORYSTICK;
                    }
                }
                // The help entry is a DeviceButton rather than a DeviceItem and has empty second
                // and fifth strings, so it is always the last row.
                item = new MainUIUitility.OutPutItem(this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_30"), "", MainUIUitility.SpecialFeatures.DeviceButton, "DeviceHelp", "");
                m_outPutItems.Add(item);

                CboOutPutType.ItemsSource = m_outPutItems;
                // Row indexes shift by one when the PSP row exists. For example, with m_isShowPSP
                // false and m_isShowMYLO true, the rows are MEMORYSTICK 0, MYLO 1 and help 2, so
                // MYLO selects 1. WALKMAN has no row of its own and takes the Memory Stick index.
                // The PSP case is reached only when PSP is shown, because otherwise fileType was
                // already rewritten.
                switch (fileType) {
                    case DEVICETYPE_PSP:
                        CboOutPutType.SelectedIndex = 0;
                        break;

                    case DEVICETYPE_MEMORYSTICK:
                        if (m_isShowPSP == true)
                            CboOutPutType.SelectedIndex = 1;
                        else
                            CboOutPutType.SelectedIndex = 0;
                        break;

                    case DEVICETYPE_WALKMAN:
                        if (m_isShowPSP == true)
                            CboOutPutType.SelectedIndex = 1;
                        else
                            CboOutPutType.SelectedIndex = 0;
                        break;

                    case DEVICETYPE_MYLO:
                        if (m_isShowPSP == true)
                            CboOutPutType.SelectedIndex = 2;
                        else
                            CboOutPutType.SelectedIndex = 1;
                        break;

                    default:
                        CboOutPutType.SelectedIndex = 0;
                        break;
                }

                // The exact type comparison means only plain MenuItem objects are checked;
                // separators and MenuItem subclasses are skipped. If several items are disabled,
                // the last one wins.
                foreach (Control i in menuDevice.Items) {
                    if (menuItemType.Equals(i.GetType())) {
                        if (!(i.IsEnabled)) {
                            isEnabledMenu = i.Name;
                        }
                    }
                }

                // A disabled menu item whose Name equals a row's ItemType ("PSP", "MEMORYSTICK",
                // "MYLO") marks that row and overrides the selection made by the switch. A name
                // that matches no row leaves the switch's choice in place.
                if (isEnabledMenu.Trim() != "") {
                    for (int j = 0; j < m_outPutItems.Count; j++) {
                        if (m_outPutItems[j].ItemType == isEnabledMenu) {
                            m_outPutItems[j].Marked = true;
                            CboOutPutType.SelectedIndex = j;
                        }
                    }
                } else {
                    // With no disabled item, the menu item for whichever device sits at row 0 is
                    // disabled and row 0 is marked and selected. A later call's scan then finds
                    // that item.
                    if (m_isShowPSP) {
                        PSP.IsEnabled = false;
                    } else {
                        MEMORYSTICK.IsEnabled = false;
                    }

                    m_outPutItems[0].Marked = true;
                    CboOutPutType.SelectedIndex = 0;
                }
                // Puts the three mode toggle buttons into device/media mode.
                btnFile.IsChecked = false;
                btnDisc.IsChecked = false;
                btnDevice_Media.IsChecked = true;

            } catch {
            }
        }
        /// <summary>
        /// Save ProjectFile
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <param name="isShowDialog"></param>
        private void SaveProjectFile(string xmlPath, bool isShowDialog) {
            // Held outside the try so the disk-space handler can take the drive letter from the
            // path being written.
            string savePath = String.Empty;
            // Declared outside the try so the IOException handler can close or dispose the stream
            // before retrying.
            FileStream fileStream = null;
            try {
                // As with the dialog, the project data is gathered before the target file is
                // created and truncated, so a failure there leaves the existing project file whole.
                if (isShowDialog == false) {
                    savePath = xmlPath;
                    WriteInfoToXmlByCm();
                    fileStream = new FileStream(savePath, FileMode.Create, FileAccess.ReadWrite);
                    m_ExporterDoc.Save(fileStream);
                    // The project path, the change flag and the cancel flag are updated only after
                    // Save returns, so a failed write leaves m_isChange as it was.
                    m_ProjectFilePath = xmlPath;
                    m_isChange = false;
                    m_isCancelInSave = false;
                    fileStream.Close();
                } else {
                    // The dialog branch behaves the same, but takes the path from the user and
                    // also records the project's folder.
                    ISaveFileDialog dialog = GetSaveProjectFileDialog();
                    if (dialog.Show() == VistaFileDialogResualt.OK) {

                        savePath = dialog.SaveFileName;
                        WriteInfoToXmlByCm();
                        fileStream = new FileStream(savePath, FileMode.Create, FileAccess.ReadWrite);
                        m_ExporterDoc.Save(fileStream);

                        m_ProjectFilePath = dialog.SaveFileName;
                        m_isChange = false;
                        m_isCancelInSave = false;
                        // m_openProjectPath is updated only in this branch; the direct-path branch
                        // leaves it as it was.
                        m_openProjectPath = Path.GetDirectoryName(m_ProjectFilePath);
                        fileStream.Close();
                    } else {
                        // On cancel nothing is written and the flag tells the caller the save did
                        // not happen; this is also what ends a chain of retries.
                        m_isCancelInSave = true;
                    }
                }
            } catch (XmlException) {
                // Every handler warns, sets m_isCancelInSave and retries with the dialog. The
                // nested call overwrites the flag with its own outcome, so the caller sees the
                // result of the last attempt. xmlPath is passed again but the dialog branch does
                // not read it.
                OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANT_CREATE_PROJECT_FILE"), this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                m_isCancelInSave = true;
                SaveProjectFile(xmlPath, true);
            } catch (UnauthorizedAccessException) {
                OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANT_CREATE_PROJECT_FILE"), this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                m_isCancelInSave = true;
                SaveProjectFile(xmlPath, true);
            } catch (DirectoryNotFoundException ex) {
                // Here the warning text is the exception's own message rather than a resource
                // string.
                OnimushaUICommon.MessageBox.Show(ex.Message, this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                m_isCancelInSave = true;
                SaveProjectFile(xmlPath, true);
            } catch (IOException) {
                // This handler must follow the DirectoryNotFoundException one, because that type
                // derives from IOException and the compiler rejects a general catch placed before
                // a more specific one.
                try {
                    #region Not Enough Disk Space
                    /*
                     * While write file if not enough disk space, IOException will occur.
                     * Before direct generate project.xml. But because XML file was not completed closed
                     * When load project again, it would throw a XML cannot be open.
                     * 
                     * So after not enough, try to save XML file again
                     */

                    fileStream.Close();
                    // Reached only if Close succeeded. If Close throws, for example when
                    // fileStream is still null because opening the file failed, the inner catch
                    // runs instead and shows the disk-space message.
                    m_isCancelInSave = true;
                    SaveProjectFile(xmlPath, true);

                } catch {

                    if (fileStream != null) {
                        fileStream.Dispose();
                    }
                    m_isCancelInSave = true;
                    // Takes the first character of the path as the drive, so "D:\proj.xml" gives
                    // "D", which fills the first placeholder of the message format.
                    String driver = savePath.Substring(0, 1);
                    OnimushaUICommon.MessageBox.Show(String.Format(this.stringLoader.GetString("EXP_MES_NOT_ENOUGH_SPACE_FOR_PROJECT_FILE"), driver), this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    SaveProjectFile(xmlPath, true);

                }
                #endregion
            }
        }
        /// <summary>
        /// When closing system, if project file has been changed, it will re-save the project again
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <param name="isShowDialog"></param>
        private void ClosingSaveProjectFile(string xmlPath, bool isShowDialog) {
            // Uses the same retry pattern as SaveProjectFile but reports its outcome through
            // m_isCancel, and does not touch m_ProjectFilePath or m_openProjectPath.
            string savePath = String.Empty;
            FileStream fileStream = null;
            try {
                if (isShowDialog == false) {
                    savePath = xmlPath;
                    // In this branch the file is opened, and so truncated, before
                    // WriteInfoToXmlByCm runs, which is the reverse of SaveProjectFile. m_isChange
                    // is also not cleared here, unlike in the dialog branch.
                    fileStream = new FileStream(savePath, FileMode.Create, FileAccess.ReadWrite);
                    WriteInfoToXmlByCm();
                    m_ExporterDoc.Save(fileStream);
                    // m_isCancel false tells the closing code the project was written.
                    m_isCancel = false;
                    fileStream.Close();
                } else {
                    ISaveFileDialog dialog = GetSaveProjectFileDialog();
                    if (dialog.Show() == VistaFileDialogResualt.OK) {
                        WriteInfoToXmlByCm();
                        savePath = dialog.SaveFileName;
                        fileStream = new FileStream(savePath, FileMode.Create, FileAccess.ReadWrite);
                        m_ExporterDoc.Save(fileStream);

                        m_isChange = false;
                        m_isCancel = false;
                        fileStream.Close();
                    } else {
                        // A cancelled dialog sets m_isCancel, leaving it to the caller to decide
                        // what closing should do next.
                        m_isCancel = true;
                    }
                }
            } catch (XmlException) {
                OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANT_CREATE_PROJECT_FILE"), this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                m_isCancel = true;
                // Retries through the dialog. The nested call resets m_isCancel according to its
                // own result.
                ClosingSaveProjectFile(xmlPath, true);
            } catch (UnauthorizedAccessException) {
                OnimushaUICommon.MessageBox.Show(this.stringLoader.GetString("EXP_MES_CANT_CREATE_PROJECT_FILE"), this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                m_isCancel = true;
                ClosingSaveProjectFile(xmlPath, true);
            } catch (DirectoryNotFoundException ex) {
                OnimushaUICommon.MessageBox.Show(ex.Message, this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                m_isCancel = true;
                ClosingSaveProjectFile(xmlPath, true);
            } catch (IOException) {
                try {
                    #region Not Enough Disk Space
                    /*
                     * While write file if not enough disk space, IOException will occur.
                     * Before direct generate project.xml. But because XML file was not completed closed
                     * When load project again, it would throw a XML cannot be open.
                     * 
                     * So after not enough, try to save XML file again
                     */

                    m_isCancel = true;
                    // Closing first releases the handle on the partly written file before the
                    // dialog opens. If Close throws, the inner catch disposes the stream and warns
                    // about disk space.
                    fileStream.Close();
                    ClosingSaveProjectFile(xmlPath, true);

                } catch {

                    if (fileStream != null) {
                        fileStream.Dispose();
                    }
                    m_isCancel = true;
                    String driver = savePath.Substring(0, 1);
                    OnimushaUICommon.MessageBox.Show(String.Format(this.stringLoader.GetString("EXP_MES_NOT_ENOUGH_SPACE_FOR_PROJECT_FILE"), driver), this.stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    ClosingSaveProjectFile(xmlPath, true);

                }
                #endregion
            }
        }

        /// <summary>
        /// Drag and Drop project to exporter, add scene to video or photo listview
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="hashtable"></param>
        /// <param name="k"></param>
        private void DragAndDropProjectFile(XmlNode xmlNode, Hashtable hashtable, int k) {
            // Visits every child depth first. Each Item element whose parent is a SourceList
            // element adds one Hashtable to hashtable under the key m_indexList, then increments
            // that field. The counter is a field, so it keeps running across recursion and calls.
            // Hashtable.Add throws on a key that already exists, and the empty catch turns that,
            // or any other error, into an early stop that keeps entries already added.
            try {
                foreach (XmlNode childNode in xmlNode.ChildNodes) {
                    if (childNode.Name == XML_ELEMENT_ITEM && childNode.ParentNode.Name == XML_ELEMENT_SOURCELIST) {
                        // When the SourceList has attributes, its first attribute sets the unit:
                        // the XML_ATTR_UNIT_MSEC value is kept, and any other value becomes "sec".
                        // Each child of the Item adds a table of its first three attributes, with
                        // names trimmed and values passed through MaterialCheck.LoadCM, under
                        // integer keys 0, 1, 2 and so on. For example, an Item with two children
                        // yields its first attribute, the unit, key 0 and key 1.
                        if (childNode.ParentNode.Attributes.Count != 0) {
                            Hashtable hashtable_item = new Hashtable();
                            hashtable_item.Add(childNode.Attributes[0].Name, childNode.Attributes[0].Value);
                            if (childNode.ParentNode.Attributes[0].Value == XML_ATTR_UNIT_MSEC) {
                                hashtable_item.Add(XML_ATTR_UNIT, XML_ATTR_UNIT_MSEC);
                            } else {
                                hashtable_item.Add(XML_ATTR_UNIT, "sec");
                            }

                            int j = 0;
                            foreach (XmlNode childNode_1 in childNode.ChildNodes) {
                                Hashtable hashtable_child_item = new Hashtable();
                                hashtable_child_item.Add(childNode_1.Attributes[0].Name.Trim(), MainUIUitility.MaterialCheck.LoadCM(childNode_1.Attributes[0].Value.Trim()));
                                hashtable_child_item.Add(childNode_1.Attributes[1].Name.Trim(), MainUIUitility.MaterialCheck.LoadCM(childNode_1.Attributes[1].Value.Trim()));
                                hashtable_child_item.Add(childNode_1.Attributes[2].Name.Trim(), MainUIUitility.MaterialCheck.LoadCM(childNode_1.Attributes[2].Value.Trim()));
                                hashtable_item.Add(j, hashtable_child_item);
                                j++;
                            }

                            j = 0;
                            hashtable.Add(m_indexList, hashtable_item);
                            m_indexList++;
                        } else {
                            // A SourceList without attributes records only the Item's first
                            // attribute, with no unit and no child tables.
                            Hashtable hashtable_item = new Hashtable();
                            hashtable_item.Add(childNode.Attributes[0].Name, childNode.Attributes[0].Value);
                            hashtable.Add(m_indexList, hashtable_item);
                            m_indexList++;
                        }
                    }

                    // Recursion runs on every child, including Items just stored. Their own
                    // children have an Item parent rather than a SourceList parent, so they are
                    // not added again as entries.
                    DragAndDropProjectFile(childNode, hashtable, m_indexList);
                }
            } catch {
            }
        }

        /// <summary>
        /// Get Media and Audio Type
        /// </summary>
        /// <param name="jalnoTiaVideoInfo"></param>
        /// <param name="VideoInfo"></param>
        /// <param name="f"></param>
        private void GetMediaAndAudioTypeType(MainUICollection.JALNOTIAVideoInfo jalnoTiaVideoInfo, MaterialVideoInfo VideoInfo, FileInfo f) {
            // Sets OrientationType to the clip's media type and fills MediaType, FileType and
            // AudioFormat with resource labels. Cases 5, 6, 9 and 10, and any value not listed,
            // leave every field unchanged. C# requires distinct constant case labels, so the named
            // constants cannot equal each other or the numeric values used here.
            try {
                switch (VideoInfo.mediaType) {
                    case (ExDrpMediaTypeRef)ClickTODVDUIEXPORTISSELECTED:
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)ClickTODVDUIEXPORTISSELECTED;
                        jalnoTiaVideoInfo.MediaType = this.stringLoader.GetString("EXP_DI-EXP01_RES_18-1");
                        jalnoTiaVideoInfo.FileType = this.stringLoader.GetString("EXP_DI-EXP01_RES_34-1");
                        jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-1");
                        break;

                    case (ExDrpMediaTypeRef)BDMVEXPORTISSELECTED:
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)BDMVEXPORTISSELECTED;
                        jalnoTiaVideoInfo.MediaType = this.stringLoader.GetString("EXP_DI-EXP01_RES_18-2");
                        jalnoTiaVideoInfo.FileType = this.stringLoader.GetString("EXP_DI-EXP01_RES_34-2");
                        // BDMV, Dvrms, BDJ and MYLO share one audio rule. Stream type 1 gives
                        // AudioType 0 and label 27-1. Stream type 5 gives AudioType 1 only when
                        // Channels is 6, otherwise 0, with label 27-3. Any other type clears
                        // AudioFormat and leaves AudioType as it was. For example, type 5 with
                        // Channels 2 gives AudioType 0. Channels is read from jalnoTiaVideoInfo,
                        // so it must already be set.
                        if (VideoInfo.audioStreamType == 1u) {
                            jalnoTiaVideoInfo.AudioType = 0u;
                            jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-1");
                        } else {
                            if (VideoInfo.audioStreamType == 5u) {
                                if (jalnoTiaVideoInfo.Channels == 6u) {
                                    jalnoTiaVideoInfo.AudioType = 1u;
                                } else {
                                    jalnoTiaVideoInfo.AudioType = 0u;
                                }
                                jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-3");
                            } else {
                                jalnoTiaVideoInfo.AudioFormat = "";
                            }
                        }
                        break;

                    case (ExDrpMediaTypeRef)81://Photo
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)81;
                        jalnoTiaVideoInfo.MediaType = this.stringLoader.GetString("EXP_DI-EXP01_RES_18-3");
                        jalnoTiaVideoInfo.FileType = this.stringLoader.GetString("EXP_DI-EXP01_RES_34-3");
                        jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-4");
                        break;

                    case (ExDrpMediaTypeRef)8://Photo
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)8;
                        // Type 8 shares the photo file and audio labels with type 81 but has an
                        // empty MediaType.
                        jalnoTiaVideoInfo.MediaType = "";
                        jalnoTiaVideoInfo.FileType = this.stringLoader.GetString("EXP_DI-EXP01_RES_34-3");
                        jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-4");
                        break;
                    case (ExDrpMediaTypeRef)82://Photo
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)82;
                        jalnoTiaVideoInfo.MediaType = this.stringLoader.GetString("EXP_DI-EXP01_RES_18-4");
                        jalnoTiaVideoInfo.FileType = this.stringLoader.GetString("EXP_DI-EXP01_RES_34-3");
                        jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-4");
                        break;

                    case (ExDrpMediaTypeRef)3:
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)3;
                        jalnoTiaVideoInfo.MediaType = this.stringLoader.GetString("EXP_DI-EXP01_RES_18-5");
                        jalnoTiaVideoInfo.FileType = this.stringLoader.GetString("EXP_DI-EXP01_RES_34-4");
                        jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-2");
                        break;

                    case (ExDrpMediaTypeRef)BDAVEXPORTISSELECTED:
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)BDAVEXPORTISSELECTED;
                        jalnoTiaVideoInfo.MediaType = this.stringLoader.GetString("EXP_DI-EXP01_RES_18-2");
                        jalnoTiaVideoInfo.FileType = this.stringLoader.GetString("EXP_DI-EXP01_RES_34-5");
                        jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-1");
                        break;
                    case (ExDrpMediaTypeRef)VREXPORTISSELECTED:
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)VREXPORTISSELECTED;
                        jalnoTiaVideoInfo.MediaType = this.stringLoader.GetString("EXP_DI-EXP01_RES_18-2");
                        jalnoTiaVideoInfo.FileType = this.stringLoader.GetString("EXP_DI-EXP01_RES_34-8");
                        jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-1");
                        break;
                    case (ExDrpMediaTypeRef)VIDEOEXPORTISSELECTED:
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)VIDEOEXPORTISSELECTED;
                        jalnoTiaVideoInfo.MediaType = this.stringLoader.GetString("EXP_DI-EXP01_RES_18-4");
                        jalnoTiaVideoInfo.FileType = this.stringLoader.GetString("EXP_DI-EXP01_RES_34-6");
                        jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-3");
                        break;
                    case (ExDrpMediaTypeRef)4://VideoCD
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)4;
                        // Video CD sets only FileType; MediaType and AudioFormat are left empty.
                        jalnoTiaVideoInfo.MediaType = "";
                        jalnoTiaVideoInfo.FileType = this.stringLoader.GetString("EXP_DI-EXP01_RES_34-7");
                        jalnoTiaVideoInfo.AudioFormat = "";
                        break;

                    case (ExDrpMediaTypeRef)7://AVCHD
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)7;
                        // AVCHD and the DrpMediaTypeDvrms case take the file type from the clip
                        // itself instead of a fixed label.
                        jalnoTiaVideoInfo.FileType = VideoInfo.fileType;
                        jalnoTiaVideoInfo.MediaType = this.stringLoader.GetString("EXP_DI-EXP01_RES_18-6");
                        jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-5");
                        break;

                    // Same audio rule as BDMV, but the file type comes from the clip, as in the
                    // AVCHD case.
                    case ExDrpMediaTypeRef.DrpMediaTypeDvrms:
                        jalnoTiaVideoInfo.OrientationType = ExDrpMediaTypeRef.DrpMediaTypeDvrms;
                        jalnoTiaVideoInfo.MediaType = this.stringLoader.GetString("EXP_DI-EXP01_RES_18-2");
                        jalnoTiaVideoInfo.FileType = VideoInfo.fileType;
                        if (VideoInfo.audioStreamType == 1u) {
                            jalnoTiaVideoInfo.AudioType = 0u;
                            jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-1");
                        } else {
                            if (VideoInfo.audioStreamType == 5u) {
                                if (jalnoTiaVideoInfo.Channels == 6u) {
                                    jalnoTiaVideoInfo.AudioType = 1u;
                                } else {
                                    jalnoTiaVideoInfo.AudioType = 0u;
                                }
                                jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-3");
                            } else {
                                jalnoTiaVideoInfo.AudioFormat = "";
                            }
                        }
                        break;

                    case (ExDrpMediaTypeRef)BDJEXPORTISSELECTED:
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)BDJEXPORTISSELECTED;
                        jalnoTiaVideoInfo.MediaType = this.stringLoader.GetString("EXP_DI-EXP01_RES_18-2");
                        jalnoTiaVideoInfo.FileType = this.stringLoader.GetString("EXP_DI-EXP01_RES_34-2");

                        if (VideoInfo.audioStreamType == 1u) {
                            jalnoTiaVideoInfo.AudioType = 0u;
                            jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-1");
                        } else {
                            if (VideoInfo.audioStreamType == 5u) {
                                if (jalnoTiaVideoInfo.Channels == 6u) {
                                    jalnoTiaVideoInfo.AudioType = 1u;
                                } else {
                                    jalnoTiaVideoInfo.AudioType = 0u;
                                }
                                jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-3");
                            } else {
                                jalnoTiaVideoInfo.AudioFormat = "";
                            }
                        }
                        break;

                    case (ExDrpMediaTypeRef)MYLOEXPORTISSELECTED:
                        jalnoTiaVideoInfo.OrientationType = (ExDrpMediaTypeRef)MYLOEXPORTISSELECTED;
                        jalnoTiaVideoInfo.MediaType = this.stringLoader.GetString("EXP_DI-EXP01_RES_18-2");
                        jalnoTiaVideoInfo.FileType = this.stringLoader.GetString("EXP_DI-EXP01_RES_34-2");
                        if (VideoInfo.audioStreamType == 1u) {
                            jalnoTiaVideoInfo.AudioType = 0u;
                            jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-1");
                        } else {
                            if (VideoInfo.audioStreamType == 5u) {
                                if (jalnoTiaVideoInfo.Channels == 6u) {
                                    jalnoTiaVideoInfo.AudioType = 1u;
                                } else {
                                    jalnoTiaVideoInfo.AudioType = 0u;
                                }
                                jalnoTiaVideoInfo.AudioFormat = this.stringLoader.GetString("EXP_DI-EXP01_RES_27-3");
                            } else {
                                jalnoTiaVideoInfo.AudioFormat = "";
                            }
                        }
                        break;

                    // These values are listed only to do nothing, so they behave the same as any
                    // unlisted media type.
                    case (ExDrpMediaTypeRef)5:
                    case (ExDrpMediaTypeRef)6:
                    case (ExDrpMediaTypeRef)9:
                    case (ExDrpMediaTypeRef)10:
                        break;
                }
            } catch {
            }
        }

        /// <summary>
        /// Get Video Format
        /// </summary>
        /// <param name="videoFormat"></param>
        /// <returns></returns>
        private string GetVideoFormat(ExporterWrapper.ExDrpVideoFormatRef videoFormat) {
            // Only NTSC and PAL produce a label. The three HD/transcode formats and any unlisted
            // value give "", as does any exception from the string loader.
            string videoFomatStr = "";
            try {
                switch (videoFormat) {
                    case ExDrpVideoFormatRef.EDVFNTSC:
                        videoFomatStr = this.stringLoader.GetString("EXP_GENERAL_VIDEO_SYSTEM_NTSC");
                        break;

                    case ExDrpVideoFormatRef.EDVFPAL:
                        videoFomatStr = this.stringLoader.GetString("EXP_GENERAL_VIDEO_SYSTEM_PAL");
                        break;

                    case ExDrpVideoFormatRef.VideoFormat_1080_24p:
                        videoFomatStr = "";
                        break;

                    case ExDrpVideoFormatRef.VideoFormat_720_60p:
                        videoFomatStr = "";
                        break;

                    case ExDrpVideoFormatRef.VideoFormat_None_Transcode:
                        videoFomatStr = "";
                        break;
                }
            } catch {
            }
            return videoFomatStr;
        }
        /// <summary>
        /// Update Items Counts & Duration
        /// </summary>
        private void UpdateVideoListView() {
            try {
                // Passes the clip count and WholeDuration as the first and second format
                // arguments. A FormatException from a mismatched resource string is swallowed,
                // which leaves Movie.Text unchanged.
                Movie.Text = string.Format(this.stringLoader.GetString("EXP_MW-EXP00_RES_21"), m_videoCollection.Count, m_videoCollection.WholeDuration);
            } catch {
            }
        }

        /// <summary>
        /// Update Items Counts
        /// </summary>
        private void UpdatePhotoListView() {
            try {
                // Shows only the image count; a formatting error leaves Image.Text as it was.
                Image.Text = string.Format(this.stringLoader.GetString("EXP_MW-EXP00_RES_29"), m_imageCollection.Count);
            } catch {
            }
        }
    }
}
