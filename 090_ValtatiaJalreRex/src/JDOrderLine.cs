/*
 * Describes one line of an order in JSON, mapped key by key through JsonProperty attributes in the
 * same way as JDOrder. Every value is nullable, so keys missing from the payload stay null.
 */
using System;

using Valtatia.RestLib;
using Valtatia.RestLib.Base;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;

namespace Valtatia.JalreRex
{
    /// <summary>
    /// The debugger shows an entry such as 3: ProductID=A1 instead of the type name. This affects
    /// only debugging views and not serialization.
    /// </summary>
    [DebuggerDisplay("{OrderLineNo}: ProductID={ProductID}")]
    public class JDOrderLine
    {
        [JsonProperty("OrderLine")]
        public Nullable<Int32> OrderLineNo
        { get { return _OrderLineNo; } set { _OrderLineNo = value; } }
        private Nullable<Int32> _OrderLineNo;

        [JsonProperty("ExtCode")]
        public String ExtCode { get { return _ExtCode; } set { _ExtCode = value; } }
        private String _ExtCode;

        [JsonProperty("Product_ID")]
        public String ProductID { get { return _ProductID; } set { _ProductID = value; } }
        private String _ProductID;

        [JsonProperty("Port_Mark")]
        public String PortMark { get { return _PortMark; } set { _PortMark = value; } }
        private String _PortMark;

        /// <summary>
        /// The maximum, current and required amounts use decimal, so fractional quantities keep
        /// their exact value through the JSON round trip.
        /// </summary>
        [JsonProperty("Max_amount")]
        public Nullable<Decimal> MaxAmount
        { get { return _MaxAmount; } set { _MaxAmount = value; } }
        private Nullable<Decimal> _MaxAmount;

        [JsonProperty("Curr_amount")]
        public Nullable<Decimal> CurrAmount
        { get { return _CurrAmount; } set { _CurrAmount = value; } }
        private Nullable<Decimal> _CurrAmount;

        [JsonProperty("Required_amount")]
        public Nullable<Decimal> RequiredAmount
        { get { return _RequiredAmount; } set { _RequiredAmount = value; } }
        private Nullable<Decimal> _RequiredAmount;

        [JsonProperty("Curr_Nominal")]
        public Nullable<Decimal> CurrentNominal
        { get { return _CurrentNominal; } set { _CurrentNominal = value; } }
        private Nullable<Decimal> _CurrentNominal;

        /// <summary>
        /// The earliest and latest production dates form a range, and nothing here enforces that
        /// the minimum is not after the maximum.
        /// </summary>
        [JsonProperty("Min_Prod_Date")]
        public DateTime? MinProdDate { get { return _MinProdDate; } set { _MinProdDate = value; } }
        private DateTime? _MinProdDate;

        [JsonProperty("Max_Prod_Date")]
        public DateTime? MaxProdDate { get { return _MaxProdDate; } set { _MaxProdDate = value; } }
        private DateTime? _MaxProdDate;

        /// <summary>
        /// Unlike the other amounts, the shipped amount is a whole number, and the wire key is
        /// Shipped_amount.
        /// </summary>
        [JsonProperty("Shipped_amount")]
        public Int32? ShippedAmount { get { return _ShippedAmount; } set { _ShippedAmount = value; } }
        private Int32? _ShippedAmount;
    }
}
