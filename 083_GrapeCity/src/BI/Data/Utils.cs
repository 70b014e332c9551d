/*
 * Helpers that turn field names into report field expressions, count CRLF pairs, and read a reader
 * column as a Variant.
 */
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using System.Text.RegularExpressions;

namespace GrapeCity.BI.Data
{
    internal static class Utils
    {
        internal static string GenerateFieldValueExpression(string fieldName)
        {
            // For example, "Amount" yields Fields!Amount.Value, while "Unit Price" or "2nd" yields
            // Fields.Item("Unit Price").Value.
            if (IsValidCLRIdentifier(fieldName))
                return string.Format("Fields!{0}.Value", fieldName);
            else
                return string.Format("Fields.Item(\"{0}\").Value", fieldName);
        }

        private static bool IsValidCLRIdentifier(string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
                return false;

            // A leading underscore is rejected here, so "_id" takes the quoted Item form.
            if (char.IsDigit(identifier, 0) || (identifier[0] == '_'))
                return false;

            for (int i = 0; i < identifier.Length; i++)
            {
                if (!char.IsLetterOrDigit(identifier, i) && identifier[i] != '_')
                    return false;
            }

            return true;
        }

        public static int LinesNumber(string source)
        {
            // Counts only CR LF pairs, so "a\r\nb\nc" gives 1.
            var rx = new Regex(@"\r\n");
            return rx.Matches(source).Count;
        }

        public static Variant GetVariantValue(this IDataReader reader, int index)
        {
            object value = reader.GetValue(index);
            // A null reference is not DBNull, so it goes to Variant.FromObject.
            if (value == System.DBNull.Value)
                return Variant.Null;
            else
                return Variant.FromObject(value);
        }
    }
}
