/*
 * Parses an edit document into SceneList objects. Each sceneList element becomes either a video
 * list, whose items carry scene in/out ranges or a timeline edit, or an image list, whose items
 * carry only a source path. GetSceneListCollection builds the namespace manager that every later
 * XPath query reads from m_nsmgr, then calls GetSceneList for each sceneList. GetSceneList picks
 * the media kind and hands the node to the video or image item parser. One rejected list empties
 * the whole result, and item failures or exceptions also set IsError. The node fields hold
 * per-call scratch state, so one instance should parse only one document at a time.
 */
using System.Xml;


namespace Exporter.MainUIUitility
{
    public class XMLProvider
    {
        #region Constants
        /// <summary>
        /// These are the unit codes stored in SceneList.Unit: 1 for millisecond points and 0 for
        /// frame points. A missing or unrecognised unit attribute falls back to milliseconds.
        /// </summary>
        protected const uint MSEC_UNIT = 1;
        protected const uint FRAME_UNIT = 0;
        protected const uint MAXDURATION = 900;//sec
        protected const uint CMMAXDURATION = MAXDURATION;
            
        /// <summary>
        /// The vcmxml prefix is bound to this URI in GetSceneListCollection. Every vcmxml: path
        /// below therefore matches elements in this namespace, whatever prefix the file itself
        /// uses.
        /// </summary>
        protected const string XML_FILELIST_URI = MainUI.USE_NAMESPACE;
        protected const string XML_FILELIST_PREFIX = "vcmxml";
        protected const string XPATH_STRING = @"vcmxml://vcmxml/contents/";
        protected const string POINT_UNIT_MSEC = "msec";
        protected const string POINT_UNIT_FRAME = "frame";
        //for edit
        protected const string XML_NODE_SCENELIST_NAME = "sceneList";
        protected const string XML_NODE_ITEM_NAME = "item";
        protected const string XML_NODE_SCENCE_NAME = "scene";
        protected const string XML_NODE_DRP_EDIT_NAME = "drp_edit";
        protected const string XML_NODE_STATE_NAME = "state";
        protected const string XML_ATTR_UNIT = "unit";
        protected const string XML_ATTR_INPOINT = "inPoint";
        protected const string XML_ATTR_OUTPOINT = "outPoint";
        protected const string XML_ATTR_THUMNAILPATH = "thumbnailPath";
        protected const string XML_ATTR_SOURCEPATH = "sourcePath";

        //for sorting
        private const string XML_ATTR_SORT_BY_DATE = "bydate";
        private const string XML_ATTR_SORT_BY_NAME = "byname";
        private const string XML_ELEMENT_CONFIG = "config";
        private const string XML_ELEMENT_IMAGESORT = "imageSort";

        //for photo
        protected const string XML_ATTR_TYPE = "type";
        protected const string XML_ATTR_TYPE_MOVIE = "movie";
        protected const string XML_ATTR_TYPE_IMAGE = "image";

        //for makinary
        protected const string XML_NODE_CONTENTS = "contents";
        protected const string XML_NODE_CONTENTINFO = "contentInfo";
        protected const string XML_NODE_FILEINFO = "fileInfo";
        protected const string XML_NODE_TITLE = "title";
        protected const string XML_NODE_ORIGINALDATETIME = "originalDateTime";
        protected const string XML_NODE_MODIFIEDDATETIME = "modifiedDateTime";
        protected const string XML_NODE_GENERAL = "general";
        protected const string XML_NODE_VIDEO = "video";

        protected const string XML_ATTR_NAME = "name";
        protected const string XML_ATTR_DATETIME = "dateTime";
        protected const string XML_ATTR_DURATION = "duration";
        protected const string XML_ATTR_ASPECTRATIO = "aspectRatio";

        //others
        protected const string XML_ATTR_EQUAL = "=";
        protected const string XML_ATTR_GUID = "guid";
        protected const string XML_NS_REPLACE = "xmlns=\"" + MainUI.USE_NAMESPACE + "\"";
        #endregion

