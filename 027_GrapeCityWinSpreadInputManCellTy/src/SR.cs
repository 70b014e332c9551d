/*
 * Looks up localized strings in one shared resource reader and uses them to localize designer
 * descriptions and categories. The overloads without a culture pass null to the reader, and both
 * attributes treat their constructor argument as a resource key.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class SR
    {
        private static GrapeCity.Framework.Spread.InputMan.ResourceReader StringsResource = GrapeCity.Framework.Spread.InputMan.DesignResources.Strings;

        public static string GetString(string name)
        {
            return StringsResource.GetString(null, name);
        }

        public static string GetString(string name, params object[] args)
        {
            return StringsResource.GetString(null, name, args);
        }

        public static string GetString(CultureInfo culture, string name)
        {
            return StringsResource.GetString(culture, name);
        }

        public static string GetString(CultureInfo culture, string name, params object[] args)
        {
            return StringsResource.GetString(culture, name, args);
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    internal class SRDescriptionAttribute : DescriptionAttribute
    {
        private bool _replaced;

        public SRDescriptionAttribute(string description)
               : base(description)
        {
        }

        /// <summary>
        /// On the first read, the key given to the constructor is replaced by its looked-up text.
        /// The flag stops later reads from looking it up again.
        /// </summary>
        public override string Description
        {
            get
            {
                if (!_replaced)
                {
                    _replaced = true;
                    DescriptionValue = SR.GetString(base.Description);
                }
                return base.Description;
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
        /// <summary>
        /// The base CategoryAttribute calls this with the key the first time Category is read.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return SR.GetString(value);
        }
    }
}
