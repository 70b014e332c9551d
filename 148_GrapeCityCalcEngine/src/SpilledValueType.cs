using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// This enum is deprecated.<para></para>
    /// This enum is obsolete in favor of PrimitiveValueType and will be removed in a future release.
    /// </summary>
    public enum SpilledValueType : byte
    {
        /// <summary>
        /// These numbers equal the same-named ValueType members, for example Number = 4.
        /// </summary>
        Number = 4,
        Logical = 2,
        Error = 1,
        Text = 3,
        DateTime = 5,
        TimeSpan = 6,
        Empty = 0,
    }
}
