/*
 * Byte entry kinds running from Invalid at 0 to Root at 5.
 */
using System.IO;

namespace GrapeCity.CompoundDocument.Managed
{
    internal enum EntryType : byte
    {
        Invalid = 0,
        Storage = 1,
        Stream = 2,
        LockBytes = 3,
        Property = 4,
        Root = 5
    }
}
