/*
 * Numbering for label format items, units of measure, quantity symbols and barcode layouts, plus
 * an empty Format class. FormatItemType mixes explicit decimal and hexadecimal values with runs
 * that count on implicitly. It repeats the numbers TextType uses for the same names, so a cast
 * between the two keeps the name. Its values sit in separate groups: 1 and 8 to 24, 100 to 125,
 * 201 to 210 for images, 221 to 245 for texts, 251 to 260 for frames, 300 to 314 for totals, and
 * the 1001 to 1040 block.
 */
using System.ComponentModel;

namespace Evvazo.SamPlus.Model.DTO
{
    public enum FormatItemType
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
        Extra6 = 9,
        Extra7 = 10,
        Extra8 = 11,
        Extra9 = 12,
        Extra10 = 13,
        Extra11 = 14,
        Extra12 = 15,
        Extra13 = 16,
        Extra14 = 17,
        Extra15 = 18,
        Extra16 = 19,
        ShopName = 20,
        Label = 21,
        Advertisement = 22,
        Place = 23,
        Free = 24,
        PLUCode = 1001,
        Location = 1002,
        Group = 1003,
        Format = 1004,
        Categories = 104,
        UnitPrice = 1005,
        Discount = 1006,
        Description = 1007,
        Barcode = 1009,
        BarcodeFormat = 1010,
        Weighed = 1011,
        Quantity = 1012,
        Tare = 1013,
        QuantitySymbol = 1014,
        PackedDate = 1015,
        PackedTime = 1016,
        ShelfLife1 = 1017,
        ShelfLife1Days = 1018,
        ShelfLife2 = 1019,
        ShelfLife2Days = 1020,
        Taxed = 1027,
        ServingSize = 1028,
        CookingRate = 1029,
        CostPrice = 1038,
        PriceOverride = 1039,
        ManualWeight = 1040,
        Weight = 100,
        /// <summary>
        /// Counting from Weight = 100, PriceNoTax is 101 and Department lands on 104, the same
        /// value as Categories, so the two compare equal after a cast and turning 104 back into a
        /// name can give either; the run ends with FreeCode4 at 125.
        /// </summary>
        PriceNoTax,
        DiscountValue,
        ShelfLife1Time,
        Department,
        MainGroup,
        PriceIncTax,
        TaxRate,
        Clerk,
        MultiBarcode1,
        MultiBarcode2,
        CustomerID,
        CustomerName,
        SerialNo,
        GrossWeight,
        Price,
        PriceAfterDisc,
        UnitPriceAfterDisc,
        PriceBeforeDisc,
        UnitPriceBeforeDisc,
        ProductionDate,
        ProductionNo,
        FreeCode1,
        FreeCode2,
        FreeCode3,
        FreeCode4,
        /// <summary>
        /// Image1 to Image10 are 0xC9 to 0xD2, that is 201 to 210.
        /// </summary>
        Image1 = 0x000000C9,
        Image2 = 0x000000CA,
        Image3 = 0x000000CB,
        Image4 = 0x000000CC,
        Image5 = 0x000000CD,
        Image6 = 0x000000CE,
        Image7 = 0x000000CF,
        Image8 = 0x000000D0,
        Image9 = 0x000000D1,
        Image10 = 0x000000D2,
        /// <summary>
        /// Text1 to Text20 are 221 to 240, and PLUText1 to PLUText5 continue at 241 to 245.
        /// </summary>
        Text1 = 0x000000DD,
        Text2 = 0x000000DE,
        Text3 = 0x000000DF,
        Text4 = 0x000000E0,
        Text5 = 0x000000E1,
        Text6 = 0x000000E2,
        Text7 = 0x000000E3,
        Text8 = 0x000000E4,
        Text9 = 0x000000E5,
        Text10 = 0x000000E6,
        Text11 = 0x000000E7,
        Text12 = 0x000000E8,
        Text13 = 0x000000E9,
        Text14 = 0x000000EA,
        Text15 = 0x000000EB,
        Text16 = 0x000000EC,
        Text17 = 0x000000ED,
        Text18 = 0x000000EE,
        Text19 = 0x000000EF,
        Text20 = 0x000000F0,
        PLUText1 = 0x000000F1,
        PLUText2 = 0x000000F2,
        PLUText3 = 0x000000F3,
        PLUText4 = 0x000000F4,
        PLUText5 = 0x000000F5,
        /// <summary>
        /// Frame1 to Frame10 are 251 to 260.
        /// </summary>
        Frame1 = 0x000000FB,
        Frame2 = 0x000000FC,
        Frame3 = 0x000000FD,
        Frame4 = 0x000000FE,
        Frame5 = 0x000000FF,
        Frame6 = 0x00000100,
        Frame7 = 0x00000101,
        Frame8 = 0x00000102,
        Frame9 = 0x00000103,
        Frame10 = 0x00000104,
        /// <summary>
        /// The total entries run from 0x12C (300) for TotalPLUCode to 0x13A (314) for
        /// SubTotalLabelCount.
        /// </summary>
        TotalPLUCode = 0x0000012C,
        TotalPackDate = 0x0000012D,
        TotalWeight = 0x0000012E,
        TotalPackQuantity = 0x0000012F,
        TotalPackQuantitySymbol = 0x00000130,
        TotalPrice = 0x00000131,
        TotalPackTime = 0x00000132,
        TotalTitle = 0x00000133,
        TotalBarcode = 0x00000134,
        TotalClerk = 0x00000135,
        TotalPriceExTax = 0x00000136,
        TotalMultibarcode1 = 0x00000137,
        TotalMultibarcode2 = 0x00000138,
        TotalSerialNo = 0x00000139,
        SubTotalLabelCount = 0x0000013A
    }

    public enum Uom
    {
        /// <summary>
        /// None is 0 and pcs is 1; kg is 6 and g 7, after which L, ml, m, m2, ea and ss count on as
        /// 8 to 13, so 2 to 5 name no unit.
        /// </summary>
        None,
        kg = 6,
        pcs = 1,
        g = 7,
        L,
        ml,
        m,
        m2,
        ea,
        ss
    }

    /// <summary>
    /// PCS (1), kg (6) and g (7) share numbers with pcs, kg and g in Uom, while For takes 2, which
    /// Uom leaves unnamed.
    /// </summary>
    public enum QuantitySymbol
    {
        None,
        PCS,
        For,
        kg = 6,
        g
    }

    public enum BarcodeFormat
    {
        /// <summary>
        /// The first seventeen members count from 0, so F_CCCCCC_CD is 0 and is what
        /// default(BarcodeFormat) holds, not None, which is set to 99; later members take explicit
        /// values from 21 to 48 with gaps.
        /// </summary>
        F_CCCCCC_CD,
        F_CC_PPPP_CD,
        FF_CCCCCCCCCC_CD,
        FF_CCCCCC_PPPP_CD,
        FF_CCCCC_PCD_PPPP_CD,
        FF_0_CCCCC_PPPP_CD,
        FF_CCCCC_0_PPPP_CD,
        FF_CCCCC_PPPPP_CD,
        FF_CCCC_PCD_PPPPP_CD,
        FF_0_CCCC_PPPPP_CD,
        FF_CCCC_0_PPPPP_CD,
        FF_CCCCC_CD,
        F_CCCCCC_PCD_PPPP_CD,
        F_CCCCCC_PPPPP_CD,
        F_CCCCC_PPPPPP_CD,
        FF_CCCC_PPPPPP_CD,
        F_CCCCC_PCD_PPPPP_CD,
        F_CC_WWWW_CD = 21,
        FF_CCCCCC_WWWW_CD = 23,
        FF_CCCCC_PCD_WWWW_CD = 24,
        FF_CCCCC_WWWWW_CD = 27,
        FF_CCCC_PCD_WWWWW_CD = 28,
        F_CC_QQQQ_CD = 31,
        FF_CCCCCC_QQQQ_CD = 33,
        FF_CCCCC_PCD_QQQQ_CD = 34,
        FF_CCCCC_QQQQQ_CD = 37,
        FF_CCCC_PCD_QQQQQ_CD = 38,
        F_CC_PPPP_WWWW_CD = 41,
        FF_CCCCCC_PPPP_WWWW_CD = 43,
        FF_CCCCC_PPPP_WWWW_CD = 44,
        FF_CCCCC_PPPPP_WWWWW_CD = 47,
        FF_CCCC_PPPPP_WWWWW_CD = 48,
        None = 99
    }

    /// <summary>
    /// The label format an item prints with (Item.Format). Written from its callers, which use no
    /// member of it.
    /// </summary>
    public class Format
    {
    }
}
