/*
 * Design-time table region described by columns, an optional header and footer, details and table
 * groups, each holding rows of cells. Unlike the tablix classes, none of these has a constructor,
 * so arrays and nested objects start null. A TableCell's spans and merge mode also stay null
 * instead of defaulting to 1, 1 and Never. Table still inherits empty filters and parameters from
 * DataRegion.
 */
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	sealed class TableCell
	{
		public PageReportModel.ReportItem Item { get; set; }
		public int? RowSpan { get; set; }
		public int? ColSpan { get; set; }
		public PageReportModel.MergePolicy? AutoMergeMode { get; set; }
	}

	sealed class TableRow
	{
		public string Type => "tablerow";
		public PageReportModel.Length Height { get; set; }
		public PageReportModel.Visibility Visibility { get; set; }
		public TableCell[] TableCells { get; set; }
	}

	sealed class TableColumn
	{
		public string Type => "tablecolumn";
		public PageReportModel.Length Width { get; set; }
		public PageReportModel.Visibility Visibility { get; set; }
		public bool? FixedHeader { get; set; }
	}

	sealed class TableHeader
	{
		public string Type => "tableheader";
		public bool? FixedHeader { get; set; }
		public TableRow[] TableRows { get; set; }
		public bool? RepeatOnNewPage { get; set; }
	}

	sealed class TableFooter
	{
		public string Type => "tablefooter";
		public bool? PrintAtBottom { get; set; }
		public TableRow[] TableRows { get; set; }
		public bool? RepeatOnNewPage { get; set; }
	}

	/// <summary>
	/// KeepTogether is a plain bool here, so it defaults to false and cannot be left unset, unlike
	/// the nullable flags on groups and bands.
	/// </summary>
	sealed class TableDetails
	{
		public string Type => "tabledetails";
		public TableRow[] TableRows { get; set; }
		public Group Group { get; set; }
		public SortExpression[] SortExpressions { get; set; }
		public PageReportModel.Visibility Visibility { get; set; }
		public bool KeepTogether { get; set; }
	}

	/// <summary>
	/// A group owns its own header and footer rows, using the same header and footer types as the
	/// table itself.
	/// </summary>
	sealed class TableGroup
	{
		public string Type => "tablegroup";
		public Group Group { get; set; }
		public SortExpression[] SortExpressions { get; set; }
		public TableHeader Header { get; set; }
		public TableFooter Footer { get; set; }
		public PageReportModel.Visibility Visibility { get; set; }
		public bool? KeepTogether { get; set; }
		public bool? PreventOrphanedFooter { get; set; }
	}

	/// <summary>
	/// The detail data element name, collection name and output are set on the table rather than on
	/// its details object.
	/// </summary>
	sealed class Table : DataRegion
	{
		public override string Type => "table";
		public int? FrozenRows { get; set; }
		public int? FrozenColumns { get; set; }
		public TableColumn[] TableColumns { get; set; }
		public TableHeader Header { get; set; }
		public TableFooter Footer { get; set; }
		public TableDetails Details { get; set; }
		public TableGroup[] TableGroups { get; set; }
		public string DetailDataElementName { get; set; }
		public string DetailDataCollectionName { get; set; }
		public PageReportModel.DataElementOutput? DetailDataElementOutput { get; set; }
		public bool? FillPage { get; set; }
		public bool? RepeatToFill { get; set; }
		public bool? PreventOrphanedFooter { get; set; }
		public string OverflowName { get; set; }
		public PageReportModel.Length FixedWidth { get; set; }
		public PageReportModel.Length FixedHeight { get; set; }
	}
}
