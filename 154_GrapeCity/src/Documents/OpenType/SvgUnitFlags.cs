using System;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Unit flags. Flag2And4 is the combination 2 | 4 = 6, not a separate bit.
    /// </summary>
    [Flags]
    internal enum SvgUnitFlags
    {
        None = 0,
        Flag1 = 1,
        Flag2 = 1 << 1,
        Flag4 = 1 << 2,
        Flag2And4 = 1 << 1 | 1 << 2,
        Flag8 = 1 << 3,
        Flag256 = 1 << 8,
        // Other names of the members above, as their callers write them.
        Auto = Flag1,
        AllowAutoOrAutoReverse = Flag1,
        Width = Flag2,
        Height = Flag4,
        Both = Flag2And4,
        Dimension = Flag8,
        f = Flag8,
        Overridable = Flag256,
    }
}
