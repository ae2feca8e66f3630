/*
 * Builds two XML project documents from the window's video and image collections and saves each to
 * a fixed file in the system temp folder, and also handles list focus, mouse hit-testing and
 * drag-drop checks for the video and photo lists. SaveXmlToFile rebuilds xmlTemujin through
 * CreateTemujinXmlByCm, lets CreateOtherInfo add operation and disc details, then saves it.
 * SaveVceForTemujin does the same for m_ExporterDoc through WriteInfoToXmlByCm. The focus handlers
 * share m_isPhotoListGotFocus, which records whether the photo list or the video list is active,
 * and keep each item's IsAcitve flag in step with it before calling SetControlEnable.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using ExporterWrapper;
using CommonWrapper;

#endregion

namespace Exporter
{
    /// <summary>
    /// Interaction logic for MainUI.xaml
    /// </summary>
    public partial class MainUI : Window, IMemoryStickMgrCallbackRef, IDeviceChangeNotifyRef, System.Windows.Forms.IWin32Window
    {
        #region CreateTemujinXml
        /// <summary>
        /// Create temujin.xml by CM
        /// </summary>
        private void CreateTemujinXmlByCm(bool bIsBDJ)
        {
            // Rebuilds xmlTemujin from scratch: a contents element with a dated content entry per
            // source, then one or more sourceList elements with an item per file and, for videos,
            // a scene per cut. Any exception ends the build silently, so the document keeps only
            // the nodes appended before it. SaveXmlToFile still saves that partial result.
            try
            {
                // Both counts are read once. The loops below index VideoCollection and
                // ImageCollection from 0 up to these counts, so the collections must not shrink
                // while the document is built.
                int totalNumVideos = VideoCollection.Count;
                int totalNumPictures = ImageCollection.Count;
                int cutNum = 0;
                string videoPath = "";
                long tmpInPoint = 0;
                long tmpOutPoint = 0;
                bool tmpisMarked = false;

                // Assigning InnerXml discards everything from a previous call and reparses the
                // header, so DocumentElement has to be fetched after this line.
                xmlTemujin.InnerXml = EXPORTER_XML_HEADER;
                XmlElement root = xmlTemujin.DocumentElement;

                // With no videos and no pictures the document stays as the bare header, and
                // CreateOtherInfo then appends to that root.
                if (totalNumVideos + totalNumPictures > 0)
                {
                    // It is appended before any source list, so contents is the first child under
                    // root whenever anything is exported, even if no item ends up with a date.
                    XmlElement contents = xmlTemujin.CreateElement(XML_ELEMENT_CONTENTS, USE_NAMESPACE);
                    root.AppendChild(contents);

                    // This combined list is built in either mode, but it reaches the document only
                    // in the BDJ branch.
                    XmlElement movies = xmlTemujin.CreateElement(XML_ELEMENT_SOURCELIST, USE_NAMESPACE);
                    movies.SetAttribute("type", XML_ATTR_TYPE_MOVIEANDIMAGE);
                    movies.SetAttribute(XML_ATTR_NAME, string.Empty);
                    movies.SetAttribute(XML_ATTR_UNIT, XML_ATTR_UNIT_MSEC);

                    // These are the separate movie and image lists for the non-BDJ layout. Neither
                    // is attached yet; each is appended below only when its collection is
                    // non-empty.
                    XmlElement movieList = xmlTemujin.CreateElement(XML_ELEMENT_SOURCELIST, USE_NAMESPACE);
                    movieList.SetAttribute("type", XML_ATTR_TYPE_MOVIDE);
                    movieList.SetAttribute(XML_ATTR_UNIT, XML_ATTR_UNIT_MSEC);

                    XmlElement images = xmlTemujin.CreateElement(XML_ELEMENT_SOURCELIST, USE_NAMESPACE);
                    images.SetAttribute("type", XML_ATTR_IMAGE);
                    images.SetAttribute(XML_ATTR_UNIT, XML_ATTR_UNIT_MSEC);

                    // In BDJ mode one combined list is used. movieList and images are made to point at
                    // movies, so every video item and picture item below lands in that single
                    // list.
                    if (bIsBDJ)
                    {
                        root.AppendChild(movies);
                        movieList = movies;
                        images = movies;
                    }
                    else
                    {
                        // In non-BDJ mode the images list gets an empty name in both branches,
                        // while the movie list is named and attached only when there are videos.
                        // Example: 0 videos and 3 pictures yield a root holding contents and the
                        // images list only.
                        if (totalNumVideos > 0)
                        {
                            movieList.SetAttribute(XML_ATTR_NAME, string.Empty);
                            images.SetAttribute(XML_ATTR_NAME, string.Empty);
                            root.AppendChild(movieList);
                        }
                        else
                        {
                            images.SetAttribute(XML_ATTR_NAME, string.Empty);
                        }

                        if (totalNumPictures > 0)
                        {
                            // It is appended after movieList, so in the non-BDJ layout the movie
                            // list comes before the image list.
                            root.AppendChild(images);
                        }
                    }

                    // Shared by the video and image loops and reassigned for every item before
                    // use.
                    string dateTime = string.Empty;

                    //video
                    if (totalNumVideos > 0)
                    {
                        for (int i = 0; i < totalNumVideos; ++i)
                        {
                            // Timeline items (IsTimeLineEX) are left out of this document
                            // entirely, with neither a content entry nor an item.
                            if (!VideoCollection[i].IsTimeLineEX)
                            {
                                cutNum = VideoCollection[i].DivisionCellection.Count;
                                videoPath = VideoCollection[i].FileName;

                                dateTime = VideoCollection[i].RecordingDateTime;

                                // RecordingDateTime wins and ChangeDate is the fallback when it is
                                // null or empty. If both are empty the video still gets an item
                                // but no content entry.
                                if (string.IsNullOrEmpty(dateTime) || dateTime == "")
                                {
                                    dateTime = VideoCollection[i].ChangeDate;
                                }
                                if (!string.IsNullOrEmpty(dateTime))
                                {
                                    XmlElement content = xmlTemujin.CreateElement(XML_ELEMENT_CONTENT, USE_NAMESPACE);
                                    contents.AppendChild(content);
                                    content.SetAttribute(XML_ATTR_SOURCEPATH, videoPath);

                                    XmlElement contentInfo = xmlTemujin.CreateElement(XML_ELEMENT_CONTENTINFO, USE_NAMESPACE);
                                    content.AppendChild(contentInfo);

                                    XmlElement originalDate = xmlTemujin.CreateElement(XML_ELEMENT_ORIGINALDATETIME, USE_NAMESPACE);
                                    contentInfo.AppendChild(originalDate);
                                    // Convert.ToDateTime parses the stored string with the current
                                    // culture, and the result is rewritten in a fixed
                                    // year-month-day T hour:minute:second form. An unparsable
                                    // string throws, and the catch ends the whole build.
                                    originalDate.SetAttribute(XML_ATTR_DATETIME, Convert.ToDateTime(dateTime).ToString("yyyy-MM-ddTHH:mm:ss"));
                                }

                                // Created unattached so it can go either into a list of its own or
                                // into the shared movie list.
                                XmlElement itemMovie = xmlTemujin.CreateElement(XML_ELEMENT_ITEM, USE_NAMESPACE);
                                // A TV-recorded video gets its own sourceList, named with
                                // FileInfo.Name (file name with extension, e.g. "clip.m2ts" from a
                                // full path) and appended to root after the lists above. This also
                                // happens in BDJ mode, so such videos never land in the combined
                                // list.
                                if (VideoCollection[i].TvRecorded)
                                {
                                    XmlElement movieOfTvRecord = xmlTemujin.CreateElement(XML_ELEMENT_SOURCELIST, USE_NAMESPACE);
                                    movieOfTvRecord.SetAttribute("type", XML_ATTR_TYPE_MOVIDE);
                                    FileInfo temFileInfo = new FileInfo(videoPath);
                                    movieOfTvRecord.SetAttribute(XML_ATTR_NAME, temFileInfo.Name);
                                    movieOfTvRecord.SetAttribute(XML_ATTR_UNIT, XML_ATTR_UNIT_MSEC);
                                    root.AppendChild(movieOfTvRecord);
                                    movieOfTvRecord.AppendChild(itemMovie);
                                }
                                else
                                {
                                    // Every other video goes to movieList, which in BDJ mode is
                                    // the combined movies list.
                                    movieList.AppendChild(itemMovie);
                                }
                                itemMovie.SetAttribute(XML_ATTR_SOURCEPATH, videoPath);
                                // A video with no cuts is written as a bare item that carries only
                                // its source path.
                                if (cutNum > 0)
                                {
                                    for (int j = 0; j < cutNum; ++j)
                                    {
                                        tmpInPoint = VideoCollection[i].DivisionCellection[j].InTime;
                                        tmpOutPoint = VideoCollection[i].DivisionCellection[j].OutTime;
                                        tmpisMarked = VideoCollection[i].DivisionCellection[j].IsMarked;

                                        XmlElement scene = xmlTemujin.CreateElement(XML_ELEMENT_SCENE, USE_NAMESPACE);
                                        // InTime and OutTime are written unchanged as integer
                                        // text, one scene per cut in collection order.
                                        scene.SetAttribute(XML_ATTR_INPOINT, tmpInPoint.ToString());
                                        scene.SetAttribute(XML_ATTR_OUTPOINT, tmpOutPoint.ToString());
                                        // Convert.ToUInt32 on a bool gives 1 for true and 0 for
                                        // false, so a marked cut is written with state "1".
                                        scene.SetAttribute(XML_ATTR_STATE, Convert.ToUInt32(tmpisMarked).ToString());
                                        itemMovie.AppendChild(scene);
                                    }
                                }
                            }
                        }
                    }

                    //image
                    if (totalNumPictures > 0)
                    {
                        dateTime = string.Empty;

                        for (int i = 0; i < totalNumPictures; ++i)
                        {
                            // Pictures follow the same date rule as videos: RecordDateTime first,
                            // ChangeDate as the fallback, and a content entry only when a date was
                            // found.
                            dateTime = ImageCollection[i].RecordDateTime;

                            if (string.IsNullOrEmpty(dateTime) || dateTime == "")
                            {
                                dateTime = ImageCollection[i].ChangeDate;
                            }

                            videoPath = ImageCollection[i].FileName;

                            if (!string.IsNullOrEmpty(dateTime))
                            {
                                XmlElement content = xmlTemujin.CreateElement(XML_ELEMENT_CONTENT, USE_NAMESPACE);
                                contents.AppendChild(content);
                                content.SetAttribute(XML_ATTR_SOURCEPATH, videoPath);

                                XmlElement contentInfo = xmlTemujin.CreateElement(XML_ELEMENT_CONTENTINFO, USE_NAMESPACE);
                                content.AppendChild(contentInfo);

                                XmlElement originalDate = xmlTemujin.CreateElement(XML_ELEMENT_ORIGINALDATETIME, USE_NAMESPACE);
                                contentInfo.AppendChild(originalDate);
                                originalDate.SetAttribute(XML_ATTR_DATETIME, Convert.ToDateTime(dateTime).ToString("yyyy-MM-ddTHH:mm:ss"));
                            }

                            // Every picture gets an item, dated or not. In BDJ mode images points
                            // to the combined list, so pictures follow the videos there.
                            XmlElement itemPicture = xmlTemujin.CreateElement(XML_ELEMENT_ITEM, USE_NAMESPACE);
                            images.AppendChild(itemPicture);
                            itemPicture.SetAttribute(XML_ATTR_SOURCEPATH, videoPath);
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Create Other temujin information.(type,title,mode,...)
        /// </summary>
        /// <param name="type"></param>
        /// <param name="title"></param>
        /// <param name="mode"></param>
        /// <param name="adjustBitrate"></param>
        /// <param name="driver"></param>
        private void CreateOtherInfo(string type, string title, string mode, string adjustBitrate, string driver)
        {
            // This must run after CreateTemujinXmlByCm. It appends the operation-list markup by
            // rewriting the root's InnerXml as text, which reparses every child, so element
            // references from the earlier build no longer belong to the document. The disc-info
            // and disc-driver nodes are then found by XPath and given attributes from the
            // arguments. If either node is missing, the cast yields null, SetAttribute throws, and
            // the catch silently drops the remaining attributes.
            try
            {
                //创建<operationList>节点并附加到根节点上
                xmlTemujin.DocumentElement.InnerXml = xmlTemujin.DocumentElement.InnerXml + XML_ELEMENT_OPERATIONLIST;

                NameTable nt = new NameTable();
                XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(nt);
                // Unprefixed XPath names only match elements in no namespace, so the prefix "a" is
                // bound to USE_NAMESPACE to let the XPath constants address the namespaced
                // elements.
                xmlnsManager.AddNamespace("a", USE_NAMESPACE);

                XmlNode discNode = xmlTemujin.SelectSingleNode(XML_NODE_DISCINFO, xmlnsManager);
                XmlElement elementDisk = (XmlElement)discNode;

                // type, title and mode are always set, even when the strings passed in are empty.
                elementDisk.SetAttribute("type", type);
                elementDisk.SetAttribute("title", title);
                elementDisk.SetAttribute(XML_ATTR_MODE, mode);

                // The adjust-bitrate attribute is written only for a non-empty value; an empty
                // string leaves it out entirely.
                if (adjustBitrate != string.Empty)
                {
                    elementDisk.SetAttribute(XML_ATTR_ADJUSTBIT, adjustBitrate);
                }

                XmlNode discDriverNode = xmlTemujin.SelectSingleNode(XML_NODE_DISCDRIVER, xmlnsManager);
                XmlElement elementDiskDriver = (XmlElement)discDriverNode;
                elementDiskDriver.SetAttribute(XML_ATTR_DRIVERLETTER, driver);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Save xmlTemujin to temujin.xml
        /// </summary>
        public string SaveXmlToFile(string type, string title, string mode, string adjustBitrate, string driver, bool bIsBDJ)
        {
            // The output path is fixed as the temp folder plus TEMUJIN_CTD, so each call
            // overwrites the previous file. GetTempPath ends with a separator, so plain
            // concatenation forms the path.
            string strTmpTmj = System.IO.Path.GetTempPath() + TEMUJIN_CTD;

            FileStream fsTemujinXml = null;
            try
            {
                // The file is opened with FileMode.Create before the document is built, so access
                // and directory errors show up first. An existing file is truncated to zero
                // length.
                fsTemujinXml = new FileStream(strTmpTmj, FileMode.Create, FileAccess.ReadWrite);
                // Order matters: the build resets xmlTemujin, and CreateOtherInfo appends to the
                // result. Both methods swallow their own exceptions, so the catches below mainly
                // cover opening and saving the stream.
                CreateTemujinXmlByCm(bIsBDJ);
                CreateOtherInfo(type, title, mode, adjustBitrate, driver);
                xmlTemujin.Save(fsTemujinXml);
                fsTemujinXml.Close();
            }
            catch (XmlException)
            {
                // XmlException and UnauthorizedAccessException share one generic message from the
                // string resources.
                OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_CREATE_PROJECT_FILE"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (UnauthorizedAccessException)
            {
                OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_CREATE_PROJECT_FILE"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (DirectoryNotFoundException de)
            {
                // This catch has to stay above the IOException one. DirectoryNotFoundException
                // derives from IOException, and C# rejects a catch that follows a catch of its
                // base type. The exception's own message is shown here.
                OnimushaUICommon.MessageBox.Show(de.Message, stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (IOException)
            {
                // For other I/O errors the stream is closed first. The failure is reported as lack
                // of space only when that close itself throws.
                try
                {
                    fsTemujinXml.Close();
                }
                catch
                {
                    if (fsTemujinXml != null)
                    {
                        fsTemujinXml.Dispose();
                    }
                    m_isCancelInSave = true;
                    // The drive letter is the first character of the temp path, e.g. "C" for
                    // C:\Temp\. m_isCancelInSave is set to true beforehand so that callers can see
                    // it.
                    string strDriverName = strTmpTmj.Substring(0, 1);
                    OnimushaUICommon.MessageBox.Show(string.Format(stringLoader.GetString("EXP_MES_NOT_ENOUGH_SPACE_FOR_PROJECT_FILE"), strDriverName), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            // The path is returned whether or not saving succeeded. m_isCancelInSave is set only
            // in the close-failure case.
            return strTmpTmj;
        }

        /// <summary>
        /// Follows the same save pattern as SaveXmlToFile, but for m_ExporterDoc. The path is the
        /// temp folder plus VCEFORUNITE, the stream is opened first, WriteInfoToXmlByCm rebuilds
        /// the document, and then it is saved. Errors map to the same messages, and the path is
        /// returned either way.
        /// </summary>
        public string SaveVceForTemujin()
        {
            string vceFile = System.IO.Path.GetTempPath() + VCEFORUNITE;

            FileStream fsExporterXml = null;
            try
            {
                fsExporterXml = new FileStream(vceFile, FileMode.Create, FileAccess.ReadWrite);
                WriteInfoToXmlByCm();
                m_ExporterDoc.Save(fsExporterXml);
                fsExporterXml.Close();
            }
            catch (XmlException)
            {
                OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_CREATE_PROJECT_FILE"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (UnauthorizedAccessException)
            {
                OnimushaUICommon.MessageBox.Show(stringLoader.GetString("EXP_MES_CANT_CREATE_PROJECT_FILE"), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (DirectoryNotFoundException de)
            {
                OnimushaUICommon.MessageBox.Show(de.Message, stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            catch (IOException)
            {
                try
                {
                    fsExporterXml.Close();
                }
                catch
                {
                    if (fsExporterXml != null)
                    {
                        fsExporterXml.Dispose();
                    }
                    m_isCancelInSave = true;
                    string strDriverName = vceFile.Substring(0, 1);
                    OnimushaUICommon.MessageBox.Show(string.Format(stringLoader.GetString("EXP_MES_NOT_ENOUGH_SPACE_FOR_PROJECT_FILE"), strDriverName), stringLoader.GetString("EXP_MW-EXP00_RES_1"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            return vceFile;
        }

        /// <summary>
        /// Write information to xml file
        /// </summary>
        private void WriteInfoToXmlByCm()
        {
            // Rebuilds m_ExporterDoc: a movie sourceList with one item per video, optionally
            // preceded by a contents element describing timeline items, then an image sourceList
            // and an application-definition block holding the image sort order. Unlike
            // CreateTemujinXmlByCm, timeline items are included and there is no BDJ layout. Any
            // exception ends the build and leaves the partial document.
            try
            {
            int totalNumVideos = VideoCollection.Count;
            int totalNumPictures = ImageCollection.Count;
                int cutNum = 0;
            string videoPath = "";
            long tmpInPoint = 0;
            long tmpOutPoint = 0;
            bool tmpisMarked = false;

            // Resets the document so repeated saves never accumulate items.
            m_ExporterDoc.InnerXml = EXPORTER_XML_HEADER;

            // Created up front because timeline items later insert contents before it, and that
            // insert needs this node as the reference child.
            XmlElement videos = m_ExporterDoc.CreateElement(XML_ELEMENT_SOURCELIST, USE_NAMESPACE);
            XmlElement contents = null;

            XmlElement root = m_ExporterDoc.DocumentElement;

            //video

            if (totalNumVideos > 0)
            {
                // Attached only when there are videos. With none, the loop below never runs and
                // nothing refers to it.
                root.AppendChild(videos);
                    videos.SetAttribute("type", XML_ATTR_TYPE_MOVIDE);
                videos.SetAttribute(XML_ATTR_UNIT, XML_ATTR_UNIT_MSEC);

                for (int i = 0; i < totalNumVideos; ++i)
                {
                    cutNum = VideoCollection[i].DivisionCellection.Count;

                    // A video with cuts becomes an item with one scene per cut, using the same in,
                    // out and state encoding as the Temujin document. This branch applies even to
                    // timeline items.
                    if (cutNum > 0)
                    {
                        XmlElement item = m_ExporterDoc.CreateElement(XML_ELEMENT_ITEM, USE_NAMESPACE);
                        videos.AppendChild(item);
                        videoPath = VideoCollection[i].FileName;
                        item.SetAttribute(XML_ATTR_SOURCEPATH, videoPath);

                        for (int j = 0; j < cutNum; ++j)
                        {
                            tmpInPoint = VideoCollection[i].DivisionCellection[j].InTime;
                            tmpOutPoint = VideoCollection[i].DivisionCellection[j].OutTime;
                            tmpisMarked = VideoCollection[i].DivisionCellection[j].IsMarked;

                            XmlElement scene = m_ExporterDoc.CreateElement(XML_ELEMENT_SCENE, USE_NAMESPACE);
                            scene.SetAttribute(XML_ATTR_INPOINT, tmpInPoint.ToString());
                            scene.SetAttribute(XML_ATTR_OUTPOINT, tmpOutPoint.ToString());
                            scene.SetAttribute(XML_ATTR_STATE, Convert.ToUInt32(tmpisMarked).ToString());
                            item.AppendChild(scene);
                        }
                    }
                    else
                    {
                        // With no cuts, a timeline item copies its edit data and is described in
                        // contents, while any other video becomes a bare item holding its file
                        // path.
                        XmlElement item = m_ExporterDoc.CreateElement(XML_ELEMENT_ITEM, USE_NAMESPACE);

                        if (VideoCollection[i].IsTimeLineEX)
                        {
                            // DrpEditInfo is parsed as child markup of the item. An empty or
                            // malformed string throws here or on the next line, which ends the
                            // whole build.
                            item.InnerXml = VideoCollection[i].DrpEditInfo;

                            // Removes the first attribute of the first parsed child, whatever its
                            // name, so the attribute order in DrpEditInfo decides which one goes.
                            item.ChildNodes[0].Attributes.RemoveAt(0);

                            // Timeline items refer to their GUID through the XML_ATTR_ITEMGUID
                            // format string instead of a file path. The same GUID is set on the
                            // content entry below, which links the two.
                            videoPath = string.Format(XML_ATTR_ITEMGUID, VideoCollection[i].GUID);

                            // contents is created once, on the first timeline item, and inserted
                            // before videos so it comes before every source list. Later timeline
                            // items reuse it.
                            if (contents == null)
                            {
                                contents = m_ExporterDoc.CreateElement(XML_ELEMENT_CONTENTS, USE_NAMESPACE);
                                root.InsertBefore(contents, videos);
                            }

                            XmlElement content = m_ExporterDoc.CreateElement(XML_ELEMENT_CONTENT, USE_NAMESPACE);
                            contents.AppendChild(content);
                            content.SetAttribute(XML_ATTR_GUID, VideoCollection[i].GUID);
                            content.SetAttribute(XML_ATTR_THUMBNAILPATH, VideoCollection[i].ThumnailPath);

                            XmlElement contentInfo = m_ExporterDoc.CreateElement(XML_ELEMENT_CONTENTINFO, USE_NAMESPACE);
                            XmlElement fileInfo = m_ExporterDoc.CreateElement(XML_ELEMENT_FILEINFO, USE_NAMESPACE);
                            content.AppendChild(contentInfo);
                            content.AppendChild(fileInfo);

                            XmlElement title = m_ExporterDoc.CreateElement("title", USE_NAMESPACE);
                            XmlElement createDate = m_ExporterDoc.CreateElement(XML_ELEMENT_ORIGINALDATETIME, USE_NAMESPACE);
                            XmlElement changeDate = m_ExporterDoc.CreateElement(XML_ELEMENT_MODIFIEDDATETIME, USE_NAMESPACE);
                            contentInfo.AppendChild(title);
                            contentInfo.AppendChild(createDate);
                            contentInfo.AppendChild(changeDate);

                            title.SetAttribute(XML_ATTR_NAME, VideoCollection[i].Title);
                            // Both dates go through Convert.ToDateTime, so an unparsable
                            // CreateDate or ChangeDate throws and ends the build.
                            createDate.SetAttribute(XML_ATTR_DATETIME, Convert.ToDateTime(VideoCollection[i].CreateDate).ToString("yyyy-MM-ddTHH:mm:ss"));
                            changeDate.SetAttribute(XML_ATTR_DATETIME, Convert.ToDateTime(VideoCollection[i].ChangeDate).ToString("yyyy-MM-ddTHH:mm:ss"));

                            XmlElement general = m_ExporterDoc.CreateElement(XML_ELEMENT_GENERAL, USE_NAMESPACE);
                            XmlElement video = m_ExporterDoc.CreateElement(XML_ELEMENT_VIDEO, USE_NAMESPACE);
                            fileInfo.AppendChild(general);
                            fileInfo.AppendChild(video);
                            // The duration is CutSumDuration's string form, and AspectVal is cast
                            // to uint and written as its number.
                            general.SetAttribute(XML_ATTR_DURATION, VideoCollection[i].CutSumDuration.ToString());
                            video.SetAttribute(XML_ATTR_ASPECTRATIO, ((uint)VideoCollection[i].AspectVal).ToString());
                        }
                        else
                        {
                            videoPath = VideoCollection[i].FileName;
                        }
                        // The item is attached only after its inner content and any contents entry
                        // are built. Its source path is set last.
                        videos.AppendChild(item);
                        item.SetAttribute(XML_ATTR_SOURCEPATH, videoPath);
                    }
                }
            }

            //image
            if (totalNumPictures > 0)
            {
                // Built only when there are pictures. Unlike the movie list, it carries no unit
                // attribute.
                XmlElement photos = m_ExporterDoc.CreateElement(XML_ELEMENT_SOURCELIST, USE_NAMESPACE);
                root.AppendChild(photos);
                photos.SetAttribute("type", XML_ATTR_IMAGE);

                for (int i = 0; i < totalNumPictures; ++i)
                {
                    XmlElement item = m_ExporterDoc.CreateElement(XML_ELEMENT_ITEM, USE_NAMESPACE);
                    photos.AppendChild(item);

                    videoPath = ImageCollection[i].FileName;
                    item.SetAttribute(XML_ATTR_SOURCEPATH, videoPath);
                }

            //CTS 1055850
                XmlElement oaXmlElement = m_ExporterDoc.CreateElement(XML_ELEMENT_APPLICATIONDEFINITION,
                    USE_NAMESPACE);
                // The application-definition block is built inside the picture branch, so with no
                // pictures the sort setting is not written at all.
                XmlElement vceXmlElement = m_ExporterDoc.CreateElement(XML_ELEMENT_VCEXML, USE_NAMESPACE);
                XmlElement configXmlElement = m_ExporterDoc.CreateElement(XML_ELEMENT_CONFIG,
                    USE_NAMESPACE);
                XmlElement imageSortXmlElement = m_ExporterDoc.CreateElement(XML_ELEMENT_IMAGESORT,
                    USE_NAMESPACE);
                // Arrange index 1 selects sort by date. Every other index, including -1 for no
                // selection, selects sort by name.
                if (cboArrange.SelectedIndex == 1)
                {
                    imageSortXmlElement.InnerText = XML_ATTR_SORT_BY_DATE;
                }
                else
                {
                    imageSortXmlElement.InnerText = XML_ATTR_SORT_BY_NAME;
                }
                configXmlElement.AppendChild(imageSortXmlElement);
                vceXmlElement.AppendChild(configXmlElement);
                oaXmlElement.AppendChild(vceXmlElement);
                oaXmlElement.SetAttribute("type", XML_ATTR_APPLICATIONDEFINITON);
                // Appended last, after the image list.
                root.AppendChild(oaXmlElement);
            }
            }
            catch
            {
            }
        }
        #endregion
        #region Private Methods
       
        /// <summary>
        /// convert millsecond into hh:mm:ss
        /// </summary>
        /// <param name="durationPiont"></param>
        /// <returns></returns>
        private string DurationToDateTimeByMillSecond(UInt32 durationPiont)
        {
            // Returns an empty string if the resource lookup or the formatting throws.
            string strTime = "";
            try
            {
                // Splits the milliseconds by integer division. For 3725000: 1 hour (3600000
                // removed, 125000 left), 2 minutes (120000 removed, 5000 left) and 5 seconds. Any
                // remainder below a second is dropped.
                UInt32 time = durationPiont;
                UInt32 hour = time / 3600000;
                time -= hour * 3600000;
                UInt32 minute = time / 60000;
                time -= minute * 60000;
                UInt32 second = time / 1000;
                // Each part is padded to at least two digits and placed into a localized template,
                // so hours above 99 print with more digits.
                strTime = string.Format(stringLoader.GetString("EXP_DI-EXP01_RES_21"), hour.ToString("00"), minute.ToString("00"), second.ToString("00"));
            }
            catch
            {
            }
            return strTime;
        }

        /// <summary>
        /// Checks a drag payload and, on success, copies the dropped paths into m_fileArry. Several
        /// dropped paths are accepted without any extension check. A single path must name an
        /// existing file with a listed image, video or project extension. m_fileArry is replaced
        /// only when true is returned.
        /// </summary>
        internal bool IsMideaFile(DragEventArgs args)
        {
            ArrayList filesArray = new ArrayList();
            // With autoconvert set to true, GetDataPresent also accepts formats that can be
            // converted to a file-drop list.
            if (args.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] filespath = args.Data.GetData(DataFormats.FileDrop, true) as string[];
                // With more than one path, every path is copied as given and none is checked.
                if (filespath.Length > 1)
                {
                    for (int i = 0; i < filespath.Length; ++i)
                    {
                        filesArray.Add(filespath[i]);
                    }

                    if (filesArray.Count != 0)
                    {
                        m_fileArry = new string[filesArray.Count];
                        for (int i = 0; i < filesArray.Count; ++i)
                        {
                            m_fileArry[i] = filesArray[i].ToString();
                        }
                        return true;
                    }
                    return false;
                }
                else if(File.Exists(filespath[0]))
                {
                    FileInfo fInfo = new FileInfo(filespath[0]);
                    // The extension is upper-cased first, so the comparison ignores case:
                    // "photo.jpg" gives ".JPG". A file with no extension gives an empty string and
                    // is rejected.
                    string virtualDriveType = fInfo.Extension.ToUpper();
                    if ((virtualDriveType == ".JPG") ||
                        (virtualDriveType == ".JPEG") ||
                        (virtualDriveType == ".TIF") ||
                        (virtualDriveType == ".TIFF") ||
                        (virtualDriveType == ".GIF") ||
                        (virtualDriveType == ".PNG") ||
                        (virtualDriveType == ".BMP") ||
                        (virtualDriveType == ".JPG") ||
                        (virtualDriveType == ".JPEG") ||
                        (virtualDriveType == ".TIF") ||
                        (virtualDriveType == ".TIFF") ||
                        (virtualDriveType == ".GIF") ||
                        (virtualDriveType == ".PNG") ||
                        (virtualDriveType == ".BMP") ||
                        (virtualDriveType == ".MPG") ||
                        (virtualDriveType == ".MPEG") ||
                        (virtualDriveType == ".MMV") ||
                        (virtualDriveType == ".M2T") ||
                        (virtualDriveType == ".M2TS") ||
                        (virtualDriveType == ".MP4") ||
                        (virtualDriveType == ".AVI") ||
                        (virtualDriveType == ".WMV") ||
                        (virtualDriveType == ".DVR-MS") ||
                        (virtualDriveType == PROJECTFILETOUPPER))
                    {
                        // An accepted single path is stored in m_fileArry as a one-element array.
                        for (int i = 0; i < filespath.Length; ++i)
                        {
                            filesArray.Add(filespath[i]);
                        }
                        if (filesArray.Count != 0)
                        {
                            m_fileArry = new string[filesArray.Count];
                            for (int i = 0; i < filesArray.Count; ++i)
                            {
                                m_fileArry[i] = filesArray[i].ToString();
                            }
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // A single path that does not name an existing file is rejected, for example a
                    // dropped folder.
                    return false;
                }
            }
            // Also returns false when the payload has no file-drop data.
            return false;
        }

#pragma warning disable 0612
        /// <summary>
        /// <para>1.找到该视频文件则返回true，否则返回false</para>
        /// <para>2.获得该文件时，使用IMidFileMgrWrapper中的NeedToConvert(string sourcePath)方法，判断是否需要转换</para>
        /// </summary>
        private bool IfDvrMsFileHaveMidFile(ref MainUICollection.JALNOTIAVideoInfo videoInfo, ref string strFileName)
        {
            // Asks CMidFileMgrWrapper whether the video needs converting and stores the answer on
            // videoInfo. When no conversion is needed, strFileName is replaced with the wrapper's
            // intermediate-file path and true is returned. Otherwise strFileName is left as it was
            // and false is returned. Any exception also yields false, in which case IsNeedConvert
            // may not have been updated.
            try
            {
                RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.Common, CONVERTEDFILEFOLDER);

                // Get config information
                CMidFileMgrWrapper mfWrapper = new CMidFileMgrWrapper();
                // videoInfo is passed by ref, so the caller sees the new IsNeedConvert.
                bool bNeedConvert = mfWrapper.NeedToConvert(videoInfo.FileName);
                videoInfo.IsNeedConvert = bNeedConvert;
                if (!bNeedConvert)
                {
                    string strPath = mfWrapper.GetInterMediateFilePath(videoInfo.FileName);

                    strFileName = strPath;
                    return true;
                }
                return false;
            }
#pragma warning disable 0168
            catch (Exception)
#pragma warning restore 0168
            {
                return false;
            }
        }
#pragma warning restore 0612

        /// <summary>
        /// 检查是否安装了CtoD
        /// </summary>
        /// <returns></returns>
        private bool CheckCtoDVersion()
        {
            // Returns true only when IExporterUtilityToolWrapper reports no Temujin setup and the
            // registry Version value, with its dots removed, parses to an integer from 300000000
            // up to, but not including, 302000000.
            bool success = false;

            // 如果安装的是Temujin则返回false
            if (IExporterUtilityToolWrapper.HasSetupTemujin())
            {
                return false;
            }
            // A missing registry value comes back as null and fails the check.
            string strVersion = RegisterEditor.ReadCtoD("Version");
            if (strVersion == null)
            {
                return false;
            }

            // 通过版本判断
            string strTmp = strVersion.Replace(".", null);
            // Dots are stripped and the remaining characters are read as one integer, so "1.2.3"
            // becomes 123. Any non-digit character, or a value beyond int range, makes TryParse
            // fail and the method return false.
            int vCtoD;
            success = int.TryParse(strTmp, out vCtoD);

            // Both bounds are compared against the joined digits, so the number of digit groups
            // and their padding in the registry value decide whether it falls in range.
            if (success && (300000000 <= vCtoD) && (vCtoD < 302000000))
            {
                return true;
            }
            return false;
        }
        #endregion
        #region Event Handler
        /// <summary>
        /// Set menu Enablel
        /// </summary>
        /// <param name="isEnable"></param>
        public void SetMenuEnable(bool isEnable)
        {
            // Turns the output menu on or off. Any exception from setting IsEnabled is ignored.
            try
            {
                menuOutPut.IsEnabled = isEnable;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Video size maximumed event
        /// </summary>
        void VideoCollection_Maximumed(object sender, Exporter.MainUICollection.MaximumedEventArgs e)
        {
            // Nothing happens when the event carries no files. One file shows a warning, and
            // several open the error page that lists them.
            if (e.FileExporterCollection.Count > 0)
            {
                if (e.FileExporterCollection.Count == 1)
                {
                    MessageBoxMgr.ShowWarningMessage("EXP_MES_TOO_MUCH_SCENES_S", "EXP_MW-EXP00_RES_1");
                }
                else
                {
                    ShowErrorPage(e.FileExporterCollection);
                }
            }
        }
        /// <summary>
        /// Set isActive for hidden button
        /// </summary>
        private void OnVideoTeeViewPanelSelected(object sender, RoutedEventArgs e)
        {
            // On a switch from the photo list, clears IsAcitve on every image, then marks only the
            // selected videos active. Unselected videos keep whatever flag they had.
            try
            {
                if (this.m_isPhotoListGotFocus)
                {
                    for (int i = 0; i < ImageCollection.Count; ++i)
                    {
                        ImageCollection[i].IsAcitve = false;
                    }
                    this.m_isPhotoListGotFocus = false;
                }
                // This runs even when the video list was already active, so newly selected videos
                // also become active.
                for (int i = 0; i < VideoCollection.Count; ++i)
                {
                    if (VideoCollection[i].IsSelected)
                    {
                        VideoCollection[i].IsAcitve = true;
                    }
                }
                this.SetControlEnable();
            }
            catch
            {
            }
        }

        private void On_VideoMouseRightButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // A right-click on the video list moves keyboard focus to VideoListView and
                // deactivates every image. Video flags are left unchanged.
                if (this.m_isPhotoListGotFocus)
                {
                    this.VideoListView.Focus();
                    this.m_isPhotoListGotFocus = false;
                    for (int i = 0; i < ImageCollection.Count; ++i)
                    {
                        ImageCollection[i].IsAcitve = false;
                    }
                }
                this.SetControlEnable();
            }
            catch
            {
            }
        }
        private void On_ImageMouseRightButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // Mirrors the video handler: focus goes to PhotoListView and every video is
                // deactivated, but only when the photo list was not already active.
                if (!m_isPhotoListGotFocus)
                {
                    this.PhotoListView.Focus();
                    for (int i = 0; i < VideoCollection.Count; ++i)
                    {
                        VideoCollection[i].IsAcitve = false;
                    }
                    this.m_isPhotoListGotFocus = true;
                }
                this.SetControlEnable();
            }
            catch
            {
            }
        }

        private void On_VideoMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // A left-button release on the video list only switches the flag and clears image
                // activity. Keyboard focus is not moved.
                if (this.m_isPhotoListGotFocus)
                {
                    this.m_isPhotoListGotFocus = false;
                    for (int i = 0; i < ImageCollection.Count; ++i)
                    {
                        ImageCollection[i].IsAcitve = false;
                    }
                }
                this.SetControlEnable();
            }
            catch
            {
            }
        }
        private void On_ImageMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // Switching to photos clears every video's IsAcitve. Image flags are not touched
                // here.
                if (!m_isPhotoListGotFocus)
                {
                    for (int i = 0; i < VideoCollection.Count; ++i)
                    {
                        VideoCollection[i].IsAcitve = false;
                    }
                    this.m_isPhotoListGotFocus = true;
                }
                m_isPhotoListGotFocus = true;
                this.SetControlEnable();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Set isActive for hidden button
        /// </summary>
        private void OnPhotoListItemSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selecting a photo item while videos were active marks every image active and
                // every video inactive. If photos were already active, the flags stay as they are.
                if (!this.m_isPhotoListGotFocus)
                {
                    for (int i = 0; i < ImageCollection.Count; ++i)
                    {
                        ImageCollection[i].IsAcitve = true;
                    }
                    for (int i = 0; i < VideoCollection.Count; ++i)
                    {
                        VideoCollection[i].IsAcitve = false;
                    }
                }
                this.m_isPhotoListGotFocus = true;
                this.SetControlEnable();
            }
            catch
            {
            }
        }
        private void OnVideoListItemSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                // The reverse of OnPhotoListItemSelected: switching from photos marks all videos
                // active and all images inactive.
                if (this.m_isPhotoListGotFocus)
                {
                    for (int i = 0; i < VideoCollection.Count; ++i)
                    {
                        VideoCollection[i].IsAcitve = true;
                    }
                    for (int i = 0; i < ImageCollection.Count; ++i)
                    {
                        ImageCollection[i].IsAcitve = false;
                    }
                }
                this.m_isPhotoListGotFocus = false;
                this.SetControlEnable();
            }
            catch
            {
            }
        }
        private void OnVideoListFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Focus on the video list applies the same flag switch as selecting a video item.
                if (this.m_isPhotoListGotFocus)
                {
                    for (int i = 0; i < ImageCollection.Count; ++i)
                    {
                        ImageCollection[i].IsAcitve = false;
                    }
                    for (int i = 0; i < VideoCollection.Count; ++i)
                    {
                        VideoCollection[i].IsAcitve = true;
                    }
                }
                this.m_isPhotoListGotFocus = false;
                this.SetControlEnable();
                // GetType equality is an exact type test, so only a DragDropScrollViewer itself,
                // not a subclass, lets focus be forwarded. For any other source the handler stops
                // here.
                if (e.Source.GetType() != typeof(DragDropScrollViewer))
                {
                    return;
                }
                // When the scroll viewer took focus, focus passes to the container of the first
                // selected item. GetListViewItem returns null while containers are still being
                // generated, and the resulting exception is swallowed by the catch.
                if (this.VideoListView.SelectedItems.Count > 0)
                {
                    this.GetListViewItem(this.VideoListView.SelectedItems[0]).Focus();
                }
            }
            catch
            {
            }
        }
        private void OnPhotoListFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_isPhotoListGotFocus)
                {
                    for (int i = 0; i < ImageCollection.Count; ++i)
                    {
                        ImageCollection[i].IsAcitve = true;
                    }
                    for (int i = 0; i < VideoCollection.Count; ++i)
                    {
                        VideoCollection[i].IsAcitve = false;
                    }
                }
                this.m_isPhotoListGotFocus = true;
                this.SetControlEnable();
                // Same forwarding as OnVideoListFocus, but keyed on the exact ScrollViewer type
                // and on the photo list's first selected item.
                if (e.Source.GetType() != typeof(ScrollViewer))
                {
                    return;
                }
                if (this.PhotoListView.SelectedItems.Count > 0)
                {
                    this.GetListViewItemForPhoto(this.PhotoListView.SelectedItems[0]).Focus();
                }
            }
            catch
            {
            }
        }
        private void On_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // The editor opens only on a double-click over an item that is both under the mouse
            // and selected, and only while btnVideoEdit is enabled. IndexUnderDragCursor is -1
            // when the mouse is over no item.
            int index = this.IndexUnderDragCursor;
            if (index != -1 && ((MainUICollection.JALNOTIAVideoInfo)this.VideoListView.Items[index]).IsSelected)
            {
                if (btnVideoEdit.IsEnabled)
                {
                    OnEditorShow(sender, e);
                }
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Get index under drag cursor
        /// </summary>
        private int IndexUnderDragCursor
        {
            get
            {
                // Scans the video containers in order, and the first whose bounds contain the
                // mouse wins. Null containers, from unfinished generation or items without a
                // container, are skipped, and -1 means no hit.
                int result = -1;
                for (int i = 0; i < VideoListView.Items.Count; ++i)
                {
                    ListViewItem item = this.GetListViewItem(i);
                    if (item != null && IsMouseOverEx(item))
                    {
                        result = i;
                        break;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Get index under drag cursor
        /// </summary>
        private int IndexUnderDragCursorForPhoto
        {
            get
            {
                // Photo-list counterpart of IndexUnderDragCursor, scanning PhotoListView
                // containers in order.
                int result = -1;
                for (int i = 0; i < PhotoListView.Items.Count; ++i)
                {
                    ListViewItem item = this.GetListViewItemForPhoto(i);
                    if (IsMouseOverEx(item))
                    {
                        result = i;
                        break;
                    }
                }
                return result;
            }
        }
        #endregion
        #region IsMouseOverEx Methods
        /// <summary>
        /// Get listviewItem at index of M-List
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private ListViewItem GetListViewItem(int index)
        {
            // Containers exist only after the generator reports ContainersGenerated; before that,
            // null is returned. ContainerFromIndex can also yield null for an item with no
            // generated container, such as one virtualized out of view.
            if (VideoListView.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated) return null;
            return VideoListView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }
        /// <summary>
        /// Get listviewItem of the item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private ListViewItem GetListViewItem(object item)
        {
            // Looks the container up by data item rather than by index, with the same null cases.
            if (VideoListView.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated) return null;
            return VideoListView.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
        }
        /// <summary>
        /// Get listviewItem at index of P-List
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private ListViewItem GetListViewItemForPhoto(int index)
        {
            // Photo-list version of the index lookup, with the same null cases.
            if (PhotoListView.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated) return null;
            return PhotoListView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }
        /// <summary>
        /// Get listviewItem of the item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private ListViewItem GetListViewItemForPhoto(object item)
        {
            // Photo-list version of the lookup by data item, with the same null cases.
            if (PhotoListView.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated) return null;
            return PhotoListView.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
        }
       

        /// <summary>
        /// Check if mouse over the target
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private bool IsMouseOverEx(Visual target)
        {
            // The bounds of target and all its descendants are taken in target's own coordinate
            // space, and the mouse point is requested for the same target and tested against them.
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = MouseUtilities.GetMousePosition(target);
            // Rect.Contains includes the edges, so a point exactly on the border counts as over
            // the target.
            return bounds.Contains(mousePos);
        }
        #endregion
    }
}
