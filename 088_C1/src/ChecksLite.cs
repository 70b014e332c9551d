/*
 * Describes licensable products. ProductInfoBase supplies an identifier, a name, the executing
 * assembly's version and a list of product codes, and each subclass fixes those values for one
 * edition. LicenseManager2 creates these subclasses through their parameterless constructors and
 * matches their comma-separated ProductCodes against the licensed codes, so editions sharing a
 * code are selected together. ProductLinks returns constant page address strings.
 */
using System;
using System.Reflection;
using C1.Util.Licensing;

/// <summary>
/// Each property returns the same constant string on every call; two of them return identical
/// values.
/// </summary>
internal static class ProductLinks
{
    public static string GettingStartedUrl
    {
        get { return "https://developer.example/suite/get-started/"; }
    }

    public static string GettingStartedGuideUrl
    {
        get { return "https://developer.example/suite/get-started/"; }
    }

    public static string PricingUrl
    {
        get { return "http://developer.example/suite/pricing"; }
    }

    public static string OnlineLicenseDocsUrl
    {
        get { return "http://developer.example/suite/docs/license/online-license/overview.html"; }
    }

    public static string FaqUrl
    {
        get { return "https://developer.example/sales/suite-faq/"; }
    }
}

/// <summary>
/// The base returns no codes and is never a candidate itself, since LicenseManager2 only takes its
/// subclasses.
/// </summary>
internal class ProductInfoBase : IProductModel
{
    public override Guid ProductId
    {
        get { return Guid.Empty; }
    }
    public override string ProductName
    {
        get { return String.Empty; }
    }
    /// <summary>
    /// No edition here overrides this, so every product reports the executing assembly's version,
    /// whose build number Active compares with the key.
    /// </summary>
    public override Version ProductVersion
    {
        get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version; }
    }
    /// <summary>
    /// Comma-separated codes that the license lookup splits on ','; null in the base.
    /// </summary>
    public virtual string ProductCodes
    {
        get { return null; }
    }
    /// <summary>
    /// Null until CachedCodes is first read or assigned.
    /// </summary>
    internal String cachedCodes = null;
    /// <summary>
    /// Builds the list once from C1ProductInfoAttribute values, adding each code followed by a
    /// comma, so codes A and B give "A,B,"; with no attributes it falls back to ProductCodes, and
    /// if that is null too the list is rebuilt on the next read.
    /// </summary>
    internal String CachedCodes
    {
        get
        {
            if (cachedCodes == null)
            {
                foreach (C1ProductInfoAttribute pi in
                    C1ProductInfoAttribute.GetProductInfoAttributes())
                {
                    // Appending to null yields just the code, so the first code gets no leading
                    // comma.
                    cachedCodes += pi.ProductCode + ",";
                }
                if (cachedCodes == null)
                    cachedCodes = ProductCodes;
            }
            return cachedCodes;
        }
        set { this.cachedCodes = value; }
    }
}

/// <summary>
/// One fixed identifier and a single code; WpfEditionJp2 has the same code, so one licensed code
/// selects both types.
/// </summary>
internal class WpfEdition : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("c02c28b7-1c24-4109-8eb3-f99c3905f3f1"); }
    }
    public override string ProductName
    {
        get { return "VelteNor WPF Edition"; }
    }
    public override string ProductCodes
    {
        get { return "S6"; }
    }
}

