/*
 * Pairs a purchase order number with a retail receiving number as a dictionary key; both are fixed
 * at construction and read-only afterwards. Equals and GetHashCode are not overridden, so value
 * matching relies on ReceivingLinesKeyComparer.
 */
using System.Security.Cryptography;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public class ReceivingLinesKey
    {
        private string _PurchaseOrderNumber;
        private string _RetailReceivingNumber;

        public string PurchaseOrderNumber
        {
            get
            {
                return _PurchaseOrderNumber;
            }
        }

        public string RetailReceivingNumber
        {
            get
            {
                return _RetailReceivingNumber;
            }
        }

        public ReceivingLinesKey(string strPurchaseOrderNumber, string strRetailReceivingNumber)
        {
            _PurchaseOrderNumber = strPurchaseOrderNumber;
            _RetailReceivingNumber = strRetailReceivingNumber;
        }
    }

}
