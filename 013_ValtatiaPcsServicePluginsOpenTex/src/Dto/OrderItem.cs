/*
 * Holds one order line as built by BuildOrderItem and written into invoices and acknowledgements.
 * Equality and hashing consider only OrderDetailsID. CompareTo puts larger ids first, so calling
 * Sort on a list of items orders lines by descending OrderDetailsID. The acknowledgement enum
 * values are written as numbers into LIN segments.
 */
using System;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.OpenText.Dto
{
    public class OrderItem : IEqualityComparer<OrderItem>, IComparable<OrderItem>
    {
        /// <summary>
        /// This is a long, but BuildOrderItem parses it as an int, and a failed parse leaves 0.
        /// </summary>
        public long OrderDetailsID { get; set; }
        public decimal ItemQuantity { get; set; }
        public decimal OrderItemQuantity { get; set; }
        public decimal ItemQuantityOriginal { get; set; }
        public string OrdersDetailEanCode { get; set; }
        public decimal UnitPrice { get; set; }
        public OrderItemAckType OrderItemAcknowledgementType { get; set; }
        public decimal TotalPriceGst { get; set; }
        public string Plu { get; set; }
        public decimal ConsumerUnits { get; set; }
        public decimal BasicUnitPrice { get; set; }
        public string ExternalOrderLineID { get; set; }
        public string VendorReferenceNumber { get; set; }
        public bool IsWeightBased { get; set; }
        public decimal OrderItemWeight { get; set; }
        public bool IsTaxable { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The numbers are used directly as EDI line action codes in ORDRSP.
        /// </summary>
        public enum OrderItemAckType
        {
            Changed = 3,
            Rejected = 7,
            Accepted = 5
        }

        // Custom implemented equality and comparing

        public bool Equals(OrderItem x, OrderItem y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.OrderDetailsID == y.OrderDetailsID;
        }

        /// <summary>
        /// This throws if obj is null.
        /// </summary>
        public int GetHashCode(OrderItem obj)
        {
            return obj.OrderDetailsID.GetHashCode();
        }

        /// <summary>
        /// Returning 1 when this id is smaller reverses the usual order, so ids 1, 3, 2 sort to 3,
        /// 2, 1. Passing a null other throws.
        /// </summary>
        public int CompareTo(OrderItem other)
        {
            if (OrderDetailsID < other.OrderDetailsID)
            {
                return 1;
            }

            if (OrderDetailsID > other.OrderDetailsID)
            {
                return -1;
            }

            return 0;
        }
    }
}
