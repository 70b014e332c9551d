/*
 * Pairs resource keys with fallback text: each plain constant is a lookup key, and the matching
 * _Default constant holds the text used by default. Workbook_Prefix_Default has no key partner.
 */
namespace GrapeCity.Spreadsheet.Localization
{
    internal static class Strings
    {
        public const string Workbook_Prefix_Default = "Book";

        // Tables
        public const string Table_NamePrefix = "Table.NamePrefix";
        public const string Table_NamePrefix_Default = "Table";

        public const string Table_ColumnNamePrefix = "Table.ColumnNamePrefix";
        public const string Table_ColumnNamePrefix_Default = "Column";

        public const string Table_TotalsRowLabel = "Table.TotalsRowLabel";
        public const string Table_TotalsRowLabel_Default = "Total";

        // Pictures
        public const string Picture_Name_Prefix = "Picture.NamePrefix";
        public const string Picture_Name_Prefix_Default = "Picture";
    }
}
