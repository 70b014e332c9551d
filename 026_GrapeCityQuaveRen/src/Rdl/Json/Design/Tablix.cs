/*
 * Design-time tablix: a row hierarchy and a column hierarchy of members, a corner grid of cells,
 * and a body of column widths and rows of cells. Members nest through Children and may carry a
 * group, sorting and a header item. The constructors turn any null sequence into an empty array
 * and copy sequences into new arrays, so a default tablix has empty parts instead of nulls. Group
 * and SortExpression, declared at the end, are shared by lists, banded lists, tables, sparklines
 * and fixed pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	sealed class TablixHeader
	{
		public PageReportModel.ReportItem Item { get; set; }
		public int? LevelCount { get; set; }
	}

	sealed class TablixMember
	{
		/// <summary>
		/// Children starts empty, so walking the member tree can stop at an empty array without a
		/// null check.
		/// </summary>
		public TablixMember()
		{
			Children = new TablixMember[0];
		}

		public string Type { get; set; }
		public Group Group { get; set; }
		public SortExpression[] SortExpressions { get; set; }
		public TablixHeader Header { get; set; }
		public int? BodyIndex { get; set; }
		public int? BodyCount { get; set; }
		public TablixMember[] Children { get; set; }
		public PageReportModel.Visibility Visibility { get; set; }
		public PageReportModel.KeepWithGroup? KeepWithGroup { get; set; }
		public string DataElementName { get; set; }
		public PageReportModel.DataElementOutput? DataElementOutput { get; set; }
		public bool? RepeatOnNewPage { get; set; }
		public bool? KeepTogether { get; set; }
	}

	sealed class TablixHierarchy
	{
		/// <summary>
		/// Both arguments are optional, and a null one becomes an empty array. ToArray builds a new
		/// array, so adding to the source list afterwards does not change it.
		/// </summary>
		public TablixHierarchy(IEnumerable<PageReportModel.Length> levelSizes = null, IEnumerable<TablixMember> members = null)
		{
			LevelSizes = (levelSizes ?? Enumerable.Empty<PageReportModel.Length>()).ToArray();
			Members = (members ?? Enumerable.Empty<TablixMember>()).ToArray();
		}

		[ConverterMarkerAttribute]
		public PageReportModel.Length[] LevelSizes { get; set; }
		[ConverterMarkerAttribute]
		public TablixMember[] Members { get; set; }
	}

	sealed class TablixCell
	{
		/// <summary>
		/// The default cell has no item, spans one row and one column, and has AutoMergeMode Never
		/// rather than null.
		/// </summary>
		public TablixCell() : this(null, 1, 1) { }

		public TablixCell(PageReportModel.ReportItem item, int rowSpan, int colSpan)
		{
			Item = item;
			RowSpan = rowSpan;
			ColSpan = colSpan;
			AutoMergeMode = PageReportModel.MergePolicy.Never;
		}

		public int? RowSpan { get; set; }
		public int? ColSpan { get; set; }
		public PageReportModel.ReportItem Item { get; set; }
		public PageReportModel.MergePolicy? AutoMergeMode { get; set; }
	}

	sealed class TablixRow
	{
		/// <summary>
		/// Defaults to a zero height and no cells.
		/// </summary>
		public TablixRow() : this(PageReportModel.Length.Zero) { }

		public TablixRow(PageReportModel.Length height, IEnumerable<TablixCell> cells = null)
		{
			Height = height;
			Cells = (cells ?? Enumerable.Empty<TablixCell>()).ToArray();
		}

		public PageReportModel.Length? Height { get; set; }
		public TablixCell[] Cells { get; set; }
	}

	sealed class TablixBody
	{
		/// <summary>
		/// As with the hierarchy, null columns or rows become empty arrays.
		/// </summary>
		public TablixBody(IEnumerable<PageReportModel.Length> columns = null, IEnumerable<TablixRow> rows = null)
		{
			Columns = (columns ?? Enumerable.Empty<PageReportModel.Length>()).ToArray();
			Rows = (rows ?? Enumerable.Empty<TablixRow>()).ToArray();
		}
		[ConverterMarkerAttribute]
		public PageReportModel.Length[] Columns { get; set; }
		[ConverterMarkerAttribute]
		public TablixRow[] Rows { get; set; }
	}

	sealed class Tablix : DataRegion
	{
		/// <summary>
		/// The base constructors run first, so a new tablix already has a Style, a Visibility,
		/// empty Filters and empty parameters. This constructor then adds empty hierarchies, an
		/// empty corner and an empty body.
		/// </summary>
		public Tablix()
		{
			RowHierarchy = new TablixHierarchy(null, null);
			ColumnHierarchy = new TablixHierarchy(null, null);
			Corner = new TablixCell[0][];
			Body = new TablixBody(null, null);
		}

		/// <summary>
		/// Unlike the default constructor, this one keeps the hierarchies and body as given, so
		/// they may be null; only the corner is normalized. Each corner row becomes its own array:
		/// two rows of three cells give a TablixCell[2][] whose rows have length 3, and a null
		/// corner gives an empty outer array.
		/// </summary>
		public Tablix(TablixHierarchy rowHierarchy, TablixHierarchy columnHierarchy, IEnumerable<IEnumerable<TablixCell>> corner, TablixBody body)
		{
			RowHierarchy = rowHierarchy;
			ColumnHierarchy = columnHierarchy;
			Corner = (corner ?? Enumerable.Empty<IEnumerable<TablixCell>>()).Select(r => r.ToArray()).ToArray();
			Body = body;
		}

		public override string Type => "tablix";
		public TablixHierarchy RowHierarchy { get; set; }
		public TablixHierarchy ColumnHierarchy { get; set; }
		public TablixCell[][] Corner { get; set; }
		public TablixBody Body { get; set; }
		public bool? RepeatColumnHeaders { get; set; }
		public bool? RepeatRowHeaders { get; set; }
		public int? GroupsBeforeRowHeaders { get; set; }
		public PageReportModel.LayoutDirection? LayoutDirection { get; set; }
		public string OverflowName { get; set; }
		public PageReportModel.Length? FixedWidth { get; set; }
		public PageReportModel.Length? FixedHeight { get; set; }
		public SortExpression[] SortExpressions { get; set; }
		public int? FrozenRows { get; set; }
		public int? FrozenColumns { get; set; }
		public bool? RepeatToFill { get; set; }
		public PageReportModel.CustomPropertyDefinition[] CustomProperties { get; set; }
	}

	sealed class SortExpression
	{
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value { get; set; }
		public PageReportModel.SortByDirection? Direction { get; set; }
	}

	/// <summary>
	/// GroupExpressions is an array, so a group can key on several expressions. This group's
	/// Filters are separate from the region's Filters.
	/// </summary>
	sealed class Group
	{
		public string Name { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo DocumentMapLabel { get; set; }
		[ConverterMarkerAttribute]
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo[] GroupExpressions { get; set; }
		public PageReportModel.BreakLocation? PageBreak { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo PageBreakDisabled { get; set; }
		public Filter[] Filters { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo ParentGroup { get; set; }
		public string DataElementName { get; set; }
		public string DataCollectionName { get; set; }
		public PageReportModel.DataElementOutput? DataElementOutput { get; set; }
		public bool? NewSection { get; set; }
		public bool? PrintFooterAtBottom { get; set; }
	}
}
