/*
 * Rewrites the source text of report scripts so that names under DataDynamics.QuaveRen refer to
 * GrapeCity.QuaveRen types instead. UpdateScript is the full pipeline. It first turns
 * ActiveReport3 and then ActiveReport variable declarations into SectionReport with regexes.
 * ReplaceDataDynamicsNames then applies the fixed name tables, the short data-source names and a
 * root-namespace catch-all, and after that barcode enums and GDI+ drawing and printing types are
 * moved. Every step is a substring or regex replacement over the whole text, so each step sees the
 * output of the one before and the order of steps decides the result. UpdateImplicitAssignments is
 * a separate pass that wraps numeric Radius assignments in a CornersRadius constructor; the alias
 * overloads apply the name tables only to names behind the old alias prefix and put the new prefix
 * in front.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.General
{
	/// <example>Shouldn't be used in samples</example>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class ScriptUpdater
	{
		/// <summary>
		/// Data source type names that scripts may write in the short form DataSources.X;
		/// ReplaceDataDynamicsNames rewrites each one to GrapeCity.QuaveRen.Data.X with the alias
		/// prefixes.
		/// </summary>
		private static readonly IList<string> _arDataSourcesTypes = new[]
		{ "ListDataSource", "OleDBDataSource", "SqlDBDataSource", "XMLDataSource" };

		/// <summary>
		/// Full old-name to new-name table, applied first by MinTextualUpdate as plain substring
		/// replacements over the whole script. A key can be a prefix of another key
		/// (DataDynamics.QuaveRen.ActiveReport of ...ActiveReport3, ...Section of ...SectionType),
		/// so the order in which the dictionary yields its entries decides which rewrite reaches
		/// the longer name; the longer keys are listed first. The last entry maps one GrapeCity
		/// name to another, so it also changes text already on the new names.
		/// </summary>
		private static readonly IDictionary<string, string> _minTextualReplace = new Dictionary<string, string>
		{
			{ "DataDynamics.QuaveRen.Viewer.Viewer", "GrapeCity.QuaveRen.Viewer.Win.Viewer" },
			{ "DataDynamics.QuaveRen.Viewer.HyperLinkEventArgs", "GrapeCity.QuaveRen.Viewer.Win.HyperLinkEventArgs" },
			{ "DataDynamics.QuaveRen.Viewer.HyperLinkEventHandler", "GrapeCity.QuaveRen.Viewer.Win.HyperLinkEventHandler" },
			{ "DataDynamics.QuaveRen.Document.Document", "GrapeCity.QuaveRen.Document.SectionDocument" },
			{ "DataDynamics.QuaveRen.Document.Bookmark", "GrapeCity.QuaveRen.Document.Section.Bookmark" },
			{ "DataDynamics.QuaveRen.Document.RdfFormat", "GrapeCity.QuaveRen.Document.Section.RdfFormat" },
			{ "DataDynamics.QuaveRen.TextAlignment", "GrapeCity.QuaveRen.Document.Section.TextAlignment" },
			{ "DataDynamics.QuaveRen.VerticalTextAlignment", "GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment" },
			{ "DataDynamics.QuaveRen.Viewer.ViewType.Normal", "GrapeCity.Viewer.Common.Model.ViewType.SinglePage" },
			{ "DataDynamics.QuaveRen.Viewer.ViewType.ContinuousScroll", "GrapeCity.Viewer.Common.Model.ViewType.Continuous" },
			{ "DataDynamics.QuaveRen.ActiveReport3", "GrapeCity.QuaveRen.SectionReport" },
			{ "DataDynamics.QuaveRen.ActiveReport", "GrapeCity.QuaveRen.SectionReport" },
			{ "DataDynamics.QuaveRen.Document.Page", "GrapeCity.QuaveRen.Document.Section.Page" },
			{ "DataDynamics.QuaveRen.Interop.SystemPrinter", "GrapeCity.QuaveRen.SystemPrinter" },
			{ "DataDynamics.QuaveRen.ReportException", "GrapeCity.QuaveRen.ReportException" },
			{ "DataDynamics.QuaveRen.Export.Html.HtmlExport", "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport" },
			{ "DataDynamics.QuaveRen.Export.Html.HtmlOutputType", "GrapeCity.QuaveRen.Export.Html.Section.HtmlOutputType" },
			{ "DataDynamics.QuaveRen.Export.Pdf.PdfExport", "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport" },
			{ "DataDynamics.QuaveRen.Export.Pdf.PdfPermissions", "GrapeCity.QuaveRen.Export.Pdf.Section.PdfPermissions" },
			{ "DataDynamics.QuaveRen.Export.Pdf.DisplayMode", "GrapeCity.QuaveRen.Export.Pdf.Section.DisplayMode" },
			{ "DataDynamics.QuaveRen.Export.Rtf.RtfExport", "GrapeCity.QuaveRen.Export.Word.Section.RtfExport" },
			{ "DataDynamics.QuaveRen.Export.Text.TextExport", "GrapeCity.QuaveRen.Export.Xml.Section.TextExport" },
			{ "DataDynamics.QuaveRen.Export.Tiff.TiffExport", "GrapeCity.QuaveRen.Export.Image.Tiff.Section.TiffExport" },
			{ "DataDynamics.QuaveRen.Export.Tiff.CompressionScheme", "GrapeCity.QuaveRen.Export.Image.Tiff.Section.CompressionScheme" },
			{ "DataDynamics.QuaveRen.Export.Xls.XlsExport", "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport" },
			{ "DataDynamics.QuaveRen.Export.Xls.FileFormat", "GrapeCity.QuaveRen.Export.Excel.Section.FileFormat" },

			{ "DataDynamics.QuaveRen.Web.WebViewer", "GrapeCity.QuaveRen.Web.WebViewer" },
			{ "DataDynamics.QuaveRen.Web.ViewerType", "GrapeCity.QuaveRen.Web.ViewerType" },
			{ "DataDynamics.QuaveRen.Web.OutputFormat", "GrapeCity.QuaveRen.Web.OutputFormat" },
			{ "DataDynamics.QuaveRen.Web.Controls", "GrapeCity.QuaveRen.Web.Controls" },
			{ "DataDynamics.QuaveRen.Web.ExportOptions", "GrapeCity.QuaveRen.Web.ExportOptions" },

			{ "DataDynamics.QuaveRen.ARControl", "GrapeCity.QuaveRen.SectionReportModel.ARControl" },
			{ "DataDynamics.QuaveRen.SectionType", "GrapeCity.QuaveRen.Document.Section.SectionType" },
			{ "DataDynamics.QuaveRen.Section", "GrapeCity.QuaveRen.SectionReportModel.Section" },
			{ "DataDynamics.QuaveRen.TextBox", "GrapeCity.QuaveRen.SectionReportModel.TextBox" },
			{ "DataDynamics.QuaveRen.Label", "GrapeCity.QuaveRen.SectionReportModel.Label" },
			{ "DataDynamics.QuaveRen.CheckBox", "GrapeCity.QuaveRen.SectionReportModel.CheckBox" },
			{ "DataDynamics.QuaveRen.RichTextBox", "GrapeCity.QuaveRen.SectionReportModel.RichTextBox" },
			{ "DataDynamics.QuaveRen.Shape", "GrapeCity.QuaveRen.SectionReportModel.Shape" },
			{ "DataDynamics.QuaveRen.Picture", "GrapeCity.QuaveRen.SectionReportModel.Picture" },
			{ "DataDynamics.QuaveRen.Line", "GrapeCity.QuaveRen.SectionReportModel.Line" },
			{ "DataDynamics.QuaveRen.PageBreak", "GrapeCity.QuaveRen.SectionReportModel.PageBreak" },
			{ "DataDynamics.QuaveRen.Barcode", "GrapeCity.QuaveRen.SectionReportModel.Barcode" },
			{ "DataDynamics.QuaveRen.SubReport", "GrapeCity.QuaveRen.SectionReportModel.SubReport" },
			{ "DataDynamics.QuaveRen.ChartControl", "GrapeCity.QuaveRen.SectionReportModel.ChartControl" },
			{ "DataDynamics.QuaveRen.ReportInfo", "GrapeCity.QuaveRen.SectionReportModel.ReportInfo" },
			{ "DataDynamics.QuaveRen.CrossSectionLine", "GrapeCity.QuaveRen.SectionReportModel.CrossSectionLine" },
			{ "DataDynamics.QuaveRen.CrossSectionBox", "GrapeCity.QuaveRen.SectionReportModel.CrossSectionBox" },

			{ "DataDynamics.SpreadBuilder.Style.HorzAlignments", "GrapeCity.SpreadBuilder.Style.HorzAlignments" },
			{ "DataDynamics.SpreadBuilder.Style.VertAlignments", "GrapeCity.SpreadBuilder.Style.VertAlignments" },
			{ "DataDynamics.SpreadBuilder.Style.BorderLineStyle", "GrapeCity.SpreadBuilder.Style.BorderLineStyle" },
			{ "DataDynamics.SpreadBuilder.Style.BorderDiagonalStyles", "GrapeCity.SpreadBuilder.Style.BorderDiagonalStyles" },
			{ "DataDynamics.SpreadBuilder.Style.FontUnderlineStyles", "GrapeCity.SpreadBuilder.Style.FontUnderlineStyles" },
			{ "DataDynamics.SpreadBuilder.Style.ExcelFontUnitTest", "GrapeCity.SpreadBuilder.Style.ExcelFontUnitTest" },
			{ "DataDynamics.SpreadBuilder.DDColumn", "GrapeCity.SpreadBuilder.DDColumn" },
			{ "DataDynamics.SpreadBuilder.BiffVersion", "GrapeCity.SpreadBuilder.BiffVersion" },
			{ "DataDynamics.SpreadBuilder.DDSheets", "GrapeCity.SpreadBuilder.DDSheets" },
			{ "DataDynamics.SpreadBuilder.Printing.PageSetup", "GrapeCity.SpreadBuilder.Printing.PageSetup" },
			{ "DataDynamics.SpreadBuilder.Printing.PagePrintOrder", "GrapeCity.SpreadBuilder.Printing.PagePrintOrder" },
			{ "DataDynamics.SpreadBuilder.Printing.PagePrintOrientation", "GrapeCity.SpreadBuilder.Printing.PagePrintOrientation" },
			{ "DataDynamics.SpreadBuilder.SpreadBuilderException", "GrapeCity.SpreadBuilder.SpreadBuilderException" },
			{ "DataDynamics.SpreadBuilder.NoDDSheetsException", "GrapeCity.SpreadBuilder.NoDDSheetsException" },
			{ "DataDynamics.SpreadBuilder.VersionNotImplementedException", "GrapeCity.SpreadBuilder.VersionNotImplementedException" },
			{ "DataDynamics.SpreadBuilder.CompressionException", "GrapeCity.SpreadBuilder.CompressionException" },
			{ "DataDynamics.SpreadBuilder.DDRow", "GrapeCity.SpreadBuilder.DDRow" },
			{ "DataDynamics.SpreadBuilder.Cells.SharedStringsTestFixture", "GrapeCity.SpreadBuilder.Cells.SharedStringsTestFixture" },
			{ "DataDynamics.SpreadBuilder.Cells.BiffCellBoolErrValues", "GrapeCity.SpreadBuilder.Cells.BiffCellBoolErrValues" },
			{ "DataDynamics.SpreadBuilder.Cells.DDCell", "GrapeCity.SpreadBuilder.Cells.DDCell" },
			{ "DataDynamics.SpreadBuilder.Cells.CellTypes", "GrapeCity.SpreadBuilder.Cells.CellTypes" },
			{ "DataDynamics.SpreadBuilder.Cells.DDCells", "GrapeCity.SpreadBuilder.Cells.DDCells" },
			{ "DataDynamics.SpreadBuilder.DDSheet", "GrapeCity.SpreadBuilder.DDSheet" },
			{ "DataDynamics.SpreadBuilder.DDSheetNameAlreadyExistsException", "GrapeCity.SpreadBuilder.DDSheetNameAlreadyExistsException" },
			{ "DataDynamics.SpreadBuilder.Cells.MergeArea", "GrapeCity.SpreadBuilder.Cells.MergeArea" },
			{ "DataDynamics.SpreadBuilder.Style.XFRecordsUnitTest", "GrapeCity.SpreadBuilder.Style.XFRecordsUnitTest" },
			{ "DataDynamics.SpreadBuilder.Style.XFRecord8TestException", "GrapeCity.SpreadBuilder.Style.XFRecord8TestException" },
			{ "DataDynamics.SpreadBuilder.Workbook", "GrapeCity.SpreadBuilder.Workbook" },
			{ "DataDynamics.SpreadBuilder.Imaging.ImageInfo", "GrapeCity.SpreadBuilder.Imaging.ImageInfo" },
			{ "DataDynamics.SpreadBuilder.Imaging.LineInfo", "GrapeCity.SpreadBuilder.Imaging.LineInfo" },
			{ "DataDynamics.SpreadBuilder.Imaging.ObjectDirection", "GrapeCity.SpreadBuilder.Imaging.ObjectDirection" },
			{ "DataDynamics.SpreadBuilder.Imaging.SBFloatingMoveType", "GrapeCity.SpreadBuilder.Imaging.SBFloatingMoveType" },
			{ "DataDynamics.SpreadBuilder.Imaging.ImageLineWeight", "GrapeCity.SpreadBuilder.Imaging.ImageLineWeight" },
			{ "DataDynamics.SpreadBuilder.Imaging.ImageLineStyle", "GrapeCity.SpreadBuilder.Imaging.ImageLineStyle" },
			{ "DataDynamics.SpreadBuilder.Imaging.LineStyles", "GrapeCity.SpreadBuilder.Imaging.LineStyles" },
			{ "DataDynamics.SpreadBuilder.Imaging.LineArrowHeadStyles", "GrapeCity.SpreadBuilder.Imaging.LineArrowHeadStyles" },
			{ "DataDynamics.SpreadBuilder.Imaging.LineArrowHeadWidths", "GrapeCity.SpreadBuilder.Imaging.LineArrowHeadWidths" },
			{ "DataDynamics.SpreadBuilder.Imaging.LineArrowHeadLengths", "GrapeCity.SpreadBuilder.Imaging.LineArrowHeadLengths" },

			{ "DataDynamics.QuaveRen.Export.Pdf.Signing.TimeStamp", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.TimeStamp" },
			{ "DataDynamics.QuaveRen.Export.Pdf.Signing.PdfSignature", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.PdfSignature" },
			{ "DataDynamics.QuaveRen.Export.Pdf.Signing.SignatureField", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.SignatureField" },
			{ "DataDynamics.QuaveRen.Export.Pdf.Signing.CertificationLevel", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.CertificationLevel" },
			{ "DataDynamics.QuaveRen.Export.Pdf.Signing.VisibilityType", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.VisibilityType" },
			{ "DataDynamics.QuaveRen.Export.Pdf.Signing.Alignment", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.Alignment" },
			{ "DataDynamics.QuaveRen.Export.Pdf.Signing.PdfStamp", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.PdfStamp" },

			{ "DataDynamics.QuaveRen.Document.Annotations.Annotation", "GrapeCity.QuaveRen.Document.Section.Annotations.Annotation" },
			{ "DataDynamics.QuaveRen.Document.Annotations.AnnotationRectangle", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationRectangle" },
			{ "DataDynamics.QuaveRen.Document.Annotations.ArrowDirection", "GrapeCity.QuaveRen.Document.Section.Annotations.ArrowDirection" },
			{ "DataDynamics.QuaveRen.Document.Annotations.ImageLayout", "GrapeCity.QuaveRen.Document.Section.Annotations.ImageLayout" },
			{ "DataDynamics.QuaveRen.Document.Annotations.HitTestPoints", "GrapeCity.QuaveRen.Document.Section.Annotations.HitTestPoints" },
			{ "DataDynamics.QuaveRen.Document.Annotations.AnnotationCircle", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationCircle" },
			{ "DataDynamics.QuaveRen.Document.Annotations.AnnotationBaseText", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationBaseText" },
			{ "DataDynamics.QuaveRen.Document.Annotations.AnnotationText", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationText" },
			{ "DataDynamics.QuaveRen.Document.Annotations.AnnotationBalloon", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationBalloon" },
			{ "DataDynamics.QuaveRen.Document.Annotations.AnnotationArrow", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationArrow" },
			{ "DataDynamics.QuaveRen.Document.Annotations.AnnotationCollection", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationCollection" },
			{ "DataDynamics.QuaveRen.Document.Annotations.Border", "GrapeCity.QuaveRen.Document.Section.Annotations.Border" },
			{ "DataDynamics.QuaveRen.Document.Annotations.BorderCircle", "GrapeCity.QuaveRen.Document.Section.Annotations.BorderCircle" },
			{ "DataDynamics.QuaveRen.Document.Annotations.BorderRectangle", "GrapeCity.QuaveRen.Document.Section.Annotations.BorderRectangle" },
			{ "DataDynamics.QuaveRen.Document.Annotations.BorderConverter", "GrapeCity.QuaveRen.Document.Section.Annotations.BorderConverter" },
			{ "DataDynamics.QuaveRen.Document.Annotations.AnnotationLine", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationLine" },
			{ "DataDynamics.QuaveRen.Document.Annotations.AnnotationImage", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationImage" },

			{ "DataDynamics.QuaveRen.DataSources.XMLDataSource", "GrapeCity.QuaveRen.Data.XMLDataSource" },
			{ "DataDynamics.QuaveRen.DataSources.SqlDBDataSource", "GrapeCity.QuaveRen.Data.SqlDBDataSource" },
			{ "DataDynamics.QuaveRen.DataSources.OleDBDataSource", "GrapeCity.QuaveRen.Data.OleDBDataSource" },
			{ "DataDynamics.QuaveRen.DataSources.ListDataSource", "GrapeCity.QuaveRen.Data.ListDataSource" },

			{ "GrapeCity.QuaveRen.Document.LoadCompletedEventHandler", "GrapeCity.QuaveRen.Core.Document.LoadCompletedEventHandler" }
		};

		/// <summary>
		/// Second table, applied by ReplaceDataDynamicsNames after the min table and before the
		/// root catch-all. The static constructor extends it with Add, so a key added twice throws
		/// while the class initializes, and every later use of the class then fails with
		/// TypeInitializationException.
		/// </summary>
		private static readonly IDictionary<string, string> _textualReplace = new Dictionary<string, string>
		{
			{ "DataDynamics.QuaveRen.ActiveReport.FetchEventArgs", "GrapeCity.QuaveRen.SectionReport.FetchEventArgs" },
			{ "DataDynamics.QuaveRen.ActiveReport3.FetchEventArgs", "GrapeCity.QuaveRen.SectionReport.FetchEventArgs" },
			{ "DataDynamics.QuaveRen3.ActiveReport.FetchEventArgs", "GrapeCity.QuaveRen.SectionReport.FetchEventArgs" },
			{ "DataDynamics.QuaveRen.ActiveReport.FetchEventHandler", "GrapeCity.QuaveRen.SectionReport.FetchEventHandler" },
			{ "DataDynamics.QuaveRen.ActiveReport3.FetchEventHandler", "GrapeCity.QuaveRen.SectionReport.FetchEventHandler" },
			{ "DataDynamics.QuaveRen3.ActiveReport.FetchEventHandler", "GrapeCity.QuaveRen.SectionReport.FetchEventHandler" },
			{ "DataDynamics.QuaveRen.Field", "GrapeCity.QuaveRen.Data.Field" }
		};

		/// <summary>
		/// The first entry rewrites both type names in a C#-style declaration such as "ActiveReport
		/// rpt = new ActiveReport". The second changes only the declared type when the initializer
		/// names another type. The third is the VB form "Dim x As New ActiveReport" and ignores
		/// case. The C# forms need a run of whitespace, '{', ';' or the other listed delimiter just
		/// before the type, plus whitespace on both sides of '='. Because of this, "x=new" or a
		/// declaration at the very start of the text is not matched.
		/// </summary>
		public static readonly IDictionary<Regex, string> RegexToMatchAR = new Dictionary<Regex, string>
		{
			//reg pression to match ActiveReport variables declaration
			//like:
			//Dim ar As New ActiveReport
			//for VB only
			{
				new Regex(@"(?<PRE>[ \f\n\r\t\v{;\x29]+)(?<AR>ActiveReport)(?<MID>(\s+)([a-zA-Z0-9_]+)(\s+)(=)(\s+)(new)(\s+))\k<AR>",
					  RegexOptions.Compiled),
				"${PRE}SectionReport${MID}SectionReport"
			},
			{
				new Regex(@"(?<PRE>[ \f\n\r\t\v{;\x29]+)(?<AR>ActiveReport)(?<NEXT>(\s+)([a-zA-Z0-9_]+)(\s+)(=)(\s+)(new)(\s+))",
					  RegexOptions.Compiled),
				"${PRE}SectionReport${NEXT}"
			},
			{
				new Regex(@"(?<PRE>(\s+)(Dim)(\s+)([a-zA-Z0-9_]+)(\s+)(As)(\s+)(New)(\s+))(?<AR>ActiveReport)",
					  RegexOptions.Compiled | RegexOptions.IgnoreCase),
				"${PRE}SectionReport"
			}
		};

		/// <summary>
		/// Same three patterns for ActiveReport3. UpdateScript runs this table before
		/// RegexToMatchAR because the VB pattern there has no boundary after ActiveReport. Run
		/// first, it would turn "Dim r As New ActiveReport3" into "Dim r As New SectionReport3".
		/// </summary>
		public static readonly IDictionary<Regex, string> RegexToMatchAR3 = new Dictionary<Regex, string>
		{
			//reg pression to match ActiveReport3 variables declaration
			//like:
			//Dim ar As New ActiveReport3
			//for VB only
			{
				new Regex(@"(?<PRE>[ \f\n\r\t\v{;\x29]+)(?<AR3>ActiveReport3)(?<MID>(\s+)([a-zA-Z0-9_]+)(\s+)(=)(\s+)(new)(\s+))\k<AR3>",
					  RegexOptions.Compiled),
				"${PRE}SectionReport${MID}SectionReport"
			},
			{
				new Regex(@"(?<PRE>[ \f\n\r\t\v{;\x29]+)(?<AR3>ActiveReport3)(?<NEXT>(\s+)([a-zA-Z0-9_]+)(\s+)(=)(\s+)(new)(\s+))",
					  RegexOptions.Compiled),
				"${PRE}SectionReport${NEXT}"
			},
			{
				new Regex(@"(?<PRE>(\s+)(Dim)(\s+)([a-zA-Z0-9_]+)(\s+)(As)(\s+)(New)(\s+))(?<AR3>ActiveReport3)",
					  RegexOptions.Compiled | RegexOptions.IgnoreCase),
				"${PRE}SectionReport"
			}
		};

		/// <summary>
		/// VAL takes digits with an optional decimal part. The literal suffix is consumed and
		/// written again, so "\n this.label.Radius = 20F;" becomes "\n this.label.Radius = new
		/// GrapeCity.QuaveRen.Controls.CornersRadius(20F);". The VB pattern ignores case and writes
		/// "New ...(20!)". Both need whitespace around '='. Because the this./Me. prefix is
		/// optional, each pattern also matches the other language's text with the receiver captured
		/// inside FIELD, and the filter in UpdateImplicitAssignments rejects those matches.
		/// </summary>
		public static readonly IDictionary<Regex, string> RegexToMatchCornersRadiusImplicitAssignment = new Dictionary<Regex, string>
		{
			//reg pression to match CornersRadius implicit CSharp variables assignment
			//like:
			//this.label.Radius = 20F;
			//this.label.RoundingRadius = 20F;

			{
				new Regex(@"(?<PRE>([ \f\n\r\t\v{;\x29]+)(this\.)*(?<FIELD>[\S]+)(\.Radius|\.RoundingRadius)(\s+)(=)(\s+))(?<VAL>(\d*\.?\d+))[Ff]?",
					  RegexOptions.Compiled
				),
				"${PRE}new GrapeCity.QuaveRen.Controls.CornersRadius(${VAL}F)"
			},

			//reg pression to match CornersRadius implicit VBNET variables assignment
			//like:
			//Me.Label.Radius = 20!
			//Me.Label.RoundingRadius = 20!
			{
				new Regex(@"(?<PRE>([ \f\n\r\t\v{;\x29]+)(Me\.)*(?<FIELD>[\S]+)(\.Radius|\.RoundingRadius)(\s+)(=)(\s+))(?<VAL>(\d*\.?\d+))[Ff!]?",
					  RegexOptions.Compiled | RegexOptions.IgnoreCase
				),
				"${PRE}New GrapeCity.QuaveRen.Controls.CornersRadius(${VAL}!)"
			},
		};

		public const string ActiveReportName = "ActiveReport";

		public const string ActiveReport3Name = "ActiveReport3";

		public const string SECTION_REPORT = "SectionReport";

		/// <summary>
		/// Completes _textualReplace once before first use. The four lists below must stay disjoint
		/// from each other and from the initializer keys, because Add throws on a repeated key.
		/// </summary>
		static ScriptUpdater()
		{
			// Sections, controls and their event, summary and layout types keep their short name
			// under SectionReportModel; for example DataDynamics.QuaveRen.TextBox becomes
			// GrapeCity.QuaveRen.SectionReportModel.TextBox.
			foreach (var type in new[]
			{ "Detail", "GroupFooter", "GroupHeader", "PageFooter", "PageHeader",
			  "ReportFooter", "ReportHeader", "ARControl", "Barcode", "ChartControl", "CheckBox",
			  "CrossSectionBox", "CrossSectionLine", "CrossSectionPosition", "CustomControl", "Label", "Line",
			  "OleObject", "PageBreak", "Picture", "ReportInfo",
			  "RichTextBox", "Shape", "SubReport", "TextBox", "Parameter",
			  "ColumnDirection", "GroupKeepTogether", "RepeatStyle", "NewPage", "NewColumn", "ARControlEventArgs",
			  "IPersistSection", "ARControlEventHandler", "SummaryType", "SummaryFunc", "SummaryRunning"
			})
			{
				_textualReplace.Add($"DataDynamics.QuaveRen.{type}",
					$"GrapeCity.QuaveRen.SectionReportModel.{type}");
			}

			foreach (var type in new[]
			{
				"SectionType", "TextAlignment", "VerticalTextAlignment", "TextJustify", "PageOrientation"
			})
			{
				// Both the root spelling and the Document spelling map to the same
				// Document.Section target, so two keys are added for each name.
				_textualReplace.Add($"DataDynamics.QuaveRen.{type}", $"GrapeCity.QuaveRen.Document.Section.{type}");
				_textualReplace.Add($"DataDynamics.QuaveRen.Document.{type}", $"GrapeCity.QuaveRen.Document.Section.{type}");
			}

			// Barcode style and option types, also moved under SectionReportModel.
			foreach (var type in new[]
			{
				"BarCodeCaptionPosition", "BarCodeStyle", "BarCodeDirection", "Code49Options", "PDF417Options", "QRCodeOptions", "QRCodeErrorLevel",
				"QRCodeModel", "QRCodeMask", "PDF417Type", "Code128Options", "RssExpandedStackedOptions"
			})
			{
				_textualReplace.Add($"DataDynamics.QuaveRen.{type}", $"GrapeCity.QuaveRen.SectionReportModel.{type}");
			}

			// Picture, shape, line and style types; these join the same SectionReportModel target
			// as the first list.
			foreach (var type in new[]
			{ "ImageTypes", "ControlCollection", "PictureAlignment", "SizeModes", "RichTextType", "LineStyle", "ShapeType", "Style" })
			{
				_textualReplace.Add($"DataDynamics.QuaveRen.{type}",
					$"GrapeCity.QuaveRen.SectionReportModel.{type}");
			}
		}

		/// <summary>
		/// Minimum changes to namespace names for API unifying between AR2 and AR3.
		/// </summary>
		/// <param name="code">Code section for updates.</param>
		/// <returns>Updated code section.</returns>
		public static string MinTextualUpdate(string code)
		{
			// Null aliases select the branch of the overload that replaces names without any
			// prefix.
			return MinTextualUpdate(code, null, null);
		}

		/// <summary>
		/// Minimum changes to namespace names for API unifying between AR2 and AR3.
		/// </summary>
		/// <param name="code">Code section for updates.</param>
		/// <param name="oldAssemblyAlias">Old assembly alias.</param>
		/// <param name="newAssemblyAlias">New assembly alias.</param>
		/// <returns>Updated code section.</returns>
		public static string MinTextualUpdate(string code, string oldAssemblyAlias, string newAssemblyAlias)
		{
			// With no alias on either side, keys are replaced as they are. Otherwise each key must
			// follow the old alias, and its value gets the new alias in front; a single null alias
			// concatenates as empty. For example, aliases "Old::" and "New::" turn
			// "Old::DataDynamics.QuaveRen.ReportException" into
			// "New::GrapeCity.QuaveRen.ReportException", while an unprefixed occurrence stays as
			// it is.
			if (string.IsNullOrEmpty(oldAssemblyAlias) && string.IsNullOrEmpty(newAssemblyAlias))
			{
				foreach (var keyValuePair in _minTextualReplace)
				{
					// string.Replace compares ordinally and changes every occurrence, including
					// ones inside longer names, comments or string literals; a null code throws
					// here.
					code = code.Replace(keyValuePair.Key, keyValuePair.Value);
				}
			}
			else
			{
				foreach (var keyValuePair in _minTextualReplace)
				{
					code = code.Replace(oldAssemblyAlias + keyValuePair.Key, newAssemblyAlias + keyValuePair.Value);
				}
			}
			return code;
		}

		/// <summary>
		/// Changes namespaces of some classes in Field script to the new namespaces.
		/// </summary>
		/// <param name="code">Scrip text.</param>
		/// <returns>Changed script text.</returns>
		public static string ReplaceDataDynamicsNames(string code)
		{
			// Empty aliases make every step of the overload work on bare names.
			return ReplaceDataDynamicsNames(code, string.Empty, string.Empty);
		}

		/// <summary>
		/// In UpdateScript this runs after the root catch-all, which first produces
		/// GrapeCity.QuaveRen.Options from the old name; any text starting with that prefix moves
		/// to the BarCodes namespace.
		/// </summary>
		private static string ReplaceBarcodeEnumNamespace(string code)
		{
			return code.Replace("GrapeCity.QuaveRen.Options", "GrapeCity.QuaveRen.BarCodes");
		}

		/// <summary>
		/// Matches a chart FontInfo constructor whose first argument is a dotted name of letters
		/// only, such as Color.Red, followed by "New System.Drawing.Font". A bare identifier, or a
		/// first argument with digits, is not matched.
		/// </summary>
		private static readonly Regex fontPattern = new Regex(@"(New\s+GrapeCity\.QuaveRen\.Chart\.FontInfo\s*\(\s*([A-Za-z]+(\.[A-Za-z]+)+)\s*,\s*(New))(\s+)(System\.Drawing\.Font)", RegexOptions.Compiled | RegexOptions.IgnoreCase);

		/// <summary>
		/// Matches a chart Backdrop or BackdropItem constructor whose first four arguments are
		/// dotted letter-only names and whose fifth starts with
		/// System.Drawing.Drawing2D.HatchStyle. Group 1 keeps the constructor and the four
		/// arguments with their trailing comma.
		/// </summary>
		private static readonly Regex hathStylePattern = new Regex(@"(New\s*GrapeCity\.QuaveRen\.Chart\.((Graphics\.Backdrop)|(BackdropItem))\s*\(\s*([A-Za-z]+(\.[A-Za-z]+)+)\s*,\s*([A-Za-z]+(\.[A-Za-z]+)+)\s*,\s*([A-Za-z]+(\.[A-Za-z]+)+)\s*,\s*([A-Za-z]+(\.[A-Za-z]+)+)\s*,)\s*(System\.Drawing\.Drawing2D\.HatchStyle)", RegexOptions.Compiled | RegexOptions.IgnoreCase);

		/// <summary>
		/// Matches a chart Drawing.Font constructor with any first argument, a size made only of
		/// letters and digits (10 or 10F, not 10.5F) and a third argument that starts with
		/// System.Drawing.FontStyle. It ignores case, so the "New ...Chart.Drawing.Font" text that
		/// fontPattern writes also matches.
		/// </summary>
		private static readonly Regex fontStylePattern = new Regex(@"(new\s*GrapeCity\.QuaveRen\.Chart\.Drawing\.Font\s*\(\s*(.*?),\s*[A-Za-z0-9]+\s*,)(\s*)(System\.Drawing\.FontStyle)", RegexOptions.Compiled | RegexOptions.IgnoreCase);

		/// <summary>
		/// The three chart patterns run first. Without that, the unconditional System.Drawing
		/// replacements below would send chart fonts, styles and hatch styles to Document.Drawing
		/// instead of Chart.Drawing. fontPattern also runs before fontStylePattern because the
		/// second one works on the first one's output.
		/// </summary>
		private static string ReplaceGDIDependentTypes(string code)
		{
			code = fontPattern.Replace(code, m =>
			{
				// Group 1 keeps everything up to and including "New", and only the type name after
				// it is swapped. For example, "New
				// GrapeCity.QuaveRen.Chart.FontInfo(Color.Red, New System.Drawing.Font" ends
				// in "New GrapeCity.QuaveRen.Chart.Drawing.Font".
				return $"{m.Groups[1].Value} GrapeCity.QuaveRen.Chart.Drawing.Font";
			});

			// For example, "new GrapeCity.QuaveRen.Chart.Drawing.Font("Arial", 10,
			// System.Drawing.FontStyle.Bold)" becomes "...10,
			// GrapeCity.QuaveRen.Chart.Drawing.FontStyle.Bold)". The whitespace before the old
			// name lies outside group 1 and collapses to one space.
			code = fontStylePattern.Replace(code, m =>
			{
				return $"{m.Groups[1].Value} GrapeCity.QuaveRen.Chart.Drawing.FontStyle";
			});

			code = hathStylePattern.Replace(code, m =>
			{
				// For example, "..., G.H,   System.Drawing.Drawing2D.HatchStyle.Cross" ends in
				// "..., G.H, GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.HatchStyle.Cross", because
				// only group 1 is kept.
				return $"{m.Groups[1].Value} GrapeCity.QuaveRen.Chart.Drawing.Drawing2D.HatchStyle";
			});

			code = code.Replace("GrapeCity.QuaveRen.Extensibility.Printing", "GrapeCity.QuaveRen.Printing");
			// The printing enums are remapped only when the script refers to PageSettings members;
			// other scripts keep their System.Drawing.Printing names.
			if (code.Contains("PageSettings."))
			{
				code = code.Replace("System.Drawing.Printing.PaperSourceKind", "GrapeCity.QuaveRen.Printing.PaperSourceKind");
				code = code.Replace("System.Drawing.Printing.PaperKind", "GrapeCity.QuaveRen.Printing.PaperKind");
				code = code.Replace("System.Drawing.Printing.Duplex", "GrapeCity.QuaveRen.Printing.Duplex");
			}
			// These replacements apply to every script after the chart patterns, so any
			// System.Drawing font or image name left outside those constructors lands in
			// Document.Drawing.
			code = code.Replace("System.Drawing.Font", "GrapeCity.QuaveRen.Document.Drawing.Font");
			code = code.Replace("System.Drawing.Image", "GrapeCity.QuaveRen.Document.Drawing.Image");
			code = code.Replace("System.Drawing.FontStyle", "GrapeCity.QuaveRen.Document.Drawing.FontStyle");
			code = code.Replace("System.Drawing.GraphicsUnit", "GrapeCity.QuaveRen.Document.Drawing.GraphicsUnit");
			code = code.Replace("System.Drawing.StringAlignment", "GrapeCity.QuaveRen.SectionReportModel.StringAlignment");
			code = code.Replace("System.Drawing.ContentAlignment", "GrapeCity.QuaveRen.SectionReportModel.ContentAlignment");
			return code;
		}

		/// <summary>
		/// Changes namespaces of some classes in Field script to the new namespaces.
		/// </summary>
		/// <param name="code">Scrip text.</param>
		/// <param name="oldAssemblyAlias">Old assembly alias.</param>
		/// <param name="newAssemblyAlias">New assembly alias.</param>
		/// <returns>Changed script text.</returns>
		public static string ReplaceDataDynamicsNames(string code, string oldAssemblyAlias, string newAssemblyAlias)
		{
			// Null code is returned unchanged, and so is code that contains neither
			// "DataDynamics.QuaveRen." nor "DataSources.". The test uses the bare names, so an
			// alias in front does not prevent the rewrite. The steps then run from specific to
			// general: the full-name tables, the short data-source names, the alias-aware report
			// names and finally the root catch-all.
			if (code != null && (code.Contains("DataDynamics.QuaveRen.") || code.Contains("DataSources.")))
			{
				// Runs before _textualReplace, so any name matched by both tables is settled here.
				code = MinTextualUpdate(code, oldAssemblyAlias, newAssemblyAlias);
				foreach (var type in _arDataSourcesTypes)
				{
					// This covers the short "DataSources.X" form, which has no
					// "DataDynamics.QuaveRen." prefix.
					var oldType = oldAssemblyAlias + "DataSources." + type;
					// With empty aliases, "DataSources.XMLDataSource" becomes
					// "GrapeCity.QuaveRen.Data.XMLDataSource"; the min table has already handled
					// the full DataDynamics.QuaveRen.DataSources form.
					code = code.Replace(oldType, newAssemblyAlias + "GrapeCity.QuaveRen.Data." + type);
				}

				// Same alias handling as in MinTextualUpdate, applied to the second table.
				if (string.IsNullOrEmpty(oldAssemblyAlias) && string.IsNullOrEmpty(newAssemblyAlias))
				{
					foreach (var keyValuePair in _textualReplace)
					{
						code = code.Replace(keyValuePair.Key, keyValuePair.Value);
					}
				}
				else
				{
					foreach (var keyValuePair in _textualReplace)
					{
						code = code.Replace(oldAssemblyAlias + keyValuePair.Key, newAssemblyAlias + keyValuePair.Value);
					}
				}
				// These report names are mapped explicitly before the catch-all. The catch-all
				// would otherwise keep the old class name and yield
				// GrapeCity.QuaveRen.ActiveReport.
				code = code.Replace(oldAssemblyAlias + "DataDynamics.QuaveRen.ActiveReport",
					newAssemblyAlias + "GrapeCity.QuaveRen.SectionReport");
				code = code.Replace(oldAssemblyAlias + "DataDynamics.QuaveRen.ActiveReport3",
					newAssemblyAlias + "GrapeCity.QuaveRen.SectionReport");
				code = code.Replace(oldAssemblyAlias + "DataDynamics.QuaveRen.SectionReportModel.Section",
					newAssemblyAlias + "GrapeCity.QuaveRen.SectionReportModel.Section");
				// Runs last as a catch-all: any "DataDynamics.QuaveRen." name not mapped
				// above keeps its type name and only gets the new root namespace.
				code = code.Replace(oldAssemblyAlias + "DataDynamics.QuaveRen.",
					newAssemblyAlias + "GrapeCity.QuaveRen.");
			}

			return code;
		}

		/// <summary>
		/// Changes Field script source for AR3 support.
		/// </summary>
		/// <param name="code">Scrip text.</param>
		/// <returns>Changed script text.</returns>
		public static string UpdateScript(string code)
		{
			// Empty aliases make the name step rewrite bare names only.
			return UpdateScript(code, string.Empty, string.Empty);
		}

		/// <summary>
		/// Changes Field script source for AR3 support.
		/// </summary>
		/// <param name="code">Scrip text.</param>
		/// <param name="oldAssemblyAlias">Old assembly alias.</param>
		/// <param name="newAssemblyAlias">New assembly alias.</param>
		/// <returns>Changed script text.</returns>
		public static string UpdateScript(string code, string oldAssemblyAlias, string newAssemblyAlias)
		{
			// Null or empty input returns at once. The ActiveReport3 patterns run before the
			// ActiveReport ones, and the name step runs before the barcode and GDI steps. Those
			// later steps look for GrapeCity.QuaveRen names that the catch-all creates, such as a
			// chart FontInfo first written under DataDynamics.QuaveRen.
			if (string.IsNullOrEmpty(code))
			{
				return code;
			}

			code = RegexMatchAndReplace(code, RegexToMatchAR3);
			code = RegexMatchAndReplace(code, RegexToMatchAR);
			// The aliases are passed on here, so alias-qualified names are rewritten with the new
			// alias prefix.
			code = ReplaceDataDynamicsNames(code, oldAssemblyAlias, newAssemblyAlias);
			// Barcode enums come next, once the catch-all has moved them under
			// GrapeCity.QuaveRen.Options.
			code = ReplaceBarcodeEnumNamespace(code);
			return ReplaceGDIDependentTypes(code);
		}

		/// <summary>
		/// Changes script for implicit type declaration like: <code>this.label.Radius = 20;</code>
		/// Doesn't change variable declarations where type is specified like: <code>int Radius = 30;</code> 
		/// </summary>
		/// <param name="code">Script text.</param>
		/// <returns>Changed script text.</returns>
		public static string UpdateImplicitAssignments(string code)
		{
			// Null or empty input returns unchanged.
			if (string.IsNullOrEmpty(code))
			{
				return code;
			}

			// A match is kept only when FIELD is non-empty, does not start with this. or Me., and
			// passes IdentifierRules.IsValidLanguageIndependentIdentifier. A receiver inside FIELD
			// means the other language's pattern caught the text.
			code = RegexMatchAndReplace(code, RegexToMatchCornersRadiusImplicitAssignment, match =>
			{
				if (!match.Success)
				{
					return false;
				}

				var fieldGroup = match.Groups["FIELD"];
				if (fieldGroup != null)
				{
					if (string.IsNullOrEmpty(fieldGroup.Value))
					{
						return false;
					}
					// The this. check is case-sensitive; the Me. check ignores case, matching how
					// the two patterns are built.
					if (fieldGroup.Value.StartsWith("this."))
					{
						return false;
					}
					if (fieldGroup.Value.StartsWith("Me.", StringComparison.CurrentCultureIgnoreCase))
					{
						return false;
					}

					// The final decision on the field text rests with IdentifierRules.
					return IdentifierRules.IsValidLanguageIndependentIdentifier(fieldGroup.Value);
				}
				else
				{
					return false;
				}
			});

			return code;
		}

		/// <summary>
		/// Applies each regex in dictionary order to the text left by the previous regexes. A null
		/// condition accepts every match. Each accepted match's replacement comes from
		/// Match.Result, which expands ${NAME} references, and is then inserted with
		/// string.Replace. That changes every occurrence of the matched text anywhere in the code,
		/// not only the matched spot.
		/// </summary>
		public static string RegexMatchAndReplace(string code, IDictionary<Regex, string> regexes, Func<Match, bool> condition = null)
		{
			foreach (var regex in regexes)
			{
				var matches = regex.Key.Matches(code);

				// All matches in the collection refer to the string as it was before this regex
				// ran. If an earlier Replace already rewrote a later match's text, Replace finds
				// nothing and that step has no effect. So two identical declarations are both
				// rewritten by the first match.
				foreach (Match m in matches)
				{
					if (condition == null || condition(m))
					{
						// For "\n ActiveReport rpt = new ActiveReport" and the first
						// RegexToMatchAR entry, PRE is "\n " and MID is " rpt = new ", so the
						// result is "\n SectionReport rpt = new SectionReport".
						var value = m.Result(regex.Value);
						var valueToReplace = m.Value;
						code = code.Replace(valueToReplace, value);
					}
				}
			}

			return code;
		}
	}
}
