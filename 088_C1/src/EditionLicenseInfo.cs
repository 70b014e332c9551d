/*
 * Declares one ProductLicenseInfo subclass per product edition, each overriding only the product
 * id, display name and product code with constants. ProductVersion and the cached ProductCodes
 * logic come from the base class. A product code is either a single two-character code or a
 * comma-separated list of them. Codes are not unique: the two WPF classes both return "S6" and
 * differ only in id and name, so anything keyed on the code alone cannot tell them apart.
 */
using System;

/// <summary>
/// ProductId builds a new Guid from the string on every read. Two reads give equal values but no
/// cached instance.
/// </summary>
internal class WpfLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("c02c28b7-1c24-4109-8eb3-f99c3905f3f1"); }
    }

    public override string ProductName
    {
        get { return "VelteNor WPF Edition"; }
    }

    public override string ProductCode
    {
        get { return "S6"; }
    }
}

/// <summary>
/// Edition for WinForms, with the single code "S8".
/// </summary>
internal class WinFormsLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("da3d5d14-691f-4908-aa3c-fd3239734232"); }
    }

    public override string ProductName
    {
        get { return "VelteNor WinForms Edition"; }
    }

    public override string ProductCode
    {
        get { return "S8"; }
    }
}

/// <summary>
/// Carries two codes in one comma-separated string, "SE,SU". Code that matches against this value
/// must split on the comma rather than compare the whole string.
/// </summary>
internal class StudioEnterpriseLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("331cf6cd-b73c-429f-ba79-fa2f85eebd68"); }
    }

    public override string ProductName
    {
        get { return "VelteNor Studio Enterprise"; }
    }

    public override string ProductCode
    {
        get { return "SE,SU"; }
    }
}

/// <summary>
/// Xamarin.iOS, Xamarin.Android and the Xamarin studio edition each get their own id and their own
/// code: XI, XA and XE.
/// </summary>
internal class XamarinIosLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("c2e333e5-6dae-4aaf-8903-fa1dc779d32a"); }
    }

    public override string ProductName
    {
        get { return "VelteNor Xamarin.iOS Edition"; }
    }

    public override string ProductCode
    {
        get { return "XI"; }
    }
}

internal class XamarinAndroidLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("18dbecd7-edc0-49d0-95d9-bdb9e5e4827f"); }
    }

    public override string ProductName
    {
        get { return "VelteNor Xamarin.Android Edition"; }
    }

    public override string ProductCode
    {
        get { return "XA"; }
    }
}

internal class XamarinStudioLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("de2b5824-e24d-4e7f-86d1-a87c1729993c"); }
    }

    public override string ProductName
    {
        get { return "VelteNor Studio for Xamarin"; }
    }

    public override string ProductCode
    {
        get { return "XE"; }
    }
}

/// <summary>
/// Blazor, UWP, ASP.NET MVC, WinUI and WinUI with MAUI each have their own single code.
/// </summary>
internal class BlazorLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("6631ee67-fec7-45b0-a771-4ec75cd748e3"); }
    }

    public override string ProductName
    {
        get { return "VelteNor Blazor Edition"; }
    }

    public override string ProductCode
    {
        get { return "BZ"; }
    }
}

internal class UwpLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("9afa522c-ea0b-47fe-ae14-7d9225612767"); }
    }

    public override string ProductName
    {
        get { return "VelteNor UWP Edition"; }
    }

    public override string ProductCode
    {
        get { return "AJ"; }
    }
}

internal class AspNetMvcLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("839e1737-f256-46ea-b391-50da451c13a4"); }
    }

    public override string ProductName
    {
        get { return "VelteNor ASP.NET MVC Edition"; }
    }

    public override string ProductCode
    {
        get { return "AH"; }
    }
}

/// <summary>
/// Like the enterprise class, this one returns two comma-separated codes, "S9,AW".
/// </summary>
internal class AspNetWebFormsLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("66129dc3-6206-4481-af49-00d38c22db2d"); }
    }

    public override string ProductName
    {
        get { return "VelteNor ASP.NET WebForms Edition"; }
    }

    public override string ProductCode
    {
        get { return "S9,AW"; }
    }
}

internal class WinUiLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("2a3824b1-d97d-4084-9803-135f20af54e6"); }
    }

    public override string ProductName
    {
        get { return "VelteNor WinUI Edition"; }
    }

    public override string ProductCode
    {
        get { return "WU"; }
    }
}

internal class WinUiMauiLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("3d3dac88-91bd-48be-be2d-c1e72c71a8ae"); }
    }

    public override string ProductName
    {
        get { return "VelteNor WinUI & MAUI Edition"; }
    }

    public override string ProductCode
    {
        get { return "WM"; }
    }
}

internal class DataServicesLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("c5bb0312-acb6-46b4-9748-9c15cad46228"); }
    }

    public override string ProductName
    {
        get { return "VelteNor Data Services Edition"; }
    }

    public override string ProductCode
    {
        get { return "DS"; }
    }
}

/// <summary>
/// The general and WinForms data services editions use different codes, DS and WD, and different
/// ids.
/// </summary>
internal class WinFormsDataServicesLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("44f06ce6-f604-4c52-9e69-a00cf1af27fb"); }
    }

    public override string ProductName
    {
        get { return "VelteNor WinForms Data Services Edition"; }
    }

    public override string ProductCode
    {
        get { return "WD"; }
    }
}

/// <summary>
/// The id is written in upper case, which Guid parses the same as lower case. The code "S6"
/// duplicates the one in WpfLicenseInfo.
/// </summary>
internal class WpfJapaneseLicenseInfo : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("4327EAF8-AA02-40A6-B9F6-3D007C039055"); }
    }

    public override string ProductName
    {
        get { return "VelteNor WPF Edition JP"; }
    }

    public override string ProductCode
    {
        get { return "S6"; }
    }
}
