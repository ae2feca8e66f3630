/*
 * Reads a namespaced scene-list XML document into a SceneListCollection that holds at most one
 * SceneList with at most one FileItem. GetSceneListCollection registers the prefix in m_nsmgr and
 * finds the sceneList elements, and GetSceneList reads the unit attribute.
 * GetVideoFileItemCollection then validates the first item and its scene elements. A failed check
 * or an exception at the item level returns null, which makes the scene list null and then the
 * whole collection null.
 */
namespace EditorDll.EditorUtility
{
    using System.Xml;
    using System.Xml.Schema;
    public class XMLProvider
    {
        /// <summary>
        /// Codes stored in SceneList.Unit: "msec" maps to 1 and "frame" maps to 0.
        /// </summary>
        protected const uint MSEC_UNIT = 1;
        protected const uint FRAME_UNIT = 0;
        protected const string XML_FILELIST_URI = "http://xmlns.sony.net/pelvovan/vcm";
        protected const string XML_FILELIST_PREFIX = "sony";

        protected const string XPATH_STRING = "/vcmxml/contents/";

        protected const string POINT_UNIT_MSEC = "msec";
        protected const string POINT_UNIT_FRAME = "frame";

        protected const string XML_NODE_SCENELIST_NAME = "sceneList";

        protected const string XML_NODE_ITEM_NAME = "item";
        protected const string XML_NODE_SCENCE_NAME = "scene";
        protected const string XML_NODE_STATE_NAME = "state";

        protected const string XML_ATTR_UNIT = "unit";
        protected const string XML_ATTR_INPOINT = "inPoint";
        protected const string XML_ATTR_OUTPOINT = "outPoint";
        protected const string XML_ATTR_SOURCEPATH = "sourcePath";
        protected const uint MAXDURATION = 900;

        protected const uint CMMAXDURATION = 900;

        protected const string XML_ATTR_TYPE = "type";
        protected const string XML_ATTR_TYPE_MOVIE = "movie";
        protected const string XML_ATTR_TYPE_IMAGE = "image";

        /// <summary>
        /// Rebuilt from each document's NameTable in GetSceneListCollection, so the prefix resolves
        /// for that document's queries.
        /// </summary>
        XmlNamespaceManager m_nsmgr;

        public SceneListCollection GetSceneListCollection(XmlDocument doc)
        {
            SceneListCollection schedulelistCollection = new SceneListCollection();
            m_nsmgr = new XmlNamespaceManager(doc.NameTable);
            m_nsmgr.AddNamespace(XML_FILELIST_PREFIX, XML_FILELIST_URI);

            // The prefix resolves only because of the registration just above; the // axis finds
            // sceneList elements at any depth, but only the first one is read.
            string xPath = "//sony:sceneList";
            XmlNodeList itemList = doc.SelectNodes(xPath, m_nsmgr);

            SceneList schedulelist = GetSceneList(itemList[0]);
            if (schedulelist != null)
            {
                schedulelistCollection.Add(schedulelist);
            }
            else
            {
                // A failed scene list makes the result null, not an empty collection.
                schedulelistCollection = null;
            }

            return schedulelistCollection;
        }

        private SceneList GetSceneList(XmlNode xmlnode)
        {
            SceneList schedulelist = new SceneList();
            schedulelist.IsVideo = true;

            // A unit of "msec" gives MSEC_UNIT and "frame" gives FRAME_UNIT; a missing or other
            // value falls back to MSEC_UNIT. The point values themselves are not converted here.
            if (XMLHelper.GetAttrValue(XML_ATTR_UNIT, xmlnode) == POINT_UNIT_MSEC)
            {
                schedulelist.Unit = MSEC_UNIT;
            }
            else if (XMLHelper.GetAttrValue(XML_ATTR_UNIT, xmlnode) == POINT_UNIT_FRAME)
            {
                schedulelist.Unit = FRAME_UNIT;
            }
            else
            {
                schedulelist.Unit = MSEC_UNIT;
            }

            FileItemCollection list = GetVideoFileItemCollection(xmlnode);
            if (list == null)
            {
                return null;
            }

            schedulelist.MyFileItemCollection = (FileItemCollection)list;

            return schedulelist;
        }

