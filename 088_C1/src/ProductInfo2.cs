/*
 * Abstract description of a licensed product, giving its id, name and version. Equality and
 * hashing use ProductId alone, so instances of different subclasses with the same id compare
 * equal.
 */
using System;

internal abstract class ProductInfo2
{
    public abstract Guid ProductId { get; }

    public abstract string ProductName { get; }

    public abstract Version ProductVersion { get; }

    public virtual bool IsRuntimeOnly
    {
        get
        {
            return false;
        }
    }

    public override bool Equals(object obj)
    {
        var licenseProduct = obj as ProductInfo2;
        return licenseProduct != null && this.ProductId == licenseProduct.ProductId;
    }

    public override int GetHashCode()
    {
        return this.ProductId.GetHashCode();
    }
}
