/*
 * Holds one order line as a mutable record: every property is a plain get and set over its own
 * private field, with no checks, conversions or links between members, so an instance keeps
 * exactly what was assigned. Quantities come in parallel sets, unprefixed, picked, shipped and
 * received, each as cartons, units and weight, and nothing here keeps those sets consistent with
 * each other.
 */
using System;


namespace Valtatia.PcsServicePlugins.WelvaLix.Model
{
    public class GAPOrderDetail
    {

        /// <summary>
        /// The empty constructor leaves every member at its default: strings null, ints and the
        /// float 0, bools false and both DateTimes at DateTime.MinValue, so a zero or false read
        /// back can't be told apart from a member that was never set.
        /// </summary>
        public GAPOrderDetail()
        {
        }

        private int _id;
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Kept as a string, not a Guid, so its format is never parsed or checked here.
        /// </summary>
        private string _orderGuid;
        public string orderGuid
        {
            get { return _orderGuid; }
            set { _orderGuid = value; }
        }

        private string _orderIdentifier;
        public string orderIdentifier
        {
            get { return _orderIdentifier; }
            set { _orderIdentifier = value; }
        }

        /// <summary>
        /// pluG_UID and pluGuid are two independent fields; assigning one leaves the other
        /// unchanged.
        /// </summary>
        private string _pluG_UID;
        public string pluG_UID
        {
            get { return _pluG_UID; }
            set { _pluG_UID = value; }
        }

        private string _pluGuid;
        public string pluGuid
        {
            get { return _pluGuid; }
            set { _pluGuid = value; }
        }

        /// <summary>
        /// The Kind of the assigned DateTime is kept as given; this class does no time-zone
        /// conversion, and nothing orders it against updated.
        /// </summary>
        private DateTime _created;
        public DateTime created
        {
            get { return _created; }
            set { _created = value; }
        }

        private string _plu;
        public string plu
        {
            get { return _plu; }
            set { _plu = value; }
        }

        private string _apn;
        public string apn
        {
            get { return _apn; }
            set { _apn = value; }
        }

        private string _itemNumber;
        public string itemNumber
        {
            get { return _itemNumber; }
            set { _itemNumber = value; }
        }

        private string _directNumber;
        public string directNumber
        {
            get { return _directNumber; }
            set { _directNumber = value; }
        }

        private string _directIndicator;
        public string directIndicator
        {
            get { return _directIndicator; }
            set { _directIndicator = value; }
        }

        /// <summary>
        /// A bare int with no range or enum check, so any value, negative included, is stored as
        /// is.
        /// </summary>
        private int _salesMode;
        public int salesMode
        {
            get { return _salesMode; }
            set { _salesMode = value; }
        }

        /// <summary>
        /// A flag only; it doesn't switch which of units or weight the class fills, since all those
        /// setters stay unconditional.
        /// </summary>
        private bool _orderByWeight;
        public bool orderByWeight
        {
            get { return _orderByWeight; }
            set { _orderByWeight = value; }
        }

        /// <summary>
        /// An int, so a price with a fraction can't be held here unless the caller scales it first;
        /// the class does no scaling itself.
        /// </summary>
        private int _sellPrice;
        public int sellPrice
        {
            get { return _sellPrice; }
            set { _sellPrice = value; }
        }

        private bool _inventoryFixed;
        public bool inventoryFixed
        {
            get { return _inventoryFixed; }
            set { _inventoryFixed = value; }
        }

        private bool _hasInventory;
        public bool hasInventory
        {
            get { return _hasInventory; }
            set { _hasInventory = value; }
        }

        private int _inventoryAccuracy;
        public int inventoryAccuracy
        {
            get { return _inventoryAccuracy; }
            set { _inventoryAccuracy = value; }
        }

        private int _onOrder;
        public int onOrder
        {
            get { return _onOrder; }
            set { _onOrder = value; }
        }

        private int _onOrderPacks;
        public int onOrderPacks
        {
            get { return _onOrderPacks; }
            set { _onOrderPacks = value; }
        }

        /// <summary>
        /// cost and costDecimals are separate ints that no member combines, so any reading of one
        /// through the other is left to the caller.
        /// </summary>
        private int _cost;
        public int cost
        {
            get { return _cost; }
            set { _cost = value; }
        }

        private int _costDecimals;
        public int costDecimals
        {
            get { return _costDecimals; }
            set { _costDecimals = value; }
        }

