namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Indicates how a <see cref="IDbCommand"/> should be executed
    /// and how it should affect the database.
    /// </summary>
    public enum CommandBehavior
    {
        /// <summary>
        /// The query returns a single result set.
        /// </summary>
        SingleResult = 1,
        /// <summary>
        /// The query returns column information only.
        /// </summary>
        SchemaOnly = 2,
        /// <summary>
        /// The query is expected to return a single row.
        /// </summary>
        SingleRow = 8
    };

}
