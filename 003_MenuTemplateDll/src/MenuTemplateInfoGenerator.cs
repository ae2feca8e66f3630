/*
 * Hands a menu-template choice back and forth between the registry and a separate
 * template-selection program, using two XML files in the temp folder. Before launch, one of the
 * three WriteInputFileFromRegeditFor* helpers gathers the saved choice for the disc type and has
 * WriteToXML store it as input.xml. InvokeMenuTemplateExcute then starts the program with both
 * file paths, a parent window handle and a screen position on its command line. When the program
 * exits, subscribers to ProcessExitHandler get its exit code. ParseXMLFile should then be called
 * to read output.xml, copy the result back into the registry and delete the file.
 */
using System;
using System.Xml;
using System.Windows;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Windows.Interop;
using OnimushaUICommon;

namespace MenuTemplateDll
{
    /// <summary>
    /// One instance is shared through GetAnGeneratorInstance, so the running process and the exit
    /// subscribers are held once for all callers.
    /// </summary>
    public class MenuTemplateInfoGenerator
    {
        #region ** Constant string member **
        #region ** constant string for project file **
        /// <summary>
        /// These three strings are the values written to the type attribute of the discInformation
        /// element, one per MenuType.
        /// </summary>
        private const string DVDVIDEO = "DVD-VIDEO";
        private const string HDMV = "HDMV";
        private const string BDJAVA = "BD-J";
        private const string EMPTY = " ";
        /// <summary>
        /// Both file names are joined to Path.GetTempPath(), which ends with a separator, giving
        /// paths such as C:\Temp\input.xml.
        /// </summary>
        private const string INPUTNAME = "input.xml";
        private const string OUTPUTNAME = "output.xml";

        private const string XML_ATTR_VERSION = "version";


        #endregion

        #region ** constant string for cmd line **
        /// <summary>
        /// Switch prefixes for the launched program's command line; each is followed directly by
        /// its value with no space.
        /// </summary>
        private const string INPUTXML = "/InputXML=";
        private const string OUTPUTXML = "/OutputXML=";
        private const string PARENTWND = "/ParentWnd=";
        private const string LEFT = "/Left=";
        private const string TOP = "/Top=";
        #endregion

        #region ** constant string for xml node **

        #region ** node name string **
        /// <summary>
        /// The same element and attribute names are used to write input.xml and to search
        /// output.xml, so a change here affects both directions.
        /// </summary>
        private const string XML_NODE_ROOT_NAME = "ctdeTemplateSelect";

        private const string XML_NODE_TYPE = "discInformation";
        private const string XML_ATTR_TYPE = "type";

        private const string XML_NODE_CATEGORYID_NAME = "categoryID";
        private const string XML_ATTR_CATEGORYID_NAME = "ID";

        private const string XML_NODE_ID_NAME = "templateID";
        private const string XML_ATTR_ID_NAME = "ID";

        private const string XML_NODE_NAME_NAME = "templateName";
        private const string XML_ATTR_NAME_NAME = "name";

        private const string XML_NODE_PATH_NAME = "templateThumbnailPath";
        private const string XML_ATTR_PATH_NAME = "path";

        private const string XML_NODE_OPENNINGMOVIEINFORMATION_NAME = "openningMovieInformation";
        private const string XML_ATTR_OPENNINGMOVIEINFORMATION_NAME = "enable";
        /// <summary>
        /// ParseXMLFile compares against this value without regard to case; any other value,
        /// including a missing attribute, is stored as the disable value.
        /// </summary>
        private const string XML_ATTR_OPENNINGMOVIEINFORMATION_ENABLE = "true";
        private const string XML_ATTR_OPENNINGMOVIEINFORMATION_DISABLE = "false";
        #endregion
        #endregion

        #region ** constant string for regedit **
        //-----Invoke template excute file (Menu AP) info-------
        private const string REGEDIT_ROOT = "hklm";
        /// <summary>
        /// The registry value under this path holds the full path of the template program that
        /// IsCanInvokeApplication checks for.
        /// </summary>
        private const string REGEDIT_PATH = "Software\\Sony Corporation\\PELVOVAN VP Common\\General"; //template excute path
        private const string REGEDIT_KEY_NAME = "TemplateSelectAppPath"; //template key name

        //-----Authoring Menu Template info-------
        private const string REGEDIT_ROOT_AUTHORING = "hklm";
        /// <summary>
        /// Machine-wide keys read for fallback defaults and for the version value; this class reads
        /// them but never writes them.
        /// </summary>
        private const string REGEDIT_PATH_AUTHORING_BDJ = "SOFTWARE\\Sony Corporation\\PELVOVAN Disc Authoring Server Menu Data\\1.0\\BD-J";
        private const string REGEDIT_PATH_AUTHORING_DVDVIDEO = "SOFTWARE\\Sony Corporation\\PELVOVAN Disc Authoring Server Menu Data\\1.0\\DVD-Video";
        private const string REGEDIT_PATH_AUTHORING_HDMV = "SOFTWARE\\Sony Corporation\\PELVOVAN Disc Authoring Server Menu Data\\1.0\\HDMV";
        private const string REGEDIT_PATH_AUTHORING_DEFAULTTHEMEID = "DefaultThemeId";
        private const string REGEDIT_PATH_AUTHORING_DEFAULTTHUMBNAILFILEPATH = "DefaultThumbnailFilePath";
        private const string REGEDIT_PATH_AUTHORING_VERSION = "Version";

