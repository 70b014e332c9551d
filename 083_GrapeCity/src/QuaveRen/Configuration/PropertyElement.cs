using System;

namespace GrapeCity.QuaveRen.Configuration
{
    /// <summary>
    /// Contains the configuration information for a specific extension's property element.
    /// </summary>
    public class PropertyElement
    {
        /// <summary>
        /// The three values are captured once at construction and never change; no argument is
        /// checked, so any of them may be null or empty.
        /// </summary>
        private readonly string _property;
        private readonly string _value;
        private readonly string _type;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyElement"/>.
        /// </summary>
        /// <param name="property">A property name used by extension.</param>
        /// <param name="value">A property value</param>
        /// <param name="type">A property type.</param>
        /// <remarks>Type is required to support downlevel versions of sections.</remarks>
        public PropertyElement(string property, string value, string type)
        {
            // Stored exactly as passed, with no trimming, parsing or type conversion; callers
            // interpret Value using Type.
            _property = property;
            _value = value;
            _type = type;
        }

        /// <summary>
        /// A name of property.
        /// </summary>
        public string Property => _property;

        /// <summary>
        /// A value of property.
        /// </summary>
        public string Value => _value;

        /// <summary>
        /// A type of property.
        /// </summary>
        public string Type => _type;
    }
}
