/*
 * Abstract description of a product, giving its name, code, GUID and version, used to decide
 * whether a component license applies to it.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Common.SA3
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ProductDescriptor
    {
        public abstract string ProductName { get; }

        public abstract string Code { get; }

        public abstract Guid Guid { get; }

        public abstract Version Version { get; }

        /// <summary>
        /// A license is accepted when its version number is 0, which marks it as valid for every
        /// version, or when it equals this product's version number as computed by
        /// Crypto.VersionToNumber.
        /// </summary>
        public virtual bool Accepts(SA3ComponentLicense license)
        {
            if ((Crypto.VersionToNumber(license.Version) == 0 ||
                Crypto.VersionToNumber(license.Version) == Crypto.VersionToNumber(Version)))
            {
                return true;
            }

            return false;
        }
    }
}
