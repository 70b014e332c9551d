using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Represents a single row of fields from a <see cref="IDataReader"/>.
    /// </summary>
    public interface IDataRecord
    {
        /// <summary>
        /// Gets the name of the specified field.
        /// </summary>
        /// <param name="fieldIndex">The zero-based field ordinal.</param>
        /// <returns>The name of the specified field.</returns>
        string GetName(int fieldIndex);

        /// <summary>
        /// Returns the data type of the specified data record field.
        /// </summary>
        /// <param name="fieldIndex">The zero-based field ordinal.</param>
        /// <returns>The data type of the specified data record field.</returns>
        System.Type GetFieldType(int fieldIndex);

        /// <summary>
        /// Returns the value of the specified field.
        /// </summary>
        /// <param name="fieldIndex">The zero-based field ordinal.</param>
        /// <returns>The value of the specified field in the current row.</returns>
        object GetValue(int fieldIndex);

        /// <summary>
        /// Gets the number of columns, excluding the navigation columns, in the current row.
        /// </summary>
        int FieldCount { get;}

        /// <summary>
        /// Returns the index of the named field.
        /// </summary>
        /// <param name="fieldName">The name of the field to find.</param>
        /// <returns>The zero-based ordinal of the named field.</returns>
        int GetOrdinal(string fieldName);

        /// <summary>
        /// Returns chaptered row set for a single child field.
        /// </summary>
        /// <param name="fieldIndex">The zero-based field ordinal.</param>
        /// <returns>Chaptered row</returns>
        IDataReader GetData(int fieldIndex);

    }
}
