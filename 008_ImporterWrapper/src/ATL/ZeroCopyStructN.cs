/*
 * Four-byte native struct with no managed fields; assignment and reset both take pointers and hand
 * the work to Module1 helpers, so callers need pinned or native memory.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace ATL
{
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[MiscellaneousBits(64)]
	[NativeCppClass]
	[DebugInfoInPDB]
	internal struct ZeroCopyStructN
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructN(ZeroCopyStructN* target, ZeroCopyStructN* source)
		{
			Module1.CopyZeroCopyStructN(target, source);
		}

		[SpecialName]
		public unsafe static void ResetZeroCopyStructN(ZeroCopyStructN* target)
		{
			Module1.ResetZeroCopyStructNCore(target);
		}
	}
}
