/*
 * Keeps the license state for one target type and supplies the shared product and designer pieces
 * the provider code builds on. ProviderLicense holds a key, a status, checked and validated flags,
 * and a trial-day count that it works out on first read and caches. C1AboutActionList puts one
 * designer action on a component, and running it passes the product object to
 * ProviderInfo.ShowAboutBox. DefaultProduct is the base for the concrete product classes: its id
 * is Guid.Empty, its name is empty, its version is the executing assembly's version, and its
 * product code is null.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

namespace C1.Util.Licensing
{
    /// <summary>
    /// Mutable license record: the constructor sets only the target type and status, and every
    /// other field keeps its initializer until a setter runs.
    /// </summary>
    internal class ProviderLicense : License
    {
        internal const int TrialDays = 30;
        private string licenseKey;
        private LicenseKind status;
        private Type targetType;
        private bool isChecked;
        private bool isValidated;
        /// <summary>
        /// Used by GetMaxDays only when the status is not the enum's zero value; int.MaxValue is
        /// its default.
        /// </summary>
        internal int fullDays = int.MaxValue;
        /// <summary>
        /// int.MinValue means the remaining days have not been worked out yet, so GetRemainingDays
        /// computes them on its next call.
        /// </summary>
        private int remainingDays = int.MinValue;

        internal ProviderLicense(Type type, LicenseKind kind)
        {
            this.SetTargetType(type);
            this.SetStatus(kind);
        }

        public override void Dispose()
        {
        }

        public override string LicenseKey
        {
            get
            {
                return ReadLicenseKey();
            }
        }

        internal string ReadLicenseKey()
        {
            return licenseKey;
        }

        internal void SetLicenseKey(string value)
        {
            licenseKey = value;
        }

        internal LicenseKind GetStatus()
        {
            return status;
        }

        internal void SetStatus(LicenseKind value)
        {
            status = value;
        }

        internal Type GetTargetType()
        {
            return targetType;
        }

        internal void SetTargetType(Type value)
        {
            targetType = value;
        }

        /// <summary>
        /// Returns -1 when the status is default(LicenseKind), which is the member whose value is
        /// zero; otherwise it returns fullDays.
        /// </summary>
        internal int GetMaxDays()
        {
            if (GetStatus() != default(LicenseKind))
            {
                return fullDays;
            }
            return -1;
        }

        internal bool IsChecked()
        {
            return isChecked;
        }

        internal void SetChecked(bool value)
        {
            isChecked = value;
        }

        internal bool IsValid()
        {
            return GetStatus() == LicenseKind.Valid;
        }

        internal bool IsInvalid()
        {
            return GetStatus() == LicenseKind.Invalid;
        }

        internal bool IsValidated()
        {
            return isValidated;
        }

        internal void SetValidated(bool value)
        {
            isValidated = value;
        }

        /// <summary>
        /// Computes the value once and caches it. With the default status, GetMaxDays gives -1, so
        /// the result is 30 - (-1) = 31. With any other status and an unchanged fullDays, it is 30
        /// - int.MaxValue = -2147483617, with no overflow.
        /// </summary>
        internal int GetRemainingDays()
        {
            if (remainingDays == int.MinValue)
            {
                remainingDays = TrialDays - GetMaxDays();
            }
            return remainingDays;
        }

        /// <summary>
        /// A zero or negative value also marks the license Invalid, so running out of days changes
        /// the status as well as the count.
        /// </summary>
        internal void SetRemainingDays(int value)
        {
            remainingDays = value;
            if (remainingDays <= 0)
            {
                // Zero is stored as -1, so after an expiry the cached count is always negative.
                if (remainingDays == 0)
                {
                    remainingDays = -1;
                }
                this.SetStatus(LicenseKind.Invalid);
            }
        }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    internal sealed class C1AboutNameAttribute : Attribute
    {
        private string _aboutName;

        public C1AboutNameAttribute(string aboutName)
        {
            _aboutName = aboutName;
        }

        public string AboutName
        {
            get
            {
                return _aboutName;
            }
        }
    }
}

namespace C1.Util.Design
{
    /// <summary>
    /// Designer action list with a single "About" entry that is bound by name to ShowAboutBox.
    /// </summary>
    internal class C1AboutActionList : DesignerActionList
    {
        private object _c1product;
        private string _display;
        private string _description;
        private const string c_aboutFmt = "About {0}";
        /// <summary>
        /// When true, the action item is also offered as a designer verb. Only the five-argument
        /// constructor changes it.
        /// </summary>
        private readonly bool _includeAsDesignerVerb = true;

        public C1AboutActionList(IComponent component, object c1product) : base(component)
        {
            _c1product = c1product;
        }

        public C1AboutActionList(IComponent component, object c1product, string display, string description) : this(component, c1product)
        {
            _display = display;
            _description = description;
        }

        public C1AboutActionList(IComponent component, object c1product, string display, string description, bool includeAsDesignerVerb) : this(component, c1product, display, description)
        {
            _includeAsDesignerVerb = includeAsDesignerVerb;
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            // With no product object the list returns null, so no About entry is offered.
            if (_c1product == null)
            {
                return null;
            }
            DesignerActionItemCollection items = new DesignerActionItemCollection();
            // An empty or null display text falls back to the product's runtime type name. For
            // example, a product of type Foo shows "About Foo".
            string displayName = string.IsNullOrEmpty(_display) ? string.Format(c_aboutFmt, _c1product.GetType().Name) : _display;
            // "ShowAboutBox" must stay the name of the public method below, because
            // DesignerActionMethodItem finds that method by this string.
            items.Add(new DesignerActionMethodItem(this, "ShowAboutBox", displayName, "About", _includeAsDesignerVerb));
            return items;
        }

        public void ShowAboutBoxEventHandler(object sender, EventArgs e)
        {
            ShowAboutBox();
        }

        public void ShowAboutBox()
        {
            C1.Util.Licensing.ProviderInfo.ShowAboutBox(_c1product);
        }
    }
}

namespace GrapeCity.Common
{
    /// <summary>
    /// Base of every product class that ProductLicenseProvider finds by reflection. This base
    /// reports an empty id and name.
    /// </summary>
    internal class DefaultProduct : LicensedProduct3
    {
        /// <summary>
        /// Generates identifier of a product.
        /// </summary>
        /// <returns>Returns product identifier</returns>
        public override Guid ProductId
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Returns name of a product used in different informative dialogs.
        /// </summary>
        /// <returns>Returns the name of a product.</returns>
        public override string ProductName
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Generates version of a product used in different informative dialogs.
        /// </summary>
        /// <returns>Returns version of a product.</returns>
        public override Version ProductVersion
        {
            get
            {
                // The version comes from the assembly that holds this code, so every product type
                // defined here reports the same version.
                AssemblyName name = Assembly.GetExecutingAssembly().GetName();
                return name.Version;
            }
        }

        public virtual string GetProductCode()
        {
            // Returns null "as is".
            return null;
        }
    }
}
