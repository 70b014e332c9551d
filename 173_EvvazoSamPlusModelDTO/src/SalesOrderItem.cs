/*
 * Describes one line of a sales order: the item and PLU, its pricing by unit or weight, the amount
 * ordered, discounts, adjustment details and picking progress. Lines are numbered by LineNo and
 * carry no reference back to their order.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class SalesOrderItem
    {
        // Constraint: Name = "FK_OrderItem_SalesOrder" ignored since there is no navigation property
        public int LineNo { get; set; }

        // Constraint: ForeignKeyConstraint1 ignored since item is too complex in POS
        public int ItemId { get; set; }
        public int PLUCode { get; set; }
        public string Description { get; set; }
        public bool IsWeighed { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// UnitWeight and AmountUom are ints, while Amount and UnitPrice are decimals.
        /// </summary>
        public int UnitWeight { get; set; }
        public int AmountUom { get; set; }
        public decimal Amount { get; set; }
        public decimal EstimatedPrice { get; set; }
        public bool IsDeleted { get; set; }
        public string Comment { get; set; }
        public bool IsAdjustment { get; set; }
        public string AdjustmentDescription { get; set; }
        public string AdjustmentQuantityText { get; set; }
        /// <summary>
        /// AdjustedOrderItemId is nullable, so it can be left unset on lines that adjust nothing.
        /// </summary>
        public int? AdjustedOrderItemId { get; set; }
        public decimal PriceDiscount { get; set; }
        /// <summary>
        /// DiscountPercent is nullable while PriceDiscount is not, so "no percentage given" is kept
        /// apart from a 0% discount.
        /// </summary>
        public decimal? DiscountPercent { get; set; }
        public DiscountType DiscountType { get; set; }
        public int PickedStatus { get; set; }
        /// <summary>
        /// QuantityPicked is a decimal beside the integer PickedStatus, so it can record part of
        /// the amount.
        /// </summary>
        public decimal QuantityPicked { get; set; }
    }
}
