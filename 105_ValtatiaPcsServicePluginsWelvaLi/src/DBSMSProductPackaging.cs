/*
 * Finds and adds rows of the ProductPackaging table on a caller-supplied SqlConnection. GetID maps
 * a packaging text to its ID and, when asked, creates it through the first Insert. That Insert
 * reads @@Identity on the same connection to return the new key. The second Insert writes a row
 * under a chosen ID between IDENTITY_INSERT ON and OFF. Unlike the other lookup tables shown, this
 * one has no active flag, so every row counts as a match.
 */
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSProductPackaging
    {

        /// <summary>
        /// Returns the ID of a row whose ProductPackaging text equals the argument, whatever its
        /// state. No match gives -1, unless blnForceInsert creates the row and returns its new ID.
        /// With duplicates, the last row read is returned.
        /// </summary>
        internal static int GetID(SqlConnection sqlConn, string strProductPackaging, bool blnForceInsert = false)
        {
            string selectString;
            int intRet = -1;

            selectString = @"SELECT ProductPackagingID FROM ProductPackaging WHERE (ProductPackaging = @ProductPackaging)";
            using (SqlCommand cmd = new SqlCommand(selectString, sqlConn))
            {
                cmd.Parameters.AddWithValue("@ProductPackaging", strProductPackaging).Value = strProductPackaging;
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    intRet = Conversions.ToInteger(dr[0]);
                }

                // Closing the reader here lets Insert use the same connection for its own
                // commands.
                dr.Close();

                if (intRet == -1 & blnForceInsert)
                    intRet = Insert(sqlConn, strProductPackaging);
            }

            return intRet;
        }

        internal static int Insert(SqlConnection scConnection, string strProductPackaging)
        {
            int lngRet = -1;
            try
            {
                string sCommand = "INSERT INTO [ProductPackaging] ([ProductPackaging]) VALUES (@ProductPackaging)";
                using (SqlCommand cmd = new SqlCommand(sCommand, scConnection))
                {
                    cmd.Parameters.Add("@ProductPackaging", SqlDbType.NVarChar).Value = strProductPackaging;
                    cmd.ExecuteNonQuery();
                }

                // This works only because it runs in the same session as the INSERT above, so
                // @@Identity holds that row's key.
                using (SqlCommand cmdRow = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    lngRet = Conversions.ToInteger(cmdRow.ExecuteScalar());
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                throw new System.ApplicationException("clsSMSProductPackaging.Insert: Error inserting record to table \"ProductPackaging\": " + ex2.Message, ex2);
            }

            return lngRet;
        }



        /// <summary>
        /// Stores a packaging row under an explicit ID. IDENTITY_INSERT ON lets the identity column
        /// take the value, and OFF afterwards brings back generated keys.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intProductPackagingID, string strProductPackaging)
        {
            try
            {
                string sCommand = "SET IDENTITY_INSERT [ProductPackaging] ON;";
                sCommand += " INSERT INTO [ProductPackaging] ([ProductPackagingID], [ProductPackaging]) VALUES (@ProductPackagingID, @ProductPackaging);";
                sCommand += " SET IDENTITY_INSERT [ProductPackaging] OFF;";
                using (SqlCommand cmd = new SqlCommand(sCommand, scConnection))
                {
                    cmd.Parameters.Add("@ProductPackagingID", SqlDbType.Int).Value = intProductPackagingID;
                    cmd.Parameters.Add("@ProductPackaging", SqlDbType.NVarChar).Value = strProductPackaging;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                throw new System.ApplicationException("clsSMSProductPackaging.Insert: Error inserting record to table \"ProductPackaging\": " + ex2.Message, ex2);
            }
        }

    }
}
