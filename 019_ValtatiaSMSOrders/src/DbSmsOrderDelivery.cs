using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.SMSOrders.Data;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// A row of the SMS OrdersDelivery table: the delivery and payment details of one order, keyed
    /// by OrderID.
    /// </summary>
    internal class DbSmsOrderDelivery
    {
        private static readonly string[] Columns = { "OrderID", "OnlineOrderID", "Email", "CompanyName", "FirstName", "LastName", "Address1", "Address2", "City", "State", "Country", "Postcode", "Phone", "AllowMarketing", "Completed", "Paid", "PaymentReference", "PaymentAmount", "ExternalIdentifier" };

        public int OrderID { get; set; }
        public long? OnlineOrderID { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Postcode { get; set; }
        public string Phone { get; set; }
        public bool AllowMarketing { get; set; }
        public bool Completed { get; set; }
        public bool Paid { get; set; }
        public string PaymentReference { get; set; }
        public decimal? PaymentAmount { get; set; }
        public string ExternalIdentifier { get; set; }

        /// <summary>
        /// Copies the delivery fields from an incoming order.
        /// </summary>
        public void SetFrom(SMSOrderDelivery sodDelivery)
        {
            foreach (string strColumn in Columns.Skip(1))
                GetType().GetProperty(strColumn).SetValue(this, typeof(SMSOrderDelivery).GetProperty(strColumn).GetValue(sodDelivery));
        }

        public SMSOrderDelivery ToSmsOrderDelivery()
        {
            var sodDelivery = new SMSOrderDelivery();
            foreach (string strColumn in Columns.Skip(1))
                typeof(SMSOrderDelivery).GetProperty(strColumn).SetValue(sodDelivery, GetType().GetProperty(strColumn).GetValue(this));
            return sodDelivery;
        }

        public static DbSmsOrderDelivery LoadByOrderID(int intOrderID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(intOrderID, scConnection, stTransaction))
            using (SqlDataReader drReader = scCommand.ExecuteReader())
                return drReader.Read() ? FromReader(drReader) : null;
        }

        public static async Task<DbSmsOrderDelivery> LoadByOrderIDAsync(int intOrderID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(intOrderID, scConnection, stTransaction))
            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
                return await drReader.ReadAsync() ? FromReader(drReader) : null;
        }

        /// <summary>
        /// Updates the order's delivery row, or inserts it when the order has none yet.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSave(scConnection, stTransaction))
                scCommand.ExecuteNonQuery();
        }

        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSave(scConnection, stTransaction))
                await scCommand.ExecuteNonQueryAsync();
        }

        private static SqlCommand CreateSelect(int intOrderID, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var scCommand = new SqlCommand("SELECT " + string.Join(", ", Columns.Select(c => "[" + c + "]")) + " FROM [OrdersDelivery] WHERE [OrderID] = @OrderID", scConnection, stTransaction);
            scCommand.Parameters.Add("@OrderID", SqlDbType.Int).Value = intOrderID;
            return scCommand;
        }

        private static DbSmsOrderDelivery FromReader(SqlDataReader drReader)
        {
            var dodDelivery = new DbSmsOrderDelivery();
            foreach (string strColumn in Columns)
            {
                object objValue = drReader[strColumn];
                dodDelivery.GetType().GetProperty(strColumn).SetValue(dodDelivery, objValue == DBNull.Value ? null : objValue);
            }
            return dodDelivery;
        }

        private SqlCommand CreateSave(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string[] astrData = Columns.Skip(1).ToArray();
            var scCommand = new SqlCommand(
                "UPDATE [OrdersDelivery] SET " + string.Join(", ", astrData.Select(c => "[" + c + "] = @" + c)) + " WHERE [OrderID] = @OrderID;\r\n" +
                "IF @@ROWCOUNT = 0 INSERT INTO [OrdersDelivery] (" + string.Join(", ", Columns.Select(c => "[" + c + "]")) + ") VALUES (" + string.Join(", ", Columns.Select(c => "@" + c)) + ")",
                scConnection, stTransaction);
            foreach (string strColumn in Columns)
                scCommand.Parameters.AddWithValue("@" + strColumn, GetType().GetProperty(strColumn).GetValue(this) ?? DBNull.Value);
            return scCommand;
        }
    }
}
