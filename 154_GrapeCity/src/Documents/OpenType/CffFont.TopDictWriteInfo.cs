/*
 * Scratch records filled while Write emits the top and font dictionaries. They hold the writer
 * positions of placeholder values that are patched once the data they refer to has been placed.
 */
namespace GrapeCity.Documents.OpenType
{
    public partial class CffFont
    {
        class PrivateOffsetInfo
        {
            /// <summary>
            /// Position of the 16-bit private-dictionary size placeholder.
            /// </summary>
            public int PrivateOffset;
            /// <summary>
            /// Position of the 32-bit private-dictionary offset placeholder, or -1 when the font
            /// dictionary has no Private entry.
            /// </summary>
            public int SubrsOffset;
            /// <summary>
            /// Whether any kept glyph uses this font dictionary; an unused one gets a zero-size
            /// private dictionary.
            /// </summary>
            public bool IsUsed;
        }

        class TopDictWriteInfo
        {
            public PrivateOffsetInfo[] fontDictInfos;
            public int charStringsOffset;
            public int fdArrayOffset;
            public int fdSelectOffset;
        }
    }
}
