/*
 * Kinds of sector in a compound file, from Normal to Directory.
 */
namespace GrapeCity.IO.CompoundFile
{
    enum SectorType
    {
        Normal,
        Mini,
        FAT,
        DIFAT,
        RangeLockSector,
        Directory,
    }
}
