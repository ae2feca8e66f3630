/*
 * Hidden, zero-size window that serves only as a Win32 message target. Once loaded, it hooks its
 * HWND's message processing. SetMessageWindowHandle then writes that handle into a shared file map
 * through CFileMapWrapper, unless a map already exists, and closing the window releases the map.
 * MessageProc passes the WM_COPYDATA payload to ExporterAppMgr.SetCommandLine, while WM_ACTIVIATE
 * passes an empty string.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using ExporterWrapper;
using System.Windows.Threading;
using OnimushaUICommon;
using System.Runtime.InteropServices;

namespace Exporter
{
	/// <summary>
	/// メッセージを受け取るためのクラス
	/// </summary>
	public class GetMessageWindow : Window
	{
		/// <summary>
		/// WM_COPYDATAダイアログメッセージ
		/// </summary>
		private const Int32 WM_COPYDATA = 0x004a;
		/// <summary>
		/// WM_ACTIVIATEダイアログメッセージ
		/// </summary>
		private const Int32 WM_ACTIVIATE= 0x0401;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetMessageWindow()
		{
			this.WindowStyle = WindowStyle.None;
			this.Visibility = Visibility.Hidden;
			this.Height = 0;
			this.Width = 0;
			// A Left of Int32.MinValue puts the window far off-screen; together with no style,
			// zero size and Hidden, it is never seen.
			this.Left = Int32.MinValue;

			this.Loaded += new RoutedEventHandler(GetMessageWindow_Loaded);
		}
		/// <summary>
		/// ウィンドウロード
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void GetMessageWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// The hook needs a real HWND, which exists only after the window is created, so it is
			// added on Loaded rather than in the constructor.
			WindowInteropHelper helper = new WindowInteropHelper(this);
			HwndSource source = HwndSource.FromHwnd(helper.Handle);
			source.AddHook(MessageProc);
		}
		/// <summary>
		/// FileMap作成
		/// </summary>
		public void SetMessageWindowHandle()
		{
			// Handle is IntPtr.Zero until the window's HWND exists, so call this only after the
			// window has been created.
			WindowInteropHelper helper = new WindowInteropHelper(this);
			//2回以上立ち上げた時のために存在チェック
			if (false == CFileMapWrapper.IsFileMapExist())
			{
				CFileMapWrapper.SetFileMapContent(helper.Handle.ToInt32());
			}
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		/// <param name="e"></param>

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// The file map is released on every close request, before base.OnClosing raises the
			// Closing event.
			CFileMapWrapper.Release();

			base.OnClosing(e);
		}
		/// <summary>
		/// メッセージ取得
		/// </summary>
		/// <param name="hwnd"></param>
		/// <param name="msg"></param>
		/// <param name="wParam"></param>
		/// <param name="lParam"></param>
		/// <param name="handled"></param>
		/// <returns></returns>
		private IntPtr MessageProc(System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled)
		{

			switch ((Int32)msg)
			{
				
				//コピーされた時
				case WM_COPYDATA:
				{
					//COPYDATASTRUCT　が格納されています。
					WindowManager.COPYDATASTRUCT structData= new WindowManager.COPYDATASTRUCT();
					// lParam points to a COPYDATASTRUCT in the sender's memory that is valid only
					// while the message is processed, so it is copied into a managed struct here.
					structData = (WindowManager.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(WindowManager.COPYDATASTRUCT));
					//Lock,UnLockを必要はない 同期が装備されている
					ExporterAppMgr.GetExporterAppMgr().SetCommandLine(structData.lpData);
					// Only WM_COPYDATA is marked handled; WM_ACTIVIATE and every other message
					// continue to default processing.
					handled = true;
				}
				break;
				case WM_ACTIVIATE:
				{
					ExporterAppMgr.GetExporterAppMgr().SetCommandLine(string.Empty);
				}
				break;
			}


			// Zero is returned for every message, including the handled one.
			return IntPtr.Zero;
		}

	}
}
