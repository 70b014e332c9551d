using System.Reflection;

namespace GrapeCity.BI.Data.DataProviders.ObjectDataSource
{
    /// <summary>
    /// Represents a destination for data values stored in a record ordinal.
    /// </summary>
    /// <remarks>
    /// Normally a record field is mapped to a single property.
    /// A complex field requires two properties to store its value.
    /// Fields located in subrecords are stored in intermediate properties.
    /// </remarks>
    internal struct OrdinalMap
    {
        /// <summary>
        /// Kept readonly so a copied map cannot change after construction.
        /// </summary>
        private readonly OrdinalMapKind _mapKind;
        private readonly PropertyInfo _property;
        /// <summary>
        /// For complex fields the first entry holds the raw value and the second the format; simple
        /// fields need only Property.
        /// </summary>
        private readonly PropertyInfo[] _childProperties;
        /// <summary>
        /// Kept only so errors can name the field the user sees.
        /// </summary>
        private readonly string _fullFieldName;

        /// <summary>
        /// Initializes a new instance of <see cref="OrdinalMap"/>.
        /// </summary>
        /// <param name="mapKind">Kind of map.</param>
        /// <param name="property">Property to store data value. Sufficient for simple fields.</param>
        /// <param name="childProperties">Properties to store value and format of complex fields.
        /// In this case the main property holds the value.
        /// The first child property holds the raw value and the second child property holds the format.</param>
        /// <param name="fullFieldName">Field name to inform user about an error.</param>
        public OrdinalMap(OrdinalMapKind mapKind, PropertyInfo property, PropertyInfo[] childProperties, string fullFieldName)
        {
            _mapKind = mapKind;
            _property = property;
            _childProperties = childProperties;
            _fullFieldName = fullFieldName;
        }

        /// <summary>
        /// Gets a kind of data value location.
        /// </summary>
        public OrdinalMapKind MapKind
        {
            get { return _mapKind; }
        }

        /// <summary>
        /// Gets a property to store data value. Sufficient for simple fields.
        /// </summary>
        public PropertyInfo Property
        {
            get { return _property; }
        }

        /// <summary>
        /// Properties to store value and format of complex fields.
        /// In this case the main property holds the value.
        /// </summary>
        /// <remarks>
        /// First child property holds value.
        /// Second child property holds format.
        /// </remarks>
        public PropertyInfo[] ChildProperties
        {
            get { return _childProperties; }
        }

        /// <summary>
        /// Gets the full name of field.
        /// </summary>
        public string FullFieldName
        {
            get { return _fullFieldName; }
        }
    }

}