        /// <summary>
        /// Independent of costDecimals; setting one does not update the other.
        /// </summary>
        private int _pickedCostDecimals;
        public int pickedCostDecimals
        {
            get { return _pickedCostDecimals; }
            set { _pickedCostDecimals = value; }
        }

        /// <summary>
        /// The only float in this class: it holds about seven significant digits, so a value read
        /// back may differ slightly from the decimal written.
        /// </summary>
        private float _averagePackSize;
        public float averagePackSize
        {
            get { return _averagePackSize; }
            set { _averagePackSize = value; }
        }

        private int _cartonQuantity;
        public int cartonQuantity
        {
            get { return _cartonQuantity; }
            set { _cartonQuantity = value; }
        }

        /// <summary>
        /// Plain int with no enum or allowed-value check.
        /// </summary>
        private int _status;
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Set independently of created; nothing enforces updated being the later of the two.
        /// </summary>
        private DateTime _updated;
        public DateTime updated
        {
            get { return _updated; }
            set { _updated = value; }
        }

        private bool _increment;
        public bool increment
        {
            get { return _increment; }
            set { _increment = value; }
        }

        private string _description;
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }

        private bool _unknownScanItem;
        public bool unknownScanItem
        {
            get { return _unknownScanItem; }
            set { _unknownScanItem = value; }
        }

        private bool _lastChance;
        public bool lastChance
        {
            get { return _lastChance; }
            set { _lastChance = value; }
        }

        private int _holdOff;
        public int holdOff
        {
            get { return _holdOff; }
            set { _holdOff = value; }
        }

        private bool _doNotRange;
        public bool doNotRange
        {
            get { return _doNotRange; }
            set { _doNotRange = value; }
        }

        private bool _doNotOrder;
        public bool doNotOrder
        {
            get { return _doNotOrder; }
            set { _doNotOrder = value; }
        }

        /// <summary>
        /// A whole-number int, so a fractional percentage can't be held here.
        /// </summary>
        private int _costGSTPercent;
        public int costGSTPercent
        {
            get { return _costGSTPercent; }
            set { _costGSTPercent = value; }
        }

        private bool _orderDetailReceive;
        public bool orderDetailReceive
        {
            get { return _orderDetailReceive; }
            set { _orderDetailReceive = value; }
        }

        /// <summary>
        /// The unprefixed cartons, units and weight sit beside picked, shipped and received
        /// counterparts; the setters don't relate them, so for example pickedUnits 12 can be stored
        /// alongside units 10.
        /// </summary>
        private int _cartons;
        public int cartons
        {
            get { return _cartons; }
            set { _cartons = value; }
        }

        private int _units;
        public int units
        {
            get { return _units; }
            set { _units = value; }
        }

        private int _weight;
        public int weight
        {
            get { return _weight; }
            set { _weight = value; }
        }

        /// <summary>
        /// Picked values are stored as given; no member derives them from, or caps them at, the
        /// unprefixed counts.
        /// </summary>
        private int _pickedCartons;
        public int pickedCartons
        {
            get { return _pickedCartons; }
            set { _pickedCartons = value; }
        }

        private int _pickedUnits;
        public int pickedUnits
        {
            get { return _pickedUnits; }
            set { _pickedUnits = value; }
        }

        private int _pickedWeight;
        public int pickedWeight
        {
            get { return _pickedWeight; }
            set { _pickedWeight = value; }
        }

        /// <summary>
        /// Shipped values have no link to the picked ones above.
        /// </summary>
        private int _shippedCartons;
        public int shippedCartons
        {
            get { return _shippedCartons; }
            set { _shippedCartons = value; }
        }

        private int _shippedUnits;
        public int shippedUnits
        {
            get { return _shippedUnits; }
            set { _shippedUnits = value; }
        }

        private int _shippedWeight;
        public int shippedWeight
        {
            get { return _shippedWeight; }
            set { _shippedWeight = value; }
        }

        private int _receivedCartons;
        public int receivedCartons
        {
            get { return _receivedCartons; }
            set { _receivedCartons = value; }
        }

        /// <summary>
        /// Separate from cartonQuantity; assigning one never changes the other.
        /// </summary>
        private int _receivedCartonQuantity;
        public int receivedCartonQuantity
        {
            get { return _receivedCartonQuantity; }
            set { _receivedCartonQuantity = value; }
        }

        private int _receivedUnits;
        public int receivedUnits
        {
            get { return _receivedUnits; }
            set { _receivedUnits = value; }
        }

        private int _receivedWeight;
        public int receivedWeight
        {
            get { return _receivedWeight; }
            set { _receivedWeight = value; }
        }

    }
}
