using System;
using System.ComponentModel;
using System.Reflection;
using GrapeCity.Common;

namespace C1.Util.Licensing
{
    /// <summary>
    /// Used for license validation, not intended for end-users.
    /// </summary>

    internal class ProviderInfo : LicenseProvider
    {
        #region for testing use
        /// <summary>
        /// One provider instance is shared by every validation and about-box call in the process.
        /// </summary>
        private static ProductLicenseProvider gcLicProvider = new ProductLicenseProvider();
        
#pragma warning disable IDE0044 // Add readonly modifier
#pragma warning disable IDE0052 // Remove unread private members
        private static string _gcLicenseKey = null;
#pragma warning restore IDE0052 // Remove unread private members
#pragma warning restore IDE0044 // Add readonly modifier


        /// <summary>
        /// Cached result for types from this assembly; reused only while it still reports valid.
        /// </summary>
        internal static ProviderLicense _gcLicenseInfo = null; // used to cache current state
        #endregion

        // get/create a license...
        // override to work around the framework, see:
        // http://www.microsoft.com/mspress/books/sampchap/5969a.aspx
        public override System.ComponentModel.License GetLicense(
            LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return Validate(type, instance);
        }

        /// <summary>
        /// Defaults to showing the nag dialog and to the app-domain test.
        /// </summary>
        internal static ProviderLicense Validate(Type type, object instance)
        {
            return Validate(type, instance, true);
        }
        internal static ProviderLicense Validate(Type type, object instance, bool showNagDialog)
        {
            return Validate(type, instance, showNagDialog, true);
        }
        internal static ProviderLicense Validate(Type type, object instance, bool showNagDialog, bool useAppDomainTest)
        {
            ProviderLicense licInfo = null;
            // Compares full assembly names, so only types declared in this assembly read or write
            // the cache.
            bool ownLicense = type != null && type.Assembly.FullName == Assembly.GetExecutingAssembly().FullName;

            // cache valid license state.
            if (ownLicense && _gcLicenseInfo != null && _gcLicenseInfo.IsValid()) return _gcLicenseInfo;

            // (this is a compiled component so the framework looks for an 
            // actual compiled license and skips a call to this method)...
            //
            // here we are being called at design time because there is
            // no compiled license, we must be further along so we display
            // eval/nag and create a compiled license at this time else the
            // clr will fail as soon as this returns and look for a compiled
            // license (that we must embed when we make the component package).

            #region MS allow List CAS hack
            if (C1AllowedCallerAttribute.IsAllowedAssembly())
            {
                // Callers allowed by C1AllowedCallerAttribute get a valid license without
                // consulting the provider.
                return new ProviderLicense(type, LicenseKind.Valid);
            }
            #endregion
            System.ComponentModel.LicenseContext context = System.ComponentModel.LicenseManager.CurrentContext;


            string licenseKey = null;

            bool designTime = true;
            
            // The key is set to empty for the duration of the provider call and reset to null
            // afterwards.
            _gcLicenseKey = string.Empty;
            License license = gcLicProvider.GetLicense(LicenseManager.CurrentContext, type, instance, designTime);
            _gcLicenseKey = null;

            if (license != null)
            {
                licenseKey = license.LicenseKey;
                // Classification relies on the ordinal prefix of the key; a key with neither
                // prefix leaves licInfo null, and that null is returned and cached.
                if (licenseKey.StartsWith("Product License", StringComparison.Ordinal))
                {
                    _gcLicenseKey = licenseKey;
                    if (licenseKey.Contains("Expired"))
                    {
                        // An expired product license throws, while an expired trial below returns
                        // an Expired license object instead.
                        throw new LicenseException(type);
                    }
                    else
                    {
                        licInfo = new ProviderLicense(type, LicenseKind.Valid);
                    }
                }
                else if (licenseKey.StartsWith("Trial License", StringComparison.Ordinal))
                {
                    if (licenseKey.Contains("Expired"))
                    {
                        licInfo = new ProviderLicense(type, LicenseKind.Expired);
                    }
                    else
                    {
                        licInfo = new ProviderLicense(type, LicenseKind.Valid);
                    }
                    // Only trial licenses record remaining days, taken from the provider's license
                    // manager.
                    licInfo.SetRemainingDays(gcLicProvider.RunLicenseManager());
                }
            }
            else
            {
                // license should not be null ever.
                throw new LicenseException(type);
            }
            // cache valid state only if we know its true...
            if (ownLicense)
                _gcLicenseInfo = licInfo;
            return licInfo;
        }
        
