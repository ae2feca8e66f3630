/*
 * Static helpers that report whether either the left or right Ctrl key, or either Shift key, is
 * down, reading WPF's Keyboard state at call time.
 */
using System.Windows.Input;

namespace Exporter
{
	/// <summary>
	/// キーボードに関するヘルパ
	/// </summary>
	public class KeyBoardHelper
	{
		/// <summary>
		/// Ctrlキー判定
		/// </summary>
		/// <returns></returns>
		public static bool IsPressCtrlKey()
		{
			if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Same check for the two Shift keys.
		/// </summary>
		public static bool IsPressShitKey()
		{
			if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
			{
				return true;
			}

			return false;
		}
	}
}
