using System;
using System.Collections.Generic;

using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps document properties so that integer lookups are one-based; enum and name lookups pass
    /// through.
    /// </summary>
    internal sealed class DocumentPropertiesBase1 : IDocumentProperties
    {
        private IDocumentProperties _documentProperties;

        public DocumentPropertiesBase1(IDocumentProperties documentProperties)
        {
            _documentProperties = documentProperties;
        }
        
		/// <summary>
		/// Gets a document property by index.
		/// </summary>
		/// <param name="index">A 1-based index value for the property.</param>
		public DocumentProperty this[int index]
		{
			get
			{
				// Index 1 reads the first property.
				return _documentProperties[index - 1];
			}
		}

        public DocumentProperty this[BuiltinDocumentProperties index]
        {
            get
            {
                // Looking up by built-in property enum is not a position, so no shift is applied.
                return _documentProperties[index];
            }
        }

		/// <summary>
		/// Gets a document property by name.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <exception cref="T:System.InvalidOperationException">Thrown when name does not match any existing property.</exception>
		/// <exception cref="T:System.Collections.Generic.KeyNotFoundException">Thrown when there is no property with the specified name exists in the collection.</exception>
		public DocumentProperty this[string name]
		{
			get
			{
				return _documentProperties[name];
			}
		}
		
		/// <summary>
		/// Gets the number of document properties.
		/// </summary>
		public int Count
		{
			get
			{
				return _documentProperties.Count;
			}
		}

        /// <summary>
        /// Adds by name, so no index is shifted.
        /// </summary>
        public void Add(string name, DocumentPropertyType type = default(DocumentPropertyType), object value = null)
        {
            _documentProperties.Add(name, type, value);
        }
    }
}
