/*
 * Maps setting strings to WrapMode and TextJustify values by case-insensitive exact comparison,
 * with word wrap and automatic justification as the defaults.
 */
using System;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	public class Converters
	{
		public static WrapMode WrapModeFromString(string wrapMode)
		{
			// Null, empty or any unrecognised string falls through to the default instead of
			// throwing.
			if (string.Equals(wrapMode, "nowrap", StringComparison.InvariantCultureIgnoreCase))
				return WrapMode.NoWrap;
			if (string.Equals(wrapMode, "charwrap", StringComparison.InvariantCultureIgnoreCase))
				return WrapMode.CharWrap;

			return WrapMode.WordWrap;
		}
		public static TextJustify TextJustifyFromString(string textJustify)
		{
			if (string.Equals(textJustify, "distribute", StringComparison.InvariantCultureIgnoreCase))
				return TextJustify.Distribute;
			if (string.Equals(textJustify, "distributealllines", StringComparison.InvariantCultureIgnoreCase))
				return TextJustify.DistributeAllLines;

			return TextJustify.Auto;
		}
	}
}
