/*
 * Builds the output-type pulldown and keeps it in step with the disc, file and device menus.
 * SetOutputType turns ExporterAppMgr.OutputSelectType into two values: a category digit in
 * m_outPutType ("0" disc, "1" file, "2" device) and a type code. ChangeComboBoxSelectIndex and
 * LoadSelectedMenu then send that code to DiscMenuItemLoad, FileMenuItemLoad or the device and
 * registry loaders. Each loader rebuilds m_outPutItems, binds it to CboOutPutType and picks the
 * selected row by fixed index. The current choice lives in the menus as the one disabled MenuItem,
 * so the menus must be re-enabled before a loader runs, and the loaders leave exactly one of
 * btnDisc, btnFile and btnDevice_Media checked.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Microsoft.VisualBasic;

using ExporterWrapper;
using DiscDetailSettingDLL;



using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Runtime.Serialization.Formatters.Binary;


using EditorDll;

using System.Text;
using CommonWrapper;
using Path = System.IO.Path;
using Control = System.Windows.Controls.Control;
using OutPutItem = Exporter.MainUIUitility.OutPutItem;
using SpecialFeatures = Exporter.MainUIUitility.SpecialFeatures;

// VistaFileOpenDialog



namespace Exporter
{
	/// <summary>
	/// UI‚Ìê‰—pƒNƒ‰ƒX
	/// </summary>
	public partial class MainUI : System.Windows.Window, IMemoryStickMgrCallbackRef, IDeviceChangeNotifyRef, System.Windows.Forms.IWin32Window
	{

		#region "DPE—p"
		/// <summary>
		/// Maps ExporterAppMgr.OutputSelectType to two outputs: the category digit in m_outPutType
		/// and the type code returned through fileType. Disc and device selections get named
		/// constants. File selections get the digit strings "0" to "7" that FileMenuItemLoad
		/// switches on. For example, SELECTE_FILEMPEG4 gives m_outPutType "1" and fileType "6",
		/// which later selects row 3 of the file list.
		/// </summary>
		private void SetOutputType(ref string fileType)
		{
			// •K—v‚ÈDPE‚Ìƒf[ƒ^‚ª—^‚¦‚ç‚ê‚½‚©
			switch( ExporterAppMgr.OutputSelectType )
			{
				// DVD-Video
				case ( OutPutEnumerator.SELECTE_DISCVIDEO ): 
					// Every disc selection shares category "0", which LoadSelectedMenu sends to
					// the registry-based disc loader.
					m_outPutType = "0";
					fileType = DISCTYPE_DVDVIDEO;
					break;
				// DVD-VR
				case( OutPutEnumerator.SELECTE_DISCVR ) : 
					m_outPutType = "0";
					fileType = DISCTYPE_DVCVR;
					break;
				// BDAV
				case( OutPutEnumerator.SELECTE_DISCBDAV ) : 
					m_outPutType = "0";
					fileType = DISCTYPE_BDAV;
					break;
				// BDMV
				case( OutPutEnumerator.SELECTE_DISCBDMV ) : 
					m_outPutType = "0";
					fileType = DISCTYPE_BDMV;
					break;
				// BDJAVA
				case( OutPutEnumerator.SELECTE_DISCBDJAVA ) : 
					m_outPutType = "0";
					fileType = DISCTYPE_BDJAVA;
					break;
				// HDMV
				case( OutPutEnumerator.SELECTE_DISCHDMV ) : 
					m_outPutType = "0";
					fileType = DISCTYPE_HDMV;
					break;
				// ClickToDVD
				case( OutPutEnumerator.SELECTE_CLICK2DVD ) : 
					m_outPutType = "0";
					fileType = DISCTYPE_CLICK2DVD;
					break;

				// MPEG1
				case( OutPutEnumerator.SELECTE_FILEMPEG1 ) : 
					// File codes are not in menu order: MPEG-1 is "1", MPEG-2 "2", MPEG-4 "6",
					// DV-AVI "0", MicroMV "3", HDV "4", AVCHD "5" and DVgate+ "7".
					// FileMenuItemLoad relies on exactly these values to find the row to select.
					m_outPutType = "1";
					fileType = "1";
					break;
				// MPEG2
				case( OutPutEnumerator.SELECTE_FILEMPEG2 ) : 
					m_outPutType = "1";
					fileType = "2";
					break;
				// MPEG4
				case( OutPutEnumerator.SELECTE_FILEMPEG4 ) : 
					m_outPutType = "1";
					fileType = "6";
					break;
				// DV-AVI
				case( OutPutEnumerator.SELECTE_FILEDVCODEAVI ) : 
					m_outPutType = "1";
					fileType = "0";
					break;
				// AVCHD
				case( OutPutEnumerator.SELECTE_FILEAVCHD108I ) : 
					m_outPutType = "1";
					fileType = "5";
					break;
				// DVGATE+
				case( OutPutEnumerator.SELECTE_FILEDVGATEPLUS ) : 
					m_outPutType = "1";
					fileType = "7";
					break;
				// HDV
				case( OutPutEnumerator.SELECTE_FILEHDV108I ) : 
					m_outPutType = "1";
					fileType = "4";
					break;
				// MICROMV
				case( OutPutEnumerator.SELECTE_FILEMICROMV ) : 
					m_outPutType = "1";
					fileType = "3";
					break; 

				// PSP
				case( OutPutEnumerator.SELECTE_DEVICEPSP ) : 
					// Device selections use category "2", and LoadSelectedMenu passes their
					// fileType on to DeviceMenuItemLoad.
					m_outPutType = "2";
					fileType = DEVICETYPE_PSP;
					break;
				// MEMORYSTICK
				case( OutPutEnumerator.SELECTE_DEVICEMEMORYSTICK ) : 
					m_outPutType = "2";
					fileType = DEVICETYPE_MEMORYSTICK;
					break;
				// MYLO
				case( OutPutEnumerator.SELECTE_DEVICEMYLO ) : 
					m_outPutType = "2";
					fileType = DEVICETYPE_MYLO;
					break;
				// WALKMAN
				case( OutPutEnumerator.SELECTE_DEVICEWALKMAN ) : 
					m_outPutType = "2";
					fileType = DEVICETYPE_WALKMAN;
					break;
				// ‚»‚êˆÈŠO‚Í‰½‚à‚µ‚È‚¢
				default :
					// An unknown selection leaves m_outPutType as it was and returns
					// FILETYPE_NOTFILE, which makes ChangeComboBoxSelectIndex return before
					// touching any menu.
					fileType = FILETYPE_NOTFILE;
					break;
			}
		}
		#endregion
		#region "Žg—p‚µ‚È‚­‚È‚Á‚½ŽÀ‘•"
		#region "‘I‘ðƒƒjƒ…[‚Ì•ÏX"
		/// <summary>
		/// ‘I‘ðƒƒjƒ…[‚Ì•ÏX(DPE—p)
		/// </summary>
		/// <param name="fileType"></param>
		private void ChangeComboBoxSelectIndex(string fileType)
		{
			// Rewrites fileType through a series of fallbacks for features that are absent or
			// hidden, then re-enables every menu entry. It then hands the resolved code to the
			// disc, file or device loader and refreshes control states with SetControlEnable. Any
			// exception inside ends the method with the menus in whatever state they had reached.
			try
			{
				if (fileType == FILETYPE_NOTFILE)
				{
					return;
				}
				// ‹@”\‚ÌŠg’£‚ÌŠÇ—‚è‚´‚Æ‚É‚¸‚é‚à‚Ì
				Type item = typeof(System.Windows.Controls.MenuItem);

				// ClickToDVD‚ªƒCƒ“ƒXƒg[ƒ‹‚³‚ê‚Ä‚¢‚È‚¢ê‡DVDVIDEO‚É‚·‚é
				if ((this.m_isInstalledCToD == false) && (fileType == DISCTYPE_CLICK2DVD))
				{
					// Without ClickToDVD the disc list has no ClickToDVD row to select, so
					// DVD-Video is used instead.
					fileType = DISCTYPE_DVDVIDEO;
				}

				// Blu-ray fallbacks apply only when IsCanInvokeApplication is false. Without
				// m_isInstalledCTDBD every Blu-ray type becomes DVD-Video. With it only BD-Java
				// does, matching the short block of BDMV and BD rows that DiscMenuItemLoad adds in
				// that case, which has no BD-Java row.
				if (TemujinGenerator.IsCanInvokeApplication() == false)
				{
					if ( ( m_isInstalledCTDBD ) == false )
					{
						switch ( fileType )
						{
							case ( DISCTYPE_BDAV ) :
							case ( DISCTYPE_BDJAVA ) :
							case ( DISCTYPE_BDMV ) :
							case ( DISCTYPE_HDMV ) :
								fileType = DISCTYPE_DVDVIDEO;
								break; 
							default :
								// ‰½‚à‚µ‚È‚¢
								break;
						}
					}
					else
					{
						// BD-JAVAƒ^ƒCƒv‚ÌŽž‚¾‚¯DVD-Video‚É‚·‚é
						if ( fileType == DISCTYPE_BDJAVA )
							fileType = DISCTYPE_DVDVIDEO;
					}
				}

				// DVgate+‚ªƒCƒ“ƒXƒg[ƒ‹‚³‚ê‚Ä‚¢‚È‚¢ê‡MPEG-2‚É‚·‚é
				if ( ( this.m_isInstalledDVgatePlus ) == false && ( fileType == "7" ) )
				{
					// DVgate+ code "7" falls back to MPEG-2 code "2" when DVgate+ is missing,
					// since FileMenuItemLoad then leaves out the DVgate+ rows.
					fileType = "2";
				}

				// PSP‚Ì•\Ž¦‚ª—LŒø‚Å‚È‚¢‚Æ‚«
				if ( ( this.m_isShowPSP ) == false && ( fileType == DEVICETYPE_PSP ) )
				{
					// Hidden PSP and hidden MYLO both fall back to the memory stick device.
					fileType = DEVICETYPE_MEMORYSTICK;
				}

				// MYLO‚Ì•\Ž¦‚ª—LŒø‚Å‚È‚¢‚Æ‚«
				if ( ( this.m_isShowMYLO ) == false && ( fileType == DEVICETYPE_MYLO ) )
				{
					fileType = DEVICETYPE_MEMORYSTICK;
				}

				// Žg—p‚Å‚«‚ç‚ê‚é‚à‚Ì‚Í—LŒø‚É‚·‚é
				foreach (Control fileMenu in menuDisc.Items)
				{
					// The type test is an exact match on MenuItem, so separators and any other
					// control or subclass in the menu are left as they are.
					if (item.Equals(fileMenu.GetType()))
					{
						fileMenu.IsEnabled = true;
					}
				}
				foreach (Control fileMenu in menuFile.Items)
				{
					if (item.Equals(fileMenu.GetType()))
					{
						fileMenu.IsEnabled = true;
					}
				}
				foreach (Control fileMenu in menuDevice.Items)
				{
					if (item.Equals(fileMenu.GetType()))
					{
						fileMenu.IsEnabled = true;
					}
				}
				// The menus were re-enabled above, before any loader runs, because each loader
				// treats a disabled MenuItem as the current choice. A disabled entry left over
				// from the previous choice would otherwise win over fileType. Each branch also
				// leaves only one of btnDisc, btnFile and btnDevice_Media checked.
				switch ( fileType )
				{
					// DISC 
					case ( DISCTYPE_BDAV ) :
					case ( DISCTYPE_BDJAVA ) :
					case ( DISCTYPE_BDMV ) :
					case ( DISCTYPE_CLICK2DVD ) :
					case ( DISCTYPE_DVCVR ) :
					case ( DISCTYPE_DVDVIDEO ) :
					case ( DISCTYPE_HDMV ) :


						m_outPutType = fileType;
						btnDisc.IsChecked = true;
						btnFile.IsChecked = false;
						btnDevice_Media.IsChecked = false;
						DiscMenuItemLoad( fileType );
						break;
					// FILE
					case ( "5" ) :
					case ( "0" ) :
					case ( "7" ) :
					case ( "4" ) :
					case ( "1" ) :
					case ( "2" ) :
					case ( "6" ) :
					case ( "3" ) :

						// For a file type the photo list selection is cleared; SelectedIndex -1
						// means no item is selected in WPF.
						m_outPutType = fileType;
						PhotoListView.SelectedIndex = -1;
						btnDisc.IsChecked = false;
						btnFile.IsChecked = true;
						btnDevice_Media.IsChecked = false;
						FileMenuItemLoad( fileType );
						break;
					// DEVICE
					case ( DEVICETYPE_MEMORYSTICK ) :
					case ( DEVICETYPE_PSP ) :
					case ( DEVICETYPE_WALKMAN ) :
					case ( DEVICETYPE_MYLO ) :

						m_outPutType = fileType;
						btnDisc.IsChecked = false;
						btnFile.IsChecked = false;
						btnDevice_Media.IsChecked = true;
						DeviceMenuItemLoad( fileType );
						break;
					default :
						m_outPutType = fileType;
						PhotoListView.SelectedIndex = -1;
						btnDisc.IsChecked = false;
						btnFile.IsChecked = true;
						btnDevice_Media.IsChecked = false;
						// An unmatched code still shows the file menu, with MPEG-2 code "2" as its
						// selection.
						FileMenuItemLoad( "2" );
						break;
				}
				// SetControlEnable runs last, after the buttons, the pulldown list and the menu
				// item states have all been set.
				SetControlEnable();
			}
			catch { }
		}

		#endregion

		#region "‘I‘ðƒƒjƒ…[‚Ì•\Ž¦"
		/// <summary>
		/// ‘I‘ðƒƒjƒ…[‚Ì•\Ž¦‚É‚È‚é‚à‚Ì(DPE,CreateDisc—p)
		/// </summary>
		/// <param name="fileType"></param>

		private void LoadSelectedMenu(string fileType)
		{

			// Chooses a loader from the category digit already held in m_outPutType, not from
			// fileType, so m_outPutType must hold a category before this is called. An unknown
			// category goes straight to DiscMenuItemLoad.
			try
			{
				// DISC
				switch ( m_outPutType )
				{
					case ( "0" ) :
						this.LoadDiscTypeFromReg(fileType);
						break;
					case ( "1" ) :
						// ƒvƒŒƒrƒ…[—p‚ðƒNƒŠƒA‚·‚é
						this.PhotoListView.IsEnabled = false;
						// The photo list is disabled and deselected before the file menu loads.
						this.PhotoListView.SelectedIndex = -1;
						// Code "2", which is MPEG-2, is replaced by the FILETYPE value read
						// through RegisterEditor before loading; every other code is loaded as
						// given.
						if (fileType == "2")
						{
							// ƒŒƒWƒXƒgƒŠ‚©‚çŽæ“¾‚·‚é
							fileType = RegisterEditor.Read(OnimushaType.EXPORTER, OnimushaModule.File, FILETYPE);
						}
						this.FileMenuItemLoad(fileType);
						break;

					case ( "2" ) :
						// The device passed on launch is loaded; only "2" (none passed) reads it from the registry.
						if (fileType != "2")
						{
							this.DeviceMenuItemLoad(fileType);
							break;
						}
						// ƒŒƒWƒXƒgƒŠ‚©‚çŽæ“¾‚·‚é
						this.LoadDeviceTypeFromReg();
						break;
					default :
						// Any other category shows the disc menu with fileType unchanged.
						this.DiscMenuItemLoad(fileType);
						break;
				}
			}catch{}
		}

		#region "ƒƒjƒ…[“Ç‚ÝŽæ‚è"
		/// <summary>
		/// ƒƒjƒ…[‚Ì“Ç‚ÝŽæ‚è(DISC—p)
		/// </summary>
		/// <param name="fileType"></param>
		private void DiscMenuItemLoad(string fileType)
		{
			// Rebuilds the disc pulldown, whose rows depend on installed features, then selects
			// and marks the row for fileType. Rows are: 0 header, 1 DVD-Video, 2 DVD-VR, then an
			// optional Blu-ray block, an optional ClickToDVD block, and the DiscHelp button last.
			// Because the Blu-ray block varies, the same type lands at different indices. For
			// example, BDAV is row 6 after the full block (BD-Java, BDMV, BD) and row 5 after the
			// short one (BDMV, BD).
			try
			{
				// ‹@”\‚ÌŠg’£‚ÌŠÇ—‚è‚´‚Æ‚É‚¸‚é‚à‚Ì
				Type item = typeof(System.Windows.Controls.MenuItem);
				// Holds the name of a disabled disc MenuItem if one is found; an empty string
				// means none was found.
				string itemTypeString = "";

				// MenuItem‚ð‚·‚×‚ÄíœB
				m_outPutItems.Clear();

				// DiscType‚Ì‘I‘ð
				OutPutItem outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_1"),
					"", SpecialFeatures.DiscHeader, "Header", "");
				// m_outPutItems was cleared above and is refilled on every call, so it holds only
				// the rows added in this method.
				this.m_outPutItems.Add(outPutItem);
				outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_2"),
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_3"),
					SpecialFeatures.DiscItem, "DVDVIDEO",
					this.stringLoader.GetString("EXP_DI-EXP00_DISC_RES_1-1") );
				this.m_outPutItems.Add( outPutItem );
				outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_4"),
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_5"),
					SpecialFeatures.DiscItem, "DVDVR",
					this.stringLoader.GetString("EXP_DI-EXP00_DISC_RES_1-2") );
				this.m_outPutItems.Add( outPutItem );
				// BDAV(BDMV)
				bool putFlag = false;
				// putFlag starts false and can only become true when IsCanInvokeApplication is
				// true.
				if ( TemujinGenerator.IsCanInvokeApplication() == true )
				{
					// HDMV‚ÆDownload Mode‚ª—LŒø”
					if ( (this.m_isInstallMetaDataBDHDMV == true ) && ( this.m_isInstallMetaDataVideo == true ) )
					{
						// Of the four combinations of m_isInstallMetaDataBDHDMV and
						// m_isInstallMetaDataVideo, three set putFlag. Only BDHDMV false with
						// Video true leaves it false and hides the Blu-ray block.
						putFlag = true;
					}
					// ‚Ç‚¿‚ç‚à–³Œø”
					else if ( (this.m_isInstallMetaDataBDHDMV == false ) && ( this.m_isInstallMetaDataVideo == false ) )
					{
						putFlag = true;
					}
					// HDMV = TRUE DownloadMode = FALSE
					else if ( (this.m_isInstallMetaDataBDHDMV == true ) && ( this.m_isInstallMetaDataVideo == false ) )
					{
						putFlag = true;
					}
					// Full block: header at row 3, BD-Java at 4, BDMV at 5 and BD at 6.
					if ( putFlag == true )
					{
						outPutItem = new OutPutItem(
							this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_6"),
							"", SpecialFeatures.DiscHeader, "Header", "");
						this.m_outPutItems.Add(outPutItem);
						outPutItem = new OutPutItem(
							this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_35"),
							this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_36"),
							SpecialFeatures.DiscItem, "BDJAVA",
							this.stringLoader.GetString("EXP_DI-EXP00_DISC_RES_1-6") );
						this.m_outPutItems.Add( outPutItem );
						outPutItem = new OutPutItem(
							this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_33"),
							this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_34"),
							SpecialFeatures.DiscItem, "BDMV",
							this.stringLoader.GetString("EXP_DI-EXP00_DISC_RES_1-4") );
						this.m_outPutItems.Add( outPutItem );
						outPutItem = new OutPutItem(
							this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_7"),
							this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_8"),
							SpecialFeatures.DiscItem, "BD",
							this.stringLoader.GetString("EXP_DI-EXP00_DISC_RES_1-3") );
						this.m_outPutItems.Add( outPutItem );
					}
				}
				else if ( this.m_isInstalledCTDBD == true )
				{
					// Without IsCanInvokeApplication but with m_isInstalledCTDBD, a short block
					// without BD-Java is added: header at row 3, BDMV at 4 and BD at 5.
					outPutItem = new OutPutItem(
						this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_6"),
						"", SpecialFeatures.DiscHeader, "Header", "");
					this.m_outPutItems.Add(outPutItem);
					outPutItem = new OutPutItem(
						this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_33"),
						this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_34"),
						SpecialFeatures.DiscItem, "BDMV",
						this.stringLoader.GetString("EXP_DI-EXP00_DISC_RES_1-4") );
					this.m_outPutItems.Add( outPutItem );
					outPutItem = new OutPutItem(
						this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_7"),
						this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_8"),
						SpecialFeatures.DiscItem, "BD",
						this.stringLoader.GetString("EXP_DI-EXP00_DISC_RES_1-3") );
					this.m_outPutItems.Add( outPutItem );
				}
				// ClickToDVD
				if ( this.m_isInstalledCToD == true )
				{
					// The ClickToDVD header and row follow whatever Blu-ray block exists.
					// ClickToDVD is therefore row 8 after the full block, row 7 after the short
					// one and row 4 with no block.
					outPutItem = new OutPutItem(
						this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_9"),
						"", SpecialFeatures.DiscHeader, "Header", "");
					this.m_outPutItems.Add(outPutItem);
					outPutItem = new OutPutItem(
						this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_10"),
						this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_11"),
						SpecialFeatures.DiscItem, "CLICKTODVD",
						this.stringLoader.GetString("EXP_DI-EXP00_DISC_RES_1-5") );
					this.m_outPutItems.Add( outPutItem );
				}
				// The DiscHelp button is always appended last, so its index depends on the
				// optional blocks above.
				outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_12"),
					"", SpecialFeatures.DiscButton, "DiscHelp", "");
				this.m_outPutItems.Add(outPutItem);

				// ‘I‘ðƒŠƒXƒg‚ð•K—v‚ÈŠÇ—‚¾‚¯Item‚ðÝ’è‚·‚é‚æ‚¤‚É
				this.CboOutPutType.ItemsSource = m_outPutItems;
				// fileType‚ÌÝ’è‚ðÄ“x‚µ‚È‚¨‚·
				switch ( fileType )
				{
					// DVDVIDEO
					case ( DISCTYPE_DVDVIDEO ) :
						// First pass: pick the row index for fileType. A type whose row is absent
						// falls back to DVD-Video at row 1 and rewrites fileType, so the second
						// pass below also sees DVD-Video.
						this.CboOutPutType.SelectedIndex = 1;
						break;
					// DVDVR
					case ( DISCTYPE_DVCVR ) :
						this.CboOutPutType.SelectedIndex = 2;
						break;
					// BD-Java
					case ( DISCTYPE_BDJAVA ) :
						// BD-Java exists only in the full block, so without it the choice drops to
						// DVD-Video.
						if ( TemujinGenerator.IsCanInvokeApplication() == true )
						{
							if ( putFlag == true )
							{
								this.CboOutPutType.SelectedIndex = 4;
							}
							else
							{
								fileType = DISCTYPE_DVDVIDEO;
								// DVDVIDEO
								this.CboOutPutType.SelectedIndex = 1;
							}
						}
						else
						{
							fileType = DISCTYPE_DVDVIDEO;
							// DVDVIDEO
							this.CboOutPutType.SelectedIndex = 1;
						}
						break;
					// BDMV
					case ( DISCTYPE_BDMV ) :
						// BDMV is row 5 in the full block and row 4 in the short one.
						if ( TemujinGenerator.IsCanInvokeApplication() == true )
						{
							if ( putFlag == true )
							{
								this.CboOutPutType.SelectedIndex = 5;
							}
							else
							{
								fileType = DISCTYPE_DVDVIDEO;
								// DVDVIDEO
								this.CboOutPutType.SelectedIndex = 1;
							}
						}
						else
						{
							if ( this.m_isInstalledCTDBD == true )
							{
								this.CboOutPutType.SelectedIndex = 4;
							}
							else
							{
								fileType = DISCTYPE_DVDVIDEO;
								// DVDVIDEO
								this.CboOutPutType.SelectedIndex = 1;
							}
						}
						break;
					// HDMV
					case ( DISCTYPE_HDMV ) :
						// HDMV shares the BDMV row: 5 in the full block, 4 in the short one.
						if ( TemujinGenerator.IsCanInvokeApplication() == true )
						{
							if ( putFlag == true )
							{
								this.CboOutPutType.SelectedIndex = 5;
							}
							else
							{
								fileType = DISCTYPE_DVDVIDEO;
								// DVDVIDEO
								this.CboOutPutType.SelectedIndex = 1;
							}
						}
						else
						{
							if ( this.m_isInstalledCTDBD == true )
							{
								this.CboOutPutType.SelectedIndex = 4;
							}
							else
							{
								fileType = DISCTYPE_DVDVIDEO;
								// DVDVIDEO
								this.CboOutPutType.SelectedIndex = 1;
							}
						}
						break;
					// BDAV
					case ( DISCTYPE_BDAV ) :
						// BDAV selects the BD row: 6 in the full block, 5 in the short one.
						if ( TemujinGenerator.IsCanInvokeApplication() == true )
						{
							if ( putFlag == true )
							{
								this.CboOutPutType.SelectedIndex = 6;
							}
							else
							{
								fileType = DISCTYPE_DVDVIDEO;
								// DVDVIDEO
								this.CboOutPutType.SelectedIndex = 1;
							}
						}
						else
						{
							if ( this.m_isInstalledCTDBD == true )
							{
								this.CboOutPutType.SelectedIndex = 5;
							}
							else
							{
								fileType = DISCTYPE_DVDVIDEO;
								// DVDVIDEO
								this.CboOutPutType.SelectedIndex = 1;
							}
						}
						break;
					// CLICK TO DVD
					case ( DISCTYPE_CLICK2DVD ) :

						// ClickToDVD needs m_isInstalledCToD. When IsCanInvokeApplication holds,
						// its row is 8 or 4 depending on putFlag; otherwise it is 7 or 4 depending
						// on m_isInstalledCTDBD.
						if ( TemujinGenerator.IsCanInvokeApplication() == true )
						{
							if ( this.m_isInstalledCToD == true )
							{
								if ( putFlag == true )
								{
									this.CboOutPutType.SelectedIndex = 8;
								}
								else
								{
									this.CboOutPutType.SelectedIndex = 4;
								}
							}
							else
							{
								fileType = DISCTYPE_DVDVIDEO;
								// DVDVIDEO
								this.CboOutPutType.SelectedIndex = 1;
							}
						}
						else
						{
							if ( this.m_isInstalledCTDBD == true )
							{
								if ( this.m_isInstalledCToD == true )
								{
									this.CboOutPutType.SelectedIndex = 7;
								}
								else
								{
									fileType = DISCTYPE_DVDVIDEO;
									// DVDVIDEO
									this.CboOutPutType.SelectedIndex = 1;
								}
							}
							else if ( this.m_isInstalledCToD == true )
							{
								this.CboOutPutType.SelectedIndex = 4;
							}
							else
							{
								fileType = DISCTYPE_DVDVIDEO;
								// DVDVIDEO
								this.CboOutPutType.SelectedIndex = 1;
							}
						}
						break;
					// Unknown codes select DVD-Video.
					default :
						// DVDVIDEO
						this.CboOutPutType.SelectedIndex = 1;
						break;
				}
				// MenuItem‚ÌŽg—p•s‰Â‚ðeíÝ’è‚·‚é‚æ‚¤‚É
				foreach (Control menuItem in menuDisc.Items)
				{
					// Looks for a disabled disc MenuItem; if several are disabled, the last one in
					// menu order wins.
					if (item.Equals(menuItem.GetType()))
					{
						if ( menuItem.IsEnabled == false )
							itemTypeString = menuItem.Name;
					}
				}
				// ‘I‘ðŽè’i‚É‚æ‚é‘I‘ðÏ‚Ý‚Ì‚à‚Ì
				if ( itemTypeString.Trim() != "" )
				{
					// A disabled menu item overrides the index chosen above: every row whose
					// ItemType equals its name is marked and selected. The keys passed to
					// OutPutItem, such as "DVDVIDEO" and "BD", are the same strings as the names
					// of the menu items disabled below.
					for ( int num = 0 ; num < this.m_outPutItems.Count ; num++ )
					{
						if ( this.m_outPutItems[ num ].ItemType == itemTypeString )
						{
							this.m_outPutItems[ num ].Marked = true;
							this.CboOutPutType.SelectedIndex = num;
						}
					}
				}
				// Žc‚èÝ’è‚³‚ê‚Ä‚¢‚È‚¢¡ê“I‚É‘I‘ð‚³‚ê‚éŒÄnm
				else
				{
					// outPutType‚ÉŠî‚Ã‚«Å‚à¡ê“I‚É‚È‚éString‚ð’T‚·
					switch ( fileType )
					{
						// DVDVIDEO‹Ö~
						case ( DISCTYPE_DVDVIDEO ) :
							// Second pass, used when no menu item is disabled. It disables the
							// menu item for the chosen type so that item now carries the choice,
							// then marks and selects its row using the same indices as the first
							// pass.
							this.DVDVIDEO.IsEnabled = false;
							this.m_outPutItems[ 1 ].Marked = true;
							this.CboOutPutType.SelectedIndex = 1;
							break;
						// DVDVR‹Ö~
						case ( DISCTYPE_DVCVR ) :
							this.DVDVR.IsEnabled = false;
							this.m_outPutItems[ 2 ].Marked = true;
							this.CboOutPutType.SelectedIndex = 2;
							break;
						// BD-Java‹Ö~
						case ( DISCTYPE_BDJAVA ) :
							// Without IsCanInvokeApplication, BD-Java falls back to DVD-Video
							// whatever m_isInstalledCTDBD is, because the short block has no
							// BD-Java row.
							if ( TemujinGenerator.IsCanInvokeApplication() == true )
							{
								if ( putFlag == true )
								{
									this.BDJAVA.IsEnabled = false;
									this.m_outPutItems[ 4 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 4;
								}
								else
								{
									this.DVDVIDEO.IsEnabled = false;
									this.m_outPutItems[ 1 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 1;
								}
							}
							else
							{
								fileType = DISCTYPE_DVDVIDEO;
								this.DVDVIDEO.IsEnabled = false;
								this.m_outPutItems[ 1 ].Marked = true;
								this.CboOutPutType.SelectedIndex = 1;
							}
							break;
						// BDMV‹Ö~
						case ( DISCTYPE_BDMV ) :
							// BDMV disables the BDMV menu item in either block, marking row 5 in
							// the full block and row 4 in the short one.
							if ( TemujinGenerator.IsCanInvokeApplication() == true )
							{
								if ( putFlag == true )
								{
									this.BDMV.IsEnabled = false;
									this.m_outPutItems[ 5 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 5;
								}
								else
								{
									this.DVDVIDEO.IsEnabled = false;
									this.m_outPutItems[ 1 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 1;
								}
							}
							else
							{
								if ( this.m_isInstalledCTDBD == true )
								{
									this.BDMV.IsEnabled = false;
									this.m_outPutItems[ 4 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 4;
								}
								else
								{
									fileType = DISCTYPE_DVDVIDEO;
									this.DVDVIDEO.IsEnabled = false;
									this.m_outPutItems[ 1 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 1;
								}
							}
							break;
						// HDMV‹Ö~
						case ( DISCTYPE_HDMV ) :
							// HDMV disables the BDMV menu item, the same one BDMV uses.
							if ( TemujinGenerator.IsCanInvokeApplication() == true )
							{
								if ( putFlag == true )
								{
									this.BDMV.IsEnabled = false;
									this.m_outPutItems[ 5 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 5;
								}
								else
								{
									this.DVDVIDEO.IsEnabled = false;
									this.m_outPutItems[ 1 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 1;
								}
							}
							else
							{
								if ( this.m_isInstalledCTDBD == true )
								{
									this.BDMV.IsEnabled = false;
									this.m_outPutItems[ 4 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 4;
								}
								else
								{
									fileType = DISCTYPE_DVDVIDEO;
									this.DVDVIDEO.IsEnabled = false;
									this.m_outPutItems[ 1 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 1;
								}
							}
							break;
						// BDAV‹Ö~
						case ( DISCTYPE_BDAV ) :
							// BDAV is carried by the BD menu item and the BD row.
							if ( TemujinGenerator.IsCanInvokeApplication() == true )
							{
								if ( putFlag == true )
								{
									this.BD.IsEnabled = false;
									this.m_outPutItems[ 6 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 6;
								}
								else
								{
									this.DVDVIDEO.IsEnabled = false;
									this.m_outPutItems[ 1 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 1;
								}
							}
							else
							{
								if ( this.m_isInstalledCTDBD == true )
								{
									this.BD.IsEnabled = false;
									this.m_outPutItems[ 5 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 5;
								}
								else
								{
									fileType = DISCTYPE_DVDVIDEO;
									this.DVDVIDEO.IsEnabled = false;
									this.m_outPutItems[ 1 ].Marked = true;
									this.CboOutPutType.SelectedIndex = 1;
								}
							}
							break;
						// CLICK TO DVD‹Ö~
						case ( DISCTYPE_CLICK2DVD ) :
							// ClickToDVD checks installation before IsCanInvokeApplication. On the
							// path without m_isInstalledCTDBD it uses row 4, right after the
							// ClickToDVD header at row 3.
							if ( this.m_isInstalledCToD == true )
							{
								if ( TemujinGenerator.IsCanInvokeApplication() == true )
								{
									if ( putFlag == true )
									{
										this.CLICKTODVD.IsEnabled = false;
										this.m_outPutItems[ 8 ].Marked = true;
										this.CboOutPutType.SelectedIndex = 8;
									}
									else
									{
										this.CLICKTODVD.IsEnabled = false;
										this.m_outPutItems[ 4 ].Marked = true;
										this.CboOutPutType.SelectedIndex = 4;
									}
								}
								else
								{
									if ( this.m_isInstalledCTDBD == true )
									{
										this.CLICKTODVD.IsEnabled = false;
										this.m_outPutItems[ 7 ].Marked = true;
										this.CboOutPutType.SelectedIndex = 7;
									}
									else
									{
										this.CLICKTODVD.IsEnabled = false;
										this.m_outPutItems[ 4 ].Marked = true;
										this.CboOutPutType.SelectedIndex = 4;
									}
								}
							}
							else
							{
								fileType = DISCTYPE_DVDVIDEO;
								this.DVDVIDEO.IsEnabled = false;
								this.m_outPutItems[ 1 ].Marked = true;
								this.CboOutPutType.SelectedIndex = 1;
							}
							break;
						// DVDVIDEO‹Ö~
						default :
							// Any other code disables DVD-Video and marks row 1.
							this.DVDVIDEO.IsEnabled = false;
							this.m_outPutItems[ 1 ].Marked = true;
							this.CboOutPutType.SelectedIndex = 1;
							break;
					}
				}
				// Žg—p‚·‚éOutputType‚Ìƒ{ƒ^ƒ“‚¾‚¯True‚É‚·‚é
				this.btnFile.IsChecked = false;
				// Only the disc button ends up checked, whichever row was chosen.
				this.btnDisc.IsChecked = true;
				this.btnDevice_Media.IsChecked = false;
			} 
			catch{}

		}
		/// <summary>
		/// ƒƒjƒ…[‚Ì“Ç‚ÝŽæ‚è(FILE—p)
		/// </summary>
		/// <param name="fileType"></param>
		private void FileMenuItemLoad(string fileType)
		{
			// Rebuilds the file pulldown for a code from "0" to "7". It selects a row from a
			// disabled MenuItem in menuFile or, if none is disabled, from the code. Rows are fixed
			// apart from DVgate+: 0 header, 1 MPEG-1, 2 MPEG-2, 3 MPEG-4, 4 DV-AVI, 5 MicroMV, 6
			// header, 7 HDV, 8 AVCHD. Rows 9 (header) and 10 (DVgate+) exist only when
			// m_isInstalledDVgatePlus is true, and FileHelp comes last.
			try
			{
				// ‹@”\‚ÌŠg’£‚ÌŠÇ—‚è‚´‚Æ‚É‚¸‚é‚à‚Ì
				Type item = typeof(System.Windows.Controls.MenuItem);
				// Stays empty unless a disabled file MenuItem is found.
				string itemTypeString = "";

				// MenuItem‚ð‚·‚×‚ÄíœB
				m_outPutItems.Clear();

				// FileType‚Ì‘I‘ð
				OutPutItem outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_13"),
					"", SpecialFeatures.FileHeader, "Header", "");
				// The list was cleared above, so the indices listed for this method start from
				// this header at row 0.
				this.m_outPutItems.Add(outPutItem);
				// MPEG-1
				outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_14"),
					"", SpecialFeatures.FileItem, "MPEG1",
					this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_1-1") );
				this.m_outPutItems.Add(outPutItem);
				// MPEG-2
				outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_15"),
					"", SpecialFeatures.FileItem, "MPEG2",
					this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_1-2") );
				this.m_outPutItems.Add(outPutItem);
				// MPEG-4
				outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_16"),
					"", SpecialFeatures.FileItem, "MPEG4",
					this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_1-3") );
				this.m_outPutItems.Add(outPutItem);
				// DV-AVI
				outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_18"),
					"", SpecialFeatures.FileItem, "DVAVI",
					this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_1-4") );
				this.m_outPutItems.Add(outPutItem);
				// MICROMV
				outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_19"),
					"", SpecialFeatures.FileItem, "MICROMV",
					this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_1-5") );
				this.m_outPutItems.Add(outPutItem);
				// Second header at row 6; HDV and AVCHD follow at rows 7 and 8.
				outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_20"), "",
					SpecialFeatures.FileHeader, "Header", "");
				this.m_outPutItems.Add(outPutItem);
				// HDV
				outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_21"),
					"", SpecialFeatures.FileItem, "HDV",
					this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_1-6") );
				this.m_outPutItems.Add(outPutItem);
				// AVCHD
				outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_22"),
					"", SpecialFeatures.FileItem, "AVCHD",
					this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_1-7") );
				this.m_outPutItems.Add(outPutItem);
				// The DVgate+ rows exist only when DVgate+ is installed, which is why code "7" has
				// a fallback below.
				if ( this.m_isInstalledDVgatePlus == true )
				{
					outPutItem = new OutPutItem(
						this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_23"), "",
						SpecialFeatures.FileHeader, "Header", "");
					this.m_outPutItems.Add(outPutItem);
					// DVGate+
					outPutItem = new OutPutItem(
						this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_24"),
						"", SpecialFeatures.FileItem, "DVGATE",
						this.stringLoader.GetString("EXP_DI-EXP00_FILE_RES_1-8") );
					this.m_outPutItems.Add(outPutItem);
				}
				// FileHelp is appended last, at row 9 without DVgate+ and row 11 with it.
				outPutItem = new OutPutItem(
					this.stringLoader.GetString("EXP_MW-EXP00_PULLDOWN_RES_25"),
					"", SpecialFeatures.FileButton, "FileHelp", "");
				this.m_outPutItems.Add(outPutItem);

				// ‘I‘ðƒŠƒXƒg‚ð•K—v‚ÈŠÇ—‚¾‚¯Item‚ðÝ’è‚·‚é‚æ‚¤‚É
				this.CboOutPutType.ItemsSource = this.m_outPutItems;
				// MenuItem‚ÌŽg—p•s‰Â‚ðeíÝ’è‚·‚é‚æ‚¤‚É
				foreach (Control menuItem in menuFile.Items)
				{
					// As in the disc menu, the last disabled MenuItem in menuFile decides
					// itemTypeString.
					if (item.Equals(menuItem.GetType()))
					{
						if ( menuItem.IsEnabled == false )
							itemTypeString = menuItem.Name;
					}
				}
				// If a disabled file menu item names a row, that row is marked and selected; a
				// name that matches no ItemType leaves every row unmarked.
				if ( itemTypeString.Trim() != "" )
				{
					for ( int num = 0 ; num < this.m_outPutItems.Count ; num++ )
					{
						if ( this.m_outPutItems[ num ].ItemType == itemTypeString )
						{
							this.m_outPutItems[ num ].Marked = true;
							this.CboOutPutType.SelectedIndex = num;
						}
					}
				}
				else
				{
					// outPutType‚ÉŠî‚Ã‚«Å‚à¡ê“I‚É‚È‚éString‚ð’T‚·
					switch ( fileType )
					{
						// DV-AVI‹Ö~
						case ( "0" ) :
							// With no disabled item, the code picks both the row and the menu item
							// to disable. For example, code "0" is DV-AVI at row 4 and code "4" is
							// HDV at row 7.
							this.DVAVI.IsEnabled = false;
							this.m_outPutItems[ 4 ].Marked = true;
							this.CboOutPutType.SelectedIndex = 4;
							break;
						// MPEG1‹Ö~
						case ( "1" ) :
							this.MPEG1.IsEnabled = false;
							this.m_outPutItems[ 1 ].Marked = true;
							this.CboOutPutType.SelectedIndex = 1;
							break;
						// MPEG2‹Ö~
						case ( "2" ) :
							this.MPEG2.IsEnabled = false;
							this.m_outPutItems[ 2 ].Marked = true;
							this.CboOutPutType.SelectedIndex = 2;
							break;
						// MMV‹Ö~
						case ( "3" ) :
							this.MICROMV.IsEnabled = false;
							this.m_outPutItems[ 5 ].Marked = true;
							this.CboOutPutType.SelectedIndex = 5;
							break;
						// HDVl‹Ö~
						case ( "4" ) :
							this.HDV.IsEnabled = false;
							this.m_outPutItems[ 7 ].Marked = true;
							this.CboOutPutType.SelectedIndex = 7;
							break;
						// AVCHD‹Ö~
						case ( "5" ) :
							this.AVCHD.IsEnabled = false;
							this.m_outPutItems[ 8 ].Marked = true;
							this.CboOutPutType.SelectedIndex = 8;
							break;
						// MPEG4‹Ö~
						case ( "6" ) :
							this.MPEG4.IsEnabled = false;
							this.m_outPutItems[ 3 ].Marked = true;
							this.CboOutPutType.SelectedIndex = 3;
							break;
						// DVGATE+‹Ö~
						case ( "7" ) :
							// DVGATE+ƒCƒ“ƒXƒg[ƒ‹‚ª–³‚¢ê‡‚Í
							if ( this.m_isInstalledDVgatePlus == true )
							{
								this.DVGATE.IsEnabled = false;
								// Row 10 exists only because the DVgate+ block was added above.
								this.m_outPutItems[ 10 ].Marked = true;
								this.CboOutPutType.SelectedIndex = 10;
							}
							else
							{
								// Without DVgate+, code "7" falls back to MPEG-2 at row 2, the
								// same as the default.
								this.MPEG2.IsEnabled = false;
								this.m_outPutItems[ 2 ].Marked = true;
								this.CboOutPutType.SelectedIndex = 2;
							}
							break;
						default :
							// Any unknown code disables MPEG-2 and selects row 2.
							this.MPEG2.IsEnabled = false;
							this.m_outPutItems[ 2 ].Marked = true;
							this.CboOutPutType.SelectedIndex = 2;
							break;
					}
				}
				// Žg—p‚·‚éOutputType‚Ìƒ{ƒ^ƒ“‚¾‚¯True‚É‚·‚é
				this.btnFile.IsChecked = true;
				// Only the file button ends up checked.
				this.btnDisc.IsChecked = false;
				this.btnDevice_Media.IsChecked = false;
			} 
			catch{}
		}
		#endregion


		#endregion
		#endregion

	}
}