        internal static void _doBreak()
        {
        }

        // exceptions indicate the type is not licensed for use
        internal static void Nag(Type type, ProviderLicense li, bool designTime)
        {
            li.GetRemainingDays();
            if (designTime 
                && li != null
                && !li.IsValid() 
                && li.IsInvalid() || li.GetRemainingDays() <= 0)
                throw new LicenseException(li.GetTargetType());
            return;
        }

        // this method is called at runtime if the developer creates a new 
        // instance of our Control type and there is NO previously compiled 
        // LICENSE AVAILABLE!!! here we create a compiled license and check it.
        internal static ProviderLicense Validate(Type type, object instance, Assembly callingAsm, string runtimeKey)
        {
            _doBreak();

            // Runtime creation is accepted only from an assembly carrying C1ProductInfoAttribute
            // and with a key starting "c1v01"; anything else gets an Invalid license.
            if (!IsC1Assembly(callingAsm) || !runtimeKey.StartsWith("c1v01"))
                return new ProviderLicense(type, LicenseKind.Invalid);
            return Validate(type, instance);
        }

        internal static ProviderLicense newLicenseStatus(ProviderLicense licInfo, string licenseKey)
        {
            // Falls back to the cached license only when no license object was given but a key
            // was.
            if (licInfo == null && licenseKey != null)
                licInfo = _gcLicenseInfo;
            return licInfo;
        }

        internal static void ShowAboutBox(object instance)
        {
            // At design time with no current product, the call is routed to the ProviderInfo in
            // the assembly that declares the instance's C1 base type, so that assembly's provider
            // shows its own box.
            if (gcLicProvider.GetCurrentProduct() == null && LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                if (Assembly.GetExecutingAssembly() != instance.GetType().Assembly)
                {
                    GetC1Type(instance).Assembly.GetType("C1.Util.Licensing.ProviderInfo").GetMethod("ShowAboutBox",
                        System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic, null,
                        new System.Type[] { typeof(object) }, null)?.Invoke(null, new object[] { instance });
                    return;
                }
                else
                {
                    if (gcLicProvider.GetCurrentProduct() == null && LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                    {
                        // Loads a license first so the dialog has a current product to display.
                        gcLicProvider.GetLicense(LicenseManager.CurrentContext, instance.GetType(), instance, false);
                    }
                }
            }

            gcLicProvider.ShowDialog(instance);
        }

        private static void ShowAboutBox(Type type, ProviderLicense licInfo)
        {
            object o = type.GetConstructor(Type.EmptyTypes).Invoke(new object[] { });
            gcLicProvider.ShowDialog(o);
        }
        internal static void ShowAboutBox(Type type, ProviderLicense licInfo, bool designTime)
        {
            ShowAboutBox(type, null);
        }

        // get the type of the C1 class that is our base class.
        // the instance we are passed might be a WinForms designer type or the like.
        internal static Type GetC1Type(object instance)
        {
            // Walks up the base types so a designer-generated subclass still resolves to the C1
            // type it derives from; returns null if none is found before object.
            for (Type type = instance.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                if (IsC1Assembly(type.Assembly))
                    return type;
            }
            return null;
        }

        private static bool IsC1Assembly(Assembly asm)
        {
            // Matches the attribute by type name only, so an attribute of that name from any
            // assembly counts.
            object[] attr = asm.GetCustomAttributes(false);
            foreach (object at in attr)
            {
                if (at.GetType().Name == "C1ProductInfoAttribute")
                    return true;
            }
            return false;
        }
    }
}
