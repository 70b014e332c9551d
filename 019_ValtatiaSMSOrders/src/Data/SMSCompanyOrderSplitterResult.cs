/*
 * Holds two lists together, failed items and orders, which the constructor stores and the
 * getter-only properties return.
 */
using System.Collections.Generic;

namespace Valtatia.SMSOrders.Data
{
    public class SMSCompanyOrderSplitterResult
    {
        private List<SMSOrderFailedItem> _FailedItems;
        private List<SMSOrder> _Orders;

        public List<SMSOrderFailedItem> FailedItems { get { return _FailedItems; } }
        public List<SMSOrder> Orders { get { return _Orders; } }

        /// <summary>
        /// Keeps the references as passed, without copying or null checks, so later changes to
        /// either list show through the properties.
        /// </summary>
        public SMSCompanyOrderSplitterResult(List<SMSOrderFailedItem> lstFailedItems, List<SMSOrder> lstOrders)
        {
            this._FailedItems = lstFailedItems;
            this._Orders = lstOrders;
        }
    }
}
