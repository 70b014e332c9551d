/*
 * Reads and writes key/value settings in the Config table, where each setting is a row keyed by
 * fldConfigKey with its text in fldConfigValue. Every method except SetConfigItem runs on a
 * connection the caller supplies and must already have open; SetConfigItem opens and closes its
 * own connection from a connection string. The three-argument GetValue calls UpdateValue to store
 * a default when a key is absent or empty, so a read can also write to the table. Write failures
 * are wrapped in ApplicationException, with the original exception kept as the inner exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBPCSConfig
    {
        public DBPCSConfig() { }

        #region "*** Get Functions ***"

        /// <summary>
        /// Returns null when no row matches the key, and an empty string when the stored value is
        /// DBNull, so callers can tell a missing key from a null value.
        /// </summary>
        internal static string GetValue(SqlConnection cnn,string strKey)
        {
            string strValue = null;

            string strSql = "SELECT fldConfigValue FROM Config WHERE (fldConfigKey = @fldConfigKey)" ;
            using (SqlCommand cmmToRead = new SqlCommand(strSql, cnn))
            {
                cmmToRead.Parameters.AddWithValue("@fldConfigKey", strKey);
                using (SqlDataReader drTemp = cmmToRead.ExecuteReader())
                {
                    // Every matching row is read, and each one overwrites strValue, so duplicate
                    // keys return the last row the reader delivers.
                    while (drTemp.Read())
                    {
                        // A DBNull column is mapped to an empty string, so a
                        // null stored value comes back as "" and not null.
                        strValue = drTemp.IsDBNull(0) ? "" : Conversions.ToString(drTemp[0]);
                    }
                    drTemp.Close();
                }
            }

            return strValue;
        }

        /// <summary>
        /// Unlike the two-argument overload, this one never returns null; a missing key is seeded
        /// with the default and the default is returned.
        /// </summary>
        internal static string GetValue(SqlConnection cnn, string strConfigKey, string strDefaultConfigValue)
        { 
            string strSQL = "SELECT TOP 1 fldConfigValue FROM [Config]  WHERE [fldConfigKey] = @fldConfigKey";

            string strReturnValue;
            using (SqlCommand cmmSelect = new SqlCommand(strSQL, cnn))
            {
                //Filters...
                cmmSelect.Parameters.Add("@fldConfigKey", System.Data.SqlDbType.NVarChar).Value = strConfigKey;

                // Appending "" turns a null scalar (no row) and a DBNull scalar (null column) into
                // "", so both fall into the default branch below, just like a stored empty string.
                strReturnValue = Convert.ToString(cmmSelect.ExecuteScalar() + "");

                if (String.IsNullOrEmpty(strReturnValue))
                {
                    // Writes the default back before returning it, so the next read finds a row; a
                    // null default is passed through to UpdateValue as given.
                    UpdateValue(cnn, strConfigKey, strDefaultConfigValue);
                    strReturnValue = strDefaultConfigValue;
                }
            }

            return strReturnValue;
        }
        #endregion

        #region "*** Update and Insert Functions ***"
        /// <summary>
        /// Checks whether the key exists with a COUNT query, then reuses the same command object
        /// for an INSERT or an UPDATE; the two statements run separately, with no transaction
        /// around them.
        /// </summary>
        internal static void UpdateValue(SqlConnection scConnection, string strfldConfigKey, string strfldConfigValue)
        {
            try
            {
                string strSQL = "SELECT Count(fldConfigKey) FROM [Config]  WHERE [fldConfigKey] = @fldConfigKey";
                using (SqlCommand cmmProductSelect = new SqlCommand(strSQL, scConnection))
                {
                    //Filters...
                    cmmProductSelect.Parameters.Add("@fldConfigKey", System.Data.SqlDbType.NVarChar).Value = strfldConfigKey;
                    // The value parameter is attached to the COUNT query, which does not use it,
                    // so that the command already carries it once its text is switched to INSERT
                    // or UPDATE.
                    cmmProductSelect.Parameters.Add("@fldConfigValue", System.Data.SqlDbType.NVarChar).Value = strfldConfigValue;

                    if (Convert.ToInt32(cmmProductSelect.ExecuteScalar()) == 0)
                    {
                        //insert new record
                        strSQL = "INSERT INTO Config (fldConfigKey,fldConfigValue) VALUES(@fldConfigKey, @fldConfigValue)";
                    }
                    else
                    {
                        //existing record, so update
                        strSQL = "UPDATE [Config] SET [fldConfigValue] = @fldConfigValue WHERE [fldConfigKey] = @fldConfigKey";
                    }
                    cmmProductSelect.CommandText = strSQL;
                    //And run it.
                    cmmProductSelect.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("clsSMSConfig.UpdateValue: Error updating record in table \"Config\": " + ex.Message, ex);
            }

        }

        /// <summary>
        /// Opens its own connection, checks whether the key exists by filling a DataSet, then
        /// updates or inserts on that same connection. A null key or value is stored as an empty
        /// string, and any failure is rethrown as ApplicationException.
        /// </summary>
        internal static void SetConfigItem(string strConnectionString, string strConfigKey, string strConfigValue)
        {
            try
            {
                DataSet dsiTemp;
                string sqlStmt = "SELECT fldConfigValue FROM Config WHERE fldConfigKey = @fldConfigKey";
                using (SqlConnection scConnection = new SqlConnection(strConnectionString))
                {
                    scConnection.Open();
                    using (SqlCommand cmdSql = new SqlCommand(sqlStmt, scConnection))
                    {
                        cmdSql.Parameters.AddWithValue("@fldConfigKey", strConfigKey ?? "");
                        SqlDataAdapter daTemp = new SqlDataAdapter(cmdSql);
                        dsiTemp = new DataSet();
                        daTemp.Fill(dsiTemp, "tTable");
                    }

                    if (dsiTemp.Tables[0].Rows.Count > 0)
                    {
                        //we already exist, so update
                        sqlStmt = "UPDATE Config SET fldConfigValue = @fldConfigValue WHERE fldConfigKey = @fldConfigKey";
                    }
                    else
                    {
                        //new Item, so insert
                        sqlStmt = "INSERT INTO Config (fldConfigKey,fldConfigValue) VALUES(@fldConfigKey, @fldConfigValue)";
                    }

                    using (SqlCommand cmdSql = new SqlCommand(sqlStmt, scConnection))
                    {
                        cmdSql.Parameters.AddWithValue("@fldConfigKey", strConfigKey ?? "");
                        cmdSql.Parameters.AddWithValue("@fldConfigValue", strConfigValue ?? "");
                        cmdSql.ExecuteNonQuery();
                    }

                    scConnection.Close();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("clsSMSCompany.SetConfigItem Error: " + ex.Message, ex);
            }
        }
        /// <summary>
        /// Inserts without checking whether the key exists, so any duplicate-key rule is left to
        /// the table itself; UpdateValue is the method that checks first.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, string strfldConfigKey, string strfldConfigValue)
        {
            try
            {

                string strSQL = "INSERT INTO [Config] ([fldConfigKey], [fldConfigValue]) VALUES (@fldConfigKey, @fldConfigValue)";

                using (SqlCommand cmmConfigInsert = new SqlCommand(strSQL, scConnection))
                {
                    //Filter Parameters
                    cmmConfigInsert.Parameters.Add("@fldConfigKey", System.Data.SqlDbType.NVarChar).Value = strfldConfigKey;
                    cmmConfigInsert.Parameters.Add("@fldConfigValue", System.Data.SqlDbType.NVarChar).Value = strfldConfigValue;

                    cmmConfigInsert.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw new ApplicationException("clsSMSConfig.Insert: Error inserting record to table \"Config\": " + ex.Message, ex);
            }
        }
        #endregion

    }
}
