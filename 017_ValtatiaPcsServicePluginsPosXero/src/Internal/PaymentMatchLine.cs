/*
 * Records one slice of a sale line settled by one payment, with undiscounted and discounted totals
 * that can be corrected later through ApplyAdjustment.
 */
namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal
{
	internal class PaymentMatchLine
	{
		public int LineNum { get; }
		public long PaymentTypeID { get; }
		public Money UndiscountedTotal { get; private set; }
		public Money DiscountedTotal { get; private set; }
		public SaleLine SaleLine { get; }
		public SalePayment SalePayment { get; }

		public PaymentMatchLine(
			Money undiscountedTotalValue,
			Money discountedTotalValue,
			SaleLine saleLineValue,
			SalePayment salePaymentValue)
		{
			// saleLineValue must be non-null, because its LineNum is read before anything else.
			LineNum = saleLineValue.LineNum;
			// A null payment leaves PaymentTypeID at 0 instead of throwing.
			PaymentTypeID = salePaymentValue?.PaymentTypeID ?? 0L;
			UndiscountedTotal = undiscountedTotalValue;
			DiscountedTotal = discountedTotalValue;
			SaleLine = saleLineValue;
			SalePayment = salePaymentValue;
		}

		public override string ToString() =>
			$"{DiscountedTotal.IncTax:C2} as {SalePayment?.PaymentType?.fldPaymentDescription} for {{{SaleLine}}}";

		/// <summary>
		/// Adds both deltas onto the stored totals; pass negative Money to reduce them.
		/// </summary>
		public void ApplyAdjustment(Money undiscountedAdjustment, Money discountedAdjustment)
		{
			UndiscountedTotal += undiscountedAdjustment;
			DiscountedTotal += discountedAdjustment;
		}
	}
}
