using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace C1.Win.Localization
{
    /// <summary>
    /// Looks up the localizable strings of the controls. The built-in text is the default; an
    /// application may replace it with its own resources named after the strings class
    /// (its full name, ".resources"), looked up in the entry assembly, unless SkipUserResources is set.
    /// </summary>
    internal static class StringsManager
    {
        public static bool SkipUserResources { get; set; }

        /// <summary>
        /// Text of a property getter of a strings class; the key is the nested class path below the
        /// outermost strings class and the property name, e.g. "RibbonCustomization.CustomizeQat".
        /// </summary>
        public static string GetString(MethodBase getter, string defaultValue)
        {
            if (getter == null)
                return defaultValue;
            string name = getter.Name.StartsWith("get_", StringComparison.Ordinal) ? getter.Name.Substring(4) : getter.Name;
            Type type = getter.DeclaringType;
            Type outer = type;
            string key = name;
            while (outer != null && outer.DeclaringType != null)
            {
                key = outer.Name + "." + key;
                outer = outer.DeclaringType;
            }
            return GetCustomString(outer, key, defaultValue, CultureInfo.CurrentUICulture);
        }

        public static string GetCustomString(Type stringsType, string key, string defaultValue)
        {
            return GetCustomString(stringsType, key, defaultValue, CultureInfo.CurrentUICulture);
        }

        public static string GetCustomString(Type stringsType, string key, string defaultValue, CultureInfo culture)
        {
            ResourceManager resources = UserResources(stringsType);
            if (resources != null && key != null)
            {
                try
                {
                    string text = resources.GetString(key, culture);
                    if (text != null)
                        return text;
                }
                catch (MissingManifestResourceException)
                {
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Sets the Text of the form and of each child control, keyed "FormType.ControlName", where
        /// the strings hold such an entry; controls without one keep their designer text.
        /// </summary>
        public static void LocalizeControl(Type stringsType, Control control, Type formType)
        {
            if (control == null)
                return;
            string prefix = (formType ?? control.GetType()).Name;
            control.Text = GetCustomString(stringsType, prefix, control.Text);
            LocalizeChildren(stringsType, control, prefix);
        }

        private static void LocalizeChildren(Type stringsType, Control parent, string prefix)
        {
            foreach (Control child in parent.Controls)
            {
                if (!string.IsNullOrEmpty(child.Name))
                    child.Text = GetCustomString(stringsType, prefix + "." + child.Name, child.Text);
                LocalizeChildren(stringsType, child, prefix);
            }
        }

        private static ResourceManager UserResources(Type stringsType)
        {
            if (SkipUserResources || stringsType == null)
                return null;
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry == null || Array.IndexOf(entry.GetManifestResourceNames(), stringsType.FullName + ".resources") < 0)
                return null;
            return new ResourceManager(stringsType.FullName, entry);
        }
    }

    /// <summary>Description taken from the strings of the given class, with the built-in text as default.</summary>
    [AttributeUsage(AttributeTargets.All)]
    internal class C1DescriptionAttribute : DescriptionAttribute
    {
        private readonly Type _stringsType;
        private readonly string _key;
        private bool _localized;

        public C1DescriptionAttribute(Type stringsType, string key, string description) : base(description)
        {
            _stringsType = stringsType;
            _key = key;
        }

        public override string Description
        {
            get
            {
                if (!_localized)
                {
                    DescriptionValue = StringsManager.GetCustomString(_stringsType, _key, DescriptionValue);
                    _localized = true;
                }
                return DescriptionValue;
            }
        }
    }

    /// <summary>Category taken from the strings of the given class, with the built-in name as default.</summary>
    [AttributeUsage(AttributeTargets.All)]
    internal class C1CategoryAttribute : CategoryAttribute
    {
        private readonly Type _stringsType;
        private readonly string _key;

        public C1CategoryAttribute(Type stringsType, string categoryName) : this(stringsType, categoryName, categoryName)
        {
        }

        public C1CategoryAttribute(Type stringsType, string key, string categoryName) : base(categoryName)
        {
            _stringsType = stringsType;
            _key = key;
        }

        protected override string GetLocalizedString(string value)
        {
            return StringsManager.GetCustomString(_stringsType, _key, base.GetLocalizedString(value) ?? value);
        }
    }

    /// <summary>Marks a string property that end users may localize, with the strings class, key and a note for translators.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    internal class EndUserLocalizeOptionsAttribute : Attribute
    {
        public Type StringsType { get; set; }
        public string Key { get; set; }
        public string Description { get; set; }
    }
}
