using System;

namespace GrapeCity.BI.Data.DataProviders.Testing
{
    /// <summary>
    /// Represents a field in a record.
    /// </summary>
    internal struct Column
    {
        private readonly string _fieldName;
        private readonly Type _dataType;

        /// <summary>
        /// Initializes a new instance of <see cref="Column"/>.
        /// </summary>
        /// <param name="fieldName">Field name.</param>
        /// <param name="dataType">Field type.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="fieldName"/> is <see langword="null"/>.
        /// <paramref name="dataType"/> is <see langword="null"/>.
        /// </exception>
        public Column(string fieldName, Type dataType)
        {
            // Both checks come before assignment, so a constructed column never has a null name or
            // type; only default(Column) can.
            if (fieldName == null)
                throw new ArgumentNullException("fieldName");

            if (dataType == null)
                throw new ArgumentNullException("dataType");

            _fieldName = fieldName;
            _dataType = dataType;
        }
        /// <summary>
        /// Gets the name of a field.
        /// </summary>
        public string FieldName
        {
            get { return _fieldName; }
        }

        /// <summary>
        /// Gets the type of a field.
        /// </summary>
        public Type DataType
        {
            get { return _dataType; }
        }

        /// <summary>
        /// Returns the string representation of the field.
        /// </summary>
        /// <returns>A string containing the field name and information about its type.</returns>
        public override string ToString()
        {
            // Reads like "Amount(System.Decimal)"; on default(Column) this throws because DataType
            // is null.
            return FieldName + "(" + DataType.ToString() + ")";
        }

        /// <summary>
        /// Indicates whether the column is equivalent to the other column.
        /// </summary>
        /// <param name="obj">Other column.</param>
        /// <returns>True if fields are equivalent otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // Any non-Column object, including null, is unequal.
            if (obj is Column)
                return this.Equals((Column)obj);

            return false;
        }

        /// <summary>
        /// Returns a hash code for the current column instance.
        /// </summary>
        /// <returns>Column hash code.</returns>
        public override int GetHashCode()
        {
            // Combines name and type, while Equals compares names only, so columns with the same
            // name but different types are equal yet can hash differently; keep this in mind
            // before using them as keys.
            return this.FieldName.GetHashCode() + this.DataType.GetHashCode();
        }

        public bool Equals(Column column)
        {
            // Name comparison is ordinal and case-sensitive; the data type is ignored.
            return column.FieldName == this.FieldName;
        }
    }
}
