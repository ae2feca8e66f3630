/*
 * Editor window variant for a native host. It stays off the taskbar, minimizes the host's window
 * through user32 when the user minimizes it, and on close writes the editor's divisions to an XML
 * scene list file and sets the process exit code. The host supplies the output and video paths at
 * construction and its window handle through SetHandle. On close, SaveChange chooses between
 * writing the file with exit code 0 and skipping it with exit code 2; a failed write also yields
 * 2.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml;
using CommonWrapper;
using System.Runtime.InteropServices;
using ExporterWrapper;

namespace EditorDll
{
    public class TJEditorUI : EditorUI
    {
        //Xml配置相关定义 
        private const string EXPORTER_XML_HEADER = "<?xml version='1.0' encoding='utf-8'?> <vcmxml xmlns=\"http://xmlns.sony.net/pelvovan/vcm\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://xmlns.sony.net/pelvovan/vcm VcmXmlIF.xsd\"> </vcmxml>";
        /// <summary>
        /// Every created element gets this namespace, which matches the root's default namespace,
        /// so the children serialize without prefixes.
        /// </summary>
        private const string USE_NAMESPACE = "http://xmlns.sony.net/pelvovan/vcm";
        private const int SW_MINIMIZE = 6; //定义变小化事件                

        private const string XML_ATTR_TYPE = "type";
        private const string XML_ATTR_TYPE_MOVIDE = "movie";
        private const string XML_ATTR_IMAGE = "image";
        private const string XML_ATTR_UNIT = "unit";
        private const string XML_ATTR_UNIT_MSEC = "msec";
        private const string XML_ATTR_UNIT_FRAME = "frame";
        private const string XML_ELEMENT_SOURCELIST = "sceneList";
        private const string XML_ELEMENT_ITEM = "item";
        private const string XML_ELEMENT_SCENE = "scene";
        private const string XML_ATTR_SOURCEPATH = "sourcePath";
        private const string XML_ATTR_INPOINT = "inPoint"; 
        private const string XML_ATTR_OUTPOINT = "outPoint";
        private const string XML_ATTR_STATE = "state";
        private const string XML_ATTR_THUMAIL = "thumail";

        #region DLL引用
        /// <summary>
        /// ShowWindow函数 用在最小化主框体时
        /// 格式：ShowWindow(hwnd,int);
        /// 功能：一个执行状态的参数集合
        /// </summary>
        /// <param name="hwnd">hwnd指定你想要隐藏或装载的窗体的ID，这个ID可以使用Findwindow或者GetActiveWindow函数获得，当然需要导入这两个函数.</param>
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        public static extern System.Int32 ShowWindow(System.IntPtr hwnd, System.Int32 nCmdshow);

        /// <summary>
        /// Used around ShowWindow so the owner can be minimized and then disabled again.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool EnableWindow(System.IntPtr hWnd, bool bEnable);
        #endregion

        string OutPutPath = string.Empty;
        string VideoFilePath = string.Empty;
        System.Xml.XmlDocument ProjectXMLDocument = new System.Xml.XmlDocument();
        /// <summary>
        /// Stays IntPtr.Zero until SetHandle is called; until then the user32 calls receive a zero
        /// handle.
        /// </summary>
        IntPtr ownerHandle = System.IntPtr.Zero;

        public TJEditorUI(MediaMessage mediaMessageSource,string outPut, string filePath)
            : base(mediaMessageSource)
        {
            this.ShowInTaskbar = false; //不在任务栏显示
            OutPutPath = outPut;
            VideoFilePath = filePath;
        }

        /// <summary>
        /// Must be called before the user minimizes the editor for the host window to follow.
        /// </summary>
        public void SetHandle(IntPtr hwnd)
        {
            ownerHandle = hwnd;
        }

        /// <summary>
        /// The base close handler runs first. The exit code is set to 0 before saving; a failed save
        /// changes it to 2.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            try
            {
                base.OnClosed(e);
                if (SaveChange) //用户选择ok时，保存文件
                {
                    System.Environment.ExitCode = 0;
                    SaveProjectFile(OutPutPath); 
                }
                else
                {
                    System.Environment.ExitCode = 2; //PC对此时EXIT CODE的处理，cancel
                }
            }
            catch
            {
            }
        }

        protected override void OnStateChanged(EventArgs e)
        {
            try
            {
                latestState = this.WindowState;
                this.ShowInTaskbar = false;
                if (this.WindowState == WindowState.Minimized)
                {
                    // The owner is enabled only for the ShowWindow call and disabled again
                    // afterwards, so it stays disabled while this editor is open.
                    EnableWindow(ownerHandle, true);
                    ShowWindow(ownerHandle, SW_MINIMIZE);//执行最小化命令
                    EnableWindow(ownerHandle, false);
                }
                else
                {
                    // Remembers the last normal or maximized state; a minimized state is never
                    // stored here.
                    nonMinimizeState = this.WindowState;
                }
                base.OnStateChanged(e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file before the document is built. If opening or
        /// saving fails, the file is left empty and the exit code is set to 2.
        /// </summary>
        private void SaveProjectFile(string output)
        {
            FileStream XMLFileStream = null;
            try
            {
                XMLFileStream = new FileStream(output, FileMode.Create, FileAccess.ReadWrite);
                // Errors while building are swallowed inside WriteInfoToXmlByCm, so a partly built
                // document is still saved.
                WriteInfoToXmlByCm();
                ProjectXMLDocument.Save(XMLFileStream);
               
            }
            catch
            {
                System.Environment.ExitCode = 2; //保存失败时不返回0
            }
            finally
            {
                if (XMLFileStream != null)
                {
                    XMLFileStream.Close();
                }
            }
 
        }

        #region 将用户画面中的信息写入到输入输出制定的文件中

        private void WriteInfoToXmlByCm()
        {
            try
            {				
                int in_point = 0;//记录起点
                int out_point= 0;//记录终点
                string sourcePath = VideoFilePath;
                bool state = false;//记录片段是否选中
                //添加一个保存结果(XML)的节点 					
                ProjectXMLDocument.InnerXml = EXPORTER_XML_HEADER;

                XmlElement Root   = ProjectXMLDocument.DocumentElement;

                ////添加 画像信息 的节点					
                XmlElement videolist = ProjectXMLDocument.CreateElement(XML_ELEMENT_SOURCELIST, USE_NAMESPACE);
                Root.AppendChild(videolist);
                // The list is always tagged as a movie measured in frames, so inPoint and outPoint
                // are frame numbers.
                videolist.SetAttribute(XML_ATTR_TYPE, XML_ATTR_TYPE_MOVIDE);
                videolist.SetAttribute(XML_ATTR_UNIT, XML_ATTR_UNIT_FRAME);

                int nDivisionCount = m_MediaMessageFromMainUI.DivisionList.Count;

                // Both branches add one item carrying the video path; with no divisions that item
                // has no scene children.
                if (nDivisionCount > 0)
                {
                    //添加 素材File 节点					
                    XmlElement Sourceitem = ProjectXMLDocument.CreateElement(XML_ELEMENT_ITEM, USE_NAMESPACE);
                    videolist.AppendChild(Sourceitem);


                    //构建制定的xml文件
                    sourcePath = VideoFilePath;
                    Sourceitem.SetAttribute(XML_ATTR_SOURCEPATH, sourcePath);

                    for (int nIndex = 0; nIndex < nDivisionCount; nIndex++)
                    {
                        {
                            in_point = m_MediaMessageFromMainUI.DivisionList[nIndex].FramNo;
                            out_point = m_MediaMessageFromMainUI.DivisionList[nIndex].EndFramNo;
                            // A division with FramNo 120, EndFramNo 480 and Marked true becomes a
                            // scene with inPoint 120, outPoint 480 and state 1, because
                            // Convert.ToUInt32 maps true to 1 and false to 0.
                            state = m_MediaMessageFromMainUI.DivisionList[nIndex].Marked;

                            //------------------------------------添加 clip 节点-------------------
                            XmlElement SceneItem = ProjectXMLDocument.CreateElement(XML_ELEMENT_SCENE, USE_NAMESPACE);
                            SceneItem.SetAttribute(XML_ATTR_INPOINT, in_point.ToString());
                            SceneItem.SetAttribute(XML_ATTR_OUTPOINT, out_point.ToString());
                            SceneItem.SetAttribute(XML_ATTR_STATE, Convert.ToUInt32(state).ToString());
                            Sourceitem.AppendChild(SceneItem);
                        }
                    }
                }
                else
                {
                    //添加 素材File 节点					
                    XmlElement Sourceitem = ProjectXMLDocument.CreateElement(XML_ELEMENT_ITEM, USE_NAMESPACE);
                    videolist.AppendChild(Sourceitem);


                    //构建制定的xml文件
                    sourcePath = VideoFilePath;
                    Sourceitem.SetAttribute(XML_ATTR_SOURCEPATH, sourcePath);
                }
            }
            catch
            {
            }
        }

#endregion  

    }
}
