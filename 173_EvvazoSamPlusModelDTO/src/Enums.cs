/*
 * Enumerations shared by the model classes for text kinds, sales orders, discounts, days,
 * nutrients, clerk logs, inventory and customer due days. Members without a value count on by one
 * from the previous member, so inserting one in the middle shifts every later number. Where no
 * member is 0, as in TextType, SalesOrderUom and Nutrient, default(T) holds no named value.
 */
using System;
using System.ComponentModel;

namespace Evvazo.SamPlus.Model.DTO
{
	public enum TextType
	{
		Commodity = 1031,
		SpecialMessage = 1,
		Ingredient = 1033,
		Nutrition = 1036,
		Extra1 = 1032,
		Extra2 = 1034,
		Extra3 = 1035,
		Extra4 = 1037,
		Extra5 = 8,
		/// <summary>
		/// Extra6 onward count from Extra5 = 8, so Extra16 is 19, ShopName 20, Label 21,
		/// Advertisement 22 and Place 23, the same numbers FormatItemType gives those names.
		/// </summary>
		Extra6,
		Extra7,
		Extra8,
		Extra9,
		Extra10,
		Extra11,
		Extra12,
		Extra13,
		Extra14,
		Extra15,
		Extra16,
		ShopName,
		Label,
		/// <summary>
		/// The compiler warns wherever Advertisement or Place is used, but both keep their numbers.
		/// </summary>
		[Obsolete]
		Advertisement,
		[Obsolete]
		Place
	}

    public enum SalesOrderUom
    {
        Weight = 1,
        Pieces,
        Price
    }

    public enum SalesOrderStatus
    {
        New,
        Due,
        Overdue,
        Picking,
        Filled,
        Delivered,
        Cancelled,
        NoShow
    }

    public enum SalesOrderPickedStatus
    {
        NotPicked,
        Picked,
        PartiallyPicked
    }

    public enum CustomerDiscountType
    {
        None,
        Amount,
        Percent
    }

    public enum UpdateAction
    {
        Update,
        Delete,
        PriceChange
    }

    /// <summary>
    /// Each day is one bit of a byte, with Saturday lowest (0x01) and Sunday 0x40; All is 0x7F,
    /// Weekdays 0x3E and Weekend 0x41, and Monday | Friday gives 0x22. Bit 0x80 belongs to no day.
    /// </summary>
    [Serializable, Flags]
    public enum DaysOfWeek : byte
    {
        None = 0,
        Monday = 0x20,
        Tuesday = 0x10,
        Wednesday = 0x08,
        Thursday = 0x04,
        Friday = 0x02,
        Saturday = 0x01,
        Sunday = 0x40,
        All = Monday | Tuesday | Wednesday | Thursday | Friday | Saturday | Sunday,
        Weekdays = Monday | Tuesday | Wednesday | Thursday | Friday,
        Weekend = Saturday | Sunday
    }

    public enum ItemTicketStatus
    {
        Unchanged,
        New,
        Changed,
        PriceChanged,
        PriceUp,
        PriceDown,
        Special
    }

    /// <summary>
    /// Description attributes give each discount kind display text, for example "Unit price %" for
    /// UnitPricePercent; None has none.
    /// </summary>
    public enum DiscountType
    {
        None,
        [Description("Free item")]
        FreeItem,
        [Description("Unit price $")]
        UnitPrice,
        [Description("Unit price %")]
        UnitPricePercent,
        [Description("Total price $")]
        TotalPrice,
        [Description("Total price %")]
        TotalPricePercent,
        [Description("Total price override")]
        TotalPriceOverride,
        [Description("Unit price override")]
        UnitPriceOverride
    }

    public enum MarkdownType
    {
        None,
        UnitPrice,
        TotalPrice,
        UnitAndTotalPrice
    }

	public enum Nutrient
	{
		Energy = 1,
		Protein,
		FatTotal,
		FatSaturated,
		Carbohydrate,
		Sugars,
		Sodium,
		Extra1,
		Extra2,
		Extra3,
		Extra4,
		Extra5,
		Extra6,
		Extra7,
		Extra8,
		Extra9,
		Extra10,
		Extra11,
		Extra12
	}

	public enum ClerkLogType
	{
		Login = 1,
		/// <summary>
		/// Logout is 0, so an unset ClerkLogType reads as Logout; the later values jump to 10, 11
		/// and 16.
		/// </summary>
		Logout = 0,
		CashInOut = 10,
		ClosingCashOut = 11,
		OpenDrawer = 16,
	}

	public enum InventoryStatus
	{
		None = 0,
		Available = 1,
		Sold = 2,
		Redeemed = 3,
		Unavailable = 4
	}
	public enum InventoryType
	{
		None = 0,
		Stock = 1,
		Serialised = 2,
        Voucher = 3,
        GiftCard = 4,
	}

	public enum CustomerDueDaysType
	{
		AfterTransaction = 0,
		AfterEndOfMonth = 1
	}
}
