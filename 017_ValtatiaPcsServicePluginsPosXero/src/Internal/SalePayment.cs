/*
 * Pairs a payment transaction with its payment type and the amount to credit. That amount is
 * either the transaction's rounded amount or a value passed in.
 */
using Valtatia.PcsServicePlugins.PosExoSaleExport;
using DbPcsPosPaymentTransaction = Valtatia.PcsServicePlugins.PosExoSaleExport.DbPcsPosPaymentsTransaction;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal
{
	internal class SalePayment
	{
		public long PaymentTypeID { get; }
		public DbPcsPayment PaymentType { get; }
		public DbPcsPosPaymentTransaction PaymentTransaction { get; }
		public decimal PaymentAmount { get; }

		public SalePayment(
			DbPcsPayment paymentTypeValue,
			DbPcsPosPaymentTransaction payment)
		{
			PaymentTypeID = paymentTypeValue.fldPaymentID;
			PaymentType = paymentTypeValue;
			PaymentTransaction = payment;
			// A null rounded amount becomes 0.
			PaymentAmount = payment.TransactionAmountRounded.GetValueOrDefault();
		}

		public SalePayment(
			DbPcsPayment paymentTypeValue,
			DbPcsPosPaymentTransaction payment,
			decimal amount)
		{
			PaymentTypeID = paymentTypeValue.fldPaymentID;
			PaymentType = paymentTypeValue;
			PaymentTransaction = payment;
			// Allows an amount different from the transaction's rounded amount while keeping the
			// link to the transaction.
			PaymentAmount = amount;
		}

		/// <summary>
		/// Shows the transaction's rounded amount rather than PaymentAmount, and throws if that
		/// amount is null.
		/// </summary>
		public override string ToString() =>
			$"{PaymentTransaction.TransactionAmountRounded.Value:C2} as {PaymentType.fldPaymentDescription}";
	}
}
