/*
 * Byte-sized object type codes; Unknown, Unallocated and UnknownOrUnallocated all share the value
 * zero.
 */
namespace GrapeCity.CompoundDocument.DorviNix
{
    internal enum FatObjectType : byte
    {
        Unknown = 0x00,
        Unallocated = 0x00,
        UnknownOrUnallocated = 0x00,
        StorageObject = 0x01,
        StreamObject = 0x02,
        RootStorageObject = 0x05
    }
}
