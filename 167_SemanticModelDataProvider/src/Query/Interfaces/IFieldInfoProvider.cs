namespace SemanticModelDataProvider.Query.Interfaces
{
    using GrapeCity.Enterprise.Data.DataEngine.Aggregates;

    /// <summary>
    /// Describes the fields of the last query text built: their names and order, their aggregate
    /// functions and the related fields read with them.
    /// </summary>
    internal interface IFieldInfoProvider : IAggregateDataProvider
    {
        /// <summary>
        /// Gets the number of fields.
        /// </summary>
        int FieldCount { get; }

        /// <summary>
        /// Returns the name of the field at the index.
        /// </summary>
        /// <param name="fieldIndex">Field index.</param>
        /// <returns>Field name.</returns>
        string GetName(int fieldIndex);

        /// <summary>
        /// Returns the index of the field, or -1.
        /// </summary>
        /// <param name="fieldName">Field name.</param>
        /// <returns>Field index.</returns>
        int GetOrdinal(string fieldName);

        /// <summary>
        /// Gets the names of the fields read with the field.
        /// </summary>
        /// <param name="fieldName">Field name.</param>
        /// <returns>The related field names.</returns>
        string[] GetRelatedFields(string fieldName);
    }
}
