/*
 * A variant with the FNC1 prefix that reports FNC1 support and, before encoding, removes carriage
 * returns and turns each line feed into U+2000.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class Gs1Code128 : Fnc1PrefixedCode128
	{
		protected override string PreprocessValue(string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				return value.Replace("\r", "").Replace('\n', '\u2000');
			}
			return value;
		}

		public override bool HasFnc1Support
		{
			get { return true; }
		}

		public Gs1Code128()
		{
		}
	}
}
