/*
 * Exposes DDFormat's named-format and general format routines under this namespace while hiding
 * them from editors. Return values and ref or out results come straight from DDFormat.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using DataDynamics.JaldaFen;

namespace GrapeCity.QuaveRen.Controls
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class TextFormat
	{
		public static bool FormatNamed(object expression, string style, CultureInfo culture, ref string returnValue, ref object convertedExpression, ref string convertedStyle)
		{
			return DDFormat.FormatNamed(expression, style, culture, ref returnValue, ref convertedExpression, ref convertedStyle);
		}

		public static string Format(object expression, string style, CultureInfo culture, out IDictionary<int, string> spaceDic)
		{
			return DDFormat.Format(expression, style, culture, out spaceDic);
		}
	}
}
