/*
 * Reads, checks and inserts rows of the Grade table through a SqlConnection that the caller passes
 * in. The class holds no state. GetDataSet loads every column of every row into a DataSet table
 * named "Grade". Check and GetGradeCode look up one row, by code and by description. Insert adds
 * one row and sends each absent optional column as SQL NULL. GetDataSet and Insert wrap failures
 * in an ApplicationException that keeps the provider error as InnerException, while the two
 * lookups let provider exceptions through unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBPCSGrade
    {
        public DBPCSGrade()
        {
        }
        /// <summary>
        /// Returns a new DataSet whose single table "Grade" holds all rows; zero rows give an empty
        /// table, not null. SqlDataAdapter.Fill opens a closed connection and closes it again
        /// afterwards, so the connection may be passed in either state.
        /// </summary>
        internal static DataSet GetDataSet(SqlConnection scConnection)
        {
            DataSet dsDataSet;
            try
            {
                string strSQL = "SELECT [fldGradeCode], [fldGradeDescription], [fldGradeActive], [fldSexCode], [fldDentition], [fldMinWeight], [fldMaxWeight], [fldSpecieCode], [fldGradeTare] FROM [Grade]";

                using (SqlCommand cmd = new SqlCommand(strSQL, scConnection))
                {
                    // Caps the query at 30 seconds; a timeout is caught below and rethrown as an
                    // ApplicationException.
                    cmd.CommandTimeout = 30;
                    using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                    {
                        dsDataSet = new DataSet();
                        adapter.Fill(dsDataSet, "Grade");

                    }
                }

            }
            catch (Exception excep)
            {
                // Records the exception in the Visual Basic Err object before wrapping it; the
                // original stays reachable through InnerException.
                ProjectData.SetProjectError(excep);
                Exception excpt = excep;
                throw new ApplicationException("clsPCSGrade.GetDataSet: Error retrieving data from table \"Grade\": " + excpt.Message, excpt);
            }
            return dsDataSet;
        }

        /// <summary>
        /// Returns true when any row matches and false when none does. The connection must already
        /// be open, because ExecuteReader does not open it. The code goes to LIKE with no added
        /// wildcards, so it matches exactly, except that any % or _ inside it acts as a pattern;
        /// for example, "A%" matches every code starting with A.
        /// </summary>
        internal static bool Check(SqlConnection cnn, string strGradeCode)
        {
            string strSQL;
            bool funcResult = false;
            strSQL = "SELECT fldGradeCode FROM GRADE WHERE (fldGradeCode LIKE @fldGradeCode)";
            using (SqlCommand sqlCmd = new SqlCommand(strSQL, cnn))
            {
                sqlCmd.Parameters.AddWithValue("@fldGradeCode", strGradeCode);
                using (SqlDataReader sqlRead = sqlCmd.ExecuteReader())
                {
                    // Reads every row even though the first one settles the result, so one match
                    // and many matches both give true.
                    while (sqlRead.Read())
                    {
                        funcResult = true;
                    }
                    sqlRead.Close();
                }

            }

            return funcResult;
        }

        /// <summary>
        /// Adds one Grade row on a connection that is already open. Code, description and active
        /// flag are sent as given. Each nullable argument that is null is stored as SQL NULL, so
        /// callers pass null rather than zero for an unknown dentition, weight, species or tare.
        /// </summary>
        internal static void Insert(SqlConnection scConnection,

            string strfldGradeCode,
            string strfldGradeDescription,
            bool blnfldGradeActive,
            string strfldSexCode,
            short? shtfldDentition,
            decimal? decfldMinWeight,
            decimal? decfldMaxWeight,
            short? shtfldSpecieCode,
            decimal? decfldGradeTare
        )
        {

            try
            {
                string strSQL = "INSERT INTO [Grade] ([fldGradeCode], [fldGradeDescription], [fldGradeActive], [fldSexCode], [fldDentition], [fldMinWeight], [fldMaxWeight], [fldSpecieCode], [fldGradeTare]) VALUES (@fldGradeCode, @fldGradeDescription, @fldGradeActive, @fldSexCode, @fldDentition, @fldMinWeight, @fldMaxWeight, @fldSpecieCode, @fldGradeTare)";

                using (SqlCommand cmd = new SqlCommand(strSQL, scConnection))
                {
                    cmd.CommandTimeout = 30;
                    cmd.Parameters.Add("@fldGradeCode", SqlDbType.NVarChar).Value = strfldGradeCode;
                    cmd.Parameters.Add("@fldGradeDescription", SqlDbType.NVarChar).Value = strfldGradeDescription;
                    cmd.Parameters.Add("@fldGradeActive", SqlDbType.Bit).Value = blnfldGradeActive;
                    if (strfldSexCode == null)
                    {
                        cmd.Parameters.Add("@fldSexCode", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldSexCode", SqlDbType.NVarChar).Value = strfldSexCode;
                    }
                    if (shtfldDentition == null)
                    {
                        cmd.Parameters.Add("@fldDentition", SqlDbType.SmallInt).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldDentition", SqlDbType.SmallInt).Value = shtfldDentition;
                    }
                    if (decfldMinWeight == null)
                    {
                        // Weights and tare are sent as Money, a SQL type with four decimal places.
                        cmd.Parameters.Add("@fldMinWeight", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldMinWeight", SqlDbType.Money).Value = decfldMinWeight;
                    }
                    if (decfldMaxWeight == null)
                    {
                        cmd.Parameters.Add("@fldMaxWeight", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldMaxWeight", SqlDbType.Money).Value = decfldMaxWeight;
                    }
                    if (shtfldSpecieCode == null)
                    {
                        cmd.Parameters.Add("@fldSpecieCode", SqlDbType.SmallInt).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldSpecieCode", SqlDbType.SmallInt).Value = shtfldSpecieCode;
                    }
                    if (decfldGradeTare == null)
                    {
                        cmd.Parameters.Add("@fldGradeTare", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@fldGradeTare", SqlDbType.Money).Value = decfldGradeTare;
                    }

                    // Any failure here, such as a constraint violation, reaches the caller as an
                    // ApplicationException whose message names Insert and the Grade table.
                    cmd.ExecuteNonQuery();

                }

            }
            catch (Exception excep)
            {
                ProjectData.SetProjectError(excep);
                Exception excpt = excep;
                throw new ApplicationException("clsPCSGrade.Insert: Error inserting record to table \"Grade\": " + excpt.Message, excpt);
            }
        }

        /// <summary>
        /// Looks up a grade by exact description on an open connection. When several rows share the
        /// description, the loop keeps the last one read, and the query fixes no order. With no
        /// match, the result stays the empty string.
        /// </summary>
        internal static string GetGradeCode(SqlConnection sqlConn, string strGradeDescription)
        {
            string strSQL;
            string funcResult = "";
            strSQL = "SELECT fldGradeCode FROM GRADE WHERE (fldGradeDescription = @fldGradeDescription) ";
            using (SqlCommand sqlCmd = new SqlCommand(strSQL, sqlConn))
            {
                sqlCmd.Parameters.AddWithValue("@fldGradeDescription", strGradeDescription).Value = strGradeDescription;
                SqlDataReader sqlRead = sqlCmd.ExecuteReader();
                while (sqlRead.Read())
                {
                    funcResult = Conversions.ToString(sqlRead[0]);
                }
                sqlRead.Close();
            }
            return funcResult;
        }
    }
}
