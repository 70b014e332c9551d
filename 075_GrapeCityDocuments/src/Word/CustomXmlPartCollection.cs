using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Globalization;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Contains references to custom XML parts.
    /// </summary>
    public class CustomXmlPartCollection : IReadOnlyList<CustomXmlPart>
    {
        /// <summary>
        /// Parts are kept in insertion order; lookups by ID scan this list, so the first part with
        /// a matching ID wins.
        /// </summary>
        List<CustomXmlPart> _list = new List<CustomXmlPart>();

        /// <summary>
        /// Gets the custom XML part with the given zero-based index.
        /// </summary>
        /// <param name="index">Zero-based index.</param>
        public CustomXmlPart this[int index]
        {
            get { return _list[index]; }
        }

        /// <summary>
        /// Gets the custom XML part with the given ID.
        /// </summary>
        /// <param name="id">ID of the custom XML part to retrieve.</param>
        public CustomXmlPart this[string id]
        {
            // Throws InvalidOperationException when no part has this ID; use TryGetValue to test
            // without an exception.
            get { return _list.First(cxp => cxp.Id == id); }
        }

        /// <summary>
        /// Gets the custom XML part with the given ID.
        /// </summary>
        /// <param name="id">ID of the custom XML part to retrieve.</param>
        public bool TryGetValue(string id, out CustomXmlPart customXmlPart)
        {
            // Compares the user-visible Id, not GeneratedId; TryGetPartById is the lookup that
            // uses GeneratedId.
            customXmlPart = _list.FirstOrDefault(cxp => cxp.Id == id);
            return customXmlPart != null;
        }

        /// <summary>
        /// Gets a value indicating whether a custom XML part with the given ID is contained in the item source.
        /// </summary>
        /// <param name="id">ID of a custom XML part.</param>
        public bool Contains(string id)
        {
            return TryGetValue(id, out _);
        }

        /// <summary>
        /// Gets the number of items contained in the item source.
        /// </summary>
        public int Count => _list.Count;

        /// <summary>
        /// Returns enumerator that iterates through the custom XML parts.
        /// </summary>
        public IEnumerator<CustomXmlPart> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        internal CustomXmlPartCollection() { }
        /// <summary>
        /// Each part is copied with the CustomXmlPart copy constructor, so the clone holds its own
        /// part instances rather than sharing them.
        /// </summary>
        internal CustomXmlPartCollection(CustomXmlPartCollection cloneFrom) => _list.AddRange(cloneFrom.Select(p => new CustomXmlPart(p)));

        internal void ClearParts()
        {
            _list.Clear();
        }

        /// <summary>
        /// Adds without the null or duplicate-ID checks that Add performs.
        /// </summary>
        internal void AddPart(CustomXmlPart cxp)
        {
            _list.Add(cxp);
        }

        /// <summary>
        /// Adds a reference to a custom XML part.
        /// </summary>
        /// <param name="xmlDocument">Instance of XmlDocument that contains the XML data.</param>
        /// <param name="id">A unique identifier for the CustomXmlPart instance.</param>
        /// <param name="schemas">Array of schemas that describe the XML format used in the custom XML part.</param>
        public CustomXmlPart Add(XmlDocument xmlDocument, string id = null, string[] schemas = null,
            string contentType = "application/xml")
        {
            if (xmlDocument == null) throw new ArgumentNullException(nameof(xmlDocument));
            if (contentType == null) throw new ArgumentNullException(nameof(contentType));
            // A null, empty or whitespace ID is replaced by a new GUID in braced upper-case form,
            // for example "{1A2B...}", formatted with the invariant culture.
            if (string.IsNullOrWhiteSpace(id))
            {
                id = Guid.NewGuid().ToString("B", CultureInfo.InvariantCulture).ToUpper(CultureInfo.InvariantCulture);
            }
            // IDs must be unique within the collection; a duplicate throws ArgumentException
            // instead of replacing the existing part.
            if (TryGetValue(id, out var cit))
            {
                throw new ArgumentException(string.Format(Core.LocalizedMessages.Message078, id, "Id"));
            }

            return CreatePart(xmlDocument, id, contentType, schemas);
        }

        /// <summary>
        /// Performs no validation itself, so callers must check for null and duplicate IDs first;
        /// the new part is always marked as not built-in.
        /// </summary>
        internal CustomXmlPart CreatePart(XmlDocument xmlDocument, string id, string contentType, string[] schemas)
        {
            var result = new CustomXmlPart()
            {
                BuiltIn = false,
                ContentType = contentType,
                Id = id,
                XmlDocument = xmlDocument
            };
            if (schemas != null)
            {
                result.Schemas.AddRange(schemas);
            }
            _list.Add(result);
            return result;
        }

        /// <summary>
        /// Removes a custom XML part from the DocumentFormat.OpenXml.Packaging.MainDocumentPart of the document.
        /// </summary>
        public bool Remove(CustomXmlPart part)
        {
            // Built-in parts cannot be removed; a null part throws NullReferenceException here.
            if (part.BuiltIn)
                throw new ArgumentException(Core.LocalizedMessages.Message077);
            // Returns false when the part is not in the collection.
            return _list.Remove(part);
        }

        internal bool TryGetPartById(string id, out CustomXmlPart customXmlPart)
        {
            customXmlPart = _list.FirstOrDefault(cxp => cxp.GeneratedId == id);
            return customXmlPart != null;
        }

        /// <summary>
        /// Matches by Equals rather than by reference, so an equal copy finds the stored instance.
        /// </summary>
        internal bool TryFindPart(CustomXmlPart part, out CustomXmlPart match)
        {
            foreach (var p in _list)
            {
                if (p.Equals(part))
                {
                    match = p;
                    return true;
                }
            }
            match = null;
            return false;
        }
    }
}
