/*
 * Describes a customer group: its pricing, discount, loyalty, credit, due-day and receipt
 * settings, plus the customers that belong to it. The constructor starts the customer list empty,
 * and the attributes set ranges and enum checks for validation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class CustomerGroup
    {
        /// <summary>
        /// Customers starts as an empty list, so callers can add to it without a null check; the
        /// setter can still replace it with null.
        /// </summary>
        public CustomerGroup()
        {
            Customers = new List<Customer>();
        }

        /// <summary>
        /// The range is 1 to 9999, matching the CustomerGroupId range on Customer, so an Id of 0
        /// fails validation.
        /// </summary>
        [Key]
        [Range(1, 9999)]
        public int Id { get; set; }

        [EnumDataType(typeof(UpdateAction))]
        public UpdateAction UpdateAction { get; set; }

        [Required]
        [StringLength(50)]
        public string Name { get; set; }

        public bool Locked { get; set; }

        //<!-- BLOYALTY -->
        public int? LoyaltyAllocationId { get; set; }
        /// <summary>
        /// These loyalty ids are nullable, so a group can leave either one unset.
        /// </summary>
        public int? LoyaltyRedemptionId { get; set; }
        //<!-- ELOYALTY -->

        public int PriceMultiplier { get; set; }

        /// <summary>
        /// EnumDataType rejects a value that is not a defined CustomerDiscountType.
        /// </summary>
        [EnumDataType(typeof(CustomerDiscountType))]
        public CustomerDiscountType DiscountType { get; set; }
        public bool AllowItemDiscount { get; set; }
        public decimal DiscountMinimum { get; set; }
        public decimal DiscountValue { get; set; }

        //<!-- BCREDIT -->
        public bool IsCreditGroup { get; set; }

        /// <summary>
        /// MaxCredit is checked against the bounds 0 and 999,999.99, so 1,000,000 fails validation.
        /// </summary>
        [Range(0, 999999.99)]
        public decimal MaxCredit { get; set; }
        //<!-- ECREDIT -->

        [EnumDataType(typeof(CustomerDueDaysType))]
        public CustomerDueDaysType DueDaysType { get; set; }

        /// <summary>
        /// DueDays must be between 0 and 999.
        /// </summary>
        [Range(0, 999)]
        public int DueDays { get; set; }

        // Constraint: ForeignKeyConstraint2 ignored since PointOfSale is ntoo complex
        public ICollection<Customer> Customers { get; set; }
        public int? PriceListId { get; set; }

        public bool AllowBreakpointDiscounts { get; set; }

        /// <summary>
        /// Display supplies the label "Receipt type" in place of the property name, for example in
        /// validation messages.
        /// </summary>
        [Display(Name = "Receipt type")]
        public PosPrinterClass ReceiptPrinterClass { get; set; }

        public bool PrintReceipt { get; set; }
    }
}
