/*
 * Accesses the ProductLocation table through a caller's SqlConnection. GetID turns an active
 * location description into its ID and, if told to, creates a missing one through the first
 * Insert. That Insert returns the generated key by reading @@Identity on the same connection. The
 * second Insert recreates a row with a fixed ID inside an IDENTITY_INSERT ON/OFF batch.
 * GetProductLocationDataTable loads the whole table into a DataTable. The Insert methods and the
 * table loader rethrow failures as ApplicationException with the cause kept as inner exception.
 */
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSProductLocation
    {
        /// <summary>
        /// Returns the lowest ProductLocationID, or -1 if the table is empty and no row is read.
        /// </summary>
        internal static int GetFirstID(SqlConnection cnn)
        {
            string selectString;
            int intRet = -1;

            selectString = "SELECT TOP (1) ProductLocationID FROM ProductLocation ORDER BY ProductLocationID";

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
        /// Looks only at rows flagged active with exactly this description. The result is -1 when
        /// none match and blnForceInsert is false. When it is true, a new active location is
        /// inserted and its generated ID returned. Several matches leave the ID of the last row
        /// read.
        /// </summary>
        internal static int GetID(SqlConnection sqlConn, string strProductLocationDescription, bool blnForceInsert = false)
        {
            string selectString;
            int intRet = -1;

            selectString = @"SELECT ProductLocationID FROM ProductLocation WHERE (ProductLocationDescription = @ProductLocationDescription) AND ProductLocationActive=1";
            using (SqlCommand cmd = new SqlCommand(selectString, sqlConn))
            {
                cmd.Parameters.AddWithValue("@ProductLocationDescription", strProductLocationDescription).Value = strProductLocationDescription;
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    intRet = Conversions.ToInteger(dr[0]);
                }

                // The reader is closed before Insert can run a second command on this connection,
                // which allows one open reader at a time.
                dr.Close();

                if (intRet == -1 & blnForceInsert)
                    intRet = Insert(sqlConn, strProductLocationDescription, true);
            }

            return intRet;
        }

        internal static int Insert(SqlConnection scConnection, string strProductLocationDescription, bool blnProductLocationActive)
        {
            int lngRet = -1;
            try
            {
                string sCommand = "INSERT INTO [ProductLocation] ([ProductLocationDescription], [ProductLocationActive]) VALUES (@ProductLocationDescription, @ProductLocationActive)";
                using (SqlCommand cmd = new SqlCommand(sCommand, scConnection))
                {
                    cmd.Parameters.Add("@ProductLocationDescription", SqlDbType.NVarChar).Value = strProductLocationDescription;
                    cmd.Parameters.Add("@ProductLocationActive", SqlDbType.Bit).Value = blnProductLocationActive;
                    cmd.ExecuteNonQuery();
                }

                // Reading @@Identity on the same connection right after the INSERT gives this
                // session's new key. Conversions.ToInteger converts the numeric value to int.
                using (SqlCommand cmdRow = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    lngRet = Conversions.ToInteger(cmdRow.ExecuteScalar());
                }
            }
            catch (System.Exception ex)
            {
                // SetProjectError stores the exception in the Visual Basic runtime error state
                // before it is wrapped and rethrown.
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                throw new System.ApplicationException("clsSMSProductLocation.Insert: Error inserting record to table \"ProductLocation\": " + ex2.Message, ex2);
            }

            return lngRet;
        }


        /// <summary>
        /// Inserts with a supplied ID, such as 12, rather than a generated one. The identity column
        /// accepts the value only while IDENTITY_INSERT is ON, and switching it OFF in the same
        /// batch restores generated keys for later inserts.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intProductLocationID, string strProductLocationDescription, bool blnProductLocationActive)
        {
            try
            {
                string sCommand = "SET IDENTITY_INSERT [ProductLocation] ON;";
                sCommand += " INSERT INTO [ProductLocation] ([ProductLocationID], [ProductLocationDescription], [ProductLocationActive]) VALUES (@ProductLocationID, @ProductLocationDescription, @ProductLocationActive)";
                sCommand += " SET IDENTITY_INSERT [ProductLocation] OFF;";

                using (SqlCommand cmd = new SqlCommand(sCommand, scConnection))
                {
                    cmd.Parameters.Add("@ProductLocationID", SqlDbType.Int).Value = intProductLocationID;
                    cmd.Parameters.Add("@ProductLocationDescription", SqlDbType.NVarChar).Value = strProductLocationDescription;
                    cmd.Parameters.Add("@ProductLocationActive", SqlDbType.Bit).Value = blnProductLocationActive;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                throw new System.ApplicationException("clsSMSProductLocation.Insert: Error inserting record to table \"ProductLocation\": " + ex2.Message, ex2);
            }
        }


        /// <summary>
        /// Returns every location, including inactive ones, with ID, description and active flag.
        /// The DataTable is named "ProductLocation".
        /// </summary>
        internal static DataTable GetProductLocationDataTable(SqlConnection scConnection)
        {
            DataTable dtRet;

            try
            {
                string sCommand = "SELECT [ProductLocationID], [ProductLocationDescription], [ProductLocationActive] FROM [ProductLocation]";
                using (SqlCommand cmdRet = new SqlCommand(sCommand, scConnection))
                {
                    // Limits the query to 30 seconds before the command times out.
                    cmdRet.CommandTimeout = 30;
                    using (SqlDataAdapter da = new SqlDataAdapter(cmdRet))
                    {
                        dtRet = new DataTable("ProductLocation");
                        // Fill adds one DataRow per location. If the table is empty, it leaves a
                        // DataTable with columns but no rows.
                        da.Fill(dtRet);
                    }
                }
            }
            catch (System.Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;

                throw new System.ApplicationException("clsSMSProductLocation.GetProductLocationDatatable: Error retrieving data from table \"ProductLocation\": " + ex2.Message, ex2);
            }

            return dtRet;
        }
    }
}
