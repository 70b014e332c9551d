/*
 * Looks up and adds rows in the Country table over an open SqlConnection supplied by the caller;
 * the methods never open or close that connection. GetID finds a country's key by name and, when
 * asked, falls back to the key-generating Insert, which adds the row as inactive and then reads
 * back the identity value. The second Insert writes a row with an explicit key by switching
 * IDENTITY_INSERT on around the statement. Both inserts wrap any failure in an
 * ApplicationException that carries the original as its inner exception.
 */
namespace Valtatia.PcsServicePlugins.WelvaLix
{
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Data;
    using System.Data.SqlClient;

    public class DBSMSCountry
    {
        public DBSMSCountry() {}

        /// <summary>
        /// Returns Guid.Empty when no row has the given name and blnForceInsert is false; with
        /// blnForceInsert true, a missing name is inserted with CountryIsActive false and the new
        /// key is returned.
        /// </summary>
        internal static Guid GetID(SqlConnection sqlConn, string strCountryName, bool blnForceInsert = false)
        {
            string strSQL = "SELECT CountryID FROM [Country] WHERE (CountryName = @CountryName) ";
            Guid guid2 = Guid.Empty;
            using (SqlCommand cmd = new SqlCommand(strSQL, sqlConn))
            {
                SqlParameter param = cmd.Parameters.AddWithValue("@CountryName", strCountryName);
                param.Value = strCountryName;
                SqlDataReader reader = cmd.ExecuteReader();
                // If several rows share the name, each Read overwrites guid2, so the last row
                // returned wins.
                while (reader.Read())
                {
                    object val = reader[0];
                    guid2 = val == null ? Guid.Empty : (Guid) val;
                }
                // The reader must be closed before Insert runs another command on the same
                // connection, since a SqlConnection allows only one open reader by default.
                reader.Close();
                if ((guid2 == Guid.Empty) & blnForceInsert)
                {
                    guid2 = Insert(sqlConn, strCountryName, false);
                }
            }
            return guid2;
        }

        internal static Guid Insert(SqlConnection scConnection, string strCountry, bool blnCountryIsActive)
        {
            Guid guid = Guid.Empty;
            try
            {
                string strSQL = "INSERT INTO [Country] ([CountryName], [CountryIsActive]) VALUES (@CountryName, @CountryIsActive)";
                using (SqlCommand command = new SqlCommand(strSQL, scConnection))
                {
                    command.Parameters.Add("@CountryName", SqlDbType.NVarChar).Value = strCountry;
                    command.Parameters.Add("@CountryIsActive", SqlDbType.Bit).Value = blnCountryIsActive;
                    command.ExecuteNonQuery();
                }
                // @@Identity is the last identity value generated in this session, so it is read
                // right after the INSERT on the same connection.
                using (SqlCommand command2 = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    object val = command2.ExecuteScalar();
                    guid = val == null ? Guid.Empty : (Guid) val;
                }
            }
            catch (Exception exception)
            {
                // Records the exception in the Visual Basic runtime error state before it is
                // wrapped and rethrown.
                ProjectData.SetProjectError(exception);
                Exception ex = exception;
                throw new ApplicationException("clsSMSCountry.Insert: Error inserting record to table \"Country\": " + ex.Message, ex);
            }
            return guid;
        }

        /// <summary>
        /// Stores a row under a key chosen by the caller; SQL Server lets only one table per
        /// session have IDENTITY_INSERT on, so the batch turns it off again after the insert.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intCountryID, string strCountryName, bool blnCountryIsActive)
        {
            try
            {
                string strSQL = "SET IDENTITY_INSERT [Country] ON;";
                strSQL = strSQL + " INSERT INTO [Country] ([CountryID], [CountryName], [CountryIsActive]) VALUES (@CountryID, @CountryName, @CountryIsActive)";
                strSQL = strSQL + " SET IDENTITY_INSERT [Country] OFF;";
                using (SqlCommand command = new SqlCommand(strSQL, scConnection))
                {
                    command.Parameters.Add("@CountryID", SqlDbType.Int).Value = intCountryID;
                    command.Parameters.Add("@CountryName", SqlDbType.NVarChar).Value = strCountryName;
                    command.Parameters.Add("@CountryIsActive", SqlDbType.Bit).Value = blnCountryIsActive;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception exception)
            {
                ProjectData.SetProjectError(exception);
                Exception ex = exception;
                throw new ApplicationException("clsSMSCountry.Insert: Error inserting record to table \"Country\": " + ex.Message, ex);
            }
        }
    }
}
