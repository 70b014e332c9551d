/*
 * Attribute targets as bit flags, so several can be combined.
 */
using System;

namespace GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Attributes {
    [Flags]
    internal enum AttributeTypes {
        Regular = 0x01,
        Module = 0x02,
        Assembly = 0x04,
    }
}
