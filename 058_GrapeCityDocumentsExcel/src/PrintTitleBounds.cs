/*
 * Holds inclusive title and tail index spans; -1 marks no span.
 */
namespace GrapeCity.Documents.Excel
{
    internal class PrintTitleBounds
    {
        public int TitleStart = -1;
        public int TitleEnd = -1;
        public int TailStart = -1;
        public int TailEnd = -1;
    }
}
