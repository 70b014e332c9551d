/*
 * Code and bit-length pair; the inflater sets CodeLength from block headers.
 */
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal struct CodeLengthEntry
    {
        public int Code;
        public int CodeLength;
    }
}
