/*
 * Maps a data reader's column names to ordinals, ignoring case, and turns the current row into a
 * Record holding that map; the map is built once and shared across ReadRecord calls.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.BI.Data
{
    internal static class DataReaderExt
    {
        public static IDictionary<string, int> FieldNameIndex(this IDataReader reader)
        {
            // Names that are equal when case is ignored share one key, so the last such column's
            // ordinal wins.
            var names = new Dictionary<string, int>(reader.FieldCount, System.StringComparer.InvariantCultureIgnoreCase);
            for (int i = 0; i < reader.FieldCount; i++)
                names[reader.GetName(i)] = i;

            return names;
        }

        public static Record ReadRecord(this IDataReader reader, int index, IDictionary<string, int> nameIndex)
        {
            var values = new Variant[reader.FieldCount];
            for (int i = 0; i < reader.FieldCount; i++)
                values[i] = reader.GetVariantValue(i);

            return new Record(index, nameIndex, values);
        }
    }
}
