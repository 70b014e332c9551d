/*
 * Supplies licenses to the .NET component licensing system for one product type. GetLicense
 * fetches a license state, by default the run-time state from LicenseManager3, and wraps its
 * status text in a ProviderLicense. When exceptions are allowed, a missing state raises a
 * LicenseException whose message comes from a fallback state or the instance type. A state that
 * isn't activated triggers one OnLicenseCheck notification, and an evaluation state that is no
 * longer active exits the process. Subclasses change each step by overriding the virtual hooks.
 */
using System;
using System.ComponentModel;

using GrapeCity.Common;
using GrapeCity.Common.Resources;

#region ProviderLicense

class ProviderLicense : License
{
    string _LicenseKey;

    public ProviderLicense(string licenseKey)
    {
        _LicenseKey = licenseKey;
    }

    public override string LicenseKey => _LicenseKey;

    public override void Dispose()
    {
    }
}

#endregion // ProviderLicense

class ProductLicenseProvider2<TProduct> : System.ComponentModel.LicenseProvider where TProduct : LicensedProduct3, new()
{
    /// <summary>
    /// Static per closed generic type, so OnLicenseCheck runs at most once per TProduct for the
    /// life of the process.
    /// </summary>
    static LicenseCheckNotifier _licenseCheckNotifier;

    #region LicenseProvider

    public sealed override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
    {
        ILicenseState<TProduct> ld = null;

        try
        {
            ld = GetLicenseData(context, type, instance);
        }
        catch (Exception ex)
        {
            // With exceptions disallowed, any error is swallowed, ld stays null, and null is
            // returned below. IO and access errors are rethrown as new exceptions without their
            // message; other errors are rethrown unchanged.
            if (allowExceptions)
            {
                if (ex is System.IO.IOException)
                {
                    throw new System.IO.IOException();
                }
                if (ex is System.UnauthorizedAccessException)
                {
                    throw new System.UnauthorizedAccessException();
                }
                throw;
            }
        }

        if (null == ld)
        {
            if (allowExceptions)
            {
                string ExceptionMessage = null;
                // The default GetFallbackLicense returns null, so only an override supplies the
                // product shown in the message.
                ld = GetFallbackLicense();

                if (ld != null)
                {
                    NotifyLicenseCheck(ld.Product, ActivationState2.NoLicense, ld, instance);
                    ExceptionMessage = LicenseResource2.GetDesignBody(ld.Product, ld.IsEvaluation, ActivationState2.NoLicense, 0, out _);
                }
                else if (instance != null)
                {
                    // Picks the "RunNotExistBody" or "DesignNotExistBody" resource and formats it
                    // with the instance's type name; with no fallback and no instance the
                    // exception message stays null.
                    string BaseName = (System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Runtime ? "Run" : "Design") + "NotExistBody";
                    BaseName = LicenseResource2.Resources.GetString(BaseName, LicenseResource2.Culture);
                    ExceptionMessage = string.Format(BaseName, instance.GetType().ToString());
                }

                throw new LicenseException(type, instance, ExceptionMessage);
            }

            return null;
        }

        var product = ld.Product;
        // The status text, such as "Product License, Activated (12 days left)", becomes the
        // returned license key.
        ld.GetLicenseDetails(out var licenseState, out var code);

        if (allowExceptions)
        {
            // 無効時
            if (RequiresNotice(product, licenseState, ld, instance))
            {
                NotifyLicenseCheck(product, licenseState, ld, instance);
            }

            // 期限切れの場合
            if (ld.IsEvaluation && IsLicenseExpired(product, licenseState, ld, instance))
            {
                ExitApplication(product, licenseState, ld, instance);
            }
        }

        return new ProviderLicense(code);
    }

    #endregion // LicenseProvider

    protected virtual ILicenseState<TProduct> GetLicenseData(LicenseContext context, Type type, object instance)
    {
        return GetDefaultLicense();
    }

