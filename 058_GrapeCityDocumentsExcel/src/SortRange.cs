/*
 * Start, end and step integers, each -1 by default; Clone is a plain member copy.
 */
namespace GrapeCity.Documents.Excel
{
    internal class SortRange
    {
        public int Start=-1;
        public int End=-1;
        public int Step=-1;


        public SortRange Clone()
        {
            return (SortRange)MemberwiseClone();
        }
    }
}
