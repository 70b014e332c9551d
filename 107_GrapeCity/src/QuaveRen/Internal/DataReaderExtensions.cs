using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace GrapeCity.QuaveRen.Internal
{
	internal static class DataReaderExtensions
	{
		/// <summary>
		/// Read all data in reader
		/// </summary>
		public static IEnumerable<IDataRecord> ReadAll(this IDataReader reader)
		{
			// Reading advances the single underlying reader, so the sequence can be enumerated
			// only once and each yielded record is valid only until the next step.
			while (reader.Read())
			{
				yield return reader;
			}
		}

		/// <summary>
		/// Convenient data reader string value get function
		/// </summary>
		public static string GetString(this IDataRecord record, string name)
		{
			// DBNull converts to an empty string, not null, so callers cannot tell a null from an
			// empty value with this method.
			return Convert.ToString(record.GetValue(record.GetOrdinal(name)), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Convenient data reader integer value get function
		/// </summary>
		public static int GetInt32(this IDataRecord record, string name)
		{
			return Convert.ToInt32(record.GetValue(record.GetOrdinal(name)), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Convenient data reader boolean value get function
		/// </summary>
		public static bool GetBoolean(this IDataRecord record, string name)
		{
			// A non-Boolean value such as a number converts by nonzero test, and DBNull throws.
			return Convert.ToBoolean(record.GetValue(record.GetOrdinal(name)), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Convenient data reader check for a DBNull value
		/// </summary>
		public static bool IsDBNull(this IDataRecord record, string name)
		{
			return record.GetValue(record.GetOrdinal(name)) is DBNull;
		}
	}
}
