using System.Collections.Generic;
using Valtatia.PcsServicePlugins.PosExoSaleExport;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal
{
	/// <summary>
	/// One invoice or credit note with its payments, the PCS sales, shifts and shift payments it was
	/// made from, and the errors of its upload.
	/// </summary>
	internal class UploadBatch
	{
		public Invoice Invoice { get; set; }
		public CreditNote CreditNote { get; set; }
		public List<Payment> Payments { get; } = new List<Payment>();
		public List<DbPcsSale> Sales { get; } = new List<DbPcsSale>();
		public List<DbPcsSaleShift> SaleShifts { get; } = new List<DbPcsSaleShift>();
		public List<DbPcsSaleShiftPayment> SaleShiftPayments { get; } = new List<DbPcsSaleShiftPayment>();
		public List<string> Errors { get; } = new List<string>();
		public string IdempotencyKey { get; set; }
	}
}
