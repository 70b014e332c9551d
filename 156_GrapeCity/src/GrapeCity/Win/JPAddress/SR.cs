/*
 * Looks up display strings in the assembly's embedded resources for a marker type and feeds them
 * to designer description and category attributes. The generic class picks one ResourceManager per
 * closed type in its static constructor. Every GetString and GetFormattedString call reads through
 * that manager with the current UI culture unless a culture is passed, and returns the id itself
 * when the lookup throws. The non-generic DefaultResourceStrings fixes the marker type, and both
 * attribute classes pass their constructor text to it as the resource key.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace GrapeCity.Win.JPAddress
{
    internal class DefaultResourceStrings<T>
    {
        private static readonly ResourceManager resourceManager;
        static DefaultResourceStrings()
        {
            string[] names = typeof(T).Assembly.GetManifestResourceNames();
            for (int i = 0; i < names.Length; i++)
            {
                // A resource whose name starts with the type's full name means a resource file
                // named after the type, so the manager is bound to that type; otherwise lookups
                // use the namespace as the base name.
                if (names[i].StartsWith(typeof(T).FullName))
                {
                    resourceManager = new ResourceManager(typeof(T));
                    return;
                }
            }
            resourceManager = new ResourceManager(typeof(T).Namespace, typeof(T).Assembly);
        }

        public static string GetString(string id)
        {
            return GetString(null, id);
        }

        public static string GetFormattedString(string id, params Object[] args)
        {
            return GetFormattedString(null, id, args);
        }

        public static string GetString(CultureInfo culture, string id)
        {
            if (culture == null) culture = CultureInfo.CurrentUICulture;
            try
            {
                return resourceManager.GetString(id, culture);
            }
            catch
            {
                return id;
            }
        }

        public static string GetFormattedString(CultureInfo culture, string id, params Object[] args)
        {
            if (culture == null) culture = CultureInfo.CurrentUICulture;
            try
            {
                string res = resourceManager.GetString(id, culture);
                if (args != null && args.Length > 0)
                {
                    // With no arguments the resource text is returned unformatted, so braces in it
                    // stay as they are; a format exception is caught below and yields the id
                    // instead.
                    return String.Format(res, args);
                }
                else
                {
                    return res;
                }
            }
            catch
            {
                return id;
            }
        }
    }
    internal class DefaultResourceStrings : DefaultResourceStrings<ValueCalculator> { }
    [AttributeUsage(AttributeTargets.All)]
    internal class SRDescriptionAttribute : DescriptionAttribute
    {
        private bool replaced;

        public SRDescriptionAttribute(string description)
            : base(description)
        {
        }

        public override String Description
        {
            get
            {
                if (!replaced)
                {
                    // The flag is set before the lookup, so the resource read happens only on the
                    // first Description access and later reads return the stored text.
                    replaced = true;
                    DescriptionValue = DefaultResourceStrings.GetString(base.Description);
                }
                return base.Description;
            }
        }

        // TypeId属性をオーバーライドすることで Description属性がローカライズされても
        // 常に同じ属性とみなされるようにします。
        public override object TypeId
        {
            get
            {
                Attribute[] ary = (Attribute[])
                    typeof(ISupportInitialize)
                        .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), true);
                if (ary.Length > 0)
                {
                    return ary[0].GetType();
                }
                else
                {
                    return base.TypeId;
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    internal class SRCategoryAttribute : CategoryAttribute
    {
        public SRCategoryAttribute(string category)
            : base(category)
        {
        }

        protected override string GetLocalizedString(string value)
        {
            return DefaultResourceStrings.GetString(value);
        }
    }
}
