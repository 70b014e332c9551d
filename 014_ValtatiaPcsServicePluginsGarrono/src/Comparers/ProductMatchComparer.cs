using System.Collections.Generic;
using Valtatia.PcsServicePlugins.Garronor.Lookups;

namespace Valtatia.PcsServicePlugins.Garronor.Comparers
{
    /// <summary>
    /// Treats two product matches as the same when their product item codes are equal.
    /// </summary>
    public class ProductMatchComparer : IEqualityComparer<ProductMatch>
    {
        public bool Equals(ProductMatch x, ProductMatch y)
        {
            // Check whether the compared objects reference the same data.
            if (ReferenceEquals(x, y)) return true;

            // Check whether any of the compared objects is null.
            if (x is null || y is null) return false;

            // The products are equal if they have the same item code
            return x.GarronorProduct?.ItemCode == y.GarronorProduct?.ItemCode;
        }

        public int GetHashCode(ProductMatch obj)
        {
            //Get hash code for the item code if it is not null.
            return obj.GarronorProduct?.ItemCode?.GetHashCode() ?? 0;
        }
    }
}
