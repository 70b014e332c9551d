/*
 * Base for the per-edition license classes. Subclasses override the GUID, name and fallback code,
 * the version comes from the executing assembly, and the product code list is built lazily.
 */
using System;
using System.Reflection;

using C1.Util.Licensing;

internal class LicenseProductBase : LicensedProduct
{
  internal string productCodes;

  public override Guid ProductId => Guid.Empty;

  public override string ProductName => string.Empty;

  public override Version ProductVersion => Assembly.GetExecutingAssembly().GetName().Version;

  public virtual string DefaultProductCode => null;

  internal string ProductCodes
  {
    get
    {
      // Built from every product-info attribute with a comma after each code, so "S8" and "WD"
      // give "S8,WD,". With no attributes DefaultProductCode is used instead, and a null result is
      // rebuilt on the next read.
      if (this.productCodes == null)
      {
        foreach (C1ProductInfoAttribute productInfo in C1ProductInfoAttribute.GetProductInfoAttributes())
          this.productCodes = this.productCodes + productInfo.ProductCode + ",";
        if (this.productCodes == null)
          this.productCodes = this.DefaultProductCode;
      }
      return this.productCodes;
    }
    set => this.productCodes = value;
  }
}