/// <summary>
/// Shares its code with WinFormsEditionJp2 and comes before it in the candidate order.
/// </summary>
internal class WinFormsEdition : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("da3d5d14-691f-4908-aa3c-fd3239734232"); }
    }
    public override string ProductName
    {
        get { return "VelteNor WinForms Edition"; }
    }
    public override string ProductCodes
    {
        get { return "S8"; }
    }
}
internal class WinUiEdition : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("2a3824b1-d97d-4084-9803-135f20af54e6"); }
    }
    public override string ProductName
    {
        get { return "VelteNor WinUI Edition"; }
    }
    public override string ProductCodes
    {
        get { return "WU"; }
    }
}
/// <summary>
/// Has two codes, so a license listing either one selects it; an InvalidLicense state on this type
/// ends the GetValue search.
/// </summary>
internal class StudioEnterpriseEdition : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("331cf6cd-b73c-429f-ba79-fa2f85eebd68"); }
    }
    public override string ProductName
    {
        get { return "VelteNor Studio Enterprise"; }
    }
    public override string ProductCodes
    {
        get { return "SE,SU"; }
    }
}

internal class XamarinIosEdition : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("c2e333e5-6dae-4aaf-8903-fa1dc779d32a"); }
    }
    public override string ProductName
    {
        get { return "VelteNor Xamarin.iOS Edition"; }
    }
    public override string ProductCodes
    {
        get { return "XI"; }
    }
}

internal class XamarinAndroidEdition2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("18dbecd7-edc0-49d0-95d9-bdb9e5e4827f"); }
    }
    public override string ProductName
    {
        get { return "VelteNor Xamarin.Android Edition"; }
    }
    public override string ProductCodes
    {
        get { return "XA"; }
    }
}

internal class StudioForXamarinEdition : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("de2b5824-e24d-4e7f-86d1-a87c1729993c"); }
    }
    public override string ProductName
    {
        get { return "VelteNor Studio for Xamarin"; }
    }
    public override string ProductCodes
    {
        get { return "XE"; }
    }
}

internal class BlazorEdition2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("6631ee67-fec7-45b0-a771-4ec75cd748e3"); }
    }
    public override string ProductName
    {
        get { return "VelteNor Blazor Edition"; }
    }
    public override string ProductCodes
    {
        get { return "BZ"; }
    }
}

internal class UwpEdition2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("9afa522c-ea0b-47fe-ae14-7d9225612767"); }
    }
    public override string ProductName
    {
        get { return "VelteNor UWP Edition"; }
    }
    public override string ProductCodes
    {
        get { return "AJ"; }
    }
}

internal class AspNetMvcEdition2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("839e1737-f256-46ea-b391-50da451c13a4"); }
    }
    public override string ProductName
    {
        get { return "VelteNor ASP.NET MVC Edition"; }
    }
    public override string ProductCodes
    {
        get { return "AH"; }
    }
}

/// <summary>
/// Has two codes; either one listed in LicensedProductCodes keeps this type as a candidate.
/// </summary>
internal class AspNetWebFormsEdition2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("66129dc3-6206-4481-af49-00d38c22db2d"); }
    }
    public override string ProductName
    {
        get { return "VelteNor ASP.NET WebForms Edition"; }
    }
    public override string ProductCodes
    {
        get { return "S9,AW"; }
    }
}

/// <summary>
/// Its code appears on no other edition here, so only this type matches it.
/// </summary>
internal class WinUiMauiEdition : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("3d3dac88-91bd-48be-be2d-c1e72c71a8ae"); }
    }
    public override string ProductName
    {
        get { return "VelteNor WinUI & MAUI Edition"; }
    }
    public override string ProductCodes
    {
        get { return "WM"; }
    }
}
internal class DataServicesEdition2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("c5bb0312-acb6-46b4-9748-9c15cad46228"); }
    }
    public override string ProductName
    {
        get { return "VelteNor Data Services Edition"; }
    }
    public override string ProductCodes
    {
        get { return "DS"; }
    }
}

/// <summary>
/// It comes after WpfEdition in the candidate order, so when both managers are active GetValue
/// returns WpfEdition's.
/// </summary>
internal class WpfEditionJp2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("4327EAF8-AA02-40A6-B9F6-3D007C039055"); }
    }
    public override string ProductName
    {
        get { return "VelteNor WPF Edition JP"; }
    }
    public override string ProductCodes
    {
        get { return "S6"; }
    }
}

