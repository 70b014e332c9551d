/*
 * Start and end integers that both default to -1; Clone is a member copy.
 */
namespace GrapeCity.Documents.Excel
{
    internal class RangeBounds
    {

        public int Start=-1;
        public int End = -1;

        public RangeBounds Clone()
        {
            return (RangeBounds)MemberwiseClone();
        }
    }
}
