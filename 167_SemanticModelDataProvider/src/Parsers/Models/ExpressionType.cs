namespace SemanticModelDataProvider.Parsers.Models
{
    /// <summary>
    /// The kind of a node of a parsed filter (<see cref="WhereItem"/>).
    /// </summary>
    internal enum ExpressionType
    {
        Constant,
        Null,
        Attribute,
        Parameter,
        Function,
        UnaryOperator,
        BinaryOperator
    }
}
