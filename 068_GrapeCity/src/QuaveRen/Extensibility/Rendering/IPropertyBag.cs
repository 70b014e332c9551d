using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Abstraction for objects deriving from <see cref="IPropertyBag"/>.
	/// </summary>
	public interface IPropertyBag
	{
		/// <summary>
		/// Gets the list of property names for object.
		/// </summary>
		IEnumerable<string> PropertyNames { get; }

		/// <summary>
		/// Returns property content for the named property.
		/// </summary>
		/// <param name="name">Name of property to get content for.</param>
		/// <returns>Property content for selected name.</returns>
		object GetValue(string name);

		/// <summary>
		/// Returns content of the property as is (without data-binding evaluation).
		/// </summary>
		/// <param name="name">Name of property to get content for.</param>
		/// <returns>Property content for selected name.</returns>
		object GetPropertyContent(string name);
	}
}
