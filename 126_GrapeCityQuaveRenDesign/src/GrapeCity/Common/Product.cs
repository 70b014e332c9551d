/*
 * Gives products an identity based only on their Guid: Equals and GetHashCode ignore name and
 * version, so two instances sharing a Guid count as the same product.
 */
using System;

namespace GrapeCity.Common
{
  internal abstract class Product
  {
    public abstract Guid Guid { get; }

    public abstract string Name { get; }

    public abstract Version Version { get; }

    public virtual bool AllowLicenseInLibrary
    {
      get { return false; }
    }

    public override bool Equals(object obj)
    {
      var prod = obj as Product;
      return prod != null && this.Guid == prod.Guid;
    }

    public override int GetHashCode()
    {
      return this.Guid.GetHashCode();
    }
  }
}
