using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Represents a set of named properties.
    /// </summary>
    public interface IPropertyBag
    {
        /// <summary>
        /// Gets the property names.
        /// </summary>
        IEnumerable<string> PropertyNames { get; }
        /// <summary>
        /// Gets the value of a property.
        /// </summary>
        object GetValue(string name);
        /// <summary>
        /// Gets the content of a property.
        /// </summary>
        object GetPropertyContent(string name);
    }
}
