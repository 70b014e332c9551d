using System;

/// <summary>
/// A product that a licence is made for (ProductInfoBase and the editions derive from it): the licensing classes create one
/// per product type and match licence records against its id.
/// </summary>
internal abstract class IProductModel
{
	public abstract Guid ProductId { get; }

	public abstract string ProductName { get; }

	public abstract Version ProductVersion { get; }

	/// <summary>
	/// Whether a licence found in an unrelated assembly counts for this product. No product says so unless it overrides this.
	/// </summary>
	public virtual bool AcceptAnyLicense
	{
		get { return false; }
	}
}
