using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// A row of one PCS or SMS table: read with a query, saved with an INSERT while it is not in the
	/// table yet and with an UPDATE by its key after that. Every value goes in as a parameter.
	/// </summary>
	public abstract class SqlTableRecord
	{
		public const int SQLTIMEOUT = 30000;

		/// <summary>The key as it stands in the table; null while the row is not there.</summary>
		private object[] m_aobjStoredKey;

		protected abstract string TableName { get; }

		/// <summary>The key columns; with IdentityKey, the one key column the database numbers.</summary>
		protected abstract string[] KeyColumns { get; }

		protected virtual bool IdentityKey => false;

		/// <summary>Every column with its value, the key columns included.</summary>
		protected abstract IEnumerable<(string Column, object Value)> Values();

		/// <summary>Takes the number the database gave a new row of an identity key.</summary>
		protected virtual void SetIdentity(object objValue) { }

		public bool IsNew => m_aobjStoredKey == null;

		private object[] KeyValues() => KeyColumns.Select(c => Values().First(v => v.Column == c).Value).ToArray();

		public async Task SaveAsync(SqlConnection conn, SqlTransaction trans = null)
		{
			List<(string Column, object Value)> lstValues = Values().ToList();
			using (SqlCommand cmd = new SqlCommand { Connection = conn, Transaction = trans, CommandTimeout = SQLTIMEOUT })
			{
				if (IsNew)
				{
					List<(string Column, object Value)> lstInsert = IdentityKey ? lstValues.Where(v => v.Column != KeyColumns[0]).ToList() : lstValues;
					cmd.CommandText = $"INSERT INTO [{TableName}] ({string.Join(", ", lstInsert.Select(v => "[" + v.Column + "]"))}) VALUES ({string.Join(", ", lstInsert.Select((v, i) => "@v" + i))})"
						+ (IdentityKey ? "; SELECT SCOPE_IDENTITY()" : "");
					AddValues(cmd, lstInsert, "@v");
					object objIdentity = await cmd.ExecuteScalarAsync();
					if (IdentityKey)
						SetIdentity(objIdentity);
				}
				else
				{
					cmd.CommandText = $"UPDATE [{TableName}] SET {string.Join(", ", lstValues.Select((v, i) => "[" + v.Column + "] = @v" + i))} WHERE {string.Join(" AND ", KeyColumns.Select((c, i) => "[" + c + "] = @k" + i))}";
					AddValues(cmd, lstValues, "@v");
					AddValues(cmd, KeyColumns.Zip(m_aobjStoredKey, (c, v) => (c, v)).ToList(), "@k");
					await cmd.ExecuteNonQueryAsync();
				}
			}
			m_aobjStoredKey = KeyValues();
		}

		public static async Task SaveAsync<T>(IEnumerable<T> records, SqlConnection conn, SqlTransaction trans = null) where T : SqlTableRecord
		{
			foreach (T record in records)
				await record.SaveAsync(conn, trans);
		}

		/// <summary>
		/// The rows of a query, each marked as stored; parameters are given as name and value.
		/// </summary>
		public static async Task<List<T>> LoadAsync<T>(string strSql, Func<SqlDataReader, T> fnRead, SqlConnection conn, SqlTransaction trans, params (string Name, object Value)[] aParameters) where T : SqlTableRecord
		{
			List<T> lstRecords = new List<T>();
			using (SqlCommand cmd = new SqlCommand(strSql, conn, trans) { CommandTimeout = SQLTIMEOUT })
			{
				AddValues(cmd, aParameters.ToList(), null);
				using (SqlDataReader reader = await cmd.ExecuteReaderAsync())
				{
					while (await reader.ReadAsync())
					{
						T record = fnRead(reader);
						((SqlTableRecord)record).m_aobjStoredKey = ((SqlTableRecord)record).KeyValues();
						lstRecords.Add(record);
					}
				}
			}
			return lstRecords;
		}

		/// <summary>
		/// The column's value as T (nullable types take the underlying type); NULL gives default(T).
		/// </summary>
		protected static T Get<T>(SqlDataReader reader, string strColumn)
		{
			object objValue = reader[strColumn];
			if (objValue is DBNull)
				return default(T);
			if (objValue is T tValue)
				return tValue;
			return (T)Convert.ChangeType(objValue, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
		}

		private static void AddValues(SqlCommand cmd, List<(string Name, object Value)> lstValues, string strPrefix)
		{
			for (int i = 0; i < lstValues.Count; i++)
				cmd.Parameters.AddWithValue(strPrefix == null ? lstValues[i].Name : strPrefix + i, lstValues[i].Value ?? DBNull.Value);
		}
	}
}