        //-----Onimusha Menu template info-------
        private const string REGEDIT_ROOT_ONIMUSHA = "hkcu";
        /// <summary>
        /// Per-user keys holding the last chosen template for each disc type; they are read to
        /// build input.xml and rewritten from output.xml.
        /// </summary>
        private const string REGEDIT_PATH_ONIMUSHA_BDJ = "Software\\Sony Corporation\\PELVOVAN VP Utilities\\1.0\\Menu Data\\BD-J";
        private const string REGEDIT_PATH_ONIMUSHA_DVDVIDEO = "Software\\Sony Corporation\\PELVOVAN VP Utilities\\1.0\\Menu Data\\DVD-Video";
        private const string REGEDIT_PATH_ONIMUSHA_HDMV = "Software\\Sony Corporation\\PELVOVAN VP Utilities\\1.0\\Menu Data\\HDMV";
        private const string REGEDIT_PATH_ONIMUSHA_CATEGORYID = "CategoryID";
        private const string REGEDIT_PATH_ONIMUSHA_THEMEID = "ThemeId";
        private const string REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH = "ThumbnailFilePath";
        private const string REGEDIT_PATH_ONIMUSHA_NAME = "name";
        private const string REGEDIT_PATH_ONIMUSHA_OPENNINGMOVIEINFORMATION = "openningMovieInformation";
        #endregion
        #endregion

        #region ** delegate and event **
        /// <summary>
        /// Signature of the ProcessExitHandler event; the sender is the generator and the args
        /// carry the exit code of the template program.
        /// </summary>
        public delegate void delegateProcessExit(object sender, ProcessExitEventArgs e);
        /// <summary>
        /// Immutable holder for the exit code, which is set once by the constructor and exposed
        /// read-only.
        /// </summary>
        public class ProcessExitEventArgs : EventArgs
        {
            #region@ Member @

            private int m_exitCode;
            #endregion
            #region@ property @

            public int ProcessExitCode
            {
                get
                {
                    return this.m_exitCode;
                }
            }
            #endregion

            #region@ Constructor @

            public ProcessExitEventArgs(int exitCode)
            {
                m_exitCode = exitCode;
            }
            #endregion
        }
        #endregion

        #region ** Private functions **
        /// <summary>
        /// Private so that instances can only come from GetAnGeneratorInstance.
        /// </summary>
        private MenuTemplateInfoGenerator()
        {
        }
        #endregion

        #region ** Struct for Application strucure **

        /// <summary>
        /// Built with no namespaces added, so the root lookup in ParseXMLFile only matches an
        /// unprefixed element named ctdeTemplateSelect.
        /// </summary>
        private XmlNamespaceManager m_nsmgr;

        /// <summary>
        /// Replaced on every InvokeMenuTemplateExcute call; the Exited handler reads the exit code
        /// from whichever process this field holds at that moment.
        /// </summary>
        public System.Diagnostics.Process menuTemplateProc;
        /// <summary>
        /// Backing delegate for ProcessExitHandler; BroadCastProcessExitEvent sets it to null after
        /// invoking it, so subscribers must re-subscribe before each launch.
        /// </summary>
        delegateProcessExit processExitHandler;

