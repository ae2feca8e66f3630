/*
 * Loads media and project files into the main window's collections on background worker threads.
 * AddMaterialByAnOtherThread starts one STA background thread per request and records the thread's
 * id in m_ThreadArrayList. Each thread runs FillMaterial, which waits on a shared event signal
 * before it loads. It then classifies each path and either adds plain files directly or passes
 * project XML to one of the two ParseTheXMLAndInsertFile overloads. Failures are gathered into a
 * FileExporterCollection and shown on one error page. The buttons stay disabled while
 * m_ThreadArrayList is non-empty, and the close event, polled throughout, aborts workers.
 */
namespace Exporter
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Ink;
    using System.Windows.Shapes;
    using ExporterWrapper;
    using Exporter.MainUICollection;
    using Exporter.FileExportCollections;
    using Exporter.MainUIUitility;
    using Microsoft.Win32;
    using System.Windows.Threading;
    using CommonWrapper;
    using System.Windows.Media.Animation;
    using System.Xml;
    using System.Windows.Forms;
    using Microsoft.VisualBasic;


    /// <summary>
    /// Menu UI.xaml interaction logic
    /// </summary>
    public partial class MainUI : Window, IMemoryStickMgrCallbackRef, IDeviceChangeNotifyRef, System.Windows.Forms.IWin32Window
    {
        #region FILLMaterial

        /// <summary>
        /// Worker thread body. fileData must be a FileData whose FileString holds at least one
        /// path. It waits for its turn, opens the accessor, inserts between
        /// VideoCollection.BeginInsert and EndInsert, then drops one m_ThreadArrayList entry. The
        /// finally block hands the turn on.
        /// </summary>
        private void FillMaterial(object fileData)
        {
            // Set once the normal path has removed its m_ThreadArrayList entry, so the catch block
            // does not remove a second one.
            bool isEntryRemoved = false;
            try
            {
                // Cleared when an add reports that loading must stop. The multi-file loop then
                // quits at its next check.
                bool isNormalAdd = true;

                // Every worker disables the buttons at its start. They are re-enabled only by the
                // worker that leaves m_ThreadArrayList empty.
                TryToSetButtonEnable(false);

                // The as cast yields null for anything that is not a FileData. The next line then
                // throws, and the outer catch removes this worker's entry and aborts the thread.
                FileData data = fileData as FileData;

                string[] fdata = data.FileString;
                bool isStart = data.IsStart;

                // A close is already requested, so the signal is set to release other waiting
                // workers before aborting. The ThreadAbortException passes through the catch
                // below, which re-raises it at its end, and finally still runs.
                if (EventWaitHandleHelper.GetCloseEventWaitHandle.WaitOne(0, true))
                {
                    EventWaitHandleHelper.GetEventSignal.Set();
                    Thread.CurrentThread.Abort();
                    return;
                }

                // GetEventSignal works as a turn token: set means free. Polling every 500 ms, the
                // worker waits for it to be set while still leaving promptly when a close is
                // requested.
                while (!EventWaitHandleHelper.GetEventSignal.WaitOne(0, true))
                {
                    if (EventWaitHandleHelper.GetCloseEventWaitHandle.WaitOne(0, true))
                    {
                        Thread.CurrentThread.Abort();
                        return;
                    }

                    Thread.Sleep(500);
                }

                // A second gate, polled the same way: nothing is added until m_iscanAddedFile
                // becomes true.
                while (m_iscanAddedFile==false)
                {
                    if (EventWaitHandleHelper.GetCloseEventWaitHandle.WaitOne(0, true))
                    {
                        Thread.CurrentThread.Abort();
                        return;
                    }

                    Thread.Sleep(500);
                }

                // Takes the turn so that other workers keep waiting. The finally block sets it
                // again whether this load succeeds, fails or aborts.
                EventWaitHandleHelper.GetEventSignal.Reset();
                             
                // Opened here and released in finally on every exit from this method.
                m_MaterialAccessor.CreateDBAccessorInstance();
                
                // m_successNumber is read after the adds to decide whether m_isChange is set. It
                // is reset to zero again once EndInsert has run.
                m_successNumber = 0;
                // The animation and VideoCollection's insert mode last for the whole load. Both
                // are undone after the branches below.
                DispalyAnimation(true);
                VideoCollection.BeginInsert();

                // Two or more paths get per-file classification, with error entries that name each
                // file. A single path takes the else branch, which treats it as a project only
                // when CheckProjectFile says so.
                if (fdata.Length > 1)
                {
                    
                    try
                    {
                        // Collects every failure in this batch, so a single error page after the
                        // loop can list them all.
                        FileExporterCollection multiableErrorlist = new FileExporterCollection();

                        for (int i = 0; i < fdata.Length; i++)
                        {
                            // Checked before each file, so a close request stops a long batch
                            // between files.
                            if (EventWaitHandleHelper.GetCloseEventWaitHandle.WaitOne(0, true))
                            {
                                Thread.CurrentThread.Abort();
                                return;
                            }

                            FileCheckResult fc = FileExtensionChecker.CheckFile(fdata[i]);

                            switch (fc)
                            {
                                case FileCheckResult.Unknown:
                                    CollectInsertErrorInfo(multiableErrorlist, fdata[i], "EXP_MES_UNSUPPORTED_FILE_S");
                                    break;

                                case FileCheckResult.MaterialFile:
                              
                                    // Material and video files are added the same way: with no
                                    // scene list, unit 3 and isInTemp false. A false return means
                                    // adding must stop, which ends the batch.
                                    if (!AddFileInfoToMaterialCollection(fdata[i], multiableErrorlist,(SceneCollection )null,3,false))
                                    {
                                        isNormalAdd = false;
                                    }
                                    break;

                                case FileCheckResult.VideoFile:
                                    if (!AddFileInfoToMaterialCollection(fdata[i], multiableErrorlist, (SceneCollection)null, 3, false))
                                    {
                                        isNormalAdd = false;
                                    }                                    
                                    break;

                                case FileCheckResult.ProjectFile:

                                    if (File.Exists(fdata[i]))
                                    {
                                        XmlDocument doc = new XmlDocument();
                                        // IsXMLDocCanLoad fills doc. Only 0 goes on to parsing; 1,
                                        // 2 and 3 map to invalid project, access error and
                                        // unexpected error, and any other value counts as an
                                        // invalid project.
                                        int returnNumber = IsXMLDocCanLoad(doc, fdata[i]);

                                        switch (returnNumber)
                                        {
                                            case 0:
                                                // Both sides are upper-cased so the comparison
                                                // ignores case. GetTempPath ends with a backslash,
                                                // so one is appended to the parent folder. Example:
                                                // with temp path C:\TEMP\, the file C:\TEMP\A.XML
                                                // has parent C:\TEMP, and C:\TEMP plus \ matches.
                                                string tmppath = System.IO.Path.GetTempPath().ToUpper();

                                                if (System.IO.Directory.GetParent(fdata[i]).FullName.ToUpper() + "\\" == tmppath)
                                                {
                                                    // For a project that sits directly in the temp
                                                    // folder, DeleteExporterLancherVCE is called on its
                                                    // path before parsing. It is then parsed with
                                                    // isInTemp true, which is passed on to every add.
                                                    DeleteExporterLancherVCE(fdata[i]);
                                                    // This overload writes into the batch's error list
                                                    // and shows no page of its own. A Normal result
                                                    // needs no action here.
                                                    ParseXMLResult returnPara = ParseTheXMLAndInsertFile(doc, fdata[i], multiableErrorlist, true);

                                                    switch (returnPara)
                                                    {
                                                        case ParseXMLResult.Normal:
                                                           
                                                            break;
                                                        case ParseXMLResult.ProjectError:
                                                            CollectInsertErrorInfo(multiableErrorlist, fdata[i], "EXP_MES_INVALID_PROJECT_FILE");
                                                            break;

                                                        // StopAdd ends the whole batch after this file.
                                                        case ParseXMLResult.StopAdd:
                                                            isNormalAdd = false;
                                                            break;
                                                    }
                                                }
                                                else
                                                {
                                                    ParseXMLResult returnPara = ParseTheXMLAndInsertFile(doc, fdata[i], multiableErrorlist, false);

                                                    switch (returnPara)
                                                    {
                                                        case ParseXMLResult.Normal:
                                                            break;
                                                        case ParseXMLResult.ProjectError:
                                                            CollectInsertErrorInfo(multiableErrorlist, fdata[i], "EXP_MES_INVALID_PROJECT_FILE");
                                                            break;

                                                        case ParseXMLResult.StopAdd:
                                                            isNormalAdd = false;
                                                            break;
                                                    }
                                                }
                                                break;

                                            case 1:
                                                CollectInsertErrorInfo(multiableErrorlist, fdata[i], "EXP_MES_INVALID_PROJECT_FILE");
                                                break;
                                            case 2:
                                                CollectInsertErrorInfo(multiableErrorlist, fdata[i], "EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE_S");
                                                break;
                                            case 3:
                                                CollectInsertErrorInfo(multiableErrorlist, fdata[i], "EXP_MES_UNEXPECTED_ERROR_S");
                                                break;

                                            default:
                                                CollectInsertErrorInfo(multiableErrorlist, fdata[i], "EXP_MES_INVALID_PROJECT_FILE");
                                                break;
                                        }

                                    }
                                    else
                                    {
                                        // The path was classified as a project file but does not
                                        // exist.
                                        CollectInsertErrorInfo(multiableErrorlist, fdata[i], "EXP_MES_SPECIFIED_FILE_NOT_FOUND_S");
                                    }

                                    break;


                            }

                            // Checked after each file, so a stop from any file type ends the
                            // batch. Later files are neither added nor reported.
                            if (!isNormalAdd)
                            {
                                break;
                            }
                        }


                        // Errors that VideoCollection recorded during the inserts are merged in,
                        // so they appear on the same page as the classification and project
                        // errors.
                        if (VideoCollection.ErrorCollection.Count > 0)
                        {
                            for (int i = 0; i < VideoCollection.ErrorCollection.Count; i++)
                            {
                                multiableErrorlist.Add((FileExporterInfo)VideoCollection.ErrorCollection[i]);
                            }

                        }
                        
                        if (multiableErrorlist.Count != 0)
                        {
                            ShowErrorPage(multiableErrorlist);
                        }

                        // Only a batch that added at least one file marks the project as changed.
                        if (m_successNumber != 0)
                        {
                            m_isChange = true;
                        }
                    }
                    catch
                    {
                    }

                }
                else
                {
                    try
                    {
                        // For a single path, a project file goes through the overload that owns
                        // its own error list and page. Anything else is added as material.
                        if (FileExtensionChecker.CheckProjectFile(fdata[0]))
                        {
                            if (File.Exists(fdata[0]))
                            {
                                XmlDocument doc = new XmlDocument();
                                // ToString on a string returns the same string.
                                int returnNumber = IsXMLDocCanLoad(doc, fdata[0].ToString());

                                switch (returnNumber)
                                {
                                    case 0:
                                        string tmppath = System.IO.Path.GetTempPath().ToUpper();

                                        if (System.IO.Directory.GetParent(fdata[0]).FullName.ToUpper() + "\\" == tmppath)
                                        {
                                            DeleteExporterLancherVCE(fdata[0]);
                                            // isStart is passed on so that a clean load at start
                                            // does not mark the project changed. Error calls in
                                            // this branch pass a null list and an empty path, and
                                            // use message keys without the _S suffix used in the
                                            // batch branch.
                                            ParseXMLResult returnPara = ParseTheXMLAndInsertFile(doc, isStart, true);

                                            switch (returnPara)
                                            {
                                                case ParseXMLResult.Normal:
                                                    break;
                                                case ParseXMLResult.ProjectError:
                                                    CollectInsertErrorInfo(null, "", "EXP_MES_INVALID_PROJECT_FILE");
                                                    break;

                                            }
                                        }
                                        else
                                        {
                                            ParseXMLResult returnPara = ParseTheXMLAndInsertFile(doc, isStart, false);

                                            switch (returnPara)
                                            {
                                                case ParseXMLResult.Normal:
                                                    break;
                                                case ParseXMLResult.ProjectError:
                                                    CollectInsertErrorInfo(null, "", "EXP_MES_INVALID_PROJECT_FILE");
                                                    break;
                                            }
                                        }
                                        // On a start load, the path becomes the current project
                                        // path. The exception is a temp-folder project, which gets
                                        // an empty path and is marked changed. This check runs
                                        // after any parse result, ProjectError included.
                                        if (isStart == true)
                                        {
                                            if (System.IO.Directory.GetParent(fdata[0]).FullName.ToUpper() + "\\" == tmppath)
                                            {

                                                m_isChange = true;
                                                m_ProjectFilePath = string.Empty;

                                            }
                                            else
                                            {
                                                m_ProjectFilePath = fdata[0];
                                            }
                                        }

                                        break;

                                    case 1:
                                        CollectInsertErrorInfo(null, "", "EXP_MES_INVALID_PROJECT_FILE");
                                        break;
                                    case 2:
                                        CollectInsertErrorInfo(null, "", "EXP_MES_CANT_ACCESS_A_SPECIFIED_FILE");
                                        break;
                                    case 3:
                                        CollectInsertErrorInfo(null, "", "EXP_MES_UNEXPECTED_ERROR");
                                        break;

                                    default:
                                        CollectInsertErrorInfo(null, "", "EXP_MES_INVALID_PROJECT_FILE");
                                        break;
                                }


                            }
                            else
                            {
                                CollectInsertErrorInfo(null, "", "EXP_MES_SPECIFIED_FILE_NOT_FOUND");
                            }

                        }
                        else
                        {
                            // The return value is ignored because no later file remains to be
                            // stopped.
                            AddFileInfoToMaterialCollection(fdata[0],(FileExporterCollection)null,(SceneCollection )null,3,false);

                            // When a single add leaves exactly one VideoCollection error, the
                            // too-many-scenes message is reported.
                            if (VideoCollection.ErrorCollection.Count == 1)
                            {
                                CollectInsertErrorInfo(null, "", "EXP_MES_TOO_MUCH_SCENES");
                            }

                            if (m_successNumber != 0)
                            {
                                m_isChange = true;
                            }

                        }
                    }
                    catch
                    {
                    }
 
                }

                // Not reached when the thread aborts; only the finally block runs then.
                VideoCollection.EndInsert();
                DispalyAnimation(false);

                m_successNumber = 0;
                // Removes the entry at index 0 rather than looking up this thread's id. The check
                // below uses only the count.
                m_ThreadArrayList.RemoveAt(0);
                isEntryRemoved = true;
                // The last worker to finish re-enables the buttons.
                if (m_ThreadArrayList.Count == 0)
                {
                    TryToSetButtonEnable(true);
                }
               
            }
            catch 
            {
                // On an abort or other failure, this worker's entry is removed unless it is
                // already gone or a close was requested. During a close, the list and the buttons
                // are left as they are.
                if (!isEntryRemoved && !EventWaitHandleHelper.GetCloseEventWaitHandle.WaitOne(0, true))
                {
                    m_ThreadArrayList.RemoveAt(0);
                    if (m_ThreadArrayList.Count == 0)
                    {
                        TryToSetButtonEnable(true);
                    }
                }
                // Ends the thread even after an ordinary exception, so no worker goes on past a
                // failure.
                Thread.CurrentThread.Abort();
            }
            finally
            {
                // Runs on every exit, aborts included. It releases the accessor and sets the
                // signal so the next waiting worker can take its turn.
                m_MaterialAccessor.Release();
                EventWaitHandleHelper.GetEventSignal.Set();
                
            }
        }
        #endregion

        #region Global Function

        /// <summary>
        /// TO parse the xml file and add the file to file collecton
        /// </summary>
        /// <param name="doc">the xml documment</param>
        /// <param name="filePath">the xmldocment file path</param>
        /// <param name="fileExporterCollection">error file's collection</param>
        /// <param name="isInTemp">whether is in temp path</param>
        /// <returns>result</returns>
        
        #region Parse The XML And Insert File
        private ParseXMLResult ParseTheXMLAndInsertFile(XmlDocument doc, string filePath, FileExporterCollection fileExporterCollection, bool isInTemp)
        {
            // Batch overload: adds every file the project lists, writing failures into the
            // caller's fileExporterCollection and showing nothing. It returns StopAdd when an add
            // reports stop and ProjectError when an exception escapes. With no scene lists, it
            // returns ProjectError if the provider flags an error; otherwise it returns Normal.
            try
            {
                bool isNormalAdd = true;
                SceneListCollection sclList = new SceneListCollection();
                XMLProvider xmlProvider = new XMLProvider();

                // An empty result is ambiguous, so xmlProvider.IsError decides further down
                // between a malformed project and one that lists nothing.
                sclList = xmlProvider.GetSceneListCollection(doc);

                if (sclList.Count != 0)
                {
                    for (int i = 0; i < sclList.Count; i++)
                    {
                        // Close requests are checked for each scene list and each file. The return
                        // after Abort is never reached, because Abort throws.
                        if (EventWaitHandleHelper.GetCloseEventWaitHandle.WaitOne(0, true))
                        {
                            Thread.CurrentThread.Abort();
                            return ParseXMLResult.Normal;
                        }

                        SceneList scl = sclList[i];

                        // For image lists, the list's sort flag sets the image ordering and
                        // m_iSort only while m_IsHaveImageContent is false. Each later image list
                        // overwrites the ordering set by the one before.
                        if (scl.IsVideo == false)
                        {
								if (m_IsHaveImageContent == false)
								{
									if (scl.IsSortByName == false)
									{
										ImageCollection.ImageArrangeFilter = MainUICollection.ArrangeFilter.FILE_CREATEDATE;
										this.m_iSort = PhotoSort.Bydate;
									}
									else
									{
										ImageCollection.ImageArrangeFilter = MainUICollection.ArrangeFilter.FILE_NAME;
										this.m_iSort = PhotoSort.Byname;
									}
								}
                        }
                        for (int m = 0; m < scl.MyFileItemCollection.Count; m++)
                        {
                            if (EventWaitHandleHelper.GetCloseEventWaitHandle.WaitOne(0, true))
                            {
                                Thread.CurrentThread.Abort();
                                return ParseXMLResult.Normal;
                            }

                            FileItem fil = scl.MyFileItemCollection[m];

                            // Items flagged IsTimeLineEX are added from their first scene alone,
                            // through the single-argument overload. Its result is ignored, so
                            // these items never stop the load. MySceneCollection must hold at
                            // least one scene here.
                            if (fil.IsTimeLineEX)
                            {
                                AddFileInfoToMaterialCollection(fil.MySceneCollection[0]);
                            }
                            else
                            {
                                // Other items are added by source path, with their scenes when
                                // they have any and with no scene list otherwise. The list's Unit
                                // is passed through either way.
                                if (fil.MySceneCollection.Count > 0)
                                {
                                    if (!AddFileInfoToMaterialCollection(fil.SourcePath, fileExporterCollection, fil.MySceneCollection, scl.Unit, isInTemp))
                                    {
                                        isNormalAdd = false;
                                        // break leaves only this list's file loop. Later scene
                                        // lists are still processed before StopAdd is returned.
                                        break;
                                    }
                                }
                                else
                                {
                                    if (!AddFileInfoToMaterialCollection(fil.SourcePath, fileExporterCollection, (SceneCollection)null, scl.Unit, isInTemp))
                                    {
                                        isNormalAdd = false;
                                        break;
                                    }
                                }
                            }
                        }
                        
                    }

                    if (isNormalAdd)
                    {
                        return ParseXMLResult.Normal;
                    }
                    else
                    {
                        return ParseXMLResult.StopAdd;
                    }
                }
                else
                {
                    // No scene lists: IsError separates a malformed project from one that simply
                    // lists nothing.
                    if (xmlProvider.IsError)
                    {
                        return ParseXMLResult.ProjectError;
                    }
                    else
                    {
                        return ParseXMLResult.Normal;
                    }
                }

            }
            catch
            {
                // Any exception counts as a project error. A ThreadAbortException is still
                // re-raised at the end of this block.
                return ParseXMLResult.ProjectError;
            }

        }
        #endregion

        #region Parse The XML And Insert File
        /// <summary>
        /// Single-project overload: walks scene lists and items like the batch overload, but owns
        /// its error list, merges VideoCollection errors into it and shows the error page itself.
        /// With isStarts true, a load with no errors does not mark the project changed.
        /// </summary>
        private ParseXMLResult ParseTheXMLAndInsertFile(XmlDocument doc,bool isStarts, bool isInTemp)
        {
            try
            {
                bool isNormalAdd = true;
                SceneListCollection sclList = new SceneListCollection();
                XMLProvider xmlProvider = new XMLProvider();

                sclList = xmlProvider.GetSceneListCollection(doc);

                if (sclList.Count != 0)
                {
                    // Created only when there are scene lists. The empty-document cases return
                    // before any error page is shown.
                    FileExporterCollection fileExporterCollection = new FileExporterCollection();

                    for (int i = 0; i < sclList.Count; i++)
                    {
                        if (EventWaitHandleHelper.GetCloseEventWaitHandle.WaitOne(0, true))
                        {
                            Thread.CurrentThread.Abort();
                            return ParseXMLResult.Normal;
                        }
                     
                        SceneList scl = sclList[i];

                        if (scl.IsVideo == false)
                        {
							if (m_IsHaveImageContent == false)
							{
								if (scl.IsSortByName == false)
								{
									ImageCollection.ImageArrangeFilter = MainUICollection.ArrangeFilter.FILE_CREATEDATE;
									m_iSort = PhotoSort.Bydate;
								}
								else
								{
									ImageCollection.ImageArrangeFilter = MainUICollection.ArrangeFilter.FILE_NAME;
									m_iSort = PhotoSort.Byname;
								}
							}
                        }


                        for (int m = 0; m < scl.MyFileItemCollection.Count; m++)
                        {
                            if (EventWaitHandleHelper.GetCloseEventWaitHandle.WaitOne(0, true))
                            {
                                Thread.CurrentThread.Abort();
                                return ParseXMLResult.Normal;
                            }
                           
                            FileItem fil = scl.MyFileItemCollection[m];

                            if (fil.IsTimeLineEX)
                            {
                                AddFileInfoToMaterialCollection(fil.MySceneCollection[0]);
                            }
                            else
                            {
                                if (fil.MySceneCollection.Count > 0)
                                {
                                    if (!AddFileInfoToMaterialCollection(fil.SourcePath, fileExporterCollection, fil.MySceneCollection, scl.Unit, isInTemp))
                                    {
                                        isNormalAdd = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (!AddFileInfoToMaterialCollection(fil.SourcePath, fileExporterCollection, (SceneCollection)null, scl.Unit, isInTemp))
                                    {
                                        isNormalAdd = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // VideoCollection's recorded errors join this project's add errors on one
                    // page.
                    if (VideoCollection.ErrorCollection.Count > 0)
                    {
                        for (int i = 0; i < VideoCollection.ErrorCollection.Count; i++)
                        {
                            fileExporterCollection.Add((FileExporterInfo)VideoCollection.ErrorCollection[i]);
                        }
                    }

                    // Any error marks the project changed and shows the page, even on a start
                    // load. With no errors, a load that is not a start sets m_isChange when
                    // m_successNumber is non-zero. A start load with no errors leaves m_isChange
                    // as it is.
                    if (fileExporterCollection.Count != 0)
                    {
                        m_isChange = true;
                        ShowErrorPage(fileExporterCollection);
                    }
                    else
                    {
                        if (!isStarts)
                        {
                            if (m_successNumber != 0)
                            {
                                m_isChange = true;
                            }
                        }
                    }
                  

                    // StopAdd goes back to FillMaterial, whose single-file branch takes no action
                    // on it.
                    if (isNormalAdd)
                    {
                        return ParseXMLResult.Normal;
                    }
                    else
                    {
                        return ParseXMLResult.StopAdd;
                    }
                }
                else
                {
                    if (xmlProvider.IsError)
                    {
                        return ParseXMLResult.ProjectError;
                    }
                    else
                    {
                        return ParseXMLResult.Normal;
                    }
                }

            }
            catch
            {
                return ParseXMLResult.ProjectError;
            }

        }

        #endregion

        

        /// <summary>
        /// Starts one worker thread per request, running FillMaterial with fileData. Its id is
        /// added to m_ThreadArrayList before Start, so the list is non-empty before the worker
        /// runs. FillMaterial removes one entry when it ends, and the list's count is what keeps
        /// the buttons disabled.
        /// </summary>
        internal void AddMaterialByAnOtherThread(object fileData)
        {
            try
            {
                Thread thread = new Thread(FillMaterial);

                m_ThreadArrayList.Add(thread.ManagedThreadId);

                // As a background thread, a pending worker does not keep the process alive. The
                // apartment state has to be set before Start, as it is here.
                thread.IsBackground=true;
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Priority = ThreadPriority.Normal;
                thread.Start(fileData);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Returns the list itself rather than a copy, so changes made through it affect the worker
        /// bookkeeping directly.
        /// </summary>
        public ArrayList ThreadArrayList
        {
            get{return m_ThreadArrayList;}

        }

        /// <summary>
        /// Callable from any thread. On the UI thread it calls SetButtonEnable directly. Otherwise
        /// Dispatcher.Invoke blocks the worker until the UI thread runs the call at ApplicationIdle
        /// priority, after higher-priority work has finished.
        /// </summary>
        private void TryToSetButtonEnable(bool isenable)
        {

            try
            {
                if (this.Dispatcher.CheckAccess())
                {
                    SetButtonEnable(isenable);
                }
                else
                {
                    this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new DelegateTryToSetButtonEnable(SetButtonEnable), isenable);
                }
            }
            catch
            {
            } 

        }

        /// <summary>
        /// When enabling, the output menu follows the collections. With 0 videos and 0 images it is
        /// disabled, and with videos only it is enabled. With images only, it is enabled when
        /// m_outPutType is not "1" and neither VR nor BDAV export is selected, disabled when
        /// m_outPutType is "1", and otherwise left as it was. With both kinds it is enabled.
        /// </summary>
        private void SetOutPutMenuEnable(bool isenable)
        {
            try
            {
                if (isenable)
                {
                    m_menuOutOutEnable = true;

                    if ((VideoCollection.Count == 0) && (ImageCollection.Count == 0))
                    {
                        this.menuOutPut.IsEnabled = false;
                    }
                    else if ((VideoCollection.Count != 0) && (ImageCollection.Count == 0))
                    {
                        this.menuOutPut.IsEnabled = true;
                    }
                    else if ((VideoCollection.Count == 0) && (ImageCollection.Count != 0))
                    {
                        if (m_outPutType != "1")
                        {
                            if ((m_OutPutSelectedIndex != VREXPORTISSELECTED) && (m_OutPutSelectedIndex != BDAVEXPORTISSELECTED))
                            {
                                this.menuOutPut.IsEnabled = true;
                            }

                        }
                        else
                        {
                            this.menuOutPut.IsEnabled  = false;
                        }


                    }
                    else
                    {
                        this.menuOutPut.IsEnabled = true;
                    }

                    // Save, Save as, New and Open are enabled, and m_iscanclosed is set, whatever
                    // the output menu's state.
                    this.menuSave.IsEnabled            = true;
                    this.menuSaveas.IsEnabled          = true;
                    this.menuNewProjectFile.IsEnabled  = true;
                    this.menuOpenProjectFile.IsEnabled = true;
                    m_iscanclosed                      = true;
                }
                else
                {
                    // Disabling turns off every menu handled here and clears both
                    // m_menuOutOutEnable and m_iscanclosed.
                    m_menuOutOutEnable                 = false;
                    this.menuSave.IsEnabled            = false;
                    this.menuSaveas.IsEnabled          = false;
                    this.menuNewProjectFile.IsEnabled  = false;
                    this.menuOpenProjectFile.IsEnabled = false;
                    this.menuOutPut.IsEnabled          = false;
                    m_iscanclosed                      = false;
                }

              
            }
            catch
            {
                
               
            }
        }

        #endregion
    }

}
