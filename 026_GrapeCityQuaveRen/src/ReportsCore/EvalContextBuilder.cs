/*
 * Builds an expression evaluation context for a page report by wrapping the report in a small
 * information service that reads its language, folder and name on demand.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.ReportsCore
{
	internal class EvalContextBuilder
	{
		private class PageReportInfo : IReportInformationService
		{
			private PageReport _pageReport;

			public PageReportInfo(PageReport pageReport)
			{
				_pageReport = pageReport;
				// Execution time is captured once, when the wrapper is built, so every read
				// returns this same moment unless the setter replaces it.
				ExecutionTime = DateTime.Now;
			}

			public DateTime ExecutionTime { get; set; }
			public string UserID => "";
			public string Language => (string)_pageReport.Report.Language;
			public string ReportFolder => _pageReport.ReportFolder;
			public string ReportName => _pageReport.ReportName;
		}

		public static IEvaluationContext MakeContext(PageReport pageReport)
		{
			// No parameters and no extra dictionary are supplied, and the numeric argument is
			// zero.
			return ReportEval.MakeContext(
				pageReport.Report,
				pageReport.ThemeService,
				new PageReportInfo(pageReport),
				pageReport.ResourceLocator,
				(Lazy<Parameters>)null,
				0,
				(IReadOnlyDictionary<string, object>)null);
		}
	}
}
