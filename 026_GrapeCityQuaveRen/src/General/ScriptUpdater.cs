/*
 * Rewrites the source text of report scripts so that references to legacy namespaces and types
 * point at their new names. All of the work is string work: fixed old-to-new name tables applied
 * with ordinal string.Replace, and regex tables that rename the unqualified report class in
 * declarations or wrap numeric corner-radius assignments in a constructor call. UpdateScript runs
 * the two report-class regex tables and then ReplaceDataDynamicsNames. That method runs
 * MinTextualUpdate, the bare data source names, the extended name table, three explicit
 * report-class mappings and finally a catch-all prefix swap. Optional alias strings are put in
 * front of every old and new name so that alias-qualified references can be matched, and
 * _textualReplace is completed by the static constructor before any method can run.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.General
{
	/// <summary>
	/// EditorBrowsableState.Never hides the class from editor completion lists while leaving it
	/// public and callable; all members are static and share only the tables declared below.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class ScriptUpdater
	{
		/// <summary>
		/// Short data source type names. ReplaceDataDynamicsNames looks for each one after the
		/// "DataSources." prefix, so a reference without the "DataDynamics.QuaveRen." part is
		/// still upgraded.
		/// </summary>
		private static readonly IList<string> _arDataSourcesTypes = new[]
		{
			"ListDataSource",
			"OleDBDataSource",
			"SqlDBDataSource",
			"XMLDataSource"
		};

		// leave dots as is because probably not all the types were moved in the new dll
		private static readonly IDictionary<string, string> _minTextualReplace = new Dictionary<string, string>
		{
				// Viewers
				{"DataDynamics.QuaveRen.Viewer.Viewer", "GrapeCity.QuaveRen.Viewer.Win.Viewer"},
				{"DataDynamics.QuaveRen.Viewer.HyperLinkEventArgs", "GrapeCity.QuaveRen.Viewer.Win.HyperLinkEventArgs"},
				{"DataDynamics.QuaveRen.Viewer.HyperLinkEventHandler", "GrapeCity.QuaveRen.Viewer.Win.HyperLinkEventHandler"},

				{"DataDynamics.QuaveRen.Viewer.ViewType.Normal", "GrapeCity.Viewer.Common.Model.ViewType.SinglePage"},
				{"DataDynamics.QuaveRen.Viewer.ViewType.ContinuousScroll", "GrapeCity.Viewer.Common.Model.ViewType.Continuous"},

				{"DataDynamics.QuaveRen.Web.WebViewer", "GrapeCity.QuaveRen.Web.WebViewer"},
				{"DataDynamics.QuaveRen.Web.ViewerType", "GrapeCity.QuaveRen.Web.ViewerType"},
				{"DataDynamics.QuaveRen.Web.OutputFormat", "GrapeCity.QuaveRen.Web.OutputFormat"},
				{"DataDynamics.QuaveRen.Web.Controls", "GrapeCity.QuaveRen.Web.Controls"},
				{"DataDynamics.QuaveRen.Web.ExportOptions", "GrapeCity.QuaveRen.Web.ExportOptions"},
			
				// AR
				{"DataDynamics.QuaveRen.Document.Document", "GrapeCity.QuaveRen.Document.SectionDocument"},

				{"DataDynamics.QuaveRen.Document.Bookmark", "GrapeCity.QuaveRen.Document.Section.Bookmark"},
				{"DataDynamics.QuaveRen.Document.RdfFormat", "GrapeCity.QuaveRen.Document.Section.RdfFormat"},
				{"DataDynamics.QuaveRen.TextAlignment", "GrapeCity.QuaveRen.Document.Section.TextAlignment"},
				{"DataDynamics.QuaveRen.VerticalTextAlignment", "GrapeCity.QuaveRen.Document.Section.VerticalTextAlignment"},

				{"DataDynamics.QuaveRen.ActiveReport3", "GrapeCity.QuaveRen.SectionReport"},
				{"DataDynamics.QuaveRen.ActiveReport", "GrapeCity.QuaveRen.SectionReport"},
				{"DataDynamics.QuaveRen.Document.Page", "GrapeCity.QuaveRen.Document.Section.Page"},

				{"DataDynamics.QuaveRen.Interop.SystemPrinter", "GrapeCity.QuaveRen.SystemPrinter"},

				{"DataDynamics.QuaveRen.ReportException", "GrapeCity.QuaveRen.ReportException"},

				// Exports
				{"DataDynamics.QuaveRen.Export.Html.HtmlExport", "GrapeCity.QuaveRen.Export.Html.Section.HtmlExport"},
				{"DataDynamics.QuaveRen.Export.Html.HtmlOutputType", "GrapeCity.QuaveRen.Export.Html.Section.HtmlOutputType"},

				{"DataDynamics.QuaveRen.Export.Pdf.PdfExport", "GrapeCity.QuaveRen.Export.Pdf.Section.PdfExport"},
				{"DataDynamics.QuaveRen.Export.Pdf.PdfPermissions", "GrapeCity.QuaveRen.Export.Pdf.Section.PdfPermissions"},
				{"DataDynamics.QuaveRen.Export.Pdf.DisplayMode", "GrapeCity.QuaveRen.Export.Pdf.Section.DisplayMode"},

				{"DataDynamics.QuaveRen.Export.Rtf.RtfExport", "GrapeCity.QuaveRen.Export.Word.Section.RtfExport"},

				{"DataDynamics.QuaveRen.Export.Text.TextExport", "GrapeCity.QuaveRen.Export.Xml.Section.TextExport"},

				{"DataDynamics.QuaveRen.Export.Tiff.TiffExport", "GrapeCity.QuaveRen.Export.Image.Tiff.Section.TiffExport"},
				{"DataDynamics.QuaveRen.Export.Tiff.CompressionScheme", "GrapeCity.QuaveRen.Export.Image.Tiff.Section.CompressionScheme"},

				{"DataDynamics.QuaveRen.Export.Xls.XlsExport", "GrapeCity.QuaveRen.Export.Excel.Section.XlsExport"},
				{"DataDynamics.QuaveRen.Export.Xls.FileFormat", "GrapeCity.QuaveRen.Export.Excel.Section.FileFormat"},

				// Section report model
				{"DataDynamics.QuaveRen.ARControl", "GrapeCity.QuaveRen.SectionReportModel.ARControl"},
				{"DataDynamics.QuaveRen.SectionType", "GrapeCity.QuaveRen.Document.Section.SectionType"},
				{"DataDynamics.QuaveRen.Section", "GrapeCity.QuaveRen.SectionReportModel.Section"},
				{"DataDynamics.QuaveRen.TextBox", "GrapeCity.QuaveRen.SectionReportModel.TextBox"},
				{"DataDynamics.QuaveRen.Label", "GrapeCity.QuaveRen.SectionReportModel.Label"},
				{"DataDynamics.QuaveRen.CheckBox", "GrapeCity.QuaveRen.SectionReportModel.CheckBox"},
				{"DataDynamics.QuaveRen.RichTextBox", "GrapeCity.QuaveRen.SectionReportModel.RichTextBox"},
				{"DataDynamics.QuaveRen.Shape", "GrapeCity.QuaveRen.SectionReportModel.Shape"},
				{"DataDynamics.QuaveRen.Picture", "GrapeCity.QuaveRen.SectionReportModel.Picture"},
				{"DataDynamics.QuaveRen.Line", "GrapeCity.QuaveRen.SectionReportModel.Line"},
				{"DataDynamics.QuaveRen.PageBreak", "GrapeCity.QuaveRen.SectionReportModel.PageBreak"},
				{"DataDynamics.QuaveRen.Barcode", "GrapeCity.QuaveRen.SectionReportModel.Barcode"},
				{"DataDynamics.QuaveRen.SubReport", "GrapeCity.QuaveRen.SectionReportModel.SubReport"},
				{"DataDynamics.QuaveRen.ChartControl", "GrapeCity.QuaveRen.SectionReportModel.ChartControl"},
				{"DataDynamics.QuaveRen.ReportInfo", "GrapeCity.QuaveRen.SectionReportModel.ReportInfo"},
				{"DataDynamics.QuaveRen.CrossSectionLine", "GrapeCity.QuaveRen.SectionReportModel.CrossSectionLine"},
				{"DataDynamics.QuaveRen.CrossSectionBox", "GrapeCity.QuaveRen.SectionReportModel.CrossSectionBox"},

				// SpreadBuilder
				{"DataDynamics.SpreadBuilder.Style.HorzAlignments", "GrapeCity.SpreadBuilder.Style.HorzAlignments"},
				{"DataDynamics.SpreadBuilder.Style.VertAlignments", "GrapeCity.SpreadBuilder.Style.VertAlignments"},
				{"DataDynamics.SpreadBuilder.Style.BorderLineStyle", "GrapeCity.SpreadBuilder.Style.BorderLineStyle"},
				{"DataDynamics.SpreadBuilder.Style.BorderDiagonalStyles", "GrapeCity.SpreadBuilder.Style.BorderDiagonalStyles"},
				{"DataDynamics.SpreadBuilder.Style.FontUnderlineStyles", "GrapeCity.SpreadBuilder.Style.FontUnderlineStyles"},
				{"DataDynamics.SpreadBuilder.Style.ExcelFontUnitTest", "GrapeCity.SpreadBuilder.Style.ExcelFontUnitTest"},
				{"DataDynamics.SpreadBuilder.DDColumn", "GrapeCity.SpreadBuilder.DDColumn"},
				{"DataDynamics.SpreadBuilder.BiffVersion", "GrapeCity.SpreadBuilder.BiffVersion"},
				{"DataDynamics.SpreadBuilder.DDSheets", "GrapeCity.SpreadBuilder.DDSheets"},

				{"DataDynamics.SpreadBuilder.Printing.PageSetup", "GrapeCity.SpreadBuilder.Printing.PageSetup"},
				{"DataDynamics.SpreadBuilder.Printing.PagePrintOrder", "GrapeCity.SpreadBuilder.Printing.PagePrintOrder"},
				{"DataDynamics.SpreadBuilder.Printing.PagePrintOrientation", "GrapeCity.SpreadBuilder.Printing.PagePrintOrientation"},

				{"DataDynamics.SpreadBuilder.SpreadBuilderException", "GrapeCity.SpreadBuilder.SpreadBuilderException"},
				{"DataDynamics.SpreadBuilder.NoDDSheetsException", "GrapeCity.SpreadBuilder.NoDDSheetsException"},
				{"DataDynamics.SpreadBuilder.VersionNotImplementedException", "GrapeCity.SpreadBuilder.VersionNotImplementedException"},
				{"DataDynamics.SpreadBuilder.CompressionException", "GrapeCity.SpreadBuilder.CompressionException"},
				{"DataDynamics.SpreadBuilder.DDRow", "GrapeCity.SpreadBuilder.DDRow"},
				{"DataDynamics.SpreadBuilder.Cells.SharedStringsTestFixture", "GrapeCity.SpreadBuilder.Cells.SharedStringsTestFixture"},
				{"DataDynamics.SpreadBuilder.Cells.BiffCellBoolErrValues", "GrapeCity.SpreadBuilder.Cells.BiffCellBoolErrValues"},
				{"DataDynamics.SpreadBuilder.Cells.DDCell", "GrapeCity.SpreadBuilder.Cells.DDCell"},
				{"DataDynamics.SpreadBuilder.Cells.CellTypes", "GrapeCity.SpreadBuilder.Cells.CellTypes"},
				{"DataDynamics.SpreadBuilder.Cells.DDCells", "GrapeCity.SpreadBuilder.Cells.DDCells"},
				{"DataDynamics.SpreadBuilder.DDSheet", "GrapeCity.SpreadBuilder.DDSheet"},
				{"DataDynamics.SpreadBuilder.DDSheetNameAlreadyExistsException", "GrapeCity.SpreadBuilder.DDSheetNameAlreadyExistsException"},
				{"DataDynamics.SpreadBuilder.Cells.MergeArea", "GrapeCity.SpreadBuilder.Cells.MergeArea"},
				{"DataDynamics.SpreadBuilder.Style.XFRecordsUnitTest", "GrapeCity.SpreadBuilder.Style.XFRecordsUnitTest"},
				{"DataDynamics.SpreadBuilder.Style.XFRecord8TestException", "GrapeCity.SpreadBuilder.Style.XFRecord8TestException"},
				{"DataDynamics.SpreadBuilder.Workbook", "GrapeCity.SpreadBuilder.Workbook"},
				{"DataDynamics.SpreadBuilder.Imaging.ImageInfo", "GrapeCity.SpreadBuilder.Imaging.ImageInfo"},
				{"DataDynamics.SpreadBuilder.Imaging.LineInfo", "GrapeCity.SpreadBuilder.Imaging.LineInfo"},

				{"DataDynamics.SpreadBuilder.Imaging.ObjectDirection", "GrapeCity.SpreadBuilder.Imaging.ObjectDirection"},
				{"DataDynamics.SpreadBuilder.Imaging.SBFloatingMoveType", "GrapeCity.SpreadBuilder.Imaging.SBFloatingMoveType"},
				{"DataDynamics.SpreadBuilder.Imaging.ImageLineWeight", "GrapeCity.SpreadBuilder.Imaging.ImageLineWeight"},
				{"DataDynamics.SpreadBuilder.Imaging.ImageLineStyle", "GrapeCity.SpreadBuilder.Imaging.ImageLineStyle"},
				{"DataDynamics.SpreadBuilder.Imaging.LineStyles", "GrapeCity.SpreadBuilder.Imaging.LineStyles"},
				{"DataDynamics.SpreadBuilder.Imaging.LineArrowHeadStyles", "GrapeCity.SpreadBuilder.Imaging.LineArrowHeadStyles"},
				{"DataDynamics.SpreadBuilder.Imaging.LineArrowHeadWidths", "GrapeCity.SpreadBuilder.Imaging.LineArrowHeadWidths"},
				{"DataDynamics.SpreadBuilder.Imaging.LineArrowHeadLengths", "GrapeCity.SpreadBuilder.Imaging.LineArrowHeadLengths"},

				{"DataDynamics.QuaveRen.Export.Pdf.Signing.TimeStamp", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.TimeStamp"},
				{"DataDynamics.QuaveRen.Export.Pdf.Signing.PdfSignature", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.PdfSignature"},
				{"DataDynamics.QuaveRen.Export.Pdf.Signing.SignatureField", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.SignatureField"},
				{"DataDynamics.QuaveRen.Export.Pdf.Signing.CertificationLevel", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.CertificationLevel"},
				{"DataDynamics.QuaveRen.Export.Pdf.Signing.VisibilityType", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.VisibilityType"},
				{"DataDynamics.QuaveRen.Export.Pdf.Signing.Alignment", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.Alignment"},
				{"DataDynamics.QuaveRen.Export.Pdf.Signing.PdfStamp", "GrapeCity.QuaveRen.Export.Pdf.Section.Signing.PdfStamp"},

				{"DataDynamics.QuaveRen.Document.Annotations.Annotation", "GrapeCity.QuaveRen.Document.Section.Annotations.Annotation"},
				{"DataDynamics.QuaveRen.Document.Annotations.AnnotationRectangle", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationRectangle"},
				{"DataDynamics.QuaveRen.Document.Annotations.ArrowDirection", "GrapeCity.QuaveRen.Document.Section.Annotations.ArrowDirection"},
				{"DataDynamics.QuaveRen.Document.Annotations.ImageLayout", "GrapeCity.QuaveRen.Document.Section.Annotations.ImageLayout"},
				{"DataDynamics.QuaveRen.Document.Annotations.HitTestPoints", "GrapeCity.QuaveRen.Document.Section.Annotations.HitTestPoints"},
				{"DataDynamics.QuaveRen.Document.Annotations.AnnotationCircle", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationCircle"},
				{"DataDynamics.QuaveRen.Document.Annotations.AnnotationBaseText", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationBaseText"},
				{"DataDynamics.QuaveRen.Document.Annotations.AnnotationText", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationText"},
				{"DataDynamics.QuaveRen.Document.Annotations.AnnotationBalloon", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationBalloon"},
				{"DataDynamics.QuaveRen.Document.Annotations.AnnotationArrow", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationArrow"},
				{"DataDynamics.QuaveRen.Document.Annotations.AnnotationCollection", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationCollection"},
				{"DataDynamics.QuaveRen.Document.Annotations.Border", "GrapeCity.QuaveRen.Document.Section.Annotations.Border"},
				{"DataDynamics.QuaveRen.Document.Annotations.BorderCircle", "GrapeCity.QuaveRen.Document.Section.Annotations.BorderCircle"},
				{"DataDynamics.QuaveRen.Document.Annotations.BorderRectangle", "GrapeCity.QuaveRen.Document.Section.Annotations.BorderRectangle"},
				{"DataDynamics.QuaveRen.Document.Annotations.BorderConverter", "GrapeCity.QuaveRen.Document.Section.Annotations.BorderConverter"},
				{"DataDynamics.QuaveRen.Document.Annotations.AnnotationLine", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationLine"},
				{"DataDynamics.QuaveRen.Document.Annotations.AlphaTypeEditor", "GrapeCity.QuaveRen.Document.Section.Annotations.AlphaTypeEditor"},
				{"DataDynamics.QuaveRen.Document.Annotations.AnnotationImage", "GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationImage"},

				{"DataDynamics.QuaveRen.DataSources.XMLDataSource", "GrapeCity.QuaveRen.Data.XMLDataSource"},
				{"DataDynamics.QuaveRen.DataSources.SqlDBDataSource", "GrapeCity.QuaveRen.Data.SqlDBDataSource"},
				{"DataDynamics.QuaveRen.DataSources.OleDBDataSource", "GrapeCity.QuaveRen.Data.OleDBDataSource"},
				{"DataDynamics.QuaveRen.DataSources.ListDataSource", "GrapeCity.QuaveRen.Data.ListDataSource"},
		};

		/// <summary>
		/// Extended name mappings, applied by ReplaceDataDynamicsNames after MinTextualUpdate has
		/// already run over the same text. The static constructor adds further keys, so the
		/// dictionary is complete only after the type initializer. The FetchEventArgs and
		/// FetchEventHandler entries map three legacy spellings of the enclosing report class onto
		/// one nested name.
		/// </summary>
		private static readonly IDictionary<string, string> _textualReplace = new Dictionary<string, string>
		{
			{"DataDynamics.QuaveRen.ActiveReport.FetchEventArgs", "GrapeCity.QuaveRen.SectionReport.FetchEventArgs"},
			{"DataDynamics.QuaveRen.ActiveReport3.FetchEventArgs", "GrapeCity.QuaveRen.SectionReport.FetchEventArgs"},
			{"DataDynamics.QuaveRen3.ActiveReport.FetchEventArgs", "GrapeCity.QuaveRen.SectionReport.FetchEventArgs"},

			{"DataDynamics.QuaveRen.ActiveReport.FetchEventHandler", "GrapeCity.QuaveRen.SectionReport.FetchEventHandler"},
			{"DataDynamics.QuaveRen.ActiveReport3.FetchEventHandler", "GrapeCity.QuaveRen.SectionReport.FetchEventHandler"},
			{"DataDynamics.QuaveRen3.ActiveReport.FetchEventHandler", "GrapeCity.QuaveRen.SectionReport.FetchEventHandler"},

			{"DataDynamics.QuaveRen.Field", "GrapeCity.QuaveRen.Data.Field"}
		};

		/// <summary>
		/// These spell the same legacy class names that the regex patterns below contain literally.
		/// </summary>
		public const string AR1 = "ActiveReport";
		public const string AR3_1 = "ActiveReport3";
		/// <summary>
		/// Interpolated into every replacement template of RegexToMatchAR and RegexToMatchAR3, so
		/// changing it changes the class name that UpdateScript writes.
		/// </summary>
		public const string SECTION_REPORT = "SectionReport";

		/// <summary>
		/// Renames the unqualified legacy report class in declarations. PRE needs at least one
		/// whitespace, '{', ';' or ')' (\x29) character, so a declaration at the very start of the
		/// text, or one qualified with a dot, is skipped. The first entry renames both sides of
		/// "ActiveReport r = new ActiveReport" through \k&lt;AR&gt;. The second renames only the
		/// declared type, so " ActiveReport r = new MyReport()" becomes " SectionReport r = new
		/// MyReport()". The third covers the case-insensitive VB form "Dim r As New ActiveReport".
		/// The first entry must be applied before the second, or the second renames the left side
		/// and leaves "new ActiveReport".
		/// </summary>
		public static readonly IDictionary<Regex, string> RegexToMatchAR = new Dictionary<Regex, string>
		{
			{new Regex(@"(?<PRE>[ \f\n\r\t\v{;\x29]+)(?<AR>ActiveReport)(?<MID>(\s+)([a-zA-Z0-9_]+)(\s+)(=)(\s+)(new)(\s+))\k<AR>", RegexOptions.Compiled), $@"${{PRE}}{SECTION_REPORT}${{MID}}{SECTION_REPORT}"},
			{new Regex(@"(?<PRE>[ \f\n\r\t\v{;\x29]+)(?<AR>ActiveReport)(?<NEXT>(\s+)([a-zA-Z0-9_]+)(\s+)(=)(\s+)(new)(\s+))", RegexOptions.Compiled), $@"${{PRE}}{SECTION_REPORT}${{NEXT}}"},
			{new Regex(@"(?<PRE>(\s+)(Dim)(\s+)([a-zA-Z0-9_]+)(\s+)(As)(\s+)(New)(\s+))(?<AR>ActiveReport)", RegexOptions.Compiled | RegexOptions.IgnoreCase), $@"${{PRE}}{SECTION_REPORT}"}
		};

		/// <summary>
		/// The same three patterns for the ActiveReport3 name, with the same delimiter and
		/// whitespace requirements. At least one whitespace character is needed on each side of '='
		/// and after 'new', so compact forms such as "x=new" are not matched.
		/// </summary>
		public static readonly IDictionary<Regex, string> RegexToMatchAR3 = new Dictionary<Regex, string>
		{
			{new Regex(@"(?<PRE>[ \f\n\r\t\v{;\x29]+)(?<AR3>ActiveReport3)(?<MID>(\s+)([a-zA-Z0-9_]+)(\s+)(=)(\s+)(new)(\s+))\k<AR3>", RegexOptions.Compiled), $@"${{PRE}}{SECTION_REPORT}${{MID}}{SECTION_REPORT}"},
			{new Regex(@"(?<PRE>[ \f\n\r\t\v{;\x29]+)(?<AR3>ActiveReport3)(?<NEXT>(\s+)([a-zA-Z0-9_]+)(\s+)(=)(\s+)(new)(\s+))", RegexOptions.Compiled), $@"${{PRE}}{SECTION_REPORT}${{NEXT}}"},
			{new Regex(@"(?<PRE>(\s+)(Dim)(\s+)([a-zA-Z0-9_]+)(\s+)(As)(\s+)(New)(\s+))(?<AR3>ActiveReport3)", RegexOptions.Compiled | RegexOptions.IgnoreCase), $@"${{PRE}}{SECTION_REPORT}"}
		};

		/// <summary>
		/// Turns a plain number assigned to Radius or RoundingRadius into a CornersRadius object.
		/// In C#, "  shape1.Radius = 10F" becomes "  shape1.Radius = new
		/// GrapeCity.QuaveRen.Controls.CornersRadius(10F)". The optional F suffix is consumed,
		/// so it is not doubled. The VB entry does the same with "New" and the "!" single suffix.
		/// Only the digits are kept, so a value like "1.5" becomes "1.5F" or "1.5!".
		/// </summary>
		public static readonly IDictionary<Regex, string> RegexToMatchCornersRadiusImplicitAssignment = new Dictionary<Regex, string>
		{
			{
				new Regex(@"(?<PRE>([ \f\n\r\t\v{;\x29]+)(this\.)*(?<FIELD>[\S]+)(\.Radius|\.RoundingRadius)(\s+)(=)(\s+))(?<VAL>(\d*\.?\d+))[Ff]?",
					RegexOptions.Compiled),
				"${PRE}new GrapeCity.QuaveRen.Controls.CornersRadius(${VAL}F)"
			},
			{
				new Regex(@"(?<PRE>([ \f\n\r\t\v{;\x29]+)(Me\.)*(?<FIELD>[\S]+)(\.Radius|\.RoundingRadius)(\s+)(=)(\s+))(?<VAL>(\d*\.?\d+))[Ff!]?",
					RegexOptions.Compiled | RegexOptions.IgnoreCase),
				"${PRE}New GrapeCity.QuaveRen.Controls.CornersRadius(${VAL}!)"
			}
		};

		/// <summary>
		/// Runs after all static field initializers of the class, so _textualReplace already holds
		/// its literal entries when the loops below add to it. Each added key is the legacy prefix
		/// plus a bare type name. For example, "Detail" yields a key ending in ".Detail" that maps
		/// to the same name under SectionReportModel.
		/// </summary>
		static ScriptUpdater()
		{
			// Types that moved into GrapeCity.QuaveRen.SectionReportModel. A name listed here
			// must not also be a key already in _textualReplace, or Add throws.
			var sectionReportDomTypes = new[]
			{
				"Detail",
				"GroupFooter",
				"GroupHeader",
				"PageFooter",
				"PageHeader",
				"ReportFooter",
				"ReportHeader",
				"ARControl",
				"Barcode",
				"ChartControl",
				"CheckBox",
				"CrossSectionBox",
				"CrossSectionLine",
				"CrossSectionPosition",
				"CustomControl",
				"Label",
				"Line",
				"OleObject",
				"PageBreak",
				"Picture",
				"ReportInfo",
				"RichTextBox",
				"Shape",
				"SubReport",
				"TextBox",
				"Parameter",
				"ColumnDirection",
				"GroupKeepTogether",
				"RepeatStyle",
				"NewPage",
				"NewColumn",
				"ARControlEventArgs",
				"IPersistSection",
				"ARControlEventHandler",

				"SummaryType",
				"SummaryFunc",
				"SummaryRunning",

				"BarCodeCaptionPosition",
				"BarCodeStyle",
				"BarCodeDirection",
				"Code49Options",
				"PDF417Options",
				"QRCodeOptions",
				"QRCodeErrorLevel",
				"QRCodeModel",
				"QRCodeMask",
				"PDF417Type",
				"Code128Options",
				"RssExpandedStackedOptions",

				"ImageTypes",
				"ControlCollection",
				"PictureAlignment",
				"SizeModes",
				"RichTextType",

				"LineStyle",
				"ShapeType",

				"Style"
			};

			// Types that moved into GrapeCity.QuaveRen.Document.Section. The old code could
			// reference them both directly under QuaveRen and under QuaveRen.Document,
			// so each name gets two keys.
			var documentTypes = new[]
			{
				"SectionType",
				"TextAlignment",
				"VerticalTextAlignment",
				"TextJustify",
				"PageOrientation"
			};

			foreach (var type in sectionReportDomTypes)
			{
				// A duplicate key makes Add throw inside the type initializer. That surfaces as a
				// TypeInitializationException on the first use of any ScriptUpdater member, and
				// every later use throws as well.
				_textualReplace.Add("DataDynamics.QuaveRen."+type,"GrapeCity.QuaveRen.SectionReportModel."+type);
			}

			foreach (var type in documentTypes)
			{
				_textualReplace.Add("DataDynamics.QuaveRen." + type, "GrapeCity.QuaveRen.Document.Section." + type);
				// The Document-qualified key does not overlap the shorter key added just above,
				// because the text after the shared prefix differs ("Document." versus the type
				// name). Each ordinal Replace therefore hits only its own spelling.
				_textualReplace.Add("DataDynamics.QuaveRen.Document."+type, "GrapeCity.QuaveRen.Document.Section." + type);
			}
		}

		/// <summary>
		/// Fixes QuaveRen 11 reports deserialization exceptions.
		/// </summary>
		/// <param name="code">Script code to update.</param>
		/// <returns>Updated script.</returns>
		public static string MinTextualUpdate(string code)
		{
			// Null aliases take the unprefixed branch, exactly as empty ones would.
			return MinTextualUpdate(code, null, null);
		}

		/// <summary>
		/// Fixes QuaveRen 11 reports deserialization exceptions.
		/// </summary>
		/// <param name="code">Script code to update.</param>
		/// <param name="oldAssemblyAlias">Old script assembly alias.</param>
		/// <param name="newAssemblyAlias">New script assembly alias.</param>
		/// <returns>Updated script.</returns>
		public static string MinTextualUpdate(string code, string oldAssemblyAlias, string newAssemblyAlias)
		{
			// With both aliases absent, keys are replaced as written. If either alias is given,
			// the else branch runs and a null alias interpolates as an empty string. For example,
			// old alias "global::" with no new alias turns "global::" plus a legacy key into the
			// bare new name.
			if (string.IsNullOrEmpty(oldAssemblyAlias) && string.IsNullOrEmpty(newAssemblyAlias))
			{
				foreach (var textualUpdateItem in _minTextualReplace)
				{
					// Each Replace is ordinal, scans the whole current string and sees the output
					// of earlier entries. Where one key is a prefix of another, such as the report
					// class with and without the trailing 3, the result depends on the order in
					// which entries are enumerated. code must not be null, because Replace is
					// called on it directly.
					code = code.Replace(textualUpdateItem.Key, textualUpdateItem.Value);
				}
			}
			else
			{
				foreach (var textualUpdateItem in _minTextualReplace)
				{
					// Only occurrences preceded by the old alias are rewritten, with the new alias
					// placed before the new name. An occurrence of the same legacy name without
					// the alias is left unchanged by this loop.
					code = code.Replace($"{oldAssemblyAlias}{textualUpdateItem.Key}", $"{newAssemblyAlias}{textualUpdateItem.Value}");
				}
			}
			
			return code;
		}

		/// <summary>
		/// Replaces legacy type names in script code.
		/// </summary>
		/// <param name="code">Script code to update.</param>
		/// <returns>Updated script.</returns>
		public static string ReplaceDataDynamicsNames(string code)
		{
			// Empty aliases select the unprefixed branches in both name loops.
			return ReplaceDataDynamicsNames(code, string.Empty, string.Empty);
		}

		/// <summary>
		/// The steps run in a fixed order, and each one works on the output of the previous one.
		/// Every step applies the same alias pair: the old alias before each legacy name searched
		/// for and the new alias before each replacement.
		/// </summary>
		public static string ReplaceDataDynamicsNames(string code, string oldAssemblyAlias, string newAssemblyAlias)
		{
			// Null is returned as null. An empty string passes on to the next check and is
			// returned unchanged there.
			if (code == null) return code;
			// Every key the later steps can match contains one of these two substrings, even with
			// an alias in front, so text lacking both cannot change and is returned as the same
			// reference.
			if (!code.Contains("DataDynamics.") && !code.Contains("DataSources.")) return code;

			// This must run before the data source loop. If the loop ran first, a fully qualified
			// data source name would get the new namespace spliced in after the legacy prefix, and
			// the catch-all would then prefix it a second time.
			code = MinTextualUpdate(code, oldAssemblyAlias, newAssemblyAlias);

			foreach (string dataSourceType in _arDataSourcesTypes)
			{
				// With empty aliases, "DataSources.XMLDataSource" becomes
				// "GrapeCity.QuaveRen.Data.XMLDataSource".
				var dataDynamics = oldAssemblyAlias + "DataSources." + dataSourceType;
				// With an alias, only alias-prefixed "DataSources." occurrences are rewritten, and
				// the new alias is placed before the result.
				code = code.Replace(dataDynamics, newAssemblyAlias + "GrapeCity.QuaveRen.Data."+ dataSourceType);
			}

			// This uses the same two-branch scheme as MinTextualUpdate, now over the extended
			// table that includes the keys added by the constructor.
			if (string.IsNullOrEmpty(oldAssemblyAlias) && string.IsNullOrEmpty(newAssemblyAlias))
			{
				foreach (var textualUpdateItem in _textualReplace)
				{
					code = code.Replace(textualUpdateItem.Key, textualUpdateItem.Value);
				}
			}
			else
			{
				foreach (var textualUpdateItem in _textualReplace)
				{
					code = code.Replace($"{oldAssemblyAlias}{textualUpdateItem.Key}", $"{newAssemblyAlias}{textualUpdateItem.Value}");
				}
			}

			// These explicit mappings run after both tables. Each is an ordinal Replace over the
			// current text, so it acts only on legacy spellings that the tables left in place.
			code = code.Replace(oldAssemblyAlias + "DataDynamics.QuaveRen.ActiveReport", newAssemblyAlias + "GrapeCity.QuaveRen.SectionReport");
			code = code.Replace(oldAssemblyAlias + "DataDynamics.QuaveRen.ActiveReport3", newAssemblyAlias + "GrapeCity.QuaveRen.SectionReport");
			code = code.Replace(oldAssemblyAlias + "DataDynamics.QuaveRen.SectionReportModel.Section", newAssemblyAlias + "GrapeCity.QuaveRen.SectionReportModel.Section");
			// Catch-all for any remaining "DataDynamics.QuaveRen." prefix. It must stay last,
			// because running it earlier would turn legacy names into GrapeCity names that the
			// specific mappings above no longer recognize.
			code = code.Replace(oldAssemblyAlias + "DataDynamics.QuaveRen.", newAssemblyAlias + "GrapeCity.QuaveRen.");

			return code;
		}

		/// <summary>
		/// Fixes QuaveRen 11 reports deserialization exceptions.
		/// </summary>
		/// <param name="code">Script code to update.</param>
		/// <returns>Updated script.</returns>
		public static string UpdateScript(string code)
		{

			// Empty aliases make the name phase use its unprefixed branches.
			return UpdateScript(code, string.Empty, string.Empty);
		}

		/// <summary>
		/// There are two phases: regex renaming of the unqualified report class in declarations,
		/// then prefix-based name replacement. The regex phase ignores the alias arguments.
		/// </summary>
		public static string UpdateScript(string code, string oldAssemblyAlias, string newAssemblyAlias)
		{
			// Null or empty text is returned as is; Regex.Matches throws on a null input.
			if (string.IsNullOrEmpty(code)) return code;
			// This must come before the next line. The ActiveReport patterns have no word boundary
			// after the class name, so "Dim r As New ActiveReport3" would match on its
			// "ActiveReport" prefix and become "SectionReport3".
			code = RegexMatchAndReplace(code, RegexToMatchAR3);
			code = RegexMatchAndReplace(code, RegexToMatchAR);
			// The regex phase touches only names that follow a delimiter, and the name tables
			// touch only names carrying the legacy prefix, so each phase handles references that
			// the other does not.
			return ReplaceDataDynamicsNames(code, oldAssemblyAlias, newAssemblyAlias);
		}

		/// <summary>
		/// Rewrites numeric Radius and RoundingRadius assignments into CornersRadius constructor
		/// calls, but only when the target is a single identifier and SafeGraphics.IsFullTrust is
		/// true; otherwise the text is returned unchanged. For example, " shape1.Radius = 10"
		/// becomes a call with 10F, while " panel1.shape1.Radius = 10" is skipped. A negative value
		/// such as "-5" never matches, because VAL must begin right after the whitespace.
		/// </summary>
		public static string UpdateImplicitAssignments(string code)
		{
			if (string.IsNullOrEmpty(code)) return code;
			// The condition decides per match; rejected matches leave their text untouched.
			code = RegexMatchAndReplace(code, RegexToMatchCornersRadiusImplicitAssignment, match =>
			{
				if (!match.Success) return false;
				var fieldGroup = match.Groups["FIELD"];
				// FIELD is a greedy \S+, so it can hold a dotted path. A dot fails the identifier
				// check, which limits the rewrite to plain names. IsFullTrust is tested before the
				// identifier check, so the CodeDom call is made only when IsFullTrust is true.
				return  fieldGroup != null && !string.IsNullOrEmpty(fieldGroup.Value)
					&& !fieldGroup.Value.StartsWith("this.")
					&& !fieldGroup.Value.StartsWith("Me.", StringComparison.CurrentCultureIgnoreCase)
					&& SafeGraphics.IsFullTrust && IsValidLanguageIndependentIdentifier(fieldGroup.Value);
			});
			return code;
		}
		
		/// <summary>
		/// Without inlining, this method's body, and with it the CodeDom type, is compiled and
		/// resolved only when the method is actually entered. The &amp;&amp; chain above enters it
		/// only after SafeGraphics.IsFullTrust is true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsValidLanguageIndependentIdentifier(string name)
		{
			return CodeGenerator.IsValidLanguageIndependentIdentifier(name);
		}

		/// <summary>
		/// Applies each regex of the table in turn to the current text. For each accepted match,
		/// m.Result expands the ${...} groups of the template, and string.Replace then swaps every
		/// occurrence of the matched text, not just the matched position. If the same declaration
		/// text appears twice, the first match's Replace rewrites both, and the second match then
		/// finds nothing to replace.
		/// </summary>
		public static string RegexMatchAndReplace(string code, IDictionary<Regex, string> regexes, Func<Match, bool> condition = null)
		{
			foreach (var regex in regexes)
			{
				// Each regex runs on the text as updated by the previous regexes. The
				// MatchCollection keeps its own input string, so reassigning code inside this loop
				// does not change which matches are visited.
				foreach (Match m in regex.Key.Matches(code))
				{
					// A null condition accepts every match.
					if (condition != null && !condition.Invoke(m)) continue;
					// m.Value includes the PRE delimiters, and the templates write them back
					// through ${PRE}, so the characters before the name are preserved.
					code = code.Replace(m.Value, m.Result(regex.Value));
				}
			}
			return code;
		}
	}
}
