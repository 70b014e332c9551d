/*
 * Holds two read-only static strings, Min and Current, for the control theme.
 */
namespace C1.Win.Themes
{
	internal class ControlThemeVersion3
	{
		public static readonly string Min = "1.0 5.0.20133.12";
		public static readonly string Current = "1.1 5.0.20141.20";
	}
}
