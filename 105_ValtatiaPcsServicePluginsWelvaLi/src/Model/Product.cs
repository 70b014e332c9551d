/*
 * Carries one product record as a flat set of private fields, each exposed through a get/set
 * property that stores or returns the value unchanged. No setter validates, converts or links
 * values, so related pairs such as deptCode and deptName, or cost and cartonCost, can be set
 * independently and may disagree. A new instance holds language defaults: null strings, zero
 * numbers, false flags and DateTime.MinValue for every date.
 */
using System;

namespace Valtatia.PcsServicePlugins.WelvaLix.Model
{
    public class Product
    {
        /// <summary>
        /// _g_UId and _guid are two separate strings; nothing here copies one into the other or
        /// checks either for GUID format.
        /// </summary>
        private string _g_UId;  
        private string _guid;    
        /// <summary>
        /// The flags _active, _doNotRange and _deleted are independent, so a record can be both
        /// active and deleted unless a caller prevents it.
        /// </summary>
        private bool _active;   
        private bool _doNotRange;    
        private bool _deleted;
        /// <summary>
        /// _plu and _apn are held as strings, which keeps any leading zeros intact; no length or
        /// digit checks are made.
        /// </summary>
        private string _plu;
        private string _apn;
        private int _salesMode;
        private string _name;
        private int _expiry;
        private int _tare;
        /// <summary>
        /// _hasModifiers, _notForSale and _priceOverride are int rather than bool, unlike the
        /// neighbouring flags, so callers compare them against numbers; any int, including
        /// negatives, is accepted.
        /// </summary>
        private int _hasModifiers;   
        private int _notForSale;
        private int _priceOverride;
        private string _warehouseDirectIndicator;   
        private bool _allowZeroPrice;
        private bool _priceRequired;
        private bool _sendToScale;
        /// <summary>
        /// The cost fields are independent ints: setting one of cost, asEnteredCost,
        /// weightedAvgCost or lastCost does not recompute the others.
        /// </summary>
        private int _cost;
        private int _costCalcMethod;
        private int _asEnteredCost;
        private int _weightedAvgCost;
        private int _lastCost;
        /// <summary>
        /// _costDecimals is stored alongside the int cost values, but this class does not apply it
        /// to any of them.
        /// </summary>
        private int _costDecimals;
        private int _costGSTPercent;
        private int _cartonCost;
        /// <summary>
        /// _price and the tier prices are int while _margin and _grossProfit are float; changing
        /// price here does not update margin or grossProfit.
        /// </summary>
        private int _price;
        private int _gstPercent;
        private int _break1;
        private int _price1;
        private int _break2;
        private int _price2;
        private int _break3;
        private int _price3;
        private bool _fuelItem;
        private bool _alwaysApplyMargin;
        private float _margin;
        private bool _marginRanged;
        private float _minimumMargin;
        private float _maximumMargin;
        private float _grossProfit;
        private int _labelShelfQty;
        private bool _labelSmall;
        private string _externalID; 
        private string _supplierIdentifier; 
        private string _supplierIdentifierGuid;
        private string _preferredSupplier; 
        private string _directNumber; 
        private string _deptCode;
        private string _subDeptCode; 
        private string _minorDeptCode; 
        private string _deptName; 
        private string _subDeptName; 
        private string _minorDeptName; 
        /// <summary>
        /// _cartonQuantity and _cartonCost are separate ints, so with cost 150 and cartonQuantity
        /// 12, cartonCost still holds whatever was last set rather than 1800.
        /// </summary>
        private int _cartonQuantity; 
        private int _baseUnits;
        private float _aws; 
        private int _inventoryAccuracy; 
        private bool _isNormalPriceChangesCampaign; 
        /// <summary>
        /// DateTime fields keep whatever Kind the caller passes, and unset ones read back as
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _lastManualUpdate; 
        /// <summary>
        /// _lastManualUpdatedByUser is not touched when _lastManualUpdate changes; the caller must
        /// set both together.
        /// </summary>
        private string _lastManualUpdatedByUser; 
        private DateTime _activated; 
        private DateTime _lastCountedDate; 
        private int _storeID; 
        private string _text1; 
        private string _text2; 
        private string _imageName;
        private string _altDescription; 
        private string _masterID;  


        /// <summary>
        /// As with every property in this class, the getter returns the backing field and the
        /// setter overwrites it with no check and no change notification.
        /// </summary>
        public string g_UId 
	    { 
		    get { return _g_UId;}
            set { _g_UId = value; }
	    }

