/*
 * One payment on a receipt with amount, cash out and card type; PrintTexts starts as an empty
 * list, and CardType defaults to Unknown.
 */
using System.Collections.Generic;

namespace Evvazo.SamPlus.Model.DTO
{
	public class ReceiptPayment
	{
        public ReceiptPayment()
        {
            PrintTexts = new List<ReceiptPaymentText>();
        }

		public int LogNo { get; set; }
		public string TransactionId { get; set; }
		public int FlexkeyId { get; set; }
        public decimal Amount { get; set; }
        public decimal CashOut { get; set; }
        public EftCardType CardType { get; set; }
		public IEnumerable<ReceiptPaymentText> PrintTexts { get; set; }
	}
}
