/*
 * Defines two plain mutable records for sales history: SalesHistories wraps an array of
 * SalesHistory entries with skip, take and totalCount values, and SalesHistory holds one entry's
 * store, period and hour keys with float quantities and money figures. Every property is a direct
 * get and set over a private field, so nothing is computed, checked or kept consistent between
 * members.
 */
using System;

namespace Valtatia.PcsServicePlugins.WelvaLix.Model
{
    public class SalesHistories
    {
        public SalesHistories()
        {

        }

        private string _id;
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _type;
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// A new instance leaves list null, not empty, so code that walks it must check for null
        /// first.
        /// </summary>
        private SalesHistory[] _list;
        public SalesHistory[] list
        {
            get { return _list; }
            set { _list = value; }
        }

        /// <summary>
        /// skip, take and totalCount are stored as given; nothing checks that list.Length matches
        /// take or stays within totalCount.
        /// </summary>
        private int _skip;
        public int skip
        {
            get { return _skip; }
            set { _skip = value; }
        }

        private int _take;
        public int take
        {
            get { return _take; }
            set { _take = value; }
        }

        private int _totalCount;
        public int totalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; }
        }

    }

    public class SalesHistory
    {
        public SalesHistory()
        {

        }

        private string _id;
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// storeID is an int while id is a string, and neither is tied to storeName.
        /// </summary>
        private int _storeID;
        public int storeID
        {
            get { return _storeID; }
            set { _storeID = value; }
        }

        private string _storeName;
        public string storeName
        {
            get { return _storeName; }
            set { _storeName = value; }
        }

        private DateTime _periodBeginning;
        public DateTime periodBeginning
        {
            get { return _periodBeginning; }
            set { _periodBeginning = value; }
        }

        /// <summary>
        /// period and hour are bare ints with no range check, so an hour outside 0 to 23 is kept as
        /// is.
        /// </summary>
        private int _period;
        public int period
        {
            get { return _period; }
            set { _period = value; }
        }

        private int _hour;
        public int hour
        {
            get { return _hour; }
            set { _hour = value; }
        }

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
        /// quantity and dumped are floats, so fractional amounts fit, with about seven significant
        /// digits of precision.
        /// </summary>
        private float _quantity;
        public float quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }

        private float _dumped;
        public float dumped
        {
            get { return _dumped; }
            set { _dumped = value; }
        }

        /// <summary>
        /// The four average unit figures are stored, not derived from sales, cost and quantity, so
        /// they can disagree with those totals.
        /// </summary>
        private float _avgUnitSellInc;
        public float avgUnitSellInc
        {
            get { return _avgUnitSellInc; }
            set { _avgUnitSellInc = value; }
        }

        private float _avgUnitSellEx;
        public float avgUnitSellEx
        {
            get { return _avgUnitSellEx; }
            set { _avgUnitSellEx = value; }
        }

        private float _avgUnitCostInc;
        public float avgUnitCostInc
        {
            get { return _avgUnitCostInc; }
            set { _avgUnitCostInc = value; }
        }

        private float _avgUnitCostEx;
        public float avgUnitCostEx
        {
            get { return _avgUnitCostEx; }
            set { _avgUnitCostEx = value; }
        }

        private float _salesInc;
        public float salesInc
        {
            get { return _salesInc; }
            set { _salesInc = value; }
        }

        private float _salesEx;
        public float salesEx
        {
            get { return _salesEx; }
            set { _salesEx = value; }
        }

        private float _costInc;
        public float costInc
        {
            get { return _costInc; }
            set { _costInc = value; }
        }

        private float _costEx;
        public float costEx
        {
            get { return _costEx; }
            set { _costEx = value; }
        }

        /// <summary>
        /// grossProfit is likewise stored as given and is not worked out from salesEx and costEx or
        /// their Inc counterparts.
        /// </summary>
        private float _grossProfit;
        public float grossProfit
        {
            get { return _grossProfit; }
            set { _grossProfit = value; }
        }

    }

}
