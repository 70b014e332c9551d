/*
 * Categories a function can belong to, stored in one byte. Custom is declared first, so it takes
 * the value 0 and is the default of the type.
 */
using System;

namespace GrapeCity.CalcEngine
{
    public enum FunctionCategory : byte
    {
        Custom,
        Financial,
        DateTime,
        MathTrigonometry,
        Statistical,
        LookupReference,
        Database,
        Text,
        Logical,
        Information,
        Engineering,
        Cube,
        Compatibility,
        Web,
    }
}
