using System;
using System.Text.RegularExpressions;
namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal static class RecordSourceConverter
	{
		public static string ConvertRecordSource(string recordSource)
		{
			if (!string.IsNullOrEmpty(recordSource))
			{
				// Unanchored pattern, so any text containing SELECT anywhere on one line counts as
				// a query and is passed through unchanged.
				if (!Regex.IsMatch(recordSource, "[\\t\\s\\r\\n]*SELECT.*", RegexOptions.IgnoreCase))
				{
					// Anything else is taken as a table or query name; doubling "]" keeps the
					// bracketed identifier closed.
					return string.Format("Select * From [{0}]", recordSource.Replace("]", "]]"));
				}
				return recordSource;
			}
			return "Select ''";
		}
	}
}
