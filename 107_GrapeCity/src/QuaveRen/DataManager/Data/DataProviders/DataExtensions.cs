/*
 * Adds name-based accessors to data records: each looks up the column ordinal and converts the
 * value using the invariant culture.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace GrapeCity.QuaveRen.DataManager.Data.DataProviders
{
	internal static class DataExtensions
	{
		/// <summary>
		/// Yields the same reader object for every row, so a yielded record is only valid until the
		/// next iteration advances the reader.
		/// </summary>
		public static IEnumerable<IDataRecord> ReadAll(this IDataReader reader)
		{
			while (reader.Read())
			{
				yield return reader;
			}
		}

		public static string GetString(this IDataRecord record, string name)
			=> System.Convert.ToString(record.GetValue(record.GetOrdinal(name)), CultureInfo.InvariantCulture);

		public static int GetInt32(this IDataRecord record, string name)
			=> System.Convert.ToInt32(record.GetValue(record.GetOrdinal(name)), CultureInfo.InvariantCulture);

		public static bool GetBoolean(this IDataRecord record, string name)
			=> System.Convert.ToBoolean(record.GetValue(record.GetOrdinal(name)), CultureInfo.InvariantCulture);

		/// <summary>
		/// Check this before GetInt32 or GetBoolean on a nullable column, since Convert cannot turn
		/// DBNull into those types.
		/// </summary>
		public static bool IsDBNull(this IDataRecord record, string name)
			=> record.GetValue(record.GetOrdinal(name)) == System.DBNull.Value;
	}
}
