/*
 * Loads every database record the upload needs: sales in a date range with their lines and
 * payments, closed unexported shifts overlapping the range with their payments, and the full
 * customer, discount type and payment type tables. The queries run one after another on the single
 * connection. Lines, payments and shift payments are fetched only for the sales and shifts that
 * survive the export-error filter.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.PosExoSaleExport;
using DbPcsSaleProduct = Valtatia.PcsServicePlugins.PosExoSaleExport.DbPcsSalesProduct;
using DbPcsPosPaymentTransaction = Valtatia.PcsServicePlugins.PosExoSaleExport.DbPcsPosPaymentsTransaction;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload
{
	/// <summary>
	/// External data linked to Excess and required to build our Xero export
	/// </summary>
	internal class UploadData
	{
		public List<DbPcsSale> Sales { get; }
		public List<DbPcsSaleProduct> SaleLines { get; }
		public List<DbPcsPosPaymentTransaction> SalePayments { get; }
		public List<DbPcsSaleShift> SaleShifts { get; }
		public List<DbPcsSaleShiftPayment> SaleShiftPayments { get; }
		public List<DbPcsCustomer> Customers { get; }
		public List<DbPcsDiscountType> DiscountTypes { get; }
		public List<DbPcsPayment> PaymentTypes { get; }

		private UploadData(
			List<DbPcsSale> sales,
			List<DbPcsSaleProduct> saleLines,
			List<DbPcsPosPaymentTransaction> salePayments,
			List<DbPcsSaleShift> saleShifts,
			List<DbPcsSaleShiftPayment> saleShiftPayments,
			List<DbPcsCustomer> customers,
			List<DbPcsDiscountType> discountTypes,
			List<DbPcsPayment> payments)
		{
			Sales = sales;
			SaleLines = saleLines;
			SalePayments = salePayments;
			SaleShifts = saleShifts;
			SaleShiftPayments = saleShiftPayments;
			Customers = customers;
			DiscountTypes = discountTypes;
			PaymentTypes = payments;
		}

		/// <summary>
		/// Both dates are truncated to midnight and the end is moved on one day, so the exclusive
		/// upper bound covers the whole end day. For example, start and end on the same day at
		/// 10:00 span that day's midnight to the next midnight.
		/// </summary>
		public static async Task<UploadData> LoadAsync(DateTime startDate, DateTime endDate, bool enableRetry, SqlConnection conn)
		{
			// Get sales in period
			List<DbPcsSale> sales = await DbPcsSale.LoadAllParamsAsync(startDate: startDate.Date, endDate: endDate.Date.AddDays(1)/* exclusive */, false, true, conn, null);

			// Remove records that failed to export
			if (!enableRetry)
			{
				// Unless retry is enabled, drops sales that carry a recorded export error. This
				// runs before the line and payment queries, so dropped sales bring no child rows.
				sales.RemoveAll(x => !string.IsNullOrEmpty(x.LastExportError));
			}

			// Get sales lines and payments
			List<DbPcsSaleProduct> saleLines = await DbPcsSaleProduct.LoadAllBySaleIDListAsync(sales.Select(s => s.fldSaleID), conn, null);
			// Lines and payments are both keyed on the filtered sale IDs.
			List<DbPcsPosPaymentTransaction> salePayments = await DbPcsPosPaymentTransaction.LoadAllBySaleIDListAsync(sales.Select(s => s.fldSaleID), conn, null);

			// Get cash-out items
			List<DbPcsSaleShift> salesShifts = await DbPcsSaleShift.LoadAllClosedOverlappingUnexportedAsync(startDate.Date, endDate.Date.AddDays(1)/* exclusive */, conn, null);

			// Remove records that failed to export
			if (!enableRetry)
			{
				// Same export-error filter for shifts, again applied before their payments are
				// loaded.
				salesShifts.RemoveAll(x => !string.IsNullOrEmpty(x.LastExportError));
			}

			List<DbPcsSaleShiftPayment> saleShiftPayments = await DbPcsSaleShiftPayment.LoadByShiftIDListUnexportedAsync(salesShifts.Select(x => x.fldSalesShiftID), conn, null);

			// Get customers
			List<DbPcsCustomer> customers = await DbPcsCustomer.LoadAllAsync(conn, null);

			// Get discounts
			List<DbPcsDiscountType> discountTypes = await DbPcsDiscountType.LoadAllAsync(conn, null);

			// Get payment types
			List<DbPcsPayment> payments = await DbPcsPayment.LoadAllAsync(conn, null);

			return new UploadData(
				sales,
				saleLines,
				salePayments,
				salesShifts,
				saleShiftPayments,
				customers,
				discountTypes,
				payments);
		}
	}
}
