/*
 * Trims surrounding whitespace from a string and passes null through unchanged.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal static class StringHelper
	{
		public static string TrimOrNull(string value)
		{
			if (value == null)
			{
				return null;
			}
			return value.Trim();
		}
	}
}
