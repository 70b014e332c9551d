namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies how to handle incompatible argument types.
    /// </summary>
    public enum DataTemplateExpressionIncompatibleTypesHandling
    {
        /// <summary>
        /// Throws exceptions when encountering incompatible argument types.
        /// </summary>
        Strict,
        /// <summary>
        /// Attempts to compare the argument values as strings disregarding their actual types.
        /// </summary>
        /// <example>
        /// 'Foo' = 'Foo'
        /// </example>
        Relaxed
    }
}
