/*
 * Stores a piece of text with unsigned start and end indices.
 */
namespace GrapeCity.Documents.Excel
{
    class PhoneticSegment
    {
        public string Text;
        public uint StartIndex;
        public uint EndIndex;
    }
}
