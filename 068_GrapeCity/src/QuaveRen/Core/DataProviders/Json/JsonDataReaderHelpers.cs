using System;
using System.Collections.Generic;
using GrapeCity.BI.Data.DataProviders.Json;

#nullable enable
namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    /// <summary>
    /// Represents a column in a result columnset.
    /// </summary>
    internal struct ColumnInfo
    {
        /// <summary>
        /// Gets the name of column.
        /// </summary>
        public string? ColumnName { get; private set; }

        /// <summary>
        /// Gets the type of column values.
        /// </summary>
        public JTokenType ColumnType { get; private set; }

        /// <summary>
        /// Gets the path to column values.
        /// </summary>
        public string? ColumnPath { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="ColumnInfo" /> structure.
        /// </summary>
        /// <param name="columnName">The name of column.</param>
        /// <param name="columnType">The type of column values.</param>
        /// <param name="columnPath">The path to column values.</param>
        public ColumnInfo(string? columnName, JTokenType columnType, string? columnPath)
        {
            // Assigning a default first satisfies the definite-assignment rule for auto-properties
            // set in a struct constructor.
            this = new ColumnInfo();
            this.ColumnName = columnName;
            this.ColumnType = columnType;
            this.ColumnPath = columnPath;
        }
    }

    /// <summary>
    /// Describes a column set in a record set.
    /// </summary>
    internal sealed class ColumnMap
    {
        /// <summary>Default field name</summary>
        public const string DefaultFieldName = "Field1";

        private const string InvalidFieldIndexMessage = "Invalid field index!";
        private readonly IDataProviderSchema schema;

        /// <summary>
        /// Gets the number of the columns in the result set.
        /// </summary>
        public int FieldCount
        {
            // The count comes from the local copy, so columns added later through AddColumn are
            // counted.
            get { return this.columnsByIndex.Count; }
        }

        private readonly IDictionary<int, ColumnInfo> columnsByIndex = new Dictionary<int, ColumnInfo>();
        private readonly IDictionary<string, int> indexesByName = new Dictionary<string, int>();

        public ColumnMap(IDataProviderSchema schema)
        {
            this.schema = schema;
            // Copies are taken so that AddColumn does not change the schema's own collections.
            CollectionExtensions.AddRange<IDictionary<int, ColumnInfo>, KeyValuePair<int, ColumnInfo>>(this.columnsByIndex, schema.RowsByIndex);
            CollectionExtensions.AddRange<IDictionary<string, int>, KeyValuePair<string, int>>(this.indexesByName, schema.IndexByName);
        }

        /// <summary>
        /// Gets the column by index.
        /// </summary>
        /// <param name="index">The integer defines the column number. Start from <c>0</c>.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Fires when index is out of bounds.</exception>
        /// <returns>A <see cref="ColumnInfo" /> instance. </returns>
        public ColumnInfo GetColumn(int index)
        {
            // Indexes are dictionary keys, not a range check; any missing key throws.
            if (!this.columnsByIndex.ContainsKey(index))
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(36225), ResourceStrings.GetString(36282));
            return this.columnsByIndex[index];
        }

        /// <summary>
        /// Gets the ordinal index by column name.
        /// </summary>
        /// <param name="name">Name of column.</param>
        /// <returns>The index of column named <paramref name="name" /> in record.</returns>
        public int FindIndex(string name)
        {
            if (!this.indexesByName.ContainsKey(name))
                return -1;
            return this.indexesByName[name];
        }

        /// <summary>
        /// Adds new column to record set.
        /// </summary>
        /// <param name="columnName">The name of column.</param>
        /// <param name="path">The path to data for column.</param>
        /// <returns>The ordinal index of added column.</returns>
        public int AddColumn(string columnName, string? path)
        {
            JTokenType columnType = this.schema.GetDataPathJType(path);
            // The next index is the current count, which assumes schema indexes run from 0 without
            // gaps; otherwise an existing column is overwritten.
            var num = this.columnsByIndex.Count;
            this.columnsByIndex[num] = new ColumnInfo(columnName, columnType, path);
            // A duplicate name is remapped to the new index, leaving the older column reachable
            // only by index.
            this.indexesByName[columnName] = num;
            return num;
        }
    }
}
