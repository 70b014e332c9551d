/*
 * Attribute targets as bit flags, so Regular, Module and Assembly can be combined.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser
{
    [Flags]
    internal enum AttributeTypes
    {
        Regular = 0x1,
        Module = 0x2,
        Assembly = 0x4
    }
}
