using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport {
    /// <summary>
    /// A row of the PCS [Sales] table: the columns the exports read, and the ones they write back
    /// (fldSaleExported, ExternalSaleID, LastExportError).
    /// </summary>
    public class DbPcsSale {
        public const int SQLTIMEOUT = 30000;

        private const string SELECT_FIELDS = "[fldSaleID], [fldCustomerID], [fldDiscountTypeID], [fldSaleComputerName], [fldSaleDateTime], [fldSaleExported], [ExternalSaleID], [fldSalesShiftID], [LastExportError]";

        public long fldSaleID { get; private set; }

        public long fldCustomerID { get; private set; }

        public long? fldDiscountTypeID { get; private set; }

        public string fldSaleComputerName { get; private set; }

        public DateTime fldSaleDateTime { get; private set; }

        public bool? fldSaleExported { get; set; }

        public string ExternalSaleID { get; set; }

        public long? fldSalesShiftID { get; private set; }

        public string LastExportError { get; set; }

        protected DbPcsSale(SqlDataReader drReader)
        {
            this.fldSaleID = Conversions.ToLong(drReader[0]);
            this.fldCustomerID = Conversions.ToLong(drReader[1]);
            this.fldDiscountTypeID = drReader.IsDBNull(2) ? default(long?) : Conversions.ToLong(drReader[2]);
            this.fldSaleComputerName = Conversions.ToString(drReader.IsDBNull(3) ? null : drReader[3]);
            this.fldSaleDateTime = Conversions.ToDate(drReader[4]);
            this.fldSaleExported = drReader.IsDBNull(5) ? default(bool?) : Conversions.ToBoolean(drReader[5]);
            this.ExternalSaleID = Conversions.ToString(drReader.IsDBNull(6) ? null : drReader[6]);
            this.fldSalesShiftID = drReader.IsDBNull(7) ? default(long?) : Conversions.ToLong(drReader[7]);
            this.LastExportError = Conversions.ToString(drReader.IsDBNull(8) ? null : drReader[8]);
        }

        /// <summary>
        /// Completed sales whose exported flag equals blnExported, from dtmStart (inclusive) to
        /// dtmEnd (exclusive); a null bound leaves that side open.
        /// </summary>
        public static Task<List<DbPcsSale>> LoadAllByDateExportedCompleteAsync(DateTime? dtmStart, DateTime? dtmEnd, bool blnExported, SqlConnection scConnection, SqlTransaction stTransaction = null)
            => LoadAllParamsAsync(dtmStart, dtmEnd, blnExported, true, scConnection, stTransaction);

        /// <summary>
        /// The sales from startDate (inclusive) to endDate (exclusive), exported or not, complete or
        /// not; a null argument leaves that condition out.
        /// </summary>
        public static async Task<List<DbPcsSale>> LoadAllParamsAsync(DateTime? startDate, DateTime? endDate, bool? exported, bool? complete, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DateTime? dtmStart = startDate, dtmEnd = endDate;
            List<string> lstWhere = new List<string>();
            List<SqlParameter> lstParams = new List<SqlParameter>();
            if (complete.HasValue)
            {
                lstWhere.Add("ISNULL([fldSaleComplete], 0) = @fldSaleComplete");
                lstParams.Add(new SqlParameter("@fldSaleComplete", SqlDbType.Bit) { Value = complete.Value });
            }
            if (exported.HasValue)
            {
                lstWhere.Add("ISNULL([fldSaleExported], 0) = @fldSaleExported");
                lstParams.Add(new SqlParameter("@fldSaleExported", SqlDbType.Bit) { Value = exported.Value });
            }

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

            string strQuery = "SELECT " + SELECT_FIELDS + "\r\nFROM [Sales]\r\n" + (lstWhere.Count > 0 ? "WHERE (" + string.Join(")\r\nAND (", lstWhere) + ")\r\n" : "") + "ORDER BY [fldSaleID]";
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
            using (SqlCommand scCommand = new SqlCommand("UPDATE [Sales] SET [fldSaleExported] = @fldSaleExported, [ExternalSaleID] = @ExternalSaleID, [LastExportError] = @LastExportError WHERE [fldSaleID] = @fldSaleID", scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT })
            {
                scCommand.Parameters.Add(new SqlParameter("@fldSaleExported", SqlDbType.Bit) { Value = (object)this.fldSaleExported ?? DBNull.Value });
                scCommand.Parameters.Add(new SqlParameter("@LastExportError", SqlDbType.NVarChar) { Value = (object)this.LastExportError ?? DBNull.Value });
                scCommand.Parameters.Add(new SqlParameter("@ExternalSaleID", SqlDbType.VarChar) { Value = (object)this.ExternalSaleID ?? DBNull.Value });
                scCommand.Parameters.Add(new SqlParameter("@fldSaleID", SqlDbType.BigInt) { Value = this.fldSaleID });
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        public static async Task SaveAsync(List<DbPcsSale> lstSales, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            foreach (DbPcsSale sSale in lstSales)
                await sSale.SaveAsync(scConnection, stTransaction);
        }
    }
}
