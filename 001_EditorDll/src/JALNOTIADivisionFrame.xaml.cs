/*
 * A WPF control for one division frame of an EditorUI: it holds a start and end frame number,
 * loads its thumbnail from the owner whenever the start frame changes, and mirrors its marked and
 * active state onto the matching area, line and list row in the owner. Mark changes are pushed to
 * the owner's command manager so they can be undone, and every change recomputes the context-menu
 * enable flags of all frames in the owner's collection. Mouse and Escape input is passed to
 * delegate fields the owner assigns. The owner reference is set first in the constructor because
 * almost every setter reaches back into it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using EditorDll.Converter;
using EditorDll.EventHandler;

namespace EditorDll
{
    public partial class JALNOTIADivisionFrame : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public static readonly Brush sFrameActiveBrush = Brushes.Orange;
        public static readonly Brush sFrameUnActiveBrush = Brushes.DarkCyan;
        /// <summary>
        /// The two thumbnail brushes fill pathThumb: the constructor and deactivation use
        /// WhiteSmoke, and activation uses Aqua.
        /// </summary>
        public static readonly Brush sThumbnailActiveBrush = Brushes.Aqua;
        public static readonly Brush sThumbnailUnActiveBrush = Brushes.WhiteSmoke;

        /// <summary>
        /// These are plain delegate fields, not events, so assigning one replaces any earlier
        /// handler. Each is called only when it is non-null, so an unassigned one silently drops
        /// that gesture.
        /// </summary>
        public MouseEventHandler BeforeDragEventHandler = null;
        public MouseEventHandler DragingEventHandler = null;
        public MouseEventHandler AfterDragEventHandler = null;
        public MouseEventHandler FrameDbClickEventHandler = null;
        public KeyEventHandler OnEscapePressEventHandler = null;
        public FrameNumChangeEventHandler OnFrameNumChangeHandler = null;
        /// <summary>
        /// Raised when Marked changes and when the frame becomes active, but not when it is
        /// deactivated.
        /// </summary>
        public event SendDivisionFrameHandler SendDivisionFrameEvent;
        private bool m_Active = false;
        private bool m_Marked = false;
        private bool m_bCanDrag = false;
        /// <summary>
        /// Set once in the constructor and never changed; FrameNo, Marked, Active and SetMenuState
        /// all dereference it.
        /// </summary>
        private EditorUI m_DivisionViewer = null;
        private BitmapSource m_ImgThumbnail = null;
        /// <summary>
        /// Set to -1 in the constructor just before FrameNo is assigned, so the first assignment
        /// always passes the setter's equality check.
        /// </summary>
        private int m_i64FrameNo = 0;
        private int m_i64EndFrameNo = 0;
        /// <summary>
        /// All four enable flags start true and are rewritten by SetMenuState on every mark change.
        /// </summary>
        private bool m_MenuItemModifyEnable = true;
        private bool m_MenuItemUpEnable = true;
        private bool m_MenuItemDownEnable = true;
        private bool m_MenuItemEnable = true;
        private string m_MenuItemSelect = "";
        private string m_MenuItemModify = "";
        private string m_MenuItemUp = "";
        private string m_MenuItemDown = "";

        /// <summary>
        /// Created by InitBind and kept for the lifetime of the control.
        /// </summary>
        private JALNOTIAButtonConverter theBtnVisibleConverter;
        private JALNOTIALineUpConverter theLineStrokeConverter;
        private JALNOTIAColorConverter theColorConverter;



        /// <summary>
        /// Assumes the children of canvasDivisionArea and canvasDivisionLine are in the same order
        /// as JALNOTIADivisionFrameCollection. Item 0 of each area's context menu is the mark check
        /// item.
        /// </summary>
        public void SetMarkedStatus(int index, bool bMarked)
        {
            // Also rejects the negative index that Active guards against from GetDivisionIndex, so
            // a frame whose number is not found changes nothing.
            if ((index < 0) || (index >= DivisionViewer.JALNOTIADivisionFrameCollection.Count))
            {
                return;
            }

            JALNOTIADivisionArea divisionArea = DivisionViewer.canvasDivisionArea.Children[index] as JALNOTIADivisionArea;
            System.Windows.Shapes.Line lineex = DivisionViewer.canvasDivisionLine.Children[index] as System.Windows.Shapes.Line;
            MenuItem menuItem = divisionArea.ContextMenu.Items[0] as MenuItem;
            // Marked shows a checked menu item and the marked brushes on both the area and the
            // line; unmarked reverts all three.
            if (bMarked)
            {
                menuItem.IsChecked = true;
                divisionArea.Area.Fill = DivisionViewer.sDivisionMarkedBrush;
                lineex.Stroke = DivisionViewer.LineCheckedBrush;
            }
            else
            {
                menuItem.IsChecked = false;
                divisionArea.Area.Fill = DivisionViewer.sDivisionUnMarkedBrush;
                lineex.Stroke = DivisionViewer.LineUnCheckedBrush;
            }
        }
        /// <summary>
        /// The string must match the binding path exactly, for example "ImgThumbnail" for the
        /// Image.Source binding made in InitBind.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        public int FrameNo
        {
            get
            {
                return m_i64FrameNo;
            }
            set
            {
                // Assigning the current number does nothing at all: the thumbnail is not reloaded
                // and no handler or notification fires.
                if (m_i64FrameNo != value)
                {
                    m_i64FrameNo = value;
                    // The thumbnail's own notification fires before OnFrameNumChangeHandler and
                    // the FrameNo notification, so listeners already see the new image.
                    ImgThumbnail = DivisionViewer.GetImageRefByFrameNo(m_i64FrameNo, false);
                    if (OnFrameNumChangeHandler != null)
                    {
                        OnFrameNumChangeHandler(this, new FrameNumChangeEventArgs(value));
                    }
                    NotifyPropertyChanged("FrameNo");
                }

            }
        }
        public int EndFrameNo
        {
            get
            {
                return m_i64EndFrameNo;
            }
            set
            {
                // There is no equality check and no notification, so a binding to EndFrameNo is
                // not refreshed when it changes.
                m_i64EndFrameNo = value;
            }
        }
        public EditorUI DivisionViewer
        {
            get
            {
                return m_DivisionViewer;
            }
        }
        public BitmapSource ImgThumbnail
        {
            get
            {
                return m_ImgThumbnail;
            }
            set
            {
                if (m_ImgThumbnail != value)
                {
                    m_ImgThumbnail = value;
                    NotifyPropertyChanged("ImgThumbnail");
                }

            }

        }
        /// <summary>
        /// Unlike the other notifying properties, length and startandend raise PropertyChanged on
        /// every assignment, even when the value is the same.
        /// </summary>
        public string length
        {
            get
            {
                return m_length;
            }
            set
            {
                m_length = value;
                NotifyPropertyChanged("length");
            }
        }
        private string m_length;
        public string startandend
        {
            get
            {
                return m_startandend;
            }
            set
            {
                m_startandend = value;
                NotifyPropertyChanged("startandend");
            }
        }
        private string m_startandend;

        public bool Marked
        {
            get
            {
                return m_Marked;
            }
            set
            {
                // The equality guard makes SelectedAreaCount move by exactly one per real
                // transition; assigning the same value twice cannot count a frame twice.
                if (m_Marked != value)
                {
                    m_Marked = value;
                    // The frame's position comes from looking up its start frame number;
                    // SetMarkedStatus ignores an index that is out of range.
                    SetMarkedStatus(DivisionViewer.GetDivisionIndex(FrameNo), value);
                    if (m_Marked)
                    {
                        // When marked, the cover is fully transparent; when unmarked, it is
                        // half-opaque and dims the thumbnail beneath it.
                        rectCover.Opacity = 0.0f;
                        DivisionViewer.SelectedAreaCount += 1;
                    }
                    else
                    {
                        rectCover.Opacity = 0.5f;
                        DivisionViewer.SelectedAreaCount -= 1;
                    }
                    // IsChangeMarkAction works as a one-shot switch. When the owner has set it
                    // false, this change is not recorded and the flag is set back to true, so the
                    // next change is recorded. A recorded command receives !m_Marked, which is the
                    // state before the change.
                    if (DivisionViewer.IsChangeMarkAction)
                    {
                        EditorCollections.ChangMarkCommand theChangeMarkComm = new EditorCollections.ChangMarkCommand(DivisionViewer, DivisionViewer.GetDivisionIndex(FrameNo),
                                                                      !m_Marked);
                        // Recording a new command enables Undo and disables Redo. The button image
                        // opacity (1 or 0.3) follows the enabled state.
                        DivisionViewer.CMDManager.OperationCommand(theChangeMarkComm);
                        // enable undo
                        DivisionViewer.btnUndo.IsEnabled = true;
                        DivisionViewer.imageUndo.Opacity = 1;

                        DivisionViewer.btnRedo.IsEnabled = false;
                        DivisionViewer.imageRedo.Opacity = 0.3f;
                    }
                    else
                    {
                        DivisionViewer.IsChangeMarkAction = true;
                    }
                    // Area totals are recomputed before the frame event and the notification, so
                    // listeners see updated values.
                    DivisionViewer.CalculateAllDivisionArea();
                    if (SendDivisionFrameEvent != null)
                    {
                        SendDivisionFrameEvent(this, EventArgs.Empty);
                    }
                    NotifyPropertyChanged("Marked");
                    // Rewrites the menu flags of every frame in the collection, not just this one,
                    // and then lets the owner update its own menu.
                    SetMenuState();
                    DivisionViewer.ChangMenuItemState();
                }
            }

        }
        /// <summary>
        /// With one frame, all four flags on it are cleared. Otherwise every flag is reset to true.
        /// The first frame loses Modify and Up, and the last loses Down. If exactly one frame k is
        /// marked, k loses Up and MenuItemEnable and k-1 loses Down. Example with 4 frames and only
        /// index 2 marked: frame 0 has Modify and Up off, frame 3 has Down off, frame 2 has Up and
        /// MenuItemEnable off, and frame 1 has Down off.
        /// </summary>
        private void SetMenuState()
        {
            // Any exception, such as one from indexing an empty collection at 0, is swallowed and
            // leaves the flags as far as they got.
            try
            {
                // there is only one frame,then can,t do anything.
                if (DivisionViewer.JALNOTIADivisionFrameCollection.Count == 1)
                {
                    DivisionViewer.JALNOTIADivisionFrameCollection[0].MenuItemUpEnable = false;
                    DivisionViewer.JALNOTIADivisionFrameCollection[0].MenuItemEnable = false;
                    DivisionViewer.JALNOTIADivisionFrameCollection[0].MenuItemModifyEnable = false;
                    DivisionViewer.JALNOTIADivisionFrameCollection[0].MenuItemDownEnable = false;
                    return;
                }

                int countOfCheck = 0;
                // Ends up as the last marked index; it is used only when exactly one frame is
                // marked.
                int checkKey = -1;//keep the frame which is unique checked;
                for (int i = 0; i < DivisionViewer.JALNOTIADivisionFrameCollection.Count; i++)
                {
                    DivisionViewer.JALNOTIADivisionFrameCollection[i].MenuItemUpEnable = true;
                    DivisionViewer.JALNOTIADivisionFrameCollection[i].MenuItemModifyEnable = true;
                    DivisionViewer.JALNOTIADivisionFrameCollection[i].MenuItemDownEnable = true;
                    DivisionViewer.JALNOTIADivisionFrameCollection[i].MenuItemEnable = true;
                    if (DivisionViewer.JALNOTIADivisionFrameCollection[i].Marked)
                    {
                        countOfCheck++;
                        checkKey = i;
                    }
                }
                //the first frame can,t do sporting up,can,t do modified
                DivisionViewer.JALNOTIADivisionFrameCollection[0].MenuItemModifyEnable = false;
                DivisionViewer.JALNOTIADivisionFrameCollection[0].MenuItemUpEnable = false;
                DivisionViewer.JALNOTIADivisionFrameCollection[DivisionViewer.JALNOTIADivisionFrameCollection.Count - 1].MenuItemDownEnable = false;

                if (countOfCheck == 1)
                {
                    DivisionViewer.JALNOTIADivisionFrameCollection[checkKey].MenuItemUpEnable = false;
                    // When the single marked frame is frame 0 there is no earlier frame whose Down
                    // flag could be cleared.
                    if (checkKey > 0)
                        DivisionViewer.JALNOTIADivisionFrameCollection[checkKey - 1].MenuItemDownEnable = false;
                    DivisionViewer.JALNOTIADivisionFrameCollection[checkKey].MenuItemEnable = false;
                }


            }
            catch
            { }
        }
        public bool Active
        {
            get
            {
                return m_Active;
            }
            set
            {
                if (m_Active != value)
                {
                    m_Active = value;
                    // If the frame number is not found, the new state is stored but no visuals
                    // change and the view does not scroll.
                    int divisionIndex = DivisionViewer.GetDivisionIndex(FrameNo);
                    if (divisionIndex >= 0)
                    {
                        if (value == true)
                        {
                            // Activation raises SendDivisionFrameEvent, thickens the area's
                            // outline to 2, and selects row divisionIndex in lstDivisionMessage.
                            // This assumes the list rows follow the same order as the collection.
                            pathThumb.Fill = sThumbnailActiveBrush;
                            if (SendDivisionFrameEvent != null)
                            {
                                SendDivisionFrameEvent(this, EventArgs.Empty);
                            }
                            (DivisionViewer.canvasDivisionArea.Children[divisionIndex] as JALNOTIADivisionArea).Area.StrokeThickness = 2;
                            DivisionViewer.lstDivisionMessage.Focus();
                            DivisionViewer.lstDivisionMessage.SelectedIndex = divisionIndex;
                            // rectActiveLine is shown only while the last division is the active
                            // one.
                            if (divisionIndex == DivisionViewer.JALNOTIADivisionFrameCollection.Count - 1)
                            {
                                DivisionViewer.rectActiveLine.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                DivisionViewer.rectActiveLine.Visibility = Visibility.Hidden;
                            }
                        }
                        else
                        {
                            // Deactivation only restores the thumb fill and removes the outline;
                            // it raises no event and leaves the list selection alone.
                            pathThumb.Fill = sThumbnailUnActiveBrush;
                            (DivisionViewer.canvasDivisionArea.Children[divisionIndex] as JALNOTIADivisionArea).Area.StrokeThickness = 0;
                        }
                        // Runs for both activation and deactivation and passes this control's left
                        // position on its canvas.
                        DivisionViewer.MakeScrollViewerScroll(FrameNo, Canvas.GetLeft(this));
                    }
                }

            }
        }

        public bool CanDrag
        {
            get
            {
                return m_bCanDrag;
            }
            set
            {
                // Any change, whether to true or to false, makes pathThumb visible; this setter
                // never hides it.
                if (m_bCanDrag != value)
                {
                    m_bCanDrag = value;
                    NotifyPropertyChanged("CanDrag");
                    pathThumb.Visibility = Visibility.Visible;
                }
            }

        }

        /// <summary>
        /// The four caption properties are plain storage and raise no PropertyChanged when
        /// assigned.
        /// </summary>
        public string MenuItemSelect
        {
            set
            {
                m_MenuItemSelect = value;
            }
            get
            {
                return m_MenuItemSelect;
            }
        }

        public string MenuItemModify
        {

            set
            {
                m_MenuItemModify = value;
            }
            get
            {

                return m_MenuItemModify;
            }
        }
        public string MenuItemUp
        {

            set
            {
                m_MenuItemUp = value;
            }
            get
            {

                return m_MenuItemUp;
            }
        }
        public string MenuItemDown
        {

            set
            {
                m_MenuItemDown = value;
            }
            get
            {

                return m_MenuItemDown;
            }
        }
        public bool MenuItemEnable
        {
            get { return m_MenuItemEnable; }
            set
            {
                // Notifies only on a real change. SetMenuState resets these flags to true and then
                // clears some of them, so an unchanged flag raises nothing.
                if (m_MenuItemEnable != value)
                {
                    m_MenuItemEnable = value;
                    NotifyPropertyChanged("MenuItemEnable");

                }
            }
        }
        public bool MenuItemModifyEnable
        {
            get { return m_MenuItemModifyEnable; }
            set
            {
                if (m_MenuItemModifyEnable != value)
                {
                    m_MenuItemModifyEnable = value;
                    NotifyPropertyChanged("MenuItemModifyEnable");

                }
            }
        }
        public bool MenuItemUpEnable
        {
            get { return m_MenuItemUpEnable; }
            set
            {
                if (m_MenuItemUpEnable != value)
                {
                    m_MenuItemUpEnable = value;
                    NotifyPropertyChanged("MenuItemUpEnable");

                }
            }
        }
        public bool MenuItemDownEnable
        {
            get { return m_MenuItemDownEnable; }
            set
            {
                if (m_MenuItemDownEnable != value)
                {
                    m_MenuItemDownEnable = value;
                    NotifyPropertyChanged("MenuItemDownEnable");

                }
            }
        }

        public JALNOTIADivisionFrame(EditorUI DivisionViewer, int i64FrameNo, int i64EndFrameNo,bool bMarked)
        {
            // Must come first, because the FrameNo assignment below calls
            // DivisionViewer.GetImageRefByFrameNo.
            m_DivisionViewer = DivisionViewer;

            // Named elements such as Thumbnail, pathThumb and rectCover exist only after this
            // call, so InitBind and the brush assignments must follow it.
            InitializeComponent();

            InitBind();
            pathThumb.Fill = sThumbnailUnActiveBrush;
            m_i64FrameNo = -1;
            m_bCanDrag = true;
            // Because the field was -1, this goes through the setter and loads the thumbnail.
            // OnFrameNumChangeHandler is still null here, so it is not called.
            FrameNo = i64FrameNo;
            EndFrameNo = i64EndFrameNo;
            // Writing the field directly bypasses the Marked setter, so construction touches
            // neither SetMarkedStatus nor SelectedAreaCount and records no undo command.
            m_Marked = bMarked;
            if (m_Marked == true)
            {
                rectCover.Opacity = 0.0f;
            }
            else
            {
                rectCover.Opacity = 0.5f;
            }
            // m_bCanDrag was just set to true, so CanDrag = true is a no-op. Only frame 0 actually
            // runs the setter, which turns dragging off and makes pathThumb visible.
            if (i64FrameNo == 0)
            {
                CanDrag = false;
            }
            else
            {
                CanDrag = true;
            }

        }
        private bool InitBind()
        {
            theBtnVisibleConverter = new JALNOTIAButtonConverter();
            
            theLineStrokeConverter = new JALNOTIALineUpConverter();
            
            theColorConverter = new JALNOTIAColorConverter();

            // A one-way binding from ImgThumbnail to Image.Source, refreshed by
            // NotifyPropertyChanged("ImgThumbnail"). The method always returns true.
            Binding b2 = new Binding("ImgThumbnail");
            b2.Mode = BindingMode.OneWay;
            b2.Source = this;
            Thumbnail.SetBinding(Image.SourceProperty, b2);

            
            return true;
        }
        private void OnFrameRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right click only makes this the owner's active frame; it starts no drag and is
            // never treated as a double-click.
            DivisionViewer.ActiveDivisionFrame = this;
        }
        private void OnFrameLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DivisionViewer.ActiveDivisionFrame = this;
            // Any ClickCount of 2 or more, including a triple click, goes to the double-click
            // handler and returns, so no drag is started.
            if (e.ClickCount >= 2)
            {
                if (FrameDbClickEventHandler != null)
                {
                    FrameDbClickEventHandler(this, e);
                }
                return;
            }
            // Only the start of a drag checks CanDrag. The move and button-up handlers are
            // forwarded regardless, so those handlers must decide for themselves whether a drag is
            // under way.
            if (CanDrag == true)
            {
                if (BeforeDragEventHandler != null)
                {
                    BeforeDragEventHandler(this, e);
                }
            }
        }
        private void OnFrameMouseMove(object sender, MouseEventArgs e)
        {
            if (DragingEventHandler != null)
            {
                DragingEventHandler(this, e);
            }
        }
        private void OnFrameLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (AfterDragEventHandler != null)
            {
                AfterDragEventHandler(this, e);
            }
        }
        /// <summary>
        /// Only Escape is forwarded, and it passes the original sender rather than this, unlike the
        /// mouse handlers.
        /// </summary>
        private void OnKeyDwon(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (OnEscapePressEventHandler != null)
                {
                    OnEscapePressEventHandler(sender, e);
                }
            }
        }
    }



}
