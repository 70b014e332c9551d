using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;

namespace Valtatia.PcsServicePlugins.Garronor.Lookups;

/// <summary>
/// Used to link a Garronor.ProductForDispatch with a Pcs.ProductExpiry without
/// actually linking them.
/// </summary>
public struct ProductExpiryKey
{
    /// <summary>
    /// Struct equality compares code, freshness and package code, so keys built from matching
    /// expiry records are equal.
    /// </summary>
    public ProductExpiryKey(DbPcsProductExpiry peExpiry)
    {
        ProductCode = peExpiry.fldProductCode;
        Fresh = peExpiry.fldProductFresh;
        PackageCode = peExpiry.fldPackageCode;
    }

    public string ProductCode { get; private set; }
    public bool Fresh { get; private set; }
    public string PackageCode { get; private set; }
}
