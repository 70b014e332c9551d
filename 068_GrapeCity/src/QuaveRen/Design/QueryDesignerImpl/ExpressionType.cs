/*
 * Lists the kinds of query expression nodes: unary and logical operators, set and range tests,
 * arithmetic, comparisons, pattern matching, and then functions, literals, names, parameters,
 * tuples and wildcards.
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
        Function,
        Literal,
        QualifiedName,
        Parameter,
        Tuple,
        Wildcard,
        RemainderLiteral
    }
}
