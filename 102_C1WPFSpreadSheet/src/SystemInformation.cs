/*
 * Fixed UI constants shared as statics: link colors, scroll bar sizes, a smooth-scroll step,
 * double-click time and distance, and an auto-search reset delay.
 */
using System.Windows.Media;

namespace C1.WPF.SpreadSheet
{
	//////////////////////////////////////////////////////////////////////

	#region SystemInformation

	internal class SystemInformation
	{
		#region Misc constants

		public static readonly Color LinkColor = Colors.Blue;
		public static readonly Color VisitedLinkColor = Colors.Purple;

		public const int VerticalScrollBarWidth = 18;
		public const int HorizontalScrollBarHeight = 18;
		public const double SmoothScrollStep = 0.15;

		public const int DoubleClickTime = 400;
		public const double DoubleClickDistance = 4;

		public const int AutoSearchResetDelay = 400;

		#endregion
	}

	#endregion
}
