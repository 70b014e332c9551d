/*
 * Reads a single configuration value from the Config table, opening and disposing a new SQL
 * connection on every call.
 */
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.BusinessCentral
{
    public class PcsConfigService : IPcsConfigService
    {
        public PcsConfigService()
        {

        }

        public async Task<string> GetValue(string strConfigKey, string strConnectionString)
        {
            using (SqlConnection connection = new SqlConnection(strConnectionString))
            {
                await connection.OpenAsync();
                // With TOP 1, duplicate keys return whichever matching row the server yields
                // first, since no ordering is applied.
                string strQuery = "SELECT TOP 1 fldConfigValue FROM [Config]  WHERE [fldConfigKey] = @fldConfigKey";
                using (SqlCommand command = new SqlCommand(strQuery, connection))
                { 
                    // The key is bound as a VarChar parameter rather than joined into the query
                    // text.
                    command.Parameters.Add("@fldConfigKey", System.Data.SqlDbType.VarChar).Value = strConfigKey;
                    // If no row matches, ExecuteScalarAsync yields null before the conversion; a
                    // NULL value is read as an empty string.
                    object objValue = await command.ExecuteScalarAsync();
                    // Conversions.ToString from the Visual Basic runtime turns a non-string column
                    // value into its string form.
                    return objValue is DBNull ? string.Empty : Conversions.ToString(objValue);
                }
            }
        }
    }
}
