using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace ImporterWrapper
{
	/// <summary>
	/// A placeholder type with no state or behaviour.
	/// </summary>
	public class CActivateWindow
	{
		public CActivateWindow()
		{
		}
	}
}
