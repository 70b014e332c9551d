/*
 * Provides the licensing layer: fixed edition descriptors, several ILicenseInfo implementations, a
 * selector that picks a license across editions, and a System.ComponentModel LicenseProvider.
 * LicenseChecker uses reflection to read each accepted edition's static DesignTimeLicense or
 * RunTimeLicense property on ImeTextSourceBase closed over that edition. It filters editions by
 * ProductCodes, which must be set before the first lookup because the filtered list is then
 * cached. NativeLicenseData turns a signed "payload;signature" string into a record, checking it
 * with LicenseCrypto2, and derives state, key text and remaining days from it.
 * ProductLicenseProvider asks for license data, raises LicenseException or runs its notify and
 * exit hooks, and returns the key text as a License.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using ActivationState4 = GrapeCity.Common.ActivationState4;
using LicenseResource4 = GrapeCity.Common.Resources.LicenseResource4;

#region XE
/// <summary>
/// Edition descriptor with a fixed product GUID, display name and product code. LicenseChecker
/// keeps it only when its code appears in ProductCodes, and NativeLicenseData compares the GUID
/// against the one inside a signed record.
/// </summary>
internal class XamarinLicense : EditionInfo
{
    #region Product

    public override Guid ProductId
    {
        get
        {
            // Guid.Parse runs on every read but always yields an equal value, so equality by
            // ProductId holds across separately created instances.
            return Guid.Parse("EB58417C-27BB-4F62-ACFA-4D36582D2D0C");
        }
    }

    public override string ProductName
    {
        get
        {
            return "VelteNor Studio for Xamarin JP";
        }
    }

    public override string ProductCode
    {
        get
        {
            // The code is matched as an exact, case-sensitive element after splitting on commas,
            // against the entries of LicenseChecker.ProductCodes.
            return "XE";
        }
    }
    #endregion
}
#endregion

#region BZ
internal class BlazorLicense2 : EditionInfo
{
    #region Product

    public override Guid ProductId
    {
        get
        {
            return Guid.Parse("24D9C311-5D6C-4BA1-81E7-7F86B9495596");
        }
    }

    public override string ProductName
    {
        get
        {
            return "VelteNor Blazor Edition JP";
        }
    }

    public override string ProductCode
    {
        get
        {
            return "BZ";
        }
    }
    #endregion
}
#endregion

#region AJ
internal class UwpLicense2 : EditionInfo
{
    #region Product

    public override Guid ProductId
    {
        get
        {
            return Guid.Parse("EAAD5427-BBD9-4D82-801F-6F37FB4AF9FE");
        }
    }

    public override string ProductName
    {
        get
        {
            return "VelteNor UWP Edition JP";
        }
    }

    public override string ProductCode
    {
        get
        {
            return "AJ";
        }
    }
    #endregion
}
#endregion

#region AH
internal class AspNetMvcLicense2 : EditionInfo
{
    #region Product

    public override Guid ProductId
    {
        get
        {
            return Guid.Parse("B78FAC6C-CC85-4A78-A08F-FF3556EDFA97");
        }
    }

    public override string ProductName
    {
        get
        {
            return "VelteNor ASP.NET MVC Edition JP";
        }
    }

    public override string ProductCode
    {
        get
        {
            return "AH";
        }
    }
    #endregion
}
#endregion

#region WU
internal class WinUiLicense2 : EditionInfo
{
    #region Product

    public override Guid ProductId
    {
        get
        {
            return Guid.Parse("7f8926f2-7304-4284-8fe2-b0c0874bdd6b");
        }
    }

    public override string ProductName
    {
        get
        {
            return "VelteNor WinUI Edition JP";
        }
    }

    public override string ProductCode
    {
        get
        {
            return "WU";
        }
    }
    #endregion
}
#endregion

#region DS
internal class DataServicesLicense2 : EditionInfo
{
    #region Product

    public override Guid ProductId
    {
        get
        {
            return Guid.Parse("a6ccfcc4-6dc5-4584-b5ee-51e5b7a76bb3");
        }
    }

    public override string ProductName
    {
        get
        {
            return "VelteNor Data Services Edition JP";
        }
    }

    public override string ProductCode
    {
        get
        {
            return "DS";
        }
    }
    #endregion
}
#endregion

#region S9,AW
internal class WebFormsLicense : EditionInfo
{
    #region Product

    public override Guid ProductId
    {
        get
        {
            return Guid.Parse("b874b8f2-1dae-4095-9c10-a4494c370216");
        }
    }

    public override string ProductName
    {
        get
        {
            return "VelteNor ASP.NET Web Forms Edition JP";
        }
    }

    public override string ProductCode
    {
        get
        {
            // This edition carries two codes. IsInstance and GetMemberInfos both split ProductCode
            // on commas, so either code in ProductCodes selects it.
            return "S9,AW";
        }
    }
    #endregion
}
#endregion

#region インスタンス管理

/// <summary>
/// Wrapper that keeps the wrapped license's product and descriptive fields but always reports
/// ProductExpired, the fixed expired key text and IsLicensed false. LicenseChecker uses it for a
/// ProductActivated license that did not pass IsInstance, so callers see that license as expired.
/// </summary>
internal sealed class ExpiredLicense2<T> : ILicenseInfo<T>
    where T : LicensedProduct2, new()
{
    ILicenseInfo<T> inner;
    public ExpiredLicense2(ILicenseInfo<T> data)
    {
        inner = data;
    }

    public T Product
    {
        get
        {
            return inner.Product;
        }
    }

    public ActivationState4 State { get { return ActivationState4.ProductExpired; } }

    public string LicenseKey { get { return "Product License, Expired"; } }

    public bool IsLicensed { get { return false; } }

    public string LicenseType { get { return inner.LicenseType; } }

    public string ProductName { get { return inner.ProductName; } }

    public string ProductVersion { get { return inner.ProductVersion; } }

    public string ProductCode { get { return inner.ProductCode; } }

    public string CompanyName { get { return inner.CompanyName; } }

    public bool IsEvaluation { get { return inner.IsEvaluation; } }

    /// <summary>
    /// IsRegistered is the only member that writes through to the wrapped license.
    /// </summary>
    public bool IsRegistered { get { return inner.IsRegistered; } set { inner.IsRegistered = value; } }

    public bool IsExpired { get { return false; } }

    public DateTime BaseDate { get { return inner.BaseDate; } }

    public int GetStatus()
    {
        return inner.GetStatus();
    }

    public void GetLicenseDetails(out ActivationState4 state, out string status)
    {
        // The wrapped license is queried first, but both out values are overwritten right after,
        // so only the wrapper's fixed state and key text reach the caller.
        inner.GetLicenseDetails(out state, out status);
        state = this.State;
        status = this.LicenseKey;
    }
}

/// <summary>
/// Fixed no-license state: NoLicense, key text "No License", null descriptive fields, status 0 and
/// BaseDate MinValue. FindRunTimeLicense returns it when no runtime license was picked.
/// </summary>
internal sealed class NoLicenseState<T> : ILicenseInfo<T>
    where T : LicensedProduct2, new()
{
    T product;
    bool suppressErrors;

    public NoLicenseState(T product, bool suppressErrors = false)
    {
        this.product = product;
        this.suppressErrors = suppressErrors;
    }

    public T Product { get { return product; } }

    public ActivationState4 State { get { return ActivationState4.NoLicense; } }

    public string LicenseKey { get { return "No License"; } }

    public bool IsLicensed { get { return false; } }

    public string LicenseType { get { return null; } }

    public string ProductName { get { return null; } }

    public string ProductVersion { get { return null; } }

    public string ProductCode { get { return null; } }

    public string CompanyName { get { return null; } }

    public bool IsEvaluation { get { return false; } }

    /// <summary>
    /// Registration always reads as true, and assignments are ignored.
    /// </summary>
    public bool IsRegistered { get { return true; } set { } }

    public bool IsExpired { get { return false; } }

    public DateTime BaseDate { get { return DateTime.MinValue; } }

    public int GetStatus()
    {
        return 0;
    }

    public void GetLicenseDetails(out ActivationState4 state, out string status)
    {
        state = State;
        status = LicenseKey;
    }
}

/// <summary>
/// Fixed trial state returned by CreateTrialLicense: TrialActivated, IsLicensed true and GetStatus
/// 30, the same count as in its key text. Its LicenseType is null, so IsInstance never accepts it.
/// </summary>
internal sealed class EscapeTextFilter<T> : ILicenseInfo<T>
    where T : LicensedProduct2, new()
{
    T product;

    public EscapeTextFilter(T product)
    {
        this.product = product;
    }

    public T Product { get { return product; } }

    // trial only
    public ActivationState4 State { get { return ActivationState4.TrialActivated; } }

    public string LicenseKey { get { return "Trial License, Activated (30 days left)"; } }

    public bool IsLicensed { get { return true; } }

    public string LicenseType { get { return null; } }

    public string ProductName { get { return null; } }

    public string ProductVersion { get { return null; } }

    public string ProductCode { get { return null; } }

    public string CompanyName { get { return null; } }

    public bool IsEvaluation { get { return false; } }

    public bool IsRegistered { get { return true; } set { } }

    public bool IsExpired { get { return false; } }

    public DateTime BaseDate { get { return DateTime.MinValue; } }

    public int GetStatus() { return 30; }

    public void GetLicenseDetails(out ActivationState4 state, out string status)
    {
        state = State;
        status = LicenseKey;
    }
}

/// <summary>
/// 共通のライセンス処理を提供します。
/// </summary>
internal static class LicenseChecker
{
    #region 共通対応データ
    /// <summary>
    /// Edition types always considered. GetMemberInfos appends them after any other EditionInfo
    /// subclasses found in the executing assembly, and the order matters because GetImpl and
    /// FindRunTimeLicense walk that list in order and can stop early.
    /// </summary>
    static Type[] _domainTypes = new Type[]
    {
        typeof(WpfEdition2),
        typeof(WinFormsEdition2),
        typeof(StudioForXamarinEdition2),
        typeof(XamarinIosEdition2),
        typeof(XamarinAndroidEdition3),
        typeof(UwpEdition3),
        typeof(BlazorEdition3),
        typeof(AspNetMvcEdition3),
        typeof(AspNetWebFormsEdition3),
        typeof(WinUiEdition2),
        typeof(WinUiMauiEdition2),
        typeof(DataServicesEdition3),
        typeof(WinFormsDataServicesEdition2),
        typeof(WpfJapaneseEdition),
        typeof(WinFormsJapaneseEdition),
        typeof(XamarinLicense),
        typeof(XamarinIosJapaneseEdition),
        typeof(XamarinAndroidJapaneseEdition),
        typeof(UwpLicense2),
        typeof(BlazorLicense2),
        typeof(AspNetMvcLicense2),
        typeof(WebFormsLicense),
        typeof(WinUiLicense2),
        typeof(DataServicesLicense2),
        typeof(StudioEnterpriseJapaneseEdition),
        typeof(StudioEnterpriseEdition2)
    };

    /// <summary>
    /// Filtered edition list, built once on the first GetMemberInfos call and reused afterwards, so
    /// a later change to ProductCodes does not change it.
    /// </summary>
    private static List<Type> _domains;
    #endregion

    /// <summary>
    /// List of accepted product codes, separated by commas or semicolons. Both the domain filter
    /// and IsInstance split it, so it has to be set before any lookup.
    /// </summary>
    internal static string ProductCodes { get; set; }

    /// <summary>
    /// Accepts a license only when it is ProductActivated or TrialActivated, has a non-empty
    /// LicenseType, and its edition shares a code with ProductCodes. After that, a license that is
    /// IsLicensed or whose type contains "Trial" passes. Otherwise a type starting with "v" passes
    /// only if the version check holds. The state is returned through the out value even when the
    /// result is false, so callers can act on it.
    /// </summary>
    static bool IsInstance(ILicenseInfo<EditionInfo> licenseData, out ActivationState4 state)
    {
        bool result = false;
        state = licenseData.State;
        string uInformation = licenseData.LicenseType;
        if (state == ActivationState4.ProductActivated || state == ActivationState4.TrialActivated)
        {
            if (!string.IsNullOrEmpty(uInformation))
            {
                // ProductCodes is upper-cased before the compare, but the edition's own codes are
                // compared as written, so they match only if they are upper case too.
                if (!ProductCodes.ToUpperInvariant().Split(",;".ToCharArray()).
                    Any(p => licenseData.Product.ProductCode.Split(',').Contains(p))) return false;
                // trial
                if (licenseData.IsLicensed || uInformation.IndexOf("Trial", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else
                {
                    // V20150,0のような形式から頭の文字を外して、数値に変換できるか。
                    if (uInformation.StartsWith("v", StringComparison.OrdinalIgnoreCase))
                    {
                        int majorMinor = 0;
                        int version = 0;
                        // Reads four digits after the leading letter and one digit at index 6,
                        // skipping index 5. For example, "V1234,5" gives majorMinor 1234 and
                        // version 5.
                        if (int.TryParse(uInformation.Substring(1, 4), out majorMinor)
                            && int.TryParse(uInformation.Substring(6, 1), out version))
                        {
                            // The limit is (majorMinor + 1) * 10 + version; for "V1234,5" that is
                            // 1235 * 10 + 5 = 12355, and a build at or below it passes. If either
                            // parse fails, result stays false.
                            result = licenseData.Product.ProductVersion.Build <= (majorMinor + 1) * 10 + version;
                        }
                    }
                }
            }
        }

        return result;
    }

    internal static void ClearCache(string msg = null)
    {
    }

    internal static ILicenseInfo<EditionInfo> CreateNoLicense(EditionInfo product, bool suppressErrors)
    {
        return new NoLicenseState<EditionInfo>(product, suppressErrors);
    }

    internal static ILicenseInfo<EditionInfo> CreateTrialLicense(EditionInfo product)
    {
        return new EscapeTextFilter<EditionInfo>(product);
    }

    /// <summary>
    /// Returns one static member per accepted edition, in list order, for the named property. On
    /// the first call it builds _domains, and the filter there depends on ProductCodes at that
    /// moment.
    /// </summary>
    static MemberInfo[] GetMemberInfos(string propertyName)
    {
        if (_domains == null)
        {
            // 以前は製品専用ファイルにコードを書いていて
            // それでロード済みにはちゃんと共通ファイルが存在したが、
            // 分割リビルドで 製品 dll に共通ファイルを埋め込む仕様に変更したため
            // ロードされない現象が発生したため、 assembly を取得して宣言されているすべての型を走査対象に追加しています。
            var asm = System.Reflection.Assembly.GetExecutingAssembly();
            System.Type[] types = null;
            // GetTypes throws ReflectionTypeLoadException when some types fail to load. The catch
            // keeps the types that did load, which are the non-null slots of ex.Types.
            try
            {
                types = asm.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Get loaded types without exception even if some types cannot be load
                types = ex.Types
                            .Where(t => t != null)
                            .ToArray();
            }

            // Types already in _domainTypes are left out here so the AddRange below does not add
            // them twice.
            _domains = new List<Type>(
               types.Where(
                p => p.IsSubclassOf(typeof(EditionInfo)) && !_domainTypes.Contains(p)));
            _domains.AddRange(_domainTypes);

            // Each candidate is created through its public parameterless constructor just to read
            // its ProductCode. Unlike IsInstance, ProductCodes is not upper-cased here.
            string[] productCodes = ProductCodes.Split(",;".ToCharArray());
            _domains = _domains.Where(
             p => productCodes.Any(pc => (p.GetConstructor(Type.EmptyTypes)
                 .Invoke(null) as EditionInfo).ProductCode.Split(',').Contains(pc))).ToList();
        }

        // Each edition's license lives on ImeTextSourceBase closed over that edition type.
        // member[0] is taken, so every kept edition must expose a public static member with this
        // name.
        Type rt = typeof(ImeTextSourceBase<>);
        var members = new MemberInfo[_domains.Count];
        for (int i = 0; i < _domains.Count; i++)
        {
            var member = rt.MakeGenericType(_domains[i]).GetMember(
                    propertyName,
                    BindingFlags.Static | BindingFlags.Public);
            members[i] = member[0];
        }

        return members;
    }

    /// <summary>
    /// Walks the editions in order and returns the first license that passes IsInstance. Failing
    /// that, it keeps one activated or expired product license (an activated one wrapped as
    /// expired), or stops at a trial-expired license or an invalid enterprise license. Returns null
    /// if nothing qualifies.
    /// </summary>
    static ILicenseInfo<EditionInfo> GetImpl(string propertyName)
    {
        ILicenseInfo<EditionInfo> result = null;

        foreach (var member in GetMemberInfos(propertyName))
        {
            var licenseData = ((PropertyInfo)member).GetValue(null) as ILicenseInfo<EditionInfo>;
            // adopt first product license
            ActivationState4 state;
            if (IsInstance(licenseData, out state))
            {
                result = licenseData;
                break;
            }

            // 製品ライセンスがない場合は Activate されているものの中で最終バージョンを選ぶ。
            if (state == ActivationState4.ProductActivated
             || state == ActivationState4.ProductExpired)
            {
                // The candidate is replaced only when the kept license's key sorts ordinally below
                // the new one. Once a license is wrapped, the kept key is the wrapper's fixed
                // expired text, not the original key.
                if (result == null
                 || string.CompareOrdinal(result.LicenseKey, licenseData.LicenseKey) < 0)
                    result = state == ActivationState4.ProductActivated
                        ? new ExpiredLicense2<EditionInfo>(licenseData)
                        : licenseData;
            }

            // && binds tighter than ||, so this reads as TrialExpired, or InvalidLicense on an
            // enterprise edition. Either case ends the search, even if a better candidate was kept
            // earlier.
            if (state == ActivationState4.TrialExpired
                || state == ActivationState4.InvalidLicense
                && licenseData.Product is StudioEnterpriseEdition2)
            {
                result = licenseData;
                break;
            }
        }

        return result;
    }

    // designtimelicense プロパティにライセンスが格納されている場合は返し、
    // そうでない場合は最初に見つかったライセンス、
    // ライセンスがない場合はnullを返す。
    internal static ILicenseInfo<EditionInfo> GetDesignTimeLicense()
    {
        // Uses the DesignTimeLicense property and the same selection rules as GetRunTimeLicense.
        return GetImpl("DesignTimeLicense");
    }

    internal static ILicenseInfo<EditionInfo> GetRunTimeLicense()
    {
        return GetImpl("RunTimeLicense");
    }

    /// <summary>
    /// Starts from the first entry whose product equals the argument, then lets later entries
    /// override it. An accepted ProductActivated license returns at once and unwrapped. Accepted
    /// trials, trial-expired licenses and ProductActivated licenses that failed IsInstance replace
    /// the current result. It never returns null.
    /// </summary>
    internal static ILicenseInfo<EditionInfo> FindRunTimeLicense(EditionInfo product)
    {
        var members = GetMemberInfos("RunTimeLicense");

        ILicenseInfo<EditionInfo> result = null;

        foreach (var member in members)
        {
            var licenseData = ((PropertyInfo)member).GetValue(null) as ILicenseInfo<EditionInfo>;
            if (result == null && licenseData.Product.Equals(product))
            {
                result = licenseData;
            }
            // adopt first product license
            ActivationState4 state;
            // A ProductActivated license that passes IsInstance always returns here, so any
            // ProductActivated result still held after the loop is one that failed the check.
            if (IsInstance(licenseData, out state) || state == ActivationState4.TrialExpired)
            {
                if(state == ActivationState4.ProductActivated)
                    return licenseData;
                else
                    result = licenseData;
            }
            else if (state == ActivationState4.ProductActivated)
            {
                result = licenseData;
            }
        }

        // Passing true for suppressErrors marks the no-license state built for this lookup.
        if (result == null)
        {
            // ライセンスがない場合は NoLicense のライセンスデータを返す
            result = CreateNoLicense(product, true);
        }
        else if (result.State == ActivationState4.ProductActivated)
        {
            // MapUlt, Activateされているときは、Expire表示を行うラッパーに変換して返す.
            result = new ExpiredLicense2<EditionInfo>(result);
        }

        return result;
    }

}

#endregion

#region ライセンスプロバイダ

/// <summary>
/// License whose key is the status text from GetLicenseDetails. It holds no resources, so Dispose
/// does nothing.
/// </summary>
internal class StringLicense : License
{
    private string licenseKey;

    public StringLicense(string licenseKey)
    {
        this.licenseKey = licenseKey;
    }

    public override string LicenseKey
    {
        get { return licenseKey; }
    }

    public override void Dispose()
    {
    }
}

// ライセンスプロバイダクラス
internal class ProductLicenseProvider<T> : LicenseProvider
    where T: LicensedProduct2, new()
{
    /// <summary>
    /// Static in a generic class, so there is one notifier per closed T. Once it is set,
    /// NotifyLicensed does nothing more for that T.
    /// </summary>
    private static ValidatedNotifier notifier;

    /// <summary>
    /// The ComponentModel entry point. It fetches license data, and on failure either throws or
    /// returns null, depending on allowExceptions. For present data it runs the notify and exit
    /// hooks only when exceptions are allowed, and returns the status text as a StringLicense.
    /// </summary>
    public sealed override License GetLicense(LicenseContext context, Type typ, object instance, bool allowExceptions)
    {
        ILicenseInfo<T> data = null;
        try
        {
            data = GetLicenseData(context, typ, instance);
        }
        catch (Exception ex)
        {
            // IO and access errors are rethrown as new exceptions of the same type with no message
            // or inner exception. Other exceptions are rethrown as they are. With allowExceptions
            // false, any exception is swallowed and data stays null.
            if (allowExceptions)
            {
                if (ex is System.IO.IOException)
                    throw new System.IO.IOException();
                if (ex is UnauthorizedAccessException)
                    throw new UnauthorizedAccessException();
                throw;
            }
        }

        if (data == null)
        {
            // Even when a fallback license exists, a LicenseException is still thrown; the
            // fallback only supplies the message and a NoLicense notification.
            if (allowExceptions)
            {
                string msg = null;
                data = GetFallbackLicense();
                if (data != null)
                {
                    NotifyLicensed(data.Product, ActivationState4.NoLicense, data, instance);
                    CalendarView view;
                    msg = LicenseResource4.i(
                        data.Product, data.IsEvaluation, ActivationState4.NoLicense, 0, out view);
                }
                else
                {
                    if (instance != null)
                    {
                        // Picks the runtime or design-time resource text by the current
                        // LicenseManager usage mode, then inserts the component's type name.
                        string format = (System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Runtime)
                            ? "RunNotExistBody"
                            : "DesignNotExistBody";
                        format = LicenseResource4.aw.GetString(
                            format, LicenseResource4.ax);
                        msg = string.Format(format, instance.GetType().ToString());
                    }
                }
                throw new LicenseException(typ, instance, msg);
            }
            return null;
        }

        // ここから先は Nullじゃないライセンス情報の時
        var p = data.Product;

        ActivationState4 state;
        string licenseStatus;
        // State and status come from one call so that they stay consistent; NativeLicenseData
        // recomputes both on every call.
        data.GetLicenseDetails(out state, out licenseStatus);

        if (allowExceptions)
        {
            // By default every state other than ProductActivated notifies, and that happens at
            // most once per T because of the static notifier.
            if (NeedsValidation(p, state, data, instance))
            {
                NotifyLicensed(p, state, data, instance);
            }

            // The exit hook runs only for evaluation data whose state is neither ProductActivated
            // nor TrialActivated. By default it ends the process.
            if (data.IsEvaluation && ShouldShowNag(p, state, data, instance))
            {
                ExitApplication(p, state, data, instance);
            }
        }
        return new StringLicense(licenseStatus);
    }

    protected virtual ILicenseInfo<T> GetLicenseData(LicenseContext context, Type typ, object instance)
    {
        return GetRunTimeLicenseData();
    }

    protected virtual ILicenseInfo<T> GetRunTimeLicenseData()
    {
        return ImeTextSourceBase<T>.RunTimeLicense;
    }

    /// <summary>
    /// Creating the notifier calls OnLicenseValidated from its constructor, so the first qualifying
    /// call runs the hook and later calls skip it.
    /// </summary>
    public virtual void NotifyLicensed(T product, ActivationState4 state, ILicenseInfo<T> data, object instance)
    {
        if (notifier == null)
        {
            notifier = new ValidatedNotifier(this, product, state, data, instance);
        }
    }

    protected virtual bool NeedsValidation(T product, ActivationState4 state, ILicenseInfo<T> data, object instance)
    {
        return state != ActivationState4.ProductActivated;
    }

    protected virtual void OnLicenseValidated(T product, ActivationState4 state, ILicenseInfo<T> data, object instance)
    {
    }

    /// <summary>
    /// Builds the caption, icon and dialog text from the resource helpers, using GetStatus as the
    /// remaining-day count.
    /// </summary>
    protected Tuple<string, SpinDirection, string> BuildLicenseMessage(T product, ActivationState4 state, ILicenseInfo<T> data)
    {
        bool isEvaluation = data.IsEvaluation;
        int remainDays = data.GetStatus();
        string caption = LicenseResource4.b();
        SpinDirection icon = LicenseResource4.a(state);
        string header = LicenseResource4.g(product, isEvaluation, state, remainDays);
        CalendarView view;
        string body = LicenseResource4.i(product, isEvaluation, state, remainDays, out view);
        string footer = LicenseResource4.f();
        string details = LicenseResource4.m(product, isEvaluation, state, data.BaseDate, data.CompanyName, data.ProductCode);
        // The layout is header, blank line, body, blank line, footer, then a dashed separator
        // line, then the details. The invariant culture keeps the formatting the same everywhere.
        string text = string.Format(
            System.Globalization.CultureInfo.InvariantCulture,
            "{0}{4}{4}{1}{4}{4}{2}{4}--------------------------------------------------------------{4}{3}",
            header, body, footer, details, Environment.NewLine);
        return new Tuple<string, SpinDirection, string>(caption, icon, text);
    }

    protected virtual bool ShouldShowNag(T product, ActivationState4 state, ILicenseInfo<T> data, object instance)
    {
        return state != ActivationState4.ProductActivated
            && state != ActivationState4.TrialActivated;
    }

    protected virtual void ExitApplication(T product, ActivationState4 state, ILicenseInfo<T> data, object instance)
    {
        // Exit code 0 ends the process at once; this overload runs no further application code.
        Environment.Exit(0);
    }

    protected virtual bool IsTestContainer()
    {
        // GetEntryAssembly can return null, for example when the process did not start from a
        // managed entry point, and that case counts as not a test container.
        var asm = System.Reflection.Assembly.GetEntryAssembly();
        if (asm != null && asm.FullName.StartsWith("UserControlTestContainer", StringComparison.OrdinalIgnoreCase))
            return true;
        else
            return false;
    }

    protected virtual ILicenseInfo<T> GetFallbackLicense() { return null; }

    internal static void LaunchLicenseManager()
    {
        // Builds the executable's path under the machine-wide application data folder and starts
        // it through the shell only if the file exists; otherwise nothing happens.
        string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GrapeCity", "gclm", "gclm.exe");

        if (System.IO.File.Exists(path)) {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                FileName = path,
                UseShellExecute = true
            });
        }
    }

    /// <summary>
    /// Exists only so that its construction runs the provider's OnLicenseValidated hook once.
    /// </summary>
    private class ValidatedNotifier
    {
        public ValidatedNotifier(ProductLicenseProvider<T> provider, T product, ActivationState4 state, ILicenseInfo<T> data, object instance)
        {
            provider.OnLicenseValidated(product, state, data, instance);
        }
    }
}


#endregion

#region 共通クラス

/// <summary>
/// Base of every product descriptor. Identity is the ProductId GUID alone, so two instances of the
/// same edition are equal.
/// </summary>
internal abstract class LicensedProduct2
{
    /// <summary>
    /// このクラスを識別するタイプ GUIDを取得します。
    /// </summary>
    public abstract System.Guid ProductId { get; }

    /// <summary>
    /// ユーザーインターフェイスに表示する製品名を取得します。
    /// </summary>
    public abstract string ProductName { get; }

    /// <summary> Version </summary>
    public abstract Version ProductVersion { get; }

    /// <summary>
    /// Offline support is off unless a subclass overrides it.
    /// </summary>
    public virtual bool SupportsOffline { get { return false; } }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
        var product = obj as LicensedProduct2;
        return (product != null && ProductId == product.ProductId);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        return ProductId.GetHashCode();
    }
}

/// <summary>
/// License data backed by a signed native string. Nothing is cached: each read of Record parses and
/// verifies the string again, and each read of Product creates a fresh T. State and LicenseKey both
/// run the full GetLicenseDetails check.
/// </summary>
internal class NativeLicenseData<T> : ILicenseInfo<T>
    where T : LicensedProduct2, new()
{
    bool _isDesignLicense;
    bool _dataValid;

    public ActivationState4 State
    {
        get
        {
            ActivationState4 state;
            string status;
            GetLicenseDetails(out state, out status);
            return state;
        }
    }

    public string LicenseKey
    {
        get
        {
            ActivationState4 state;
            string status;
            GetLicenseDetails(out state, out status);
            return status;
        }
    }

    public bool IsLicensed { get { return Record.isTrial; } }

    /// <summary>
    /// Record is null when the string is missing, does not verify, or belongs to another product,
    /// and these getters then return an empty string.
    /// </summary>
    public string LicenseType { get { return Record != null ? Record.licenseOwner : string.Empty; } }

    public string ProductName { get { return Record != null ? Record.licenseEmail : string.Empty; } }

    public string ProductVersion { get { return Record != null ? Record.licenseReference : string.Empty; } }

    public string ProductCode { get { return Record != null ? Record.edition : string.Empty; } }

    public bool IsRegistered { get { return _isDesignLicense; } set { _isDesignLicense = value; } }

    public string CompanyName
    {
        get
        {
            if (Record == null)
                return string.Empty;

            // A record valid on any machine reports the current machine name; otherwise it reports
            // the machine name stored in the record.
            return Record.anyMachine ? Environment.MachineName : Record.machineName;
        }
    }


    public NativeLicenseData(string nativeData, bool isEvaluation,
        DateTime baseDate)
    {
        this.NativeData = nativeData;
        IsEvaluation = isEvaluation;
        BaseDate = baseDate;
    }

    public string NativeData { get; private set; }

    /// <summary>
    /// IsEvaluation is kept in _dataValid and only the constructor sets it. It decides whether
    /// trial dates or product dates drive GetStatus, and whether machine binding is checked.
    /// </summary>
    public bool IsEvaluation { get { return _dataValid; } private set { _dataValid = value; } }

    public bool IsExpired { get { return this.State == ActivationState4.ProductActivated; } }

    public DateTime BaseDate { get; private set; }

    /// <summary>
    /// Parses the native string and rejects a record whose product GUID differs from T's, so data
    /// for one edition never counts for another.
    /// </summary>
    LicenseRecord Record
    {
        get
        {
            var data = ParseNativeData(NativeData);
            if (data == null) return null;

            if (data.productId != Product.ProductId)
                return null;

            return data;
        }
    }

    public T Product
    {
        get { return Activator.CreateInstance<T>(); }
    }

    /// <summary>
    /// The string must be exactly "payload;signature". The payload must verify against the
    /// signature before it is parsed, and any parse exception gives null instead of propagating.
    /// </summary>
    private static LicenseRecord ParseNativeData(string nativeData)
    {
        if (string.IsNullOrEmpty(nativeData))
            return null;

        var fragments = nativeData.Split(';');
        if (fragments.Length != 2)
            return null;

        if (!LicenseCrypto2.VerifySignature(fragments[0], fragments[1]))
            return null;

        try
        {
            return ParseProductLicenseInfo(fragments[0]);
        }
        catch
        {
            // データの改ざんが漏れている恐れもあるが、一応例外は握りつぶす
            return null;
        }
    }

    /// <summary>
    /// The payload must have exactly 11 comma-separated fields, each Base64 and UTF-8 encoded, in
    /// this order: product GUID, edition, machine name, any-machine flag, base day number, trial
    /// flag, expiry offset, trial days, then three text fields. A bad GUID, bool or int throws
    /// here, and the caller catches it.
    /// </summary>
    private static LicenseRecord ParseProductLicenseInfo(string statement)
    {
        if (string.IsNullOrEmpty(statement))
            return null;

        var fields = statement.Split(',');
        if (fields.Length != 11)
            return null;

        return new LicenseRecord
        {
            productId = Guid.Parse(Base64Decode(fields[0])),
            edition = Base64Decode(fields[1]),
            machineName = Base64Decode(fields[2]),
            anyMachine = bool.Parse(Base64Decode(fields[3])),
            baseDayNumber = int.Parse(Base64Decode(fields[4]), System.Globalization.CultureInfo.InvariantCulture),
            isTrial = bool.Parse(Base64Decode(fields[5])),
            expiryOffset = int.Parse(Base64Decode(fields[6]), System.Globalization.CultureInfo.InvariantCulture),
            trialDays = int.Parse(Base64Decode(fields[7]), System.Globalization.CultureInfo.InvariantCulture),
            licenseOwner = Base64Decode(fields[8]),
            licenseEmail = Base64Decode(fields[9]),
            licenseReference = Base64Decode(fields[10])
        };
    }

    static string Base64Decode(string text)
    {
        // An empty field decodes to an empty string, which then fails bool.Parse or int.Parse for
        // the typed fields.
        if (string.IsNullOrEmpty(text))
            return string.Empty;

        // UTF8デコードを利用する
        return System.Text.Encoding.UTF8.GetString(LicenseCrypto2.DecodeBase64Url(text));
    }

    /// <summary>
    /// Returns the days left. 0 means no limit and gives int.MaxValue. A base date later than
    /// tomorrow gives -1, which counts as expired. A positive value is an absolute day offset from
    /// the fixed epoch. A negative value counts that many days from baseDate; for example, baseDate
    /// ten days ago and -30 give 20.
    /// </summary>
    static int GetRemainDays(DateTime baseDate, int expireDate)
    {
        if (expireDate == 0)
            return int.MaxValue;

        if (baseDate > DateTime.Today.AddDays(1))
            return -1;

        if (expireDate > 0)
            return (ConvertIntToDateTime(expireDate) - DateTime.Today).Days;

        return (baseDate + TimeSpan.FromDays(-expireDate) - DateTime.Today).Days;
    }

    static DateTime ConvertIntToDateTime(int dayOffset)
    {
        // Day numbers in records are offsets from this fixed epoch.
        return new DateTime(2000, 1, 1) + TimeSpan.FromDays(dayOffset);
    }

    public int GetStatus()
    {
        var p = Record;
        if (p == null) return -1;

        // Evaluation data uses the trial start date with trialDays; product data uses the product
        // base date with expiryOffset. A missing record gives -1.
        return GetRemainDays(
            IsEvaluation ? ExpireDateTrial(p) : ExpireDateProduct(p),
            IsEvaluation ? p.trialDays : p.expiryOffset);
    }

    /// <summary>
    /// Starts from BaseDate and, for a record bound to one machine, computes an expiry from
    /// expiryOffset: a positive value is an absolute day, a negative value is days after the
    /// record's base day. The earlier of the two dates is returned, so records valid on any machine
    /// always return BaseDate.
    /// </summary>
    DateTime ExpireDateTrial(LicenseRecord record)
    {
        DateTime result = BaseDate;

        DateTime expireDate = DateTime.MaxValue;
        if (!record.anyMachine)
        {
            if (record.expiryOffset > 0)
                expireDate = ConvertIntToDateTime(record.expiryOffset);
            else if (record.expiryOffset < 0)
                expireDate = ConvertIntToDateTime(record.baseDayNumber) + TimeSpan.FromDays(-record.expiryOffset);
        }

        if (expireDate > result)
            return result;

        return expireDate;
    }

    DateTime ExpireDateProduct(LicenseRecord record)
    {
        DateTime result = ConvertIntToDateTime(record.baseDayNumber);
        // For a record valid on any machine, a later BaseDate replaces the record's base date, but
        // only when its year is below the cutoff; otherwise the record's date stays.
        if (record.anyMachine && BaseDate > result)
        {
            if (BaseDate.Year < 2050)
                return BaseDate;
        }

        return result;
    }

    /// <summary>
    /// No data gives NoLicense. Anything that fails parsing, product match or machine binding gives
    /// InvalidLicense. Otherwise the remaining days decide between activated and expired, and the
    /// trial flag decides between trial and product. For example, a product record with 12 days
    /// left gives "Product License, Activated (12 days left)".
    /// </summary>
    public void GetLicenseDetails(out ActivationState4 state, out string status)
    {
        LicensedProduct2 product = Activator.CreateInstance<T>();
        if (string.IsNullOrEmpty(NativeData))
        {
            state = ActivationState4.NoLicense;
            status = "No License";
            return;
        }

        state = ActivationState4.InvalidLicense;
        status = "Invalid License";

        var p = Record;
        if (p == null || p.productId != product.ProductId) return;

        // Machine binding applies only to non-evaluation records that are not valid on any
        // machine. A name starting with "**" must carry the one-hex-digit machine hash, and a
        // "-build" suffix also requires the license compiler as the entry assembly. Any other name
        // must equal the current machine name exactly.
        if (!IsEvaluation && !p.anyMachine)
        {
            if (p.machineName.StartsWith("**"))
            {
                if (!p.machineName.StartsWith(string.Format("**{0:X}", GetMachineHash())))
                    return;
                if (p.machineName.EndsWith("-build") && !IsLicenseCompiler())
                    return;
            }
            else if (p.machineName != Environment.MachineName)
            {
                return;
            }
        }

        int remainDays = GetStatus();

        bool expired = remainDays < 0;
        // An unlimited license gets no day-count suffix in its status text.
        var remainDaysStr = (remainDays == int.MaxValue)
            ? ""
            : string.Format(System.Globalization.CultureInfo.InvariantCulture, " ({0} days left)", remainDays);
        if (p.isTrial)
        {
            state = expired ? ActivationState4.TrialExpired : ActivationState4.TrialActivated;
            status = expired ? "Trial License, Expired" : string.Concat("Trial License, Activated", remainDaysStr);
        }
        else
        {
            state = expired ? ActivationState4.ProductExpired : ActivationState4.ProductActivated;
            status = expired
                ? "Product License, Expired"
                : string.Concat("Product License, Activated", remainDaysStr);
        }
    }

    /// <summary>
    /// Folds the machine name into one value from 0 to 15, which "{0:X}" prints as a single hex
    /// digit. For "A" (65): the loop gives 65, then (65 &gt;&gt; 4) ^ 65 = 69, and 69 &amp; 15 = 5,
    /// so the expected prefix is "**5".
    /// </summary>
    private static int GetMachineHash()
    {
        string name = Environment.MachineName;
        short hash = 0;
        for (int i = 0; i < name.Length; i++)
        {
            short ch = (short)name[i];
            // Subtraction binds tighter than the shift, so each character is shifted left by its
            // index and combined with itself shifted right by 16 minus that index, then XORed into
            // the running value.
            hash ^= (short)(ch << i | ch >> 16 - i);
        }
        hash = (short)((short)(hash >> 4 ^ hash) & 15);
        return hash;
    }

    private static bool IsLicenseCompiler()
    {
        var asm = System.Reflection.Assembly.GetEntryAssembly();
        if (asm != null)
        {
            string fullName = asm.FullName;
            // Matches an entry assembly whose full name starts with "lc" and ends with the given
            // public key token, with case ignored.
            if (fullName != null
                && fullName.StartsWith("lc", StringComparison.OrdinalIgnoreCase)
                && fullName.EndsWith("PublicKeyToken=b03f5f7f11d50a3a", StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Plain holder for the 11 decoded payload fields, in the order they are parsed.
    /// </summary>
    private class LicenseRecord
    {
        public Guid productId;
        public string edition;
        public string machineName;
        public bool anyMachine;
        public int baseDayNumber;
        public bool isTrial;
        public int expiryOffset;
        public int trialDays;
        public string licenseOwner;
        public string licenseEmail;
        public string licenseReference;
    }
}

#endregion

#region インスタンス管理の実装

/// <summary>
/// Checks signatures and handles the unpadded Base64 used by the native license strings.
/// </summary>
static class LicenseCrypto2
{
    static System.Security.Cryptography.RSAParameters Secret
    {
        get
        {
            // Only the modulus and exponent are set, so the RSA object imported from them can
            // verify signatures but cannot create them.
            return new System.Security.Cryptography.RSAParameters
            {
                Modulus = DecodeBase64Url("v0/VeLZlyc/zIRAfSQkKsFiW+tEbC/Q1hE6j2xQnL7wp0vh0iEPvMWareJT7omZ2xMC4oIkvM3wwflzN2dfst5OL0Gi8hEwMzoTakb35LsLzlv8R06D5iPgoHoGUsXebFLLd0/ELpKpeVAPOiqwS0IFEknMqnLMoQ4HKU9P9k6ryZ4DjGucc4ApyD+14Q6lJnbIPZeDUsV8xzj5cDxpyxU0QYv4/YFq8OsOYKK7FXDX7srhxXSejOiLOpeeR78/19RdcQ58xQChuwk/+dRdrgkYdXNm7f0TC83EiVqMxI6P8Xq2AB22y0tzhUisPQyPMYaiT0pN2IXXsy+YkP3HOyQ=="),
                Exponent = DecodeBase64Url("AQAB"),
            };
        }
    }

    public static bool VerifySignature(string message, string signature)
    {
        // Verifies the UTF-8 bytes of the payload against the decoded signature using SHA-256 with
        // PKCS#1 v1.5 padding. A new RSA instance is created and disposed on every call.
        using (var rsa = System.Security.Cryptography.RSA.Create())
        {
            rsa.ImportParameters(Secret);
            return rsa.VerifyData(
            System.Text.Encoding.UTF8.GetBytes(message),
            DecodeBase64Url(signature),
             System.Security.Cryptography.HashAlgorithmName.SHA256,
             System.Security.Cryptography.RSASignaturePadding.Pkcs1);
        }
    }

    public static string EncodeBase64Url(byte[] rawData)
    {
        // Standard Base64 with the trailing padding removed; the alphabet is not changed.
        return Convert.ToBase64String(rawData).TrimEnd('=');
    }

    public static byte[] DecodeBase64Url(string rawData)
    {
        if (string.IsNullOrEmpty(rawData))
            return System.Array.Empty<byte>();

        // Restores the padding removed by the encoder. For example, a length of 6 gets two '='
        // characters to reach 8 before Convert.FromBase64String decodes it.
        if ((rawData.Length % 4) != 0)
        {
            int padNum = 4 - (rawData.Length % 4);
            rawData += new string('=', padNum);
        }
        return Convert.FromBase64String(rawData);
    }
}

#endregion
