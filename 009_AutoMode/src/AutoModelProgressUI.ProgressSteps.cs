/*
 * Updates the progress checklist of the AutoModelProgressUI window to match the current auto-mode
 * step. UpdateAutoModeProgressStep reads the shared fields progressStep, outputType and inputType,
 * along with discImportInfo.isCanOnTheFly, AuthoringServerManager.IsOnTheFly() and
 * iLinkImporterWrapper. From them it sets, for seven rows, which start or end marker image shows
 * and the colour and visibility of the row's text, and it sets the caption of btnAbort. When the
 * on-the-fly path hides one or two of the middle rows, the margins of Grid5, Grid6 and Grid7 move
 * up so the remaining rows close the gap; each call first restores their stored normal margins.
 * The method only writes WPF control properties, so like any access to those elements it has to
 * run on the window's own thread, normally right after progressStep has been changed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ImporterWrapper;
using ExporterWrapper;
using System.IO;
using OnimushaUICommon;
using System.Windows.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AutoMode
{
    /// <summary>
    /// AutoModelProgressUI.xaml の相互作用ロジック
    /// </summary>
    public partial class AutoModelProgressUI : Window, ILinkCallbackRef, IAnalogCallbackRef, IManagerCallback, IPageExchangeCallback, DiscEventObserverRef, IDeviceObserverRef, IDCFCallback
    {
        /// <summary>
        /// Draws one progress step as a checklist of seven rows. Row N is the pair
        /// imageStartN/imageEndN plus one text block, in order txtDiskReady, txtInputReady,
        /// txtImageInput, txtFileConvert, txtDiskDone, txtFinish and txtStop. Every case follows
        /// one convention. Rows before the current one are "done": imageEndN shows and the text is
        /// gray. The current row shows imageStartN with black text. Rows still to come are
        /// "waiting": they show neither image and keep black text. Each case sets the images and
        /// text visibility of all seven rows, so the result depends only on the fields read, not on
        /// which step was shown before.
        /// </summary>
        private void UpdateAutoModeProgressStep()
        {
            // The empty catch below swallows any exception, for example one thrown by IsOnTheFly
            // or GetVideoDeviceCapabilities. Assignments made before the throw stay in effect, the
            // rest of the step is not drawn, and nothing is reported to the caller. A maintainer
            // adding code inside this block should expect failures here to go unnoticed.
            try
            {
                // Runs for every step before the switch, and no case below shows btnNext again.
                // Code that needs the Next button visible for some step has to set it after this
                // method returns, or the next call will hide it again.
                this.btnNext.Visibility = Visibility.Collapsed;
                // With btnNext collapsed, keyboard focus goes to btnAbort, the one button this
                // method keeps in use. Each case sets its caption to the abort, finish or close
                // text.
                this.btnAbort.Focus();
                // Restores the three movable grids to their stored normal margins before any case
                // reads them. The shift branches copy Grid5.Margin and Grid6.Margin into other
                // grids, so those must hold normal values at that point. Without this reset, a
                // second call in the two-rows-hidden layout would find Grid5 already holding
                // Grid3's margin and would copy Grid3's margin into Grid7 instead of Grid5's.
                // Grid3 and Grid4 are only read here, never written, so they need no reset.
                this.Grid7.Margin = m_normalGrid7Magin;
                this.Grid6.Margin = m_normalGrid6Magin;
                this.Grid5.Margin = m_normalGrid5Magin;
                // Only the cases below are handled. For any other progressStep value the switch
                // does nothing, so only the lines above apply: btnNext hidden, focus moved and
                // margins reset. The rows and btnAbort's caption stay as the previous call left
                // them.
                switch (this.progressStep)
                {
                    // First step: txtDiskReady is the current row. Every other shown row is
                    // waiting, and the txtStop row is hidden.
                    case AutoModeProStep.STEP1:
                        {
                            this.imageStart1.Visibility = Visibility.Visible;
                            this.imageEnd1.Visibility = Visibility.Collapsed;
                            this.txtDiskReady.Foreground = Brushes.Black;
                            this.txtDiskReady.Visibility = Visibility.Visible;

                            this.imageStart2.Visibility = Visibility.Collapsed;
                            this.imageEnd2.Visibility = Visibility.Collapsed;
                            this.txtInputReady.Foreground = Brushes.Black;
                            this.txtInputReady.Visibility = Visibility.Visible;
                            // Chooses how the txtImageInput and txtFileConvert rows appear. Both
                            // tests must pass: outputType must be BDJ_ON_THE_FLY and
                            // AuthoringServerManager.IsOnTheFly() must return true, and && calls
                            // IsOnTheFly only when the first test holds. The same three-way choice
                            // (two rows hidden, one row hidden, or normal) is repeated in the
                            // STEP1, STEP2, STEP3, STEP4, STEP5 and STEP7 cases. Any change to
                            // these conditions has to be made in all six.
                            if ((this.outputType == discExportType.BDJ_ON_THE_FLY) && AuthoringServerManager.IsOnTheFly())
                            {
                                // HDD and HDVFile input share one branch. Inside it,
                                // discImportInfo.isCanOnTheFly decides between hiding both middle
                                // rows and the normal seven-row layout.
                                if((this.inputType == ImportType.HDD ) || (this.inputType == ImportType.HDVFile))
                                {
                                    if( discImportInfo.isCanOnTheFly )
                                    {
                                        // Both middle rows are collapsed together with their
                                        // images, so the list shows five rows. Their text stays
                                        // black, the waiting colour, since no earlier step has
                                        // reached them.
                                        this.imageStart3.Visibility = Visibility.Collapsed;
                                        this.imageEnd3.Visibility = Visibility.Collapsed;
                                        this.txtImageInput.Foreground = Brushes.Black;
                                        this.txtImageInput.Visibility = Visibility.Collapsed;

                                        this.imageStart4.Visibility = Visibility.Collapsed;
                                        this.imageEnd4.Visibility = Visibility.Collapsed;
                                        this.txtFileConvert.Foreground = Brushes.Black;
                                        this.txtFileConvert.Visibility = Visibility.Collapsed;

                                        // Moves the lower three grids up two slots to fill the
                                        // space left by the hidden rows. The order is required:
                                        // Grid7 takes Grid5's normal margin and Grid6 takes
                                        // Grid4's before Grid5 is overwritten with Grid3's. If
                                        // Grid5 were assigned first, Grid7 would then read Grid3's
                                        // margin and sit on top of Grid5.
                                        this.Grid7.Margin = this.Grid5.Margin;
                                        this.Grid6.Margin = this.Grid4.Margin;
                                        this.Grid5.Margin = this.Grid3.Margin;
                                    }else
                                    {
                                        // isCanOnTheFly is false, so both middle rows stay visible
                                        // as waiting. The margins are set to the normal values,
                                        // the same ones the reset at the top of the method already
                                        // applied.
                                        this.imageStart3.Visibility = Visibility.Collapsed;
                                        this.imageEnd3.Visibility = Visibility.Collapsed;
                                        this.txtImageInput.Foreground = Brushes.Black;
                                        this.txtImageInput.Visibility = Visibility.Visible;

                                        this.imageStart4.Visibility = Visibility.Collapsed;
                                        this.imageEnd4.Visibility = Visibility.Collapsed;
                                        this.txtFileConvert.Foreground = Brushes.Black;
                                        this.txtFileConvert.Visibility = Visibility.Visible;

                                        this.Grid7.Margin = this.m_normalGrid7Magin;
                                        this.Grid6.Margin = this.m_normalGrid6Magin;
                                        this.Grid5.Margin = this.m_normalGrid5Magin;
                                    }
                                }else if((this.inputType == ImportType.iLink) && (this.iLinkImporterWrapper!= null) && (this.iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50))
                                {
                                    // Reached for iLink input only when iLinkImporterWrapper is
                                    // not null and GetVideoDeviceCapabilities() returns exactly
                                    // 50. The null test comes first, so the call is never made on
                                    // a null wrapper. In this branch txtImageInput stays in the
                                    // list and only txtFileConvert is collapsed.
                                    this.imageStart3.Visibility = Visibility.Collapsed;
                                    this.imageEnd3.Visibility = Visibility.Collapsed;
                                    this.txtImageInput.Foreground = Brushes.Black;
                                    this.txtImageInput.Visibility = Visibility.Visible;

                                    this.imageStart4.Visibility = Visibility.Collapsed;
                                    this.imageEnd4.Visibility = Visibility.Collapsed;
                                    this.txtFileConvert.Foreground = Brushes.Black;
                                    this.txtFileConvert.Visibility = Visibility.Collapsed;

                                    // One row is hidden, so each grid moves up one slot. Order
                                    // matters again: Grid7 copies Grid6's normal margin, then
                                    // Grid6 copies Grid5's, then Grid5 copies Grid4's. If the
                                    // order were reversed, Grid5 would take Grid4's margin first,
                                    // Grid6 would copy that value, and Grid7 would copy it again,
                                    // leaving all three grids at Grid4's position.
                                    this.Grid7.Margin = this.Grid6.Margin;
                                    this.Grid6.Margin = this.Grid5.Margin;
                                    this.Grid5.Margin = this.Grid4.Margin;


                                }else
                                {
                                    // Any other input in on-the-fly mode gets the normal seven-row
                                    // layout. That includes iLink input whose wrapper is null or
                                    // whose capability value is not 50.
                                    this.imageStart3.Visibility = Visibility.Collapsed;
                                    this.imageEnd3.Visibility = Visibility.Collapsed;
                                    this.txtImageInput.Foreground = Brushes.Black;
                                    this.txtImageInput.Visibility = Visibility.Visible;

                                    this.imageStart4.Visibility = Visibility.Collapsed;
                                    this.imageEnd4.Visibility = Visibility.Collapsed;
                                    this.txtFileConvert.Foreground = Brushes.Black;
                                    this.txtFileConvert.Visibility = Visibility.Visible;

                                    this.Grid7.Margin = this.m_normalGrid7Magin;
                                    this.Grid6.Margin = this.m_normalGrid6Magin;
                                    this.Grid5.Margin = this.m_normalGrid5Magin;
                                }
                            }else
                            {
                                // Without on-the-fly output, both middle rows are shown whatever
                                // inputType is, and the grids keep their normal margins.
                                this.imageStart3.Visibility = Visibility.Collapsed;
                                this.imageEnd3.Visibility = Visibility.Collapsed;
                                this.txtImageInput.Foreground = Brushes.Black;
                                this.txtImageInput.Visibility = Visibility.Visible;

                                this.imageStart4.Visibility = Visibility.Collapsed;
                                this.imageEnd4.Visibility = Visibility.Collapsed;
                                this.txtFileConvert.Foreground = Brushes.Black;
                                this.txtFileConvert.Visibility = Visibility.Visible;

                                this.Grid7.Margin = this.m_normalGrid7Magin;
                                this.Grid6.Margin = this.m_normalGrid6Magin;
                                this.Grid5.Margin = this.m_normalGrid5Magin;
                            }

                            // The rows below the middle pair do not depend on the on-the-fly
                            // choice. In this step txtDiskDone and txtFinish are both waiting.
                            this.imageStart5.Visibility = Visibility.Collapsed;
                            this.imageEnd5.Visibility = Visibility.Collapsed;
                            this.txtDiskDone.Foreground = Brushes.Black;
                            this.txtDiskDone.Visibility = Visibility.Visible;

                            this.imageStart6.Visibility = Visibility.Collapsed;
                            this.imageEnd6.Visibility = Visibility.Collapsed;
                            this.txtFinish.Foreground = Brushes.Black;
                            this.txtFinish.Visibility = Visibility.Visible;
                            // The caption comes from StringLoaderManager. Every case except STEP7
                            // and STEP8 uses the abort text here, so the same button ends the run
                            // while work is in progress.
                            this.btnAbort.Content = StringLoaderManager.BUTTON_TEXT_ABORT;
                            
                            // The txtStop row and both its images are hidden in every case except
                            // STEP8, where it is the only row shown.
                            this.imageStart7.Visibility = Visibility.Collapsed;
                            this.imageEnd7.Visibility = Visibility.Collapsed;
                            this.txtStop.Visibility = Visibility.Collapsed;

                            break;
                        }
                    // Second step: txtDiskReady is done, with its end image and gray text, and
                    // txtInputReady becomes the current row with its start image.
                    case AutoModeProStep.STEP2:
                        {
                            this.imageStart1.Visibility = Visibility.Collapsed;
                            this.imageEnd1.Visibility = Visibility.Visible;
                            this.txtDiskReady.Foreground = Brushes.Gray;
                            this.txtDiskReady.Visibility = Visibility.Visible;

                            this.imageStart2.Visibility = Visibility.Visible;
                            this.imageEnd2.Visibility = Visibility.Collapsed;
                            this.txtInputReady.Foreground = Brushes.Black;
                            this.txtInputReady.Visibility = Visibility.Visible;
                            // Same on-the-fly test as in STEP1. The middle rows are still waiting
                            // here, so the branches differ only in which rows are visible and in
                            // the grid margins.
                            if ((this.outputType == discExportType.BDJ_ON_THE_FLY) && AuthoringServerManager.IsOnTheFly())
                            {
                                if ((this.inputType == ImportType.HDD) || (this.inputType == ImportType.HDVFile))
                                {
                                    if (discImportInfo.isCanOnTheFly)
                                    {
                                        // Both middle rows hidden with black text, matching the
                                        // STEP1 layout for this input.
                                        this.imageStart3.Visibility = Visibility.Collapsed;
                                        this.imageEnd3.Visibility = Visibility.Collapsed;
                                        this.txtImageInput.Foreground = Brushes.Black;
                                        this.txtImageInput.Visibility = Visibility.Collapsed;

                                        this.imageStart4.Visibility = Visibility.Collapsed;
                                        this.imageEnd4.Visibility = Visibility.Collapsed;
                                        this.txtFileConvert.Foreground = Brushes.Black;
                                        this.txtFileConvert.Visibility = Visibility.Collapsed;

                                        // Same two-slot shift as in STEP1. Grid5 and Grid4 are
                                        // read before Grid5 is overwritten, so Grid7 gets Grid5's
                                        // normal margin.
                                        this.Grid7.Margin = this.Grid5.Margin;
                                        this.Grid6.Margin = this.Grid4.Margin;
                                        this.Grid5.Margin = this.Grid3.Margin;
                                    }
                                    else
                                    {
                                        // isCanOnTheFly is false: both middle rows are shown as
                                        // waiting and the margins stay normal.
                                        this.imageStart3.Visibility = Visibility.Collapsed;
                                        this.imageEnd3.Visibility = Visibility.Collapsed;
                                        this.txtImageInput.Foreground = Brushes.Black;
                                        this.txtImageInput.Visibility = Visibility.Visible;

                                        this.imageStart4.Visibility = Visibility.Collapsed;
                                        this.imageEnd4.Visibility = Visibility.Collapsed;
                                        this.txtFileConvert.Foreground = Brushes.Black;
                                        this.txtFileConvert.Visibility = Visibility.Visible;

                                        this.Grid7.Margin = this.m_normalGrid7Magin;
                                        this.Grid6.Margin = this.m_normalGrid6Magin;
                                        this.Grid5.Margin = this.m_normalGrid5Magin;
                                    }
                                }
                                else if ((this.inputType == ImportType.iLink) && (this.iLinkImporterWrapper!= null) && (this.iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50))
                                {
                                    // The iLink wrapper reports 50: txtImageInput stays visible as
                                    // waiting and txtFileConvert collapses.
                                    this.imageStart3.Visibility = Visibility.Collapsed;
                                    this.imageEnd3.Visibility = Visibility.Collapsed;
                                    this.txtImageInput.Foreground = Brushes.Black;
                                    this.txtImageInput.Visibility = Visibility.Visible;

                                    this.imageStart4.Visibility = Visibility.Collapsed;
                                    this.imageEnd4.Visibility = Visibility.Collapsed;
                                    this.txtFileConvert.Foreground = Brushes.Black;
                                    this.txtFileConvert.Visibility = Visibility.Collapsed;

                                    // One-slot shift in the same order as in STEP1. Grid7 reads
                                    // Grid6 before Grid6 changes, and Grid6 reads Grid5 before
                                    // Grid5 changes.
                                    this.Grid7.Margin = this.Grid6.Margin;
                                    this.Grid6.Margin = this.Grid5.Margin;
                                    this.Grid5.Margin = this.Grid4.Margin;

                                }
                                else
                                {
                                    // Fallback inside on-the-fly mode: all seven rows with normal
                                    // margins.
                                    this.imageStart3.Visibility = Visibility.Collapsed;
                                    this.imageEnd3.Visibility = Visibility.Collapsed;
                                    this.txtImageInput.Foreground = Brushes.Black;
                                    this.txtImageInput.Visibility = Visibility.Visible;

                                    this.imageStart4.Visibility = Visibility.Collapsed;
                                    this.imageEnd4.Visibility = Visibility.Collapsed;
                                    this.txtFileConvert.Foreground = Brushes.Black;
                                    this.txtFileConvert.Visibility = Visibility.Visible;

                                    this.Grid7.Margin = this.m_normalGrid7Magin;
                                    this.Grid6.Margin = this.m_normalGrid6Magin;
                                    this.Grid5.Margin = this.m_normalGrid5Magin;
                                }
                            }
                            else
                            {
                                // Output is not on the fly: normal layout with both middle rows
                                // waiting.
                                this.imageStart3.Visibility = Visibility.Collapsed;
                                this.imageEnd3.Visibility = Visibility.Collapsed;
                                this.txtImageInput.Foreground = Brushes.Black;
                                this.txtImageInput.Visibility = Visibility.Visible;

                                this.imageStart4.Visibility = Visibility.Collapsed;
                                this.imageEnd4.Visibility = Visibility.Collapsed;
                                this.txtFileConvert.Foreground = Brushes.Black;
                                this.txtFileConvert.Visibility = Visibility.Visible;

                                this.Grid7.Margin = this.m_normalGrid7Magin;
                                this.Grid6.Margin = this.m_normalGrid6Magin;
                                this.Grid5.Margin = this.m_normalGrid5Magin;
                            }

                            // txtDiskDone and txtFinish are still waiting in this step.
                            this.imageStart5.Visibility = Visibility.Collapsed;
                            this.imageEnd5.Visibility = Visibility.Collapsed;
                            this.txtDiskDone.Foreground = Brushes.Black;
                            this.txtDiskDone.Visibility = Visibility.Visible;

                            this.imageStart6.Visibility = Visibility.Collapsed;
                            this.imageEnd6.Visibility = Visibility.Collapsed;
                            this.txtFinish.Foreground = Brushes.Black;
                            this.txtFinish.Visibility = Visibility.Visible;
                            this.btnAbort.Content = StringLoaderManager.BUTTON_TEXT_ABORT; ;

                            // The txtStop row stays hidden as in every step before STEP8.
                            this.imageStart7.Visibility = Visibility.Collapsed;
                            this.imageEnd7.Visibility = Visibility.Collapsed;
                            this.txtStop.Visibility = Visibility.Collapsed;
                            break;
                        }
                    // Third step: rows 1 and 2 are done and txtImageInput becomes current. In the
                    // two-rows-hidden branch the current row is itself collapsed, so during this
                    // step no visible row shows a start image.
                    case AutoModeProStep.STEP3:
                        {
                            this.imageStart1.Visibility = Visibility.Collapsed;
                            this.imageEnd1.Visibility = Visibility.Visible;
                            this.txtDiskReady.Foreground = Brushes.Gray;
                            this.txtDiskReady.Visibility = Visibility.Visible;

                            this.imageStart2.Visibility = Visibility.Collapsed;
                            this.imageEnd2.Visibility = Visibility.Visible;
                            this.txtInputReady.Foreground = Brushes.Gray;
                            this.txtInputReady.Visibility = Visibility.Visible;
                            if ((this.outputType == discExportType.BDJ_ON_THE_FLY) && AuthoringServerManager.IsOnTheFly())
                            {
                                if ((this.inputType == ImportType.HDD) || (this.inputType == ImportType.HDVFile))
                                {
                                    if (discImportInfo.isCanOnTheFly)
                                    {
                                        // Both middle rows are hidden. Their text stays black
                                        // because neither has been reached as done yet.
                                        this.imageStart3.Visibility = Visibility.Collapsed;
                                        this.imageEnd3.Visibility = Visibility.Collapsed;
                                        this.txtImageInput.Foreground = Brushes.Black;
                                        this.txtImageInput.Visibility = Visibility.Collapsed;

                                        this.imageStart4.Visibility = Visibility.Collapsed;
                                        this.imageEnd4.Visibility = Visibility.Collapsed;
                                        this.txtFileConvert.Foreground = Brushes.Black;
                                        this.txtFileConvert.Visibility = Visibility.Collapsed;

                                        // Two-slot shift, same order and reason as in the earlier
                                        // steps.
                                        this.Grid7.Margin = this.Grid5.Margin;
                                        this.Grid6.Margin = this.Grid4.Margin;
                                        this.Grid5.Margin = this.Grid3.Margin;
                                    }
                                    else
                                    {
                                        // txtImageInput is current, with its start image and black
                                        // text. txtFileConvert below it is waiting.
                                        this.imageStart3.Visibility = Visibility.Visible;
                                        this.imageEnd3.Visibility = Visibility.Collapsed;
                                        this.txtImageInput.Foreground = Brushes.Black;
                                        this.txtImageInput.Visibility = Visibility.Visible;

                                        this.imageStart4.Visibility = Visibility.Collapsed;
                                        this.imageEnd4.Visibility = Visibility.Collapsed;
                                        this.txtFileConvert.Foreground = Brushes.Black;
                                        this.txtFileConvert.Visibility = Visibility.Visible;

                                        this.Grid7.Margin = this.m_normalGrid7Magin;
                                        this.Grid6.Margin = this.m_normalGrid6Magin;
                                        this.Grid5.Margin = this.m_normalGrid5Magin;
                                    }
                                }
                                else if ((this.inputType == ImportType.iLink) && (this.iLinkImporterWrapper != null) && (this.iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50))
                                {
                                    // iLink with capability 50: txtImageInput is current and
                                    // txtFileConvert is collapsed.
                                    this.imageStart3.Visibility = Visibility.Visible;
                                    this.imageEnd3.Visibility = Visibility.Collapsed;
                                    this.txtImageInput.Foreground = Brushes.Black;
                                    this.txtImageInput.Visibility = Visibility.Visible;

                                    this.imageStart4.Visibility = Visibility.Collapsed;
                                    this.imageEnd4.Visibility = Visibility.Collapsed;
                                    this.txtFileConvert.Foreground = Brushes.Black;
                                    this.txtFileConvert.Visibility = Visibility.Collapsed;

                                    // One-slot shift, reading each grid's normal margin before it
                                    // is overwritten.
                                    this.Grid7.Margin = this.Grid6.Margin;
                                    this.Grid6.Margin = this.Grid5.Margin;
                                    this.Grid5.Margin = this.Grid4.Margin;
                                }
                                else
                                {
                                    // Fallback in on-the-fly mode: txtImageInput current, all rows
                                    // shown, normal margins.
                                    this.imageStart3.Visibility = Visibility.Visible;
                                    this.imageEnd3.Visibility = Visibility.Collapsed;
                                    this.txtImageInput.Foreground = Brushes.Black;
                                    this.txtImageInput.Visibility = Visibility.Visible;

                                    this.imageStart4.Visibility = Visibility.Collapsed;
                                    this.imageEnd4.Visibility = Visibility.Collapsed;
                                    this.txtFileConvert.Foreground = Brushes.Black;
                                    this.txtFileConvert.Visibility = Visibility.Visible;

                                    this.Grid7.Margin = this.m_normalGrid7Magin;
                                    this.Grid6.Margin = this.m_normalGrid6Magin;
                                    this.Grid5.Margin = this.m_normalGrid5Magin;
                                }
                            }
                            else
                            {
                                // Output is not on the fly: txtImageInput current and
                                // txtFileConvert waiting, with normal margins.
                                this.imageStart3.Visibility = Visibility.Visible;
                                this.imageEnd3.Visibility = Visibility.Collapsed;
                                this.txtImageInput.Foreground = Brushes.Black;
                                this.txtImageInput.Visibility = Visibility.Visible;

                                this.imageStart4.Visibility = Visibility.Collapsed;
                                this.imageEnd4.Visibility = Visibility.Collapsed;
                                this.txtFileConvert.Foreground = Brushes.Black;
                                this.txtFileConvert.Visibility = Visibility.Visible;

                                this.Grid7.Margin = this.m_normalGrid7Magin;
                                this.Grid6.Margin = this.m_normalGrid6Magin;
                                this.Grid5.Margin = this.m_normalGrid5Magin;
                            }

                            // Lower rows waiting, txtStop hidden, abort caption kept.
                            this.imageStart5.Visibility = Visibility.Collapsed;
                            this.imageEnd5.Visibility = Visibility.Collapsed;
                            this.txtDiskDone.Foreground = Brushes.Black;
                            this.txtDiskDone.Visibility = Visibility.Visible;

                            this.imageStart6.Visibility = Visibility.Collapsed;
                            this.imageEnd6.Visibility = Visibility.Collapsed;
                            this.txtFinish.Foreground = Brushes.Black;
                            this.txtFinish.Visibility = Visibility.Visible;
                            this.btnAbort.Content = StringLoaderManager.BUTTON_TEXT_ABORT;

                            this.imageStart7.Visibility = Visibility.Collapsed;
                            this.imageEnd7.Visibility = Visibility.Collapsed;
                            this.txtStop.Visibility = Visibility.Collapsed;
                            break;
                        }
                    // Fourth step: rows 1 to 3 are done and txtFileConvert becomes current. In any
                    // branch that collapses txtFileConvert, no visible row carries a start image
                    // during this step; txtDiskDone below stays waiting.
                    case AutoModeProStep.STEP4:
                        {
                            this.imageStart1.Visibility = Visibility.Collapsed;
                            this.imageEnd1.Visibility = Visibility.Visible;
                            this.txtDiskReady.Foreground = Brushes.Gray;
                            this.txtDiskReady.Visibility = Visibility.Visible;

                            this.imageStart2.Visibility = Visibility.Collapsed;
                            this.imageEnd2.Visibility = Visibility.Visible;
                            this.txtInputReady.Foreground = Brushes.Gray;
                            this.txtInputReady.Visibility = Visibility.Visible;
                            if ((this.outputType == discExportType.BDJ_ON_THE_FLY) && AuthoringServerManager.IsOnTheFly())
                            {
                                if ((this.inputType == ImportType.HDD) || (this.inputType == ImportType.HDVFile))
                                {
                                    if (discImportInfo.isCanOnTheFly)
                                    {
                                        // txtImageInput gets the gray done colour even though it
                                        // is collapsed. The colour shows only if the row is made
                                        // visible; STEP5 and STEP7 keep it gray.
                                        this.imageStart3.Visibility = Visibility.Collapsed;
                                        this.imageEnd3.Visibility = Visibility.Collapsed;
                                        this.txtImageInput.Foreground = Brushes.Gray;
                                        this.txtImageInput.Visibility = Visibility.Collapsed;

                                        this.imageStart4.Visibility = Visibility.Collapsed;
                                        this.imageEnd4.Visibility = Visibility.Collapsed;
                                        this.txtFileConvert.Foreground = Brushes.Black;
                                        this.txtFileConvert.Visibility = Visibility.Collapsed;

                                        // Two-slot shift, unchanged from the earlier steps.
                                        this.Grid7.Margin = this.Grid5.Margin;
                                        this.Grid6.Margin = this.Grid4.Margin;
                                        this.Grid5.Margin = this.Grid3.Margin;
                                    }
                                    else
                                    {
                                        // isCanOnTheFly is false: txtImageInput is done with its
                                        // end image, and txtFileConvert is current with its start
                                        // image.
                                        this.imageStart3.Visibility = Visibility.Collapsed;
                                        this.imageEnd3.Visibility = Visibility.Visible;
                                        this.txtImageInput.Foreground = Brushes.Gray;
                                        this.txtImageInput.Visibility = Visibility.Visible;

                                        this.imageStart4.Visibility = Visibility.Visible;
                                        this.imageEnd4.Visibility = Visibility.Collapsed;
                                        this.txtFileConvert.Foreground = Brushes.Black;
                                        this.txtFileConvert.Visibility = Visibility.Visible;

                                        this.Grid7.Margin = this.m_normalGrid7Magin;
                                        this.Grid6.Margin = this.m_normalGrid6Magin;
                                        this.Grid5.Margin = this.m_normalGrid5Magin;
                                    }
                                }
                                else if ((this.inputType == ImportType.iLink) && (this.iLinkImporterWrapper!=null) && (this.iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50))
                                {
                                    // iLink with capability 50: txtImageInput is done and
                                    // txtFileConvert is collapsed, so the current row of this step
                                    // is not on screen.
                                    this.imageStart3.Visibility = Visibility.Collapsed;
                                    this.imageEnd3.Visibility = Visibility.Visible;
                                    this.txtImageInput.Foreground = Brushes.Gray;
                                    this.txtImageInput.Visibility = Visibility.Visible;

                                    this.imageStart4.Visibility = Visibility.Collapsed;
                                    this.imageEnd4.Visibility = Visibility.Collapsed;
                                    this.txtFileConvert.Foreground = Brushes.Black;
                                    this.txtFileConvert.Visibility = Visibility.Collapsed;

                                    // One-slot shift, same order as before.
                                    this.Grid7.Margin = this.Grid6.Margin;
                                    this.Grid6.Margin = this.Grid5.Margin;
                                    this.Grid5.Margin = this.Grid4.Margin;
                                }
                                else
                                {
                                    // Fallback in on-the-fly mode: txtImageInput done and
                                    // txtFileConvert current, with normal margins.
                                    this.imageStart3.Visibility = Visibility.Collapsed;
                                    this.imageEnd3.Visibility = Visibility.Visible;
                                    this.txtImageInput.Foreground = Brushes.Gray;
                                    this.txtImageInput.Visibility = Visibility.Visible;

                                    this.imageStart4.Visibility = Visibility.Visible;
                                    this.imageEnd4.Visibility = Visibility.Collapsed;
                                    this.txtFileConvert.Foreground = Brushes.Black;
                                    this.txtFileConvert.Visibility = Visibility.Visible;

                                    this.Grid7.Margin = this.m_normalGrid7Magin;
                                    this.Grid6.Margin = this.m_normalGrid6Magin;
                                    this.Grid5.Margin = this.m_normalGrid5Magin;
                                }
                            }
                            else
                            {
                                // Output is not on the fly: txtImageInput done and txtFileConvert
                                // current, all rows shown.
                                this.imageStart3.Visibility = Visibility.Collapsed;
                                this.imageEnd3.Visibility = Visibility.Visible;
                                this.txtImageInput.Foreground = Brushes.Gray;
                                this.txtImageInput.Visibility = Visibility.Visible;

                                this.imageStart4.Visibility = Visibility.Visible;
                                this.imageEnd4.Visibility = Visibility.Collapsed;
                                this.txtFileConvert.Foreground = Brushes.Black;
                                this.txtFileConvert.Visibility = Visibility.Visible;

                                this.Grid7.Margin = this.m_normalGrid7Magin;
                                this.Grid6.Margin = this.m_normalGrid6Magin;
                                this.Grid5.Margin = this.m_normalGrid5Magin;
                            }
                            
                            // txtDiskDone and txtFinish are still waiting, and the abort caption
                            // is kept.
                            this.imageStart5.Visibility = Visibility.Collapsed;
                            this.imageEnd5.Visibility = Visibility.Collapsed;
                            this.txtDiskDone.Foreground = Brushes.Black;
                            this.txtDiskDone.Visibility = Visibility.Visible;

                            this.imageStart6.Visibility = Visibility.Collapsed;
                            this.imageEnd6.Visibility = Visibility.Collapsed;
                            this.txtFinish.Foreground = Brushes.Black;
                            this.txtFinish.Visibility = Visibility.Visible;
                            this.btnAbort.Content = StringLoaderManager.BUTTON_TEXT_ABORT;

                            this.imageStart7.Visibility = Visibility.Collapsed;
                            this.imageEnd7.Visibility = Visibility.Collapsed;
                            this.txtStop.Visibility = Visibility.Collapsed;
                            break;
                        }
                    // Fifth step: rows 1 to 4 are done and txtDiskDone becomes current. In every
                    // branch both middle rows carry gray text; the branches differ only in which
                    // middle rows are visible and in the grid margins.
                    case AutoModeProStep.STEP5:
                        {
                            this.imageStart1.Visibility = Visibility.Collapsed;
                            this.imageEnd1.Visibility = Visibility.Visible;
                            this.txtDiskReady.Foreground = Brushes.Gray;
                            this.txtDiskReady.Visibility = Visibility.Visible;

                            this.imageStart2.Visibility = Visibility.Collapsed;
                            this.imageEnd2.Visibility = Visibility.Visible;
                            this.txtInputReady.Foreground = Brushes.Gray;
                            this.txtInputReady.Visibility = Visibility.Visible;
                            if ((this.outputType == discExportType.BDJ_ON_THE_FLY) && AuthoringServerManager.IsOnTheFly())
                            {
                                if ((this.inputType == ImportType.HDD) || (this.inputType == ImportType.HDVFile))
                                {
                                    if (discImportInfo.isCanOnTheFly)
                                    {
                                        // Both middle rows hidden, with gray text so they read as
                                        // done if they are shown again.
                                        this.imageStart3.Visibility = Visibility.Collapsed;
                                        this.imageEnd3.Visibility = Visibility.Collapsed;
                                        this.txtImageInput.Foreground = Brushes.Gray;
                                        this.txtImageInput.Visibility = Visibility.Collapsed;

                                        this.imageStart4.Visibility = Visibility.Collapsed;
                                        this.imageEnd4.Visibility = Visibility.Collapsed;
                                        this.txtFileConvert.Foreground = Brushes.Gray;
                                        this.txtFileConvert.Visibility = Visibility.Collapsed;

                                        // Two-slot shift, so the current txtDiskDone row sits
                                        // directly under txtInputReady.
                                        this.Grid7.Margin = this.Grid5.Margin;
                                        this.Grid6.Margin = this.Grid4.Margin;
                                        this.Grid5.Margin = this.Grid3.Margin;
                                    }
                                    else
                                    {
                                        // Both middle rows visible as done, with their end images.
                                        this.imageStart3.Visibility = Visibility.Collapsed;
                                        this.imageEnd3.Visibility = Visibility.Visible;
                                        this.txtImageInput.Foreground = Brushes.Gray;
                                        this.txtImageInput.Visibility = Visibility.Visible;

                                        this.imageStart4.Visibility = Visibility.Collapsed;
                                        this.imageEnd4.Visibility = Visibility.Visible;
                                        this.txtFileConvert.Foreground = Brushes.Gray;
                                        this.txtFileConvert.Visibility = Visibility.Visible;

                                        this.Grid7.Margin = this.m_normalGrid7Magin;
                                        this.Grid6.Margin = this.m_normalGrid6Magin;
                                        this.Grid5.Margin = this.m_normalGrid5Magin;
                                    }
                                }
                                else if ((this.inputType == ImportType.iLink) && (this.iLinkImporterWrapper!= null) && (this.iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50))
                                {
                                    // iLink with capability 50: txtImageInput is done and
                                    // txtFileConvert stays collapsed.
                                    this.imageStart3.Visibility = Visibility.Collapsed;
                                    this.imageEnd3.Visibility = Visibility.Visible;
                                    this.txtImageInput.Foreground = Brushes.Gray;
                                    this.txtImageInput.Visibility = Visibility.Visible;

                                    this.imageStart4.Visibility = Visibility.Collapsed;
                                    this.imageEnd4.Visibility = Visibility.Collapsed;
                                    this.txtFileConvert.Foreground = Brushes.Gray;
                                    this.txtFileConvert.Visibility = Visibility.Collapsed;

                                    // One-slot shift, reading each source margin before it is
                                    // overwritten.
                                    this.Grid7.Margin = this.Grid6.Margin;
                                    this.Grid6.Margin = this.Grid5.Margin;
                                    this.Grid5.Margin = this.Grid4.Margin;
                                }
                                else
                                {
                                    // Fallback: both middle rows done and visible, normal margins.
                                    this.imageStart3.Visibility = Visibility.Collapsed;
                                    this.imageEnd3.Visibility = Visibility.Visible;
                                    this.txtImageInput.Foreground = Brushes.Gray;
                                    this.txtImageInput.Visibility = Visibility.Visible;

                                    this.imageStart4.Visibility = Visibility.Collapsed;
                                    this.imageEnd4.Visibility = Visibility.Visible;
                                    this.txtFileConvert.Foreground = Brushes.Gray;
                                    this.txtFileConvert.Visibility = Visibility.Visible;

                                    this.Grid7.Margin = this.m_normalGrid7Magin;
                                    this.Grid6.Margin = this.m_normalGrid6Magin;
                                    this.Grid5.Margin = this.m_normalGrid5Magin;
                                }
                            }
                            else
                            {
                                // Output is not on the fly: both middle rows done and visible.
                                this.imageStart3.Visibility = Visibility.Collapsed;
                                this.imageEnd3.Visibility = Visibility.Visible;
                                this.txtImageInput.Foreground = Brushes.Gray;
                                this.txtImageInput.Visibility = Visibility.Visible;

                                this.imageStart4.Visibility = Visibility.Collapsed;
                                this.imageEnd4.Visibility = Visibility.Visible;
                                this.txtFileConvert.Foreground = Brushes.Gray;
                                this.txtFileConvert.Visibility = Visibility.Visible;

                                this.Grid7.Margin = this.m_normalGrid7Magin;
                                this.Grid6.Margin = this.m_normalGrid6Magin;
                                this.Grid5.Margin = this.m_normalGrid5Magin;
                            }
                            
                            // txtDiskDone is the current row with its start image. txtFinish below
                            // is waiting.
                            this.imageStart5.Visibility = Visibility.Visible;
                            this.imageEnd5.Visibility = Visibility.Collapsed;
                            this.txtDiskDone.Foreground = Brushes.Black;
                            this.txtDiskDone.Visibility = Visibility.Visible;

                            this.imageStart6.Visibility = Visibility.Collapsed;
                            this.imageEnd6.Visibility = Visibility.Collapsed;
                            this.txtFinish.Foreground = Brushes.Black;
                            this.txtFinish.Visibility = Visibility.Visible;
                            this.btnAbort.Content = StringLoaderManager.BUTTON_TEXT_ABORT;

                            this.imageStart7.Visibility = Visibility.Collapsed;
                            this.imageEnd7.Visibility = Visibility.Collapsed;
                            this.txtStop.Visibility = Visibility.Collapsed;
                            break;
                        }
                    // Seventh step: rows 1 to 5 are done and txtFinish becomes current. The middle
                    // rows are handled exactly as in STEP5.
                    case AutoModeProStep.STEP7:
                        {
                            this.imageStart1.Visibility = Visibility.Collapsed;
                            this.imageEnd1.Visibility = Visibility.Visible;
                            this.txtDiskReady.Foreground = Brushes.Gray;
                            this.txtDiskReady.Visibility = Visibility.Visible;

                            this.imageStart2.Visibility = Visibility.Collapsed;
                            this.imageEnd2.Visibility = Visibility.Visible;
                            this.txtInputReady.Foreground = Brushes.Gray;
                            this.txtInputReady.Visibility = Visibility.Visible;
                            // Same on-the-fly test and branches as in STEP5. Only the rows below
                            // the middle pair and the button caption differ.
                            if ((this.outputType == discExportType.BDJ_ON_THE_FLY) && AuthoringServerManager.IsOnTheFly())
                            {
                                if ((this.inputType == ImportType.HDD) || (this.inputType == ImportType.HDVFile))
                                {
                                    if (discImportInfo.isCanOnTheFly)
                                    {
                                        // Both middle rows hidden, with gray done text.
                                        this.imageStart3.Visibility = Visibility.Collapsed;
                                        this.imageEnd3.Visibility = Visibility.Collapsed;
                                        this.txtImageInput.Foreground = Brushes.Gray;
                                        this.txtImageInput.Visibility = Visibility.Collapsed;

                                        this.imageStart4.Visibility = Visibility.Collapsed;
                                        this.imageEnd4.Visibility = Visibility.Collapsed;
                                        this.txtFileConvert.Foreground = Brushes.Gray;
                                        this.txtFileConvert.Visibility = Visibility.Collapsed;

                                        // Two-slot shift, same order as in the earlier steps.
                                        this.Grid7.Margin = this.Grid5.Margin;
                                        this.Grid6.Margin = this.Grid4.Margin;
                                        this.Grid5.Margin = this.Grid3.Margin;
                                    }
                                    else
                                    {
                                        // Both middle rows visible as done.
                                        this.imageStart3.Visibility = Visibility.Collapsed;
                                        this.imageEnd3.Visibility = Visibility.Visible;
                                        this.txtImageInput.Foreground = Brushes.Gray;
                                        this.txtImageInput.Visibility = Visibility.Visible;

                                        this.imageStart4.Visibility = Visibility.Collapsed;
                                        this.imageEnd4.Visibility = Visibility.Visible;
                                        this.txtFileConvert.Foreground = Brushes.Gray;
                                        this.txtFileConvert.Visibility = Visibility.Visible;

                                        this.Grid7.Margin = this.m_normalGrid7Magin;
                                        this.Grid6.Margin = this.m_normalGrid6Magin;
                                        this.Grid5.Margin = this.m_normalGrid5Magin;
                                    }
                                }
                                else if ((this.inputType == ImportType.iLink) && (iLinkImporterWrapper != null) && (iLinkImporterWrapper.GetVideoDeviceCapabilities() == 50))
                                {
                                    // iLink with capability 50: txtImageInput done and
                                    // txtFileConvert collapsed.
                                    this.imageStart3.Visibility = Visibility.Collapsed;
                                    this.imageEnd3.Visibility = Visibility.Visible;
                                    this.txtImageInput.Foreground = Brushes.Gray;
                                    this.txtImageInput.Visibility = Visibility.Visible;

                                    this.imageStart4.Visibility = Visibility.Collapsed;
                                    this.imageEnd4.Visibility = Visibility.Collapsed;
                                    this.txtFileConvert.Foreground = Brushes.Gray;
                                    this.txtFileConvert.Visibility = Visibility.Collapsed;

                                    // One-slot shift, same order as in the earlier steps.
                                    this.Grid7.Margin = this.Grid6.Margin;
                                    this.Grid6.Margin = this.Grid5.Margin;
                                    this.Grid5.Margin = this.Grid4.Margin;
                                }
                                else
                                {
                                    // Fallback: both middle rows done and visible.
                                    this.imageStart3.Visibility = Visibility.Collapsed;
                                    this.imageEnd3.Visibility = Visibility.Visible;
                                    this.txtImageInput.Foreground = Brushes.Gray;
                                    this.txtImageInput.Visibility = Visibility.Visible;

                                    this.imageStart4.Visibility = Visibility.Collapsed;
                                    this.imageEnd4.Visibility = Visibility.Visible;
                                    this.txtFileConvert.Foreground = Brushes.Gray;
                                    this.txtFileConvert.Visibility = Visibility.Visible;

                                    this.Grid7.Margin = this.m_normalGrid7Magin;
                                    this.Grid6.Margin = this.m_normalGrid6Magin;
                                    this.Grid5.Margin = this.m_normalGrid5Magin;
                                }
                            }
                            else
                            {
                                // Output is not on the fly: both middle rows done and visible.
                                this.imageStart3.Visibility = Visibility.Collapsed;
                                this.imageEnd3.Visibility = Visibility.Visible;
                                this.txtImageInput.Foreground = Brushes.Gray;
                                this.txtImageInput.Visibility = Visibility.Visible;

                                this.imageStart4.Visibility = Visibility.Collapsed;
                                this.imageEnd4.Visibility = Visibility.Visible;
                                this.txtFileConvert.Foreground = Brushes.Gray;
                                this.txtFileConvert.Visibility = Visibility.Visible;

                                this.Grid7.Margin = this.m_normalGrid7Magin;
                                this.Grid6.Margin = this.m_normalGrid6Magin;
                                this.Grid5.Margin = this.m_normalGrid5Magin;
                            }
                            
                            // txtDiskDone is now done, with its end image and gray text.
                            this.imageStart5.Visibility = Visibility.Collapsed;
                            this.imageEnd5.Visibility = Visibility.Visible;
                            this.txtDiskDone.Foreground = Brushes.Gray;
                            this.txtDiskDone.Visibility = Visibility.Visible;

                            // txtFinish is current with its start image and black text.
                            this.imageStart6.Visibility = Visibility.Visible;
                            this.imageEnd6.Visibility = Visibility.Collapsed;
                            this.txtFinish.Foreground = Brushes.Black;
                            this.txtFinish.Visibility = Visibility.Visible;
                            // The caption switches to the finish text from StringLoaderManager.
                            // This is the only case that uses it.
                            this.btnAbort.Content = StringLoaderManager.BUTTON_TEXT_FINISH;

                            this.imageStart7.Visibility = Visibility.Collapsed;
                            this.imageEnd7.Visibility = Visibility.Collapsed;
                            this.txtStop.Visibility = Visibility.Collapsed;
                            break;
                        }
                    // STEP8: every row from txtDiskReady to txtFinish is collapsed with both its
                    // images, and only the txtStop row is shown, with its start image. No margin
                    // is set in this case, so Grid5 to Grid7 keep the normal values from the reset
                    // at the top of the method. The on-the-fly settings have no effect on this
                    // layout.
                    case AutoModeProStep.STEP8:
                        {
                            this.imageStart1.Visibility = Visibility.Collapsed;
                            this.imageEnd1.Visibility = Visibility.Collapsed;
                            // Text colours go back to black while the rows are hidden. If a later
                            // call shows these rows again, each case sets their colours anew
                            // anyway.
                            this.txtDiskReady.Foreground = Brushes.Black;
                            this.txtDiskReady.Visibility = Visibility.Collapsed;

                            this.imageStart2.Visibility = Visibility.Collapsed;
                            this.imageEnd2.Visibility = Visibility.Collapsed;
                            this.txtInputReady.Foreground = Brushes.Black;
                            this.txtInputReady.Visibility = Visibility.Collapsed;

                            this.imageStart3.Visibility = Visibility.Collapsed;
                            this.imageEnd3.Visibility = Visibility.Collapsed;
                            this.txtImageInput.Foreground = Brushes.Black;
                            this.txtImageInput.Visibility = Visibility.Collapsed;

                            this.imageStart4.Visibility = Visibility.Collapsed;
                            this.imageEnd4.Visibility = Visibility.Collapsed;
                            this.txtFileConvert.Foreground = Brushes.Black;
                            this.txtFileConvert.Visibility = Visibility.Collapsed;

                            this.imageStart5.Visibility = Visibility.Collapsed;
                            this.imageEnd5.Visibility = Visibility.Collapsed;
                            this.txtDiskDone.Foreground = Brushes.Black;
                            this.txtDiskDone.Visibility = Visibility.Collapsed;

                            this.imageStart6.Visibility = Visibility.Collapsed;
                            this.imageEnd6.Visibility = Visibility.Collapsed;
                            this.txtFinish.Foreground = Brushes.Black;
                            this.txtFinish.Visibility = Visibility.Collapsed;
                            // The close text replaces abort or finish, so btnAbort now acts as the
                            // window's close button.
                            this.btnAbort.Content = StringLoaderManager.BUTTON_TEXT_CLOSE;

                            // txtStop is the only row with a visible image in this step; its end
                            // image stays collapsed.
                            this.imageStart7.Visibility = Visibility.Visible;
                            this.imageEnd7.Visibility = Visibility.Collapsed;
                            this.txtStop.Visibility = Visibility.Visible;
                            break;
                        }
                }
            }
            catch
            {
            }
        }
    }
}
