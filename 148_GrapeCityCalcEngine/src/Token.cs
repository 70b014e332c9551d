/*
 * Holds one parsed token: its kind, its span in the formula text and a payload, using explicit
 * offsets so several fields share storage.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace GrapeCity.CalcEngine
{
    [DebuggerDisplay("{Type} - {SubType}")]
    [StructLayout(LayoutKind.Explicit)]
    internal struct Token
    {
        [FieldOffset(0)] public TokenType Type;
        [FieldOffset(1)] public TokenSubType SubType;
        /// <summary>
        /// Shares offset 0 with Type and SubType, so writing it changes them.
        /// </summary>
        [FieldOffset(0)] public ushort CombineTokenType;
        [FieldOffset(0)] public PairTokenType PairTokenType;
        [FieldOffset(4)] public int Index;
        [FieldOffset(8)] public int Length;
        [FieldOffset(12)] public int Value;
        [FieldOffset(16)] public int InputNameIndex;
        [FieldOffset(20)] public bool InInputNameFuncDirect;
        /// <summary>
        /// Overlaps Value and InputNameIndex, so setting one overwrites the others.
        /// </summary>
        [FieldOffset(12)] public double DoubleValue;

        [FieldOffset(24)]
        public Function Function;

        [FieldOffset(32)]
        public string PrefixWhitespace;

        /// <summary>
        /// Inclusive end: Index 5 with Length 3 gives 7, while IndexRight gives 8.
        /// </summary>
        public int Index2 => Index + Length - 1;

        public int IndexRight => Index + Length;
    }
}
