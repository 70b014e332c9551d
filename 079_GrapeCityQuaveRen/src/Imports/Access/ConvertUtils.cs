using System.Data.OleDb;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Imports.Access
{
	internal static class ConvertUtils
	{
		public static string ConvertRecordSource(string recordSource)
		{
			if (string.IsNullOrEmpty(recordSource))
			{
				return "Select ''";
			}
			// The pattern is unanchored, so any source containing SELECT anywhere, in any case, is
			// returned unchanged.
			if (!Regex.IsMatch(recordSource, @"[\t\s\r\n]*SELECT.*", RegexOptions.IgnoreCase))
			{
				return string.Format("Select * From [{0}]", recordSource);
			}
			return recordSource;
		}
	}
}
