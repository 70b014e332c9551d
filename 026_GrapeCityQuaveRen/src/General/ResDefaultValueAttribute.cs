/*
 * Makes a property's default value come from a resource string, converted to a stored type when
 * Value is read.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace GrapeCity.QuaveRen.General
{
    internal class ResDefaultValueAttribute : DefaultValueAttribute
    {
        private readonly string _resourceName;
        private readonly Type _type;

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
                    // The lookup and conversion run on every read and use invariant culture, so
                    // numeric text parses the same under any current culture.
                    return Convert.ChangeType(Resources.ResourceManager.GetString(_resourceName), _type, CultureInfo.InvariantCulture);
                }
            }
    }
}