internal class WinFormsEditionJp2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("1E2DD705-CD7C-42CE-8098-C4717DF794B1"); }
    }
    public override string ProductName
    {
        get { return "VelteNor WinForms Edition JP"; }
    }
    public override string ProductCodes
    {
        get { return "S8"; }
    }
}
/// <summary>
/// Has the same codes as StudioEnterpriseEdition but does not derive from it, so GetValue's
/// InvalidLicense check on StudioEnterpriseEdition does not apply to it.
/// </summary>
internal class StudioEnterpriseEditionJp2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("154B86E3-6B5B-4B2E-ACDC-91D24D249879"); }
    }
    public override string ProductName
    {
        get { return "VelteNor Studio Enterprise JP"; }
    }
    public override string ProductCodes
    {
        get { return "SE,SU"; }
    }
}

internal class XamarinIosEditionJp2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("C617BC79-C041-4111-B472-AD2C5A5AD5F2"); }
    }
    public override string ProductName
    {
        get { return "VelteNor Xamarin.iOS Edition JP"; }
    }
    public override string ProductCodes
    {
        get { return "XI"; }
    }
}

internal class XamarinAndroidEditionJp2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("326784EA-3999-4598-9A3A-BD36CA1142FE"); }
    }
    public override string ProductName
    {
        get { return "VelteNor Xamarin.Android Edition JP"; }
    }
    public override string ProductCodes
    {
        get { return "XA"; }
    }
}

/// <summary>
/// Matches the same code as StudioForXamarinEdition.
/// </summary>
internal class StudioForXamarinEditionJp : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("EB58417C-27BB-4F62-ACFA-4D36582D2D0C"); }
    }
    public override string ProductName
    {
        get { return "VelteNor Studio for Xamarin JP"; }
    }
    public override string ProductCodes
    {
        get { return "XE"; }
    }
}

internal class BlazorEditionJp2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("24D9C311-5D6C-4BA1-81E7-7F86B9495596"); }
    }
    public override string ProductName
    {
        get { return "VelteNor Blazor Edition JP"; }
    }
    public override string ProductCodes
    {
        get { return "BZ"; }
    }
}

internal class UwpEditionJp2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("EAAD5427-BBD9-4D82-801F-6F37FB4AF9FE"); }
    }
    public override string ProductName
    {
        get { return "VelteNor UWP Edition JP"; }
    }
    public override string ProductCodes
    {
        get { return "AJ"; }
    }
}

internal class AspNetMvcEditionJp2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("B78FAC6C-CC85-4A78-A08F-FF3556EDFA97"); }
    }
    public override string ProductName
    {
        get { return "VelteNor ASP.NET MVC Edition JP"; }
    }
    public override string ProductCodes
    {
        get { return "AH"; }
    }
}

internal class AspNetWebFormsEditionJp2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("b874b8f2-1dae-4095-9c10-a4494c370216"); }
    }
    public override string ProductName
    {
        get { return "VelteNor ASP.NET Web Forms Edition JP"; }
    }
    public override string ProductCodes
    {
        get { return "S9,AW"; }
    }
}
internal class WinUiEditionJp : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("7f8926f2-7304-4284-8fe2-b0c0874bdd6b"); }
    }
    public override string ProductName
    {
        get { return "VelteNor WinUI Edition JP"; }
    }
    public override string ProductCodes
    {
        get { return "WU"; }
    }
}
/// <summary>
/// Shares its code with DataServicesEdition2 and is checked after it.
/// </summary>
internal class DataServicesEditionJp2 : ProductInfoBase
{
    public override Guid ProductId
    {
        get { return new Guid("a6ccfcc4-6dc5-4584-b5ee-51e5b7a76bb3"); }
    }
    public override string ProductName
    {
        get { return "VelteNor Data Services Edition JP"; }
    }
    public override string ProductCodes
    {
        get { return "DS"; }
    }
}