    protected virtual ILicenseState<TProduct> GetDefaultLicense()
    {
        return LicenseManager3<TProduct>.RunTimeLicense;
    }

    /// <summary>
    /// Creates the notifier only on the first call per TProduct, and its constructor runs
    /// OnLicenseCheck; later calls do nothing.
    /// </summary>
    public virtual void NotifyLicenseCheck(TProduct product, ActivationState2 state, ILicenseState<TProduct> data, object instance)
    {
        if (null == _licenseCheckNotifier)
        {
            _licenseCheckNotifier = new LicenseCheckNotifier(this, product, state, data, instance);
        }
    }

    protected virtual bool RequiresNotice(TProduct product, ActivationState2 state, ILicenseState<TProduct> data, object instance)
    {
        return (state != ActivationState2.ProductActivated);
    }

    protected virtual void OnLicenseCheck(TProduct product, ActivationState2 state, ILicenseState<TProduct> data, object instance)
    {
    }

    /// <summary>
    /// Returns the dialog title, the status and a message laid out as header, blank line, body,
    /// blank line, support header, newline, dashed rule, newline and detail footer.
    /// </summary>
    protected Tuple<string, ZoomMode, string> BuildLicenseMessage(TProduct product, ActivationState2 state, ILicenseState<TProduct> data)
    {
        bool isTrial = data.IsEvaluation;
        int daysToExpire = data.GetStatus();
        string title = LicenseResource2.GetDialogText();
        ZoomMode license = LicenseResource2.GetLicenseStatus(state);
        string licenseInfo = LicenseResource2.GetDesignHeader(product, isTrial, state, daysToExpire);
        string licenseInfo2;
        licenseInfo2 = LicenseResource2.GetDesignBody(product, isTrial, state, daysToExpire, out _);

        string support = LicenseResource2.GetRunBodyDetailHeader();
        string licenseFooter = LicenseResource2.GetRunBodyDetail(product, isTrial, state, data.BaseDate, data.CompanyName, data.ProductCode);

        string licenseMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "{0}{4}{4}{1}{4}{4}{2}{4}--------------------------------------------------------------{4}{3}",
            licenseInfo, licenseInfo2, support, licenseFooter, Environment.NewLine);

        return new Tuple<string, ZoomMode, string>(title, license, licenseMessage);
    }

    protected virtual bool IsLicenseExpired(TProduct product, ActivationState2 state, ILicenseState<TProduct> data, object instance)
    {
        return (state != ActivationState2.ProductActivated &&
                state != ActivationState2.TrialActivated);
    }

    protected virtual void ExitApplication(TProduct product, ActivationState2 state, ILicenseState<TProduct> data, object instance)
    {
        System.Environment.Exit(0);
    }

    protected virtual bool IsTestContainer()
    {
        System.Reflection.Assembly entry = System.Reflection.Assembly.GetEntryAssembly();
        if ((entry != null) && entry.FullName.StartsWith("UserControlTestContainer", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }
        return false;
    }

    protected virtual ILicenseState<TProduct> GetFallbackLicense()
    {
        return null;
    }

    internal static void OpenLicenseManager()
    {
        // Starts the utility under the common application data folder through the shell only if
        // the file exists; otherwise nothing happens.
        string utilityPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ExampleVendor", "gclm", "gclm.exe");
        if (System.IO.File.Exists(utilityPath))
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() { FileName = utilityPath, UseShellExecute = true });
        }
    }

    /// <summary>
    /// Its only work is done in the constructor, and the stored instance marks that the
    /// notification has run.
    /// </summary>
    private class LicenseCheckNotifier
    {
        public LicenseCheckNotifier(ProductLicenseProvider2<TProduct> provider, TProduct product, ActivationState2 state, ILicenseState<TProduct> data, object instance)
        {
            provider.OnLicenseCheck(product, state, data, instance);
        }
    }
}
