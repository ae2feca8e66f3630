using System;
using System.Linq;
using System.Runtime.InteropServices;
using ExporterWrapper;
using CommonWrapper;

namespace ExporterWrapper
{
    /// <summary>
    /// Wraps a native editor instance created in the constructor; Release, Dispose and the
    /// finalizer all funnel into freeing that one pointer.
    /// </summary>
    public partial class CEditorWrapper : IPlayControl, IDisposable
    {
        public static uint STATE_PLAY = 1;
        public static uint STATE_PAUSE = 2;
        public static uint STATE_STOP = 3;
        
        public static uint M_DRP_NO_ERROR = 0;

        /// <summary>
        /// Holds one of STATE_PLAY, STATE_PAUSE or STATE_STOP.
        /// </summary>
        private uint m_state ;//play, pause, stop
        unsafe private IFileEditor* editor;
        unsafe public CEditorWrapper()
        {
            // A null return leaves the wrapper without an editor; the release paths check for null
            // before calling native code.
            editor = CreateEditorNative();
        }

        // The engine's CreateEditor export, served by the stand-in (stubs/ExporterEngine).
        unsafe private static IFileEditor * CreateEditorNative() { return EXPORTERSONYPC.CreateEditor(); }

        unsafe private void ReleaseEditor()
        {
            // Setting the pointer to null after release makes repeated calls from Release, Dispose
            // or the finalizer do nothing.
            if (editor != null)
            {
                ReleaseEditorNative(editor);
                editor = null;
            }                      
        }
        unsafe private void ReleaseEditorWrapper()
        {
        }
        public void ClearMovieFiles()
        {
        }

        unsafe private static void ReleaseEditorNative(IFileEditor* pFileEditor) { EXPORTERSONYPC.ReleaseEditor(pFileEditor); }

        unsafe public void Release()
        {
            if (editor != null)
            {
                ReleaseEditorNative(editor);
                editor = null;
            }            
        }

		// Managed string(UNICODE) to unmanaged string(UNICODE)
		unsafe private ushort* GetUnmanagedString(String s)
        {
            ushort* ptr = null;
			try {
				// StringToHGlobalAuto allocates unmanaged memory that the caller must free with
				// Marshal.FreeHGlobal; on a caught exception the result stays null.
				ptr = (ushort *)Marshal.StringToHGlobalAuto(s).ToPointer();
            }
            catch (ArgumentException)
            {
            }
            catch (OutOfMemoryException)
            {                
            }
            return ptr;
        }

		// Destructor, clean up unmanaged resources here
		~CEditorWrapper()
		{
			Dispose(false);
		}

        protected virtual void Dispose(bool disposing)
        {
			// Both a direct Dispose() and the finalizer free the native editor; after a Release
			// there is nothing left to free.
			ReleaseEditor();
        }

        public void Dispose()
        {
            // The editor is freed here, so the finalizer's ReleaseEditor call is not needed.
            Dispose(true);

            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }


    }
}
