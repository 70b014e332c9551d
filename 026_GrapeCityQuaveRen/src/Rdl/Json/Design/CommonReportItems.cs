/*
 * Design-time shapes for the simpler report items (rectangle, table of contents, shape, line,
 * image, sparkline and subreport) and the action, drillthrough and parameter types they share.
 * Each item derives from ReportItem and adds a fixed Type string and its own settings, mostly as
 * expressions. Action is also used by ReportItem itself and by chart plot config. Parameter serves
 * both drillthrough links and subreports. Only Sparkline has a constructor, and it binds to a data
 * set directly rather than through DataRegion.
 */
using System;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	/// <summary>
	/// A rectangle holds child items as model ReportItems; no constructor fills the array, so it
	/// stays null until set.
	/// </summary>
	sealed class Rectangle : ReportItem
	{
		public override string Type => "rectangle";
		public PageReportModel.BreakLocation? PageBreak { get; set; }
		public bool? ConsumeWhiteSpace { get; set; }
		public string LinkToChild { get; set; }
		public PageReportModel.RoundingRadius RoundingRadius { get; set; }
		[ConverterMarkerAttribute]
		public PageReportModel.ReportItem[] ReportItems { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo PageName { get; set; }
	}

	sealed class TableOfContents : ReportItem
	{
		public override string Type => "tableofcontents";
		/// <summary>
		/// Levels have a settable Type string, unlike the items' fixed one, so each level's type is
		/// whatever the data put there.
		/// </summary>
		public TableOfContentsLevel[] Levels { get; set; }
		public PageReportModel.BreakLocation? PageBreak { get; set; }
		public string OverflowName { get; set; }
		public PageReportModel.Length FixedHeight { get; set; }
	}

	sealed class TableOfContentsLevel
	{
		public string Type { get; set; }
		public string LevelName { get; set; }
		public string DataElementName { get; set; }
		public PageReportModel.Style Style { get; set; }
		public bool? DisplayFillCharacters { get; set; }
		public bool? DisplayPageNumber { get; set; }
	}

	sealed class Shape : ReportItem
	{
		public override string Type => "shape";
		public PageReportModel.RoundingRadius RoundingRadius { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo ShapeStyle { get; set; }
	}

	/// <summary>
	/// A pair of lengths, used here for the start and end of a line.
	/// </summary>
	sealed class Point
	{
		public PageReportModel.Length X { get; set; }
		public PageReportModel.Length Y { get; set; }
	}

	sealed class Line : ReportItem
	{
		public override string Type => "line";
		public Point StartPoint { get; set; }
		public Point EndPoint { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo LineWidth { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo LineStyle { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo LineColor { get; set; }
	}

	/// <summary>
	/// Sizing and Source are enum values, while alignment, MIME type and Value are expressions.
	/// </summary>
	sealed class Image : ReportItem
	{
		public override string Type => "image";
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo HorizontalAlignment { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo VerticalAlignment { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo MIMEType { get; set; }
		public PageReportModel.ImageSizing? Sizing { get; set; }
		public PageReportModel.ImageSource? Source { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value { get; set; }
	}

	sealed class Sparkline : ReportItem
	{
		/// <summary>
		/// Only DataSetParameters is created here. Filters, Group and SortExpressions stay null
		/// until set, whereas DataRegion-derived items start with empty filters.
		/// </summary>
		public Sparkline()
		{
			DataSetParameters = new PageReportModel.ParameterCollection();
		}

		public override string Type => "sparkline";
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo GradientStyle { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo FillColor { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo GradientEndColor { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo LineColor { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo LineWidth { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo MarkerColor { get; set; }
		public bool? MarkerVisibility { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo MaximumColumnWidth { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo RangeGradientStyle { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo RangeGradientEndColor { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo RangeFillColor { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo RangeLowerBound { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo RangeUpperBound { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo RangeVisibility { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo SparklineType { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo SeriesValue { get; set; }
		public string DataSetName { get; set; }
		public PageReportModel.ParameterCollection DataSetParameters { get; set; }
		public Filter[] Filters { get; set; }
		public Group Group { get; set; }
		public SortExpression[] SortExpressions { get; set; }
	}

	/// <summary>
	/// Inside this namespace the name Action resolves to this class, not System.Action, even in
	/// files that import System.
	/// </summary>
	sealed class Action
	{
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Hyperlink { get; set; }
		public Drillthrough Drillthrough { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo BookmarkLink { get; set; }
	}

	sealed class Drillthrough
	{
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo ReportName { get; set; }
		public Parameter[] Parameters { get; set; }
	}

	/// <summary>
	/// Value and Omit are both expressions, while the parameter name and Type are plain strings.
	/// </summary>
	sealed class Parameter
	{
		public string Type { get; set; }
		public string ParameterName { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Omit { get; set; }
	}

	/// <summary>
	/// ReportName is a plain string while NoRowsMessage and PageName are expressions; Parameters
	/// uses the same type as drillthrough links.
	/// </summary>
	sealed class SubReport : ReportItem
	{
		public override string Type => "subreport";
		public string ReportName { get; set; }
		public bool? MergeTransactions { get; set; }
		public bool? SubstituteThemeOnSubreport { get; set; }
		public bool? InheritStyleSheet { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo NoRowsMessage { get; set; }
		public Parameter[] Parameters { get; set; }
		public string OverflowName { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo PageName { get; set; }
	}
}
