/*
 * Holds the literal and distance trees that the inflater's decoder walks.
 */
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal sealed class HuffmanTables
    {
        internal HuffmanNode LiteralTable;
        internal HuffmanNode DistanceTable;
    }
}
