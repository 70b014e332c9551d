/*
 * Overlays a token's type and subtype as the two bytes of one 16-bit value, so a pair can be
 * compared as a single number. Explicit layout puts TokenType at offset 0 and TokenSubType at
 * offset 1, and both enums are byte-sized.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace GrapeCity.CalcEngine
{
    [DebuggerDisplay("{Type} - {SubType}")]
    [StructLayout(LayoutKind.Explicit)]
    struct PairTokenType
    {
        [FieldOffset(0)]
        public TokenType Type;
        [FieldOffset(1)]
        public TokenSubType SubType;

        // Pairs the parser compares Token.CombineTokenType with (type in the low byte, subtype in the high one).
        internal const ushort Colon = (ushort)TokenType.OperatorInfix | ((ushort)TokenSubType.Range << 8);
        /// <summary>
        /// Intersect is 80, so this pair is 10 | 80 &lt;&lt; 8 = 20490, with OperatorInfix being
        /// 10.
        /// </summary>
        internal const ushort Intersect = (ushort)TokenType.OperatorInfix | ((ushort)TokenSubType.Intersect << 8);
        internal const ushort InvalidAfterWhitespace = (ushort)TokenType.OperatorPostfix | ((ushort)TokenSubType.Anchor << 8);
        /// <summary>
        /// StructuredReference is 0 and Table follows IS_RowHeaders (32) as 33, so this pair is 33
        /// &lt;&lt; 8 = 8448.
        /// </summary>
        internal const ushort StructuredReference_Operand = (ushort)TokenType.StructuredReference | ((ushort)TokenSubType.Table << 8);
    }
}