        /// <summary>
        /// Created lazily on the first GetAnGeneratorInstance call and kept for the life of the
        /// process.
        /// </summary>
        static private MenuTemplateInfoGenerator myGenerator = null;
        /// <summary>
        /// get project information from output.xml value after excuting MenuTemplate.exe
        /// </summary>
        /// <param name="id">template id</param>
        /// <param name="name">template name</param>
        /// <param name="thumnailPath">thumnail path of template</param>
        /// <param name="menuType">MenuTypeFlag</param>
        /// <returns>
        /// MenuTemplateError.MENUTEMPLATEERROR_SUCCESS : if normal hanppened
        /// MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILELOST : if output.xml does not exist
        /// MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILEWRONG : if output.xml cannot be loaded or a required node is missing
        /// MenuTemplateError.MENUTEMPLATEERROR_UNKNOWERROR : if any other error happened
        /// </returns>
        public MenuTemplateError ParseXMLFile(ref string id, ref string name, ref string thumnailPath, MenuType menuType)
        {
            // The category ID is not returned to the caller; it is only collected so it can be
            // written to the registry with the other three values.
            string categoryId;

            categoryId = string.Empty;

            try
            {
                categoryId = string.Empty;
                // The ref outputs are cleared first and then filled one by one, so after a
                // PROJECTFILEWRONG return the earlier ones may already hold values.
                id = string.Empty;
                name = string.Empty;
                thumnailPath = string.Empty;

                // A missing file is reported separately from an unreadable one, so callers can
                // tell that the program produced no result at all.
                if (!File.Exists(System.IO.Path.GetTempPath() + OUTPUTNAME))
                {
                    return MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILELOST;
                }

                XmlDocument doc = new XmlDocument();
                try
                {
                    // Load throws both when the file cannot be opened and when it is not
                    // well-formed XML; both cases map to PROJECTFILEWRONG.
                    doc.Load(System.IO.Path.GetTempPath() + OUTPUTNAME);
                }
                catch  //either open fail or parser the file fail
                {
                    return MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILEWRONG;
                }
                m_nsmgr = new XmlNamespaceManager(doc.NameTable);
                // The XPath is relative to the document, so this returns the document element only
                // if it carries the expected root name.
                XmlNode rootNode =
                    doc.SelectSingleNode(XML_NODE_ROOT_NAME, m_nsmgr);
                if (rootNode == null)
                {
                    return MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILEWRONG;
                }
                //find categoryID
                XmlNode categoryIDNode = FindNode(rootNode, XML_NODE_CATEGORYID_NAME);
                if (categoryIDNode == null)
                {
                    return MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILEWRONG;
                }
                // A node that is present but lacks its attribute yields an empty string rather
                // than an error, so only missing elements fail the parse.
                categoryId = GetAttrValue(XML_ATTR_CATEGORYID_NAME, categoryIDNode);
                //find id
                XmlNode idNode = FindNode(rootNode, XML_NODE_ID_NAME);
                if (idNode == null)
                {
                    return MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILEWRONG;
                }
                id = GetAttrValue(XML_ATTR_ID_NAME, idNode);
                //find name
                XmlNode nameNode = FindNode(rootNode, XML_NODE_NAME_NAME);
                if (nameNode == null)
                {
                    return MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILEWRONG;
                }
                name = GetAttrValue(XML_ATTR_NAME_NAME, nameNode);
                //get path of thumbnail
                XmlNode pathNode = FindNode(rootNode, XML_NODE_PATH_NAME);
                if (pathNode == null)
                {
                    return MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILEWRONG;
                }
                thumnailPath = GetAttrValue(XML_ATTR_PATH_NAME, pathNode);

                // Only BD-J output must contain the opening-movie element; for the other types it
                // is not looked up at all.
                if (menuType == MenuType.MeunType_BDJAVA)
                {
                    //get openningMovieInformation
                    XmlNode openningMovieInformationNode = FindNode(rootNode, XML_NODE_OPENNINGMOVIEINFORMATION_NAME);
                    if (openningMovieInformationNode == null)
                    {
                        return MenuTemplateError.MENUTEMPLATEERROR_PROJECTFILEWRONG;
                    }
                    string openningMovieInformation = string.Empty;
                    openningMovieInformation = GetAttrValue(XML_ATTR_OPENNINGMOVIEINFORMATION_NAME, openningMovieInformationNode);
                    // For example, enable="TRUE" lowercases to "true" and stores "true", while
                    // enable="yes" or no attribute stores "false".
                    if (openningMovieInformation.ToLower() == XML_ATTR_OPENNINGMOVIEINFORMATION_ENABLE.ToLower())
                    {
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_OPENNINGMOVIEINFORMATION, XML_ATTR_OPENNINGMOVIEINFORMATION_ENABLE);
                    }
                    else
                    {
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_OPENNINGMOVIEINFORMATION, XML_ATTR_OPENNINGMOVIEINFORMATION_DISABLE);
                    }
                }


