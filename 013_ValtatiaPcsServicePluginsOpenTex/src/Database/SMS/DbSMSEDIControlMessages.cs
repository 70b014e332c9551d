using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.OpenText.Dto;

namespace Valtatia.PcsServicePlugins.OpenText.Database.SMS
{
    /// <summary>
    /// One row of the SMS [SMSEDIControlMessages] table: an EDI message received or sent, with the
    /// interchange control numbers that tie a response to what it answers.
    /// </summary>
    public class DbSMSEDIControlMessages
    {
        private const string SelectFields = "[ID], [InterchangeControlNoFrom], [InterchangeControlNoTo], [EDIAddressSender], [EDIAddressReceiver], [MessageType], [MessageNo], [MessageStatus], [MessageFileName], [Sent], [CreatedDate]";

        public long ID { get; private set; }
        public string InterchangeControlNoFrom { get; set; }
        public string InterchangeControlNoTo { get; set; }
        public string EDIAddressSender { get; set; }
        public string EDIAddressReceiver { get; set; }
        public string MessageType { get; set; }
        public string MessageNo { get; set; }
        public string MessageStatus { get; set; }
        public string MessageFileName { get; set; }
        public bool Sent { get; set; }
        public DateTime CreatedDate { get; private set; }

        public static async Task InsertEdiControlMessage(EdiControlMessage message, SqlConnection sqlConnection, SqlTransaction transaction = null)
        {
            using var cmd = new SqlCommand("INSERT INTO [SMSEDIControlMessages] ([InterchangeControlNoFrom], [InterchangeControlNoTo], [EDIAddressSender], [EDIAddressReceiver], [MessageType], [MessageNo], [MessageStatus], [MessageFileName], [Sent], [CreatedDate]) " +
                                           "VALUES (@InterchangeControlNoFrom, @InterchangeControlNoTo, @EDIAddressSender, @EDIAddressReceiver, @MessageType, @MessageNo, @MessageStatus, @MessageFileName, 0, GETDATE())", sqlConnection, transaction) { CommandTimeout = DbSmsOrders.SQLTIMEOUT };
            AddText(cmd, "@InterchangeControlNoFrom", message.InterchangeControlNoFrom);
            AddText(cmd, "@InterchangeControlNoTo", message.InterchangeControlNoTo);
            AddText(cmd, "@EDIAddressSender", message.EdiAddressSender);
            AddText(cmd, "@EDIAddressReceiver", message.EdiAddressReceiver);
            AddText(cmd, "@MessageType", message.MessageType);
            AddText(cmd, "@MessageNo", message.MessageNo);
            AddText(cmd, "@MessageStatus", message.MessageStatus);
            AddText(cmd, "@MessageFileName", message.MessageFileName);
            await cmd.ExecuteNonQueryAsync();
        }

        /// <summary>
        /// The highest numeric interchange control number sent from the EDI address in the date
        /// window; 0 when there is none.
        /// </summary>
        public static async Task<long> GetNextHighestSequenceNumberFrom(string ediAddress, DateTime fromDate, DateTime toDate, SqlConnection sqlConnection)
        {
            using var cmd = new SqlCommand("SELECT MAX(TRY_CAST([InterchangeControlNoFrom] AS BIGINT)) FROM [SMSEDIControlMessages] WHERE [EDIAddressSender] = @EDIAddress AND [CreatedDate] BETWEEN @FromDate AND @ToDate", sqlConnection) { CommandTimeout = DbSmsOrders.SQLTIMEOUT };
            AddText(cmd, "@EDIAddress", ediAddress);
            cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = fromDate;
            cmd.Parameters.Add("@ToDate", SqlDbType.DateTime).Value = toDate;
            var value = await cmd.ExecuteScalarAsync();
            return value == null || value is DBNull ? 0 : Convert.ToInt64(value);
        }

        /// <summary>
        /// The messages of one type, not yet sent, addressed to the EDI address and created in the
        /// date window.
        /// </summary>
        public static async Task<List<DbSMSEDIControlMessages>> LoadByMessageTypeAsync(string messageType, string ediAddressReceiver, DateTime fromDate, DateTime toDate, SqlConnection sqlConnection)
        {
            using var cmd = new SqlCommand($"SELECT {SelectFields} FROM [SMSEDIControlMessages] WHERE [MessageType] = @MessageType AND [EDIAddressReceiver] = @EDIAddressReceiver AND ISNULL([Sent], 0) = 0 AND [CreatedDate] BETWEEN @FromDate AND @ToDate ORDER BY [ID]", sqlConnection) { CommandTimeout = DbSmsOrders.SQLTIMEOUT };
            AddText(cmd, "@MessageType", messageType);
            AddText(cmd, "@EDIAddressReceiver", ediAddressReceiver);
            cmd.Parameters.Add("@FromDate", SqlDbType.DateTime).Value = fromDate;
            cmd.Parameters.Add("@ToDate", SqlDbType.DateTime).Value = toDate;
            var messages = new List<DbSMSEDIControlMessages>();
            using var reader = await cmd.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                messages.Add(new DbSMSEDIControlMessages
                {
                    ID = Convert.ToInt64(reader[0]),
                    InterchangeControlNoFrom = reader[1] as string,
                    InterchangeControlNoTo = reader[2] as string,
                    EDIAddressSender = reader[3] as string,
                    EDIAddressReceiver = reader[4] as string,
                    MessageType = reader[5] as string,
                    MessageNo = reader[6] as string,
                    MessageStatus = reader[7] as string,
                    MessageFileName = reader[8] as string,
                    Sent = !reader.IsDBNull(9) && (bool)reader[9],
                    CreatedDate = reader.IsDBNull(10) ? default : (DateTime)reader[10]
                });
            }
            return messages;
        }

        /// <summary>Writes this row's values back by its ID.</summary>
        public async Task SaveAsync(SqlConnection sqlConnection, SqlTransaction transaction = null)
        {
            using var cmd = new SqlCommand("UPDATE [SMSEDIControlMessages] SET [InterchangeControlNoFrom] = @InterchangeControlNoFrom, [InterchangeControlNoTo] = @InterchangeControlNoTo, [EDIAddressSender] = @EDIAddressSender, [EDIAddressReceiver] = @EDIAddressReceiver, " +
                                           "[MessageType] = @MessageType, [MessageNo] = @MessageNo, [MessageStatus] = @MessageStatus, [MessageFileName] = @MessageFileName, [Sent] = @Sent WHERE [ID] = @ID", sqlConnection, transaction) { CommandTimeout = DbSmsOrders.SQLTIMEOUT };
            AddText(cmd, "@InterchangeControlNoFrom", InterchangeControlNoFrom);
            AddText(cmd, "@InterchangeControlNoTo", InterchangeControlNoTo);
            AddText(cmd, "@EDIAddressSender", EDIAddressSender);
            AddText(cmd, "@EDIAddressReceiver", EDIAddressReceiver);
            AddText(cmd, "@MessageType", MessageType);
            AddText(cmd, "@MessageNo", MessageNo);
            AddText(cmd, "@MessageStatus", MessageStatus);
            AddText(cmd, "@MessageFileName", MessageFileName);
            cmd.Parameters.Add("@Sent", SqlDbType.Bit).Value = Sent;
            cmd.Parameters.Add("@ID", SqlDbType.BigInt).Value = ID;
            await cmd.ExecuteNonQueryAsync();
        }

        private static void AddText(SqlCommand cmd, string name, string value)
        {
            cmd.Parameters.Add(name, SqlDbType.NVarChar).Value = (object)value ?? DBNull.Value;
        }
    }
}
