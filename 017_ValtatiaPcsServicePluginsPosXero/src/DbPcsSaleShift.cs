using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload
{
	/// <summary>
	/// A row of the PCS [SalesShift] table: a till's shift, with its upload outcome.
	/// </summary>
	public class DbPcsSaleShift
	{
		public const int SQLTIMEOUT = 30000;

		public long fldSalesShiftID { get; private set; }
		public string fldSalesShiftComputerName { get; private set; }
		public DateTime fldSalesShiftOpenDate { get; private set; }
		public DateTime? fldSalesShiftCloseDate { get; private set; }
		public bool? fldSalesShiftExported { get; set; }
		public string LastExportError { get; set; }

		/// <summary>
		/// The closed shifts not yet exported that were open at some time from startDate (inclusive)
		/// to endDate (exclusive).
		/// </summary>
		public static async Task<List<DbPcsSaleShift>> LoadAllClosedOverlappingUnexportedAsync(DateTime startDate, DateTime endDate, SqlConnection conn, SqlTransaction trans = null)
		{
			List<DbPcsSaleShift> lstShifts = new List<DbPcsSaleShift>();
			using (SqlCommand cmd = new SqlCommand("SELECT [fldSalesShiftID], [fldSalesShiftComputerName], [fldSalesShiftOpenDate], [fldSalesShiftCloseDate], [fldSalesShiftExported], [LastExportError] FROM [SalesShift] " +
				"WHERE [fldSalesShiftClosed] = 1 AND ISNULL([fldSalesShiftExported], 0) = 0 AND [fldSalesShiftOpenDate] < @EndDate AND ISNULL([fldSalesShiftCloseDate], [fldSalesShiftOpenDate]) >= @StartDate ORDER BY [fldSalesShiftID]", conn, trans) { CommandTimeout = SQLTIMEOUT })
			{
				cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = startDate;
				cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = endDate;
				using (SqlDataReader reader = await cmd.ExecuteReaderAsync())
				{
					while (await reader.ReadAsync())
					{
						lstShifts.Add(new DbPcsSaleShift
						{
							fldSalesShiftID = Convert.ToInt64(reader[0]),
							fldSalesShiftComputerName = reader[1] as string,
							fldSalesShiftOpenDate = (DateTime)reader[2],
							fldSalesShiftCloseDate = reader.IsDBNull(3) ? default(DateTime?) : (DateTime)reader[3],
							fldSalesShiftExported = reader.IsDBNull(4) ? default(bool?) : (bool)reader[4],
							LastExportError = reader[5] as string
						});
					}
				}
			}
			return lstShifts;
		}

		/// <summary>Writes each shift's upload outcome back.</summary>
		public static async Task SaveAsync(List<DbPcsSaleShift> lstShifts, SqlConnection conn, SqlTransaction trans = null)
		{
			foreach (DbPcsSaleShift shift in lstShifts)
			{
				using (SqlCommand cmd = new SqlCommand("UPDATE [SalesShift] SET [fldSalesShiftExported] = @Exported, [LastExportError] = @LastExportError WHERE [fldSalesShiftID] = @fldSalesShiftID", conn, trans) { CommandTimeout = SQLTIMEOUT })
				{
					cmd.Parameters.Add("@Exported", SqlDbType.Bit).Value = (object)shift.fldSalesShiftExported ?? DBNull.Value;
					cmd.Parameters.Add("@LastExportError", SqlDbType.NVarChar).Value = (object)shift.LastExportError ?? DBNull.Value;
					cmd.Parameters.Add("@fldSalesShiftID", SqlDbType.BigInt).Value = shift.fldSalesShiftID;
					await cmd.ExecuteNonQueryAsync();
				}
			}
		}
	}
}
