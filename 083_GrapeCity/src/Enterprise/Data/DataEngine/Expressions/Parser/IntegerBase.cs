/*
 * Number base of an integer literal: decimal, octal or hexadecimal.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser
{
    internal enum IntegerBase
    {
        Decimal,
        Octal,
        Hexadecimal
    }
}
