/*
 * Records one clerk log entry: when it was logged, its log number, the clerk, store, device and
 * port, a ClerkLogType and an amount.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
	public class ClerkLog
	{
		[Key]
		public int Id { get; set; }
		public DateTime LogDate { get; set; }
		public int LogNo { get; set; }
		public int ClerkId { get; set; }
		/// <summary>
		/// The clerk's name is carried alongside ClerkId, so the entry can be read without looking
		/// the clerk up.
		/// </summary>
		public string ClerkName { get; set; }
		public int StoreId { get; set; }
		public int DevicePortNo { get; set; }
		public int DeviceId { get; set; }
		public ClerkLogType Type { get; set; }
		public decimal Amount { get; set; }
	}
}
