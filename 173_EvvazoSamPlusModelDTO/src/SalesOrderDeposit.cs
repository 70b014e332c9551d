/*
 * Records one deposit on a sales order: its number, amount, flexkey, receipt, source device, time,
 * deleted flag and EFTPOS receipt text.
 */
using System;

namespace Evvazo.SamPlus.Model.DTO
{
    public class SalesOrderDeposit
    {
        public int DepositNo { get; set; }
        public decimal Amount { get; set; }
        public int FlexkeyId { get; set; }
	    /// <summary>
	    /// Deleted is a flag on the deposit record, so a deleted deposit still carries all its
	    /// other values.
	    /// </summary>
	    public bool Deleted { get; set; }
	    public int ReceiptNo { get; set; }
	    public int SourceDeviceId { get; set; }
        public DateTime LogDate { get; set; }

        public string EftposReceipt { get; set; }
    }
}