        #region PrivateVariable
        private XmlNamespaceManager m_nsmgr;
        private XmlNodeList m_conNodeList;
        private XmlNodeList m_xmlNodeList;
        private XmlNodeList m_sceneNodeList;
        private XmlNode m_conNode;
        private XmlNode m_conInfoNode;
        private XmlNode m_fileInfoNode;
        private XmlNode m_titleNode;
        private XmlNode m_originalNode;
        private XmlNode m_modifiedNode;
        private XmlNode m_generalNode;
        private XmlNode m_videoNode;

        //pathes
        private string m_itemPath = @"vcmxml:item";
        /// <summary>
        /// These are relative prefixed names; callers prepend descendant:: and resolve the prefix
        /// through m_nsmgr.
        /// </summary>
        private string m_scenePath = @"vcmxml:scene";
        private string m_drpPath = @"vcmxml:drp_edit";
        /// <summary>
        /// The path is absolute, so sceneList elements are found anywhere in the document.
        /// </summary>
        private string m_sceneListPath = @"//vcmxml:sceneList";

        private string m_contenInfoPath = @"vcmxml:contentInfo";
        private string m_fileInfoPath = @"vcmxml:fileInfo";
        private string m_title = @"vcmxml:title";
        private string m_originalDateTime = @"vcmxml:originalDateTime";
        private string m_modifiedDateTime = @"vcmxml:modifiedDateTime";
        private string m_general = @"vcmxml:general";
        private string m_video = @"vcmxml:video";

        /// <summary>
        /// Set when item parsing fails or throws. Nothing in this class sets it back to false, so
        /// it stays true for later calls on the same instance.
        /// </summary>
        private bool m_isError;
        #endregion

        public bool IsError
        {
            get { return m_isError; }
        }

        #region API
        /// <summary>
        /// The result is empty both for a document with no sceneList and when any sceneList is
        /// rejected. IsError reports only item-level failures, so a list rejected as a project or
        /// unknown file leaves IsError unchanged.
        /// </summary>
        public SceneListCollection GetSceneListCollection(XmlDocument doc)
        {
            SceneListCollection sceneListCollection = new SceneListCollection();
            // The manager must exist before any private helper runs, because all of them pass
            // m_nsmgr to their queries.
            m_nsmgr = new XmlNamespaceManager(doc.NameTable);
            m_nsmgr.AddNamespace(XML_FILELIST_PREFIX, XML_FILELIST_URI);
            XmlNodeList sceneListNodeList = doc.SelectNodes(m_sceneListPath, m_nsmgr);

            for (int i = 0; i < sceneListNodeList.Count; i++)
            {
                SceneList tmpSceneList = GetSceneList(sceneListNodeList[i]);
                if (tmpSceneList != null)
                {
                    sceneListCollection.Add(tmpSceneList);
                }
                else
                {
                    // One bad list discards the lists already parsed. For example, with three
                    // lists where the second fails, the result is empty rather than holding the
                    // first list.
                    sceneListCollection.Clear();
                    return sceneListCollection;
                }
            }

            return sceneListCollection;
        }
        #endregion

