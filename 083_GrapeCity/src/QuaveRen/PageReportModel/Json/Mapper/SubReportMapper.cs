/*
 * Copies the subreport settings field by field in both directions. Parameters are converted by
 * MapHelper.ConvertParameter, and the common report item fields are applied after the specific
 * ones.
 */
namespace GrapeCity.QuaveRen.PageReportModel.Json.Mapper
{
	/// <summary>
	/// Maps the SubReport report item of the Design namespace
	/// to the Subreport of the report definition and vice versa.
	/// </summary>
	internal static class SubReportMapper
	{
		public static Design.SubReport Convert(Subreport subReport)
		{
			var result = new Design.SubReport
			{
				ReportName = subReport.ReportName,
				InheritStyleSheet = subReport.InheritStyleSheet,
				MergeTransactions = subReport.MergeTransactions,
				NoRows = subReport.NoRows,
				SubstituteThemeOnSubreport = subReport.SubstituteThemeOnSubreport,
				Parameters = MapHelper.ConvertParameter(subReport.Parameters),
				OverflowName = subReport.OverflowName
			};

			MapHelper.ConvertReportItem(result, subReport);
			return result;
		}

		public static Subreport Convert(Design.SubReport subReport)
		{
			var result = new Subreport
			{
				ReportName = subReport.ReportName,
				InheritStyleSheet = subReport.InheritStyleSheet,
				MergeTransactions = subReport.MergeTransactions,
				NoRows = subReport.NoRows,
				SubstituteThemeOnSubreport = subReport.SubstituteThemeOnSubreport,
				OverflowName = subReport.OverflowName
			};

			// The definition's Parameters collection is filled with AddRange, whereas the designer
			// side receives the converted result by assignment.
			result.Parameters.AddRange(MapHelper.ConvertParameter(subReport.Parameters));

			// Runs after the initializer, so anything it writes to the result is applied last.
			MapHelper.ConvertReportItem(result, subReport);
			return result;
		}
	}
}
