/*
 * Plugs a product's license check into the .NET component licensing model. GetLicense selects a
 * stored license for design time or run time, reads its state and key text, and returns that text
 * wrapped in a StringLicense. At design time the key is also saved into the licensing context.
 * When exceptions are allowed, any state other than Active requests validation once per closed
 * generic type, through a static field. For a read-only license, a state other than Active or
 * Closed ends the process through Terminate. Derived classes change each step by overriding the
 * virtual methods, and BuildLicenseReport gives them a title, category and message body built from
 * a license.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using GrapeCity.Common.Resources;

namespace GrapeCity.Common
{
    /// <summary>
    /// ライセンスの管理を行います。
    /// </summary>
    internal class ProductLicenseProvider2<TProduct> : LicenseProvider
        where TProduct : ProductBase, new()
    {
        #region fields

        /// <summary>
        /// Static, so it is shared by every provider of the same TProduct. Once it is set, later
        /// validation requests are ignored for the rest of the process.
        /// </summary>
        private static ValidationTrigger MyLocationListener;

        #endregion fields

        #region methods

        public sealed override License GetLicense(LicenseContext context, Type type, object instance,
            bool allowExceptions)
        {
            IProvider<TProduct> gcLicense = null;
            try
            {
                gcLicense = SelectLicense(context, type, instance);
            }
            catch (Exception e)
            {
                // When exceptions are not allowed, a lookup failure is swallowed and treated as no
                // license. IO and access errors are rethrown as new exceptions of the same type,
                // without the original message or stack.
                if (allowExceptions)
                {
                    switch (e)
                    {
                        case IOException _:
                            throw new IOException();
                        case UnauthorizedAccessException _:
                            throw new UnauthorizedAccessException();
                        default:
                            throw;
                    }
                }
            }
            // No license found. With exceptions allowed this ends in a LicenseException; otherwise
            // null is returned, which LicenseProvider permits.
            if (gcLicense == null)
            {
                if (allowExceptions)
                {
                    string notExisitMessage = null;
                    gcLicense = CreateLicenseFallback();
                    if (gcLicense != null)
                    {
                        // Validation is requested for the fallback before its message is built.
                        // Because of the static guard, this does nothing if a request has already
                        // run.
                        RequestValidation(gcLicense.Value, ItemState2.Unset, gcLicense, instance);
                        notExisitMessage = LicenseMessages.GetLicMsg(gcLicense.Value, gcLicense.IsReadOnly, ItemState2.Unset, 0, out ResourceKind _);
                    }
                    else if (instance != null)
                    {
                        // Reads LicenseManager.UsageMode rather than the context's mode. For
                        // example, run-time mode selects the resource key RunNotExistBody. With no
                        // fallback and no instance, the exception message stays null.
                        var format = (LicenseManager.UsageMode == LicenseUsageMode.Runtime ? "Run" : "Design") + "NotExistBody";
                        format = LicenseMessages.Manager.GetString(format, LicenseMessages.Culture);
                        notExisitMessage = string.Format(format, instance.GetType());
                    }
                    throw new LicenseException(type, instance, notExisitMessage);
                }
                return null;
            }
            var product1 = gcLicense.Value;
            // For StoredLicense, the second value is a status title such as "Product License,
            // Activated", and that text becomes the key of the returned license.
            gcLicense.ReadState(out var state, out var lcKey);
            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                ApplyDesignTimeContext(context);
            }
            ////州態チェック
            if (allowExceptions)
            {
                // By default any state except Active requests validation. For example, Closed, an
                // unexpired trial, requests validation but does not terminate.
                if (ShouldValidate(product1, state, gcLicense, instance))
                {
                    this.RequestValidation(product1, state, gcLicense, instance);
                }
                // Only read-only licenses can terminate. By default states such as Paused, Failed,
                // Pending or Unset end the process.
                if (gcLicense.IsReadOnly)
                {
                    if (ShouldTerminate(product1, state, gcLicense, instance))
                    {
                        this.Terminate(product1, state, gcLicense, instance);
                    }
                }
            }
            // Returned even when the checks were skipped because exceptions are not allowed.
            return new StringLicense(lcKey);
        }

        /// <summary>
        /// ライセンスの取得
        /// </summary>
        /// <param name="context"></param>
        /// <param name="type"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        protected virtual IProvider<TProduct> SelectLicense(LicenseContext context, Type type, object instance)
        {
            // Design-time use always takes the design-time license. At run time, a missing or
            // Unset run-time license is swapped for the design-time one only when the code has
            // full trust and the host looks like a designer.
            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                return GetDesignTimeLicense();
            }
            var license = GetRunTimeLicense();
            if (license == null || license.State == ItemState2.Unset)
            {
                try
                {
                    // In partial trust, Demand throws and the empty catch keeps the run-time
                    // result. Any exception from IsDesignHost or GetDesignTimeLicense is also
                    // swallowed here.
                    new System.Security.PermissionSet(PermissionState.Unrestricted).Demand();
                    if (IsDesignHost())
                    {
                        return GetDesignTimeLicense();
                    }
                }
                catch
                {
                }
            }
            return license;
        }

        /// <summary>
        /// デザイン中のライセンスの取得
        /// </summary>
        /// <returns></returns>
        protected virtual IProvider<TProduct> GetDesignTimeLicense()
        {
            return LicenseResolver<TProduct>.DesignTimeLicense;
        }

        /// <summary>
        /// 実行時のライセンスの取得
        /// </summary>
        /// <returns></returns>
        protected virtual IProvider<TProduct> GetRunTimeLicense()
        {
            return LicenseResolver<TProduct>.RunTimeLicense;
        }

        /// <summary>
        /// デザイン時のライセンスキーを保存します。
        /// </summary>
        /// <param name="context"></param>
        protected virtual void ApplyDesignTimeContext(LicenseContext context)
        {
            LicenseResolver<TProduct>.SaveLicenseKey(context);
        }

        /// <summary>
        /// ライセンスの確認を一度だけ要求します。
        /// </summary>
        /// <param name="metaData"></param>
        /// <param name="licenseState"></param>
        /// <param name="license"></param>
        /// <param name="instance"></param>
        public virtual void RequestValidation(TProduct metaData, ItemState2 licenseState, IProvider<TProduct> license, object instance)
        {
            // Only the first request for this TProduct creates the trigger, and the trigger's
            // constructor calls OnValidationRequested22. If that hook throws, the field stays null
            // and the next request tries again.
            if (MyLocationListener != null)
            {
                return;
            }
            MyLocationListener = new ValidationTrigger(this, metaData, licenseState, license, instance);
        }

        /// <summary>
        /// 確認チェック。True、確認要求
        /// </summary>
        /// <param name="product"></param>
        /// <param name="validState"></param>
        /// <param name="license"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        protected virtual bool ShouldValidate(TProduct product, ItemState2 validState,
            IProvider<TProduct> license, object instance)
        {
            return !(validState == ItemState2.Active);
        }

        /// <summary>
        /// 確認要求時の処理
        /// </summary>
        /// <param name="metaData"></param>
        /// <param name="licenseState"></param>
        /// <param name="license"></param>
        /// <param name="instance"></param>
        protected virtual void OnValidationRequested22(TProduct metaData, ItemState2 licenseState, IProvider<TProduct> license, object instance)
        {
        }

        /// <summary>
        /// Returns the title, the category for the state, and a body. The body is product text, a
        /// blank line, detail text, a blank line, machine text, then a dashed rule before the owner
        /// text. daysLeft comes from lic.Count(), which StoredLicense sets to -1 for a key that
        /// does not parse.
        /// </summary>
        protected Tuple<string, ResourceCategory, string> BuildLicenseReport(TProduct product, ItemState2 licenseState,
            IProvider<TProduct> lic)
        {
            bool isReadOnly = lic.IsReadOnly;
            int daysLeft = lic.Count();
            string title = LicenseMessages.CulTitle;

            var ik = LicenseMessages.GetLicMsg(licenseState);

            var srp = LicenseMessages.GetLicMsg(product, isReadOnly, licenseState, daysLeft);
            var detail = LicenseMessages.GetLicMsg(product, isReadOnly, licenseState, daysLeft, out ResourceKind _);
            var machine = LicenseMessages.CultMsgMac;
            var owner = LicenseMessages.GetLicMsg(product, isReadOnly, licenseState, (DateTime?)lic.LastModified,
                lic.Suffix, lic.Prefix);

            // Uses the invariant culture so the layout does not depend on the current culture.
            var report = string.Format(CultureInfo.InvariantCulture,
                "{0}{4}{4}{1}{4}{4}{2}{4}--------------------------------------------------------------{4}{3}",
                srp, detail, machine, owner, Environment.NewLine);
            return new Tuple<string, ResourceCategory, string>(title, ik, report);
        }

        /// <summary>
        /// 終了チェック。True、プロセス終了
        /// </summary>
        /// <param name="product"></param>
        /// <param name="validState"></param>
        /// <param name="license"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        protected virtual bool ShouldTerminate(TProduct product, ItemState2 validState,
            IProvider<TProduct> license, object instance)
        {
            return validState != ItemState2.Active && validState != ItemState2.Closed;
        }

        /// <summary>
        /// 終了動作
        /// </summary>
        /// <param name="metaData"></param>
        /// <param name="licenseState"></param>
        /// <param name="license"></param>
        /// <param name="instance"></param>
        protected virtual void Terminate(TProduct metaData, ItemState2 licenseState, IProvider<TProduct> license, object instance)
        {
            ////プロセス強制終了
            Environment.Exit(0);
        }

        /// <summary>
        /// Treats the process as a design host when the AppDomain manager's type name is exactly
        /// VsAppDomainManager (ordinal comparison). It also does so when the entry assembly's full
        /// name starts with UserControlTestContainer, ignoring case. A null domain manager or entry
        /// assembly skips that test.
        /// </summary>
        protected virtual bool IsDesignHost()
        {
            var domainManager = AppDomain.CurrentDomain.DomainManager;
            if (
                (domainManager != null) &&
                (string.CompareOrdinal("VsAppDomainManager", domainManager.GetType().Name) == 0)
                )
            {
                return true;
            }

            var asm = Assembly.GetEntryAssembly();
            if (
                (asm != null) &&
                (asm.FullName.StartsWith("UserControlTestContainer", StringComparison.OrdinalIgnoreCase))
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ライセンスが見つからない場合の代替ライセンスを作成します。
        /// </summary>
        /// <returns></returns>
        protected virtual IProvider<TProduct> CreateLicenseFallback()
        {
            // The default supplies no fallback, so a missing license leads to the "not exist"
            // message, or a null message when there is no instance.
            return null;
        }

        /// <summary>
        /// ライセンスマネージャーを起動します。
        /// </summary>
        internal static void RunLicenseManager()
        {
            // Looks for gclm.exe under the common application data folder and starts it through
            // the shell. A missing file is ignored without error.
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "GrapeCity", "gclm", "gclm.exe");
            if (File.Exists(path))
            {
                Process.Start(new ProcessStartInfo { FileName = path, UseShellExecute = true });
            }
        }

        #endregion methods

        /// <summary>
        /// 確認要求を開始
        /// </summary>
        private class ValidationTrigger
        {
            /// <summary>
            /// Building the trigger is what invokes the hook. The object keeps no state and only
            /// marks, through the static field, that a request already ran.
            /// </summary>
            public ValidationTrigger(ProductLicenseProvider2<TProduct> provider, TProduct product, ItemState2 licenseState,
                IProvider<TProduct> license, object instance)
            {
                provider.OnValidationRequested22(product, licenseState, license, instance);
            }
        }
    }
}
