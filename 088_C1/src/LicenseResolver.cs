/*
 * Chooses which product license applies to the host. It reflects over license-product types in the
 * executing assembly, keeps only those whose default product codes match ProductCodes, and reads a
 * static DesignTimeLicense or RunTimeLicense property from AccessibleProxyElement closed over each
 * type. IsLicenseValid accepts an activated license only if its product codes overlap ProductCodes
 * and its edition is a trial or a version code covering the product build. FindLicense and
 * GetRunTimeLicenseFor walk the candidates in list order, falling back to activated-but-invalid or
 * expired licenses. ProductCodes must be set before the first lookup, because the filtered type
 * list is built once and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal static class LicenseResolver
{
    #region Internal Members
    /// <summary>
    /// Gets or sets the product code string.
    /// </summary>
    internal static string ProductCodes { get; set; }

    /// <summary>
    /// Returns true if the specified license data is enabled.
    /// </summary>
    private static bool IsLicenseValid(ILicenseStatus<ProductLicenseInfo2> license, out GrapeCity.Common.ActivationState state)
    {
        var licenseData = license;

        var isValid = false;
        // The state is handed back to the caller even when the product or edition checks fail, so
        // callers can still act on states such as ProductExpired.
        state = licenseData.State;
        var productCode = licenseData.Edition;

        // Check License State and Registration Code first.
        if ((state == GrapeCity.Common.ActivationState.ProductActivated || state == GrapeCity.Common.ActivationState.TrialActivated) &&
            !string.IsNullOrEmpty(productCode))
        {
            // Check Product
            if (!ProductCodes.ToUpperInvariant().Split(",;".ToCharArray()).Any(p => licenseData.Product.DefaultProductCode.Split(',').Contains(p)))
            {
                // Reached when none of the host codes, upper-cased and split on comma or
                // semicolon, appears in the product's comma-separated DefaultProductCode. For
                // example, "ab;cd" becomes AB and CD, which matches a DefaultProductCode of
                // "CD,EF" but not "cd,ef".
                return false;
            }

            // Check Registration Code
            if (licenseData.IsTrial2 || productCode.IndexOf("Trial", StringComparison.OrdinalIgnoreCase) > -1)
            {
                // A trial record, or "Trial" anywhere in the edition in any case, is accepted
                // without a version check.
                isValid = true;
            }
            else if (productCode.StartsWith("v", StringComparison.OrdinalIgnoreCase))
            {
                int major, minor;

                // Expects the edition to be v, four digits, one separator character, then one
                // minor digit; for "v0012.3" this gives major 12 and minor 3.
                if (int.TryParse(productCode.Substring(1, 4), out major) && int.TryParse(productCode.Substring(6, 1), out minor))
                {
                    // For v0012.3 the limit is (12+1)*10+3 = 133, so a product build of 133 passes
                    // and 134 fails; an edition that does not parse leaves isValid false.
                    isValid = licenseData.Product.ProductVersion.Build <= ((major + 1) * 10) + minor;
                }
            }
        }

        return isValid;
    }

    internal static void Initialize(string productCodes = null)
    {
    }

    /// <summary>
    /// Creates an unknown product license data instance.
    /// </summary>
    internal static ILicenseStatus<ProductLicenseInfo2> CreateLicense(ProductLicenseInfo2 product, bool isRunTime)
    {
        return new ToggleButtonElement<ProductLicenseInfo2>(product, isRunTime);
    }

    /// <summary>
    /// Creates an invalid license.
    /// </summary>
    internal static ILicenseStatus<ProductLicenseInfo2> CreateDesignTimeLicense(ProductLicenseInfo2 product)
    {
        return new EvaluationLicense<ProductLicenseInfo2>(product);
    }

    /// <summary>
    /// Gets the specified product members.
    /// </summary>
    private static System.Reflection.MemberInfo[] GetProductMembers(string memberName)
    {
        // Built on the first call and reused by every later lookup, so changing ProductCodes
        // afterwards does not change which types are searched.
        if (productTypes == null)
        {
            Assembly assembly = null;

            assembly = Assembly.GetExecutingAssembly();

            var types = (Type[])null;

            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // If some types fail to load, the types that did load are kept instead of aborting
                // the search.
                types = ex.Types.Where(t => t != null).ToArray();
            }

            // Discovered subclasses come first, followed by the known list in its declared order.
            // This order decides which candidate FindLicense reaches first.
            productTypes = new List<Type>(types.Where(p => p.IsSubclassOf(typeof(ProductLicenseInfo2)) && !knownProductTypes.Contains(p)));
            productTypes.AddRange(knownProductTypes);

            // Filter out products that host product code doesn't contain.
            var productCodes = ProductCodes.Split(",;".ToCharArray());
            // Each candidate is instantiated through its public parameterless constructor to read
            // DefaultProductCode. Unlike IsLicenseValid, the host codes are not upper-cased here.
            productTypes = productTypes.Where(p => productCodes.Any(
                  pc => ((p.GetConstructor(Array.Empty<Type>()).Invoke(null)) as ProductLicenseInfo2).DefaultProductCode.Split(',').Contains(pc))).ToList();
        }

        var typeofProxy = typeof(AccessibleProxyElement<>);
        var last = new MemberInfo[productTypes.Count];
        for (var i = 0; i < productTypes.Count; i++)
        {
            var genericType = typeofProxy.MakeGenericType(productTypes[i]);
            // Only public static members with that name are looked up, and found[0] is taken, so
            // every proxy type must expose the member.
            var found = genericType.GetMember(memberName, BindingFlags.Public | BindingFlags.Static);

            last[i] = found[0];
        }

        return last;
    }

    /// <summary>
    /// Gets LicenseData object instance from specified product member name.
    /// </summary>
    private static ILicenseStatus<ProductLicenseInfo2> FindLicense(string memberName)
    {
        ILicenseStatus<ProductLicenseInfo2> result = null;

        // Each found member is cast to PropertyInfo, so the named members must be properties.
        foreach (PropertyInfo member in GetProductMembers(memberName))
        {
            var licenseData = member.GetValue(null) as ILicenseStatus<ProductLicenseInfo2>;

            var licenseState = GrapeCity.Common.ActivationState.NoLicense;
            // The first license that passes IsLicenseValid wins immediately.
            if (LicenseResolver.IsLicenseValid(licenseData, out licenseState))
            {
                result = licenseData;

                break;
            }

            // An activated or expired product license that failed validation is kept as a
            // fallback. A later one replaces it only if its Message sorts higher by ordinal
            // comparison, and activated ones are wrapped in ActivatedLicense.
            if (licenseState == GrapeCity.Common.ActivationState.ProductActivated ||
                licenseState == GrapeCity.Common.ActivationState.ProductExpired)
            {
                if (result == null || string.CompareOrdinal(result.Message, licenseData.Message) < 0)
                {
                    result = licenseState == GrapeCity.Common.ActivationState.ProductActivated ? new ActivatedLicense<ProductLicenseInfo2>(licenseData) : licenseData;
                }
            }

            // An expired trial, or an invalid license whose product is StudioEnterpriseEdition3,
            // ends the search immediately and replaces any fallback kept so far.
            if (licenseState == GrapeCity.Common.ActivationState.TrialExpired ||
                (licenseState == GrapeCity.Common.ActivationState.InvalidLicense &&
                 licenseData.Product is StudioEnterpriseEdition3))
            {
                result = licenseData;

                break;
            }
        }

        // Null when no candidate reached any of the cases above.
        return result;
    }

    /// <summary>
    /// Returns the design time licensed data.
    /// </summary>
    internal static ILicenseStatus<ProductLicenseInfo2> GetDesignTimeLicense()
    {
        return FindLicense("DesignTimeLicense");
    }

    /// <summary>
    /// Returns the run time licensed data.
    /// </summary>
    internal static ILicenseStatus<ProductLicenseInfo2> GetRunTimeLicense()
    {
        return FindLicense("RunTimeLicense");
    }

    /// <summary>
    /// Returns the run time licensed data which has the same product with the argument.
    /// </summary>
    internal static ILicenseStatus<ProductLicenseInfo2> GetRunTimeLicenseFor(ProductLicenseInfo2 product)
    {
        var members = GetProductMembers("RunTimeLicense");
        ILicenseStatus<ProductLicenseInfo2> ret = null;

        foreach (PropertyInfo member in members)
        {
            var licenseData = member.GetValue(null) as ILicenseStatus<ProductLicenseInfo2>;
            // The first candidate for the same product, compared by ProductId through
            // ProductInfo2.Equals, is kept unless a later candidate replaces it.
            if (ret == null && licenseData.Product.Equals(product))
            {
                ret = licenseData;
            }

            var licenseState = GrapeCity.Common.ActivationState.NoLicense;
            // A valid license or an expired trial replaces ret. A valid product-activated license
            // is returned at once, without the ActivatedLicense wrapping applied at the end.
            if (LicenseResolver.IsLicenseValid(licenseData, out licenseState) ||
                licenseState == GrapeCity.Common.ActivationState.TrialExpired)
            {
                if (licenseState == GrapeCity.Common.ActivationState.ProductActivated)
                {
                    return licenseData;
                }

                ret = licenseData;
            }
            else if (licenseState == GrapeCity.Common.ActivationState.ProductActivated)
            {
                // An activated product license that failed the code checks still replaces ret, so
                // later candidates in the list override earlier ones.
                ret = licenseData;
            }
        }

        if (ret == null)
        {
            // No candidate matched, so a new run-time license is created for the requested
            // product.
            ret = CreateLicense(product, true);
        }
        else if (ret.State == GrapeCity.Common.ActivationState.ProductActivated)
        {
            // Deep copy to avoid update LicState
            ret = new ActivatedLicense<ProductLicenseInfo2>(ret);
        }

        return ret;
    }
    #endregion

    #region Private Fields

    /// <summary>
    /// Always searched along with the discovered subclasses, but still dropped by the product-code
    /// filter when none of their codes match.
    /// </summary>
    private static Type[] knownProductTypes = new Type[]
    {
        typeof(WpfEdition3),
        typeof(WinFormsEdition3),
        typeof(XamarinStudioEdition),
        typeof(XamarinIosEdition3),
        typeof(XamarinAndroidEdition),
        typeof(UwpEdition),
        typeof(BlazorEdition),
        typeof(AspNetMvcEdition),
        typeof(AspNetWebFormsEdition),
        typeof(WinUIEdition),
        typeof(WinUIMauiEdition),
        typeof(DataServicesEdition),
        typeof(WinFormsDataServicesEdition),
        typeof(WpfEditionJp),
        typeof(WinFormsEditionJp),
        typeof(XamarinStudioEditionJp),
        typeof(XamarinIosEditionJp),
        typeof(XamarinAndroidEditionJp),
        typeof(UwpEditionJp),
        typeof(BlazorEditionJp),
        typeof(AspNetMvcEditionJp),
        typeof(AspNetWebFormsEditionJp),
        typeof(WinUIEditionJp),
        typeof(DataServicesEditionJp),
        typeof(StudioEnterpriseEditionJp),
        typeof(StudioEnterpriseEdition3)
    };

    /// <summary>
    /// Null until GetProductMembers first fills it.
    /// </summary>
    private static List<Type> productTypes = null;
    #endregion
}
