namespace Custom.DocStoreMigration
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Column reads for the v8 databases, whose columns may be NULL: a NULL reads as the type's
    /// default value.
    /// </summary>
    internal static class DataReaderExtensions
    {
        public static int GetIntSafe(this IDataReader reader, int i)
        {
            return reader.IsDBNull(i) ? 0 : Convert.ToInt32(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public static string GetStringSafe(this IDataReader reader, int i)
        {
            return reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public static DateTime GetDateTimeSafe(this IDataReader reader, int i)
        {
            return reader.IsDBNull(i) ? default(DateTime) : Convert.ToDateTime(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        public static bool GetBoolSafe(this IDataReader reader, int i)
        {
            return !reader.IsDBNull(i) && Convert.ToBoolean(reader.GetValue(i), CultureInfo.InvariantCulture);
        }
    }

    internal static class JsonExtensions
    {
        public static JArray ToJArray(this IEnumerable<JObject> items)
        {
            return new JArray(items);
        }
    }
}
