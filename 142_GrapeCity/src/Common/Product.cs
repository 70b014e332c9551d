/*
 * Describes a licensed product by its Guid, name and version. Equality and hash code depend only
 * on the Guid, so different subclasses with the same Guid compare equal. LicenseData creates
 * products through new T() to match the license's product code.
 */
using System;

namespace GrapeCity.Common
{
    internal abstract class Product
    {
        public abstract Guid Guid { get; }

        public abstract string Name { get; }

        public abstract Version Version { get; }

        public virtual bool AllowLicenseInLibrary => false;

        public override bool Equals(object obj)
        {
            if (obj is Product product)
            {
                return Guid == product.Guid;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }
    }
}
