using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport {
    /// <summary>
    /// A row of the PCS [Sales] table: the columns the export reads, and the two it writes back
    /// (fldSaleExported, ExternalSaleID).
    /// </summary>
    public class DbPcsSale {
        public const int SQLTIMEOUT = 30000;

        private const string SELECT_FIELDS = "[fldSaleID], [fldCustomerID], [fldDiscountTypeID], [fldSaleComputerName], [fldSaleDateTime], [fldSaleExported], [ExternalSaleID]";

        public long fldSaleID { get; private set; }

        public long fldCustomerID { get; private set; }

        public long? fldDiscountTypeID { get; private set; }

        public string fldSaleComputerName { get; private set; }

        public DateTime fldSaleDateTime { get; private set; }

        public bool fldSaleExported { get; set; }

        public string ExternalSaleID { get; set; }

        protected DbPcsSale(SqlDataReader drReader)
        {
            this.fldSaleID = Conversions.ToLong(drReader[0]);
            this.fldCustomerID = Conversions.ToLong(drReader[1]);
            this.fldDiscountTypeID = drReader.IsDBNull(2) ? default(long?) : Conversions.ToLong(drReader[2]);
            this.fldSaleComputerName = Conversions.ToString(drReader.IsDBNull(3) ? null : drReader[3]);
            this.fldSaleDateTime = Conversions.ToDate(drReader[4]);
            this.fldSaleExported = !drReader.IsDBNull(5) && Conversions.ToBoolean(drReader[5]);
            this.ExternalSaleID = Conversions.ToString(drReader.IsDBNull(6) ? null : drReader[6]);
        }

        /// <summary>
        /// Completed sales whose exported flag equals blnExported, from dtmStart (inclusive) to
        /// dtmEnd (exclusive); a null bound leaves that side open.
        /// </summary>
        public static async Task<List<DbPcsSale>> LoadAllByDateExportedCompleteAsync(DateTime? dtmStart, DateTime? dtmEnd, bool blnExported, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            List<string> lstWhere = new List<string> { "[fldSaleComplete] = 1", "ISNULL([fldSaleExported], 0) = @fldSaleExported" };
            List<SqlParameter> lstParams = new List<SqlParameter> { new SqlParameter("@fldSaleExported", SqlDbType.Bit) { Value = blnExported } };

            if (dtmStart.HasValue)
            {
                lstWhere.Add("[fldSaleDateTime] >= @dtmStart");
                lstParams.Add(new SqlParameter("@dtmStart", SqlDbType.DateTime) { Value = dtmStart.Value });
            }

            if (dtmEnd.HasValue)
            {
                lstWhere.Add("[fldSaleDateTime] < @dtmEnd");
                lstParams.Add(new SqlParameter("@dtmEnd", SqlDbType.DateTime) { Value = dtmEnd.Value });
            }

            string strQuery = "SELECT " + SELECT_FIELDS + "\r\nFROM [Sales]\r\nWHERE (" + string.Join(")\r\nAND (", lstWhere) + ")\r\nORDER BY [fldSaleID]";
            List<DbPcsSale> objList = new List<DbPcsSale>();

            using (SqlCommand scCommand = new SqlCommand(strQuery, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT })
            {
                scCommand.Parameters.AddRange(lstParams.ToArray());

                using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
                {
                    while (await drReader.ReadAsync())
                    {
                        objList.Add(new DbPcsSale(drReader));
                    }
                }
            }

            return objList;
        }

        /// <summary>
        /// Writes the exported flag and the external sale ID back to the sale's row.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = new SqlCommand("UPDATE [Sales] SET [fldSaleExported] = @fldSaleExported, [ExternalSaleID] = @ExternalSaleID WHERE [fldSaleID] = @fldSaleID", scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT })
            {
                scCommand.Parameters.Add(new SqlParameter("@fldSaleExported", SqlDbType.Bit) { Value = this.fldSaleExported });
                scCommand.Parameters.Add(new SqlParameter("@ExternalSaleID", SqlDbType.VarChar) { Value = (object)this.ExternalSaleID ?? DBNull.Value });
                scCommand.Parameters.Add(new SqlParameter("@fldSaleID", SqlDbType.BigInt) { Value = this.fldSaleID });
                await scCommand.ExecuteNonQueryAsync();
            }
        }
    }
}
