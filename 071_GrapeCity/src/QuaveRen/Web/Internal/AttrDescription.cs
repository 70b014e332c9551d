/*
 * Two attributes that fetch their category and description text from DescResources by resource
 * name when asked, rather than storing fixed text.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Web.Internal
{
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class LocalizedCategoryAttribute : CategoryAttribute
    {
        public LocalizedCategoryAttribute(string category) : base(category) { }

        protected override string GetLocalizedString(string value)
        {
            return DescResources.ResourceManager.GetString(value);
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    internal class ResourceDescriptionAttribute : DescriptionAttribute
    {
        private readonly string maskValue;

        internal ResourceDescriptionAttribute(string resourceName) 
        {
            maskValue = resourceName;
        }

        /// <summary>
        /// Read on every access, so the text follows the resource manager's current UI culture; an
        /// unknown name gives null.
        /// </summary>
        public override string Description
        {
            get { return DescResources.ResourceManager.GetString(maskValue); }
        }
    }
}
