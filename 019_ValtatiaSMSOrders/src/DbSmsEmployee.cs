using System;
using System.Data.SqlClient;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// A row of the SMS Employee table; only the key is read.
    /// </summary>
    internal class DbSmsEmployee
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
    }
}
