/*
 * Progress record with percentage, remaining time, file counts, an image buffer and file names.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace ImporterWrapper
{
	public class ProgressInfo
	{
		public uint percentage;
		public uint remainedTime;
		public uint passedCounts;
		public uint totalCounts;
		public Array imageBuffer;
		public string filename;
		public string thumbFileName;
	}
}
