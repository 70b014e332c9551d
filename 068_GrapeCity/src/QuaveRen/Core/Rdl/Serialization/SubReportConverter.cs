/*
 * Converts subreports between the page and JSON design models in both directions, copying the
 * subreport-specific fields here and leaving the shared report item fields to
 * CustomReportItemConverter.ConvertReportItem, with parameters converted through
 * CustomReportItemConverter.ConvertParameter.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class SubReportConverter
	{
		/// <summary>
		/// Page-to-JSON direction: values are copied as they are, with the page model's NoRows
		/// written to NoRowsMessage.
		/// </summary>
		public static GrapeCity.QuaveRen.Rdl.Json.Design.SubReport Convert(GrapeCity.QuaveRen.PageReportModel.Subreport subReport)
		{
			var jsonSubReport = new GrapeCity.QuaveRen.Rdl.Json.Design.SubReport
			{
				ReportName = subReport.ReportName,
				InheritStyleSheet = subReport.InheritStyleSheet,
				MergeTransactions = subReport.MergeTransactions,
				NoRowsMessage = subReport.NoRows,
				SubstituteThemeOnSubreport = subReport.SubstituteThemeOnSubreport,
				Parameters = CustomReportItemConverter.ConvertParameter(subReport.Parameters),
				OverflowName = subReport.OverflowName,
				PageName = subReport.PageName
			};
			CustomReportItemConverter.ConvertReportItem(jsonSubReport, subReport);
			return jsonSubReport;
		}

		public static GrapeCity.QuaveRen.PageReportModel.Subreport Convert(GrapeCity.QuaveRen.Rdl.Json.Design.SubReport subReport)
		{
			// Unset JSON flags fall back to ReportDefaults and a missing PageName to
			// ExpressionInfo.EmptyString, while ReportName, NoRowsMessage and OverflowName are
			// copied even when null.
			var pageSubReport = new GrapeCity.QuaveRen.PageReportModel.Subreport
			{
				ReportName = subReport.ReportName,
				InheritStyleSheet = subReport.InheritStyleSheet ?? ReportDefaults.InheritStyleSheet,
				MergeTransactions = subReport.MergeTransactions ?? ReportDefaults.MergeTransactions,
				NoRows = subReport.NoRowsMessage,
				SubstituteThemeOnSubreport = subReport.SubstituteThemeOnSubreport ?? ReportDefaults.SubstituteThemeOnSubreport,
				OverflowName = subReport.OverflowName,
				PageName = subReport.PageName ?? GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString
			};
			// Parameters are appended to the collection the new Subreport already holds rather
			// than assigned to it.
			pageSubReport.Parameters.AddRange(CustomReportItemConverter.ConvertParameter(subReport.Parameters));
			CustomReportItemConverter.ConvertReportItem(pageSubReport, subReport);
			return pageSubReport;
		}
	}
}
