/*
 * Holds the XML namespace URIs for DrawingML, spreadsheet drawings, charts and their extensions,
 * relationships, markup compatibility and SVG as static read-only strings, which all parts of the
 * partial DrawingXmlWriter2 class can use without an instance.
 */
namespace GrapeCity.Documents.Excel
{
  internal partial class DrawingXmlWriter2
  {
    /// <summary>
    /// Being static readonly rather than const, each value is read from this class at run time
    /// instead of being copied into callers when they compile.
    /// </summary>
    internal static readonly string DrawingMlNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";
    /// <summary>
    /// XML namespaces match by exact string comparison, so any change to one character here puts
    /// elements in a different namespace.
    /// </summary>
    internal static readonly string Drawing2010MainUri = "http://schemas.microsoft.com/office/drawing/2010/main";
    internal static readonly string Drawing2014MainUri = "http://schemas.microsoft.com/office/drawing/2014/main";
    internal static readonly string ChartDrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/chartDrawing";
    internal static readonly string RelationshipNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
    internal static readonly string SpreadsheetDrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
    internal static readonly string ChartNamespace = "http://schemas.openxmlformats.org/drawingml/2006/chart";
    internal static readonly string Chart2014Uri = "http://schemas.microsoft.com/office/drawing/2014/chart";
    internal static readonly string Chart15Namespace = "http://schemas.microsoft.com/office/drawing/2012/chart";
    internal static readonly string Chart14Namespace = "http://schemas.microsoft.com/office/drawing/2007/8/2/chart";
    /// <summary>
    /// Under the Open XML standard, this namespace lets a document list prefixes that readers may
    /// ignore.
    /// </summary>
    internal static readonly string MarkupCompatibilityNamespace = "http://schemas.openxmlformats.org/markup-compatibility/2006";
    /// <summary>
    /// These two chartex URIs are separate namespaces, not interchangeable spellings of one.
    /// </summary>
    internal static readonly string ChartEx2015Uri = "http://schemas.microsoft.com/office/drawing/2015/9/8/chartex";
    internal static readonly string ChartEx2015v10Uri = "http://schemas.microsoft.com/office/drawing/2015/10/21/chartex";
    internal static readonly string Chart16r3Namespace = "http://schemas.microsoft.com/office/drawing/2017/03/chart";
    internal static readonly string SvgNamespace = "http://schemas.microsoft.com/office/drawing/2016/SVG/main";
    internal static readonly string ChartStyleNamespace = "http://schemas.microsoft.com/office/drawing/2012/chartStyle";
  }
}
