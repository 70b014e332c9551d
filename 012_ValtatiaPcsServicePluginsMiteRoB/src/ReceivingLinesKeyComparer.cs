/*
 * Equality for ReceivingLinesKey based on both of its strings, used by ReceivingLinesDictionary.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public class ReceivingLinesKeyComparer : EqualityComparer<ReceivingLinesKey>
    {
        public ReceivingLinesKeyComparer() : base()
        {
        }

        public override bool Equals(ReceivingLinesKey x, ReceivingLinesKey y)
        {
            bool Equals;
            if (object.ReferenceEquals(x, y))
            {
                Equals = true;
            }
            else if (y is null | x is null)
            {
                Equals = false;
            }
            else
            {
                // CompareString with false does a case-sensitive comparison and treats null and
                // empty as equal, so ("", "R1") matches (null, "R1").
                Equals = Operators.CompareString(x.PurchaseOrderNumber, y.PurchaseOrderNumber, false) == 0 & Operators.CompareString(x.RetailReceivingNumber, y.RetailReceivingNumber, false) == 0;
            }

            return Equals;
        }

        public override int GetHashCode(ReceivingLinesKey x)
        {
            int GetHashCode;
            // Any null or whitespace part hashes to 0, which keeps the null/empty matches above in
            // the same bucket.
            if ((string.IsNullOrWhiteSpace(x.RetailReceivingNumber)) | (string.IsNullOrWhiteSpace(x.PurchaseOrderNumber)))
            {
                GetHashCode = 0;
            }
            else
            {
                // XOR makes ("A","B") and ("B","A") hash alike; Equals still tells them apart.
                GetHashCode = x.RetailReceivingNumber.GetHashCode() ^ x.PurchaseOrderNumber.GetHashCode();
            }
            return GetHashCode;
        }
    }
}
