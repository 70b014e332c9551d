using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// A collection of custom properties.
	/// </summary>
	public sealed class CustomPropertyCollection
	{
		private readonly List<CustomProperty> _properties = new List<CustomProperty>();

		/// <summary>
		/// Initializes an empty instance of <see cref="CustomPropertyCollection"/>.  
		/// </summary>
		public CustomPropertyCollection()
		{
		}

		/// <summary>
		/// Initializes an instance of <see cref="CustomPropertyCollection"/> with properties from <paramref name="properties"/>.  
		/// </summary>
		public CustomPropertyCollection(IEnumerable<CustomProperty> properties)
		{
			// A null source throws, while an empty one gives an empty collection; the items are
			// copied, so later changes to the source do not show here.
			if (properties == null)
			{
				throw new System.ArgumentNullException("properties");
			}
			_properties.AddRange(properties);
		}

		/// <summary>
		/// Adds <see cref="CustomProperty"/> to the collection.
		/// </summary>
		public void Add(CustomProperty property)
		{
			// Duplicate names are allowed; the name lookup returns only the first match.
			_properties.Add(property);
		}

		/// <summary>
		/// Adds a new named property to the collection.
		/// </summary>
		public void Add(string propertyName, object propertyValue)
		{
			_properties.Add(new CustomProperty(propertyName, propertyValue));
		}

		/// <summary>
		/// Returns the number of <see cref="CustomProperty"/> in the collection.  
		/// </summary>
		public int Count => _properties.Count;

		/// <summary>
		/// Returns a <see cref="CustomProperty"/> from the collection by its zero-based ordinal.  
		/// </summary>
		public CustomProperty this[int index] => _properties[index];

		/// <summary>
		/// Returns the <see cref="CustomProperty"/> from the collection by its <paramref name="propertyName"/>.  
		/// </summary>
		public CustomProperty this[string propertyName]
		{
			get
			{
				foreach (CustomProperty prop in _properties)
				{
					// Compares case-sensitively with invariant culture, so "Color" and "color" are
					// different properties.
					if (string.Compare(propertyName, prop.Name, false, CultureInfo.InvariantCulture) == 0)
					{
						return prop;
					}
				}
				// A missing name gives null rather than throwing, unlike the ordinal indexer.
				return null;
			}
		}
	}
}
