using System;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Source scans of the report conversion: Report.IsCodeBased uses them to find the body of a class
	/// deriving from the old SectionReport and to tell whether it still assigns plain numbers to corner radii.
	/// </summary>
	internal static class GcReportConverter
	{
		static readonly Regex CSharpImplicitAssignment = new Regex(@"\.(Radius|RoundingRadius)\s*=\s*\d*\.?\d+[Ff]?\s*;");
		static readonly Regex VbImplicitAssignment = new Regex(@"\.(Radius|RoundingRadius)\s*=\s*\d*\.?\d+[Ff!]?\s*(\r|\n|$)", RegexOptions.IgnoreCase | RegexOptions.Multiline);

		/// <summary>
		/// Finds the type's name as a whole word in code from start on and gives the index just past it,
		/// or -1 when it does not occur.
		/// </summary>
		public static int ScanType(Type type, string code, int start)
		{
			var name = type.Name;
			for (var i = code.IndexOf(name, start, StringComparison.Ordinal); i != -1; i = code.IndexOf(name, i + 1, StringComparison.Ordinal))
			{
				var end = i + name.Length;
				if ((i == 0 || !IsIdentifierChar(code[i - 1])) && (end == code.Length || !IsIdentifierChar(code[end])))
					return end;
			}
			return -1;
		}

		/// <summary>
		/// Whether code assigns a plain number to a Radius or RoundingRadius member (C#, or VB when csharp
		/// is false): the corner radius is a CornersRadius now, which the old number converted to implicitly.
		/// </summary>
		public static bool ContainsImplicitAssignment(string code, bool csharp)
		{
			return (csharp ? CSharpImplicitAssignment : VbImplicitAssignment).IsMatch(code);
		}

		static bool IsIdentifierChar(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_';
		}
	}
}
