using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload
{
	/// <summary>
	/// A row of the PCS [SalesShiftPayments] table: a shift's takings of one payment type, counted
	/// against what the till expected.
	/// </summary>
	public class DbPcsSaleShiftPayment
	{
		public const int SQLTIMEOUT = 30000;

		public long fldSalesShiftID { get; private set; }
		public long fldPaymentID { get; private set; }
		public decimal fldSalesShiftPaymentAmount { get; private set; }
		public decimal fldSalesShiftPaymentCollected { get; private set; }
		public decimal fldSalesShiftPaymentDiffrence { get; private set; }
		public bool? SalesShiftPaymentExported { get; set; }

		/// <summary>The payments of the given shifts that are not exported yet.</summary>
		public static async Task<List<DbPcsSaleShiftPayment>> LoadByShiftIDListUnexportedAsync(IEnumerable<long> shiftIds, SqlConnection conn, SqlTransaction trans = null)
		{
			List<DbPcsSaleShiftPayment> lstPayments = new List<DbPcsSaleShiftPayment>();
			foreach (long shiftId in shiftIds)
			{
				using (SqlCommand cmd = new SqlCommand("SELECT [fldSalesShiftID], [fldPaymentID], [fldSalesShiftPaymentAmount], [fldSalesShiftPaymentCollected], [fldSalesShiftPaymentDiffrence], [SalesShiftPaymentExported] FROM [SalesShiftPayments] " +
					"WHERE [fldSalesShiftID] = @fldSalesShiftID AND ISNULL([SalesShiftPaymentExported], 0) = 0", conn, trans) { CommandTimeout = SQLTIMEOUT })
				{
					cmd.Parameters.Add("@fldSalesShiftID", SqlDbType.BigInt).Value = shiftId;
					using (SqlDataReader reader = await cmd.ExecuteReaderAsync())
					{
						while (await reader.ReadAsync())
						{
							lstPayments.Add(new DbPcsSaleShiftPayment
							{
								fldSalesShiftID = Convert.ToInt64(reader[0]),
								fldPaymentID = Convert.ToInt64(reader[1]),
								fldSalesShiftPaymentAmount = reader.IsDBNull(2) ? 0m : Convert.ToDecimal(reader[2]),
								fldSalesShiftPaymentCollected = reader.IsDBNull(3) ? 0m : Convert.ToDecimal(reader[3]),
								fldSalesShiftPaymentDiffrence = reader.IsDBNull(4) ? 0m : Convert.ToDecimal(reader[4]),
								SalesShiftPaymentExported = reader.IsDBNull(5) ? default(bool?) : (bool)reader[5]
							});
						}
					}
				}
			}
			return lstPayments;
		}

		/// <summary>Writes each payment's upload outcome back.</summary>
		public static async Task SaveAsync(List<DbPcsSaleShiftPayment> lstPayments, SqlConnection conn, SqlTransaction trans = null)
		{
			foreach (DbPcsSaleShiftPayment payment in lstPayments)
			{
				using (SqlCommand cmd = new SqlCommand("UPDATE [SalesShiftPayments] SET [SalesShiftPaymentExported] = @Exported WHERE [fldSalesShiftID] = @fldSalesShiftID AND [fldPaymentID] = @fldPaymentID", conn, trans) { CommandTimeout = SQLTIMEOUT })
				{
					cmd.Parameters.Add("@Exported", SqlDbType.Bit).Value = (object)payment.SalesShiftPaymentExported ?? DBNull.Value;
					cmd.Parameters.Add("@fldSalesShiftID", SqlDbType.BigInt).Value = payment.fldSalesShiftID;
					cmd.Parameters.Add("@fldPaymentID", SqlDbType.BigInt).Value = payment.fldPaymentID;
					await cmd.ExecuteNonQueryAsync();
				}
			}
		}
	}
}
