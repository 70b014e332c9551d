using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.General
{
    /// <summary>
    /// Localizes the default category attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class LocalizedCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Initializes a new instance of the LocalizedCategoryAttribute class.
        /// </summary>
        public LocalizedCategoryAttribute(string category)
            : base(category)
        {
        }

        /// <summary>
        /// Looks up the localized string for a given value.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            // Falls back to the resource table only when the base class has no built-in
            // localization for the category name.
            string localizedString = base.GetLocalizedString(value);
            if (localizedString == null)
            {
                // If the name is also missing from the resources, the result stays null.
                localizedString = Resources.ResourceManager.GetString(value);
            }
            return localizedString;
        }

    }
}
