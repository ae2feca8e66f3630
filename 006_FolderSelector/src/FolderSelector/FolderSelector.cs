/*
 * Helpers for a WPF folder-selection UI: they run delegates on a dispatcher's thread, read Windows
 * shell icons through shell32 and user32 P/Invoke, convert them into WPF BitmapImage objects, find
 * the pictures and videos folders next to My Documents, load localized strings, and cache one
 * folder's icon. GetIcon is the central icon path, and GetBitmap turns its System.Drawing result
 * into a BitmapImage by way of PNG. FetchSpecialFolder and FetchFolderBitmap both chain GetIcon,
 * ToBitmap and GetBitmap. FetchSpecialFolder's icon properties stay null until
 * FetchSpecialFolderInfo has found both folders.
 */
using System;



using System.Collections.ObjectModel;

using System.IO;

using System.Windows.Forms;


using System.Windows;
using System.Windows.Controls;

using System.Drawing;

using System.Runtime.InteropServices;



using FolderWatchWrapper;
using System.Text;

using UICommon;
using FolderSelector;
using System.Globalization;


namespace FolderSelector
{
	internal static class InvokeUIFunClass
	{
		public delegate object DelUIFun(object[] pm);

		/// <summary>
		/// Runs delFun synchronously in every case: directly when there is no dispatcher or the
		/// caller is already on its thread, otherwise through Dispatcher.Invoke at Background
		/// priority, which blocks until the delegate finishes and returns its result.
		/// </summary>
		public static object InvokeUIFun(System.Windows.Threading.Dispatcher dispatcher, DelUIFun delFun, params object[] pm)
		{
			object ret = null;
			if (dispatcher != null)
			{
				if (dispatcher.CheckAccess())
				{
					ret = delFun(pm);
				}
				else
				{
					ret = dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, delFun, pm);
				}
			}
			else
			{
				ret = delFun(pm);
			}
			return ret;
		}

