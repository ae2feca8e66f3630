/*
 * Copy progress record; CIDCFImporterWrapper fills percentage in tenths.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace ImporterWrapper
{
	public class ProgressInTime
	{
		public uint percentage;
		public uint passedCounts;
		public uint totalCounts;
	}
}
