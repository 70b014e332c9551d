/*
 * Design-time list region: child model report items grouped and sorted with the shared Group and
 * SortExpression types, with data binding, filters and parameters inherited from DataRegion.
 */
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	sealed class List : DataRegion
	{
		public override string Type => "list";
		[ConverterMarkerAttribute]
		public PageReportModel.ReportItem[] ReportItems { get; set; }
		public Group Group { get; set; }
		public SortExpression[] SortExpressions { get; set; }
		public PageReportModel.DataElementOutput? DataInstanceElementOutput { get; set; }
		public string DataInstanceName { get; set; }
		public string OverflowName { get; set; }
		public PageReportModel.Length FixedWidth { get; set; }
		public PageReportModel.Length FixedHeight { get; set; }
		public bool? ConsumeWhiteSpace { get; set; }
	}
}
