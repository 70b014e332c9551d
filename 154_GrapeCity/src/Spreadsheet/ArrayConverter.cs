/*
 * Lets one array reference be viewed as an array of another element type: every field sits at
 * offset 0, so storing a double[] in DoubleArray and reading Int64Array gives the same array
 * object under the other type, with no copy.
 */
using System;
using System.Runtime.InteropServices;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Explicit layout is what makes the fields overlap; otherwise each would be a separate
    /// reference.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct ArrayConverter
    {
        [FieldOffset(0)]
        public double[] DoubleArray;
        [FieldOffset(0)]
        public long[] Int64Array;
        [FieldOffset(0)]
        public ulong[] UInt64Array;
        [FieldOffset(0)]
        public DateTime[] DateTimeArray;
        [FieldOffset(0)]
        public TimeSpan[] TimespanArray;
        [FieldOffset(0)]
        public Int32[] Int32Array;
        [FieldOffset(0)]
        public UInt32[] UInt32Array;
        [FieldOffset(0)]
        public float[] FloatArray;
        [FieldOffset(0)]
        public Int16[] Int16Array;
        [FieldOffset(0)]
        public UInt16[] UInt16Array;
        [FieldOffset(0)]
        public char[] CharArray;
        [FieldOffset(0)]
        public byte[] ByteArray;
        [FieldOffset(0)]
        public sbyte[] SByteArray;
        [FieldOffset(0)]
        public bool[] BooleanArray;
        [FieldOffset(0)]
        public CalcError[] CalcErrorArray;

    }
}
