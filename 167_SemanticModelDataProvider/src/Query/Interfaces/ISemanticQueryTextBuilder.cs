namespace SemanticModelDataProvider.Query.Interfaces
{
    using GrapeCity.QuaveRen.Extensibility.Data;

    /// <summary>
    /// Builds the semantic query text (XML) that a semantic command runs, from a data set's query text.
    /// </summary>
    internal interface ISemanticQueryTextBuilder
    {
        /// <summary>
        /// Builds semantic query text.
        /// </summary>
        /// <param name="queryText">The query text.</param>
        /// <param name="includeFilters">Whether include filters in the query text.</param>
        /// <param name="queryParameters">The query parameters.</param>
        /// <returns>Xml semantic query.</returns>
        string BuildSemanticQueryText(string queryText, bool includeFilters = false, IDataParameterCollection queryParameters = null);
    }
}
