/*
 * Copies the product code, fresh flag and package code of a PCS expiry row into a value type.
 * Being a struct, two keys with equal fields compare equal under default equality.
 */
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;

namespace Valtatia.PcsServicePlugins.Syrelix.Lookups;

public struct ProductExpiryKey
{
    public ProductExpiryKey(DbPcsProductExpiry peExpiry)
    {
        ProductCode = peExpiry.fldProductCode;
        Fresh = peExpiry.fldProductFresh;
        PackageCode = peExpiry.fldPackageCode;
    }
    public string ProductCode { get; private set; }
    // fldProductFresh is bit and non-nullable
    public bool Fresh { get; private set; }
    public string PackageCode { get; private set; }
}
