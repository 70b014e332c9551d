/*
 * Maps pallet location descriptions to numeric IDs and back in the PalletLocation table, and adds
 * new locations. Some methods take a connection string and open and close their own connection,
 * while the rest run on an open connection that the caller owns. The three GetID overloads match
 * differently: one uses a substring match and inserts a new row when nothing is found, one uses
 * LIKE with no wildcards and only reads, and one matches exactly on active rows and inserts only
 * when asked. Two Insert overloads read the new ID back with SELECT @@Identity on the same
 * connection, straight after the INSERT.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBPCSPalletLocation
    {
        public DBPCSPalletLocation()
        {
        }
        /// <summary>
        /// Opens its own connection and returns all descriptions joined by CRLF in the order read.
        /// For example, rows "Bay 1" and "Bay 2" give "Bay 1\r\nBay 2", and an empty table gives
        /// the empty string.
        /// </summary>
        internal static string GetLocationList(string g_strPCSConnectionString)
        {
            string strSQL;
            DataSet ds;
            string strFunResult;
            strSQL = "SELECT fldPalletLocationID, fldPalletLocationDescription FROM PalletLocation";
            using (SqlConnection sqlConn = new SqlConnection(g_strPCSConnectionString))
            {
                sqlConn.Open();
                using (SqlCommand sqlCmd = new SqlCommand(strSQL, sqlConn))
                {
                    SqlDataAdapter da = new SqlDataAdapter(sqlCmd);
                    ds = new DataSet();
                    da.Fill(ds, "PalletLocation");
                }
                sqlConn.Close();
            }
            strFunResult = "";
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // The separator is only added once the result is non-empty, so empty descriptions
                // at the start produce no leading line breaks.
                if (string.IsNullOrEmpty(strFunResult))
                {
                    strFunResult = Conversions.ToString(Operators.ConcatenateObject("", dr["fldPalletLocationDescription"]));
                }
                else
                {
                    strFunResult = Conversions.ToString(Operators.ConcatenateObject(strFunResult + "\r\n", dr["fldPalletLocationDescription"]));
                }
            }
            return strFunResult;
        }


        /// <summary>
        /// Looks up one ID on an open connection, and a NULL description is skipped. If the ID is
        /// missing or its description is NULL, the result is the empty string.
        /// </summary>
        internal static string GetLocation(SqlConnection SqlConnection, long lngLocationID)
        {
            string strSQL;
            string funcResult = "";
            strSQL = "SELECT fldPalletLocationDescription FROM PalletLocation WHERE (fldPalletLocationID = @fldPalletLocationID)";
            using (SqlCommand sqlCmd = new SqlCommand(strSQL, SqlConnection))
            {
                sqlCmd.Parameters.AddWithValue("@fldPalletLocationID", lngLocationID);
                SqlDataReader sqlRead = sqlCmd.ExecuteReader();
                while (sqlRead.Read())
                {
                    if (sqlRead[0] != (object)System.DBNull.Value)
                    {
                        funcResult = Conversions.ToString(sqlRead[0]);
                    }
                }
                sqlRead.Close();
            }

            return funcResult;
        }
        /// <summary>
        /// Same lookup as GetLocation, but for the label column, on a connection that it opens from
        /// the given string and closes again itself.
        /// </summary>
        internal static string GetLabelName(string g_strPCSConnectionString, long lngLocationID)
        {
            string strSQL;
            string funcResult = "";
            strSQL = "SELECT fldPalletLocationLabel FROM PalletLocation WHERE (fldPalletLocationID = @fldPalletLocationID)";
            using (SqlConnection sqlConn = new SqlConnection(g_strPCSConnectionString))
            {
                sqlConn.Open();
                using (SqlCommand sqlCmd = new SqlCommand(strSQL, sqlConn))
                {
                    sqlCmd.Parameters.AddWithValue("@fldPalletLocationID", lngLocationID);
                    SqlDataReader sqlReader = sqlCmd.ExecuteReader();
                    while (sqlReader.Read())
                    {
                        if (sqlReader[0] != (object)System.DBNull.Value)
                        {
                            funcResult = Conversions.ToString(sqlReader[0]);
                        }
                    }
                    sqlReader.Close();

                }
                sqlConn.Close();
            }
            return funcResult;
        }

        /// <summary>
        /// Find-or-create by substring on an open connection. The trimmed description is wrapped in
        /// % wildcards, so " Bay 3 " searches for "%Bay 3%" and also matches "Bay 30"; the last
        /// matching row read wins. A two-argument call with a SqlConnection binds here rather than
        /// to the overload with the optional flag, because C# prefers the candidate that needs no
        /// default.
        /// </summary>
        internal static int GetID(SqlConnection sqlConn, string strDescription)
        {
            string strSQL;
            int funcResult = -1;
            strSQL = "SELECT fldPalletLocationID FROM PalletLocation WHERE (fldPalletLocationDescription LIKE @fldPalletLocationDescription)";
            using (SqlCommand sqlCmd = new SqlCommand(strSQL, sqlConn))
            {
                sqlCmd.Parameters.AddWithValue("@fldPalletLocationDescription", "%" + Strings.Trim(strDescription) + "%");
                SqlDataReader sqlRead = sqlCmd.ExecuteReader();
                while (sqlRead.Read())
                {
                    funcResult = Conversions.ToInteger(sqlRead[0]);
                }
                sqlRead.Close();
            }
            // When nothing matched, this inserts the trimmed description as active, with an
            // empty-string label rather than NULL, and returns the new identity. The checked cast
            // throws OverflowException if the identity exceeds the int range.
            if (funcResult == -1)
            {
                funcResult = checked((int)Insert(sqlConn, Strings.Trim(strDescription), true, ""));
            }

            return funcResult;
        }

        /// <summary>
        /// Opens its own connection and matches with LIKE on the trimmed description without adding
        /// wildcards. It therefore matches exactly, apart from any % or _ in the text. Returns -1
        /// when nothing matches and never inserts.
        /// </summary>
        internal static int GetID(string g_strPCSConnectionString, string strDescription)
        {
            string strSQL;
            int funcResult = -1;
            strSQL = "SELECT fldPalletLocationID FROM PalletLocation WHERE (fldPalletLocationDescription LIKE @fldPalletLocationDescription)";
            using (SqlConnection sqlConn = new SqlConnection(g_strPCSConnectionString))
            {
                SqlCommand sqlCmd = new SqlCommand(strSQL, sqlConn);
                sqlConn.Open();
                sqlCmd.Parameters.AddWithValue("@fldPalletLocationDescription", Strings.Trim(strDescription));
                using (SqlDataReader sqlRead = sqlCmd.ExecuteReader())
                {

                    while (sqlRead.Read())
                    {
                        funcResult = Conversions.ToInteger(sqlRead[0]);
                    }
                    sqlRead.Close();
                }
                sqlConn.Close();
            }
            return funcResult;
        }
        /// <summary>
        /// Matches the untrimmed description exactly, among active rows only, so an inactive row
        /// with the same description counts as no match. With blnForceInsert true and no match, a
        /// new active row is added and its ID returned; otherwise -1 comes back.
        /// </summary>
        internal static int GetID(SqlConnection scConnection, string strPalletLocation, bool blnForceInsert = false)
        {
            string strSQL;
            int funcResult = -1;
            strSQL = "SELECT fldPalletLocationID FROM PalletLocation WHERE (fldPalletLocationDescription = @fldPalletLocationDescription) AND fldPalletLocationActive=1";
            using (SqlCommand sqlCmd = new SqlCommand(strSQL, scConnection))
            {
                sqlCmd.Parameters.AddWithValue("@fldPalletLocationDescription", strPalletLocation);
                using (SqlDataReader sqlRead = sqlCmd.ExecuteReader())
                {
                    while (sqlRead.Read())
                    {
                        funcResult = Conversions.ToInteger(sqlRead[0]);
                    }
                    sqlRead.Close();
                }
                if (funcResult == -1 & blnForceInsert)
                {
                    // The insert runs only after the reader's using block has closed it. On a
                    // connection without multiple active result sets, a reader that was still open
                    // would make the INSERT fail.
                    funcResult = Insert(scConnection, strPalletLocation, true);
                }
            }
            return funcResult;
        }

        internal static int Insert(SqlConnection scConnection,
            string strPalletLocationDescription,
            bool blnPalletLocationActive
        )
        {
            int functInsert = -1;

            try
            {
                string strSQL = "INSERT INTO [PalletLocation] ([fldPalletLocationDescription], [fldPalletLocationActive]) VALUES (@fldPalletLocationDescription, @fldPalletLocationActive)";

                using (SqlCommand cmd = new SqlCommand(strSQL, scConnection))
                {
                    cmd.Parameters.Add("@fldPalletLocationDescription", SqlDbType.NVarChar).Value = strPalletLocationDescription;
                    cmd.Parameters.Add("@fldPalletLocationActive", SqlDbType.Bit).Value = blnPalletLocationActive;

                    cmd.ExecuteNonQuery();

                }

                // Runs on the same connection straight after the INSERT, because @@Identity is
                // tracked per connection.
                using (System.Data.SqlClient.SqlCommand cmdIdentity = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    functInsert = Conversions.ToInteger(cmdIdentity.ExecuteScalar());
                }

            }
            catch (Exception excep)
            {
                ProjectData.SetProjectError(excep);
                Exception excpt = excep;
                throw new ApplicationException("clsPCSPalletLocation.Insert: Error inserting record to table \"PalletLocation\": " + excpt.Message, excpt);
            }
            return functInsert;
        }
        /// <summary>
        /// Inserts a row with an ID the caller chooses by switching IDENTITY_INSERT on for the
        /// table, inserting, and switching it off in one batch. Only one table per session can have
        /// the setting on at a time. The int ID is sent as BigInt.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, int intPalletLocationID,
            string strPalletLocationDescription,
            bool blnPalletLocationActive
        )
        {

            try
            {
                string strSQL = "SET IDENTITY_INSERT [PalletLocation] ON;";
                strSQL += " INSERT INTO [PalletLocation] ([fldPalletLocationID], [fldPalletLocationDescription], [fldPalletLocationActive]) VALUES (@fldPalletLocationID, @fldPalletLocationDescription, @fldPalletLocationActive)";
                strSQL += " SET IDENTITY_INSERT [PalletLocation] OFF;";

                using (SqlCommand cmd = new SqlCommand(strSQL, scConnection))
                {
                    cmd.Parameters.Add("@fldPalletLocationID", SqlDbType.BigInt).Value = intPalletLocationID;
                    cmd.Parameters.Add("@fldPalletLocationDescription", SqlDbType.NVarChar).Value = strPalletLocationDescription;
                    cmd.Parameters.Add("@fldPalletLocationActive", SqlDbType.Bit).Value = blnPalletLocationActive;

                    cmd.ExecuteNonQuery();

                }

            }
            catch (Exception excep)
            {
                ProjectData.SetProjectError(excep);
                Exception excpt = excep;
                throw new ApplicationException("clsPCSPalletLocation.Insert: Error inserting record to table \"PalletLocation\": " + excpt.Message, excpt);
            }
        }
        /// <summary>
        /// Works like the insert above, but also stores a label, sending null as SQL NULL. Returns
        /// the new identity as a long.
        /// </summary>
        internal static long Insert(SqlConnection scConnection,
        string strfldPalletLocationDescription,
        bool blnfldPalletLocationActive,
        string strfldPalletLocationLabel
    )
        {
            long functInsert;
            try
            {


                string strSQL = "INSERT INTO [PalletLocation] ([fldPalletLocationDescription], [fldPalletLocationActive], [fldPalletLocationLabel]) VALUES (@fldPalletLocationDescription, @fldPalletLocationActive, @fldPalletLocationLabel)";

                using (SqlCommand cmd = new SqlCommand(strSQL, scConnection))
                {
                    cmd.CommandTimeout = 30;
                    cmd.Parameters.Add("@fldPalletLocationDescription", SqlDbType.NVarChar).Value = strfldPalletLocationDescription;
                    cmd.Parameters.Add("@fldPalletLocationActive", SqlDbType.Bit).Value = blnfldPalletLocationActive;
                    if (strfldPalletLocationLabel == null)
                    {
                        cmd.Parameters.Add("@fldPalletLocationLabel", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldPalletLocationLabel", SqlDbType.NVarChar).Value = strfldPalletLocationLabel;
                    }

                    cmd.ExecuteNonQuery();
                }

                using (System.Data.SqlClient.SqlCommand cmd = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    cmd.CommandTimeout = 30;
                    functInsert = Conversions.ToLong(cmd.ExecuteScalar());
                }


            }
            catch (System.Threading.ThreadAbortException exAbort)
            {
                ProjectData.SetProjectError(exAbort);
                throw;
            }
            catch (Exception excep)
            {
                ProjectData.SetProjectError(excep);
                Exception excpt = excep;
                throw new ApplicationException("clsPCSPalletLocation.Insert: Error inserting record to table \"PalletLocation\": " + excpt.Message, excpt);
            }
            return functInsert;
        }
        /// <summary>
        /// Loads the ID, description and active flag of every row into a standalone DataTable named
        /// "PalletLocation"; the label column is not read. Fill opens a closed connection and
        /// closes it again itself.
        /// </summary>
        internal static DataTable GetPalletLocationDataTable(SqlConnection scConnection)
        {

            DataTable dtPalletLocation;
            try
            {
                string strSQL = "SELECT [fldPalletLocationID], [fldPalletLocationDescription], [fldPalletLocationActive] FROM [PalletLocation]";

                using (SqlCommand cmd = new SqlCommand(strSQL, scConnection))
                {
                    cmd.CommandTimeout = 30;
                    using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                    {
                        dtPalletLocation = new DataTable("PalletLocation");
                        adapter.Fill(dtPalletLocation);

                    }
                }

            }
            catch (Exception excep)
            {
                ProjectData.SetProjectError(excep);
                Exception excpt = excep;
                throw new ApplicationException("clsPCSPalletLocation.GetPalletLocationDatatable: Error retrieving data from table \"PalletLocation\": " + excpt.Message, excpt);
            }
            return dtPalletLocation;
        }
    }
}
