/*
 * Resolves a state name to its StateID and inserts a new State row when nothing matches, so a
 * successful GetID call returns a key every time. Insert writes only the name and reads the new
 * key back with SELECT @@Identity on the same connection, which must be open.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSState
    {
        public DBSMSState() { }

        //int - GetID - get ID from description of State
        internal static int GetID(SqlConnection cnn, string strStateName)
        {
            string strCommand;
            int intID = -1;
            // LIKE lets % or _ in the name act as wildcards, and without them it compares as
            // equality under the column's collation. When several rows match, the last one read
            // wins.
            strCommand = "SELECT StateID FROM State WHERE (StateName LIKE @StateName)";
            var cmdSelect = new SqlCommand(strCommand, cnn);
            cmdSelect.Parameters.AddWithValue("@StateName", strStateName);
            SqlDataReader sqlReader = cmdSelect.ExecuteReader();
            while (sqlReader.Read())
            {
                intID = Convert.ToInt32(sqlReader[0]);
            }
            sqlReader.Close();
            // Unlike the Specie lookup there is no flag here: a name that is not found is inserted
            // straight away.
            if (intID == -1)
            {
                //insert the new value if there isn't one defined yet.
                intID = Insert(cnn, strStateName);
            }
            return intID;
        }
        internal static int Insert(SqlConnection scConnection, string strStateName)
        {
            int intInsertedWithID;
            try
            {
                string strCommand = "INSERT INTO [State] ([StateName]) " +
                                    "VALUES (@StateName)";

                using (var cmd = new SqlCommand(strCommand, scConnection))
                {
                    cmd.Parameters.Add("@StateName", SqlDbType.NVarChar).Value = strStateName;

                    cmd.ExecuteNonQuery();
                }
                using (var cmd = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    intInsertedWithID = Convert.ToInt32(cmd.ExecuteScalar());
                }

            }
            catch (Exception ex)
            {
                throw new ApplicationException("clsSMSState.Insert: Error inserting record to table \"State\": " + ex.Message, ex);
            }
            return intInsertedWithID;
        }
    }
}
