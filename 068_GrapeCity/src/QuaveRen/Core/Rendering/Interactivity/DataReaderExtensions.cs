/*
 * Helpers over IDataReader: look up a column ordinal without an unknown name throwing, and read a
 * column as a Variant with database nulls mapped to Variant.Null.
 */
using System.Data;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal static class DataReaderExtensions
    {
        public static bool TryGetOrdinal(this IDataReader reader, string fieldName, out int ordinal)
        {
            // Any exception from GetOrdinal, such as an unknown name, becomes false with ordinal
            // -1.
            try
            {
                ordinal = reader.GetOrdinal(fieldName);
                return ordinal >= 0;
            }
            catch
            {
                ordinal = -1;
                return false;
            }
        }
        public static Variant GetVariantValue(this IDataReader reader, int index)
        {
            var value = reader.GetValue(index);
            return value is System.DBNull ? Variant.Null : Variant.FromObject(value);
        }
    }
}
