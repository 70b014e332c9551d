using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Exactly 2 bytes. Type is at byte 0 and SubType at byte 1, which works only while both enums
    /// stay byte-sized.
    /// </summary>
    [DebuggerDisplay("{Type} - {SubType}")]
    [StructLayout(LayoutKind.Explicit)]
    struct PairTokenType
    {
        /// <summary>
        /// Widening TokenType would make it overlap SubType.
        /// </summary>
        [FieldOffset(0)]
        public TokenType Type;
        [FieldOffset(1)]
        public TokenSubType SubType;
    }
}
