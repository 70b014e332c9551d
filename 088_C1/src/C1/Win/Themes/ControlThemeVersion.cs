/*
 * Holds two fixed version strings, Min and Current, as static read-only fields.
 */
namespace C1.Win.Themes
{
	internal class ControlThemeVersion
	{
		public ControlThemeVersion()
		{
		}

		public static readonly string Min = "1.1.1 5.0.20141.30";

		public static readonly string Current = "1.1 5.0.20141.30";
	}
}
