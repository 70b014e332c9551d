using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    internal partial class EncodingTable
    {
        /// <summary>
        /// Maps glyph names to characters; a static readonly field, so the reference is set once
        /// per process and shared by every caller.
        /// </summary>
        private static readonly Dictionary<string, char> GlyphToCharMap;
        /// <summary>
        /// Six predefined encodings exposed as shared static instances; readonly fixes each
        /// reference.
        /// </summary>
        public static readonly EncodingTable Primary;
        public static readonly EncodingTable Secondary;
        public static readonly EncodingTable Tertiary;
        public static readonly EncodingTable Quaternary;
        public static readonly EncodingTable Quinary;
        public static readonly EncodingTable Senary;
    }
}
