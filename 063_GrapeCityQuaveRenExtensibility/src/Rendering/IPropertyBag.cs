using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents a bag of properties and their contents.
	/// </summary>
	public interface IPropertyBag
	{
		/// <summary>
		/// Gets a range of available properties.
		/// </summary>
		IEnumerable<String> PropertyNames { get; }
		/// <summary>
		/// Retrieves the content of the property listed in property list.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <returns>The content of the property with name specified.</returns>
		object GetValue(string name);

		/// <summary>
		/// Retrieves the property content (user provided value or a value from report).
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <returns>The content of the property with name specified.</returns>
		object GetPropertyContent(string name);
	}
}
