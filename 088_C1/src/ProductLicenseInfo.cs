/*
 * Base license description. Its id is empty, its name is an empty string, its ProductCode is null
 * and its version is read from the executing assembly. ProductCodes builds a comma-joined list
 * from product info attributes and caches it.
 */
using System;
using System.Reflection;
using C1.Util.Licensing;

internal class ProductLicenseInfo : LicensedProduct3
{
    internal string productCodeCache;

    public ProductLicenseInfo()
    {
    }

    public override Guid ProductId
    {
        get { return Guid.Empty; }
    }

    public override string ProductName
    {
        get { return string.Empty; }
    }

    public override Version ProductVersion
    {
        get { return Assembly.GetExecutingAssembly().GetName().Version; }
    }

    public virtual string ProductCode
    {
        get { return null; }
    }

    internal string ProductCodes
    {
        get
        {
            // Each attribute code is followed by a comma, so codes "A" and "B" give "A,B,". With
            // no attributes the value falls back to ProductCode. If that is also null, the cache
            // stays null and the getter recomputes on the next read. The setter overwrites the
            // cache directly.
            if (productCodeCache == null)
            {
                foreach (C1ProductInfoAttribute2 attribute in C1ProductInfoAttribute2.GetProductInfoAttributes())
                {
                    productCodeCache = productCodeCache + attribute.ProductCode + ",";
                }
                if (productCodeCache == null)
                {
                    productCodeCache = ProductCode;
                }
            }
            return productCodeCache;
        }
        set
        {
            productCodeCache = value;
        }
    }
}
