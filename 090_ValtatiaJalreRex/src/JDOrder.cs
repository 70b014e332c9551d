/*
 * Holds one order as it travels in JSON, with Newtonsoft.Json matching each property to its
 * payload key through the JsonProperty attribute. Because of this, the C# names can differ freely
 * from the keys on the wire. Every scalar is nullable, so a key that is missing or null in the
 * payload leaves its property null instead of zero or a default date. The order's lines sit in a
 * JDOrderLine list that the constructor creates and the class exposes only through a getter.
 */
using System;
using System.Collections.Generic;

using Valtatia.RestLib;
using Valtatia.RestLib.Base;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valtatia.JalreRex
{
    public class JDOrder
    {
        [JsonProperty("OrderNo")]
        public Int32? OrderNo
        { get { return _OrderNo; } set { _OrderNo = value; } }
        private Int32? _OrderNo;

        [JsonProperty("order_code")]
        public String OrderCode
        { get { return _OrderCode; } set { _OrderCode = value; } }
        private String _OrderCode;

        [JsonProperty("order_name")]
        public String OrderName
        { get { return _OrderName; } set { _OrderName = value; } }
        private String _OrderName;

        [JsonProperty("buyer_refer")]
        public String BuyerReference
        { get { return _BuyerReference; } set { _BuyerReference = value; } }
        private String _BuyerReference;

        [JsonProperty("BsmID")]
        public String BsmID
        { get { return _BsmID; } set { _BsmID = value; } }
        private String _BsmID;

        /// <summary>
        /// The serialized format depends on the attribute string, not the property name, so
        /// renaming a property is harmless while changing the string changes the JSON.
        /// </summary>
        [JsonProperty("Destination")]
        public String Destination { get { return _Destination; } set { _Destination = value; } }
        private String _Destination;

        [JsonProperty("Owner_Code")]
        public String OwnerCode { get { return _OwnerCode; } set { _OwnerCode = value; } }
        private String _OwnerCode;

        [JsonProperty("Owner_Name")]
        public String OwnerName { get { return _OwnerName; } set { _OwnerName = value; } }
        private String _OwnerName;

        /// <summary>
        /// The created and modified times are parsed from the payload as given, and nothing here
        /// checks that the modified time comes after the created time.
        /// </summary>
        [JsonProperty("Ord_Created")]
        public DateTime? OrderCreatedDateTime { get { return _OrderCreatedDateTime; } set { _OrderCreatedDateTime = value; } }
        private DateTime? _OrderCreatedDateTime;

        [JsonProperty("Ord_Modified")]
        public DateTime? OrderModifiedDateTime
        { get { return _OrderModifiedDateTime; } set { _OrderModifiedDateTime = value; } }
        private DateTime? _OrderModifiedDateTime;

        /// <summary>
        /// The status is kept as a code and a text pair that are read separately, and nothing here
        /// keeps the two in step.
        /// </summary>
        [JsonProperty("Transfer_Sts_Cd")]
        public Int32? TransferStatusCode
        { get { return _TransferStatusCode; } set { _TransferStatusCode = value; } }
        private Int32? _TransferStatusCode;

        [JsonProperty("Transfer_Sts_Txt")]
        public String TransferStatusText
        { get { return _TransferStatusText; } set { _TransferStatusText = value; } }
        private String _TransferStatusText;

        [JsonProperty("Ord_Sts_Cd")]
        public Int32? OrderStatusCode
        { get { return _OrderStatusCode; } set { _OrderStatusCode = value; } }
        private Int32? _OrderStatusCode;

        [JsonProperty("Ord_Sts_Txt")]
        public String OrderStatusText
        { get { return _OrderStatusText; } set { _OrderStatusText = value; } }
        private String _OrderStatusText;

        [JsonProperty("Ord_Priority")]
        public Int32? OrderPriority
        { get { return _OrderPriority; } set { _OrderPriority = value; } }
        private Int32? _OrderPriority;

        [JsonProperty("Dispatch_Time")]
        public DateTime? DispatchTime { get { return _DispatchTime; } set { _DispatchTime = value; } }
        private DateTime? _DispatchTime;

        /// <summary>
        /// The wire key is Shipment, and the Number suffix exists only on the C# side.
        /// </summary>
        [JsonProperty("Shipment")]
        public Int32? ShipmentNumber { get { return _ShipmentNumber; } set { _ShipmentNumber = value; } }
        private Int32? _ShipmentNumber;

        [JsonProperty("Container_Number")]
        public String ContainerNumber { get { return _ContainerNumber; } set { _ContainerNumber = value; } }
        private String _ContainerNumber;

        /// <summary>
        /// With no setter, Newtonsoft.Json by default adds the incoming items to the list that
        /// already exists, so that list must be created before deserialization.
        /// </summary>
        [JsonProperty("lines")]
        public List<JDOrderLine> Lines { get { return _Lines; } }
        private List<JDOrderLine> _Lines;

        /// <summary>
        /// Creating the list here means Lines is never null, and callers can add to it without
        /// checking.
        /// </summary>
        public JDOrder()
        {
            _Lines = new List<JDOrderLine>();
        }

    }
}
