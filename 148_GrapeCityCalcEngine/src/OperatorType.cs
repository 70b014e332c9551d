/*
 * Operator kinds, hidden from IntelliSense: unary kinds first, then the reference-source operator,
 * the comparisons, concatenation and arithmetic. Members take implicit values in declaration
 * order, so reordering them changes their numbers.
 */
using System.ComponentModel;

namespace GrapeCity.CalcEngine
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum OperatorType
    {
        Percentage,
        Negation,
        Plus,
        ReferenceSource,
        DoesNotEquals,
        LessThanOrEquals,
        LessThan,
        GreaterThanOrEquals,
        GreaterThan,
        Equals,
        Concatenation,
        Subtraction,
        Addition,
        Division,
        Multiplication,
        Exponentiation,
    }
}
