/*
 * Base for the product's license providers. GetLicense loads design-time or run-time data through
 * GcLicenseManager and converts it to a GcLicenseInfo. It may then show a license dialog and, when
 * exceptions are allowed, throws a LicenseException for a missing, invalid or expired license.
 * While a run-time check runs inside a designer host, the design-time license is used and the
 * usage mode is switched. Virtual hooks let subclasses change the required feature, the dialogs,
 * the ending behavior and the error behavior. The dialog flag is static for each TProduct, so
 * every provider of the same product shares it.
 */
using GrapeCity.QuaveRen.Licensing;
using GrapeCity.QuaveRen.Licensing.Tools;
using GrapeCity.Common;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.Licenses
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal abstract partial class GcLicenseProvider<TProduct> : LicenseProvider 
        where TProduct : Product, new()
    {
        /// <summary>
        /// Shared by all providers of the same TProduct. Once it is set after the first dialog,
        /// AllowShowDialog blocks further dialogs, except for a design-time license that would end
        /// the application.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ShowDialogDummy _showDialogDummy;

        /// <summary>
        /// Runs once for each closed TProduct type, before first use, so the string resources are
        /// injected before any message is formatted.
        /// </summary>
        static GcLicenseProvider()
        {
            LicenseResourceManager.InjectTo(typeof(Strings));
        }

        public sealed override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            // This can be null in a hosted process. It is only passed on to the run-time dialog
            // hook.
            var licenseLocation = Assembly.GetEntryAssembly();
            GcLicenseInfo state = null;

            // This may change to Designtime below when a run-time check runs inside a designer
            // host. The dialog and error paths use this value, while the context-saving test still
            // reads context.UsageMode.
            var actualUsageMode = context.UsageMode;

            // The checks run in order: allowExceptions, then AllowShowDialog, then
            // ShouldShowDialog. Only when all three pass is the dialog object built, which shows
            // the dialog.
            Action<GcLicenseInfo> showDialogAction = lc =>
            {
                if (allowExceptions)
                {
                    //If exception in not allowed, do not show custom dialog.
                    if (AllowShowDialog(actualUsageMode, lc, instance))
                    {
                        if (ShouldShowDialog(actualUsageMode, lc, instance))
                        {
                            CreateShowDialogDummy(actualUsageMode, type, lc, licenseLocation, instance);
                        }
                    }
                }
            };
            
            try
            {
                if (context.UsageMode == LicenseUsageMode.Designtime)
                {
                    state = GetDesignTimeLicense(type);
                }
                else
                {
                    // Get the license key
                    state = GetRunTimeLicense(type);
                    // The designer-host fallback applies only when no run-time record exists or
                    // the record has no license.
                    if (state == null || !state.Exist)
                    {
                        // Check if it is running in VS "Split Window" during the design time.
                        try
                        {
                            // check supported DomainManager
                            new PermissionSet(PermissionState.Unrestricted).Demand();
                            // This type name is used only to probe the runtime. When it cannot be
                            // found, the host checks of VerifyDesignTimeEnvironment are used;
                            // otherwise VerifyNetCoreDesignTimeEnvironment is used.
                            if (Type.GetType("System.Runtime.Loader.AssemblyLoadContext") == null)
                            {
                                if (VerifyDesignTimeEnvironment())
                                {
                                    // split window
                                    state = GetDesignTimeLicense(type);
                                    actualUsageMode = LicenseUsageMode.Designtime;
                                }
                            }
                            else
                            {
                                if (VerifyNetCoreDesignTimeEnvironment())
                                {
                                    state = GetDesignTimeLicense(type);
                                    actualUsageMode = LicenseUsageMode.Designtime;
                                }
                            }

                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                // With allowExceptions false, the failure is swallowed and state stays null, which
                // leads to the null branch below.
                if (allowExceptions)
                {
                    throw ex;
                }
            }


            // The null branch builds a placeholder record, may show a dialog and calls OnError
            // when allowed. It returns null, meaning no license was granted.
            if (state == null)
            {
                state = new GcLicenseInfo(actualUsageMode);
                showDialogAction(state);

                if (allowExceptions)
                {
                    OnError(actualUsageMode, type);
                }

                return null;
            }

            // The design-time data is read in every usage mode. It comes from the per-thread
            // cache, so the files are read only once per thread.
            var designtimelState = GcLicenseManager<TProduct>.DesignTimeLicense.State;
            
            //To support AppTools build-number-based licensing, save the state always in trial mode
            if (context.UsageMode == LicenseUsageMode.Designtime & allowExceptions)
            {
                if (designtimelState == ActivationState.TrialActivated || designtimelState == ActivationState.DeploymentActivated)
                {
                    GcLicenseManager<TProduct>.WriteLicenseContext(context);
                }
            }

            // The dialog is attempted before ending, so the user sees it before the exception is
            // thrown.
            showDialogAction(state);

            if (allowExceptions && ShouldEndApplication(state))
            {
                // The base version always throws. Subclasses may return instead, and then the
                // license below is still returned.
                EndApplication(actualUsageMode, type, state);
            }
            
            return new GcLicense(state);
        }

        /// <summary>
        /// Mapping from state: Exist is false only for NoLicense, Valid is false only for
        /// InvalidLicense, IsTrial covers TrialExpired and TrialActivated, and Expired covers
        /// DeploymentExpired and TrialExpired.
        /// </summary>
        GcLicenseInfo CreateLicense(LicenseUsageMode usageMode, LicenseData<TProduct> licenseData, DateTime compileDate, string computerName)
        {
            // compileDate and computerName come from the caller. At design time they are today and
            // this machine; at run time they are the stored base date and machine name.
            return new GcLicenseInfo(
                usageMode,
                licenseData.State != ActivationState.NoLicense,
                licenseData.State != ActivationState.InvalidLicense,
                licenseData.State == ActivationState.TrialExpired || licenseData.State == ActivationState.TrialActivated,
                licenseData.State == ActivationState.DeploymentExpired || licenseData.State == ActivationState.TrialExpired,
                licenseData.GetLeftDays(),
                compileDate,
                computerName,
                ParseFeatures(licenseData.Features),
                licenseData.LicenseText);
        }

        /// <summary>
        /// Turns a comma-separated feature list into flags. For example, "designer, export-pro"
        /// gives Standard | WinDesigner | ExportPro.
        /// </summary>
        private Features ParseFeatures(string licenseDataFeatures)
        {
            // Only the exact, case-sensitive text "all" gives Professional. "ALL" falls through,
            // matches no token and gives Standard.
            if (licenseDataFeatures == "all")
            {
                // QuaveRen 8 compatibility
                return Features.Professional;
            }

            Features result = Features.Standard;

            if (string.IsNullOrEmpty(licenseDataFeatures))
            {
                return result;
            }

            // Tokens are trimmed and compared exactly and case-sensitively. Unknown tokens are
            // ignored.
            var featureList = licenseDataFeatures
                .Split(',')
                .Select(x => x.Trim())
                .ToArray();

            if (featureList.Contains("web-viewer"))
            {
                result |= Features.WebViewer;
            }
            if (featureList.Contains("web-designer"))
            {
                result |= Features.WebDesigner;
            }
            if (featureList.Contains("designer"))
            {
                result |= Features.WinDesigner;
            }
            if (featureList.Contains("control-pro"))
            {
                result |= Features.EnginePro;
            }
            if (featureList.Contains("export-pro"))
            {
                result |= Features.ExportPro;
            }

            return result;
        }
    }

    internal abstract partial class GcLicenseProvider<TProduct> : LicenseProvider 
    {
        /// <summary>
        /// None means any valid non-trial license is enough. Subclasses override this to demand a
        /// feature.
        /// </summary>
        internal virtual Features FeatureRequired => Features.None;

        internal virtual bool AllowShowDialog(LicenseUsageMode actualUsageMode, GcLicenseInfo state, object instance)
        {
            // No dialog is shown when the entry assembly is named lc.
            if (IsLicenseCompiler)
            {
                return false;
            }
            //Force creating dialog at design time if the application should end
            if ((actualUsageMode == LicenseUsageMode.Designtime) &&
                 ShouldEndApplication(state))
            {
                return true;
            }

            // Otherwise only the first dialog for this TProduct in the AppDomain is shown.
            return !IsShowDialogDummyCreated();
        }

        internal virtual bool ShouldShowDialog(LicenseUsageMode actualUsageMode, GcLicenseInfo licenseInfo, object instance)
        {
            // In this mode, any trial, missing or invalid license shows the dialog.
            if (Utils.IsAppToolsLicensingMode)
            {
                // In AppTools licensing mode, never show dialog for valid and non-expired trial licenses
                return licenseInfo.IsTrial || !licenseInfo.Exist || !licenseInfo.Valid;
            }

            // If license exists, show dialog for runtime only if the provider's feature requirement demands different kind of license (i.e. show dialog if standard license is used where pro
            // license is required
            if (licenseInfo.Exist && licenseInfo.Valid && !licenseInfo.IsTrial)
            {
                // A full license shows no dialog if it is PRO or nothing is required.
                if (licenseInfo.IsPRO || FeatureRequired == Features.None)
                {
                    return false;
                }
                // The dialog is shown when the license lacks any bit of the required feature.
                return !licenseInfo.Features.HasFlag(FeatureRequired);
            }

            // Trial or no license, show custom dialog if the day changed
            if (licenseInfo.Exist && licenseInfo.Valid && licenseInfo.IsTrial && !licenseInfo.Expired && actualUsageMode == LicenseUsageMode.Designtime)
            {
                // A trial built today on another named machine shows no dialog.
                // GetDesignTimeLicense always passes today and this machine, so records built by
                // it still return true here.
                if (licenseInfo.CompiledDate == DateTime.Today)
                {
                    // compile on the same day
                    string computerName = Utils.GetMachineName();
                    if (!string.IsNullOrEmpty(computerName) && !computerName.Equals(licenseInfo.ComputerName, StringComparison.OrdinalIgnoreCase))
                    {
                        // different PC
                        return false;
                    }
                }
            }

            return true;
        }
        
        internal virtual object CreateShowDialogDummy(LicenseUsageMode actualUsageMode, Type componentType, GcLicenseInfo licenseInfoState, Assembly licenseLocation, object instance)
        {
            // The constructor shows the dialog synchronously. The field is set only after it
            // returns.
            _showDialogDummy = new ShowDialogDummy(actualUsageMode, this, componentType, licenseInfoState, licenseLocation, instance);
            return _showDialogDummy;
        }

        internal bool IsShowDialogDummyCreated()
        {
            return _showDialogDummy != null;
        }

        /// <summary>
        /// Empty in the base class. Subclasses supply the actual design-time dialog.
        /// </summary>
        internal virtual void ShowDesignTimeLicenseDialog(Type componentType, GcLicenseInfo licenseInfo, object instance)
        {
        }

        internal virtual void ShowRunTimeLicenseDialog(Type componentType, GcLicenseInfo licenseInfo, Assembly licenseLocation, object instance)
        {
        }

        internal virtual bool ShouldEndApplication(GcLicenseInfo licenseInfo)
        {
            // An existing, valid, unexpired license never ends the application, whether or not it
            // is a trial.
            return (!licenseInfo.Exist || !licenseInfo.Valid || licenseInfo.Expired);
        }

        internal virtual void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, GcLicenseInfo state)
        {
            var texts = GetEndApplicationMessage(state, componentType);
            // When no message applies, a LicenseException is thrown with only the component type.
            if (string.IsNullOrEmpty(texts))
            {
                throw new LicenseException(componentType);
            }
            throw new LicenseException(componentType, null, texts);
        }

        internal virtual string GetEndApplicationMessage(GcLicenseInfo licenseInfo, Type componentType)
        {
            string text = null;
            var productName = componentType.Name;
            // Cases are checked in order, and the first match picks the message. A valid,
            // existing, unexpired license gets null.
            if (licenseInfo.IsEmpty)
            {
                text = string.Format(QuaveRen.Licensing.Strings.Exception_NoLicense, productName);
            }
            else if (!licenseInfo.Exist)
            {
                text = string.Format(QuaveRen.Licensing.Strings.Exception_LicenseNotExist, productName);
            }
            else if (!licenseInfo.Valid)
            {
                text = string.Format(QuaveRen.Licensing.Strings.Exception_LicenseInvalid, productName);
            }
            else if (licenseInfo.Expired)
            {
                text = QuaveRen.Licensing.Strings.Exception_LicenseExpired;
            }
            return text;
        }

        internal virtual void OnError(LicenseUsageMode actualUsageMode, Type type)
        {
            // The base version always throws. Subclasses may override it to return instead.
            string text = QuaveRen.Licensing.Strings.ErrorCodeMessage;
            throw new LicenseException(type, null, text);
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
        internal virtual void ShowAboutBox(Type componentType)
        {
        }

        internal virtual bool VerifyDesignTimeEnvironment()
        {
            // Recognized in order: designer domain managers by type name, the designer entry
            // assembly by name and token when there is no domain manager, a base directory inside
            // the designer's local data folder, and the devenv process name.
            var domainManager = AppDomain.CurrentDomain.DomainManager;
            if (domainManager != null)
            {
                if (string.CompareOrdinal(domainManager.GetType().Name, "VsAppDomainManager") == 0)  // VSTA in VS
                {
                    return true;
                }
                if (string.CompareOrdinal(domainManager.GetType().Name, "ProcessAppDomainManager") == 0)    // VSTA in Blend
                {
                    return true;
                }
            }
            if (domainManager == null)
            {
                // check assembly name and PublicKeyToken for Blend
                var comparer = StringComparer.InvariantCultureIgnoreCase;
                var entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly != null)
                {
                    var publicKeyToken = entryAssembly.GetPublicKeyToken();
                    // Blend PublicKeyToken.
                    if (comparer.Equals("Blend", entryAssembly.GetName().Name) && comparer.Equals("31bf3856ad364e35", publicKeyToken))
                    {
                        return true;
                    }
                }
            }

            // check the base directory
            if ((AppDomain.CurrentDomain.BaseDirectory).ToLower()
              .Contains(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
              .ToLower() + "\\microsoft\\visualstudio\\"))
            {
                return true;
            }

            // check the current process for the devenv.exe
            if (Process.GetCurrentProcess().ProcessName == "devenv")
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// The .NET Core check recognizes a designer host only by the entry assembly's name,
        /// compared case-insensitively.
        /// </summary>
        internal virtual bool VerifyNetCoreDesignTimeEnvironment()
        {
            // check assembly name for WPF designer hosts
            var comparer = StringComparer.InvariantCultureIgnoreCase;
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly == null)
            {
                return false;
            }
            if (comparer.Equals("WpfSurface", entryAssembly.GetName().Name))
            {
                return true;
            }
            if (comparer.Equals("DesignToolsServer", entryAssembly.GetName().Name))
            {
                return true;
            }
            return false;
        }

        internal GcLicenseInfo GetDesignTimeLicense(Type componentType)
        {
            try
            {
                var result = GcLicenseManager<TProduct>.DesignTimeLicense;
                return CreateLicense(LicenseUsageMode.Designtime,
                    result,
                    DateTime.Today,
                    Utils.GetMachineName());
            }
            catch (LicenseException)
            {
                // already formatted.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures are wrapped in a LicenseException for the component type, so
                // callers only see one exception type.
                throw new LicenseException(componentType, null, ex.Message, ex);
            }
        }

        internal virtual GcLicenseInfo GetRunTimeLicense(Type componentType)
        {
            // RunTimeLicense never returns null, so a missing license reaches CreateLicense as a
            // NoLicense state with Exist false.
            var result = GcLicenseManager<TProduct>.RunTimeLicense;
            if (result == null)
            {
                return null;
            }
            // The base date and machine name come from the stored run-time record, not from the
            // current machine.
            return CreateLicense(LicenseUsageMode.Runtime,
                result,
                result.BaseDate,
                result.MachineName);
        }

        protected static bool IsLicenseCompiler
        {
            get
            {
                var licenseLocation = Assembly.GetEntryAssembly();
                if (licenseLocation == null)
                {
                    return false;
                }

                // A null assembly name is treated as an empty string. Matching is done on the
                // lowercase invariant form.
                return (licenseLocation.GetName().Name ?? string.Empty).ToLowerInvariant() == "lc";
            }
        }
    }

    internal abstract partial class GcLicenseProvider<TProduct>
    {
        /// <summary>
        /// All of its work happens in the constructor: it calls the design-time or run-time dialog
        /// hook depending on the usage mode.
        /// </summary>
        private class ShowDialogDummy
        {
            public ShowDialogDummy(LicenseUsageMode actualUsageMode, GcLicenseProvider<TProduct> provider, Type componentType, GcLicenseInfo licenseInfoState, Assembly licenseLocation, object instance)
            {
                if (actualUsageMode == LicenseUsageMode.Designtime)
                {
                    provider.ShowDesignTimeLicenseDialog(componentType, licenseInfoState, instance);
                }
                else
                {
                    provider.ShowRunTimeLicenseDialog(componentType, licenseInfoState, licenseLocation, instance);
                }
            }
        }
    }
}
