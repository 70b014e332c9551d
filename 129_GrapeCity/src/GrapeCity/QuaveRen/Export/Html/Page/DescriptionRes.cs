/*
 * Property attributes whose description and display name are read from the resource manager by key
 * on every access, using the current UI culture; a key with no resource gives null.
 */
using System;
using GrapeCity.QuaveRen.Export.Html.DDR;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class ResourceDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        private readonly string _resourceKey;

        /// <summary>
        /// Only the key is stored; the lookup waits until each Description read, so a culture
        /// change made later is picked up.
        /// </summary>
        public ResourceDescriptionAttribute(string resourceKey)
        {
            _resourceKey = resourceKey;
        }

        public override string Description
        {
            get { return Resources.ResourceManager.GetString(_resourceKey); }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class ResourceDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        private readonly string _resourceKey;

        public ResourceDisplayNameAttribute(string resourceKey)
        {
            _resourceKey = resourceKey;
        }

        public override string DisplayName
        {
            get { return Resources.ResourceManager.GetString(_resourceKey); }
        }
    }
}
