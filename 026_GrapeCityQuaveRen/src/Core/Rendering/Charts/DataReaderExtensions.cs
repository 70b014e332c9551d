/*
 * Turns a failed column lookup into false with ordinal -1 instead of an exception, and reads one
 * cell as an engine variant.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System;
    using System.Data;
    using System.Data.SqlTypes;
    using Enterprise.Data.DataEngine;
    using Enterprise.Data.DataEngine.Extensions;

    internal static class DataReaderExtensions
    {
        public static bool TryGetOrdinal(this IDataReader reader, string fieldName, out int ordinal)
        {
            try
            {
                ordinal = reader.GetOrdinal(fieldName);
                return ordinal >= 0;
            }
            catch
            {// IDataReader.GetOrdinal throws when the requested field is not found
                ordinal = -1;
                return false;
            }
        }

        public static Variant GetVariantValue(this IDataReader reader, int index)
        {
            var obj = reader.GetValue(index);

            // Database nulls become Variant.Null here rather than being passed to FromObject.
            if (obj is DBNull)
                return Variant.Null;

            return Variant.FromObject(obj);
        }
    }
}
