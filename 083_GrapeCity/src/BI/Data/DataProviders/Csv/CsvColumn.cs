using System;

namespace GrapeCity.BI.Data.DataProviders.Csv
{
    /// <summary>
    /// Represents a <see cref="CsvDataSet">CSV file</see> column.
    /// </summary>
    /// <remarks>
    /// The CsvColumn implementation is intended for internal use and
    /// currently cannot represent all column data possible for CSV files.
    /// </remarks>
    internal struct CsvColumn
    {
        private readonly string _fieldName;
        private readonly Type _dataType;

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvColumn"/> class.
        /// </summary>
        /// <param name="fieldName">The name of this column.</param>
        /// <param name="dataType">The <see cref="System.Type">type</see> of data in this column.</param>
        /// <exception cref="ArgumentNullException"><paramref name="fieldName"/> or <paramref name="dataType"/> is <see langword="null"/>.</exception>
        public CsvColumn(string fieldName, Type dataType)
        {
            // Both arguments are required; a default-constructed struct still has null fields, and
            // calling GetHashCode on it would throw.
            if (fieldName == null)
                throw new ArgumentNullException(nameof(fieldName));
            if (dataType == null)
                throw new ArgumentNullException(nameof(dataType));
            _fieldName = fieldName;
            _dataType = dataType;
        }

        /// <summary>
        /// Gets the name of this column.
        /// </summary>
        public string FieldName
        {
            get { return _fieldName; }
        }

        /// <summary>
        /// Gets the data type of this column.
        /// </summary>
        public Type DataType
        {
            get { return _dataType; }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return FieldName + "(" + DataType + ")";
        }

        /// <summary>
        /// Returns whether two objects are equal.
        /// </summary>
        /// <param name="obj">The object to compare with current object.</param>
        /// <returns>Whether the specified object is equal to current object.</returns>
        public override bool Equals(object obj)
        {
            if(obj is CsvColumn)
            {
                return this.Equals((CsvColumn) obj);
            }
            return false;
        }

        /// <summary>
        /// Equality compares only FieldName, so two columns with the same name but different types
        /// are equal.
        /// </summary>
        private bool Equals(CsvColumn column)
        {
            return column.FieldName == FieldName;
        }

        /// <summary>
        /// Returns the hash code for this <see cref="CsvColumn" />.
        /// </summary>
        /// <returns>The hash code for the CsvColumn.</returns>
        public override int GetHashCode()
        {
            // The hash uses only FieldName, matching Equals, so equal columns hash the same.
            return FieldName.GetHashCode();
        }
    }
}