        #region Private
        /// <summary>
        /// Decides whether the list is video or image. It uses the type attribute when that says
        /// movie or image, and otherwise asks isVideoFile. It then fills MyFileItemCollection from
        /// the matching parser. It returns null when the parser fails or the content is classed as
        /// a project or unknown file.
        /// </summary>
        private SceneList GetSceneList(XmlNode xmlnode)
        {
            SceneList mySceneList = new SceneList();

            // The sort preference is an imageSort element found from the sceneList's parent. Only
            // the text bydate clears IsSortByName; any other value leaves the SceneList default.
            XmlNode sortingNode = XMLHelper.FindNode(xmlnode.ParentNode, XML_ELEMENT_IMAGESORT);
            if (sortingNode != null)
            {
                if (XML_ATTR_SORT_BY_DATE == sortingNode.InnerText)
                {
                    mySceneList.IsSortByName = false;
                }
            }

            if (XMLHelper.GetAttrValue(XML_ATTR_TYPE, xmlnode) == XML_ATTR_TYPE_MOVIE)
            {
                mySceneList.IsVideo = true;
                // For the unit attribute, msec gives 1 and frame gives 0; anything else, including
                // a missing attribute, gives msec.
                if (XMLHelper.GetAttrValue(XML_ATTR_UNIT, xmlnode) == POINT_UNIT_MSEC)
                {
                    mySceneList.Unit = MSEC_UNIT;
                }
                else if (XMLHelper.GetAttrValue(XML_ATTR_UNIT, xmlnode) == POINT_UNIT_FRAME)
                {
                    mySceneList.Unit = FRAME_UNIT;
                }
                else
                {
                    mySceneList.Unit = MSEC_UNIT;
                }

                FileItemCollection videoFileItemCollection = GetVideoFileItemCollection(xmlnode);
                if (videoFileItemCollection == null)
                {
                    return null;
                }
                mySceneList.MyFileItemCollection = videoFileItemCollection;
            }
            else if (XMLHelper.GetAttrValue(XML_ATTR_TYPE, xmlnode) == XML_ATTR_TYPE_IMAGE)
            {
                mySceneList.IsVideo = false;
                FileItemCollection imageFileItemCollection = GetImageFileItemCollection(xmlnode);
                if (imageFileItemCollection == null)
                {
                    return null;
                }
                mySceneList.MyFileItemCollection = imageFileItemCollection;
            }
            else
            {
                // With no usable type attribute, the kind is inferred from the list's own markup
                // and its first item.
                FileCheckResult resultFile = isVideoFile(xmlnode);

                switch (resultFile)
                {
                    case FileCheckResult.VideoFile:
                        mySceneList.IsVideo = true;
                        if (XMLHelper.GetAttrValue(XML_ATTR_UNIT, xmlnode) == POINT_UNIT_MSEC)
                        {
                            mySceneList.Unit = MSEC_UNIT;
                        }
                        else if (XMLHelper.GetAttrValue(XML_ATTR_UNIT, xmlnode) == POINT_UNIT_FRAME)
                        {
                            mySceneList.Unit = FRAME_UNIT;
                        }
                        else
                        {
                            mySceneList.Unit = MSEC_UNIT;
                        }

                        FileItemCollection videoList = GetVideoFileItemCollection(xmlnode);
                        if (videoList == null)
                        {
                            return null;
                        }
                        mySceneList.MyFileItemCollection = videoList;
                        break;
                    case FileCheckResult.MaterialFile:
                        mySceneList.IsVideo = false;
                        FileItemCollection imageList = GetImageFileItemCollection(xmlnode);
                        if (imageList == null)
                        {
                            return null;
                        }
                        mySceneList.MyFileItemCollection = imageList;
                        break;
                    case FileCheckResult.ProjectFile:
                        return null;
                    case FileCheckResult.Unknown:
                        return null;
                    default:
                        return null;
                }
            }

            return mySceneList;
        }

