/*
 * Records one label transaction. It holds log time, record number, mode, clerk, customer, shop,
 * store and device, then the item, price, weight and discount values, then the total numbers and
 * flags. Clerk, customer and shop ids are nullable, while their names are plain strings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Label
    {
        [Key]
        public int Id { get; set; }

        // TranInfo
        public DateTime LogDate { get; set; }
        public int RecordNo { get; set; }
        public LabelMode Mode { get; set; }

        public int? ClerkId { get; set; }
        public string ClerkName { get; set; }

        public int? CustomerId { get; set; }
        public string CustomerName { get; set; }

        public int? ShopNameId { get; set; }
        public string ShopName { get; set; }

        public int StoreId { get; set; }

        public int DevicePortNo { get; set; }
        public int DeviceId { get; set; }

        // Tran
        public int ItemId { get; set; }
        public int ItemPLUCode { get; set; }
        public string ItemDescription { get; set; }

        public bool IsWeighed { get; set; }
        /// <summary>
        /// UnitPrice, OverrideUnitPrice and UnitPriceDiscount are stored separately, and this class
        /// does not combine them into NominalPrice or ActualPrice.
        /// </summary>
        public decimal UnitPrice { get; set; }
        public decimal OverrideUnitPrice { get; set; }
        public decimal UnitPriceDiscount { get; set; }

        public int Quantity { get; set; }
        public decimal Weight { get; set; }

        /// <summary>
        /// Tare and TareType are both plain ints here, whereas Item keeps only a Tare value.
        /// </summary>
        public int Tare { get; set; }
        public int TareType { get; set; }

        public decimal NominalPrice { get; set; }
        public decimal ActualPrice { get; set; }

        public DiscountType DiscountType { get; set; }

        /// <summary>
        /// Fifteen free string slots, UserData1 through UserData15, each of which can be null on
        /// its own.
        /// </summary>
        public string UserData1 { get; set; }
        public string UserData2 { get; set; }
        public string UserData3 { get; set; }
        public string UserData4 { get; set; }
        public string UserData5 { get; set; }
        public string UserData6 { get; set; }
        public string UserData7 { get; set; }
        public string UserData8 { get; set; }
        public string UserData9 { get; set; }
        public string UserData10 { get; set; }
        public string UserData11 { get; set; }
        public string UserData12 { get; set; }
        public string UserData13 { get; set; }
        public string UserData14 { get; set; }
        public string UserData15 { get; set; }

        /// <summary>
        /// Subtotal, total and grand total numbers are separate ints, kept alongside the FinalTotal
        /// flag.
        /// </summary>
        public int SubtotalNumber { get; set; }
        public int TotalNumber { get; set; }
        public int GrandTotalNumber { get; set; }

        public bool OperatorTerminated { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// LabelType is a raw int rather than an enum.
        /// </summary>
        public int LabelType { get; set; }

        public bool FinalTotal { get; set; }
    }
}
