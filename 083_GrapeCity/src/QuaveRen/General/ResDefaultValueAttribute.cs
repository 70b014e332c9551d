/*
 * Supplies a DefaultValueAttribute whose default is read from the resource table each time Value
 * is read, then converted to a given type.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.QuaveRen.General
{
    class ResDefaultValueAttribute : DefaultValueAttribute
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
                string value = Resources.ResourceManager.GetString(_resourceName);
                // The invariant culture makes a resource string such as "1.5" convert to the same
                // number whatever the current culture is.
                return Convert.ChangeType(value, _type, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
