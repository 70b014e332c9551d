/*
 * Resolves a suburb name to its SuburbID, creating a Suburb row when none matches, and also
 * provides an insert that takes a postcode and a state. GetID reads with a LIKE match, then calls
 * Insert with an empty postcode and state. Insert reads the new key back with SELECT @@Identity on
 * the same open connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSSuburb
    {
        public DBSMSSuburb() {}

        //int - GetID - get ID from description of Suburb
        internal static int GetID(SqlConnection sqlConn, string strSuburbName)
        {
            string strCommand;
            int intID = -1;
            // LIKE treats % and _ in the name as wildcards, and the last matching row read decides
            // the ID.
            strCommand = "SELECT SuburbID FROM Suburb WHERE (SuburbName LIKE @SuburbName)";
            SqlCommand cmdSelect = new SqlCommand(strCommand, sqlConn);
            cmdSelect.Parameters.AddWithValue("@SuburbName", strSuburbName);
            SqlDataReader sqlReader = cmdSelect.ExecuteReader();
            while (sqlReader.Read())
            {
                intID = Convert.ToInt32(sqlReader[0]);
            }
            sqlReader.Close();
            // Empty strings are passed for postcode and state, not null, so a suburb created here
            // stores '' in both columns rather than NULL.
            if (intID == -1)
            {
                //insert the new value if there isn't one defined yet.
                intID = Insert(sqlConn, strSuburbName, "", "");
            }
            return intID;
        }
        internal static int Insert(SqlConnection scConnection, string strSuburbName, string strSuburbPostcode, string strSuburbState)
        {
            int intInsertedWithID;
            try
            {
                string strCommand = "INSERT INTO [Suburb] ([SuburbName], [SuburbPostcode], [SuburbState]) " +
                                    "VALUES (@SuburbName, @SuburbPostcode, @SuburbState)";

                using (var cmd = new SqlCommand(strCommand, scConnection))
                {
                    cmd.Parameters.Add("@SuburbName", SqlDbType.NVarChar).Value = strSuburbName;
                    cmd.Parameters.Add("@SuburbPostcode", SqlDbType.NVarChar).Value = strSuburbPostcode;
                    // A null state is sent as DBNull.Value, so the column stores NULL.
                    if (strSuburbState == null)
                    {
                        cmd.Parameters.Add("@SuburbState", SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@SuburbState", SqlDbType.NVarChar).Value = strSuburbState;
                    }
                    cmd.ExecuteNonQuery();
                }
                using (var cmd = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    intInsertedWithID = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                // Failures from either command are rethrown as ApplicationException with the
                // original exception inside.
                throw new ApplicationException("clsSMSSuburb.Insert: Error inserting record to table \"Suburb\": " + ex.Message, ex);
            }
            return intInsertedWithID;
        }
    }
}
