/*
 * Byte-sized token kinds numbered from 0 in declaration order, from StructuredReference to
 * Exception. PairTokenType stores one of them in the low byte of a pair.
 */
using System;

namespace GrapeCity.CalcEngine
{
    enum TokenType : byte
    {
        StructuredReference,
        StructuredSpecifier,
        Function,
        FunctionDelegate,
        Array,
        ArrayRow,
        Expression,
        Operand,
        Argument,
        OperatorPrefix,
        OperatorInfix,
        OperatorPostfix,
        Whitespace,
        Exception
    }
}
