namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies how to handle null argument values.
    /// </summary>
    public enum DataTemplateExpressionNullsHandling
    {
        /// <summary>
        /// Throws exceptions when encountering null argument values. 
        /// </summary>
        Strict,
        /// <summary>
        /// Treats empty string, false, Nothing, Empty, and Null values as a match for all. 
        /// </summary>
        /// <remarks>
        /// 'true' = false
        /// </remarks>
        Relaxed
    }
}
