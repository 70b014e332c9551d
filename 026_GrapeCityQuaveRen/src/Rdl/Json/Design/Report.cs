/*
 * Design-time shape of a whole report: body, page header and footer sections, page setup, data
 * sources and sets, parameters, layers, document map, localization and themes. Sections hold their
 * items as model ReportItems and differ only in the page sections' print flags. A report may also
 * carry a FixedPage region, whose Pages use the model Page type rather than the Page settings
 * class declared here.
 */
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	/// <summary>
	/// Type is settable on sections, so the value comes from the data instead of being fixed per
	/// class.
	/// </summary>
	abstract class Section
	{
		public string Type { get; set; }
		public string Name { get; set; }
		public PageReportModel.Length? Height { get; set; }
		[ConverterMarkerAttribute]
		public PageReportModel.ReportItem[] ReportItems { get; set; }
		public PageReportModel.Style Style { get; set; }
	}

	sealed class BodySection : Section
	{
	}

	sealed class PageSection : Section
	{
		public bool? PrintOnFirstPage { get; set; }
		public bool? PrintOnLastPage { get; set; }
	}

	/// <summary>
	/// Every setting is nullable, so a report that sets only some of them leaves the rest null; no
	/// defaults are filled in here.
	/// </summary>
	sealed class Page
	{
		public PageReportModel.Length? PageWidth { get; set; }
		public PageReportModel.Length? PageHeight { get; set; }
		public PageReportModel.PaperOrientation? PageOrientation { get; set; }
		public PageReportModel.Length? RightMargin { get; set; }
		public PageReportModel.Length? LeftMargin { get; set; }
		public PageReportModel.Length? TopMargin { get; set; }
		public PageReportModel.Length? BottomMargin { get; set; }
		public int? Columns { get; set; }
		public PageReportModel.Length? ColumnSpacing { get; set; }
		public PageReportModel.Style Style { get; set; }
	}

	/// <summary>
	/// Pages is an array of PageReportModel.Page, which is a different type from the design Page
	/// class in this file.
	/// </summary>
	sealed class FixedPage : DataRegion
	{
		public override string Type => "fixedpage";
		public Group Group { get; set; }
		public SortExpression[] SortExpressions { get; set; }
		public PageReportModel.Page[] Pages { get; set; }
	}

	sealed class Report
	{
		/// <summary>
		/// Page is created here and its setter is private, so outside code fills in this object
		/// instead of replacing it; every other property starts null.
		/// </summary>
		public Report()
		{
			Page = new Page();
		}

		public string Name { get; set; }
		public string Type => "report";
		public string Description { get; set; }
		public string Author { get; set; }
		public BodySection Body { get; set; }
		public PageSection PageHeader { get; set; }
		public PageSection PageFooter { get; set; }
		public Page Page { get; private set; }
		public PageReportModel.Length? Width { get; set; }
		public Enterprise.Data.DataEngine.Expressions.ExpressionInfo Language { get; set; }
		public PageReportModel.CustomPropertyDefinition[] CustomProperties { get; set; }
		public PageReportModel.ReportParameter[] ReportParameters { get; set; }
		public int? StartPageNumber { get; set; }
		public string DataElementName { get; set; }
		public PageReportModel.DataElementStyle? DataElementStyle { get; set; }
		public FixedPage FixedPage { get; set; }
		public PageReportModel.DataSource[] DataSources { get; set; }
		public DocumentMap DocumentMap { get; set; }
		public PageReportModel.DataSet[] DataSets { get; set; }
		public PageReportModel.EmbeddedImage[] EmbeddedImages { get; set; }
		public Layer[] Layers { get; set; }
		public string Code { get; set; }
		public bool? ConsumeContainerWhitespace { get; set; }
		public TransformationInfoEntry[] TransformationInfo { get; set; }
		public LocalizationResource[] LocalizationResources { get; set; }
		public string ThemeUri { get; set; }
		public string[] Themes { get; set; }
		public PageReportModel.CollateBy? CollateBy { get; set; }
	}

	sealed class Layer
	{
		public string Type => "layer";
		public string Name { get; set; }
		public bool? DesignerLock { get; set; }
		public float? DesignerTransparency { get; set; }
		public bool? DesignerVisible { get; set; }
		public PageReportModel.TargetDevices? TargetDevice { get; set; }
	}

	sealed class DocumentMap
	{
		public PageReportModel.DocumentMapSource? Source { get; set; }
		/// <summary>
		/// Holds one optional numbering style per level, and the element type allows null entries.
		/// </summary>
		public PageReportModel.NumberingStyle?[] Levels { get; set; }
		public PageReportModel.NumberingStyle? NumberingStyle { get; set; }
	}

	/// <summary>
	/// Like a section, it carries model report items and a style, plus the ThrowIfPlaceHoldersEmpty
	/// flag; unlike a section, its Type is fixed.
	/// </summary>
	sealed class FixedPageItem
	{
		public string Type => "fixedpagesection";
		[ConverterMarkerAttribute]
		public PageReportModel.ReportItem[] ReportItems { get; set; }
		public PageReportModel.Style Style { get; set; }
		public bool? ThrowIfPlaceHoldersEmpty { get; set; }
	}
}
