/*
 * Holds the short element and attribute names used for worksheet XML as mutable static strings.
 * Some entries are aliases of others, such as FormulaAlias for ErrorType and ValueNameAlias for
 * ValueName.
 */
namespace GrapeCity.Documents.Excel
{
  class SheetElementNames
  {
    public static string WorksheetElement = "worksheet";
    public static string RelationPrefix = "r";
    public static string ValueElement = "v";
    public static string LabelElement = "l";
    public static string FormulaElement = "f";
    public static string ErrorType = "e";
    public static string CustomFormatAttribute = "customFormat";
    public static string HeightAttribute = "h";
    /// <summary>
    /// Static initializers run in textual order, so this field gets "e" only because ErrorType is
    /// declared above it. Declared earlier, it would be null.
    /// </summary>
    public static string FormulaAlias = ErrorType;
    public static string NumberElement = "n";
    public static string OutputElement = "o";
    public static string ValueName = "v";
    public static string ValueNameAlias = ValueName;
    public static string BooleanElement = "b";
    public static string ErrorElement = "error";
    public static string CodeAttribute = "code";
    public static string DataElement = "d";
    public static string GroupElement = "g";
    public static string RowElement = "r";
    public static string FormulaShortName = "f";
    public static string ColumnElement = "c";
  }
}
