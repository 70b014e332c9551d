/*
 * Maps species descriptions to SpecieCode keys in the Specie table, inserting an active row on
 * request when none exists, and updates existing rows column by column. GetID reads first and
 * calls Insert only when the lookup found nothing and blnForceInsert is true. Insert then fetches
 * the new key with SELECT @@Identity on the same connection. These commands use ExecuteReader or
 * ExecuteNonQuery directly, so the connection must already be open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSSpecie
    {
        public DBSMSSpecie() { }

        //int - GetID - get ID from description of Specie
        internal static int GetID(SqlConnection scConnection, string strSpecie, bool blnForceInsert = false)
        {
            string strCommand;
            // -1 marks "not found" and is returned unchanged when blnForceInsert is false.
            int intID = -1;
            strCommand = "SELECT SpecieCode FROM Specie WHERE (SpecieDescription = @SpecieDescription)";
            using (var cmd = new SqlCommand(strCommand, scConnection))
            {
                cmd.Parameters.AddWithValue("@SpecieDescription", strSpecie);
                using (var rdr = cmd.ExecuteReader())
                {
                    // If several rows share the description, the loop keeps the code from the last
                    // row read.
                    while (rdr.Read())
                    {
                        intID = Convert.ToInt32(rdr[0]);
                    }
                    rdr.Close();
                }
                // The insert passes true for SpecieActive, so a species created through a lookup
                // starts out active.
                if (intID == -1 & blnForceInsert)
                {
                    //insert the new value if there isn't one defined yet.
                    intID = Insert(scConnection, strSpecie, true);
                }
            }
            return intID;
        }
        internal static int Insert(SqlConnection scConnection, string strSpecieDescription, bool blnSpecieActive)
        {
            int intInsertedWithID = -1; //default

            try
            {
                string strCommand = "INSERT INTO [Specie] ([SpecieDescription], [SpecieActive]) " +
                                    "VALUES (@SpecieDescription, @SpecieActive)";

                using (var cmd = new SqlCommand(strCommand, scConnection))
                {
                    cmd.Parameters.Add("@SpecieDescription", SqlDbType.NVarChar).Value = strSpecieDescription;
                    cmd.Parameters.Add("@SpecieActive", SqlDbType.Bit).Value = blnSpecieActive;

                    cmd.ExecuteNonQuery();
                }
                // This runs right after the INSERT on the same connection, and the session's last
                // identity value is taken as the new key.
                using (var cmd = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    intInsertedWithID = Convert.ToInt32(cmd.ExecuteScalar());
                }

            }
            catch (Exception ex)
            {
                // Any failure, including a failed conversion of the identity value, is rethrown as
                // ApplicationException with the original kept as the inner exception.
                throw new ApplicationException("DBSMSSpecie.Insert: Error inserting record to table \"Specie\": " + ex.Message, ex);
            }

            return intInsertedWithID;
        }
        //Update the selected record with the values defined in the SqlParameters (shtSpecieCode is the record to be updated)
        internal static void Update(SqlConnection scConnection, short shtSpecieCode, params SqlParameter[] aspParams)
        {
            string strCommand;
            var strColumns = new List<string>();
            try
            {
                // Each parameter name becomes a column name, so names must match Specie columns
                // exactly. For example, @SpecieDescription and @SpecieActive give UPDATE [Specie]
                // SET [SpecieDescription] = @SpecieDescription, [SpecieActive] = @SpecieActive
                // WHERE [SpecieCode] = @SpecieCode.
                foreach (var curParam in aspParams)
                {
                    if (!curParam.ParameterName.StartsWith("@"))
                    {
                        // This throw sits inside the try, so it reaches the caller rewrapped by
                        // the catch below.
                        throw new ApplicationException("Parameter name missing leading '@'. Parameter: " + curParam.ParameterName);
                    }
                    strColumns.Add("[" + curParam.ParameterName.TrimStart('@') + "] = " + curParam.ParameterName);
                }
                strCommand = "UPDATE [Specie] SET " + string.Join(", ", strColumns.ToArray())
                    + " WHERE [SpecieCode] = @SpecieCode"; //SpecieCode is the PRIMARY KEY

                using (var cmd = new SqlCommand(strCommand, scConnection))
                {
                    cmd.Parameters.Add("@SpecieCode", SqlDbType.SmallInt).Value = shtSpecieCode;
                    // The caller's SqlParameter objects are added as they are, so their types and
                    // values go to the server as given.
                    cmd.Parameters.AddRange(aspParams);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("clsSMSSpecie.Update: Error updating record in table \"Specie\": " + ex.Message, ex);
            }
        }
    }
}
