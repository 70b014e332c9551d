/*
 * Enumerations and integer constants for POS setup, printers, EFT cards, scales, scanners, labels,
 * media, barcode templates and promotions. Most enums here start at 1, so default(T) names no
 * member for them. Those with a None or Unknown member put it at 0.
 */
using System;
using System.Collections.Generic;

namespace Evvazo.SamPlus.Model.DTO
{
    public enum CategoryGroupType
    {
        System = 1,
        Reporting,
        Instructions,
        Printers,
        OrderCategory,
        OrderGroup,
        TotalLabel,
        GrandTotalLabel,
    }

    public enum PosOperationMode
    {
        Checkout = 1,
        Floating,
        Prepack,
        Manual,
        Ordering,
        Food,
        Industrial
    }

    public enum PosDisplayType
    {
        Operator = 1,
        Customer,
    }

    public enum PosPrinterType
    {
        /// <summary>
        /// Direct jumps to 4, leaving 2 and 3 unnamed; the RM models follow as 5 to 7.
        /// </summary>
        Windows = 1,
        Direct = 4,
        RM5800_Die_Cut_Label = 5,
        RM5800_Receipt = 6,
        RM5900 = 7,
    }

    public enum PosPrinterClass
    {
        Receipt = 1,
        Label,
        Kitchen,
        A4
    }

    public enum EftProvider
    {
        None,
        PC_Eftpos = 1
    }

    public enum EftCardType
    {
        Unknown = 0,
        Eftpos,
        Visa,
        MasterCard,
        Amex,
        Diners,
        JCB

    }

    public enum DeviceStatus
    {
        Success,
        Failed,
        Busy,
        Offline
    }

    public enum PosScaleType
    {
        None,
        /// <summary>
        /// None is 0 and Scanner_Scale is set to 1, so DS866_Streaming, DS866_OPOS and SM5600 are
        /// 2, 3 and 4.
        /// </summary>
        Scanner_Scale = 1,
        DS866_Streaming,
        DS866_OPOS,
        SM5600
    }

    public enum PosScannerType
    {
        None,
        Scanner_Scale = 1,
        USB_HandHeld,
        USB_Scanner
    }


    public enum PosReasonType
    {
        CashDrawer = 1,
        Hold
    }

	/// <summary>
	/// Values run 0 to 6, then skip 7 and 8 to Inventory at 9 and go on to Selling at 12.
	/// </summary>
	public enum LabelMode
	{
		NonAdd = 0,
		Add = 1,
		Subtract = 2,
		Repack = 3,
		SubtotalRepack = 4,
		NextDay = 5,
		SubtotalNextDay = 6,
		Inventory = 9,
		Garbage = 10,
        Buying = 11,
        Selling = 12
	}

	public enum LabelDataType
	{
		Number = 1,
		Text = 2,
		List = 3,
		Item = 4,
		Customer = 5
	}

	/// <summary>
	/// Plain int constants rather than an enum, and no constant here is 9. As const fields, their
	/// values are copied into calling code when it compiles, so a change needs the callers rebuilt.
	/// </summary>
	public static class MediaType
	{
		public const int CustomerVideo = 1;
		public const int CustomerHtml = 2;
		public const int Training = 3;
		public const int ProductInfo = 4;
		public const int Recipe = 5;
		public const int Promotion = 6;
		public const int Image = 7;
		public const int AutoPlu = 8;
		public const int AutoDept = 10;
		public const int AutoMg = 11;
		public const int AutoLcd = 12;
		public const int AutoReceipt = 13;
		public const int AutoLabel = 14;
		public const int Background = 15;
	}

    public enum PosPermissionValueType
    {
        Boolean = 1,
        Numeric,
    }

    public enum PosBarcodeTemplateFieldType
    {
        Code = 1,
        Quantity,
        Price,
        SerialNumber,
        Customer,
        Receipt,
        Clerk,
        Password,
        OrderReference,
        Barcode
    }

    public enum PosBarcodeTemplateType
    {
        Prepack = 1,
        Serialized,
        Customer,
        Receipt,
        Login,
        Flagless,
        Advanced,
        SalesOrder
    }

    public enum PromoDiscountType
    {
        Deal_Price = 1,
        Discount_Percent,
        Discount_Amount,
        Unit_Price_Discount,
        Price_Override,
        Free_Item,
        Least_Expensive_Deal_Price,
        Least_Expensive_Discount_Percent,
        Least_Expensive_Discount_Amount
    }


    public enum PromoConditionType
    {
        Minimum_Spend = 1,
        Purchase_Number_Of,
        Purchase_Number_Or_More_Of
    }

    /// <summary>
    /// Starts at 3, so Allow_Other_Promotions is 4 and Allow_Other_Discounts 5; 0 to 2 name no
    /// member.
    /// </summary>
    public enum PromoRestrictionType
    {
        Limit_Per_Transaction = 3,
        Allow_Other_Promotions,
        Allow_Other_Discounts,
    }
}
