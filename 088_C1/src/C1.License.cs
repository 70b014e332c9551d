/*
 * Chooses which license manager applies by reading a static property of C1LicenseManager<T> for
 * each product-info type whose product codes overlap LicensedProductCodes. GetFields finds and
 * caches those types. GetValue and GetRunTimeLicenseFor walk the resulting managers in that order
 * and keep the first active one or the best fallback, with Active deciding whether a manager
 * counts. LicensedProductCodes must be set before the first lookup, because the type list is
 * filtered once and then reused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

internal static class LicenseManager2
{
    /// <summary>
    /// Edition types always added to the candidates after the types found by reflection, so
    /// discovered subclasses are checked first and the order here decides which active manager
    /// wins.
    /// </summary>
    private static Type[] _ctypeTypes = new Type[] {
        typeof(WpfEdition), typeof(WinFormsEdition), typeof(StudioForXamarinEdition), typeof(XamarinIosEdition), typeof(XamarinAndroidEdition2),
        typeof(UwpEdition2), typeof(BlazorEdition2), typeof(AspNetMvcEdition2), typeof(AspNetWebFormsEdition2),
        typeof(WinUiEdition), typeof(WinUiMauiEdition), typeof(DataServicesEdition2), typeof(AdditionalEdition),
        typeof(WpfEditionJp2), typeof(WinFormsEditionJp2), typeof(StudioForXamarinEditionJp), typeof(XamarinIosEditionJp2), typeof(XamarinAndroidEditionJp2),
        typeof(UwpEditionJp2), typeof(BlazorEditionJp2), typeof(AspNetMvcEditionJp2), typeof(AspNetWebFormsEditionJp2),
        typeof(WinUiEditionJp), typeof(DataServicesEditionJp2), typeof(StudioEnterpriseEditionJp2), typeof(StudioEnterpriseEdition)
        };
    /// <summary>
    /// Candidate types; null until the first GetFields call builds them, then kept for the rest of
    /// the process.
    /// </summary>
    private static List<Type> _licenseTypes = null;
    /// <summary>
    /// Codes separated by commas or semicolons; Active compares them upper-cased, while GetFields
    /// uses them as given.
    /// </summary>
    private static string _licensedProductCodes;

    internal static string LicensedProductCodes
    {
        get { return _licensedProductCodes; }
        set { _licensedProductCodes = value; }
    }

    /// <summary>
    /// The state is written to activationState before any check, so callers can read it even when
    /// the result is false.
    /// </summary>
    private static bool Active(ILicenseManager<ProductInfoBase> licenseManager, out GrapeCity.Common.ActivationState1 activationState)
    {
        bool active = false;
        activationState = licenseManager.State;
        string productKey = licenseManager.ProductKey;
        if (activationState == GrapeCity.Common.ActivationState1.ProductActivated ||
            activationState == GrapeCity.Common.ActivationState1.TrialActivated)
        {
            // A manager counts only with a non-empty key and at least one licensed code among its
            // product's comma-separated codes.
            if (!String.IsNullOrEmpty(productKey))
            {
                // the license must cover one of the licensed product codes
                if (!LicensedProductCodes.ToUpperInvariant().Split(",;".ToCharArray())
                    .Any(p => licenseManager.Product.ProductCodes.Split(',').Contains(p)))
                    return false;
                // Evaluation managers, and keys containing "Trial" in any case, pass without a
                // build check.
                if (licenseManager.IsEvaluation || productKey.IndexOf("Trial", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    active = true;
                }
                else if (productKey.StartsWith("v", StringComparison.OrdinalIgnoreCase))
                {
                    // Characters 1 to 4 of the key are read as one number and character 6 as
                    // another; the product build must not exceed (first + 1) * 10 + second, e.g.
                    // 2023 and 2 allow builds up to 20242. Keys without digits there, or without a
                    // leading "v", stay inactive.
                    int releaseYear = 0;
                    int releaseMonth = 0;
                    if (int.TryParse(productKey.Substring(1, 4), out releaseYear) &&
                        int.TryParse(productKey.Substring(6, 1), out releaseMonth))
                    {
                        active = licenseManager.Product.ProductVersion.Build <= (releaseYear + 1) * 10 + releaseMonth;
                    }
                }
            }
        }
        return active;
    }

    /// <summary>
    /// Always returns a new TrialLicenseManager for the product, passing the trial flag through.
    /// </summary>
    internal static ILicenseManager<ProductInfoBase> CreateLicense(ProductInfoBase product, bool trial)
    {
        return new TrialLicenseManager<ProductInfoBase>(product, trial);
    }

    internal static ILicenseManager<ProductInfoBase> CreateUnlicensed(ProductInfoBase product)
    {
        return new UnlicensedLicenseManager<ProductInfoBase>(product);
    }

    /// <summary>
    /// Returns one member per candidate type, in candidate order, taken from
    /// C1LicenseManager&lt;T&gt; by name; callers cast each one to PropertyInfo.
    /// </summary>
    private static MemberInfo[] GetFields(String fieldName)
    {
        if (_licenseTypes == null)
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            // try to get Types that inherit from ProductInfoBase
            System.Type[] theTypes = null;
            try
            {
                // When some types fail to load, the exception still lists the loaded ones, with
                // null entries for the failures, which are dropped.
                theTypes = asm.GetTypes();
            }
            catch (ReflectionTypeLoadException rex)
            {
                theTypes = rex.Types.Where(t => t != null).ToArray();
            }
            // Subclasses already in _ctypeTypes are excluded here so the AddRange below adds no
            // duplicates.
            _licenseTypes = new List<Type>(from p in theTypes
                                           where p.IsSubclassOf(typeof(ProductInfoBase)) && !_ctypeTypes.Contains(p)
                                           select p);
            _licenseTypes.AddRange(_ctypeTypes);
            string[] productCodes = LicensedProductCodes.Split(",;".ToCharArray());
            // Each type is created through its parameterless constructor so its ProductCodes can
            // be read; a type stays when any licensed code is one of its comma-separated codes.
            _licenseTypes = (from p in _licenseTypes
                             where productCodes.Any(pc => ((ProductInfoBase)p.GetConstructor(Type.EmptyTypes)
                              .Invoke(null)).ProductCodes.Split(',').Contains(pc))
                             select p)
                             .ToList();
        }

        // get the Fields with name equals to argument value
        Type lpt = typeof(C1LicenseManager<>);
        MemberInfo[] rv = new MemberInfo[_licenseTypes.Count];
        for(int i=0;i< _licenseTypes.Count;i++)
        {
            MemberInfo[] m = lpt
              .MakeGenericType(_licenseTypes[i])
              .GetMember(fieldName, BindingFlags.Static | BindingFlags.Public);
            // Only the first member with that name is used.
            rv[i] = m[0];
        }
        return rv;
    }
    /// <summary>
    /// 循环比较，获得最佳版本的License信息
    /// </summary>
    private static ILicenseManager<ProductInfoBase> GetValue(String fieldName)
    {
        // Stays null when no manager is active and none qualifies to be held.
        ILicenseManager<ProductInfoBase> rv = null;

        foreach (MemberInfo fi in GetFields(fieldName))
        {
            ILicenseManager<ProductInfoBase> currentLicenseManager = ((System.Reflection.PropertyInfo)fi)
                .GetValue(null) as ILicenseManager<ProductInfoBase>;
            GrapeCity.Common.ActivationState1 currentActivationState;
            // hit the best version, return
            if (Active(currentLicenseManager,out currentActivationState ))
            {
                rv = currentLicenseManager;
                break;
            }
            else
            {
                // error version, but expired or activated, hold it
                if (currentActivationState == GrapeCity.Common.ActivationState1.ProductActivated ||
                   currentActivationState == GrapeCity.Common.ActivationState1.ProductExpired)
                {
                    // !COMPARE! if rv is not null, compare VERSION
                    if (rv == null ||
                        String.CompareOrdinal(rv.RevisionStamp, currentLicenseManager.RevisionStamp) < 0)
                    {
                        rv = (currentActivationState == GrapeCity.Common.ActivationState1.ProductActivated ?
                            new C1ExpiredLicenseManager<ProductInfoBase>(currentLicenseManager) : currentLicenseManager);
                    }
                }
                // Trial Expired, return
                if (currentActivationState == GrapeCity.Common.ActivationState1.TrialExpired ||
                    (currentActivationState == GrapeCity.Common.ActivationState1.InvalidLicense &&
                    currentLicenseManager.Product is StudioEnterpriseEdition))
                {
                    rv = currentLicenseManager;
                    break;
                }
            }

        }
        return rv;
    }

    /// <summary>
    /// Reads the DesignTimeLicense property of each candidate.
    /// </summary>
    internal static ILicenseManager<ProductInfoBase> GetDesignTimeLicense()
    {
        return GetValue("DesignTimeLicense");
    }

    /// <summary>
    /// Reads the RunTimeLicense property of each candidate.
    /// </summary>
    internal static ILicenseManager<ProductInfoBase> GetRunTimeLicense()
    {
        return GetValue("RunTimeLicense");
    }
    /// <summary>
    /// Get License by the current LicenseInfo
    /// </summary>
    /// <param name="productLicenseInfo">The current Product</param>
    internal static ILicenseManager<ProductInfoBase> GetRunTimeLicenseFor(ProductInfoBase productLicenseInfo)
    {
        MemberInfo[] fis = GetFields("RunTimeLicense");

        // The first manager whose product equals the requested one becomes the fallback, unless a
        // later manager replaces it.
        ILicenseManager<ProductInfoBase> rv = null;
        foreach (MemberInfo fi in fis)
        {
            ILicenseManager<ProductInfoBase> currentLicenseManager = ((System.Reflection.PropertyInfo)fi)
                .GetValue(null) as ILicenseManager<ProductInfoBase>;
            if (rv == null && currentLicenseManager.Product.Equals(productLicenseInfo))
                rv = currentLicenseManager;
            GrapeCity.Common.ActivationState1 currentActivationState;
            // An active product-activated manager is returned at once; other active managers and
            // expired trials replace the held one and the search continues.
            if (Active(currentLicenseManager,out currentActivationState) ||
                currentActivationState== GrapeCity.Common.ActivationState1.TrialExpired)
            {
                // return right now
                if (currentActivationState == GrapeCity.Common.ActivationState1.ProductActivated)
                    return currentLicenseManager;
                // maybe activated, maybe Expired, holding
                rv = currentLicenseManager;
            }
            else
            {
                // error version, but activated, holding
                if (currentActivationState == GrapeCity.Common.ActivationState1.ProductActivated)
                    rv = currentLicenseManager;
            }
        }

        // return trial
        if (rv == null)
            rv = CreateLicense(productLicenseInfo,true);
        else
        {
            // A held manager that is still product-activated here did not pass Active, so it is
            // returned wrapped as expired; with nothing held, a new trial is created for the
            // requested product.
            if (rv.State==GrapeCity.Common.ActivationState1.ProductActivated)
                rv = new C1ExpiredLicenseManager<ProductInfoBase>(rv);
        }

        return rv;
    }


    /// <summary>
    /// Does nothing; the message is ignored.
    /// </summary>
    internal static void Register(string message=null)
    {
    }

}

/// <summary>
/// A License whose key is the string given at construction; Dispose releases nothing.
/// </summary>
internal class LicenseKeyHolder : License
{
    private string _licenseKey;

    public LicenseKeyHolder(string licenseKey)
    {
        this._licenseKey = licenseKey;
    }

    public override string LicenseKey
    {
        get { return this._licenseKey; }
    }

    public override void Dispose()
    {
    }
}
