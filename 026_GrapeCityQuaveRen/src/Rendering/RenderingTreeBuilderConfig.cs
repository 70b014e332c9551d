using GrapeCity.QuaveRen.Rendering.Components;
using System;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Contains settings for the <see cref="RenderingTreeBuilder.BuildReport(ReportStore, ReportDataSnapshot, GrapeCity.Enterprise.Data.DataEngine.DataProcessing.DataParameter[], Tuple{System.Collections.Generic.List{string}, System.Collections.Generic.Dictionary{int, System.Collections.Generic.Dictionary{string, int}}}, GrapeCity.QuaveRen.Document.ActionKey[], System.Collections.Generic.IReadOnlyDictionary{string, Func{CustomContextArgs, object}})"/> method.
	/// </summary>
	public class RenderingTreeBuilderConfig
	{
		/// <summary>
		/// Location of service container for the report.
		/// </summary>
		public IServiceProvider Services;

		/// <summary>
		/// Provides factory for creating report objects with <see cref="IRenderReportItem"/> interface.
		/// </summary>
		public IRenderReportItemFactory ReportItemFactory = RenderReportItemFactory.Instance;
	}
}
