using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// Query parameters by name, filled with a collection initializer ({ "@Name", value }); a null
	/// value is sent as NULL.
	/// </summary>
	public class DbParametersCollection : Dictionary<string, object>
	{
	}

	/// <summary>
	/// A record that SqlAsyncHelper.GetDictionaryCollectionAsync can file under a key.
	/// </summary>
	public interface IDictionaryRecord
	{
		string DictionaryKey { get; }
	}

	/// <summary>
	/// Runs a query with parameters and turns each row into a record through the caller's reader
	/// function (which owns the TOrdinals column positions it reads with).
	/// </summary>
	public static class SqlAsyncHelper
	{
		public static async Task<List<T>> GetCollectionAsync<T, TOrdinals>(SqlConnection conn, SqlTransaction trans, DbParametersCollection parameters, string strSql, Func<SqlDataReader, T> fnRead)
		{
			List<T> lstRecords = new List<T>();
			using (SqlCommand cmd = new SqlCommand(strSql, conn, trans) { CommandTimeout = SqlTableRecord.SQLTIMEOUT })
			{
				foreach (KeyValuePair<string, object> kvParameter in parameters ?? new DbParametersCollection())
					cmd.Parameters.AddWithValue(kvParameter.Key, kvParameter.Value ?? DBNull.Value);
				using (SqlDataReader reader = await cmd.ExecuteReaderAsync())
					while (await reader.ReadAsync())
						lstRecords.Add(fnRead(reader));
			}
			return lstRecords;
		}

		/// <summary>
		/// The records by their DictionaryKey, in the order read; records without a key are left out.
		/// </summary>
		public static async Task<Dictionary<string, List<T>>> GetDictionaryCollectionAsync<T, TOrdinals>(SqlConnection conn, SqlTransaction trans, DbParametersCollection parameters, string strSql, Func<SqlDataReader, T> fnRead) where T : IDictionaryRecord
		{
			return (await GetCollectionAsync<T, TOrdinals>(conn, trans, parameters, strSql, fnRead))
				.Where(r => r.DictionaryKey != null).GroupBy(r => r.DictionaryKey).ToDictionary(g => g.Key, g => g.ToList());
		}
	}
}
