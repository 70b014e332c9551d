/*
 * Reads and inserts rows of the Package table through a SqlConnection that the caller passes in,
 * and holds no state of its own. GetDataSet loads all rows into a DataSet table named "Package",
 * and GetPackageCode maps a description to its code. Insert adds one row and stores the button set
 * and the tare as NULL when they are absent. GetDataSet and Insert wrap failures in an
 * ApplicationException that keeps the original as InnerException, while GetPackageCode lets
 * provider exceptions through.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBPCSPackage
    {
        public DBPCSPackage()
        {
        }
        /// <summary>
        /// Fill opens a closed connection and closes it again itself, so the connection may be
        /// passed in either state. Zero rows give an empty "Package" table rather than null.
        /// </summary>
        internal static DataSet GetDataSet(SqlConnection scConnection)
        {
            DataSet dsDataSet;
            try
            {
                string strSQL = "SELECT [fldPackageCode], [fldPackageDescription], [fldPackageButtonSet], [fldPackageActive], [fldPackageTare] FROM [Package]";

                using (SqlCommand cmd = new SqlCommand(strSQL, scConnection))
                {
                    cmd.CommandTimeout = 30;
                    using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                    {
                        dsDataSet = new DataSet();
                        adapter.Fill(dsDataSet, "Package");

                    }
                }

            }
            catch (Exception excep)
            {
                ProjectData.SetProjectError(excep);
                Exception excpt = excep;
                throw new ApplicationException("clsPCSPackage.GetDataSet: Error retrieving data from table \"Package\": " + excpt.Message, excpt);
            }
            return dsDataSet;
        }


        /// <summary>
        /// Needs an open connection, because ExecuteReader does not open one. Matches the
        /// description exactly. When several rows share it, the last row read wins; with no match,
        /// the empty string is returned.
        /// </summary>
        internal static string GetPackageCode(SqlConnection sqlConn, string strPackageDescription)
        {
            string strSQL;
            string funcResult = "";

            strSQL = "SELECT fldPackageCode FROM [Package] WHERE (fldPackageDescription = @fldPackageDescription) ";

            using (SqlCommand sqlCmd = new SqlCommand(strSQL, sqlConn))
            {
                sqlCmd.Parameters.AddWithValue("@fldPackageDescription", strPackageDescription).Value = strPackageDescription;
                SqlDataReader sqlRead = sqlCmd.ExecuteReader();
                while (sqlRead.Read())
                {
                    funcResult = Conversions.ToString(sqlRead[0]);
                }
                sqlRead.Close();

            }

            return funcResult;
        }

        /// <summary>
        /// Adds one Package row on an open connection. Code, description and active flag are sent
        /// as given, while a null button set or tare is stored as SQL NULL.
        /// </summary>
        internal static void Insert(SqlConnection scConnection,
            string strfldPackageCode,
            string strfldPackageDescription,
            bool blnfldPackageActive,
            short? shtfldPackageButtonSet,
            decimal? decfldPackageTare
        )
        {

            try
            {
                string strSQL = "INSERT INTO [Package] ([fldPackageCode], [fldPackageDescription], [fldPackageActive], [fldPackageButtonSet], [fldPackageTare]) VALUES (@fldPackageCode, @fldPackageDescription, @fldPackageActive, @fldPackageButtonSet, @fldPackageTare)";

                using (SqlCommand cmd = new SqlCommand(strSQL, scConnection))
                {
                    // Caps the insert at 30 seconds; a timeout, like any other error, is rethrown
                    // below as an ApplicationException.
                    cmd.CommandTimeout = 30;
                    cmd.Parameters.Add("@fldPackageCode", SqlDbType.NVarChar).Value = strfldPackageCode;
                    cmd.Parameters.Add("@fldPackageDescription", SqlDbType.NVarChar).Value = strfldPackageDescription;
                    cmd.Parameters.Add("@fldPackageActive", SqlDbType.Bit).Value = blnfldPackageActive;
                    if (shtfldPackageButtonSet == null)
                    {
                        cmd.Parameters.Add("@fldPackageButtonSet", SqlDbType.SmallInt).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldPackageButtonSet", SqlDbType.SmallInt).Value = shtfldPackageButtonSet;
                    }
                    if (decfldPackageTare == null)
                    {
                        cmd.Parameters.Add("@fldPackageTare", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldPackageTare", SqlDbType.Money).Value = decfldPackageTare;
                    }

                    // The row is written only here, after all five parameters are bound; the
                    // column list and the parameter names must stay in step with the SQL text
                    // above.
                    cmd.ExecuteNonQuery();

                }

            }
            catch (Exception excep)
            {
                ProjectData.SetProjectError(excep);
                Exception excpt = excep;
                throw new ApplicationException("clsPCSPackage.Insert: Error inserting record to table \"Package\": " + excpt.Message, excpt);
            }
        }
    }
}
