/*
 * Holds one lot record as read from or written to JSON by Json.NET, with each JsonProperty
 * attribute tying a property to its JSON key. Every scalar property passes straight through to its
 * private backing field, so no value is checked or converted here. The constructor creates the
 * Bodies list before any deserializer runs, which lets Json.NET fill that list even though Bodies
 * has no setter.
 */
using Newtonsoft.Json;
using System;
using Valtatia.RestLib;
namespace Valtatia.JalreRex
{
    public class JDLot
    {
        private string _LotNo;
        private string _LotName;
        /// <summary>
        /// Nullable so a missing or null lot_kill_date stays null rather than becoming
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? _LotKillDate;
        private string _TailtagOrPIC;
        private string _LotStatus;
        private string _HgpStatus;
        private string _EUStatus;
        /// <summary>
        /// Head counts are nullable: an absent expected_head or current_head reads as null, while
        /// an explicit 0 stays 0, so callers can tell the two apart.
        /// </summary>
        private int? _ExpectedHead;
        private int? _CurrentHead;
        private string _Breed;
        private int? _DaysOnGrainFeed;
        private int? _DestinationCode;
        private string _DestinationText;
        private string _DestinationOwner;
        private int? _Supplier;
        private string _SupplierName;
        private int? _Processor;
        private string _ProcessorName;

        public JDLot()
        {
            // Created here because Bodies has no setter; with its default object creation
            // handling, Json.NET adds deserialized "bodies" items into this existing list, so
            // without it the items would have nowhere to go. A new JDLot therefore starts with an
            // empty list, not null.
            _Bodies = new System.Collections.Generic.List<JDLotBody>();
        }

        [JsonProperty("lotno")]
        public string LotNo
        {
            get { return _LotNo; }
            set { _LotNo = value; }
        }

        [JsonProperty("lotname")]
        public string LotName
        {
            get { return _LotName; }
            set { _LotName = value; }
        }

        [JsonProperty("lot_kill_date")]
        public DateTime? LotKillDate
        {
            get { return _LotKillDate; }
            set { _LotKillDate = value; }
        }

        /// <summary>
        /// Unlike the other keys, this one is uppercase "PIC", and serialization writes it exactly
        /// as spelled in the attribute.
        /// </summary>
        [JsonProperty("PIC")]
        public string TailtagOrPIC
        {
            get { return _TailtagOrPIC; }
            set { _TailtagOrPIC = value; }
        }

        [JsonProperty("lot_status")]
        public string LotStatus
        {
            get { return _LotStatus; }
            set { _LotStatus = value; }
        }

        [JsonProperty("hgp_status")]
        public string HgpStatus
        {
            get { return _HgpStatus; }
            set { _HgpStatus = value; }
        }

        [JsonProperty("eu_status")]
        public string EUStatus
        {
            get { return _EUStatus; }
            set { _EUStatus = value; }
        }

        [JsonProperty("expected_head")]
        public int? ExpectedHead
        {
            get { return _ExpectedHead; }
            set { _ExpectedHead = value; }
        }

        [JsonProperty("current_head")]
        public int? CurrentHead
        {
            get { return _CurrentHead; }
            set { _CurrentHead = value; }
        }

        [JsonProperty("breed")]
        public string Breed
        {
            get { return _Breed; }
            set { _Breed = value; }
        }

        /// <summary>
        /// The JSON key "days_on_feed" does not follow the property name, so renaming the property
        /// leaves the wire format unchanged, but editing the attribute string changes it.
        /// </summary>
        [JsonProperty("days_on_feed")]
        public int? DaysOnGrainFeed
        {
            get { return _DaysOnGrainFeed; }
            set { _DaysOnGrainFeed = value; }
        }

        [JsonProperty("destination_cd")]
        public int? DestinationCode
        {
            get { return _DestinationCode; }
            set { _DestinationCode = value; }
        }


        [JsonProperty("destination_txt")]
        public string DestinationText
        {
            get { return _DestinationText; }
            set { _DestinationText = value; }
        }

        [JsonProperty("destination_owner")]
        public string DestinationOwner
        {
            get { return _DestinationOwner; }
            set { _DestinationOwner = value; }
        }

        [JsonProperty("supplier")]
        public int? Supplier
        {
            get { return _Supplier; }
            set { _Supplier = value; }
        }

        [JsonProperty("supplier_name")]
        public string SupplierName
        {
            get { return _SupplierName; }
            set { _SupplierName = value; }
        }

        [JsonProperty("processor")]
        public int? Processor
        {
            get { return _Processor; }
            set { _Processor = value; }
        }

        [JsonProperty("processor_name")]
        public string ProcessorName
        {
            get { return _ProcessorName; }
            set { _ProcessorName = value; }
        }

        private System.Collections.Generic.List<JDLotBody> _Bodies;

        /// <summary>
        /// Get-only: callers add or remove bodies through the returned list itself, and the whole
        /// list is serialized under "bodies".
        /// </summary>
        [JsonProperty("bodies")]
        public System.Collections.Generic.List<JDLotBody> Bodies
        {
            get { return _Bodies; }
        }
    }
}
