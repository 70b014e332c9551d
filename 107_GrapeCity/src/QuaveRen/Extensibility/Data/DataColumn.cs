namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Represents a column in a result set table.
    /// </summary>
    public struct DataColumn
    {
        /// <summary>
        /// Column heade name.
        /// </summary>
        public readonly string Name;
        /// <summary>
        /// Column data type.
        /// </summary>
        public readonly string DataType;

        /// <summary>
        /// Initialize a new instance of <see cref="DataColumn"/> struct.
        /// </summary>
        public DataColumn(string name, string dataType)
        {
                // No validation here: a default DataColumn, or one built from nulls, has a null
                // Name and DataType.
                Name = name;
                DataType = dataType;
        }
    }
}
