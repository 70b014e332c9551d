namespace Valtatia.Plugins.SMSWinForm
{
    using global::System;
    using global::System.Data.SqlClient;

    /// <summary>
    /// Reads the SMS [Config] key/value table.
    /// </summary>
    public static class clsSMSConfig
    {
        /// <summary>
        /// The stored value of the key, or the default when the key is missing or empty.
        /// </summary>
        public static string GetValue(SqlConnection scConnection, string strKey, string strDefault)
        {
            using (SqlCommand scCommand = new SqlCommand("SELECT TOP 1 [fldConfigValue] FROM [Config] WHERE [fldConfigKey] = @fldConfigKey", scConnection))
            {
                scCommand.Parameters.AddWithValue("@fldConfigKey", strKey);
                string strValue = Convert.ToString(scCommand.ExecuteScalar());
                return string.IsNullOrEmpty(strValue) ? strDefault : strValue;
            }
        }
    }
}
