/*
 * Two DefaultValue attributes that read their value from the Resources manager on each access
 * instead of fixing it at construction. Each attribute type's static constructor calls
 * EmbeddedResourceManager.InjectTo on the Resources type before its first instance exists. The key
 * is also passed to the base attribute, but the overridden Value does not use it.
 */
using System;
using System.Globalization;
using System.Resources;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Export.Pdf
{
    internal class ResDefaultValueAttribute : System.ComponentModel.DefaultValueAttribute
    {
        private readonly string _resourceName;
        private readonly Type _type;

        static ResDefaultValueAttribute()
        {
            EmbeddedResourceManager.InjectTo(typeof(Resources));
        }

        public ResDefaultValueAttribute(string resourceName, Type type)
            : base(resourceName)
        {
            _resourceName = resourceName;
            _type = type;
        }

        public override object Value
        {
            get
            {
                // The resource string is converted with invariant culture, so a resource "1.5"
                // with type double gives 1.5 in any UI culture.
                return Convert.ChangeType(Resources.ResourceManager.GetString(_resourceName), _type, CultureInfo.InvariantCulture);
            }
        }
    }

    internal sealed class ResourceDefaultValueAttribute :
        System.ComponentModel.DefaultValueAttribute
    {
        private readonly string _resourceKey;


        static ResourceDefaultValueAttribute()
        {
            EmbeddedResourceManager.InjectTo(typeof(Resources));
        }

        public ResourceDefaultValueAttribute(string resourceKey)
            : base(resourceKey)
        {
            this._resourceKey = resourceKey;
        }

        /// <summary>
        ///  Gets the default value of the property this attribute is
        ///  bound to.
        /// </summary>
        public override object Value
        {
            // Returns the resource object as stored, without conversion, or null when the key is
            // missing.
            get { return Resources.ResourceManager.GetObject(this._resourceKey); }
        }
    }
}
