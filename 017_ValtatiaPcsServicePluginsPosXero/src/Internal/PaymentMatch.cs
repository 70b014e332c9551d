/*
 * Bundles the result of matching one sale's payments to its lines. It holds the sale, its related
 * shift and shift payments, one PaymentMatchLine per allocation, the leftover rounding on lines
 * and payments, and the cash-out and rounding amounts. Properties are fixed by the constructor,
 * but the Results and ShiftPayments lists stay mutable.
 */
using System.Collections.Generic;
using System.Linq;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal
{
	internal class PaymentMatch
	{
		public DbPcsSaleShift Shift { get; }
		public List<DbPcsSaleShiftPayment> ShiftPayments { get; }
		public Sale Sale { get; }
		public List<PaymentMatchLine> Results { get; }
		public Money LinesRoundingError { get; }
		public decimal PaymentsRoundingError { get; }
		public decimal CashOut { get; }
		public decimal Rounding { get; }

		public PaymentMatch(
			DbPcsSaleShift shiftValue,
			List<DbPcsSaleShiftPayment> shiftPaymentsValue,
			Sale saleValue,
			List<PaymentMatchLine> resultsValue,
			Money linesRoundingError,
			decimal paymentsRoundingErrorValue,
			decimal cashOutValue,
			decimal roundingValue)
		{
			Shift = shiftValue;
			ShiftPayments = shiftPaymentsValue;
			Sale = saleValue;
			Results = resultsValue;
			LinesRoundingError = linesRoundingError;
			PaymentsRoundingError = paymentsRoundingErrorValue;
			CashOut = cashOutValue;
			Rounding = roundingValue;
		}

		/// <summary>
		/// Reads Sale.SaleID and Results.Count, so both must be non-null before this is logged.
		/// </summary>
		public override string ToString() =>
			string.Format("{0}: {1} line(s), LinesRoundingError={2}, PaymentsRoundingError={3}, CashOut={4}",
				Sale.SaleID, Results.Count, LinesRoundingError.ToExactString(), PaymentsRoundingError, CashOut);
	}
}
