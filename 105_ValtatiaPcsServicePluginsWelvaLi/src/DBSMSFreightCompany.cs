/*
 * Reads and adds rows in the FreightCompany table through a caller-supplied open SqlConnection.
 * GetFirstID gives the lowest key. GetID finds an active company by description and can fall back
 * to the key-returning Insert, which adds the row as active and reads back its identity with
 * SELECT @@Identity. The other Insert stores a caller-chosen key by enabling IDENTITY_INSERT for
 * that one batch. Lookups report -1 when nothing is found, and both inserts rethrow failures as
 * ApplicationException with the original as the inner exception.
 */
namespace Valtatia.PcsServicePlugins.WelvaLix
{
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Data;
    using System.Data.SqlClient;

    public class DBSMSFreightCompany
    {
        public DBSMSFreightCompany() {}

        /// <summary>
        /// Returns the smallest FreightCompanyID, since the rows are ordered ascending and only the
        /// first is taken; an empty table leaves the result at -1.
        /// </summary>
        internal static int GetFirstID(SqlConnection cnn)
        {
            string strSQL = "SELECT TOP (1) FreightCompanyID FROM FreightCompany ORDER BY FreightCompanyID";
            int num = -1;
            SqlCommand command = new SqlCommand(strSQL, cnn);
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    num = Conversions.ToInteger(reader[0]);
                }
                reader.Close();
            }
            return num;
        }

        /// <summary>
        /// Only rows with FreightCompanyActive=1 match, so an inactive company with the same
        /// description yields -1. With blnForceInsert true, a new active row with that description
        /// is then added and its key returned.
        /// </summary>
        internal static int GetID(SqlConnection sqlConn, string strFreightCompanyDescription, bool blnForceInsert = false)
        {
            string strSQL = "SELECT FreightCompanyID FROM FreightCompany WHERE (FreightCompanyDescription = @FreightCompanyDescription) AND FreightCompanyActive=1";
            int num2 = -1;
            using (SqlCommand cmd = new SqlCommand(strSQL, sqlConn))
            {
                SqlParameter param = cmd.Parameters.AddWithValue("@FreightCompanyDescription", strFreightCompanyDescription);
                param.Value = strFreightCompanyDescription;
                SqlDataReader reader = cmd.ExecuteReader();
                // When several active rows share the description, the last one read decides num2.
                while (reader.Read())
                {
                    num2 = Conversions.ToInteger(reader[0]);
                }
                // Closing the reader first frees the connection for the INSERT commands that
                // Insert issues on it.
                reader.Close();
                if (((num2 == -1) & blnForceInsert))
                {
                    num2 = Insert(sqlConn, strFreightCompanyDescription, true);
                }
            }
            return num2;
        }

        internal static int Insert(SqlConnection scConnection, string strFreightCompanyDescription, bool blnFreightCompanyActive)
        {
            int num = -1;
            try
            {
                string strSQL = "INSERT INTO [FreightCompany] ([FreightCompanyDescription], [FreightCompanyActive]) VALUES (@FreightCompanyDescription, @FreightCompanyActive)";
                using (SqlCommand command = new SqlCommand(strSQL, scConnection))
                {
                    command.Parameters.Add("@FreightCompanyDescription", SqlDbType.NVarChar).Value = strFreightCompanyDescription;
                    command.Parameters.Add("@FreightCompanyActive", SqlDbType.Bit).Value = blnFreightCompanyActive;
                    command.ExecuteNonQuery();
                }
                using (SqlCommand command2 = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    // SELECT @@Identity returns a numeric value, which Conversions.ToInteger
                    // converts to the int key handed back to the caller.
                    num = Conversions.ToInteger(command2.ExecuteScalar());
                }
            }
            catch (Exception exception)
            {
                ProjectData.SetProjectError(exception);
                Exception ex = exception;
                throw new ApplicationException("clsSMSFreightCompany.Insert: Error inserting record to table \"FreightCompany\": " + ex.Message, ex);
            }
            return num;
        }

        /// <summary>
        /// Writes the row with the exact key given instead of one generated by the table, turning
        /// IDENTITY_INSERT on and back off within the same batch.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intFreightCompanyID, string strFreightCompanyDescription, bool blnFreightCompanyActive)
        {
            try
            {
                string strSQL = "SET IDENTITY_INSERT [FreightCompany] ON;";
                strSQL = strSQL + " INSERT INTO [FreightCompany] ([FreightCompanyID], [FreightCompanyDescription], [FreightCompanyActive]) VALUES (@FreightCompanyID, @FreightCompanyDescription, @FreightCompanyActive)";
                strSQL = strSQL + " SET IDENTITY_INSERT [FreightCompany] OFF;";
                using (SqlCommand command = new SqlCommand(strSQL, scConnection))
                {
                    command.Parameters.Add("@FreightCompanyID", SqlDbType.Int).Value = intFreightCompanyID;
                    command.Parameters.Add("@FreightCompanyDescription", SqlDbType.NVarChar).Value = strFreightCompanyDescription;
                    command.Parameters.Add("@FreightCompanyActive", SqlDbType.Bit).Value = blnFreightCompanyActive;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception exception)
            {
                ProjectData.SetProjectError(exception);
                Exception ex = exception;
                throw new ApplicationException("clsSMSFreightCompany.Insert: Error inserting record to table \"FreightCompany\": " + ex.Message, ex);
            }
        }
    }
}
