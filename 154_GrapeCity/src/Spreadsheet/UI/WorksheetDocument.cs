namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Field names of a value with fields (a data type's fields, read as A1.Population).
    /// </summary>
    internal static class WorksheetDocument
    {
        /// <summary>
        /// Whether a formula can write the field name bare after the dot: letters, digits and
        /// underscores, not starting with a digit. Any other name (a space, a bracket, empty) is
        /// written in brackets, A1.[Unit Price], as FieldNameExpression writes an encoded field.
        /// </summary>
        internal static bool IsFieldNameValidNoCache(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName) || char.IsDigit(fieldName[0]))
                return false;
            foreach (char c in fieldName)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }
    }
}
