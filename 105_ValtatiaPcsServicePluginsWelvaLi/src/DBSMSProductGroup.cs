/*
 * Reads and writes the ProductGroup table over an open SqlConnection owned by the caller. GetID
 * resolves an active group's description to its ID and can create the group when it is missing,
 * using the first Insert. That Insert returns the new key by querying @@Identity right after the
 * INSERT on the same connection. The second Insert stores a row with an explicit ID inside an
 * IDENTITY_INSERT ON/OFF batch. Both Insert methods wrap errors in an ApplicationException that
 * carries the original exception.
 */
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSProductGroup
    {
        /// <summary>
        /// Yields the lowest ProductGroupID, or -1 when ProductGroup has no rows. TOP (1) with
        /// ORDER BY returns at most one row.
        /// </summary>
        internal static int GetFirstID(SqlConnection cnn)
        {
            string selectString;
            int intRet = -1;

            selectString = "SELECT TOP (1) ProductGroupID FROM ProductGroup ORDER BY ProductGroupID";

            SqlCommand cmd = new SqlCommand(selectString, cnn);
            using (SqlDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    intRet = Conversions.ToInteger(dr[0]);
                }
                dr.Close();
            }

            return intRet;
        }


        /// <summary>
        /// Matches the description exactly and skips inactive groups. Example: with no active match
        /// and blnForceInsert false, the result stays -1. With blnForceInsert true, an active row
        /// is added and its new ID is returned instead.
        /// </summary>
        internal static int GetID(SqlConnection sqlConn, string strProductGroupDescription, bool blnForceInsert = false)
        {
            string selectString;
            int intRet = -1;

            selectString = @"SELECT ProductGroupID FROM ProductGroup WHERE (ProductGroupDescription = @ProductGroupDescription) AND ProductGroupActive=1";
            using (SqlCommand cmd = new SqlCommand(selectString, sqlConn))
            {
                cmd.Parameters.AddWithValue("@ProductGroupDescription", strProductGroupDescription).Value = strProductGroupDescription;
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    intRet = Conversions.ToInteger(dr[0]);
                }
                // The reader has to be closed here, before Insert issues another command on the
                // same connection.
                dr.Close();

                // The single & evaluates both sides, and only the pair "nothing found and insert
                // requested" triggers the insert.
                if (intRet == -1 & blnForceInsert)
                    intRet = Insert(sqlConn, strProductGroupDescription, true);
            }

            return intRet;
        }

        internal static int Insert(SqlConnection scConnection, string strProductGroupDescription, bool blnProductGroupActive)
        {
            int lngRet = -1;
            try
            {
                string sCommand = "INSERT INTO [ProductGroup] ([ProductGroupDescription], [ProductGroupActive]) VALUES (@ProductGroupDescription, @ProductGroupActive)";
                using (SqlCommand cmd = new SqlCommand(sCommand, scConnection))
                {
                    cmd.Parameters.Add("@ProductGroupDescription", SqlDbType.NVarChar).Value = strProductGroupDescription;
                    cmd.Parameters.Add("@ProductGroupActive", SqlDbType.Bit).Value = blnProductGroupActive;
                    cmd.ExecuteNonQuery();
                }

                // The same connection keeps the same session, so @@Identity reports the key from
                // the INSERT just executed.
                using (SqlCommand cmdRow = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    lngRet = Conversions.ToInteger(cmdRow.ExecuteScalar());
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                throw new System.ApplicationException("clsSMSProductGroup.Insert: Error inserting record to table \"ProductGroup\": " + ex2.Message, ex2);
            }

            return lngRet;
        }



        /// <summary>
        /// Restores a group under a fixed ID. Turning IDENTITY_INSERT ON lets the ID column take
        /// the supplied value, and the trailing OFF returns the table to generated keys.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intProductGroupID, string strProductGroupDescription, bool blnProductGroupActive)
        {
            try
            {
                string sCommand = "SET IDENTITY_INSERT [ProductGroup] ON;";
                sCommand += " INSERT INTO [ProductGroup] ([ProductGroupID], [ProductGroupDescription], [ProductGroupActive]) VALUES (@ProductGroupID, @ProductGroupDescription, @ProductGroupActive)";
                sCommand += " SET IDENTITY_INSERT [ProductGroup] OFF;";
                using (SqlCommand cmd = new SqlCommand(sCommand, scConnection))
                {
                    cmd.Parameters.Add("@ProductGroupID", SqlDbType.Int).Value = intProductGroupID;
                    cmd.Parameters.Add("@ProductGroupDescription", SqlDbType.NVarChar).Value = strProductGroupDescription;
                    cmd.Parameters.Add("@ProductGroupActive", SqlDbType.Bit).Value = blnProductGroupActive;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                throw new System.ApplicationException("clsSMSProductGroup.Insert: Error inserting record to table \"ProductGroup\": " + ex2.Message, ex2);
            }
        }
    }
}
