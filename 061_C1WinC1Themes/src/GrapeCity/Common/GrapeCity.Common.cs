/*
 * Identifies products, works out whether the code runs under a designer, and picks the license
 * that governs the running assembly. ProductBase makes two products equal when their ids match,
 * and each concrete product class supplies an id, a name and a comma-separated code list.
 * DesignTimeDetector works out the mode once per process and then answers from a static cache.
 * ProductLicenseProvider closes LicenseResolver<T> over each DefaultProduct subtype by reflection
 * and reads a static license property from each one. It filters those licenses against the
 * assembly's C1ProductInfoAttribute codes, ranks them, and stores the winner in currentLicense.
 * ShowDialog, GetCurrentProduct and RunLicenseManager then read currentLicense, so one of the
 * license getters must run first. NoLicenseProvider and ExpiredLicenseWrapper are the fallback and
 * downgraded IProvider forms, and DialogLicenseHost shows a LicenseDialog when validation is
 * requested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Resources;
using GrapeCity.Common.Resources;

namespace GrapeCity.Common
{
    /// <summary>
    /// Product identity rests only on GetProductId, so Equals and GetHashCode agree and any two
    /// instances with the same id are interchangeable as keys.
    /// </summary>
    internal abstract class ProductBase
    {
        /// <summary>
        /// Generates identifier of a product.
        /// </summary>
        /// <returns>Returns product identifier</returns>
        public abstract Guid GetProductId();

        /// <summary>
        /// Trials are refused unless a derived product overrides this.
        /// </summary>
        public virtual bool IsTrialAllowed()
        {
            return false;
        }

        public override bool Equals(object obj)
        {
            // A null argument, or any object that is not a ProductBase, makes the cast yield null,
            // so the result is false.
            ProductBase other = obj as ProductBase;
            return other != null && GetProductId() == other.GetProductId();
        }

        /// <summary>
        /// Serves as a hash function for the current <see cref="ProductBase"/>.
        /// </summary>
        /// <returns>A hash code for the current <see cref="ProductBase"/>.</returns>
        public override int GetHashCode()
        {
            return GetProductId().GetHashCode();
        }

        /// <summary>
        /// Generates name of a product used in different informative dialogs.
        /// </summary>
        /// <returns>Returns the name of a product.</returns>
        public abstract string GetProductName();

        /// <summary>
        /// Generates version of a product used in different informative dialogs.
        /// </summary>
        /// <returns>Returns version of a product.</returns>
        public abstract Version GetProductVersion();
    }
}

namespace GrapeCity.Common
{
    /// <summary>
    /// Determines whether the code runs at design time.
    /// </summary>
    internal static class DesignTimeDetector
    {
        /// <summary>
        /// 0 means not yet determined, -1 means design time and 1 means run time. Because the field
        /// is static, the probe runs at most once per process unless it is still 0.
        /// </summary>
        private static int mode;

        /// <summary>
        /// Trusts LicenseManager.UsageMode first. Otherwise it assumes run time and tries three
        /// probes in order (entry assembly name, process name, AppDomain manager type), and the
        /// first probe that matches stops the rest. A probe that throws counts as no match.
        /// </summary>
        private static void EnsureMode()
        {
            if (mode == 0)
            {
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                {
                    // We are in design-time
                    mode = -1;
                }
                else
                {
                    mode = 1;
                    bool isInDesignerContext = false;

                    isInDesignerContext = IsDesignerHostAssembly();

                    // Try VsProcess
                    if (!isInDesignerContext)
                    {
                        try
                        {
                            isInDesignerContext = IsInVSProcess();
                        }
                        catch
                        {
                        }
                    }

                    // Try Appdomain
                    if (!isInDesignerContext)
                    {
                        try
                        {
                            isInDesignerContext = IsInVsAppDomain();
                        }
                        catch
                        {
                        }
                    }

                    if (isInDesignerContext)
                    {
                        mode = -1;

                        try
                        {
                            // Switches the process-wide license context so later LicenseManager
                            // checks also behave as design time. If the switch fails, mode still
                            // stays -1.
                            LicenseManager.CurrentContext = new DesigntimeLicenseContext();
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the entry assembly's full name, which ends with its public key token. A name
        /// matches when it starts with one of the listed prefixes and ends with the token paired
        /// with it. A null entry assembly or an empty name gives false.
        /// </summary>
        internal static bool IsDesignerHostAssembly()
        {
            bool isInDesignerContext = false;
            var assyName = Assembly.GetEntryAssembly()?.FullName;

            if (!string.IsNullOrEmpty(assyName))
            {
                isInDesignerContext =
                    MatchesAssembly(assyName, "XDesProc", "b03f5f7f11d50a3a") ||
                    MatchesAssembly(assyName, "WpfSurface", "b03f5f7f11d50a3a") ||
                    MatchesAssembly(assyName, "DesignToolsServer", "31bf3856ad364e35") ||
                    MatchesAssembly(assyName, "testhost", "b03f5f7f11d50a3a") ||
                    MatchesAssembly(assyName, "UserControlTestContainer", "b03f5f7f11d50a3a");
            }

            return isInDesignerContext;
        }

        /// <summary>
        /// Host is devenv.exe
        /// </summary>
        private static bool IsInVSProcess()
        {
            bool isVSProcess = false;

            try
            {
                // Case-insensitive substring test, so any process whose name contains "devenv"
                // counts.
                isVSProcess = Process.GetCurrentProcess().ProcessName.IndexOf("devenv", StringComparison.OrdinalIgnoreCase) > -1;
            }
            catch
            {
            }

            return isVSProcess;
        }

        /// <summary>
        /// Host is VS AppDomain
        /// </summary>
        private static bool IsInVsAppDomain()
        {
            bool isVSAppdomain = false;

            try
            {
                // A null DomainManager makes the left side null, and the comparison is then false.
                isVSAppdomain = AppDomain.CurrentDomain.DomainManager?.GetType().Name == "VsAppDomainManager";
            }
            catch
            {
            }

            return isVSAppdomain;
        }

        /// <summary>
        /// After EnsureMode runs, mode is only ever -1 or 1, so exactly one of IsRuntimeMode and
        /// IsDesignTimeMode is true.
        /// </summary>
        internal static bool IsRuntimeMode()
        {
            EnsureMode();
            return mode == 1;
        }

        internal static bool IsDesignTimeMode()
        {
            EnsureMode();
            return mode == -1;
        }

        /// <summary>
        /// Both tests ignore case. A null fullName throws inside the try and yields false.
        /// </summary>
        internal static bool MatchesAssembly(string fullName, string prefix, string suffix)
        {
            bool flag = false;
            try
            {
                flag = fullName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) &&
                       fullName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase);
            }
            catch { }

            return flag;
        }
    }
}

namespace GrapeCity.Common
{
    /// <summary>
    /// Each product class supplies a fixed id, a display name and a product code string.
    /// IsLicenseAccepted splits that string on commas, so "S9,AW" stands for two codes.
    /// </summary>
    internal class WpfProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("c02c28b7-1c24-4109-8eb3-f99c3905f3f1");
        }

        public override string GetProductName()
        {
            return "VelteNor WPF Edition";
        }

        public override string GetProductCode()
        {
            return "S6";
        }
    }

    internal class WinFormsProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("da3d5d14-691f-4908-aa3c-fd3239734232");
        }

        public override string GetProductName()
        {
            return "VelteNor WinForms Edition";
        }

        public override string GetProductCode()
        {
            return "S8";
        }
    }

    internal class MvcProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("839e1737-f256-46ea-b391-50da451c13a4");
        }

        public override string GetProductName()
        {
            return "VelteNor ASP.NET MVC Edition";
        }

        public override string GetProductCode()
        {
            return "AH";
        }
    }

    internal class WebFormsProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("66129dc3-6206-4481-af49-00d38c22db2d");
        }

        public override string GetProductName()
        {
            return "VelteNor ASP.NET WebForms Edition";
        }

        public override string GetProductCode()
        {
            return "S9,AW";
        }
    }

    internal class WinUIProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("2a3824b1-d97d-4084-9803-135f20af54e6");
        }

        public override string GetProductName()
        {
            return "VelteNor WinUI Edition";
        }

        public override string GetProductCode()
        {
            return "WU";
        }
    }
}

namespace GrapeCity.Common
{
    internal class StudioEnterpriseProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("331cf6cd-b73c-429f-ba79-fa2f85eebd68");
        }

        public override string GetProductName()
        {
            return "VelteNor Studio Enterprise";
        }

        public override string GetProductCode()
        {
            return "SE,SU";
        }
    }
}

namespace GrapeCity.Common
{
    internal class WinFormsDataServicesProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("44f06ce6-f604-4c52-9e69-a00cf1af27fb");
        }

        public override string GetProductName()
        {
            return "VelteNor WinForms Data Services Edition";
        }

        public override string GetProductCode()
        {
            return "WD";
        }
    }
}

namespace GrapeCity.Common
{
    /// <summary>
    /// Shares code "S6" with WpfProduct but has its own id, so Equals and GetHashCode treat the two
    /// as different products.
    /// </summary>
    internal class WpfJpProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("4327EAF8-AA02-40A6-B9F6-3D007C039055");
        }

        public override string GetProductName()
        {
            return "VelteNor WPF Edition JP";
        }

        public override string GetProductCode()
        {
            return "S6";
        }
    }
}

namespace GrapeCity.Common
{
    internal class WinFormsJpProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("1E2DD705-CD7C-42CE-8098-C4717DF794B1");
        }

        public override string GetProductName()
        {
            return "VelteNor WinForms Edition JP";
        }

        public override string GetProductCode()
        {
            return "S8";
        }
    }
}

namespace GrapeCity.Common
{
    internal class MvcJpProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("B78FAC6C-CC85-4A78-A08F-FF3556EDFA97");
        }

        public override string GetProductName()
        {
            return "VelteNor ASP.NET MVC Edition JP";
        }

        public override string GetProductCode()
        {
            return "AH";
        }
    }
}

namespace GrapeCity.Common
{
    internal class WebFormsJpProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("B874B8F2-1DAE-4095-9C10-A4494C370216");
        }

        public override string GetProductName()
        {
            return "VelteNor ASP.NET Web Forms Edition JP";
        }

        public override string GetProductCode()
        {
            return "S9,AW";
        }
    }
}

namespace GrapeCity.Common
{
    internal class WinUIJpProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("7f8926f2-7304-4284-8fe2-b0c0874bdd6b");
        }

        public override string GetProductName()
        {
            return "VelteNor WinUI Edition JP";
        }

        public override string GetProductCode()
        {
            return "WU";
        }
    }
}

namespace GrapeCity.Common
{
    internal class StudioEnterpriseJpProduct : DefaultProduct
    {
        public override Guid GetProductId()
        {
            return new Guid("154B86E3-6B5B-4B2E-ACDC-91D24D249879");
        }

        public override string GetProductName()
        {
            return "VelteNor Studio Enterprise JP";
        }

        public override string GetProductCode()
        {
            return "SE,SU";
        }
    }
}

namespace GrapeCity.Common
{
    /// <summary>
    /// Represents state of VelteNor product license.
    /// </summary>
    internal sealed class ExpiredLicenseWrapper<TProduct> : IProvider<TProduct> where TProduct : ProductBase, new()
    {
        /// <summary>
        /// Delegates everything to the wrapped provider except State (always Paused), Title
        /// (fixed), IsEnabled (false) and IsDirty (false). FindLicense uses this wrapper to
        /// downgrade Active licenses it did not accept.
        /// </summary>
        private IProvider<TProduct> inner;
        public ExpiredLicenseWrapper(IProvider<TProduct> license)
        {
            this.inner = license;
        }
        public TProduct Value()
        {
            return this.inner.Value();
        }

        public ItemState2 State()
        {
            return ItemState2.Paused;
        }

        public string Title()
        {
            return "Product License, Expired";
        }

        public bool IsEnabled()
        {
            return false;
        }

        public string DisplayName()
        {
            return this.inner.DisplayName();
        }

        public string Description()
        {
            return this.inner.Description();
        }

        public string Key()
        {
            return this.inner.Key();
        }

        public string Prefix()
        {
            return this.inner.Prefix();
        }

        public string Suffix()
        {
            return this.inner.Suffix();
        }

        public bool IsReadOnly()
        {
            return this.inner.IsReadOnly();
        }

        public bool IsValid()
        {
            return this.inner.IsValid();
        }

        public void SetEnabled(bool value)
        {
            this.inner.SetEnabled(value);
        }

        public bool IsDirty()
        {
            return false;
        }

        public DateTime LastModified()
        {
            return this.inner.LastModified();
        }

        public int Count()
        {
            return this.inner.Count();
        }

        /// <summary>
        /// Calls the inner ReadState for its side effects, then overwrites both outputs so callers
        /// see the same Paused state and title as State() and Title().
        /// </summary>
        public void ReadState(out ItemState2 state, out string title)
        {
            this.inner.ReadState(out state, out title);
            state = this.State();
            title = this.Title();
        }
    }
}

namespace GrapeCity.Common
{
    /// <summary>
    /// Represents state of VelteNor product license.
    /// </summary>
    internal sealed class NoLicenseProvider<TProduct> : IProvider<TProduct> where TProduct : ProductBase, new()
    {
        /// <summary>
        /// Fallback provider that reports Unset, has null key and name strings and a zero count,
        /// and still reports IsValid as true.
        /// </summary>
        private TProduct product;
        public NoLicenseProvider(TProduct value)
        {
            this.product = value;
        }

        public TProduct Value()
        {
            return this.product;
        }

        public ItemState2 State()
        {
            return ItemState2.Unset;
        }

        public string Title()
        {
            return "No License";
        }

        public bool IsEnabled()
        {
            return false;
        }

        public string DisplayName()
        {
            return null;
        }

        public string Description()
        {
            return null;
        }

        public string Key()
        {
            return null;
        }

        public string Prefix()
        {
            return null;
        }

        public string Suffix()
        {
            return null;
        }

        /// <summary>
        /// Read-only exactly when the detector reports run time, and editable under a designer.
        /// </summary>
        public bool IsReadOnly()
        {
            return DesignTimeDetector.IsRuntimeMode();
        }

        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Ignores the value, so IsEnabled stays false.
        /// </summary>
        public void SetEnabled(bool value)
        {
        }

        public bool IsDirty()
        {
            return false;
        }

        public DateTime LastModified()
        {
            return DateTime.MinValue;
        }

        public int Count()
        {
            return 0;
        }

        public void ReadState(out ItemState2 state, out string title)
        {
            state = this.State();
            title = this.Title();
        }
    }
}

namespace GrapeCity.Common
{
    internal sealed class ProductLicenseProvider : DialogLicenseHost<DefaultProduct>
    {
        internal delegate void LicenseCallback();

        /// <summary>
        /// Set only by FindLicense and may be null. RunLicenseManager reads it directly, so a
        /// license getter has to run before it is called.
        /// </summary>
        private IProvider<DefaultProduct> currentLicense;
        /// <summary>
        /// Static, and set to empty before the scan, so the manifest resource search runs once per
        /// process even when no resource matches.
        /// </summary>
        private static string resourceBaseName;
        private C1.Util.Licensing.C1ProductInfoAttribute[] productInfos;

        private LicenseCallback callback;

        /// <summary>
        /// Appended after any other DefaultProduct subclasses found in the assembly, so those other
        /// subclasses are searched first.
        /// </summary>
        private Type[] knownProducts = new Type[]
        {
            typeof(WpfProduct),
            typeof(WinFormsProduct),
            typeof(MvcProduct),
            typeof(WebFormsProduct),
            typeof(WinFormsDataServicesProduct),
            typeof(WpfJpProduct),
            typeof(WinFormsJpProduct),
            typeof(MvcJpProduct),
            typeof(WebFormsJpProduct),
            typeof(StudioEnterpriseJpProduct),
            typeof(StudioEnterpriseProduct)
        };

        /// <summary>
        /// Built lazily on the first GetLicenseMembers call and reused after that. Its order
        /// decides the order in which FindLicense looks at licenses.
        /// </summary>
        private List<Type> productTypes;

        public ProductLicenseProvider()
        {
            this.productInfos = (Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1.Util.Licensing.C1ProductInfoAttribute)) as C1.Util.Licensing.C1ProductInfoAttribute[]);
            if (resourceBaseName == null)
            {
                resourceBaseName = string.Empty;
                IEnumerable<string> resources = (from r in Assembly.GetExecutingAssembly().GetManifestResourceNames()
                                                 where r.EndsWith("BriviNo.Resources.LicenseResource.resources", StringComparison.OrdinalIgnoreCase)
                                                 select r);
                // Takes the first matching resource and strips ".resources" to get the
                // ResourceManager base name. For example,
                // "A.BriviNo.Resources.LicenseResource.resources" becomes
                // "A.BriviNo.Resources.LicenseResource".
                if (resources != null && resources.Count<string>() > 0)
                {
                    resourceBaseName = resources.ElementAt(0).Replace(".resources", "");
                    LicenseMessages.nd(new ResourceManager(resourceBaseName, Assembly.GetExecutingAssembly()));
                }
            }
        }

        internal void SetCallback(LicenseCallback value)
        {
            this.callback = value;
        }

        protected override bool HasCallback()
        {
            return this.callback != null;
        }

        /// <summary>
        /// The callback is optional. DialogLicenseHost hands it to the dialog only when HasCallback
        /// is true.
        /// </summary>
        protected override void InvokeCallback()
        {
            if (this.callback != null)
            {
                this.callback();
            }
        }

        /// <summary>
        /// Does nothing until FindLicense has stored a license. After that it raises validation
        /// with the stored license, its product and its state.
        /// </summary>
        internal void ShowDialog(object owner)
        {
            if (this.currentLicense != null)
            {
                base.OnValidationRequested22(this.currentLicense.Value(), this.currentLicense.State(), this.currentLicense, owner);
            }
        }

        /// <summary>
        /// Uses the runtime's string intern pool as a process-wide set. The key joins today's
        /// ticks, the product's hash and the read-only flag's hash (1 for true, 0 for false), so
        /// each combination is let through once per calendar day and later calls get false.
        /// </summary>
        protected override bool ShouldValidate(DefaultProduct product, ItemState2 state, IProvider<DefaultProduct> license, object owner)
        {
            bool c = base.ShouldValidate(product, state, license, owner);
            if (c)
            {
                string s = DateTime.Today.Ticks.ToString() + product.GetHashCode().ToString() + license.IsReadOnly().GetHashCode().ToString();
                if (string.IsInterned(s) == null)
                {
                    string.Intern(s);
                }
                else
                {
                    c = false;
                }
            }
            return c;
        }

        internal DefaultProduct GetCurrentProduct()
        {
            DefaultProduct product;
            if (currentLicense != null)
            {
                product = this.currentLicense.Value();
            }
            else
            {
                product = null;
            }
            return product;
        }

        /// <summary>
        /// Only a Closed license reports its Count. Every other state yields 0.
        /// </summary>
        internal int RunLicenseManager()
        {
            int i;
            if (this.currentLicense.State() != ItemState2.Closed)
            {
                i = 0;
            }
            else
            {
                i = this.currentLicense.Count();
            }
            return i;
        }

        protected override bool IsDesignHost()
        {
            return DesignTimeDetector.IsDesignTimeMode();
        }

        /// <summary>
        /// A WinFormsProduct wrapped in a NoLicenseProvider is the fallback license.
        /// </summary>
        protected override IProvider<DefaultProduct> CreateLicenseFallback()
        {
            return new NoLicenseProvider<DefaultProduct>(new WinFormsProduct());
        }

        /// <summary>
        /// Needs a non-empty DisplayName, an Active or Closed state, and a shared product code.
        /// After that, an enabled license or a display name containing "Trial" is accepted. A name
        /// starting with "v" is accepted by a build-number limit instead.
        /// </summary>
        private bool IsLicenseAccepted(IProvider<DefaultProduct> license)
        {
            bool c = false;

            if (!string.IsNullOrEmpty(license.DisplayName()))
            {
                ItemState2 _licLevel = license.State();
                if (_licLevel == ItemState2.Active || _licLevel == ItemState2.Closed)
                {
                    // Rejects the license unless at least one C1ProductInfoAttribute on this
                    // assembly carries a code that appears in the product's comma-separated code
                    // list.
                    if (!this.productInfos.Any<C1.Util.Licensing.C1ProductInfoAttribute>((C1.Util.Licensing.C1ProductInfoAttribute productInfo) => license.Value().GetProductCode().Split(',').Contains(productInfo.ProductCode)))
                    {
                        return false;
                    }

                    string s = license.DisplayName();
                    if (license.IsEnabled() || s.IndexOf("Trial", StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        c = true;
                    }
                    else if (s.StartsWith("v", StringComparison.OrdinalIgnoreCase))
                    {
                        int num = 0;
                        int num2 = 0;
                        // Characters 1 to 4 give num and character 6 gives num2. For "v1234x5",
                        // num is 1234 and num2 is 5, so the product build must be no more than
                        // (1234+1)*10+5 = 12355. If either parse fails, the license stays
                        // rejected.
                        if (int.TryParse(s.Substring(1, 4), out num) && int.TryParse(s.Substring(6, 1), out num2))
                        {
                            c = (license.Value().GetProductVersion().Build <= (((num + 1) * 10) + num2));
                        }
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Returns one member per product type, in productTypes order, by closing
        /// LicenseResolver&lt;T&gt; over each type and taking the first public static member with
        /// the given name. That member must exist for every type.
        /// </summary>
        private MemberInfo[] GetLicenseMembers(string memberName)
        {
            if (this.productTypes == null)
            {
                Type[] types;
                try
                {
                    types = Assembly.GetExecutingAssembly().GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // Keeps the types that did load and drops the null entries for types that
                    // failed.
                    types = ex.Types.Where((Type type) => type != null).ToArray<Type>();
                }
                catch
                {
                    // Any other failure leaves only knownProducts in the list.
                    types = new Type[0];
                }
                IEnumerable<Type> source = from type in types
                                           where type.IsSubclassOf(typeof(DefaultProduct)) && !this.knownProducts.Contains(type)
                                           select type;
                this.productTypes = new List<Type>(source);
                this.productTypes.AddRange(this.knownProducts);
            }
            Type type2 = typeof(LicenseResolver<>);
            MemberInfo[] array = new MemberInfo[this.productTypes.Count];
            for (int i = 0; i < this.productTypes.Count; i++)
            {
                MemberInfo[] members = type2.MakeGenericType(new Type[]
                {
                    this.productTypes[i]
                }).GetMember(memberName, BindingFlags.Static | BindingFlags.Public);
                array[i] = members[0];
            }
            return array;
        }

        /// <summary>
        /// The first accepted license ends the search and wins. A Failed license also ends the
        /// search and replaces any earlier pick. Among Active and Paused licenses, the one whose
        /// Title sorts highest by ordinal comparison is kept, and an Active one is wrapped so it
        /// reports Paused. The result, which may be null, becomes currentLicense.
        /// </summary>
        private IProvider<DefaultProduct> FindLicense(string propertyName)
        {
            IProvider<DefaultProduct> bestLicense = null;
            MemberInfo[] array = this.GetLicenseMembers(propertyName);
            for (int i = 0; i < array.Length; i++)
            {
                MemberInfo licenseMember = array[i];
                PropertyInfo licenseProperty = (PropertyInfo)licenseMember;
                IProvider<DefaultProduct> license = licenseProperty.GetValue(null, null) as IProvider<DefaultProduct>;
                if (this.IsLicenseAccepted(license))
                {
                    // Executing product license.
                    bestLicense = license;
                    break;
                }
                if (license.State() == ItemState2.Active || license.State() == ItemState2.Paused)
                {
                    // Once a wrapper is held, the comparison uses its fixed title "Product
                    // License, Expired", not the wrapped license's own title.
                    if (bestLicense == null || string.CompareOrdinal(bestLicense.Title(), license.Title()) < 0)
                    {
                        IProvider<DefaultProduct> candidate;
                        if (license.State() != ItemState2.Active)
                        {
                            candidate = license;
                        }
                        else
                        {
                            ExpiredLicenseWrapper<DefaultProduct> expiredLicensedState = new ExpiredLicenseWrapper<DefaultProduct>(license);
                            candidate = expiredLicensedState;
                        }
                        bestLicense = candidate;
                    }
                }
                if (license.State() == ItemState2.Failed)
                {
                    bestLicense = license;
                    break;
                }
            }
            this.currentLicense = bestLicense;
            return bestLicense;
        }

        protected override IProvider<DefaultProduct> GetDesignTimeLicense()
        {
            return this.FindLicense("DesignTimeLicense");
        }

        protected override IProvider<DefaultProduct> GetRunTimeLicense()
        {
            return this.FindLicense("RunTimeLicense");
        }

        /// <summary>
        /// Writes the same context into the WriteLicenseContextProp static property of every
        /// product's resolver.
        /// </summary>
        protected override void ApplyDesignTimeContext(LicenseContext context)
        {
            MemberInfo[] array = this.GetLicenseMembers("WriteLicenseContextProp");
            for (int i = 0; i < array.Length; i++)
            {
                MemberInfo licenseMember = array[i];
                PropertyInfo licenseProperty = (PropertyInfo)licenseMember;
                licenseProperty.SetValue(null, context, null);
            }
        }
    }
}

namespace GrapeCity.Common
{
    /// <summary>
    /// License whose key is the string given to the constructor. Dispose holds nothing to release.
    /// </summary>
    internal class StringLicense : License
    {
        private string key;
        public StringLicense(string value)
        {
            this.key = value;
        }
        public override string LicenseKey
        {
            get
            {
                return this.key;
            }
        }
        public override void Dispose()
        {
        }
    }
}

namespace GrapeCity.Common
{
    internal abstract class DialogLicenseHost<TProduct> : ProductLicenseProvider2<TProduct> where TProduct : ProductBase, new()
    {
        protected abstract bool HasCallback();

        protected abstract void InvokeCallback();

        /// <summary>
        /// Wraps InvokeCallback in an Action only when a callback is set, so the dialog gets null
        /// otherwise.
        /// </summary>
        protected override void OnValidationRequested22(TProduct product, ItemState2 state, IProvider<TProduct> license, object owner)
        {
            LicenseDialog<TProduct> dialog;
            if (this.HasCallback())
            {
                dialog = new LicenseDialog<TProduct>(product, license, new System.Action(this.InvokeCallback));
            }
            else
            {
                dialog = new LicenseDialog<TProduct>(product, license, null);
            }

            dialog.ShowDialog();
        }
    }
    /// <summary>
    /// The out variance on TProduct lets a provider for a derived product type pass the
    /// as-IProvider&lt;DefaultProduct&gt; casts in FindLicense.
    /// </summary>
    internal interface IProvider<out TProduct> where TProduct : GrapeCity.Common.ProductBase, new()
    {
        [System.Runtime.CompilerServices.SpecialName]
        TProduct Value();
        [System.Runtime.CompilerServices.SpecialName]
        GrapeCity.Common.ItemState2 State();
        [System.Runtime.CompilerServices.SpecialName]
        string Title();
        [System.Runtime.CompilerServices.SpecialName]
        bool IsEnabled();
        [System.Runtime.CompilerServices.SpecialName]
        string DisplayName();
        [System.Runtime.CompilerServices.SpecialName]
        string Description();
        [System.Runtime.CompilerServices.SpecialName]
        string Key();
        [System.Runtime.CompilerServices.SpecialName]
        string Prefix();
        [System.Runtime.CompilerServices.SpecialName]
        string Suffix();
        [System.Runtime.CompilerServices.SpecialName]
        bool IsReadOnly();
        [System.Runtime.CompilerServices.SpecialName]
        bool IsValid();
        [System.Runtime.CompilerServices.SpecialName]
        void SetEnabled(bool enabled);
        [System.Runtime.CompilerServices.SpecialName]
        bool IsDirty();
        [System.Runtime.CompilerServices.SpecialName]
        System.DateTime LastModified();
        int Count();
        void ReadState(out GrapeCity.Common.ItemState2 state, out string message);
    }
    /// <summary>
    /// In the code shown, Active and Closed can be accepted, Active and Paused are ranked, Failed
    /// ends the search, and Closed alone makes Count visible. Unset is the zero default.
    /// </summary>
    internal enum ItemState2
    {
        Unset = 0,
        Pending = 1,
        Active = 2,
        Paused = 3,
        Closed = 4,
        Failed = 5,
    }
}
