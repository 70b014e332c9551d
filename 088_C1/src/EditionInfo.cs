/*
 * Base for the edition descriptors handed to LicensedProduct2: each subclass overrides the GUID,
 * display name and ProductCode, and the version comes from the assembly that holds this code.
 * ProductCodes builds its list once from the C1ProductInfoAttribute4 entries and uses ProductCode
 * only when that scan yields nothing.
 */
using System;
using System.Reflection;
using C1.Util.Licensing;

internal class EditionInfo : LicensedProduct2
{
	internal string productCodes = null;

	public override Guid ProductId => Guid.Empty;

	public override string ProductName => string.Empty;

	public override Version ProductVersion => Assembly.GetExecutingAssembly().GetName().Version;

	public virtual string ProductCode => null;

	internal string ProductCodes
	{
		get
		{
			if (productCodes == null)
			{
				foreach (C1ProductInfoAttribute4 productInfoAttribute in C1ProductInfoAttribute4.GetProductInfoAttributes())
				{
					// Each code gets a trailing comma, e.g. attributes with codes AH and BZ give
					// "AH,BZ,".
					productCodes = productCodes + productInfoAttribute.ProductCode + ",";
				}
				// Still null only when no attributes were found; if ProductCode is null too, the
				// scan repeats on the next read.
				if (productCodes == null)
				{
					productCodes = ProductCode;
				}
			}
			return productCodes;
		}
		set
		{
			productCodes = value;
		}
	}
}
