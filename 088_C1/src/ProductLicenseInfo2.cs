/*
 * Base license descriptor that edition subclasses override for Guid, name and fallback code; it
 * reports the executing assembly's version and builds product codes lazily.
 */
using System;
using System.Reflection;
using C1.Util.Licensing;

internal class ProductLicenseInfo2 : ProductInfo2
{
	internal string CachedProductCodes;

	public override Guid ProductId => Guid.Empty;

	public override string ProductName => string.Empty;

	public override Version ProductVersion => Assembly.GetExecutingAssembly().GetName().Version;

	public virtual string DefaultProductCode => null;

	internal string ProductCodes
	{
		get
		{
			if (CachedProductCodes == null)
			{
				// Each attribute's code is appended with a comma: a null cache plus "AB" gives
				// "AB,", so joined codes end in a trailing comma.
				C1ProductInfoAttribute[] productInfoAttributes = C1ProductInfoAttribute.GetProductInfoAttributes();
				foreach (C1ProductInfoAttribute c1ProductInfoAttribute in productInfoAttributes)
				{
					CachedProductCodes = CachedProductCodes + c1ProductInfoAttribute.ProductCode + ",";
				}
				// Null only when no attributes exist; if DefaultProductCode is also null, the
				// cache stays null and the lookup repeats on every read.
				if (CachedProductCodes == null)
				{
					CachedProductCodes = DefaultProductCode;
				}
			}
			return CachedProductCodes;
		}
		set
		{
			CachedProductCodes = value;
		}
	}
}