		/// <summary>
		/// Unlike InvokeUIFun, when marshalling is needed this returns the queued
		/// DispatcherOperation rather than delFun's result. Only a caller already on the dispatcher
		/// thread, or one passing no dispatcher, gets the delegate's return value.
		/// </summary>
		public static object BeginInvokeUIFun(System.Windows.Threading.Dispatcher dispatcher, DelUIFun delFun, params object[] pm)
		{
			object ret = null;
			if (dispatcher != null)
			{
				if (dispatcher.CheckAccess())
				{
					ret = delFun(pm);
				}
				else
				{
					ret = dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, delFun, pm);
				}
			}
			else
			{
				ret = delFun(pm);
			}
			return ret;
		}
	}//end class

	/// <summary>
	/// Error codes.  This list is very incomplete.
	/// </summary>
	public class ERRORCODE
	{
		/// <summary>
		/// Catastrophic error. 
		/// </summary>
		public static readonly UInt32 E_UNEXPECTED = 0x8000FFFF;

		/// <summary>
		/// Success. 
		/// </summary>
		public static readonly UInt32 S_OK = 0x00000000;

		/// <summary>
		/// No error. 
		/// </summary>
		public static readonly UInt32 NOERROR = 0x00000000;
	}

	public class ExtractIcons
	{
		[StructLayout(LayoutKind.Sequential)]
		private struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			/// <summary>
			/// The fixed sizes set the struct's marshalled layout, and GetIcon passes
			/// Marshal.SizeOf of this struct as cbFileInfo.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;

			/// <summary>
			/// The parameter is unused; the constructor only sets every field to zero or an empty
			/// string before the struct is passed by ref to SHGetFileInfo.
			/// </summary>
			public SHFILEINFO(bool b)
			{
				hIcon = IntPtr.Zero; iIcon =0; dwAttributes =0; szDisplayName = ""; szTypeName ="";
			}
		};

		private enum SHGFI
		{
			SHGFI_ICON = 0x000000100,     // get icon
			SHGFI_DISPLAYNAME = 0x000000200,     // get display name
			SHGFI_TYPENAME = 0x000000400,     // get type name
			SHGFI_ATTRIBUTES = 0x000000800,     // get attributes
			SHGFI_ICONLOCATION = 0x000001000,     // get icon location
			SHGFI_EXETYPE = 0x000002000,     // return exe type
			SHGFI_SYSICONINDEX = 0x000004000,     // get system icon index
			SHGFI_LINKOVERLAY = 0x000008000,     // put a link overlay on icon
			SHGFI_SELECTED = 0x000010000,     // show icon in selected state
			SHGFI_ATTR_SPECIFIED = 0x000020000,     // get only specified attributes
			SHGFI_LARGEICON = 0x000000000,     // get large icon
			SHGFI_SMALLICON = 0x000000001,     // get small icon
			SHGFI_OPENICON = 0x000000002,     // get open icon
			SHGFI_SHELLICONSIZE = 0x000000004,     // get shell size icon
			SHGFI_PIDL = 0x000000008,     // pszPath is a pidl
			SHGFI_USEFILEATTRIBUTES = 0x000000010,     // use passed dwFileAttribute
		};

		[DllImport("shell32", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes,
			ref SHFILEINFO sfi, uint cbFileInfo, SHGFI uFlags);

		/// <summary>
		/// With nIcons set to 1, each output array needs only one element, one for the large icon
		/// handle and one for the small.
		/// </summary>
		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern uint ExtractIconEx(String lpszFile, int nIconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, uint nIcons);


		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool DestroyIcon(IntPtr hIcon);

		/// <summary>
		/// Copies the small icon that ExtractIconEx gave into an icon that owns its handle, then
		/// destroys both extracted handles.
		/// </summary>
		private static Icon TakeSmallIcon(IntPtr[] tx, IntPtr[] ty)
		{
			Icon icon = Icon.FromHandle(ty[0]).Clone() as Icon;
			DestroyIcon(tx[0]);
			DestroyIcon(ty[0]);
			return icon;
		}

		public static System.Drawing.Icon GetIcon(string strPath, bool selected)
		{
			System.Drawing.Icon icon = null;
			try
			{
				if (strPath.StartsWith(@"\\"))
				{
					IntPtr[] tx = new IntPtr[1];
					IntPtr[] ty = new IntPtr[1];
					// Example: "\\server\share\dir" trims to "server\share\dir" and splits into 3
					// parts, so index 3 is used. "\\server\share" gives 2 parts and index 275, and
					// "\\server" gives 1 part and index 15.
					string[] part = strPath.Trim(new char[] { '\\' }).Split(new char[] { '\\' });

					if (part.Length > 2)
						ExtractIconEx("" + Environment.SystemDirectory + "\\shell32.dll", 3, tx, ty, 1);
					else if (part.Length == 2)
						ExtractIconEx("" + Environment.SystemDirectory + "\\shell32.dll", 275, tx, ty, 1);
					else
						ExtractIconEx("" + Environment.SystemDirectory + "\\shell32.dll", 15, tx, ty, 1);
					icon = TakeSmallIcon(tx, ty);
				}
				else
				{
					SHFILEINFO shfi = new SHFILEINFO(true);
					int size = Marshal.SizeOf(shfi);
                    SHGFI type;
                    // When selected, SHGFI_OPENICON asks for the open variant of the small icon.
                    if (!selected)
                        type = SHGFI.SHGFI_ICON | SHGFI.SHGFI_SMALLICON;
                    else
                        type = SHGFI.SHGFI_ICON | SHGFI.SHGFI_SMALLICON | SHGFI.SHGFI_OPENICON;

					SHGetFileInfo(strPath, 256, ref shfi, (uint)size, type);
					// A zero handle means the shell returned no icon for this path, so the code
					// falls back to icon index 3, the index that GetStandardFolderIcon uses for
					// its closed icon.
					if (shfi.hIcon != IntPtr.Zero)
					{
						icon = Icon.FromHandle(shfi.hIcon).Clone() as Icon;
						DestroyIcon(shfi.hIcon);
					}
					else
					{
						IntPtr[] tx = new IntPtr[1];
						IntPtr[] ty = new IntPtr[1];
						ExtractIconEx("" + Environment.SystemDirectory + "\\shell32.dll", 3, tx, ty, 1);
						icon = TakeSmallIcon(tx, ty);
					}
				}
			}
			catch (Exception) { }
			return icon;
		}



		/// <summary>
		/// Icon index 3 is used when beCloseIcon is true and index 4 otherwise. Any failure returns
		/// null.
		/// </summary>
		public static System.Windows.Media.Imaging.BitmapImage GetStandardFolderIcon(bool beCloseIcon)
		{
			try
			{
				IntPtr[] tx = new IntPtr[1];
				IntPtr[] ty = new IntPtr[1];

				if(beCloseIcon)
					ExtractIconEx("" + Environment.SystemDirectory + "\\shell32.dll", 3, tx, ty, 1);
				else
					ExtractIconEx("" + Environment.SystemDirectory + "\\shell32.dll", 4, tx, ty, 1);//open icon

				Icon icon = TakeSmallIcon(tx, ty);
				return GetBitmap(icon.ToBitmap());
			}
			catch (Exception)
			{
				return null;
			}
		}



		/// <summary>
		/// The bitmap is encoded as PNG, copied into a second stream and rewound to position 0 so
		/// that the decoder reads from the start. That stream becomes the BitmapImage's
		/// StreamSource.
		/// </summary>
		public static System.Windows.Media.Imaging.BitmapImage GetBitmap(System.Drawing.Bitmap bmp)
		{
			if (bmp != null)
			{
				System.IO.MemoryStream ms = new System.IO.MemoryStream();
				System.IO.MemoryStream ms2 = new System.IO.MemoryStream();
				bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
				ms.WriteTo(ms2);
				ms2.Position = 0;

				System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
				bitmapImage.BeginInit();
				bitmapImage.StreamSource = ms2;
				bitmapImage.EndInit();

				return bitmapImage;
			}
			return null;
		}

		/// <summary>
		/// Returns the small version of shell32 icon 34, or null if extraction throws.
		/// </summary>
		public static Icon GetDesktopIcon()
		{
			try
			{
				IntPtr[] tx = new IntPtr[1];
				IntPtr[] ty = new IntPtr[1];
				ExtractIconEx("" + Environment.SystemDirectory + "\\shell32.dll", 34, tx, ty, 1);
				return TakeSmallIcon(tx, ty);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}//end class


	public class FetchSpecialFolder
	{
		private Shell32.Shell shell32 = new Shell32.ShellClass();
		private ShellFolder docfolder = ShellFolder.MyDocuments;
		private ShellFolder picfolder = ShellFolder.MyPictures;
		private string picturepath = null;
		private string picturename = null;
		private string videopath = null;
		private string videoname = null;
		private Shell32.Folder document = null;
		private Shell32.Folder picdocument = null;
		private System.Windows.Media.Imaging.BitmapImage pictureIcon = null;
		private System.Windows.Media.Imaging.BitmapImage videoIcon = null;

		private bool bInit = false;

		public string PICTUREFOLDERPATH
		{
			get
			{
				return picturepath;
			}
		}

		public string PICTUREFOLDERNAME
		{
			get
			{
				return picturename;
			}
		}

		public string VIDEOFOLDERPATH
		{
			get
			{
				return videopath;
			}
		}

		public string VIDEOFOLDERNAME
		{
			get
			{
				return videoname;
			}
		}

		public System.Windows.Media.Imaging.BitmapImage PICTUREICON
		{
			get
			{
				if (bInit)
					return pictureIcon;
				else
					return null;
			}
		}

		public System.Windows.Media.Imaging.BitmapImage VIDEOICON
		{
			get
			{
				if (bInit)
					return videoIcon;
				else
					return null;
			}
		}

		/// <summary>
		/// Resolves the My Documents and My Pictures shell namespaces through COM.
		/// FetchSpecialFolderInfo uses both.
		/// </summary>
		public FetchSpecialFolder()
		{
			document = shell32.NameSpace(docfolder);
			picdocument = shell32.NameSpace(picfolder);
		}

		/// <summary>
		/// Walks the items in the folder above My Documents. A videos match is made by a path
		/// ending in "My Videos" or "Videos", and a pictures match by an item name equal to the
		/// pictures folder's Title. A later match overwrites an earlier one.
		/// </summary>
		public bool FetchSpecialFolderInfo()
		{
			bool foundVideos = false;
			bool foundPictures = false;
			foreach (Shell32.FolderItem item in document.ParentFolder.Items())
			{
				if ((item.Path.EndsWith("My Videos")) || (item.Path.EndsWith("Videos")))
				{
					videopath = item.Path;
					videoname = item.Name;
					foundVideos = true;
					videoIcon = ExtractIcons.GetBitmap(ExtractIcons.GetIcon(item.Path, false).ToBitmap());
				}
				if (item.Name == picdocument.Title)
				{
					picturepath = item.Path;
					picturename = item.Name;
					foundPictures = true;
					pictureIcon = ExtractIcons.GetBitmap(ExtractIcons.GetIcon(item.Path, false).ToBitmap());
				}
			}
			// Returns true only when both folders were found. The same flag gates the two icon
			// properties, but the path and name properties still return whatever was found when it
			// is false.
			bInit = foundVideos && foundPictures;
			return bInit;
		}
	}//end class

	class StringLoader
	{
		System.Resources.ResourceManager myResourceManager;
		System.Globalization.CultureInfo myCultureInfo;

		public StringLoader()
		{
			// Looks up resources with base name "folderselector" in the StringTables folder under
			// the application base directory, using the culture from UICommon.Localize.
			myResourceManager = System.Resources.ResourceManager.CreateFileBasedResourceManager("folderselector", AppDomain.CurrentDomain.BaseDirectory + "StringTables", null);
			myCultureInfo = UICommon.Localize.GetCultureInfo();
		}

		public string GetString(string param)
		{
			// ResourceManager.GetString returns null when the key is missing.
			return myResourceManager.GetString(param, myCultureInfo);
		}

		public StringLoader GetStringLoader
		{
			get
			{
				// Exposes the instance itself, so a binding can reach GetString through a
				// property.
				return this;
			}
		}
	}//end class

	/// <summary>
	/// An ObservableCollection that raises change notifications, so a bound list updates when
	/// history folders are added or removed.
	/// </summary>
	class LoadHistoryFolders : ObservableCollection<LoadHistoryFolder>
	{
        public LoadHistoryFolders(){}
	}//end class
	class FetchFolderBitmap
	{
		private string m_path = string.Empty;
		private System.Windows.Media.Imaging.BitmapImage m_bitmapIcon;

		public FetchFolderBitmap(string path)
		{
			m_path = path;
		}
		/// <summary>
		/// Returns false for a null or empty path without trying. Otherwise it returns true when
		/// the icon was built. On failure, including a null icon from GetIcon, m_bitmapIcon keeps
		/// its previous value, which starts as null.
		/// </summary>
		public bool GetBitmapIcon()
		{
			bool bSucceed;
			if(! string.IsNullOrEmpty(m_path))
			{
				try
				{
					m_bitmapIcon = ExtractIcons.GetBitmap(ExtractIcons.GetIcon(m_path, false).ToBitmap());
					bSucceed = true;
				}
				catch
				{
					bSucceed = false;
				}
			}
			else
				return false;
			return bSucceed;
		}

		public string Path
		{
			get
			{
				return m_path;
			}
		}

		public System.Windows.Media.Imaging.BitmapImage BitmapIcon
		{
			get
			{
				return m_bitmapIcon;
			}
		}
	}//end class
}
