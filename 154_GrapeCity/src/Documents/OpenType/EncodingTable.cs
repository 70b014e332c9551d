/*
 * Exposes six shared EncodingTable instances as static read-only fields, which can be assigned
 * only during the class's type initialization and stay fixed afterward.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    internal partial class EncodingTable
    {
        public static readonly EncodingTable Primary;
        public static readonly EncodingTable Secondary;
        public static readonly EncodingTable Tertiary;
        public static readonly EncodingTable Quaternary;
        public static readonly EncodingTable Quinary;
        public static readonly EncodingTable Senary;
    }
}
