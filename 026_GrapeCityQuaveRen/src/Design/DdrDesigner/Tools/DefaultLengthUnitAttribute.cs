using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Names the length unit assumed for a property value written without a unit; null is rejected.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class DefaultLengthUnitAttribute : Attribute
    {
        private readonly string _defaultUnit;

        public DefaultLengthUnitAttribute(string defaultUnit)
        {
            if (defaultUnit == null)
            {
                throw new ArgumentNullException("defaultUnit");
            }
            _defaultUnit = defaultUnit;
        }

        public string DefaultUnit
        {
            get 
            {
                return _defaultUnit;
            }
        }
    }
}