                // Registry writes start only after every required node has been found, so a
                // malformed file returns before any registry value is changed.
                switch (menuType)
                {
                    case MenuType.MeunType_BDJAVA:
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_CATEGORYID, categoryId);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_THEMEID, id);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_NAME, name);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH, thumnailPath);
                        break;
                    case MenuType.MeunType_HDMV:
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_CATEGORYID, categoryId);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_THEMEID, id);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_NAME, name);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH, thumnailPath);
                        break;
                    case MenuType.MeunType_VIDEO:
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_CATEGORYID, categoryId);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_THEMEID, id);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_NAME, name);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH, thumnailPath);
                        break;
                    // Any MenuType not listed above is stored under the DVD-Video key, matching
                    // how the input side treats unknown types.
                    default:
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_CATEGORYID, categoryId);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_THEMEID, id);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_NAME, name);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH, thumnailPath);
                        break;
                }

                // The file is deleted only on the success path; every error return leaves
                // output.xml in the temp folder for the next call to find.
                File.Delete(System.IO.Path.GetTempPath() + OUTPUTNAME);

                return MenuTemplateError.MENUTEMPLATEERROR_SUCCESS;
            }
            catch
            {
                return MenuTemplateError.MENUTEMPLATEERROR_UNKNOWERROR;
            }
        }

        /// <summary>
        /// write input.xml from regedit info then excute menutemplate.exe 
        /// </summary>
        /// <param name="excuteFilePath">menutemplate.exe path</param>
        /// <param name="type">MenuTypeFlag</param>
        /// <returns>
        /// MenuTemplateError.MENUTEMPLATEERROR_SUCCESS : if normal hanppened
        /// MenuTemplateError.MENUTEMPLATEERROR_CANNOTEXCUTEMENUTEMPLATE : if cannot excute menutemplate.exe, may menutemplate.exe not exist or menutemplate has some system error
        /// </returns>
        public MenuTemplateError InvokeMenuTemplateExcute(string excuteFilePath, MenuType type)
        {
            // Zero values are placeholders; PositionGettor.CaculatePosition fills all three
            // through ref before they are placed on the command line.
            double destLeft = 0;
            double destTop = 0;
            IntPtr thisHandle = IntPtr.Zero;

            try
            {
                // input.xml must be written before the process starts so the program can read it;
                // write failures are swallowed inside the helpers, so launching goes ahead
                // regardless.
                switch (type)
                {
                    case MenuType.MeunType_VIDEO:
                        WriteInputFileFromRegeditForDVDVIDEO();
                        break;
                    case MenuType.MeunType_HDMV:
                        WriteInputFileFromRegeditForHDMV();
                        break;
                    case MenuType.MeunType_BDJAVA:
                        WriteInputFileFromRegeditForBDJ();
                        break;
                    // Unknown types fall back to DVD-Video, the same choice made by ParseXMLFile
                    // and WriteToXML.
                    default:
                        WriteInputFileFromRegeditForDVDVIDEO();
                        break;

                }
                menuTemplateProc = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo myProcessStartInfo = new System.Diagnostics.ProcessStartInfo();
                myProcessStartInfo.FileName = excuteFilePath;
                StringBuilder sbBuilder = new StringBuilder();
                // The value is wrapped as "\"path\"", so with the usual Windows argument splitting
                // the program receives the path inside literal quotes even if it contains spaces;
                // for example /InputXML="\"C:\Temp\input.xml\"".
                sbBuilder.Append(INPUTXML + "\"\\\"" + System.IO.Path.GetTempPath() + INPUTNAME + "\\\"\" ");
                sbBuilder.Append(OUTPUTXML + "\"\\\"" + System.IO.Path.GetTempPath() + OUTPUTNAME + "\\\"\" ");
                // Supplies the parent window handle and the screen position that the template
                // program is given.
                PositionGettor.CaculatePosition(ref destLeft, ref destTop, ref thisHandle);
                // IntPtr formats as a decimal number, so a handle of 0x1A2B is appended as
                // /ParentWnd=6699.
                sbBuilder.Append(PARENTWND + thisHandle + " ");
                // The doubles use their default formatting, giving for example /Left=120 /Top=80
                // with no trailing space after the last switch.
                sbBuilder.Append(LEFT + destLeft + " ");
                sbBuilder.Append(TOP + destTop);
                myProcessStartInfo.Arguments = sbBuilder.ToString();
                menuTemplateProc.StartInfo = myProcessStartInfo;
                // Without EnableRaisingEvents the Exited event never fires, and subscribers would
                // never learn the exit code.
                menuTemplateProc.EnableRaisingEvents = true;
                menuTemplateProc.Exited += new EventHandler(menuTemplateProc_Exited);
                // Start throws when the file is missing or cannot be run; the catch maps that to
                // CANNOTEXCUTEMENUTEMPLATE.
                menuTemplateProc.Start();

                // Blocks until the started program is idle waiting for input, so this method
                // returns only after its window is up; an exception here also reaches the catch.
                menuTemplateProc.WaitForInputIdle();


                return MenuTemplateError.MENUTEMPLATEERROR_SUCCESS;
            }
            catch
            {
                return MenuTemplateError.MENUTEMPLATEERROR_CANNOTEXCUTEMENUTEMPLATE;
            }
        }
        /// <summary>
        /// Same as the other overload, but the caller supplies the handle and position as strings,
        /// which are copied into the command line as given, with no formatting or checking.
        /// </summary>
        public MenuTemplateError InvokeMenuTemplateExcute(string excuteFilePath, MenuType type, string handle, string xPosition, string yPosition)
        {
            try
            {
                switch (type)
                {
                    case MenuType.MeunType_VIDEO:
                        WriteInputFileFromRegeditForDVDVIDEO();
                        break;
                    case MenuType.MeunType_HDMV:
                        WriteInputFileFromRegeditForHDMV();
                        break;
                    case MenuType.MeunType_BDJAVA:
                        WriteInputFileFromRegeditForBDJ();
                        break;
                    default:
                        WriteInputFileFromRegeditForDVDVIDEO();
                        break;

                }
                menuTemplateProc = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo myProcessStartInfo = new System.Diagnostics.ProcessStartInfo();
                myProcessStartInfo.FileName = excuteFilePath;
                StringBuilder sbBuilder = new StringBuilder();
                sbBuilder.Append(INPUTXML + "\"\\\"" + System.IO.Path.GetTempPath() + INPUTNAME + "\\\"\" ");
                sbBuilder.Append(OUTPUTXML + "\"\\\"" + System.IO.Path.GetTempPath() + OUTPUTNAME + "\\\"\" ");
                // A null handle, xPosition or yPosition throws here, after input.xml has already
                // been written, and the method returns CANNOTEXCUTEMENUTEMPLATE.
                sbBuilder.Append(PARENTWND + handle.ToString() + " ");
                sbBuilder.Append(LEFT + xPosition.ToString() + " ");
                sbBuilder.Append(TOP + yPosition.ToString());
                myProcessStartInfo.Arguments = sbBuilder.ToString();
                menuTemplateProc.StartInfo = myProcessStartInfo;
                menuTemplateProc.EnableRaisingEvents = true;
                menuTemplateProc.Exited += new EventHandler(menuTemplateProc_Exited);
                menuTemplateProc.Start();

                menuTemplateProc.WaitForInputIdle();
                return MenuTemplateError.MENUTEMPLATEERROR_SUCCESS;
            }
            catch
            {
                return MenuTemplateError.MENUTEMPLATEERROR_CANNOTEXCUTEMENUTEMPLATE;
            }
        }

        /// <summary>
        /// detect if we can excute application form regedit info
        /// </summary>
        /// <param name="excuteFilePath">excute file path</param>
        /// <returns>
        /// ture : we can excute application
        /// false : we cannot excute application
        /// </returns>
        public bool IsCanInvokeApplication(ref string excuteFilePath)
        {
            try
            {
                // The existence check uses the hklm root; the read below passes no root argument.
                if (!Regedit.IsRegisterItemExist(REGEDIT_ROOT, REGEDIT_PATH, REGEDIT_KEY_NAME))
                {
                    return false;
                }
                // The ref parameter is set before the file check, so on a false result from a
                // missing file it still holds the path that was read.
                excuteFilePath = Regedit.Read(REGEDIT_PATH, REGEDIT_KEY_NAME);
                if (!File.Exists(excuteFilePath))
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Get MenuTemplateInfoGenerator instance
        /// </summary>
        /// <returns></returns>
        public static MenuTemplateInfoGenerator GetAnGeneratorInstance()
        {
            // The first call creates the instance and every later call returns that same object.
            if (myGenerator == null)
            {
                myGenerator = new MenuTemplateInfoGenerator();
            }
            return myGenerator;
        }

        /// <summary>
        /// detect if we can excute application form regedit info
        /// </summary>
        /// <returns>
        /// ture : we can excute application
        /// false : we cannot excute application
        /// </returns>
        public static bool IsCanInvokeApplication()
        {
            try
            {
                if (!Regedit.IsRegisterItemExist(REGEDIT_ROOT, REGEDIT_PATH, REGEDIT_KEY_NAME))
                {
                    return false;
                }
                string excuteFilePath = Regedit.Read(REGEDIT_PATH, REGEDIT_KEY_NAME);
                if (!File.Exists(excuteFilePath))
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        #endregion

        #region ** event handler **

        /// <summary>
        /// Runs when the process exits, on whatever thread the Process class raises Exited from,
        /// not necessarily the UI thread; errors reading the exit code are ignored.
        /// </summary>
        private void menuTemplateProc_Exited(object sender, EventArgs e)
        {
            try
            {
                BroadCastProcessExitEvent(menuTemplateProc.ExitCode);
            }
            catch
            {
            }
        }
        /// <summary>
        /// The add and remove accessors are marked Synchronized, so they take a lock on this
        /// instance while changing the delegate list.
        /// </summary>
        public event delegateProcessExit ProcessExitHandler
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { processExitHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { processExitHandler -= value; }
        }

        /// <summary>
        /// Calls every current subscriber with the exit code and then clears the list, so each
        /// subscription is good for one process exit only.
        /// </summary>
        void BroadCastProcessExitEvent(int exitCode)
        {
            try
            {
                ProcessExitEventArgs args = new ProcessExitEventArgs(exitCode);
                if (processExitHandler != null)
                {
                    processExitHandler(this, args);
                }
                processExitHandler = null;
            }
            catch
            { }
        }
        #endregion

        #region ** Private functions **

        /// <summary>
        /// Depth-first search over the descendants of parentNode, not including parentNode itself.
        /// Each child is tested by name and, if it does not match, its own subtree is searched
        /// before moving to the next sibling. The first match in document order is returned, or
        /// null if there is none.
        /// </summary>
        private XmlNode FindNode(XmlNode parentNode, string childNodeName)
        {
            XmlNode findNode = null;
            // Enumerating an XmlNode walks its child nodes, including text and comment nodes,
            // which have their own names and do not match element names.
            foreach (XmlNode node in parentNode)
            {
                if (node.Name == childNodeName) // find the specified node
                {
                    findNode = node;
                    break;
                }
                else
                {
                    // For <ctdeTemplateSelect><discInformation/><categoryID
                    // ID="3"/></ctdeTemplateSelect>, discInformation fails the name test and has
                    // no children, then categoryID matches and is returned.
                    XmlNode result = FindNode(node, childNodeName);  // find child nodes
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return findNode;
        }

        /// <summary>
        /// Returns an empty string when the attribute is absent, so callers never get null.
        /// </summary>
        private string GetAttrValue(string attrName, XmlNode xmlNode)
        {
            if (xmlNode.Attributes[attrName] != null)
            {
                return xmlNode.Attributes[attrName].Value;
            }
            return String.Empty;
        }

        /// <summary>
        /// Collects the BD-J values from the registry and writes them to input.xml. Each value is
        /// read in its own try, so one failure leaves only that value empty while the rest are
        /// still gathered. Values missing from the per-user keys are filled from the machine-wide
        /// defaults, or set to empty or "false" and written back.
        /// </summary>
        private void WriteInputFileFromRegeditForBDJ()
        {
            try
            {
                string themeId = string.Empty;
                string categoryId = string.Empty;
                string thumbnailFilePath = string.Empty;
                string name = string.Empty;
                string openningMovieInformation = string.Empty;
                string reserve = string.Empty;

                try
                {
                    // The per-user category is kept if present; if not, an empty string is written
                    // so the value exists from then on.
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_CATEGORYID))
                    {
                        categoryId = Regedit.Read(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_CATEGORYID);
                    }
                    else
                    {
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_CATEGORYID, categoryId);
                    }
                }
                catch
                { }
                try
                {
                    // Theme ID lookup order: the per-user value first, then the machine-wide
                    // DefaultThemeId, which is also copied into the per-user key. If neither
                    // exists the ID stays empty and nothing is written.
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_THEMEID))
                    {
                        themeId = Regedit.Read(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_THEMEID);
                    }
                    else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, REGEDIT_PATH_AUTHORING_BDJ, REGEDIT_PATH_AUTHORING_DEFAULTTHEMEID))
                    {
                        themeId = Regedit.Read(REGEDIT_PATH_AUTHORING_BDJ, REGEDIT_PATH_AUTHORING_DEFAULTTHEMEID);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_THEMEID, themeId);
                    }
                }
                catch
                { }
                try
                {
                    // Thumbnail path uses the same two-level lookup as the theme ID, also copying
                    // the default into the per-user key.
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH))
                    {
                        thumbnailFilePath = Regedit.Read(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH);
                    }
                    else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, REGEDIT_PATH_AUTHORING_BDJ, REGEDIT_PATH_AUTHORING_DEFAULTTHUMBNAILFILEPATH))
                    {
                        thumbnailFilePath = Regedit.Read(REGEDIT_PATH_AUTHORING_BDJ, REGEDIT_PATH_AUTHORING_DEFAULTTHUMBNAILFILEPATH);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH, thumbnailFilePath);
                    }
                }
                catch
                { }
                try
                {
                    // The name has no machine-wide default; if it is missing, an empty per-user
                    // value is written.
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_NAME))
                    {
                        name = Regedit.Read(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_NAME);
                    }
                    else
                    {
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_NAME, name);
                    }
                }
                catch { }

                try
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_OPENNINGMOVIEINFORMATION))
                    {
                        openningMovieInformation = Regedit.Read(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_OPENNINGMOVIEINFORMATION);
                    }
                    else
                    {
                        // A missing opening-movie setting defaults to "false" and is saved, so the
                        // first BD-J launch always writes an explicit value into input.xml.
                        openningMovieInformation = XML_ATTR_OPENNINGMOVIEINFORMATION_DISABLE;
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_BDJ, REGEDIT_PATH_ONIMUSHA_OPENNINGMOVIEINFORMATION, openningMovieInformation);
                    }
                }
                catch { }
                //version
                try
                {
                    // The version is read only from the machine-wide key and becomes the version
                    // attribute on the root element; if it is missing, the attribute is written
                    // empty.
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, REGEDIT_PATH_AUTHORING_BDJ, REGEDIT_PATH_AUTHORING_VERSION))
                    {
                        reserve = Regedit.Read(REGEDIT_PATH_AUTHORING_BDJ, REGEDIT_PATH_AUTHORING_VERSION);
                    }
                }
                catch
                { }

                // Any exception from WriteToXML is swallowed inside it, so the outer catch here
                // only guards the steps above.
                WriteToXML(MenuType.MeunType_BDJAVA, categoryId, themeId, thumbnailFilePath, name, openningMovieInformation, reserve);
            }
            catch
            { }
        }


        /// <summary>
        /// HDMV counterpart of the BD-J collector, with the same per-value lookup order and
        /// fallbacks but no opening-movie setting.
        /// </summary>
        private void WriteInputFileFromRegeditForHDMV()
        {
            try
            {
                string themeId = string.Empty;
                string categoryId = string.Empty;
                string thumbnailFilePath = string.Empty;
                string name = string.Empty;
                string reserve = string.Empty;

                try
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_CATEGORYID))
                    {
                        categoryId = Regedit.Read(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_CATEGORYID);
                    }
                    else
                    {
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_CATEGORYID, categoryId);
                    }
                }
                catch
                { }
                try
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_THEMEID))
                    {
                        themeId = Regedit.Read(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_THEMEID);
                    }
                    else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, REGEDIT_PATH_AUTHORING_HDMV, REGEDIT_PATH_AUTHORING_DEFAULTTHEMEID))
                    {
                        themeId = Regedit.Read(REGEDIT_PATH_AUTHORING_HDMV, REGEDIT_PATH_AUTHORING_DEFAULTTHEMEID);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_THEMEID, themeId);
                    }
                }
                catch
                { }

                try
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH))
                    {
                        thumbnailFilePath = Regedit.Read(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH);
                    }
                    else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, REGEDIT_PATH_AUTHORING_HDMV, REGEDIT_PATH_AUTHORING_DEFAULTTHUMBNAILFILEPATH))
                    {
                        thumbnailFilePath = Regedit.Read(REGEDIT_PATH_AUTHORING_HDMV, REGEDIT_PATH_AUTHORING_DEFAULTTHUMBNAILFILEPATH);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH, thumbnailFilePath);
                    }
                }
                catch
                { }

                try
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_NAME))
                    {
                        name = Regedit.Read(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_NAME);
                    }
                    else
                    {
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_HDMV, REGEDIT_PATH_ONIMUSHA_NAME, name);
                    }
                }
                catch { }

                //version
                try
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, REGEDIT_PATH_AUTHORING_HDMV, REGEDIT_PATH_AUTHORING_VERSION))
                    {
                        reserve = Regedit.Read(REGEDIT_PATH_AUTHORING_HDMV, REGEDIT_PATH_AUTHORING_VERSION);
                    }
                }
                catch
                { }

                // An empty opening-movie argument is passed because WriteToXML only emits that
                // element for BD-J.
                WriteToXML(MenuType.MeunType_HDMV, categoryId, themeId, thumbnailFilePath, name, "", reserve);
            }
            catch
            { }
        }

        /// <summary>
        /// DVD-Video counterpart, also used for any unknown MenuType; it follows the same lookups
        /// as the HDMV collector against the DVD-Video keys.
        /// </summary>
        private void WriteInputFileFromRegeditForDVDVIDEO()
        {
            try
            {
                string themeId = string.Empty;
                string categoryId = string.Empty;
                string thumbnailFilePath = string.Empty;
                string name = string.Empty;
                string reserve = string.Empty;

                try
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_CATEGORYID))
                    {
                        categoryId = Regedit.Read(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_CATEGORYID);
                    }
                    else
                    {
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_CATEGORYID, categoryId);
                    }
                }
                catch
                { }
                try
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_THEMEID))
                    {
                        themeId = Regedit.Read(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_THEMEID);
                    }
                    else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, REGEDIT_PATH_AUTHORING_DVDVIDEO, REGEDIT_PATH_AUTHORING_DEFAULTTHEMEID))
                    {
                        themeId = Regedit.Read(REGEDIT_PATH_AUTHORING_DVDVIDEO, REGEDIT_PATH_AUTHORING_DEFAULTTHEMEID);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_THEMEID, themeId);
                    }
                }
                catch
                { }
                try
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH))
                    {
                        thumbnailFilePath = Regedit.Read(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH);
                    }
                    else if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, REGEDIT_PATH_AUTHORING_DVDVIDEO, REGEDIT_PATH_AUTHORING_DEFAULTTHUMBNAILFILEPATH))
                    {
                        thumbnailFilePath = Regedit.Read(REGEDIT_PATH_AUTHORING_DVDVIDEO, REGEDIT_PATH_AUTHORING_DEFAULTTHUMBNAILFILEPATH);
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_THUMBNAILFILEPATH, thumbnailFilePath);
                    }
                }
                catch
                { }

                try
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_ONIMUSHA, REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_NAME))
                    {
                        name = Regedit.Read(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_NAME);
                    }
                    else
                    {
                        Regedit.Write(REGEDIT_PATH_ONIMUSHA_DVDVIDEO, REGEDIT_PATH_ONIMUSHA_NAME, name);
                    }
                }
                catch { }

                //version
                try
                {
                    if (Regedit.IsRegisterItemExist(REGEDIT_ROOT_AUTHORING, REGEDIT_PATH_AUTHORING_DVDVIDEO, REGEDIT_PATH_AUTHORING_VERSION))
                    {
                        reserve = Regedit.Read(REGEDIT_PATH_AUTHORING_DVDVIDEO, REGEDIT_PATH_AUTHORING_VERSION);
                    }
                }
                catch
                { }

                WriteToXML(MenuType.MeunType_VIDEO, categoryId, themeId, thumbnailFilePath, name, "", reserve);
            }
            catch
            { }
        }

        /// <summary>
        /// Builds input.xml: an XML declaration, then a root with a version attribute whose
        /// children are discInformation, categoryID, templateID, templateName,
        /// templateThumbnailPath, plus openningMovieInformation for BD-J only. Each child carries
        /// its single value as an attribute, for example &lt;templateID ID="12"/&gt;. Any failure
        /// is swallowed, leaving whatever file was there before, or none.
        /// </summary>
        private void WriteToXML(MenuType type, string categoryID, string themeId, string thumbnailFilePath, string name, string openningMovieInformation, string version)
        {
            try
            {
                XmlDocument writeDoc = new XmlDocument();
                XmlElement rootElement = writeDoc.CreateElement(XML_NODE_ROOT_NAME);
                // A null version would leave the attribute off; the callers pass at least an empty
                // string, which writes version="".
                rootElement.SetAttribute(XML_ATTR_VERSION, version);
                XmlElement typeElement = writeDoc.CreateElement(XML_NODE_TYPE);
                switch (type)
                {
                    case MenuType.MeunType_BDJAVA:
                        typeElement.SetAttribute(XML_ATTR_TYPE, BDJAVA);
                        break;
                    case MenuType.MeunType_HDMV:
                        typeElement.SetAttribute(XML_ATTR_TYPE, HDMV);
                        break;
                    case MenuType.MeunType_VIDEO:
                        typeElement.SetAttribute(XML_ATTR_TYPE, DVDVIDEO);
                        break;
                    default:
                        typeElement.SetAttribute(XML_ATTR_TYPE, DVDVIDEO);
                        break;
                }
                rootElement.AppendChild(typeElement);

                XmlElement categoryIDNode = writeDoc.CreateElement(XML_NODE_CATEGORYID_NAME);
                categoryIDNode.SetAttribute(XML_ATTR_CATEGORYID_NAME, categoryID);
                rootElement.AppendChild(categoryIDNode);

                XmlElement IDNode = writeDoc.CreateElement(XML_NODE_ID_NAME);
                IDNode.SetAttribute(XML_ATTR_ID_NAME, themeId);
                rootElement.AppendChild(IDNode);

                XmlElement nameNode = writeDoc.CreateElement(XML_NODE_NAME_NAME);
                nameNode.SetAttribute(XML_ATTR_NAME_NAME, name);
                rootElement.AppendChild(nameNode);

                XmlElement pathNode = writeDoc.CreateElement(XML_NODE_PATH_NAME);
                pathNode.SetAttribute(XML_ATTR_PATH_NAME, thumbnailFilePath);
                rootElement.AppendChild(pathNode);

                // The variable name aside, this element carries the opening-movie enable flag, the
                // same element ParseXMLFile requires for BD-J output.
                if (type == MenuType.MeunType_BDJAVA)
                {
                    XmlElement discformatverNode = writeDoc.CreateElement(XML_NODE_OPENNINGMOVIEINFORMATION_NAME);
                    discformatverNode.SetAttribute(XML_ATTR_OPENNINGMOVIEINFORMATION_NAME, openningMovieInformation);
                    rootElement.AppendChild(discformatverNode);
                }

                writeDoc.AppendChild(rootElement);

                // The declaration is created without an encoding and then given "UTF-8";
                // InsertBefore places it ahead of the root so it is the first node saved.
                XmlDeclaration XmlDec;
                XmlDec = writeDoc.CreateXmlDeclaration("1.0", null, null);
                XmlDec.Encoding = "UTF-8";
                writeDoc.InsertBefore(XmlDec, rootElement);

                // FileMode.Create truncates an existing input.xml, so old content never lingers
                // after a shorter document; the using block closes the file before the program is
                // started.
                using (FileStream writer = new FileStream(System.IO.Path.GetTempPath() + INPUTNAME, FileMode.Create, FileAccess.ReadWrite))
                {
                    writeDoc.Save(writer);
                }
            }
            catch
            { }
        }
        #endregion
    }
}
