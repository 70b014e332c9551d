/*
 * Reads and writes key/value pairs in the Config table. Most methods use a connection the caller
 * has already opened. SetConfigItem is the exception: it builds, opens and closes its own
 * connection from a connection string. The defaulting GetValue overload calls UpdateValue to store
 * its default the first time a key is read. Write failures are wrapped in ApplicationException
 * with the original as InnerException.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSConfig
    {

        #region GetValue
        /// <summary>
        /// Reads every row that matches the key and keeps the last one read. A missing key returns
        /// null. A DBNull value becomes an empty string through Convert.ToString. Errors are not
        /// caught here.
        /// </summary>
        internal static string GetValue(SqlConnection cnn, string strKey)
        {
            string strValue = default;
            string strSQL = "SELECT fldConfigValue FROM Config WHERE (fldConfigKey = @fldConfigKey)";

            using (SqlCommand objSqlCommand = new SqlCommand(strSQL, cnn))
            {
                objSqlCommand.Parameters.AddWithValue("@fldConfigKey", strKey);

                using (SqlDataReader objSqlDataReader = objSqlCommand.ExecuteReader())
                {
                    while (objSqlDataReader.Read())
                    {
                        strValue = Convert.ToString(objSqlDataReader[0]);
                    }
                    objSqlDataReader.Close();
                }
            }

            return strValue;
        }

        /// <summary>
        /// Unlike the overload above, a missing key, a null value or an empty value all count as
        /// absent. The default is then written back to Config and returned. For example, with key
        /// "Interval" not present and default "30", the row Interval=30 is inserted and "30" is
        /// returned.
        /// </summary>
        internal static string GetValue(SqlConnection cnn, string strConfigKey, string strDefaultConfigValue)
        {
            string strSQL = "SELECT TOP 1 fldConfigValue FROM [Config]  WHERE [fldConfigKey] = @fldConfigKey";
            string strValue;

            using (SqlCommand objSqlCommand = new SqlCommand(strSQL, cnn))
            {
                objSqlCommand.Parameters.Add("@fldConfigKey", SqlDbType.NVarChar).Value = strConfigKey;

                // Appending "" maps both "no row" (null) and DBNull to "", so the single
                // IsNullOrEmpty check below catches all three cases.
                strValue = Convert.ToString(objSqlCommand.ExecuteScalar() + "");

                if (string.IsNullOrEmpty(strValue))
                {
                    // This runs on the same open connection. A stored empty string is overwritten
                    // by the default here, not only a missing row.
                    UpdateValue(cnn, strConfigKey, strDefaultConfigValue);
                    strValue = strDefaultConfigValue;
                }
            }

            return strValue;
        }
        #endregion GetValue

        #region UpdateValue

        /// <summary>
        /// Performs an upsert: it counts the rows for the key, then runs INSERT when the count is
        /// zero and UPDATE otherwise. The two statements are separate round trips with no
        /// transaction in this method.
        /// </summary>
        internal static void UpdateValue(SqlConnection scConnection, string strfldConfigKey, string strfldConfigValue)
        {
            /// This function updates a single value in the table "Config", inserting the record if it is missing

            try
            {
                string strSQL;
                strSQL = "SELECT Count(fldConfigKey) FROM [Config]  WHERE [fldConfigKey] = @fldConfigKey";

                using (SqlCommand cm = new SqlCommand(strSQL, scConnection))
                {
                    cm.Parameters.Add("@fldConfigKey", SqlDbType.NVarChar).Value = strfldConfigKey;
                    // @fldConfigValue is added now, although the COUNT query ignores it, because
                    // the same command object is reused below for the INSERT or UPDATE that needs
                    // it.
                    cm.Parameters.Add("@fldConfigValue", SqlDbType.NVarChar).Value = strfldConfigValue;
                    if (Convert.ToInt32(cm.ExecuteScalar()) == 0)
                    {
                        strSQL = "INSERT INTO Config (fldConfigKey,fldConfigValue) VALUES(@fldConfigKey, @fldConfigValue)";
                    }
                    else
                    {
                        strSQL = "UPDATE [Config] SET [fldConfigValue] = @fldConfigValue WHERE [fldConfigKey] = @fldConfigKey";
                    }
                    // Only CommandText changes, so the parameters already added are reused
                    // unchanged.
                    cm.CommandText = strSQL;
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("clsSMSConfig.UpdateValue: Error updating record in table \"Config\": " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Opens its own connection and uses the same check-then-insert-or-update approach as
        /// UpdateValue. It checks for existing rows by filling a DataSet rather than using COUNT. A
        /// null key or value is stored as an empty string instead of NULL.
        /// </summary>
        internal static void SetConfigItem(string strConnectionString, string strConfigKey, string strConfigValue)
        {
            try
            {
                string strSQL;

                strSQL = "SELECT fldConfigValue";
                strSQL += " FROM Config";
                strSQL += " WHERE fldConfigKey = @fldConfigKey";
                DataSet m_dsData;
                using (SqlConnection cn = new SqlConnection(strConnectionString))
                {
                    cn.Open();
                    using (SqlCommand cm = new SqlCommand(strSQL, cn))
                    {
                        cm.Parameters.AddWithValue("@fldConfigKey", strConfigKey ?? "");
                        SqlDataAdapter da = new SqlDataAdapter(cm);
                        m_dsData = new DataSet();

                        da.Fill(m_dsData, "tTable");
                    }
                    // Tables[0] is the "tTable" filled above. Any existing row, even one holding a
                    // NULL value, leads to UPDATE, which changes every row with that key.
                    if (m_dsData.Tables[0].Rows.Count > 0)
                    {
                        strSQL = "UPDATE Config SET";
                        strSQL += " fldConfigValue = @fldConfigValue";
                        strSQL += " WHERE fldConfigKey = @fldConfigKey";
                    }
                    else
                    {
                        strSQL = "INSERT INTO Config (fldConfigKey,fldConfigValue) VALUES";
                        strSQL += "(@fldConfigKey, @fldConfigValue)";
                    }

                    using (SqlCommand cmCommand = new SqlCommand(strSQL, cn))
                    {
                        cmCommand.Parameters.AddWithValue("@fldConfigKey", strConfigKey ?? "");
                        cmCommand.Parameters.AddWithValue("@fldConfigValue", strConfigValue ?? "");
                        cmCommand.ExecuteNonQuery();
                    }
                    cn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("clsSMSCompany.SetConfigItem Error: " + ex.Message, ex);
            }
        }

        #endregion UpdateValue

        #region Insert

        /// <summary>
        /// Inserts without checking for an existing key. Whether a duplicate key fails depends on
        /// the constraints on the Config table. Callers wanting insert-or-update should use
        /// UpdateValue.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, string strfldConfigKey, string strfldConfigValue)
        {
            /// This function inserts a new record into the table "Config"

            try
            {
                string strSQL = @"INSERT INTO [Config] ([fldConfigKey], [fldConfigValue]) VALUES (@fldConfigKey, @fldConfigValue)";

                using (SqlCommand cm = new SqlCommand(strSQL, scConnection))
                {
                    cm.Parameters.Add("@fldConfigKey", SqlDbType.NVarChar).Value = strfldConfigKey;
                    cm.Parameters.Add("@fldConfigValue", SqlDbType.NVarChar).Value = strfldConfigValue;
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("clsSMSConfig.Insert: Error inserting record to table \"Config\": " + ex.Message, ex);
            }
        }

        #endregion Insert
    }
}
