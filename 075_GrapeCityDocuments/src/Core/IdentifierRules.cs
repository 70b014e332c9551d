/*
 * Classifies characters for identifiers: a hyphen, an underscore or a letter may start one, and
 * digits are also allowed after the start.
 */
using System;

namespace GrapeCity.Documents.Core
{
	internal static class IdentifierRules
	{
		public static bool IsIdentifierChar(char c)
		{
			if (c == '-' || c == '_')
			{
				return true;
			}
			return System.Char.IsLetterOrDigit(c);
		}

		public static bool IsIdentifierStart(char c)
		{
			if (c == '-' || c == '_')
			{
				return true;
			}
			return System.Char.IsLetter(c);
		}
	}
}
