/*
 * Plain holder of section settings: cCols, SectionBreak, PageNumberX, PageNumberY and pgnFormat.
 */
namespace DataDynamics.EvviRio.Decoder
{
    internal class SectionProperties
    {
        public int cCols;
        public SBK SectionBreak;
        public int PageNumberX;
        public int PageNumberY;
        public PGN pgnFormat;
    }
}
