/*
 * Describes a ticket to print for one item: the item's PLU, barcode, description, price and
 * discount, plus the quantity, ticket format, price source, number of copies and a selected flag.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Ticket
    {
        [Key]
        public int Id { get; set; }

        #region Item

        public int ItemId { get; set; }
        public int PLUCode { get; set; }
        public string Barcode { get; set; }
        public string Description { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// DiscountType here is a plain int, not the DiscountType enum used on SalesOrderItem.
        /// </summary>
        public int DiscountType { get; set; }
        public decimal DiscountAmount { get; set; }

        #endregion

        public decimal Quantity { get; set; }
        public int TicketFormatId { get; set; }
        public string TicketFormatName { get; set; }
        public string PriceSource { get; set; }
        /// <summary>
        /// Copies has no range, so 0 or a negative number passes validation.
        /// </summary>
        public int Copies { get; set; }
        public bool Selected { get; set; }
    }
}
