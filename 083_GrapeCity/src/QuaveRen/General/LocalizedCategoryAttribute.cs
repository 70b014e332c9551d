/*
 * Category attribute whose display text falls back to the assembly's resources when the base class
 * supplies no localized string.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.General
{
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class LocalizedCategoryAttribute : CategoryAttribute
    {
        public LocalizedCategoryAttribute(string category) : base(category) { }

        protected override string GetLocalizedString(string value)
        {
            var res = base.GetLocalizedString(value);
            // ResourceManager.GetString returns null when the key is absent, so the category then
            // has no localized text.
            return res ?? Resources.ResourceManager.GetString(value);
        }

    }
}
