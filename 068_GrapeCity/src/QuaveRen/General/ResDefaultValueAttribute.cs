/*
 * A default-value attribute whose value is looked up in the assembly resources on each read and
 * converted to the given type with invariant culture. The base class only stores the resource
 * name.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.General
{
    internal class ResDefaultValueAttribute : DefaultValueAttribute
    {
        private readonly string _resourceName;
        private readonly System.Type _type;

        public ResDefaultValueAttribute(string resourceName, System.Type type) : base(resourceName)
        {
            _resourceName = resourceName;
            _type = type;
        }

        public override object Value => System.Convert.ChangeType(
            Resources.ResourceManager.GetString(_resourceName),
            _type,
            System.Globalization.CultureInfo.InvariantCulture);
    }
}
