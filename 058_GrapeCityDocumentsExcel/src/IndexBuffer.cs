/*
 * Holder for an int array together with its size, offset and sorted flag.
 */
namespace GrapeCity.Documents.Excel
{
    internal class IndexBuffer
    {
        public int Size ;
        public bool IsSorted;
        public int Offset;
        public int[] Buffer;
    }
}
