/*
 * Adapts the licensing system to the .NET LicenseProvider model. GetLicense chooses a design-time
 * or runtime lookup over the subclass's Products and records a usable license into a design-time
 * context. It may then show a license dialog, and it ends the process or throws when the license
 * is neither valid nor in grace and the caller allows exceptions. Each step is a virtual method a
 * subclass can override.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.Common.SA3
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class SA3NetFxLicenseProvider : LicenseProvider
    {
        private static DialogInvoker? _dialog;

        public abstract ProductDescriptor[] Products { get; }

        public sealed override System.ComponentModel.License? GetLicense(LicenseContext context, Type type, object? instance, bool allowExceptions)
        {
            // The instance argument is used as a feature name when it is a string; any other
            // object means no feature.
            var feature = instance as string ?? "";
            var designtime = context.UsageMode != LicenseUsageMode.Runtime;
            if (!designtime)
            {
                // A runtime request switches to the design-time lookup when LockRuntimeLicense
                // returns true.
                if (SA3LicenseManager.LockRuntimeLicense())
                {
                    designtime = true;
                }
            }
            SA3License licenses;
            try
            {
                licenses = designtime
                    ? GetDesignTimeLicensesCore(feature)
                    : GetRuntimeLicensesCore(feature);
            }
            catch (Exception ex)
            {
                // With allowExceptions, IO and access errors are rethrown as new exceptions of the
                // same type without the original message, and anything else is rethrown. Otherwise
                // a fallback license for the first product is built, which requires Products to be
                // non-empty.
                if (allowExceptions)
                {
                    if (ex is System.IO.IOException)
                    {
                        throw new System.IO.IOException();
                    }
                    if (ex is UnauthorizedAccessException)
                    {
                        throw new UnauthorizedAccessException();
                    }
                    throw ex;
                }
                licenses = new SA3License(!designtime, feature, Products.First());
            }

            // Only true design-time mode writes to the context, not a runtime request that was
            // switched over above.
            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                WriteLicenseContext(context, feature, licenses);
            }

            if (ShouldShowLicenseDialog(feature, licenses))
            {
                ShowLicenseDialog(feature, licenses);
            }

            // At runtime the process exits with code 0; at design time a LicenseException is
            // thrown instead.
            if (allowExceptions && ShouldEndApplication(feature, licenses))
            {
                if (!designtime)
                {
                    EndApplication(feature, licenses);
                }
                else
                {
                    throw new LicenseException(type);
                }
            }

            return licenses;
        }

        protected virtual SA3License GetDesignTimeLicensesCore(string feature)
        {
            return SA3LicenseManager.GetDesignTimeLicense(feature, Products);
        }

        protected virtual SA3License GetRuntimeLicensesCore(string feature)
        {
            return SA3LicenseManager.GetRunTimeLicense(feature, Products);
        }

        protected virtual void WriteLicenseContext(LicenseContext context, string feature, SA3License license)
        {
            if (license.CurrentInnerLicense != null)
            {
                if (license.CurrentInnerLicense is SA3NonNativeLicense lic)
                {
                    if (lic.State == ActivationState.Valid || lic.State == ActivationState.GracePeriod)
                    {
                        SA3LicenseManager.WriteLicenseContext(context, feature, license.Product, lic);
                    }
                }
            }
        }

        /// <summary>
        /// _dialog is static, so the dialog core runs at most once per process across all
        /// providers, and later calls do nothing.
        /// </summary>
        public virtual void ShowLicenseDialog(string feature, SA3License license)
        {
            _dialog ??= new DialogInvoker(this, feature, license);
        }

        /// <summary>
        /// The dialog is shown for every state except Valid, and also for a Valid trial license.
        /// </summary>
        protected virtual bool ShouldShowLicenseDialog(string feature, SA3License license)
        {
            if (license.State == ActivationState.Valid && !license.Trial)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Empty by default; a subclass supplies the actual UI here.
        /// </summary>
        protected virtual void ShowLicenseDialogCore(string feature, SA3License licenses)
        {
        }

        protected virtual bool ShouldEndApplication(string feature, SA3License license)
        {
            return license.State != ActivationState.Valid && license.State != ActivationState.GracePeriod;
        }

        protected virtual void EndApplication(string feature, SA3License licenses)
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// Calls ShowLicenseDialogCore from its constructor, so creating the instance once is what
        /// shows the dialog.
        /// </summary>
        private class DialogInvoker
        {
            public DialogInvoker(SA3NetFxLicenseProvider provider, string feature, SA3License license)
            {
                provider.ShowLicenseDialogCore(feature, license);
            }
        }
    }
}
