using System;
using System.Data.SqlClient;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// A row of the SMS Employee table; only the key is read.
    /// </summary>
    public class DbSmsEmployee
    {
        public int EmployeeID { get; private set; }

        /// <summary>
        /// The employee with the lowest ID, or null when the table is empty.
        /// </summary>
        public static DbSmsEmployee LoadFirst(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = new SqlCommand("SELECT TOP 1 [EmployeeID] FROM [Employee] ORDER BY [EmployeeID]", scConnection, stTransaction))
            {
                object objID = scCommand.ExecuteScalar();
                return objID == null || objID == DBNull.Value ? null : new DbSmsEmployee { EmployeeID = Convert.ToInt32(objID) };
            }
        }

        /// <summary>
        /// The employee with the operator code, or null.
        /// </summary>
        public static async System.Threading.Tasks.Task<DbSmsEmployee> LoadByCodeAsync(int intEmployeeCode, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = new SqlCommand("SELECT TOP 1 [EmployeeID] FROM [Employee] WHERE [EmployeeCode] = @EmployeeCode", scConnection, stTransaction))
            {
                scCommand.Parameters.Add("@EmployeeCode", System.Data.SqlDbType.Int).Value = intEmployeeCode;
                object objID = await scCommand.ExecuteScalarAsync();
                return objID == null || objID == DBNull.Value ? null : new DbSmsEmployee { EmployeeID = Convert.ToInt32(objID) };
            }
        }
    }
}