        /// <summary>
        /// Builds one FileItem per item element. An item with scene descendants, or with neither
        /// scene nor drp_edit, is a plain clip: its sourcePath must have a video extension and its
        /// scenes become Scene objects. An item with only a drp_edit is timeline content: its
        /// sourcePath is an XPath to a content element that supplies a single Scene. The first
        /// failed check stops the loop, and the method returns null with IsError set.
        /// </summary>
        private FileItemCollection GetVideoFileItemCollection(XmlNode xmlnode)
        {
            try
            {
                bool isError = false;
                bool isTimeLineEX = false;
                m_xmlNodeList = xmlnode.SelectNodes(@"descendant::" + m_itemPath, m_nsmgr);
                FileItemCollection myFileItemCollection = new FileItemCollection();
                string sourcePath = string.Empty;
                FileCheckResult result = FileCheckResult.Unknown;

                // A list with no items returns null without setting IsError. GetSceneList then
                // rejects the list and the whole collection empties.
                if (m_xmlNodeList.Count == 0)
                {
                    return null;
                }

                for (int i = 0; i < m_xmlNodeList.Count; i++)
                {
                    // Name is the qualified name, so an item written with a namespace prefix fails
                    // this check even though the query matched it.
                    if (m_xmlNodeList[i].Name != XML_NODE_ITEM_NAME)
                    {
                        isError = true;
                        break;
                    }

                    if (m_xmlNodeList[i].Attributes[XML_ATTR_SOURCEPATH] == null)
                    {
                        isError = true;
                        break;
                    }

                    // Scene descendants take precedence; only when there are none does a drp_edit
                    // descendant mark the item as timeline content.
                    m_sceneNodeList = m_xmlNodeList[i].SelectNodes("descendant::" + m_scenePath, m_nsmgr);
                    if (m_sceneNodeList.Count != 0)
                    {
                        if (m_sceneNodeList[0].Name == XML_NODE_SCENCE_NAME)
                        {
                            isTimeLineEX = false;
                        }
                        else if (m_sceneNodeList[0].Name == XML_NODE_DRP_EDIT_NAME)
                        {
                            isTimeLineEX = true;
                        }
                        else
                        {
                            isError = true;
                            break;
                        }
                    }
                    else
                    {
                        if (m_xmlNodeList[i].SelectNodes("descendant::" + m_drpPath, m_nsmgr).Count != 0)
                        {
                            isTimeLineEX = true;
                        }
                        else
                        {
                            isTimeLineEX = false;
                        }
                    }



                    sourcePath = XMLHelper.GetAttrValue(XML_ATTR_SOURCEPATH, m_xmlNodeList[i]);
                    // Timeline items skip the extension check because their sourcePath is an XPath
                    // reference, not a file path.
                    if (isTimeLineEX == false)
                    {
                        result = FileExtensionChecker.CheckFile(sourcePath);
                        switch (result)
                        {
                            case FileCheckResult.VideoFile:
                                break;
                            default:
                                isError = true;
                                result = FileCheckResult.Unknown;
                                break;
                        }
                    }

                    if (isError)
                    {
                        break;
                    }



                    SceneCollection mySceneCollection = new SceneCollection();
                    // A plain clip with no scene elements passes this block and is kept with an
                    // empty SceneCollection.
                    if (isTimeLineEX == false)
                    {
                        // myCount counts the scenes added so far, so myCount - 1 indexes the
                        // previous scene in document order.
                        int myCount = 0;
                        foreach (XmlNode sceneNode in m_sceneNodeList)
                        {
                            // inPoint, outPoint and state are all mandatory; a scene missing any
                            // of them fails its item and therefore the list.
                            if (sceneNode.Attributes[XML_ATTR_INPOINT] == null)
                            {
                                isError = true;
                                break;
                            }

                            if (sceneNode.Attributes[XML_ATTR_OUTPOINT] == null)
                            {
                                isError = true;
                                break;
                            }

                            if (sceneNode.Attributes[XML_NODE_STATE_NAME] == null)
                            {
                                isError = true;
                                break;
                            }

                            Scene myScene = new Scene();
                            myScene.InPoint = XMLHelper.GetPointValue(XMLHelper.GetAttrValue(XML_ATTR_INPOINT, sceneNode));
                            myScene.OutPoint = XMLHelper.GetPointValue(XMLHelper.GetAttrValue(XML_ATTR_OUTPOINT, sceneNode));

                            // Only the exact text 1 turns the state on; any other value, such as 0
                            // or true, gives false.
                            if (XMLHelper.GetAttrValue(XML_NODE_STATE_NAME, sceneNode) == "1")
                            {
                                myScene.State = true;
                            }
                            else
                            {
                                myScene.State = false;
                            }

                            // A point equal to uint.MaxValue is refused, so that value is never
                            // stored as a scene boundary.
                            if (myScene.InPoint == uint.MaxValue || myScene.OutPoint == uint.MaxValue)
                            {
                                isError = true;
                                break;
                            }
                            myScene.ThumnailPath = XMLHelper.GetAttrValue(XML_ATTR_THUMNAILPATH, sceneNode);


                            // Each scene is checked against the previous one: inPoint and outPoint
                            // may not go backwards, a scene may not start strictly inside the
                            // previous range, and an exact duplicate is refused. With a previous
                            // scene of 100–200, 150–300 is refused for starting inside it. 200–300
                            // is accepted because starting at the previous end is allowed. 100–250
                            // is accepted because an equal start fails only when the end also
                            // matches.
                            if (mySceneCollection.Count != 0)
                            {

                                if (myScene.InPoint < mySceneCollection[myCount - 1].InPoint)
                                {
                                    isError = true;
                                    break;
                                }

                                if (myScene.OutPoint < mySceneCollection[myCount - 1].OutPoint)
                                {
                                    isError = true;
                                    break;
                                }

                                if (myScene.InPoint < mySceneCollection[myCount - 1].OutPoint && myScene.InPoint > mySceneCollection[myCount - 1].InPoint)
                                {
                                    isError = true;
                                    break;
                                }

                                if (myScene.InPoint == mySceneCollection[myCount - 1].InPoint && myScene.OutPoint == mySceneCollection[myCount - 1].OutPoint)
                                {
                                    isError = true;
                                    break;
                                }
                            }

                            mySceneCollection.Add(myScene);
                            myCount++;
                        }
                    }

                    if (isError)
                    {
                        break;
                                        
                    }

                    FileItem myFileItem = new FileItem();
                    if (isTimeLineEX)
                    {
                        // The rewritten path starts with //, so it searches the whole document
                        // rather than under the item. It must resolve to exactly one content
                        // element.
                        m_conNodeList = m_xmlNodeList[i].SelectNodes(sourcePath.Replace(XPATH_STRING, "//" + XML_FILELIST_PREFIX + ":"), m_nsmgr);
                        if (m_conNodeList.Count != 1)
                        {
                            isError = true;
                            break;
                        }
                        m_conNode = m_conNodeList[0];

                        // The content needs contentInfo and fileInfo. contentInfo needs title and
                        // both date elements, and fileInfo needs general and video. The first
                        // missing element fails the item.
                        m_conInfoNode = m_conNode.SelectSingleNode("descendant::" + m_contenInfoPath, m_nsmgr);
                        if (m_conInfoNode == null)
                        {
                            isError = true;
                            break;
                        }

                        m_fileInfoNode = m_conNode.SelectSingleNode("descendant::" + m_fileInfoPath, m_nsmgr);
                        if (m_fileInfoNode == null)
                        {
                            isError = true;
                            break;
                        }

                        m_titleNode = m_conInfoNode.SelectSingleNode("descendant::" + m_title, m_nsmgr);
                        if (m_titleNode == null)
                        {
                            isError = true;
                            break;
                        }

                        m_originalNode = m_conInfoNode.SelectSingleNode("descendant::" + m_originalDateTime, m_nsmgr);
                        if (m_originalNode == null)
                        {
                            isError = true;
                            break;
                        }

                        m_modifiedNode = m_conInfoNode.SelectSingleNode("descendant::" + m_modifiedDateTime, m_nsmgr);
                        if (m_modifiedNode == null)
                        {
                            isError = true;
                            break;
                        }

                        m_generalNode = m_fileInfoNode.SelectSingleNode("descendant::" + m_general, m_nsmgr);
                        if (m_generalNode == null)
                        {
                            isError = true;
                            break;
                        }

                        m_videoNode = m_fileInfoNode.SelectSingleNode("descendant::" + m_video, m_nsmgr);
                        if (m_videoNode == null)
                        {
                            isError = true;
                            break;
                        }

                        myFileItem.IsTimeLineEX = true;

                        Scene myScene = new Scene();
                        myScene.ThumnailPath = XMLHelper.GetAttrValue(XML_ATTR_THUMNAILPATH, m_conNode);
                        myScene.Guid = XMLHelper.GetAttrValue(XML_ATTR_GUID, m_conNode);
                        myScene.Titile = XMLHelper.GetAttrValue(XML_ATTR_NAME, m_titleNode);
                        // Convert.ToDateTime parses the dateTime text, which is then re-rendered
                        // in the current culture's default format. Unparseable text throws and
                        // ends in the catch below, which returns null.
                        myScene.OriginalDateTime = System.Convert.ToDateTime(XMLHelper.GetAttrValue(XML_ATTR_DATETIME, m_originalNode)).ToString();
                        myScene.ModifiedDateTime = System.Convert.ToDateTime(XMLHelper.GetAttrValue(XML_ATTR_DATETIME, m_modifiedNode)).ToString();
                        // Unlike plain-clip scene points, the duration is not checked against
                        // uint.MaxValue.
                        myScene.Duration = XMLHelper.GetPointValue(XMLHelper.GetAttrValue(XML_ATTR_DURATION, m_generalNode));

                        // Aspect codes 2 to 7 select specific ratios. Code 1, any other code, or a
                        // missing attribute gives VZASPECT_UNKNOWN.
                        switch (XMLHelper.GetAttrValue(XML_ATTR_ASPECTRATIO, m_videoNode))
                        {
                            case "1":
                                myScene.AspectValue = AspectValue.VZASPECT_UNKNOWN;
                                break;
                            case "2":
                                myScene.AspectValue = AspectValue.VZASPECT_1_1;
                                break;
                            case "3":
                                myScene.AspectValue = AspectValue.VZASPECT_4_3;
                                break;
                            case "4":
                                myScene.AspectValue = AspectValue.VZASPECT_16_9;
                                break;
                            case "5":
                                myScene.AspectValue = AspectValue.VZASPECT_221_1;
                                break;
                            case "6":
                                myScene.AspectValue = AspectValue.VZASPECT_9_8;
                                break;
                            case "7":
                                myScene.AspectValue = AspectValue.VZASPECT_15_16;
                                break;
                            default:
                                myScene.AspectValue = AspectValue.VZASPECT_UNKNOWN;
                                break;
                        }

                        // The full drp_edit markup is copied into the scene as a string.
                        myScene.DrpEditInfo = m_xmlNodeList[i].SelectSingleNode("descendant::" + m_drpPath, m_nsmgr).OuterXml;
                        mySceneCollection.Add(myScene);
                    }

                    if (!isError)
                    {



                        myFileItem.MySceneCollection = mySceneCollection;
                        if (isTimeLineEX)
                        {
                            // Each timeline item gets a newly generated GUID, so two items that
                            // point at the same content end up with different identities.
                            System.Guid guidObj = System.Guid.NewGuid();
                            // sourcePath takes the new guid so it keeps matching the scene.
                            sourcePath = sourcePath.Replace(mySceneCollection[0].Guid, guidObj.ToString());
                            mySceneCollection[0].Guid = guidObj.ToString();
                        }
                        myFileItem.SourcePath = sourcePath;
                        isError = false;
                        isTimeLineEX = false;
                        sourcePath = string.Empty;
                        myFileItemCollection.Add(myFileItem);
                    }
                }
                    
                // Every break from the loop arrives here with isError true, and items parsed
                // before the failure are discarded.
                if (isError)
                {
                    m_isError = true;
                    return null;
                }

                return myFileItemCollection;
            }
            catch
            {
                // Any exception during parsing, such as an unparseable date, gets the same result
                // as a failed check: null with IsError set.
                m_isError = true;
                return null;
            }
        }

