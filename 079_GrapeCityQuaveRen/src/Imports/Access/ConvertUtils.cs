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
			// A source holding the SELECT keyword as a whole word, in any case, is returned unchanged
			// (also after PARAMETERS or TRANSFORM); a name that only holds the letters is a table or query.
			if (!Regex.IsMatch(recordSource, @"\bSELECT\b", RegexOptions.IgnoreCase))
			{
				return string.Format("Select * From [{0}]", recordSource);
			}
			return recordSource;
		}
	}
}
