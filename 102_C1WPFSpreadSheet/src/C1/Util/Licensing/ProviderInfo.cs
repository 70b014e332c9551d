namespace C1.Util.Licensing
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.Versioning;
    using Microsoft.Win32;

    internal class ProviderInfo : LicenseProvider
    {
        /// <summary>
        /// Process-wide flag shared by every component type, so once any type has nagged or
        /// deferred a nag, later unlicensed types in the same process return without showing a
        /// dialog.
        /// </summary>
        private static bool _nagged;
        /// <summary>
        /// Set on every call to Validate from its useAppDomainTest argument, and also set by
        /// IsDesignTime after the domain manager probe throws. It does not persist across calls.
        /// </summary>
        private static bool _skipDomainManagerTest;

        /// <summary>
        /// LicenseManager entry point. The context and allowExceptions arguments are ignored: the
        /// current context is read again inside Validate, and an invalid license is returned rather
        /// than thrown.
        /// </summary>
        public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return Validate(type, instance);
        }

        internal static LicenseInfo Validate(Type type, object instance)
        {
            return Validate(type, instance, true);
        }

        internal static LicenseInfo Validate(Type type, object instance, bool showNagDialog)
        {
            return Validate(type, instance, showNagDialog, true);
        }

        // licenses should not require a full trust code completely (some web scenario reject our obfuscation techniques etc)
        // therefore, this flag comes as a false value for some specific cases.
        internal static LicenseInfo Validate(Type type, object instance, bool showNagDialog, bool useAppDomainTest)
        {
            // This must run before IsDesignTime, which reads the flag to decide whether to probe
            // the AppDomainManager.
            _skipDomainManagerTest = !useAppDomainTest;
            // create empty license info
            LicenseContext context = LicenseManager.CurrentContext;
            // This is true either for a designtime usage mode or when the domain manager belongs
            // to a known IDE, even if the context reports runtime.
            bool isDT = IsDesignTime(context);
            // At design time the installed license is checked and its runtime key is saved into
            // the context. At run time a saved key is searched for in the entry assembly, then in
            // the other loaded assemblies.
            LicenseInfo info = isDT ? ValidateDesigntime(type, context) : ValidateRuntime(type, context);

            // localhost counts as trial
            if (!info.IsValid)
            {
                // runtime license errors flag nagging
                if (isDT && context.UsageMode == LicenseUsageMode.Runtime)
                    _nagged = true;

                // trial usability
                if (!isDT && IsLocalHost(instance))
                {
                    // Marking the process as nagged suppresses both the dialog and ShouldNag for
                    // localhost requests, so web trials on a developer machine run without
                    // interruption.
                    _nagged = true;
                    info.IsLocalHost = true;
                }

                // settle for the design-time license if the registry
                // requests a runtime license check
                if (!isDT && !_nagged)
                {
                    // Registry access may be denied or the key missing; any failure just leaves
                    // the runtime result unlicensed.
                    try
                    {
                        const string subKeyName = @"Software\VelteNor\RuntimeLicenseCheck";
                        // Only the presence of the key matters; its values are never read.
                        using (RegistryKey k = Registry.LocalMachine.OpenSubKey(subKeyName))
                        {
                            if (k != null)
                            {
                                // emulate the design-time check:
                                LicenseInfo dinfo = ValidateDesigntime(type, context);
                                // A valid installed license silences nagging, but info itself
                                // stays invalid and is still returned.
                                if (dinfo.IsValid)
                                    _nagged = true;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // Non-interactive processes such as services skip the dialog and fall through to
            // ShouldNag below.
            if (!info.IsValid && !_nagged && showNagDialog && System.Environment.UserInteractive)
            {
                try
                {
                    // The flag is set before the dialog so that a re-entrant Validate call during
                    // the dialog does not open a second one.
                    _nagged = true;
                    Nag(type, info, isDT);
                }
                catch
                {
                    // If the dialog fails, the flag is cleared so that the block below defers the
                    // nag through ShouldNag instead.
                    _nagged = false;
                }
            }

            // nag later if there is no UI
            if (!info.IsValid && !_nagged)
            {
                // The caller is expected to show the dialog later. The flag prevents other
                // instances from also being told to nag.
                info.ShouldNag = true;
                _nagged = true;
            }

            // The returned info is invalid in every path above except a successful validation.
            return info;
        }

        /// <summary>
        /// This shows the about dialog at most once per day per assembly while the trial has days
        /// left. Once the trial has run out, it shows every time.
        /// </summary>
        internal static void Nag(Type type, LicenseInfo li, bool designTime)
        {
            // ensure that we don't annoy the user...
            // we will nag at most once per day per component
            string id = string.Format("nag_{0}", type.Assembly).GetHashCode().ToString();
            // String.GetHashCode is not stable across runtimes or processes in general, so a
            // stored value only matches on the same runtime build.
            string day = DateTime.Today.ToShortDateString().GetHashCode().ToString();
            // The concatenated key is interned as an in-process marker, so the once-a-day rule
            // still holds when the registry is not writable.
            string key = id + day;
            const string subKey = @"Software\VelteNor\UsageData";

            // during the evaluation period, nag at most once per day
            if (li.EvaluationDaysLeft > 0)
            {
                // IsInterned returns non-null only if this exact string was interned earlier in
                // this process, after a design-time nag today.
                if (string.IsInterned(key) != null)
                    return;
                try
                {
                    // The key is opened read-only and not disposed here. A missing key or denied
                    // access falls through to showing the dialog.
                    RegistryKey k = Registry.CurrentUser.OpenSubKey(subKey, false);
                    if (k != null)
                    {
                        string s = k.GetValue(id) as string;
                        // This matches only the same day's short-date hash written by a previous
                        // design-time nag.
                        if (s == day)
                            return;
                    }
                }
                catch
                {
                }
            }

            // open surrogate license nag
            ShowAboutBox(type, li, designTime);

            // record that we already nagged once
            if (designTime)
            {
                // Only design-time nags are recorded. Runtime nags repeat on every call that
                // reaches here.
                string.Intern(key);
                try
                {
                    RegistryKey k = Registry.CurrentUser.CreateSubKey(subKey);
                    if (k != null)
                    {
                        k.SetValue(id, day);
                    }
                }
                catch
                {
                }
            }
        }

        // validate and runtime license (in run-time)
        internal static LicenseInfo Validate(Type type, object instance, Assembly callingAsm, string runtimeKey)
        {
            // make sure the caller is a c1 assembly
            // (to prevent luring us into a bad state)
            if (!IsC1Assembly(callingAsm))
                return new LicenseInfo(type, LicenseStatus.Unlicensed);

            // verify that key is for this assembly
            // (by ensuring the product code from the key is included in the assemblies.. complicated, but
            // important)
            try
            {
                // Setting RuntimeKey is expected to throw on a malformed key, which the catch
                // below turns into Unlicensed.
                ProductLicense lic = new ProductLicense();
                lic.RuntimeKey = runtimeKey;
                Assembly asm = type.Assembly;
                // Attributes are searched with inherit set to true. Any one product code on the
                // assembly matching the key is enough.
                foreach (var o in asm.GetCustomAttributes(typeof(C1ProductInfoAttribute), true))
                {
                    C1ProductInfoAttribute pi = (C1ProductInfoAttribute)o;
                    if (pi.ProductCode == lic.ProductCode)
                        return new LicenseInfo(type, LicenseStatus.Valid, lic);
                }
            }
            catch
            {
            }
            return new LicenseInfo(type, LicenseStatus.Unlicensed);
        }

        internal static LicenseInfo ValidateDesigntime(Type type, LicenseContext context)
        {
            // A null result means no license is installed for this type.
            ProductLicense lic = ProductLicense.GetInstalledLicense(type);
            if (lic == null)
                return new LicenseInfo(type, LicenseStatus.Unlicensed);

            // An expired license is returned with its license object, so callers can tell Expired
            // from Unlicensed.
            if (lic.IsExpired)
                return new LicenseInfo(type, LicenseStatus.Expired, lic);

            if (context != null)
            {
                // The key is saved so that the build embeds it in the .licenses resource, which
                // ValidateRuntime later reads.
                context.SetSavedLicenseKey(type, lic.RuntimeKey);
            }

            return new LicenseInfo(type, LicenseStatus.Valid, lic);
        }

        internal static LicenseInfo ValidateRuntime(Type type, LicenseContext context)
        {
            // try to find a saved license key using info from:
            // a) the entry assembly (exe)
            // b) any other assemblies with compiled licenses
            Assembly asm = Assembly.GetEntryAssembly();

            // check usage mode:
            // runtime license checking in Website applications also requires to find the savedlicensekeys
            // (SafeLicenseContext works internally depending with the SecurityPermissions available)
            string savedLicenseKey = SafeLicenseContext.GetSavedLicenseKey(context, type, asm);
            // The entry assembly is null in some hosts, such as web apps. Then the loaded
            // assemblies are scanned.
            if (savedLicenseKey == null)
            {
                // This takes a snapshot of the loaded assemblies; assemblies loaded during the
                // loop are not seen.
                Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
                // reverse assemblies allows finding a key for this type even if
                // it's defined in an assembly that was loaded after the assembly that
                // invoked it
                Array.Reverse(asms);

                foreach (Assembly asm2 in asms)
                {
                    // dynamic assemblies have no license resources
                    if (ProviderInfo.IsDynamicAssembly(asm2))
                        continue;

                    // The first assembly in reverse load order that yields a key wins.
                    savedLicenseKey = SafeLicenseContext.GetSavedLicenseKey(context, type, asm2);
                    if (savedLicenseKey != null)
                        break;
                }
            }

            if (savedLicenseKey == null)
            {
                Debug.WriteLine("no runtime key for " + type.ToString());
                return new LicenseInfo(type, LicenseStatus.Unlicensed);
            }

            // Any key found is accepted. Unlike the four-argument Validate, its product code is
            // not compared against the type's assembly.
            try
            {
                Debug.WriteLine("good runtime key for " + type.ToString());
                ProductLicense lic = new ProductLicense();
                lic.RuntimeKey = savedLicenseKey;
                return new LicenseInfo(type, LicenseStatus.Valid, lic);
            }
            catch
            {
                Debug.WriteLine("invalid runtime key for " + type.ToString());
            }
            return new LicenseInfo(type, LicenseStatus.Unlicensed);
        }

        // show about box for C1 control instance
        internal static void ShowAboutBox(object instance)
        {
            // This returns null when no type in the instance's hierarchy is from a C1 assembly,
            // and then nothing is shown.
            Type c1Type = GetC1Type(instance);
            if (c1Type != null)
            {
                ShowAboutBox(c1Type, null);
            }
        }
        private static void ShowAboutBox(Type type, LicenseInfo licInfo)
        {
            using (AboutForm frm = new AboutForm(type, licInfo))
            {
                frm.ShowDialog();
            }
        }

        internal static void ShowAboutBox(Type type, LicenseInfo licInfo, bool designTime)
        {
            using (AboutForm frm = new AboutForm(type, licInfo, designTime))
            {
                frm.ShowDialog();
            }
        }

        // return C1 type for the given instance or null
        internal static Type GetC1Type(object instance)
        {
            // The walk goes from the most derived type up to the first base type declared in a C1
            // assembly, so user subclasses of a control resolve to the control's type. A null
            // instance throws here.
            for (Type t = instance.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsC1Assembly(t.Assembly))
                {
                    return t;
                }
            }
            return null;
        }

        // return true if the given type is defined in a VelteNor assembly
        private static bool IsC1Assembly(Assembly asm)
        {
            // This makes the code more tolerant to changes in the type of this attribute by checking its name rather than using GetCustomAttributes.
            object[] attributes = asm.GetCustomAttributes(false);
            foreach(Attribute attr in attributes)
            {
                // Only the simple name is compared, so an attribute with that name from any
                // namespace or assembly qualifies.
                if(attr.GetType().Name == "C1ProductInfoAttribute")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This walks obj.Context.Request.Url by reflection, so it needs no reference to web
        /// assemblies. A missing property leaves obj at the last object reached, and that object's
        /// ToString is then tested.
        /// </summary>
        private static bool IsLocalHost(object obj)
        {
            try
            {
                const BindingFlags FLAGS = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                string path = "Context.Request.Url";
                foreach (string part in path.Split('.'))
                {
                    if (obj != null)
                    {
                        PropertyInfo p = obj.GetType().GetProperty(part, FLAGS);
                        if (p != null)
                        {
                            obj = p.GetValue(obj, null);
                        }
                    }
                }
                if (obj != null)
                {
                    string s = obj.ToString();
                    return s.StartsWith("http://localhost", StringComparison.OrdinalIgnoreCase);
                }
            }
            catch
            {
            }
            return false;
        }

        private static bool IsDesignTime(LicenseContext context)
        {
            // The context's own usage mode decides first; the domain manager probe runs only for
            // runtime contexts.
            if (context.UsageMode == LicenseUsageMode.Designtime)
                return true;
            
            if(!_skipDomainManagerTest)
            {
                try
                {
                    // A security exception here, as in partial trust, is caught and disables
                    // further probes for this call.
                    return IsMsIdeDomainManager();
                }
                catch
                {
                    // without the required permissions the domain manager test fails,
                    // so don't try it again
                    _skipDomainManagerTest = true;
                }
            }

            return false;
        }

        // detect DomainManagers used in IDEs such as Visual Studio, Visual Studio for Applications,
        // and Microsoft Expression Blend
        private static bool IsMsIdeDomainManager()
        {
            // v2.0 only
            if (Environment.Version.Major >= 2)
            {
                // requires UnmanagedCode permission
                AppDomainManager dm = AppDomain.CurrentDomain.DomainManager;

                if (dm != null)
                {
                    // get full name of the manager
                    string ns = dm.ToString();

                    // check for known managers
                    return (ns.StartsWith("Microsoft.VisualStudio.") && ns.EndsWith(".VsAppDomainManager") ||
                        ns == "Microsoft.Expression.DesignHost.Isolation.Primitives.ProcessAppDomainManager");
                }
            }
            return false;
        }

        internal static bool IsDynamicAssembly(Assembly asm)
        {
            // some dynamic assemblies are not a System.Reflection.Emit.AssemblyBuilder,
            // so also check by type name
            if (asm is System.Reflection.Emit.AssemblyBuilder)
                return true;

            // This catches runtime-internal builder types that are not AssemblyBuilder instances,
            // without referencing them directly.
            if (asm.GetType().FullName == "System.Reflection.Emit.InternalAssemblyBuilder")
                return true;
            
            return false;
        }
    }
}
