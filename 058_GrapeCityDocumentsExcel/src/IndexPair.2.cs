/*
 * Mutable pair of integer fields; the default value has both set to zero.
 */
namespace GrapeCity.Documents.Excel
{
    internal struct IndexPair
    {
        public int First;
        public int Second;
    }
}
