using System;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    /// <summary>
    /// Represents the method that handles the ExpressionInfoCollectionEventArgs event.
    /// </summary>
    public delegate void ExpressionInfoCollectionEventHandler(object sender, ExpressionInfoCollectionEventArgs e);

    /// <summary>
    /// Indicates the result type of the expression after evaluation.
    /// </summary>
    public enum ExpressionResultType
    {
        /// <summary>
        /// Denotes the result type is string.
        /// </summary>
        String,
        /// <summary>
        /// Denotes the result type is boolean.
        /// </summary>
        Boolean,
        /// <summary>
        /// Denotes the result type is integer.
        /// </summary>
        Integer,
        /// <summary>
        /// Denotes the result type is datetime.
        /// </summary>
        DateTime,
        /// <summary>
        /// Denotes the result type is float.
        /// </summary>
        Float,
        /// <summary>
        /// Denotes the result type is binary.
        /// </summary>
        Binary,
        /// <summary>
        /// Denotes the result type is variant.
        /// </summary>
        Variant,
        /// <summary>
        /// Denotes the result type is variant array.
        /// </summary>
        VariantArray,
        /// <summary>
        /// Denotes the result type is error.
        /// </summary>
        Error
    }

    /// <summary>
    /// Starts at 1, so default(ExpressionLevel) is 0 and matches no member. RowLevel is 2 and
    /// Pagination is 3. Adding a member before Pagination renumbers it.
    /// </summary>
    internal enum ExpressionLevel
    {
        Constant = 1,
        RowLevel,
        Pagination
    }
}
