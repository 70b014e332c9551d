using System.Collections.Generic;

namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// A template line copies the item fields it needs, so it can be read without looking up the
    /// item.
    /// </summary>
    public class SalesOrderTemplateItem
    {
        // Constraint: Name = "FK_OrderTemplateItem_OrderTemplate" ignored since there is no navigation property
        public int LineNo { get; set; }

        // Constraint: ForeignKeyConstraint1 ignored since POS entites are too complex to keep track of
        public int ItemId { get; set; }
        public int PLUCode { get; set; }
        public string Description { get; set; }
        public bool IsWeighed { get; set; }
        public decimal UnitPrice { get; set; }
        public int UnitWeight { get; set; }
        /// <summary>
        /// AmountUom says which unit Amount is counted in, set apart from UnitWeight.
        /// </summary>
        public int AmountUom { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// A template may have no customer; CustomerId is then null.
    /// </summary>
    public class SalesOrderTemplate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? CustomerId { get; set; }
        public string CustomerName { get; set; }

        /// <summary>
        /// OrderItems is not created here, so it stays null until something assigns it.
        /// </summary>
        public ICollection<SalesOrderTemplateItem> OrderItems { get; set; }
    }
}
