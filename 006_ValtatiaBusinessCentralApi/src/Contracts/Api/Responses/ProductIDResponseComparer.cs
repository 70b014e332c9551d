using System.Collections.Generic;

namespace Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

/// <summary>
/// Two items are the same when both their number and their vendor item number match.
/// </summary>
public class ProductIDResponseComparer : IEqualityComparer<ProductIDResponse>
{
    public bool Equals(ProductIDResponse x, ProductIDResponse y)
    {
        if (ReferenceEquals(x, y))
            return true;
        if (x == null || y == null)
            return false;
        return x.No == y.No && x.VendorItemNumber == y.VendorItemNumber;
    }

    public int GetHashCode(ProductIDResponse obj)
    {
        return ((obj.No?.GetHashCode() ?? 0) * 397) ^ (obj.VendorItemNumber?.GetHashCode() ?? 0);
    }
}
