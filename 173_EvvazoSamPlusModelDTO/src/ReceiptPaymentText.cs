/*
 * One indexed text line printed with a receipt payment.
 */
namespace Evvazo.SamPlus.Model.DTO
{
	public class ReceiptPaymentText
	{
		public int IndexNo { get; set; }
		public string Content { get; set; }
	}
}
