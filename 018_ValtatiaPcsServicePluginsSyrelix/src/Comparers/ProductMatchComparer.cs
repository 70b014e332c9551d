using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtatia.PcsServicePlugins.Syrelix.Lookups;

namespace Valtatia.PcsServicePlugins.Syrelix.Comparers
{
  /// <summary>
  /// Two matches are equal when their Syrelix products share an ItemCode, so duplicates by item
  /// code collapse in sets and Distinct.
  /// </summary>
  [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
  public class ProductMatchComparer : IEqualityComparer<ProductMatch>
  {
    public bool Equals(ProductMatch x, ProductMatch y)
    {
      if (ReferenceEquals(x, y))
      {
        return true;
      }

      if (x is null || y is null)
      {
        return false;
      }

      // A null SyrelixProduct counts as a null item code, matching GetHashCode.
      return x.SyrelixProduct?.ItemCode == y.SyrelixProduct?.ItemCode;
    }

    public int GetHashCode(ProductMatch obj)
    {
      // A null product or item code hashes to 0, so such entries still land in one bucket.
      return obj.SyrelixProduct?.ItemCode?.GetHashCode() ?? 0;
    }
  }
}