        /// <summary>
        /// Image counterpart of the video parser. Every item needs a sourcePath whose extension
        /// FileExtensionChecker classes as MaterialFile, and each item becomes a FileItem with only
        /// SourcePath set. The failure rules match the video parser: the first bad item returns
        /// null with IsError set, and an empty list returns null without it.
        /// </summary>
        private FileItemCollection GetImageFileItemCollection(XmlNode xmlnode )
        {
            try
            {
                bool isError = false;
                XmlNodeList xmlNodeList = xmlnode.SelectNodes(@"descendant::" + m_itemPath, m_nsmgr);
                FileItemCollection myFileItemCollection = new FileItemCollection();
                string sourcePath = string.Empty;
                FileCheckResult result = FileCheckResult.Unknown;

                if (xmlNodeList.Count == 0)
                {
                    return null;
                }

                for (int i = 0; i < xmlNodeList.Count; i++)
                {
                    if (xmlNodeList[i].Name != XML_NODE_ITEM_NAME)
                    {
                        isError = true;
                        break;
                    }

                    if (xmlNodeList[i].Attributes[XML_ATTR_SOURCEPATH] == null)
                    {
                        isError = true;
                        break;
                    }


                    sourcePath = XMLHelper.GetAttrValue(XML_ATTR_SOURCEPATH, xmlNodeList[i]);
                    result = FileExtensionChecker.CheckFile(sourcePath);
                    switch (result)
                    {
                        case FileCheckResult.MaterialFile:
                            break;
                        default:
                            isError = true;
                            result = FileCheckResult.Unknown;
                            break;
                    }

                    if (isError)
                    {
                        break;
                    }

                    FileItem myFileItem = new FileItem();

                    myFileItem.SourcePath = sourcePath;
                    isError = false;
                    sourcePath = string.Empty;
                    myFileItemCollection.Add(myFileItem);
                    
                }
                    
                if (isError)
                {
                    m_isError = true;
                    return null;
                }

                return myFileItemCollection;
            }
            catch
            {
                m_isError = true;
                return null;
            }
        }

