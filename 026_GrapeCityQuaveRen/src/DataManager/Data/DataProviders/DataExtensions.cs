/*
 * Adds name-based column reads to ADO.NET records and converts values with the invariant culture.
 * ReadAll yields the reader itself for each row, so each record must be read before the loop moves
 * on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace GrapeCity.QuaveRen.DataManager.Data.DataProviders
{
	internal static class DataExtensions
	{
		public static IEnumerable<IDataRecord> ReadAll(this IDataReader reader)
		{
			while (reader.Read())
				yield return reader;
		}

		public static String GetString(this IDataRecord record, String name)
		{
			return Convert.ToString( record.GetValue( record.GetOrdinal( name ) ), CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Converting DBNull fails here and in GetBoolean, so call IsDBNull first; GetString
		/// instead turns DBNull into an empty string.
		/// </summary>
		public static Int32 GetInt32(this IDataRecord record, String name)
		{
			return Convert.ToInt32( record.GetValue( record.GetOrdinal( name ) ), CultureInfo.InvariantCulture );
		}

		public static Boolean GetBoolean(this IDataRecord record, String name)
		{
			return Convert.ToBoolean( record.GetValue( record.GetOrdinal( name ) ), CultureInfo.InvariantCulture );
		}

		public static Boolean IsDBNull(this IDataRecord record, String name)
		{
			return record.GetValue( record.GetOrdinal( name ) ) == DBNull.Value;
		}
	}
}