         public string guid 
	    { 
		    get { return _guid;}
            set { _guid = value; }
	    }

        public bool active 
	    { 
		    get { return _active;}
            set { _active = value; }
	    }

         public bool doNotRange 
	    { 
		    get { return _doNotRange;}
            set { _doNotRange = value; }
	    }

         public bool deleted 
	    { 
		    get { return _deleted;}
            set { _deleted = value; }
	    }

         public string plu 
	    { 
		    get { return _plu;}
            set { _plu = value; }
	    }

         public string apn 
	    { 
		    get { return _apn;}
            set { _apn = value; }
	    }

         /// <summary>
         /// salesMode is a bare int; this class defines no named values for it.
         /// </summary>
         public int salesMode
	    { 
		    get { return _salesMode;}
            set { _salesMode = value; }
	    }

         public string name 
	    { 
		    get { return _name;}
            set { _name = value; }
        }

         public int expiry
         {
             get { return _expiry; }
             set { _expiry = value; }
         }

         public int tare
         {
             get { return _tare; }
             set { _tare = value; }
         }

         public int hasModifiers
         {
             get { return _hasModifiers; }
             set { _hasModifiers = value; }
         }

         public int notForSale
         {
             get { return _notForSale; }
             set { _notForSale = value; }
         }

         public int priceOverride
         {
             get { return _priceOverride; }
             set { _priceOverride = value; }
         }

         public string warehouseDirectIndicator
         {
             get { return _warehouseDirectIndicator; }
             set { _warehouseDirectIndicator = value; }
         }

         public bool allowZeroPrice
         {
             get { return _allowZeroPrice; }
             set { _allowZeroPrice = value; }
         }

         public bool priceRequired 
	    { 
		    get { return _priceRequired;}
            set { _priceRequired = value; }
        }

         public bool sendToScale
         {
             get { return _sendToScale; }
             set { _sendToScale = value; }
         }

         public int cost
         {
             get { return _cost; }
             set { _cost = value; }
         }

         /// <summary>
         /// costCalcMethod is only stored; nothing in this class uses it to choose among cost,
         /// asEnteredCost, weightedAvgCost and lastCost.
         /// </summary>
         public int costCalcMethod
         {
             get { return _costCalcMethod; }
             set { _costCalcMethod = value; }
         }

         public int asEnteredCost
         {
             get { return _asEnteredCost; }
             set { _asEnteredCost = value; }
         }

         public int weightedAvgCost
         {
             get { return _weightedAvgCost; }
             set { _weightedAvgCost = value; }
         }

         public int lastCost
         {
             get { return _lastCost; }
             set { _lastCost = value; }
         }

         public int costDecimals
         {
             get { return _costDecimals; }
             set { _costDecimals = value; }
         }

         public int costGSTPercent
         {
             get { return _costGSTPercent; }
             set { _costGSTPercent = value; }
         }

         public int cartonCost
         {
             get { return _cartonCost; }
             set { _cartonCost = value; }
         }

         public int price
         {
             get { return _price; }
             set { _price = value; }
         }

         public int gstPercent
         {
             get { return _gstPercent; }
             set { _gstPercent = value; }
         }

         /// <summary>
         /// Quantity breaks are three fixed break/price pairs rather than a collection, so the tier
         /// count is fixed at three, and no order among break1, break2 and break3 is checked.
         /// </summary>
         public int break1
         {
             get { return _break1; }
             set { _break1 = value; }
         }

         public int price1
         {
             get { return _price1; }
             set { _price1 = value; }
         }

         public int break2
         {
             get { return _break2; }
             set { _break2 = value; }
         }

         public int price2
         {
             get { return _price2; }
             set { _price2 = value; }
         }

         public int break3
         {
             get { return _break3; }
             set { _break3 = value; }
         }

         public int price3
         {
             get { return _price3; }
             set { _price3 = value; }
         }

         public bool fuelItem
         {
             get { return _fuelItem; }
             set { _fuelItem = value; }
         }

         public bool alwaysApplyMargin
         {
             get { return _alwaysApplyMargin; }
             set { _alwaysApplyMargin = value; }
         }

         public float margin
         {
             get { return _margin; }
             set { _margin = value; }
         }

         public bool marginRanged
         {
             get { return _marginRanged; }
             set { _marginRanged = value; }
         }

         /// <summary>
         /// minimumMargin and maximumMargin are not checked against each other or against margin,
         /// so a minimum above the maximum is accepted; marginRanged is only a stored flag.
         /// </summary>
         public float minimumMargin
         {
             get { return _minimumMargin; }
             set { _minimumMargin = value; }
         }

