/*
 * Describes each product by a fixed id, name and product code. The id must match the first field
 * of a signed license payload for NativeLicense to accept it. The code is matched against
 * LicenseSelector's ProductCodes, and a class with two codes separated by a comma matches either
 * one. Each property builds a new value on every access.
 */
using System;

#region WinFormsEditionLicense2

/// <summary>
/// WinForms product descriptor; LicenseSelector creates it through its implicit parameterless
/// constructor when filtering by code.
/// </summary>
class WinFormsEditionLicense2 : ProductLicenseInfo
{
    #region (public) abstract methods

    public override Guid ProductId
    {
        get { return new Guid("1E2DD705-CD7C-42CE-8098-C4717DF794B1"); }
    }

    public override string ProductName
    {
        get { return "VelteNor WinForms Edition JP"; }
    }

    public override string ProductCode
    {
        // Matched against entries of ProductCodes, so this product is kept only when "S8" appears
        // there.
        get { return "S8"; }
    }
    #endregion
}
#endregion // WinFormsEditionLicense2

#region StudioEnterpriseLicense2

/// <summary>
/// Studio Enterprise descriptor; LicenseSelector also ends its scan for an invalid state of
/// StudioEnterpriseLicenseInfo, which is a different type from this one.
/// </summary>
class StudioEnterpriseLicense2 : ProductLicenseInfo
{
    public override Guid ProductId
    {
        get { return new Guid("154B86E3-6B5B-4B2E-ACDC-91D24D249879"); }
    }

    public override string ProductName
    {
        get { return "VelteNor Studio Enterprise JP"; }
    }

    public override string ProductCode
    {
        // Split on ',', so either "SE" or "SU" in ProductCodes selects this product.
        get { return "SE,SU"; }
    }
}

#endregion

#region XamarinIosLicense2

class XamarinIosLicense2 : ProductLicenseInfo
{
    #region (public) abstract methods

    /// <summary>
    /// Compared with the id decoded from a license payload; a license issued for another id leaves
    /// NativeLicense in InvalidLicense.
    /// </summary>
    public override Guid ProductId
    {
        get { return new Guid("C617BC79-C041-4111-B472-AD2C5A5AD5F2"); }
    }

    public override string ProductName
    {
        get { return "VelteNor Xamarin.iOS Edition JP"; }
    }

    public override string ProductCode
    {
        // Kept by the selector only when "XI" is among the configured codes.
        get { return "XI"; }
    }

    #endregion // (public) abstract methods
}

#endregion

#region XamarinAndroidLicense2

class XamarinAndroidLicense2 : ProductLicenseInfo
{
    #region (public) abstract methods

    public override Guid ProductId
    {
        get { return new Guid("326784EA-3999-4598-9A3A-BD36CA1142FE"); }
    }

    public override string ProductName
    {
        get { return "VelteNor Xamarin.Android Edition JP"; }
    }

    public override string ProductCode
    {
        // Kept by the selector only when "XA" is among the configured codes.
        get { return "XA"; }
    }

    #endregion // (public) abstract methods
}

#endregion

#region StudioForXamarinLicense2

class StudioForXamarinLicense2 : ProductLicenseInfo
{
    #region (public) abstract methods

    public override Guid ProductId
    {
        get { return new Guid("EB58417C-27BB-4F62-ACFA-4D36582D2D0C"); }
    }

    public override string ProductName
    {
        get { return "VelteNor Studio for Xamarin JP"; }
    }

    public override string ProductCode
    {
        // Kept by the selector only when "XE" is among the configured codes.
        get { return "XE"; }
    }

    #endregion // (public) abstract methods
}

#endregion

#region BlazorLicense3

class BlazorLicense3 : ProductLicenseInfo
{
    #region (public) abstract methods

    public override Guid ProductId
    {
        get { return new Guid("24D9C311-5D6C-4BA1-81E7-7F86B9495596"); }
    }

    public override string ProductName
    {
        get { return "VelteNor Blazor Edition JP"; }
    }

    public override string ProductCode
    {
        // Kept by the selector only when "BZ" is among the configured codes.
        get { return "BZ"; }
    }

    #endregion // (public) abstract methods
}

#endregion

#region UwpLicense3

class UwpLicense3 : ProductLicenseInfo
{
    #region (public) abstract methods

    public override Guid ProductId
    {
        get { return new Guid("EAAD5427-BBD9-4D82-801F-6F37FB4AF9FE"); }
    }

    public override string ProductName
    {
        get { return "VelteNor UWP Edition JP"; }
    }

    public override string ProductCode
    {
        // Kept by the selector only when "AJ" is among the configured codes.
        get { return "AJ"; }
    }

    #endregion // (public) abstract methods
}

#endregion

#region AspNetMvcLicense3

class AspNetMvcLicense3 : ProductLicenseInfo
{
    #region (public) abstract methods

    public override Guid ProductId
    {
        get { return new Guid("B78FAC6C-CC85-4A78-A08F-FF3556EDFA97"); }
    }

    public override string ProductName
    {
        get { return "VelteNor ASP.NET MVC Edition JP"; }
    }

    public override string ProductCode
    {
        // Kept by the selector only when "AH" is among the configured codes.
        get { return "AH"; }
    }

    #endregion // (public) abstract methods
}

#endregion

#region WinUiLicense3

class WinUiLicense3 : ProductLicenseInfo
{
    public override Guid ProductId
    {
        // Lower-case hex; Guid parsing ignores case, so it equals the same id written in upper
        // case.
        get { return new Guid("7f8926f2-7304-4284-8fe2-b0c0874bdd6b"); }
    }

    public override string ProductName
    {
        get { return "VelteNor WinUI Edition JP"; }
    }

    public override string ProductCode
    {
        get { return "WU"; }
    }
}

#endregion

#region DataServicesLicense3

class DataServicesLicense3 : ProductLicenseInfo
{
    #region (public) abstract methods

    public override Guid ProductId
    {
        get { return new Guid("a6ccfcc4-6dc5-4584-b5ee-51e5b7a76bb3"); }
    }

    public override string ProductName
    {
        get { return "VelteNor Data Services Edition JP"; }
    }

    public override string ProductCode
    {
        // Kept by the selector only when "DS" is among the configured codes.
        get { return "DS"; }
    }

    #endregion // (public) abstract methods
}

#endregion

#region AspNetWebFormsLicense2

class AspNetWebFormsLicense2 : ProductLicenseInfo
{
    #region (public) abstract methods

    public override Guid ProductId
    {
        get { return new Guid("b874b8f2-1dae-4095-9c10-a4494c370216"); }
    }

    public override string ProductName
    {
        get { return "VelteNor ASP.NET Web Forms Edition JP"; }
    }

    public override string ProductCode
    {
        // Two codes: either "S9" or "AW" in ProductCodes selects this product.
        get { return "S9,AW"; }
    }

    #endregion // (public) abstract methods
}

#endregion
