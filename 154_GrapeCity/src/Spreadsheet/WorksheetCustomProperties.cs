using System;
using System.Collections.Generic;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The custom properties of a worksheet (IWorksheet.CustomProperties), in the order they were
    /// added. A name is found without regard to case, as the workbook's custom document
    /// properties are.
    /// </summary>
    internal sealed class WorksheetCustomProperties : ICustomProperties
    {
        private readonly List<Property> _properties = new List<Property>();

        public int Count => _properties.Count;

        public ICustomProperty this[int index] => _properties[index];

        /// <summary>
        /// Null when no property has that name.
        /// </summary>
        public ICustomProperty this[string name]
        {
            get
            {
                foreach (var property in _properties)
                {
                    if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
                        return property;
                }
                return null;
            }
        }

        public ICustomProperty Add(string name, object value)
        {
            var property = new Property(this) { Name = name, Value = value };
            _properties.Add(property);
            return property;
        }

        /// <summary>
        /// A copy for another sheet: the same names and values in new properties.
        /// </summary>
        internal WorksheetCustomProperties Clone()
        {
            var clone = new WorksheetCustomProperties();
            foreach (var property in _properties)
                clone.Add(property.Name, property.Value);
            return clone;
        }

        private sealed class Property : ICustomProperty
        {
            private readonly WorksheetCustomProperties _owner;

            internal Property(WorksheetCustomProperties owner)
            {
                _owner = owner;
            }

            public string Name { get; set; }

            public object Value { get; set; }

            public void Delete()
            {
                _owner._properties.Remove(this);
            }
        }
    }
}
