/*
 * Holds every setting of a sellable item: its codes and barcode, pricing and a discount schedule,
 * label printing options, shelf life, nutrition, inventory and supplier links, and its group,
 * location and format references. DataAnnotations attributes set the limits that validation
 * checks, such as string lengths and numeric ranges. The constructor creates the child
 * collections, but it leaves PresetImage, Group, Location and Format unset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Item
    {
        /// <summary>
        /// All eight collection properties start as empty lists, so callers can add to them without
        /// a null check.
        /// </summary>
        public Item() { 
            Categories = new List<Category>(); 
            ItemTexts = new List<ItemText>();
            ItemLabelTexts = new List<ItemLabelText>();
            ItemNutrients = new List<ItemNutrient>();
            ItemLabelImages = new List<ItemLabelImage>();

            StoreGroupPrices = new List<StoreGroupPrice>();

            SupplierItems = new List<SupplierItem>();
            ChildConversions = new List<InventoryConversion>();
        }

        [Key]
        public int Id { get; set; }

        public UpdateAction UpdateAction { get; set; }

        [StringLength(50)]
        public string ItemCode { get; set; }

        /// <summary>
        /// Range(1, 999999) rejects the int default 0, so a new Item fails validation until PLUCode
        /// is set. The largest allowed value is 999999.
        /// </summary>
        [Required]
        [Range(1, 999999)]
        public int PLUCode { get; set; }

        public bool IsWeighed { get; set; }

        public bool ByCount { get; set; }

        public bool IsPrepack { get; set; }

        public bool AllowPriceOverride { get; set; }

        public bool AllowManualWeight { get; set; }

        public bool PrintClerk { get; set; }

        public bool PrintKitchen { get; set; }

        public bool ExcludeLoyalty { get; set; }

        public bool ExcludeCustomerDiscount { get; set; }

        public bool ExcludeSubtotalDiscount { get; set; }

        [Required]
        [StringLength(100)]
        public string Description { get; set; }
                              
        [StringLength(50)]
        public string ShortDescription { get; set; }

        public decimal UnitPrice { get; set; }

        public decimal UnitCost { get; set; }

        public DiscountType DiscountType { get; set; }

        public MarkdownType MarkdownType { get; set; }

        /// <summary>
        /// FirstLimit and FirstValue are non-nullable numbers, while the second limit and value are
        /// nullable and may be left unset.
        /// </summary>
        public int FirstLimit { get; set; }

        public decimal FirstValue { get; set; }

        public int? SecondLimit { get; set; }

        public decimal? SecondValue { get; set; }

        /// <summary>
        /// The start and end dates and times are separate nullable DateTime values, and null leaves
        /// that bound unset.
        /// </summary>
        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public DateTime? StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        public DaysOfWeek DaysOfWeek { get; set; }

        /// <summary>
        /// Barcode must be non-empty and at most 25 characters long; GTIN below is optional and
        /// capped at 18 characters.
        /// </summary>
        [Required]
        [StringLength(25)]
        public string Barcode { get; set; }

        [Required]
        public BarcodeFormat BarcodeFormat { get; set; }

        [StringLength(18)]
        public string GTIN { get; set; }

        public int Quantity { get; set; }

        public QuantitySymbol QuantitySymbol { get; set; }

        public int Tare { get; set; }

        public bool PackDateOn { get; set; }

        public bool PackTimeOn { get; set; }

        public bool ShelfLife1On { get; set; }

        /// <summary>
        /// Each shelf life has its own on flag and a day count limited to 0 through 999.
        /// </summary>
        [Range(0, 999)]
        public int ShelfLife1Days { get; set; }

        public bool ShelfLife2On { get; set; }

        [Range(0, 999)]
        public int ShelfLife2Days { get; set; }

        /// <summary>
        /// ServingSize is nullable. A null value passes Range, while a set value must lie between 0
        /// and 999.
        /// </summary>
        [Range(0, 999)]
        public int? ServingSize { get; set; }

        public decimal? ServingsPerPack { get; set; }

        public int? CookingRate { get; set; }

        public int? SalesTaxId { get; set; }

        public Image PresetImage { get; set; }

        /// <summary>
        /// GroupId pairs with Group, which is typed as SubGroup; LocationId and FormatId pair with
        /// their navigation properties in the same way.
        /// </summary>
        [Required]
        public int GroupId { get; set; }
        public SubGroup Group { get; set; }

        [Required]
        public int LocationId { get; set; }
        public Location Location { get; set; }

        [Required]
        public int FormatId { get; set; }
        public Format Format { get; set; }

        public ICollection<Category> Categories { get; set; }

        public ICollection<ItemText> ItemTexts { get; set; }
        public ICollection<ItemLabelText> ItemLabelTexts { get; set; }
        public ICollection<ItemNutrient> ItemNutrients { get; set; }
        public bool IsOpenItem { get; set; }

        public ICollection<ItemLabelImage> ItemLabelImages { get; set; }

        public ICollection<StoreGroupPrice> StoreGroupPrices { get; set; }

        public InventoryType InventoryType { get; set; }

        public Uom Uom { get; set; }

        [StringLength(50)]
        public string Color { get; set; }

        public ICollection<SupplierItem> SupplierItems { get; set; }

        public ICollection<InventoryConversion> ChildConversions { get; set; }

        /// <summary>
        /// Both ticket format references are optional ids, with no navigation property in this
        /// class.
        /// </summary>
        public int? TicketFormatId { get; set; }

        public int? SpecialTicketFormatId { get; set; }

        public int TicketCopies { get; set; }

        /// <summary>
        /// Unit pricing keeps a whole quantity, a decimal item quantity and its own Uom, separate
        /// from the item's Uom above.
        /// </summary>
        public int UnitPricingQuantity { get; set; }
        public decimal UnitPricingItemQuantity { get; set; }
        public Uom UnitPricingUom { get; set; }
        public int UnitWeight { get; set; }
    }
}
