/*
 * Built-in value types the parser knows, from Boolean and numeric kinds through Date, Char, String
 * and Object.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser
{
    internal enum IntrinsicType
    {
        Boolean,
        Byte,
        Short,
        Integer,
        Long,
        Decimal,
        Single,
        Double,
        Date,
        Char,
        String,
        Object
    }
}
