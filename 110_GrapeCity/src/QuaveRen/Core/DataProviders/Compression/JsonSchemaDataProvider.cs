/*
 * Keeps the field list for a data provider. FieldDescriptor holds a field's name, token type and
 * source path. FieldRegistry starts by copying an IFieldSource's index-to-field and name-to-index
 * maps. Callers then look fields up by index or by name, and append new fields whose type the
 * source resolves from the field's path.
 */
using System.Collections.Generic;
using GrapeCity.BI.Data.DataProviders.Json;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    /// <summary>
    /// As a struct, this is copied on assignment and on every dictionary read, so ItemTokenType
    /// must be set before the descriptor is stored; changing a copy fetched later leaves the stored
    /// entry unchanged.
    /// </summary>
    internal struct FieldDescriptor
    {
        public string Name { get; }
        public JTokenType TokenType { get; }
        public string Source { get; }
        /// <summary>
        /// The shown code sets this only for Array fields, where it holds the type of the array's
        /// items.
        /// </summary>
        public JTokenType ItemTokenType { get; set; }

        public FieldDescriptor(string name, JTokenType tokenType, string source) : this()
        {
            Name = name;
            TokenType = tokenType;
            Source = source;
        }
    }

    /// <summary>
    /// Describes fields for the data provider
    /// </summary>
    /// <remarks>Implemented with the assumption of no contention during concurrent access</remarks>
    internal sealed class FieldRegistry
    {
        public const string DefaultFieldName = "Field1";
        private const string InvalidFieldIndexMessage = "Invalid field index!";
        private readonly IFieldSource m_parent;
        public int FieldCount => m_fields.Count;
        
        /// <summary>
        /// Starts as a copy of the parent's fields; fields added here never reach the parent, and
        /// FieldCount counts them here.
        /// </summary>
        private readonly IDictionary<int, FieldDescriptor> m_fields = new Dictionary<int, FieldDescriptor>();
        /// <summary>
        /// Kept in step with m_fields. A name added a second time points to its newest index, while
        /// the older descriptor stays in m_fields under its old index.
        /// </summary>
        private readonly IDictionary<string, int> m_fieldsMapping = new Dictionary<string, int>();

        public FieldRegistry(IFieldSource parent)
        {
            m_parent = parent;
            CollectionExtensions.AddRangeTo<IDictionary<int, FieldDescriptor>, KeyValuePair<int, FieldDescriptor>>(m_fields, parent.FieldsByIndex);
            CollectionExtensions.AddRangeTo<IDictionary<string, int>, KeyValuePair<string, int>>(m_fieldsMapping, parent.IndexByName);
        }

        public FieldDescriptor GetField(int index)
        {
            if (!m_fields.ContainsKey(index))
            {
                throw new System.ArgumentOutOfRangeException(InvalidFieldIndexMessage, "");
            }
            return m_fields[index];
        }
        
        public int GetFieldIndex(string fieldName)
        {
            if (!m_fieldsMapping.ContainsKey(fieldName))
            {
                // An unknown name gives -1 rather than throwing, unlike GetField for an unknown
                // index.
                return -1;
            }
            return m_fieldsMapping[fieldName];
        }
        
        public int AddField(string fieldName, string fieldPath)
        {
            JTokenType type = m_parent.GetFieldType(fieldPath);
            // The new index is the current count. Indices therefore stay 0..Count-1 only if the
            // parent's indices were contiguous from 0; for example, a parent with fields 0 and 1
            // makes the next field 2.
            int newIndex = m_fields.Count;

            m_fields[newIndex] = new FieldDescriptor(fieldName, type, fieldPath);
            m_fieldsMapping[fieldName] = newIndex;

            return newIndex;
        }
    }
}
