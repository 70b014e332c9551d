/*
 * Turns a language name into a CultureInfo, returning the current culture object itself on an
 * exact name match and widening a neutral culture to a specific one.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class CultureUtils
	{
		public static CultureInfo DefaultCulture => CultureInfo.CurrentCulture;

		public static CultureInfo CultureFromLanguage(string languageName)
		{
			if (string.IsNullOrEmpty(languageName))
				return null;

			if (languageName == DefaultCulture.Name)
				return DefaultCulture;

			CultureInfo result = null;
			try
			{
				result = new CultureInfo(languageName);
				if (result.IsNeutralCulture)
					result = CultureInfo.CreateSpecificCulture(result.Name);
			}
			catch (ArgumentException)
			{
				// An unknown or malformed name is logged and null is returned, so callers must
				// supply their own fallback.
				Trace.TraceError("Invalid language specified ({0}).", languageName);
			}

			return result;
		}
	}
}
