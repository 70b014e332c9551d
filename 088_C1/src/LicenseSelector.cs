/*
 * Picks one license state for the running program from a list of product license types that is
 * found by reflection and narrowed to the codes in ProductCodes. GetLicenseDataMembers builds that
 * list once and maps each type to a static property of LicenseManager3 for that type.
 * GetLicenseData and ResolveRunTimeLicense read those properties in list order, use IsLicenseData
 * to decide which state wins, and otherwise fall back to expired, trial-expired or no-license
 * states. ProductCodes must be set before the first lookup, because the list is cached on that
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using GrapeCity.Common;

internal static class LicenseSelector
{
    /// <summary>
    /// Comma- or semicolon-separated product codes, for example "S8;XI"; both the type-list build
    /// and IsLicenseData dereference it without a null check.
    /// </summary>
    internal static string ProductCodes { get; set; } = null;

    #region Private

    /// <summary>
    /// Known license types, appended after any other ProductLicenseInfo subclasses found in the
    /// assembly, so they are scanned last and in this order.
    /// </summary>
    private static Type[] _productTypes = new Type[] {
        typeof(WpfLicenseInfo),
        typeof(WinFormsLicenseInfo),
        typeof(XamarinStudioLicenseInfo),
        typeof(XamarinIosLicenseInfo),
        typeof(XamarinAndroidLicenseInfo),
        typeof(UwpLicenseInfo),
        typeof(BlazorLicenseInfo),
        typeof(AspNetMvcLicenseInfo),
        typeof(AspNetWebFormsLicenseInfo),
        typeof(WinUiLicenseInfo),
        typeof(WinUiMauiLicenseInfo),
        typeof(DataServicesLicenseInfo),
        typeof(WinFormsDataServicesLicenseInfo),
        typeof(WpfJapaneseLicenseInfo),
        typeof(WinFormsEditionLicense2),
        typeof(StudioForXamarinLicense2),
        typeof(XamarinIosLicense2),
        typeof(XamarinAndroidLicense2),
        typeof(UwpLicense3),
        typeof(BlazorLicense3),
        typeof(AspNetMvcLicense3),
        typeof(AspNetWebFormsLicense2),
        typeof(WinUiLicense3),
        typeof(DataServicesLicense3),
        typeof(StudioEnterpriseLicense2),
        typeof(StudioEnterpriseLicenseInfo),
    };
    /// <summary>
    /// Built by the first GetLicenseDataMembers call and reused afterwards, so later changes to
    /// ProductCodes don't rebuild it.
    /// </summary>
    private static List<Type> _productTypes2 = null;

    /// <summary>
    /// True only for a product or trial activation that has a non-empty LicenseType, shares a code
    /// with ProductCodes, and is licensed, has a Trial type, or has a "v" type covering the build;
    /// the activation always comes back through licenseState so callers can rank failed entries.
    /// </summary>
    private static bool IsLicenseData(ILicenseState<ProductLicenseInfo> licenseData, out ActivationState2 licenseState)
    {
        bool ret = false;
        licenseState = licenseData.Activation;
        string code = licenseData.LicenseType;

        if (licenseState == ActivationState2.ProductActivated || licenseState == ActivationState2.TrialActivated)
        {
            if (!string.IsNullOrEmpty(code))
            {
                // ProductCodes is upper-cased before the split, while the product's own codes are
                // split on commas and compared as written, so "s8;xi" matches a product coded "S8"
                // or "XI".
                if (!ProductCodes.ToUpperInvariant().Split(",;".ToCharArray()).Any((string p) => licenseData.Product.ProductCode.Split(',').Contains(p)))
                {
                    return false;
                }

                if (licenseData.IsLicensed || code.IndexOf("Trial", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    ret = true;
                }
                else if (code.StartsWith("v", StringComparison.OrdinalIgnoreCase))
                {
                    // A "v" type is read as a four-digit build at positions 1-4 and a one-digit
                    // revision at position 6: "v1234-5" allows builds up to (1234 + 1) * 10 + 5 =
                    // 12355. A type shorter than seven characters makes Substring throw, and
                    // non-numeric parts leave the result false.
                    int bld;
                    int rev;
                    if (int.TryParse(code.Substring(1, 4), out bld) && int.TryParse(code.Substring(6, 1), out rev))
                    {
                        ret = (licenseData.Product.ProductVersion.Build <= ((bld + 1) * 10 + rev));
                    }
                }
            }
        }

        return ret;
    }

    internal static void Initialize(string filename = null)
    {
    }

    internal static ILicenseState<ProductLicenseInfo> CreateNoLicense(ProductLicenseInfo productType, bool isRuntimeLicense)
    {
        return new NoLicense2<ProductLicenseInfo>(productType, isRuntimeLicense);
    }

    internal static ILicenseState<ProductLicenseInfo> CreateTrialLicense(ProductLicenseInfo productType)
    {
        return new TrialLicense<ProductLicenseInfo>(productType);
    }

    /// <summary>
    /// Returns one MemberInfo per cached type, in cache order, for the named public static member
    /// of LicenseManager3 of that type; the first hit is taken, so the member must exist for every
    /// type.
    /// </summary>
    private static MemberInfo[] GetLicenseDataMembers(string licenseDataMemberName)
    {
        if (_productTypes2 == null)
        {
            Assembly executingAssembly = null;
            executingAssembly = Assembly.GetExecutingAssembly();

            Type[] types = null;
            try
            {
                types = executingAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex2)
            {
                types = ex2.Types.Where((Type t) => t != null).ToArray();
            }

            // アセンブリに含まれるProductLicenseInfoクラスのうち
            // 製品リストの項目_productTypesに含まれてないものを追加する
            _productTypes2 = new List<Type>(from p in types
                where p.IsSubclassOf(typeof(ProductLicenseInfo)) && !_productTypes.Contains(p)
                select p);
            _productTypes2.AddRange(_productTypes);

            // Each candidate is created through its public parameterless constructor to read its
            // ProductCode, so every matching subclass needs one; matching here is exact and
            // case-sensitive.
            string[] productCodes = ProductCodes.Split(",;".ToCharArray());

            // コードが一致しているプロダクトに限定する
            _productTypes2 = _productTypes2.Where((Type p) => productCodes.Any((string pc) => ((p.GetConstructor(Array.Empty<Type>()).Invoke(null) as ProductLicenseInfo).ProductCode.Split(',').Contains(pc)))).ToList();
        }

        Type typeFromHandle = typeof(LicenseManager3<>);
        MemberInfo[] array = new MemberInfo[_productTypes2.Count];
        for (int i = 0; i < _productTypes2.Count; i++)
        {
            var memberInfos = typeFromHandle.MakeGenericType(_productTypes2[i]).GetMember(
                licenseDataMemberName, BindingFlags.Static | BindingFlags.Public);
            array[i] = memberInfos[0];
        }

        return array;
    }

    /// <summary>
    /// Scans the named property of each product in order. The first entry passing IsLicenseData
    /// wins at once, and a trial-expired entry or an invalid Studio Enterprise entry also ends the
    /// scan. Otherwise the product-activated or product-expired entry with the ordinally greatest
    /// LicenseKey is kept; the result is null if none apply.
    /// </summary>
    private static ILicenseState<ProductLicenseInfo> GetLicenseData(string memberName)
    {
        ILicenseState<ProductLicenseInfo> licenseData2 = null;

        foreach (var memberInfo in GetLicenseDataMembers(memberName))
        {
            var licenseData = ((PropertyInfo)memberInfo).GetValue(null) as ILicenseState<ProductLicenseInfo>;
            ActivationState2 state;
            if (IsLicenseData(licenseData, out state))
            {
                licenseData2 = licenseData;
                break;
            }

            if (state == ActivationState2.ProductActivated ||
                state == ActivationState2.ProductExpired)
            {
                if (licenseData2 == null || string.CompareOrdinal(licenseData2.LicenseKey, licenseData.LicenseKey) < 0)
                {
                    // An activation that reaches this line failed IsLicenseData, so it is wrapped
                    // to report as expired. A stored "Product License, Expired" key then outranks
                    // a later "Product License, Activated (5 days left)", because 'E' sorts after
                    // 'A'.
                    licenseData2 = state != ActivationState2.ProductActivated
                        ? licenseData
                        : new ExpiredLicense3<ProductLicenseInfo>(licenseData);
                }
            }

            if (state == ActivationState2.TrialExpired ||
                (state == ActivationState2.InvalidLicense &&
                 licenseData.Product is StudioEnterpriseLicenseInfo))
            {
                licenseData2 = licenseData;
                break;
            }
        }

        return licenseData2;
    }

    #endregion

    #region SERVER SIDE

    internal static ILicenseState<ProductLicenseInfo> GetDesignTimeLicense()
    {
        return GetLicenseData("DesignTimeLicense");
    }

    internal static ILicenseState<ProductLicenseInfo> GetRunTimeLicense()
    {
        return GetLicenseData("RunTimeLicense");
    }

    /// <summary>
    /// Seeds the choice with the entry whose Product equals the given product. A passing product
    /// activation returns at once. Other passing entries, trial-expired entries and failed
    /// activations overwrite the choice, so the last of them is used.
    /// </summary>
    internal static ILicenseState<ProductLicenseInfo> ResolveRunTimeLicense(ProductLicenseInfo product)
    {
        ILicenseState<ProductLicenseInfo> licenseData2 = null;

        foreach (var memberInfo in GetLicenseDataMembers("RunTimeLicense"))
        {
            var licenseData = ((PropertyInfo)memberInfo).GetValue(null) as ILicenseState<ProductLicenseInfo>;
            if (licenseData2 == null && licenseData.Product.Equals(product))
            {
                licenseData2 = licenseData;
            }

            ActivationState2 state;
            if (IsLicenseData(licenseData, out state) || state == ActivationState2.TrialExpired)
            {
                if (state == ActivationState2.ProductActivated)
                {
                    return licenseData;
                }

                licenseData2 = licenseData;
            }
            else if (state == ActivationState2.ProductActivated)
            {
                licenseData2 = licenseData;
            }
        }
        // A ProductActivated choice left at this point must have failed IsLicenseData, because
        // passing activations returned inside the loop, so it is reported as expired.
        if (licenseData2 == null)
        {
            licenseData2 = CreateNoLicense(product, isRuntimeLicense: true);
        }
        else if (licenseData2.Activation == ActivationState2.ProductActivated)
        {
            licenseData2 = new ExpiredLicense3<ProductLicenseInfo>(licenseData2);
        }

        return licenseData2;
    }

    #endregion
}
