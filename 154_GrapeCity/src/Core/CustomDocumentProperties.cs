using System;
using System.Collections.Generic;

namespace GrapeCity.Core
{
    /// <summary>
    /// The document properties of a workbook: the built-in ones (defined in order by
    /// DocumentProperties, so a <see cref="BuiltinDocumentProperties"/> value is their index) or the
    /// custom ones a file carries. Names are compared ignoring case.
    /// </summary>
    public class CustomDocumentProperties : IDocumentProperties
    {
        private readonly List<DocumentProperty> _properties = new List<DocumentProperty>();
        private readonly bool _builtin;

        public CustomDocumentProperties(bool builtin)
        {
            _builtin = builtin;
        }

        internal bool IsBuiltin => _builtin;

        public int Count => _properties.Count;

        public DocumentProperty this[int index] => _properties[index];

        public DocumentProperty this[BuiltinDocumentProperties index] => _properties[(int)index];

        /// <summary>The property of that name, or null.</summary>
        public DocumentProperty this[string name] => Find(name);

        protected void AddBuiltinPropertyDefinition(string name, DocumentPropertyType type, object defaultValue)
        {
            _properties.Add(new DocumentProperty(name, type, defaultValue));
        }

        internal int IndexOf(string name)
        {
            for (int i = 0; i < _properties.Count; i++)
                if (string.Equals(_properties[i].Name, name, StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        internal DocumentProperty Find(string name)
        {
            int index = IndexOf(name);
            return index < 0 ? null : _properties[index];
        }

        /// <summary>
        /// Adds a property; a property of that name already held takes the type and value instead.
        /// </summary>
        public void Add(string name, DocumentPropertyType type = default, object value = null)
        {
            SetPropertyValue(name, type, value);
        }

        internal void SetPropertyValue(string name, DocumentPropertyType type, object value)
        {
            var property = Find(name);
            if (property == null)
            {
                _properties.Add(new DocumentProperty(name, type, value));
            }
            else
            {
                property.Type = type;
                property.Value = value;
            }
        }
    }
}
