/*
 * Kinds of node in a query designer expression: unary and binary operators, comparisons, pattern
 * and range tests, and leaves such as literals, qualified names, parameters, tuples and wildcards.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal enum ExpressionType
    {
        IsNull,
        IsNotNull,
        Not,
        UnaryMinus,
        And,
        Or,
        In,
        NotIn,
        Plus,
        Minus,
        Multiple,
        Divide,
        Remainder,
        Equal,
        NotEqual,
        GreaterThan,
        LessThan,
        LessThanOrEqual,
        GreaterThanOrEqual,
        Like,
        NotLike,
        Between,
        NotBetween,
        /// <summary>
        /// Function without parameters (e.g. aggregate functions)
        /// </summary>
        Function,
        Literal,
        QualifiedName,
        Parameter,
        Tuple,
        Wildcard,
        RemainderLiteral
    }
}