         public float maximumMargin
         {
             get { return _maximumMargin; }
             set { _maximumMargin = value; }
         }

         public float grossProfit
         {
             get { return _grossProfit; }
             set { _grossProfit = value; }
         }

         public int labelShelfQty
         {
             get { return _labelShelfQty; }
             set { _labelShelfQty = value; }
         }

         public bool labelSmall
         {
             get { return _labelSmall; }
             set { _labelSmall = value; }
         }

        public string externalID 
	   { 
		    get { return _externalID;}
            set { _externalID = value; }
	   }

        public string supplierIdentifier 
	   { 
		    get { return _supplierIdentifier;}
            set { _supplierIdentifier = value; }
	   }

        /// <summary>
        /// supplierIdentifierGuid is not derived from supplierIdentifier, and neither is compared
        /// with preferredSupplier.
        /// </summary>
        public string supplierIdentifierGuid 
	   { 
		    get { return _supplierIdentifierGuid;}
            set { _supplierIdentifierGuid = value; }
	   }

        public string preferredSupplier 
	   { 
		    get { return _preferredSupplier;}
            set { _preferredSupplier = value; }
	   }

        public string directNumber 
	   { 
		    get { return _directNumber;}
            set { _directNumber = value; }
	   }

        /// <summary>
        /// The department hierarchy is three code/name pairs held separately; setting a code does
        /// not look up or change its matching name.
        /// </summary>
        public string deptCode 
	   { 
		    get { return _deptCode;}
            set { _deptCode = value; }
	   }

        public string subDeptCode 
	   { 
		    get { return _subDeptCode;}
            set { _subDeptCode = value; }
	   }

        public string minorDeptCode 
	   { 
		    get { return _minorDeptCode;}
            set { _minorDeptCode = value; }
	   }

        public string deptName 
	   { 
		    get { return _deptName;}
            set { _deptName = value; }
	   }

        public string subDeptName 
	   { 
		    get { return _subDeptName;}
            set { _subDeptName = value; }
	   }

        public string minorDeptName 
	   { 
		    get { return _minorDeptName;}
            set { _minorDeptName = value; }
	   }

        public int cartonQuantity
	   { 
		    get { return _cartonQuantity;}
            set { _cartonQuantity = value; }
	   }

        public int baseUnits
	   { 
		    get { return _baseUnits;}
            set { _baseUnits = value; }
	   }

        /// <summary>
        /// aws is a float stored as given, with no range check.
        /// </summary>
        public float aws
	   { 
		    get { return _aws;}
            set { _aws = value; }
	   }

        public int inventoryAccuracy
	   { 
		    get { return _inventoryAccuracy;}
            set { _inventoryAccuracy = value; }
	   }

        public bool isNormalPriceChangesCampaign 
	   { 
		    get { return _isNormalPriceChangesCampaign;}
            set { _isNormalPriceChangesCampaign = value; }
	   }

        public DateTime lastManualUpdate 
	   { 
		    get { return _lastManualUpdate;}
            set { _lastManualUpdate = value; }
	   }

        public string lastManualUpdatedByUser 
	   { 
		    get { return _lastManualUpdatedByUser;}
            set { _lastManualUpdatedByUser = value; }
	   }

        public DateTime activated 
	   { 
		    get { return _activated;}
            set { _activated = value; }
	   }

        public DateTime lastCountedDate 
	   { 
		    get { return _lastCountedDate;}
            set { _lastCountedDate = value; }
	   }

        /// <summary>
        /// storeID is an int while the other identifiers are strings, so it reads 0 rather than
        /// null when unset.
        /// </summary>
        public int storeID
	   { 
		    get { return _storeID;}
            set { _storeID = value; }
	   }

        public string text1 
	   { 
		    get { return _text1;}
            set { _text1 = value; }
	   }

        public string text2 
	   { 
		    get { return _text2;}
            set { _text2 = value; }
	   }

        public string imageName 
	   { 
		    get { return _imageName;}
            set { _imageName = value; }
	   }

        public string altDescription 
	   { 
		    get { return _altDescription;}
            set { _altDescription = value; }
	   }

        /// <summary>
        /// masterID is a plain string with no reference to another Product object; resolving it is
        /// left to whoever reads it.
        /// </summary>
        public string masterID 
	   { 
		    get { return _masterID;}
            set { _masterID = value; }
	   }
    }
}
