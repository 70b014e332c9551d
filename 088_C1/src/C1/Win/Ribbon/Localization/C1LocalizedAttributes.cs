using System;

namespace C1.Win.Ribbon.Localization
{
    /// <summary>Localizable description; the key is looked up in DesignStrings.</summary>
    [AttributeUsage(AttributeTargets.All)]
    internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
    {
        public C1DescriptionAttribute(string key, string description) : base(typeof(DesignStrings), key, description)
        {
        }
    }

    /// <summary>Localizable category name.</summary>
    [AttributeUsage(AttributeTargets.All)]
    internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
    {
        public C1CategoryAttribute(string categoryName) : base(typeof(DesignStrings), categoryName)
        {
        }

        public C1CategoryAttribute(string key, string categoryName) : base(typeof(DesignStrings), key, categoryName)
        {
        }
    }
}
