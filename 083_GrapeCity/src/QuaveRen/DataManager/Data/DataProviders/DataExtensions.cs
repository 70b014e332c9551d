using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace GrapeCity.QuaveRen.DataManager.Data.DataProviders
{
    /// <summary>
    /// Convenience extension methodologies,
    /// </summary>
    public static class DataExtensions
    {
        /// <summary>
        /// Unwind a reader into an enumeration, so it can, for example,  be used cross-thread,
        /// or its data item can be retained,
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IEnumerable<IDataRecord> ReadAll(this IDataReader reader)
        {
            // Every yielded item is the same reader instance, so a retained record shows whatever
            // row the reader is on now; copy values out before the next step. Enumeration is lazy
            // and reads nothing until iterated.
            while (reader.Read())
                yield return reader;
        }
        /// <summary>
        /// Conveniently gets a string value from the record,
        /// </summary>
        /// <param name="record"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetString(this IDataRecord record, string name)
        {
            // GetOrdinal throws when the column name is absent, so a missing column fails here
            // rather than returning a default.
            var val = record.GetValue(record.GetOrdinal(name));
            // A DBNull value gives an empty string here, and invariant culture keeps numbers and
            // dates formatted the same on every machine.
            return Convert.ToString(val, System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Conveniently gets an integer value from the record,
        /// </summary>
        /// <param name="record"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static int GetInt32(this IDataRecord record, string name)
        {
            var val = record.GetValue(record.GetOrdinal(name));
            // A DBNull value throws on conversion, so check IsDBNull first for nullable columns.
            return Convert.ToInt32(val, System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Converniently get a boolean value from the record,
        /// </summary>
        /// <param name="record"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool GetBoolean(this IDataRecord record, string name)
        {
            var val = record.GetValue(record.GetOrdinal(name));
            // Strings convert only when they spell true or false; other text throws a
            // FormatException.
            return Convert.ToBoolean(val, System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Do conveniently check for DBNull data,
        /// </summary>
        /// <param name="record"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsDBNull(this IDataRecord record, string name)
        {
            var val = record.GetValue(record.GetOrdinal(name));
            // A reference comparison works because DBNull has a single shared instance.
            return (val == System.DBNull.Value);
        }
    }
}
