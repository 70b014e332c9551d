/*
 * Chooses a license registration for the configured products. ProductCodes holds the accepted
 * codes, separated by commas or semicolons, and must be set before any lookup, because it is split
 * and uppercased without a null check. On first use, GetProdLicFinder caches the license product
 * types whose default code matches and returns, for each, a static member of ISelectableItem
 * closed over that type. GetProdLicense and GetRunTimeLicense read those members as properties and
 * rank the registrations with IsLicenseValid, stopping at the first one that fits, so the order of
 * productTypes decides ties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GrapeCity.Common;

internal static class LicenseManager
{
    static string _productCodes;

    internal static string ProductCodes
    {
        get{return _productCodes;}
        set{_productCodes = value;}
    }

    /// <summary>
    /// Passes only when the status is ProductActivated or TrialActivated, LicenseCompany is
    /// non-empty, and one of the configured codes, uppercased, is among the product's
    /// comma-separated default codes. Then Glyph, or text containing "Trial", is enough. Otherwise
    /// the text must start with "v": characters 1–4 and character 6 are read as year and month, and
    /// the build number may be at most (year + 1) × 10 + month, so "v1234x5" allows builds up to
    /// 12355. Text of that form shorter than seven characters makes Substring throw.
    /// </summary>
    static bool IsLicenseValid(IProductRegistration<LicenseProductBase> licenseData, out ActivationState3 activationState)
    {
        bool isValid = false;
        activationState = licenseData.AuthenticationStatus;
        var licenseText = licenseData.LicenseCompany;
        if (activationState == ActivationState3.ProductActivated || activationState == ActivationState3.TrialActivated)
        {
            if (!string.IsNullOrEmpty(licenseText))
            {
                if (!ProductCodes.ToUpperInvariant().Split(",;".ToCharArray()).Any(p =>
                    licenseData.Product.DefaultProductCode.Split(',').Contains(p)))
                {
                    return false;
                }
                if (licenseData.Glyph || licenseText.IndexOf("Trial", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    isValid = true;
                }
                else
                {
                    if (licenseText.StartsWith("v", StringComparison.OrdinalIgnoreCase))
                    {
                        int year = 0;
                        int month = 0;
                        if (int.TryParse(licenseText.Substring(1, 4), out year) && int.TryParse(licenseText.Substring(6, 1), out month))
                        {
                            isValid = licenseData.Product.ProductVersion.Build <= ((year + 1) * 10 + month);
                        }
                    }
                }
            }
        }
        return isValid;
    }
    static internal void Initialize(string licenseKey = null)
    {
    }
    static internal IProductRegistration<LicenseProductBase> CreateLicense(LicenseProductBase p, bool throwException)
    {
        return new MdiChildIcon<LicenseProductBase>(p, throwException);
    }
    static internal IProductRegistration<LicenseProductBase> CreateRuntimeLicense(LicenseProductBase p)
    {
        return new ActivatedTrialLicense<LicenseProductBase>(p);
    }
    /// <summary>
    /// Listed product types are placed after any other LicenseProductBase subclass of this
    /// assembly, so those subclasses are tried first.
    /// </summary>
    static Type[] knownProductTypes = new[]
        {
            typeof(WpfEditionLicense),typeof(WinFormsEditionLicense),
            typeof(StudioForXamarinLicense),typeof(XamarinIosLicense),typeof(XamarinAndroidLicense),typeof(UwpLicense),
            typeof(BlazorLicense),
            typeof(AspNetMvcLicense),typeof(AspNetWebFormsLicense),typeof(WinUiLicense),
            typeof(WinUiMauiLicense),typeof(DataServicesLicense),typeof(WinFormsDataServicesLicense),typeof(WpfJpLicense),
            typeof(WinFormsJpLicense),typeof(StudioForXamarinJpLicense),
            typeof(XamarinIosJpLicense),typeof(XamarinAndroidJpLicense),typeof(UwpJpLicense),
            typeof(BlazorJpLicense),typeof(AspNetMvcJpLicense),typeof(AspNetWebFormsJpLicense),typeof(WinUiJpLicense),typeof(DataServicesJpLicense),
            typeof(StudioEnterpriseJpLicense),typeof(StudioEnterpriseLicense)
        };
    /// <summary>
    /// Filled on the first GetProdLicFinder call; changing ProductCodes afterwards does not change
    /// it.
    /// </summary>
    static List<Type> productTypes = null;

    static MemberInfo[] GetProdLicFinder(string ProductMemberName)
    {
        if (productTypes == null)
        {
            Assembly ast = null;
            ast = Assembly.GetExecutingAssembly();
            Type[] allTypes = null;
            try
            {
                allTypes = ast.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // When some types fail to load, the ones that did load are still used.
                allTypes = ex.Types.Where(t => t != null).ToArray();
            }
            productTypes = new List<Type>(allTypes.Where(p => p.IsSubclassOf(typeof(LicenseProductBase)) && !knownProductTypes.Contains(p)));
            productTypes.AddRange(knownProductTypes);

            var productCodes = ProductCodes.Split(",;".ToCharArray());
            // Each candidate is created through its parameterless constructor to read
            // DefaultProductCode, and it stays only if one of the configured codes, compared as
            // written, matches one of its codes.
            productTypes = productTypes.Where(p => productCodes.Any(pc => (p.GetConstructor(Array.Empty<Type>()).Invoke(null) as LicenseProductBase).DefaultProductCode.Split(',').Contains(pc))).ToList();
        }

        var type = typeof(ISelectableItem<>);

        var ms = new MemberInfo[productTypes.Count];

        for (int i = 0; i < productTypes.Count; i++)
        {
            // Takes the first public static member with the given name; callers cast it to
            // PropertyInfo.
            var members = type.MakeGenericType(productTypes[i]).GetMember(ProductMemberName, BindingFlags.Static | BindingFlags.Public);
            ms[i] = members[0];
        }
        return ms;
    }
    /// <summary>
    /// Returns the first registration that passes IsLicenseValid. Until then it keeps an activated
    /// or expired product registration, preferring the one with the ordinally greater OffsetY and
    /// wrapping an activated one in ExpiredLicense. A TrialExpired registration, or an
    /// InvalidLicense one for the product type tested below, ends the search and is returned
    /// instead. Null means no registration met any of these rules.
    /// </summary>
    static IProductRegistration<LicenseProductBase> GetProdLicense(string ProductMemberName)
    {
        IProductRegistration<LicenseProductBase> result = null;
        foreach (PropertyInfo lm in GetProdLicFinder(ProductMemberName))
        {
            var licenseData = lm.GetValue(null) as IProductRegistration<LicenseProductBase>;
            ActivationState3 activationState;
            if (IsLicenseValid(licenseData, out activationState))
            {
                result = licenseData;
                break;
            }
            else
            {
                if (activationState == ActivationState3.ProductActivated || activationState == ActivationState3.ProductExpired)
                {
                    if (result == null || string.CompareOrdinal(result.OffsetY, licenseData.OffsetY) < 0)
                    {
                        IProductRegistration<LicenseProductBase> br;
                        if (activationState == ActivationState3.ProductActivated)
                        {
                            var wrappedLicense = new ExpiredLicense<LicenseProductBase>(licenseData);
                            br = wrappedLicense;
                        }
                        else
                            br = licenseData;

                        result = br;
                    }
                }
                if (activationState == ActivationState3.TrialExpired ||
                    (activationState == ActivationState3.InvalidLicense && licenseData.Product is StudioEnterpriseLicense))
                {
                    result = licenseData;
                    break;
                }
            }
        }
        return result;
    }
    static internal IProductRegistration<LicenseProductBase> FindDesignTimeLicense()
    {
        return GetProdLicense("DesignTimeLicense");
    }
    static internal IProductRegistration<LicenseProductBase> FindRunTimeLicense()
    {
        return GetProdLicense("RunTimeLicense");
    }
    /// <summary>
    /// A registration that is both valid and ProductActivated is returned at once. Otherwise the
    /// last registration that is valid, TrialExpired or ProductActivated wins, starting from the
    /// first one whose Product equals product. If there is none, CreateLicense builds one with
    /// throwException set.
    /// </summary>
    static internal IProductRegistration<LicenseProductBase> GetRunTimeLicense(LicenseProductBase product)
    {
        var ms = GetProdLicFinder("RunTimeLicense");
        IProductRegistration<LicenseProductBase> result = null;
        foreach (PropertyInfo lm in ms)
        {
            var licenseData = lm.GetValue(null) as IProductRegistration<LicenseProductBase>;
            if (result == null && licenseData.Product.Equals(product))
            {
                result = licenseData;
            }
            ActivationState3 activationState;
            if (IsLicenseValid(licenseData, out activationState) ||
                activationState == ActivationState3.TrialExpired)
            {
                if (activationState == ActivationState3.ProductActivated)
                {
                    return licenseData;
                }
                result = licenseData;
            }
            else if (activationState == ActivationState3.ProductActivated)
            {
                result = licenseData;
            }
        }

        if (result == null)
        {
            result = CreateLicense(product, true);
        }
        else
        {
            // An activated registration that had passed IsLicenseValid would have been returned in
            // the loop, so this one failed the check and is handed out wrapped in ExpiredLicense.
            if (result.AuthenticationStatus == ActivationState3.ProductActivated)
            {
                var wrappedLicense = new ExpiredLicense<LicenseProductBase>(result);
                result = wrappedLicense;
            }
        }
        return result;
    }
}
