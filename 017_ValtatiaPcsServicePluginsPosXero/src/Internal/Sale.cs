/*
 * Builds a Sale from its database record by wrapping each product row in a SaleLine and each
 * payment transaction in a SalePayment. It resolves the sale's discount type and each payment's
 * type from the lookups passed in. The constructor is private, so Load is the only way to create a
 * Sale, and lines and payments keep the order of the input sequences.
 */
using System.Collections.Generic;
using System.Linq;
using Valtatia.PcsServicePlugins.PosExoSaleExport;
using DbPcsSaleProduct = Valtatia.PcsServicePlugins.PosExoSaleExport.DbPcsSalesProduct;
using DbPcsPosPaymentTransaction = Valtatia.PcsServicePlugins.PosExoSaleExport.DbPcsPosPaymentsTransaction;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal
{
	internal class Sale
	{
		public long SaleID { get; }
		public List<SaleLine> Lines { get; } = new List<SaleLine>();
		public List<SalePayment> Payments { get; } = new List<SalePayment>();

		public DbPcsSale SaleRecord { get; }
		public DbPcsDiscountType DiscountTypeRecord { get; }

		private Sale(DbPcsSale sale, DbPcsDiscountType discountType)
		{
			SaleID = sale.fldSaleID;
			SaleRecord = sale;
			DiscountTypeRecord = discountType;
		}

		public override string ToString() =>
			$"{SaleID} ({Lines.Count} lines(s), {Payments.Count} payment(s))";

		public static Sale Load(
			DbPcsSale sale,
			IEnumerable<DbPcsSaleProduct> lines,
			IEnumerable<DbPcsPosPaymentTransaction> payments,
			ILookup<long, DbPcsDiscountType> discountTypeLookup,
			ILookup<long, DbPcsPayment> paymentTypeLookup,
			SaleConfig config)
		{
			// A missing discount type ID and an ID absent from the lookup both give null, and with
			// null every line is priced undiscounted.
			DbPcsDiscountType discountType = sale.fldDiscountTypeID.HasValue ? (discountTypeLookup[sale.fldDiscountTypeID.Value].FirstOrDefault()) : null;

			Sale extSale = new Sale(sale, discountType);

			foreach (DbPcsSaleProduct line in lines)
			{
				// Every row's price per unit must have a value, because .Value throws
				// InvalidOperationException otherwise.
				extSale.Lines.Add(new SaleLine(line, discountType, line.fldSaleProductPricePerUnit.Value, config));
			}

			foreach (DbPcsPosPaymentTransaction payment in payments)
			{
				// First throws InvalidOperationException if a transaction's payment ID has no
				// entry in the lookup.
				extSale.Payments.Add(new SalePayment(
					paymentTypeLookup[payment.TransactionPaymentID].First(), // relies on all having a paymentType
					payment
				));
			}

			return extSale;
		}
	}
}
