/*
 * A property category attribute whose text comes from the resource manager under a stored key.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Export.Html.DDR;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class ResourceCategoryAttribute : CategoryAttribute
    {
        private readonly string _resourceKey;

        public ResourceCategoryAttribute(string resourceKey)
        {
            _resourceKey = resourceKey;
        }

        /// <summary>
        /// CategoryAttribute calls this on the first Category read and ignores a null result,
        /// keeping its Default category text.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return Resources.ResourceManager.GetString(_resourceKey);
        }
    }
}
