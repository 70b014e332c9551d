/*
 * Lists compound-file storage element kinds, numbered 0 through 5.
 */
using GrapeCity.Native;

namespace GrapeCity.IO.CompoundFile
{
    internal enum StgType
    {
        StgInvalid,
        StgStorage,
        StgStream,
        StgLockbytes,
        StgProperty,
        StgRoot
    }
}
