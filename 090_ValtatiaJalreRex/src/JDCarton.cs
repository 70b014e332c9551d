/*
 * Holds one carton record that Json.NET fills from JSON and writes back out, each property bound
 * by its attribute to a fixed JSON name. Most scalars are nullable or strings, so an absent or
 * null field stays null, while the two int keys fall back to 0 when absent. The nullable flags
 * pass through BooleanJsonConverter instead of Json.NET's built-in bool handling. Two nested
 * lists, actions and packaging parts, are created in the constructor and exposed without setters,
 * so reading JSON adds items into those instances rather than replacing them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Valtatia.JalreRex
{
    public class JDCarton
    {
        /// <summary>
        /// Both lists must exist before deserialization. Action and Packaging have no setter, so
        /// Json.NET can only add parsed array items into these instances. Without them the lists
        /// would stay null and nested items would have nowhere to go. A freshly built carton
        /// serializes them as empty arrays rather than null.
        /// </summary>
        public JDCarton()
        {
            _Action = new List<JDAction>();
            _Packaging = new List<JDCartonPackaging>();
        }
        /// <summary>
        /// CartonID and Sequence are the only non-nullable value-type fields. An absent JSON field
        /// leaves them 0, and an explicit JSON null makes Json.NET throw instead of storing
        /// anything.
        /// </summary>
        private int _CartonID;
        private int _Sequence;
        private string _ProductID;
        private string _Barcode;
        private string _SprayMark1;
        private string _SprayMark2;
        /// <summary>
        /// Using decimal keeps a weight such as 12.35 exact in base ten, which double would not.
        /// Null means the field was missing or null in the JSON.
        /// </summary>
        private decimal? _GrossWeight;
        private decimal? _NominalWeight;
        /// <summary>
        /// Each flag is tri-state, so null (not sent) stays distinct from false. How the flag looks
        /// in JSON is set by the converter on its property below, not here.
        /// </summary>
        private bool? _IsButtCarton;
        private bool? _IsChilledCode;
        private bool? _IsFrozenCode;
        private bool? _IsOffal;
        private bool? _IsStocktakeLostUnit;
        private bool? _IsWorkInProgress;
        private bool? _IsShipped;
        private bool? _IsAvailable;
        private bool? _IsDeleted;
        private bool? _IsInProduction;
        private bool? _IsOnQCHold;
        private string _QCHoldReason;
        private string _Sscc;
        private int? _AusmeatPieces;
        private int? _Shift;
        private int? _Run;
        private string _RunName;
        private int? _BatchNum;
        private int? _PackagingID;
        private int? _SalesOrderNo;
        private int? _SalesOrderLine;
        private int? _ShipmentNo;
        private string _InventoryLocationStatus;
        private int? _TimeInInventory;
        private int? _MaxTimeNeeded;
        private DateTime? _CartonRegistration;
        private DateTime? _ExpiryDate;
        private DateTime? _SlaughterDate;
        private DateTime? _ProducedDate;
        private DateTime? _DispatchTime;
        private DateTime? _LastTransaction;
        private int? _MaterialID;
        private int? _XrayCL;
        private decimal? _TmsCL;
        private string _CartonSize;
        private string _BagID;
        private DateTime? _LastUpdate;
        private List<JDAction> _Action;
        private List<JDCartonPackaging> _Packaging;
        /// <summary>
        /// The strings in JsonProperty, not the C# names, form the JSON contract. Renaming a
        /// property is harmless, but editing a name string stops existing JSON from binding to it.
        /// </summary>
        [JsonProperty("cartonID")]
        public int CartonID
        {
            get { return _CartonID; }
            set { _CartonID = value; }
        }
        [JsonProperty("sequence")]
        public int Sequence
        {
            get { return _Sequence; }
            set { _Sequence = value; }
        }
        [JsonProperty("productID")]
        public string ProductID
        {
            get { return _ProductID; }
            set { _ProductID = value; }
        }
        [JsonProperty("barcode")]
        public string Barcode
        {
            get { return _Barcode; }
            set { _Barcode = value; }
        }
        [JsonProperty("spraymark1")]
        public string SprayMark1
        {
            get { return _SprayMark1; }
            set { _SprayMark1 = value; }
        }
        [JsonProperty("spraymark2")]
        public string SprayMark2
        {
            get { return _SprayMark2; }
            set { _SprayMark2 = value; }
        }
        [JsonProperty("gross_weight")]
        public decimal? GrossWeight
        {
            get { return _GrossWeight; }
            set { _GrossWeight = value; }
        }
        [JsonProperty("nominal_weight")]
        public decimal? NominalWeight
        {
            get { return _NominalWeight; }
            set { _NominalWeight = value; }
        }
        /// <summary>
        /// Every flag property carries both attributes: its JSON name, and BooleanJsonConverter,
        /// which Json.NET calls to read and write the value.
        /// </summary>
        [JsonProperty("is_butt_carton")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? IsButtCarton
        {
            get { return _IsButtCarton; }
            set { _IsButtCarton = value; }
        }
        [JsonProperty("is_chilled_code")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? IsChilledCode
        {
            get { return _IsChilledCode; }
            set { _IsChilledCode = value; }
        }
        [JsonProperty("is_frozen_code")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? IsFrozenCode
        {
            get { return _IsFrozenCode; }
            set { _IsFrozenCode = value; }
        }
        [JsonProperty("is_offal")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? IsOffal
        {
            get { return _IsOffal; }
            set { _IsOffal = value; }
        }
        /// <summary>
        /// Several JSON names differ from the C# names, such as is_stlu, is_wip and
        /// invent_locat_sts, so search the JSON by these strings.
        /// </summary>
        [JsonProperty("is_stlu")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? IsStocktakeLostUnit
        {
            get { return _IsStocktakeLostUnit; }
            set { _IsStocktakeLostUnit = value; }
        }
        [JsonProperty("is_wip")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? IsWorkInProgress
        {
            get { return _IsWorkInProgress; }
            set { _IsWorkInProgress = value; }
        }
        [JsonProperty("is_shipped")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? IsShipped
        {
            get { return _IsShipped; }
            set { _IsShipped = value; }
        }
        [JsonProperty("is_available")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? IsAvailable
        {
            get { return _IsAvailable; }
            set { _IsAvailable = value; }
        }
        [JsonProperty("is_deleted")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? IsDeleted
        {
            get { return _IsDeleted; }
            set { _IsDeleted = value; }
        }
        [JsonProperty("is_in_production")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? IsInProduction
        {
            get { return _IsInProduction; }
            set { _IsInProduction = value; }
        }
        [JsonProperty("is_on_qcgold")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? IsOnQCHold
        {
            get { return _IsOnQCHold; }
            set { _IsOnQCHold = value; }
        }
        /// <summary>
        /// The reason and the hold flag are stored independently. Nothing here keeps them
        /// consistent, so a reason can be present while IsOnQCHold is false or null.
        /// </summary>
        [JsonProperty("qchold_reason")]
        public string QCHoldReason
        {
            get { return _QCHoldReason; }
            set { _QCHoldReason = value; }
        }
        [JsonProperty("sscc")]
        public string Sscc
        {
            get { return _Sscc; }
            set { _Sscc = value; }
        }
        [JsonProperty("ausmeat_pieces")]
        public int? AusmeatPieces
        {
            get { return _AusmeatPieces; }
            set { _AusmeatPieces = value; }
        }
        [JsonProperty("shift")]
        public int? Shift
        {
            get { return _Shift; }
            set { _Shift = value; }
        }
        [JsonProperty("run")]
        public int? Run
        {
            get { return _Run; }
            set { _Run = value; }
        }
        [JsonProperty("run_name")]
        public string RunName
        {
            get { return _RunName; }
            set { _RunName = value; }
        }
        [JsonProperty("batchnum")]
        public int? BatchNum
        {
            get { return _BatchNum; }
            set { _BatchNum = value; }
        }
        /// <summary>
        /// This single number is stored apart from the Packaging list, and no code here links it to
        /// that list's entries.
        /// </summary>
        [JsonProperty("packaging_ID")]
        public int? PackagingID
        {
            get { return _PackagingID; }
            set { _PackagingID = value; }
        }
        /// <summary>
        /// Order number, order line and shipment number are independent nullable ints. Any of them
        /// may be null while the others are set.
        /// </summary>
        [JsonProperty("sales_order_no")]
        public int? SalesOrderNo
        {
            get { return _SalesOrderNo; }
            set { _SalesOrderNo = value; }
        }
        [JsonProperty("sales_order_line")]
        public int? SalesOrderLine
        {
            get { return _SalesOrderLine; }
            set { _SalesOrderLine = value; }
        }
        [JsonProperty("shipment_no")]
        public int? ShipmentNo
        {
            get { return _ShipmentNo; }
            set { _ShipmentNo = value; }
        }
        [JsonProperty("invent_locat_sts")]
        public string InventoryLocationStatus
        {
            get { return _InventoryLocationStatus; }
            set { _InventoryLocationStatus = value; }
        }
        [JsonProperty("time_in_invent")]
        public int? TimeInInventory
        {
            get { return _TimeInInventory; }
            set { _TimeInInventory = value; }
        }
        [JsonProperty("max_time_needed")]
        public int? MaxTimeNeeded
        {
            get { return _MaxTimeNeeded; }
            set { _MaxTimeNeeded = value; }
        }
        /// <summary>
        /// Json.NET turns a date-formatted JSON string into each DateTime? field. A missing field
        /// or JSON null leaves the value null.
        /// </summary>
        [JsonProperty("carton_registration")]
        public DateTime? CartonRegistration
        {
            get { return _CartonRegistration; }
            set { _CartonRegistration = value; }
        }
        [JsonProperty("expiry_date")]
        public DateTime? ExpiryDate
        {
            get { return _ExpiryDate; }
            set { _ExpiryDate = value; }
        }
        [JsonProperty("slaughter_date")]
        public DateTime? SlaughterDate
        {
            get { return _SlaughterDate; }
            set { _SlaughterDate = value; }
        }
        [JsonProperty("produced_date")]
        public DateTime? ProducedDate
        {
            get { return _ProducedDate; }
            set { _ProducedDate = value; }
        }
        [JsonProperty("dispatch_time")]
        public DateTime? DispatchTime
        {
            get { return _DispatchTime; }
            set { _DispatchTime = value; }
        }
        [JsonProperty("last_transaction")]
        public DateTime? LastTransaction
        {
            get { return _LastTransaction; }
            set { _LastTransaction = value; }
        }
        [JsonProperty("materialID")]
        public int? MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }
        [JsonProperty("xray_cl")]
        public int? XrayCL
        {
            get { return _XrayCL; }
            set { _XrayCL = value; }
        }
        [JsonProperty("tms_cl")]
        public decimal? TmsCL
        {
            get { return _TmsCL; }
            set { _TmsCL = value; }
        }
        [JsonProperty("carton_size")]
        public string CartonSize
        {
            get { return _CartonSize; }
            set { _CartonSize = value; }
        }
        [JsonProperty("bag_ID")]
        public string BagID
        {
            get { return _BagID; }
            set { _BagID = value; }
        }
        /// <summary>
        /// Json.NET writes this name exactly as spelled, capitals included. When reading, it falls
        /// back to a case-insensitive match, so an incoming last_update still binds.
        /// </summary>
        [JsonProperty("Last_Update")]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set { _LastUpdate = value; }
        }

        /// <summary>
        /// Being get-only, this list is mutated and never replaced. Populating an already filled
        /// carton from JSON therefore appends to the existing entries: two stored actions plus two
        /// incoming give four.
        /// </summary>
        [JsonProperty("action")]
        public List<JDAction> Action => _Action;

        /// <summary>
        /// The same rules as Action apply: the instance comes from the constructor, and JSON items
        /// are added into it.
        /// </summary>
        [JsonProperty("packaging")]
        public List<JDCartonPackaging> Packaging => _Packaging;
    }
}
