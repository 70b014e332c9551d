using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents data content of a rendered report./// </summary>
	public abstract class CustomData
	{
		/// <summary>
		/// Specifies cells of spreadsheet content./// </summary>
		public abstract DataCellCollection DataCells { get;}
 
		/// <summary>
		/// Specifies hierarchy of column member cells./// </summary>
		public abstract DataGroupingCollection DataColumnGroupings { get;}
 
		/// <summary>
		/// Specifies hierarchy of row member cells./// </summary>
		public abstract DataGroupingCollection DataRowGroupings { get;}
 
		/// <summary>
		/// Specifies whether data grid contains no rows./// </summary>
		public abstract bool NoRows { get;}
	}

    /// <summary>
    /// Represents a simple property (name/value pair) in CustomizedPropertyCollection contained in CustomData object
    /// </summary>
    public sealed class CustomProperty
    {
        private readonly string _name;
        private readonly object _value;

        /// <summary>
        /// The name and value are stored as given. Null is accepted for both.
        /// </summary>
        public CustomProperty(string name, object value)
        {
            _name = name;
            _value = value;
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public object Value
        {
            get
            {
                return _value;
            }
        }
    }

    /// <summary>
    /// Represents a collection of CustomProperty objects where each CustomProperty is a name/value pair
    /// </summary>
    public sealed class CustomPropertyCollection
    {
        /// <summary>
        /// Duplicate names are allowed. A lookup by name returns the first match.
        /// </summary>
        private readonly List<CustomProperty> _properties = new List<CustomProperty>();

        public void Add(CustomProperty property)
        {
            _properties.Add(property);
        }

        public void Add(string propertyName, object propertyValue)
        {
            _properties.Add(new CustomProperty(propertyName, propertyValue));
        }

        public int Count
        {
            get
            {
                return _properties.Count;
            }
        }

        public CustomProperty this[int index]
        {
            get
            {
                return _properties[index];
            }
        }

        public CustomProperty this[string propertyName]
        {
            get
            {
                foreach (var customValue in _properties)
                {
                    // Case-sensitive ordinal-culture compare (ignoreCase false). Returns null when
                    // nothing matches.
                    if (string.Compare(propertyName, customValue.Name, false, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        return customValue;
                    }
                }
                return null;
            }
        }
    }
}
