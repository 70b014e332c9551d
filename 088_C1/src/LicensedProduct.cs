/*
 * Base for product descriptions whose equality and hash code depend only on ProductId, so
 * instances with the same id but different names or versions are equal; IsEvaluation is false
 * unless overridden.
 */
using System;

internal abstract class LicensedProduct
{
    public override bool Equals(object obj)
    {
        var p = obj as LicensedProduct;
        if (p == null)
            return false;
        return this.ProductId == p.ProductId;
    }
    public override int GetHashCode()
    {
        return this.ProductId.GetHashCode();
    }
    public virtual bool IsEvaluation
    {
        get
        {
            return false;
        }
    }
    public abstract Guid ProductId { get; }
    public abstract string ProductName { get; }
    public abstract Version ProductVersion { get; }

    protected LicensedProduct()
    {
    }
}
