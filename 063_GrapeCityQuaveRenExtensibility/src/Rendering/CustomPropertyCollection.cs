using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Defines a collection of <see cref="CustomProperty"/> objects to associate with a rendering extension instance.
	/// </summary>
	public sealed class CustomPropertyCollection
	{
		/// <summary>
		/// Duplicates are allowed; the name indexer returns the first match in insertion order.
		/// </summary>
		private readonly List<CustomProperty> _properties = new List<CustomProperty>();

		/// <summary>
		/// Adds the specified custom property to the end of this collection.
		/// </summary>
		/// <param name="property">The custom property to add.</param>
		public void Add(CustomProperty property)
		{
			this._properties.Add(property);
		}

		/// <summary>
		/// Adds a custom property to the end of this collection.
		/// </summary>
		/// <param name="propertyName">The name of the custom property.</param>
		/// <param name="propertyValue">The value of the custom property.</param>
		public void Add(string propertyName, object propertyValue)
		{
			this.Add(new CustomProperty(propertyName, propertyValue));
		}

		/// <summary>
		/// Gets the number of elements contained in this collection.
		/// </summary>
		public int Count => this._properties.Count;

		/// <summary>
		/// Returns a custom property at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the property to get.</param>
		/// <returns>The custom property at the specified index.</returns>
		public CustomProperty this[int index] => this._properties[index];

		/// <summary>
		/// Returns a custom property with the specified name.
		/// </summary>
		/// <param name="propertyName">The name of the property to get.</param>
		/// <returns>The custom property with the specified name.</returns>
		public CustomProperty this[string propertyName]
		{
			get
			{
				foreach (var c in this._properties)
				{
					// Comparison is ordinal-like and case-sensitive under the invariant culture,
					// so "Color" and "color" are different properties.
					if (string.Compare(propertyName, c.Name, false, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						return c;
					}
				}
				// A missing name yields null rather than an exception.
				return null;
			}
		}
	}
}
