using System;
using Sprache;

namespace SemanticModelDataProvider.Sprache
{
    /// <summary>
    /// The operator chains that the filter parser calls on its operator parsers, handed on to the
    /// Sprache package's Parse.ChainOperator and Parse.ChainRightOperator.
    /// </summary>
    internal static class ParserExtensions
    {
        /// <summary>Left-associative chain: a op b op c is (a op b) op c.</summary>
        internal static Parser<T> ChainOperator<T, TOp>(this Parser<TOp> op, Parser<T> operand, Func<TOp, T, T, T> apply)
        {
            return Parse.ChainOperator(op, operand, apply);
        }

        /// <summary>Right-associative chain: a op b op c is a op (b op c).</summary>
        internal static Parser<T> ChainRightOperator<T, TOp>(this Parser<TOp> op, Parser<T> operand, Func<TOp, T, T, T> apply)
        {
            return Parse.ChainRightOperator(op, operand, apply);
        }
    }
}
