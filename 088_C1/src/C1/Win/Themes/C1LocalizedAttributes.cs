using System;

namespace C1.Win.Themes
{
    /// <summary>Localizable description; the key is looked up in the application's strings (no built-in strings class here).</summary>
    [AttributeUsage(AttributeTargets.All)]
    internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
    {
        public C1DescriptionAttribute(string key, string description) : base(null, key, description)
        {
        }
    }

    /// <summary>Localizable category name.</summary>
    [AttributeUsage(AttributeTargets.All)]
    internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
    {
        public C1CategoryAttribute(string categoryName) : base(null, categoryName)
        {
        }

        public C1CategoryAttribute(string key, string categoryName) : base(null, key, categoryName)
        {
        }
    }
}
