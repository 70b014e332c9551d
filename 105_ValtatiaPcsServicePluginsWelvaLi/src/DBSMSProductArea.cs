/*
 * Looks up, creates and restores rows of the ProductArea table through a caller-supplied
 * SqlConnection. GetID finds an active area by its exact description and, when asked, falls back
 * to the first Insert. That Insert runs the INSERT and then reads @@Identity on the same
 * connection to return the generated key. The second Insert writes a row under a caller-chosen ID
 * by switching IDENTITY_INSERT on and off around it. Both Insert methods rethrow any failure as an
 * ApplicationException that holds the original as its inner exception.
 */
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSProductArea
    {
        /// <summary>
        /// Returns the smallest ProductAreaID. On an empty table the read loop never runs, so -1
        /// comes back.
        /// </summary>
        internal static int GetFirstID(SqlConnection cnn)
        {
            string selectString;
            int intRet = -1;

            selectString = "SELECT TOP (1) ProductAreaID FROM ProductArea ORDER BY ProductAreaID";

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
        /// Only active rows whose description is exactly equal count. No match gives -1 unless
        /// blnForceInsert is true; then a new active row is inserted and its ID returned. If
        /// several rows match, the last one read wins.
        /// </summary>
        internal static int GetID(SqlConnection sqlConn, string strProductAreaDescription, bool blnForceInsert = false)
        {
            string selectString;
            int intRet = -1;

            selectString = @"SELECT ProductAreaID FROM ProductArea WHERE (ProductAreaDescription = @ProductAreaDescription) AND ProductAreaActive=1";
            using (SqlCommand cmd = new SqlCommand(selectString, sqlConn))
            {
                cmd.Parameters.AddWithValue("@ProductAreaDescription", strProductAreaDescription).Value = strProductAreaDescription;
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    intRet = Conversions.ToInteger(dr[0]);
                }

                // Closing the reader first frees the connection for the Insert below. Without
                // multiple active result sets, a connection allows only one open reader at a time.
                dr.Close();

                if (intRet == -1 & blnForceInsert)
                    intRet = Insert(sqlConn, strProductAreaDescription, true);
            }

            return intRet;
        }

        internal static int Insert(SqlConnection scConnection, string strProductAreaDescription, bool blnProductAreaActive)
        {
            int lngRet = -1;
            try
            {
                string sCommand = "INSERT INTO [ProductArea] ([ProductAreaDescription], [ProductAreaActive]) VALUES (@ProductAreaDescription, @ProductAreaActive)";
                using (SqlCommand cmd = new SqlCommand(sCommand, scConnection))
                {
                    cmd.Parameters.Add("@ProductAreaDescription", SqlDbType.NVarChar).Value = strProductAreaDescription;
                    cmd.Parameters.Add("@ProductAreaActive", SqlDbType.Bit).Value = blnProductAreaActive;
                    cmd.ExecuteNonQuery();
                }

                // @@Identity is tied to the session, so it must run on this same connection right
                // after the INSERT. Conversions.ToInteger turns its numeric result into an int.
                using (SqlCommand cmdRow = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    lngRet = Conversions.ToInteger(cmdRow.ExecuteScalar());
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                throw new System.ApplicationException("clsSMSProductArea.Insert: Error inserting record to table \"ProductArea\": " + ex2.Message, ex2);
            }

            return lngRet;
        }


        /// <summary>
        /// Writes a row under a given ID, such as 5, instead of a generated one. IDENTITY_INSERT
        /// must be ON for the identity column to accept the value. It is set OFF again in the same
        /// batch so later plain inserts get generated IDs.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intProductAreaID, string strProductAreaDescription, bool blnProductAreaActive)
        {
            try
            {
                string sCommand = "SET IDENTITY_INSERT [ProductArea] ON;";
                sCommand += " INSERT INTO [ProductArea] ([ProductAreaID], [ProductAreaDescription], [ProductAreaActive]) VALUES (@ProductAreaID, @ProductAreaDescription, @ProductAreaActive)";
                sCommand += " SET IDENTITY_INSERT [ProductArea] OFF;";
                using (SqlCommand cmd = new SqlCommand(sCommand, scConnection))
                {
                    cmd.Parameters.Add("@ProductAreaID", SqlDbType.Int).Value = intProductAreaID;
                    cmd.Parameters.Add("@ProductAreaDescription", SqlDbType.NVarChar).Value = strProductAreaDescription;
                    cmd.Parameters.Add("@ProductAreaActive", SqlDbType.Bit).Value = blnProductAreaActive;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                throw new System.ApplicationException("clsSMSProductArea.Insert: Error inserting record to table \"ProductArea\": " + ex2.Message, ex2);
            }
        }
    }
}
