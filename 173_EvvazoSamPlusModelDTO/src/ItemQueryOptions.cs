/*
 * Carries the paging, sorting and filter settings for an item query.
 */
using System;

namespace Evvazo.SamPlus.Model.DTO
{
	public class ItemQueryOptions
	{
		/// <summary>
		/// Limit and Page have no defaults or ranges, so both start at 0.
		/// </summary>
		public int Limit { get; set; }
		public int Page { get; set; }
		public string SortCol { get; set; }
		public bool SortAsc { get; set; }
		public string Product { get; set; }
		/// <summary>
		/// The nullable filters keep "not set" apart from a real zero or false value.
		/// </summary>
		public int? GroupId { get; set; }
		public int? CategoryId { get; set; }
		public string WarehouseSection { get; set; }
		public bool? HasTicket { get; set; }
		public int? TicketFormatId { get; set; }
		public int? SpecialTicketFormatId { get; set; }
		public ItemTicketStatus? TicketStatus { get; set; }
		public DateTime? StartDate { get; set; }
		public DateTime? EndDate { get; set; }
		public int? StoreGroupId { get; set; }
	}
}
