using ImporterWrapper;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The module-level helpers the importer classes call (the rest of Module1, the std::map layout code in
/// Module1.cs, is not built: its registry is CVirtualWndWrapper's observer dictionary).
/// </summary>
internal partial class Module1
{
	internal unsafe static void* @new(uint size)
	{
		return (void*)Marshal.AllocHGlobal((int)size);
	}

	internal unsafe static void delete(void* block)
	{
		Marshal.FreeHGlobal((IntPtr)block);
	}

	internal unsafe static void DestructDcfCallback(CDCFCallback* callback)
	{
		if (callback->observer.IsAllocated)
		{
			callback->observer.Free();
		}
	}

	/// <summary>
	/// The engine stand-in keeps no module-wide resources: each importer owns its copy job.
	/// </summary>
	internal static void ReleaseDiscImporterResources()
	{
	}
}

/// <summary>
/// The native callback adapters: each holds the managed callback the caller attached (a gcroot, here a GCHandle).
/// </summary>
internal struct CDCFCallback
{
	internal GCHandle observer;
}

internal struct CIAnalogCallbackImpl
{
	internal GCHandle observer;
}

internal struct CDiscEventObserverImpl
{
	internal GCHandle observer;
}

internal struct CDLNACallbackImpl
{
	internal GCHandle observer;
}

internal static class NativeCallback
{
	/// <summary>Allocates an adapter holding the observer (the C++ "new CXxxCallback(observer)").</summary>
	internal unsafe static T* Create<T>(object observer) where T : unmanaged
	{
		T* callback = (T*)Module1.@new((uint)sizeof(T));
		*(GCHandle*)callback = GCHandle.Alloc(observer);
		return callback;
	}

	internal unsafe static object Target(void* callback)
	{
		return callback == null ? null : ((GCHandle*)callback)->Target;
	}

	internal unsafe static void Free(void* callback)
	{
		if (callback != null)
		{
			GCHandle handle = *(GCHandle*)callback;
			if (handle.IsAllocated)
			{
				handle.Free();
			}
			Module1.delete(callback);
		}
	}
}
