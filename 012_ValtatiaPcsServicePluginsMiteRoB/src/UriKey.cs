/*
 * Keys a request by order id and purchase order number, and acts as its own equality comparer so
 * dictionaries or sets can match keys by value. Two keys are equal when both fields match, with
 * the number compared case-sensitively. The hash combines the number's hash, or zero when it is
 * null or empty, with the id.
 */
using System.Collections.Generic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public class UriKey : EqualityComparer<UriKey>
    {
        private int _OrderID;
        
        private string _PurchaseOrderNumber;

        public UriKey()
        {
        }

        public int OrderID
        {
            get
            {
                return this._OrderID;
            }
            set
            {
                this._OrderID = value;
            }
        }

        public string PurchaseOrderNumber
        {
            get
            {
                return this._PurchaseOrderNumber;
            }
            set
            {
                this._PurchaseOrderNumber = value;
            }
        }

        public override bool Equals(UriKey x, UriKey y)
        {
            bool result;
            if (ReferenceEquals(x, y))
            {
                result = true;
            }
            else if ((x == null) | (y == null))
            {
                result = false;
            }
            else
            {
                // With false, CompareString is case-sensitive and treats null like an empty
                // string. This agrees with GetHashCode, which gives both a zero hash.
                result = ((Operators.CompareString(x.PurchaseOrderNumber, y.PurchaseOrderNumber, false) == 0) & (x.OrderID == y.OrderID));
            }
            return result;
        }

        public override int GetHashCode(UriKey obj)
        {
            int numberHash = string.IsNullOrEmpty(obj.PurchaseOrderNumber) ? 0 : obj.PurchaseOrderNumber.GetHashCode();
            // Example: id 5 with an empty number gives 0*397 ^ 5 = 5. Unchecked lets the
            // multiplication wrap instead of throwing.
            return unchecked(numberHash * 397) ^ obj.OrderID;
        }
    }
}
