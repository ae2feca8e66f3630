/*
 * Declares native struct shells in the std namespace with no managed fields; each one exposes a
 * single static assignment taking target and source pointers. Only A and F forward the copy to
 * Module1 helpers. For B through E and G through M the assignment body is empty, so assigning
 * leaves the target's bytes as they were.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace std
{
	/// <summary>
	/// Assignment hands the byte copy to Module1.CopyZeroCopyStructA, so target and source must
	/// point at valid native memory.
	/// </summary>
	[MiscellaneousBits(64)]
	[NativeCppClass]
	[DebugInfoInPDB]
	internal struct ZeroCopyStructA
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructA(ZeroCopyStructA* target, ZeroCopyStructA* source)
		{
			Module1.CopyZeroCopyStructA(target, source);
		}
	}

	/// <summary>
	/// Assigning does nothing; neither pointer is read, so passing null does not fail here.
	/// </summary>
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	[NativeCppClass]
	internal struct ZeroCopyStructB
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructB(ZeroCopyStructB* target, ZeroCopyStructB* source)
		{
		}
	}

	[DebugInfoInPDB]
	[NativeCppClass]
	[MiscellaneousBits(64)]
	internal struct ZeroCopyStructC
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructC(ZeroCopyStructC* target, ZeroCopyStructC* source)
		{
		}
	}

	[NativeCppClass]
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	internal struct ZeroCopyStructD
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructD(ZeroCopyStructD* target, ZeroCopyStructD* source)
		{
		}
	}

	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	[NativeCppClass]
	internal struct ZeroCopyStructE
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructE(ZeroCopyStructE* target, ZeroCopyStructE* source)
		{
		}
	}

	/// <summary>
	/// As with A, assignment forwards to a Module1 helper, here CopyZeroCopyStructF.
	/// </summary>
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[NativeCppClass]
	internal struct ZeroCopyStructF
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructF(ZeroCopyStructF* target, ZeroCopyStructF* source)
		{
			Module1.CopyZeroCopyStructF(target, source);
		}
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct ZeroCopyStructG
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructG(ZeroCopyStructG* target, ZeroCopyStructG* source)
		{
		}
	}

	[NativeCppClass]
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	internal struct ZeroCopyStructH
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructH(ZeroCopyStructH* target, ZeroCopyStructH* source)
		{
		}
	}

	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	[NativeCppClass]
	internal struct ZeroCopyStructI
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructI(ZeroCopyStructI* target, ZeroCopyStructI* source)
		{
		}
	}

	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	[NativeCppClass]
	internal struct ZeroCopyStructJ
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructJ(ZeroCopyStructJ* target, ZeroCopyStructJ* source)
		{
		}
	}

	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	[NativeCppClass]
	internal struct ZeroCopyStructK
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructK(ZeroCopyStructK* target, ZeroCopyStructK* source)
		{
		}
	}

	[NativeCppClass]
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	internal struct ZeroCopyStructL
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructL(ZeroCopyStructL* target, ZeroCopyStructL* source)
		{
		}
	}

	/// <summary>
	/// The last shell; like B through L except F, its assignment leaves the target unchanged.
	/// </summary>
	[MiscellaneousBits(64)]
	[NativeCppClass]
	[DebugInfoInPDB]
	internal struct ZeroCopyStructM
	{
		[SpecialName]
		public unsafe static void AssignZeroCopyStructM(ZeroCopyStructM* target, ZeroCopyStructM* source)
		{
		}
	}
}
