/*
 * Declares an internal enum whose identifiers pair a setting name with its description for
 * encoding, XSL stylesheet, CSV and JSON options, plus a file filter and two error entries.
 */
namespace GrapeCity.QuaveRen.Export.Xml.DDR.AssemblyResources {
    /// <summary>
    /// No member has an explicit value, so each takes its position from zero
    /// (EncodingPropertyDescription is 0, ErrorInvalidReportItemName is 20), and inserting or
    /// reordering members shifts every later number.
    /// </summary>
    internal enum ResourceKey {
        EncodingPropertyDescription,
        XslStylesheetPropertyDescription,
        EncodingName,
        XslStyleSheetName,
        XmlFilesFilter,
        CsvRenderingExtension_Settings_Encoding_Name,
        CsvRenderingExtension_Settings_Encoding_Description,
        CsvRenderingExtension_Settings_ColumnsDelimiter_Name,
        CsvRenderingExtension_Settings_ColumnsDelimiter_Description,
        CsvRenderingExtension_Settings_RowsDelimiter_Name,
        CsvRenderingExtension_Settings_RowsDelimiter_Description,
        CsvRenderingExtension_Settings_QuotationSymbol_Name,
        CsvRenderingExtension_Settings_QuotationSymbol_Description,
        CsvRenderingExtension_Settings_NoHeader_Name,
        CsvRenderingExtension_Settings_NoHeader_Description,
        JsonRenderingExtension_Settings_Formatted_Name,
        JsonRenderingExtension_Settings_Formatted_Description,
        JsonRenderingExtension_Settings_QuotePropertyNames_Name,
        JsonRenderingExtension_Settings_QuotePropertyNames_Description,
        EmptyValueError,
        ErrorInvalidReportItemName,
    }
}
