using System;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// Provides access to the custom config service.
	/// </summary>
	public class PcsConfigService : IPcsConfigService
	{
		/// <summary>
		/// Gets a config value.
		/// </summary>
		/// <param name="strConfigKey">The config key to query.</param>
		/// <param name="strConnectionString">The database connection string to use.</param>
		/// <returns>Returns the config value.</returns>
		public async Task<string> GetValue(string strConfigKey, string strConnectionString)
		{
			try
			{
				using (SqlConnection con = new SqlConnection(strConnectionString))
				{
					await con.OpenAsync();
					// TOP 1 returns one row even when the key is duplicated.
					string strQuery = "SELECT TOP 1 fldConfigValue FROM [Config] "
									+ " WHERE [fldConfigKey] = @fldConfigKey";

					using (SqlCommand cmdSql = new SqlCommand(strQuery, con))
					{
						// The key is sent as a parameter, never joined into the query text.
						cmdSql.Parameters.Add("@fldConfigKey", System.Data.SqlDbType.VarChar).Value = strConfigKey;
						// A DBNull or missing row is returned as an empty string,
						// so an unknown key reads the same as an empty value.
						object objValue = await cmdSql.ExecuteScalarAsync();
						return objValue == null || objValue is DBNull ? string.Empty : Conversions.ToString(objValue);
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
		}
	}
}
