/*
 * A dialog for moving a division point to another frame within a range. A strip of 13 thumbnails
 * shows frame m_NewDivisionFrameNo - 6 + i at index i, so index 6 is always the candidate frame.
 * Thumbnail clicks, the Prev and Next buttons and the arrow keys select another index.
 * OnSelectChanged then shifts the strip so that frame returns to index 6, refreshes the time text
 * and buttons, and calls startAnimation to slide and resize the items. Frames outside
 * m_MoveStartNo to m_MoveEndNo cannot be chosen, and OK passes the old and new frame numbers to
 * UpdateModify on the main window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace EditorDll
{
    public partial class ModifyDlg : Window
    {
        /// <summary>
        /// Bound as the list's items in OnLoaded and rebuilt in place by OnSelectChanged; every
        /// rebuild step removes one photo and inserts one, so the list keeps 13 entries.
        /// </summary>
        private PhotoList m_Photos = new PhotoList();
        private const double FRAM_WIDTH = 104;
        /// <summary>
        /// Works out to 114.5, and is also the per-photo shift used for the slide's start offset in
        /// OnSelectChanged.
        /// </summary>
        private const double m_WidthOfNormalItem = 0.5f * FRAM_WIDTH + 62.5;
        private const double HEIGHT_NORMAL_ITEM = 64.4;
        /// <summary>
        /// Works out to 225. The centre item is animated to this width and to HEIGHT_SELECTED_ITEM.
        /// </summary>
        private const double m_WidthOfSelectedItem = FRAM_WIDTH + 121;
        private const double HEIGHT_SELECTED_ITEM = 126.6;
        private const double m_DistanceToLeft = -342.5; //the place of left top of the normal thumbnail.
        private const int animationMsec = 150;
        /// <summary>
        /// Index accepted by the last move. After the shift, startAnimation uses 12 minus this
        /// value to find the previously centred item.
        /// </summary>
        private int m_SelectedIndex = 6;
        private Storyboard myLeftAnimatedListBoxStoryboard;
        private Storyboard myListItemSizeStoryboard;
        private Storyboard myListItemSizeStoryboard2;
        /// <summary>
        /// Set by OnKeyDownPrev when Enter confirms the dialog. Once it is set, OnClickToPrev and
        /// OnClickToNext no longer change the selection.
        /// </summary>
        private bool EnterIsDown = false;
        /// <summary>
        /// True from the moment a move is accepted until the shrink storyboard completes. While it
        /// is set, clicks and keys are ignored and new selections are cleared.
        /// </summary>
        private bool m_AnimationDoing = false;
        private double m_StartDistanceToLeft;
        private EditorUI m_MainWindow;
        private int m_MoveStartNo;
        private int m_MoveEndNo;
        /// <summary>
        /// The old frame stays as passed in and is the frame UpdateModify moves from. The new frame
        /// tracks the frame shown at the centre of the strip.
        /// </summary>
        private int m_OldDivisionFrameNo;
        private int m_NewDivisionFrameNo;


        /// <summary>
        /// Both frame numbers start at FrameNo, so pressing OK without moving passes equal values
        /// to UpdateModify. The values startNo and endNo are the inclusive bounds for every
        /// selectable frame.
        /// </summary>
        public ModifyDlg(EditorUI mainWin, int FrameNo, int startNo, int endNo)
        {
            InitializeComponent();
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            m_MainWindow = mainWin;
            m_OldDivisionFrameNo = FrameNo;
            m_NewDivisionFrameNo = FrameNo;
            m_MoveStartNo = startNo;
            m_MoveEndNo = endNo;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                StringLoader str = StringLoaderCreator.GetStringLoader;
                Title = str.GetString("EXP_DI-EXP08_RES_1");
                btnToPrev.ToolTip = str.GetString("EXP_DI-EXP08_TOOLTIP_7");
                btnToNext.ToolTip = str.GetString("EXP_DI-EXP08_TOOLTIP_8");
                btnCancel.Content = str.GetString("EXP_DI-EXP08_RES_10");

                // Loads frames FrameNo - 6 through FrameNo + 6 into positions 0 to 12. A photo
                // gets opacity 0 when its frame lies inside the movable range and 1 outside it.
                // For example, with FrameNo 100 and a range of 98 to 103, frames 98 to 103 get 0
                // and the rest get 1.
                for (int i = -6; i < 7; i++)
                {
                    Photo ph = new Photo();
                    ph.MapSource = m_MainWindow.GetImageRefByFrameNo(m_OldDivisionFrameNo + i, false); 
                    if ((m_OldDivisionFrameNo + i > m_MoveEndNo) || (m_OldDivisionFrameNo + i < m_MoveStartNo))
                    {
                        ph.Opacity = 1;
                    }
                    else
                    {
                        ph.Opacity = 0;
                    }
                    m_Photos.Insert(i + 6, ph);
                }
                lstPhotos.ItemsSource = m_Photos;
                this.lstPhotos.SelectedIndex = 6;
                // Layout is forced first so ContainerFromIndex can return the generated item.
                // Without a container, the centre item keeps the normal size.
                this.lstPhotos.UpdateLayout();
                ListBoxItem item = this.lstPhotos.ItemContainerGenerator.ContainerFromIndex(6) as ListBoxItem;
                if (item != null)
                {
                    item.Width = m_WidthOfSelectedItem;
                    item.Height = HEIGHT_SELECTED_ITEM;
                }

                //set the initial of the pars part
                TextBoxFrameTime.Text = m_MainWindow.GetTimeStrOfFrameForModify(m_NewDivisionFrameNo);

                // Prev is disabled when the current frame is at or below the start of the range,
                // and Next when it is at or above the end. OnSelectChanged repeats this after
                // every move.
                if (m_NewDivisionFrameNo <= m_MoveStartNo)
                {
                    this.btnToPrev.IsEnabled = false;
                    this.imagePrev.Opacity = 0.3;
                }
                else
                {
                    this.btnToPrev.IsEnabled = true;
                    this.imagePrev.Opacity = 1;
                }
                if (m_NewDivisionFrameNo >= m_MoveEndNo)
                {
                    this.btnToNext.IsEnabled = false;
                    this.imageNext.Opacity = 0.3;
                }
                else
                {
                    this.btnToNext.IsEnabled = true;
                    this.imageNext.Opacity = 1;                
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Thumbnail click handlers select the index one, two or three places from the centre: 5, 4
        /// and 3 on the left, 7, 8 and 9 on the right. The event is always marked handled, and a
        /// click during an animation does nothing else.
        /// </summary>
        private void MoveToLeftOne(object sender, MouseButtonEventArgs e)
        {
            if (m_AnimationDoing == true)
            {
                e.Handled = true;
                return;
            }
            lstPhotos.SelectedIndex = 5;
            e.Handled = true;
        }

        private void MoveToLeftTwo(object sender, MouseButtonEventArgs e)
        {
            if (m_AnimationDoing == true)
            {
                e.Handled = true;
                return;
            }
            lstPhotos.SelectedIndex = 4;
            e.Handled = true;
        }

        private void MoveToLeftThree(object sender, MouseButtonEventArgs e)
        {
            if(m_AnimationDoing == true)
            {
                e.Handled = true;
                return;
            }
            lstPhotos.SelectedIndex = 3;
            e.Handled = true;

        }

        /// <summary>
        /// Mirror of the left-hand handlers. The range check in OnSelectChanged still decides
        /// whether the move takes effect.
        /// </summary>
        private void MoveToRightOne(object sender, MouseButtonEventArgs e)
        {
            if (m_AnimationDoing == true)
            {
                e.Handled = true;
                return;
            }
            lstPhotos.SelectedIndex = 7;
            e.Handled = true;
        }

        private void MoveToRightTwo(object sender, MouseButtonEventArgs e)
        {
            if (m_AnimationDoing == true)
            {
                e.Handled = true;
                return;
            }
            lstPhotos.SelectedIndex = 8;
            e.Handled = true;
        }

        private void MoveToRightThree(object sender, MouseButtonEventArgs e)
        {
            if (m_AnimationDoing == true)
            {
                e.Handled = true;
                return;
            }
            lstPhotos.SelectedIndex = 9;
            e.Handled = true;
        }

        /// <summary>
        /// Prev and Next move one frame. Apart from the animation guard, they also do nothing once
        /// EnterIsDown is set.
        /// </summary>
        private void OnClickToPrev(object sender, RoutedEventArgs e)
        {
            if(m_AnimationDoing == true)
            {
                return;
            }
            if(EnterIsDown == false)
            {
                lstPhotos.SelectedIndex = 5;
            }
        }

        private void OnClickToNext(object sender, RoutedEventArgs e)
        {
            if(m_AnimationDoing == true)
            {
                return;
            }
            if(EnterIsDown == false)
            {
                lstPhotos.SelectedIndex = 7;
            }
        }

        /// <summary>
        /// Runs three storyboards of animationMsec each. The list slides on Canvas.Left from
        /// m_StartDistanceToLeft to m_DistanceToLeft. Meanwhile the item now at index 6 grows to
        /// the selected size, and the item at 12 - m_SelectedIndex shrinks to the normal size.
        /// </summary>
        private void startAnimation(bool isLtoR)
        {
            try
            {
                //inital the left animationo
                DoubleAnimation myLeftAnimation = new DoubleAnimation();
                myLeftAnimation.From = m_StartDistanceToLeft;
                myLeftAnimation.To = m_DistanceToLeft;
                myLeftAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(animationMsec));
                Storyboard.SetTargetName(myLeftAnimation, lstPhotos.Name);
                Storyboard.SetTargetProperty(myLeftAnimation, new PropertyPath(Canvas.LeftProperty));

                // Each storyboard is created on first use and reused afterwards, with its previous
                // child animations cleared before the new ones are added.
                if (null == myLeftAnimatedListBoxStoryboard)
                {
                    myLeftAnimatedListBoxStoryboard = new Storyboard();
                    Timeline.SetDesiredFrameRate(myLeftAnimatedListBoxStoryboard, 60);
                }
                else
                {
                    myLeftAnimatedListBoxStoryboard.Children.Clear();
                }
                myLeftAnimatedListBoxStoryboard.Children.Add(myLeftAnimation);

                //initial selected item size animation
                DoubleAnimation myListItemHeightAnimation = new DoubleAnimation();
                myListItemHeightAnimation.To = HEIGHT_SELECTED_ITEM;
                myListItemHeightAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(animationMsec));
                Storyboard.SetTargetProperty(myListItemHeightAnimation, new PropertyPath(ListBoxItem.HeightProperty));

                DoubleAnimation myListItemWidthAnimation = new DoubleAnimation();
                myListItemWidthAnimation.To = m_WidthOfSelectedItem;
                myListItemWidthAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(animationMsec));
                Storyboard.SetTargetProperty(myListItemWidthAnimation, new PropertyPath(ListBoxItem.WidthProperty));

                ListBoxItem SelectItem = this.lstPhotos.ItemContainerGenerator.ContainerFromIndex(6) as ListBoxItem;


                if (null == myListItemSizeStoryboard)
                {
                    myListItemSizeStoryboard = new Storyboard();
                    Timeline.SetDesiredFrameRate(myListItemSizeStoryboard, 60);
                }
                else
                {
                    myListItemSizeStoryboard.Children.Clear();
                }
                myListItemSizeStoryboard.Children.Add(myListItemWidthAnimation);
                myListItemSizeStoryboard.Children.Add(myListItemHeightAnimation);

                //initial the normal size item size animation
                DoubleAnimation myNormalListItemHeightAnimation = new DoubleAnimation();
                myNormalListItemHeightAnimation.To = HEIGHT_NORMAL_ITEM;
                myNormalListItemHeightAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(animationMsec));
                Storyboard.SetTargetProperty(myNormalListItemHeightAnimation, new PropertyPath(ListBoxItem.HeightProperty));

                DoubleAnimation myNormalListItemWidthAnimation = new DoubleAnimation();
                myNormalListItemWidthAnimation.To = m_WidthOfNormalItem;
                myNormalListItemWidthAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(animationMsec));
                Storyboard.SetTargetProperty(myNormalListItemWidthAnimation, new PropertyPath(ListBoxItem.WidthProperty));
                // With m_SelectedIndex 4, two photos were inserted at the front, so the formerly
                // centred photo moved from index 6 to 8, which is 12 - 4.
                ListBoxItem NormalItem = this.lstPhotos.ItemContainerGenerator.ContainerFromIndex(12 - m_SelectedIndex) as ListBoxItem;

                if (null == myListItemSizeStoryboard2)
                {
                    myListItemSizeStoryboard2 = new Storyboard();
                    Timeline.SetDesiredFrameRate(myListItemSizeStoryboard2, 60);
                }
                else
                {
                    myListItemSizeStoryboard2.Children.Clear();
                }
                myListItemSizeStoryboard2.Children.Add(myNormalListItemHeightAnimation);
                myListItemSizeStoryboard2.Children.Add(myNormalListItemWidthAnimation);
                // Completion of this storyboard clears m_AnimationDoing through
                // AnimateCompletedHandler.
                myListItemSizeStoryboard2.Completed += new System.EventHandler(AnimateCompletedHandler);


                //begin animation
                myLeftAnimatedListBoxStoryboard.Begin(lstPhotos);
                myListItemSizeStoryboard.Begin(SelectItem);
                myListItemSizeStoryboard2.Begin(NormalItem);

                m_AnimationDoing = true;
            }
            catch
            {
            }
        }

        private void AnimateCompletedHandler(object sender, EventArgs e)
        {
            m_AnimationDoing = false;
        }

        /// <summary>
        /// Left and Right act like Prev and Next and move focus to those buttons, Enter confirms as
        /// OK does, and Escape closes the dialog. Other keys are left unhandled so routing
        /// continues. While an animation runs, every key is marked handled and ignored, Escape
        /// included.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {

            if(m_AnimationDoing == false)
            {
                if (e.Key == Key.Left)
                {
                    lstPhotos.SelectedIndex = 5;
                    btnToPrev.Focus();
                }
                else if (e.Key == Key.Right)
                {
                    lstPhotos.SelectedIndex = 7;
                    btnToNext.Focus();
                }
                else if (e.Key == Key.Enter)
                {
                    OnClickOk(null, null);
                }
                else if (e.Key == Key.Escape)
                {
                    this.Close();
                }
                else
                {
                    e.Handled = false;
                    return;
                }
            }
            e.Handled = true;
        }

        private void OnKeyDownPrev(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    EnterIsDown = true;
                    OnClickOk(null, null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// If UpdateModify throws, the exception is swallowed and Close is skipped, so the dialog
        /// stays open.
        /// </summary>
        private void OnClickOk(object sender, RoutedEventArgs e)
        {
            try
            {
                m_MainWindow.UpdateModify(m_OldDivisionFrameNo, m_NewDivisionFrameNo);
                Close();
            }
            catch
            {
            }
        }

        private void OnClickCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnSelectChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the selection in the animation guard below raises this handler again
                // with no selected item, and that call must end here.
                if (lstPhotos.SelectedItem == null)
                {
                    return;
                }

                int newSelectedIndex = lstPhotos.SelectedIndex;

                // Index 6 is the centre, reached by the initial selection or by snapping back a
                // rejected move, and needs no work.
                if (newSelectedIndex == 6)
                {
                    return;
                }

                if (m_AnimationDoing == true)
                {
                    lstPhotos.SelectedItem = null;
                    return;
                }

                // The candidate frame is m_NewDivisionFrameNo - 6 + newSelectedIndex. For example,
                // with a current frame of 100 and a range end of 101, index 9 gives 103, so the
                // selection snaps back to 6.
                if ((m_NewDivisionFrameNo - 6 + newSelectedIndex < m_MoveStartNo) || (m_NewDivisionFrameNo - 6 + newSelectedIndex > m_MoveEndNo))
                {
                    lstPhotos.SelectedIndex = 6;
                    return;
                }

                if (null == m_Photos)
                {
                    return;
                }

                // Set before the list is rebuilt, so any selection change raised while photos are
                // removed and inserted is rejected by the check above.
                m_AnimationDoing = true;
                bool isLtoR = false;
                // Moving left by n = 6 - index drops n photos from the right end and inserts the
                // frames New - 7, New - 8, and so on at the front. For example, frame 100 with
                // index 4 inserts 93 and then 92, leaving frames 92 to 104 with 98 at the centre.
                if (newSelectedIndex < 6)
                {
                    isLtoR = true;
                    int iCount = 6 - newSelectedIndex;
                    for (int i = 0; i < iCount; i++)
                    {
                        this.m_Photos.RemoveAt(12);
                        Photo ph = new Photo();
                        ph.MapSource = m_MainWindow.GetImageRefByFrameNo(m_NewDivisionFrameNo - 7 - i, false); 
                        if ((m_NewDivisionFrameNo - 7 - i > m_MoveEndNo) || (m_NewDivisionFrameNo - 7 - i < m_MoveStartNo))
                        {
                            ph.Opacity = 1;
                        }
                        else
                        {
                            ph.Opacity = 0;
                        }
                        this.m_Photos.Insert(0, ph);
                    }
                }
                else if (newSelectedIndex > 6)
                {
                    isLtoR = false;
                    // Moving right mirrors this. Index 8 drops frames 94 and 95 from the front and
                    // appends 107 and 108, leaving 96 to 108 with 102 at the centre.
                    int iCount = newSelectedIndex - 6;
                    for (int i = 0; i < iCount; i++)
                    {
                        this.m_Photos.RemoveAt(0);
                        Photo ph = new Photo();
                        ph.MapSource = m_MainWindow.GetImageRefByFrameNo(m_NewDivisionFrameNo + 7 + i, false); 
                        if ((m_NewDivisionFrameNo + 7 + i > m_MoveEndNo) || (m_NewDivisionFrameNo + 7 + i < m_MoveStartNo))
                        {
                            ph.Opacity = 1;
                        }
                        else
                        {
                            ph.Opacity = 0;
                        }
                        this.m_Photos.Insert(12, ph);
                    }

                }

                m_SelectedIndex = newSelectedIndex;
                // The chosen photo now sits at index 6, so the centre frame moves by the same
                // offset: index 4 takes 100 to 98.
                m_NewDivisionFrameNo = m_NewDivisionFrameNo - 6 + newSelectedIndex;
                TextBoxFrameTime.Text = m_MainWindow.GetTimeStrOfFrameForModify(m_NewDivisionFrameNo);
                // The strip starts displaced by one normal item width per shifted photo and then
                // slides back. Index 4 gives -342.5 - 2 × 114.5 = -571.5, and index 8 gives
                // -113.5.
                m_StartDistanceToLeft = m_DistanceToLeft - (6 - newSelectedIndex) * m_WidthOfNormalItem;

                if (m_NewDivisionFrameNo <= m_MoveStartNo)
                {
                    this.btnToPrev.IsEnabled = false;
                    this.imagePrev.Opacity = 0.3;
                }
                else
                {
                    this.btnToPrev.IsEnabled = true;
                    this.imagePrev.Opacity = 1;
                }
                if (m_NewDivisionFrameNo >= m_MoveEndNo)
                {
                    this.btnToNext.IsEnabled = false;
                    this.imageNext.Opacity = 0.3;
                }
                else
                {
                    this.btnToNext.IsEnabled = true;
                    this.imageNext.Opacity = 1;
                }
                startAnimation(isLtoR);
            }
            catch
            {
            }
        }

    }

    // picture class
    public class Photo
    {
        /// <summary>
        /// Photo raises no change notification, so OnLoaded and OnSelectChanged set both values
        /// before each photo is added to m_Photos.
        /// </summary>
        private BitmapSource m_mapsource;
        private double m_Opacity;

        public Photo()
        {
        }

        public BitmapSource MapSource
        {
            get { return m_mapsource; }
            set { m_mapsource = value; }
        }

        public double Opacity
        {
            get { return m_Opacity; }
            set { m_Opacity = value; }
        }
    }

    // the collection of picture
    public class PhotoList : ObservableCollection<Photo>
    {
    }
}
