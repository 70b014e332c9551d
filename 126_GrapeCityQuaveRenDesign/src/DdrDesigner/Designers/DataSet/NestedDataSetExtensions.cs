using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet
{
	/// <summary>
	/// A nested data set reads the records of a field of its parent data set. Its query's data source name
	/// says so, as the report engine reads it: "$dataset:Parent/Field".
	/// </summary>
	internal static class NestedDataSetExtensions
	{
		private const string Prefix = "$dataset:";
		private const char Separator = '/';

		public static bool IsNested(this IDataSet dataSet)
			=> dataSet.Query?.DataSourceName?.StartsWith(Prefix, StringComparison.Ordinal) == true;

		/// <summary>Null when the data set is not nested.</summary>
		public static string GetParentDataSetName(this IDataSet dataSet)
		{
			if (!dataSet.IsNested())
				return null;
			var name = dataSet.Query.DataSourceName;
			var separator = name.IndexOf(Separator);
			return separator < 0 ? name.Substring(Prefix.Length) : name.Substring(Prefix.Length, separator - Prefix.Length);
		}

		/// <summary>Null when the data set is not nested or names no field.</summary>
		public static string GetParentFieldName(this IDataSet dataSet)
		{
			if (!dataSet.IsNested())
				return null;
			var name = dataSet.Query.DataSourceName;
			var separator = name.IndexOf(Separator);
			return separator < 0 ? null : name.Substring(separator + 1);
		}

		public static void SetParentDataSet(this IDataSet dataSet, string parentDataSetName, string parentFieldName)
		{
			if (dataSet.Query == null)
				dataSet.Query = new Query();
			dataSet.Query.DataSourceName = Prefix + parentDataSetName + Separator + parentFieldName;
		}
	}
}