        private FileItemCollection GetVideoFileItemCollection(XmlNode xmlnode)
        {
            try
            {
                
                bool isError = false;
                // child::node() returns every child node, not just elements, so a comment under
                // sceneList (named "#comment") fails the item-name check below; an empty sceneList
                // returns null.
                XmlNodeList itemNodes = xmlnode.SelectNodes("child::node()");
                XmlNodeList ScenceNodes = null;

                FileItemCollection scheduleCollection = new FileItemCollection();
                string fileName = string.Empty;
                FileCheckResult video = FileCheckResult.Unknown;

                if (itemNodes.Count == 0)
                {
                    return null;
                }

                for (int k = 0; k < itemNodes.Count; k++)
                {
                    if (itemNodes[k].Name != XML_NODE_ITEM_NAME)
                    {
                        isError = true;
                        break;
                    }

                    // Every item needs a sourcePath attribute.
                    if (itemNodes[k].Attributes[XML_ATTR_SOURCEPATH] == null)
                    {
                        isError = true;
                        break;
                    }
                    
                    ScenceNodes = itemNodes[k].SelectNodes("child::node()");
                    // Only the first child of the item is checked by name; an item with no
                    // children passes with an empty scene collection.
                    if (ScenceNodes.Count != 0 && ScenceNodes[0].Name != XML_NODE_SCENCE_NAME)
                    {
                        isError = true;
                        break;
                    }

                    
                    fileName = XMLHelper.GetAttrValue(XML_ATTR_SOURCEPATH, itemNodes[k]);
                    // Only paths that FileExtensionChecker classes as VideoFile are accepted;
                    // every other result fails the item.
                    video = FileExtensionChecker.CheckFile(fileName);
                    switch(video)
                    {
                        case FileCheckResult.VideoFile:
                            break;

                        default:
                            isError = true;
                            video = FileCheckResult.Unknown;
                            break;
                    }
                    if (isError)
                    {
                        break;
                    }

                    SceneCollection sceneCollection = new SceneCollection();
                    // i always equals sceneCollection.Count, so i - 1 indexes the scene accepted
                    // just before.
                    int i = 0;
                    foreach (XmlNode xnd in ScenceNodes)
                    {
                        // A scene needs exactly three attributes, and they must be inPoint,
                        // outPoint and state, so an extra attribute rejects it.
                        if (xnd.Attributes.Count == 0x3)
                        {
                            if (xnd.Attributes[XML_ATTR_INPOINT] == null)
                            {
                                isError = true;
                                break;
                            }

                            if (xnd.Attributes[XML_ATTR_OUTPOINT] == null)
                            {
                                isError = true;
                                break;
                            }

                            if (xnd.Attributes[XML_NODE_STATE_NAME] == null)
                            {
                                isError = true;
                                break;
                            }

                            Scene scene = new Scene();
                            scene.InPoint = XMLHelper.GetPointValue(XMLHelper.GetAttrValue(XML_ATTR_INPOINT, xnd));
                            scene.OutPoint = XMLHelper.GetPointValue(XMLHelper.GetAttrValue(XML_ATTR_OUTPOINT, xnd));

                            // A state of "1" marks the scene; any other value leaves it unmarked.
                            if (XMLHelper.GetAttrValue(XML_NODE_STATE_NAME, xnd) == "1")
                            {
                                scene.State = true;
                            }
                            else
                            {
                                scene.State = false;
                            }

                            // A point equal to uint.MaxValue is treated as invalid.
                            if (scene.InPoint == uint.MaxValue || scene.OutPoint == uint.MaxValue)
                            {
                                isError = true;
                                break;
                            }

                            // Compared with the previous scene, neither InPoint nor OutPoint may
                            // decrease, and InPoint may not lie strictly inside the previous
                            // range. With a previous scene of 100..200, 150..250 and 90..300 are
                            // rejected, while 200..300 and 100..300 are accepted.
                            if (sceneCollection.Count != 0x00)
                            {
                                if (scene.InPoint < sceneCollection[i - 1].InPoint)
                                {
                                    isError = true;
                                    break;
                                }

                                if (scene.OutPoint < sceneCollection[i - 1].OutPoint)
                                {
                                    isError = true;
                                    break;
                                }

                                if (scene.InPoint < sceneCollection[i - 1].OutPoint && scene.InPoint > sceneCollection[i - 1].InPoint)
                                {
                                    isError = true;
                                    break;
                                }
                            }
                            sceneCollection.Add(scene);
                            i++;
                        }
                        else
                        {
                            isError = true;
                            break;
                        }
                    }
                    if (isError)
                    {
                        break;
                    }
                    FileItem fileItem = new FileItem();
                    fileItem.MySceneCollection = sceneCollection;
                    fileItem.SourcePath = fileName;
                    isError = false;
                    fileName = string.Empty;
                    scheduleCollection.Add(fileItem);
                    // The loop always ends after the first item, so at most one FileItem is
                    // returned and later items are never checked.
                    break;
                }

                // Any flagged error discards the whole collection.
                if (isError)
                {
                    return null;
                }

                return scheduleCollection;
            }
            catch
            {
                // An exception during parsing gives the same null result as a failed check.
                return null;
            }
        }
    }
}
