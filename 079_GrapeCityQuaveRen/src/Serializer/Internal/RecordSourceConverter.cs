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
				// Text holding the SELECT keyword as a whole word (also after PARAMETERS or
				// TRANSFORM) counts as a query and is passed through unchanged.
				if (!Regex.IsMatch(recordSource, "\\bSELECT\\b", RegexOptions.IgnoreCase))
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