        /// <summary>
        /// Guesses the media kind when the type attribute is missing or unrecognised. A unit of
        /// msec or frame, or any drp_edit or scene descendant, means video. Otherwise the first
        /// item's sourcePath extension decides, and a list with no items is Unknown.
        /// </summary>
        private FileCheckResult isVideoFile(XmlNode xmlNode)
        {
            FileCheckResult result = FileCheckResult.Unknown;
            if (XMLHelper.GetAttrValue(XML_ATTR_UNIT, xmlNode) == POINT_UNIT_MSEC)
            {
                result = FileCheckResult.VideoFile;
            }
            else if (XMLHelper.GetAttrValue(XML_ATTR_UNIT, xmlNode) == POINT_UNIT_FRAME)
            {
                result =FileCheckResult.VideoFile;
            }
            else if (xmlNode.SelectSingleNode(@"descendant::" + m_drpPath, m_nsmgr) != null)
            {
                result = FileCheckResult.VideoFile;
            }
            else if (xmlNode.SelectSingleNode(@"descendant::" + m_scenePath, m_nsmgr) != null)
            {
                result = FileCheckResult.VideoFile;
            }
            else
            {
                XmlNode node = xmlNode.SelectSingleNode(@"descendant::" + m_itemPath, m_nsmgr);
                if (node != null)
                {
                    // Only the first item is inspected, so a mixed list is classed by whichever
                    // item comes first; the chosen parser then checks every item.
                    result = FileExtensionChecker.CheckFile(XMLHelper.GetAttrValue(XML_ATTR_SOURCEPATH, node));
                }
                else
                {
                    result = FileCheckResult.Unknown;
                }
            }
            return result;
        }
        #endregion
    }
}
