using System;
using System.ComponentModel;

namespace GrapeCity.Common
{
    /// <summary>
    /// The licence provider named by the spreadsheet ribbon bar's [LicenseProvider]. The spread's product (the
    /// <see cref="Product"/> that <see cref="GarveNiaFxLicenseProvider{T}"/> would verify a key against) is not in the
    /// sources, so no licence is granted: a caller of LicenseManager.Validate gets the LicenseException, IsValid false.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SpreadLicenseProvider : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
                throw new LicenseException(type);
            return null;
        }
    }
}
