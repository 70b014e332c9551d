using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// This enum is deprecated.<para></para>
    /// This enum is obsolete in favor of PrimitiveValueType and will be removed in a future release.
    /// </summary>
    public enum ValueType : byte
    {
        // PrimaryData
        Empty,
        /// <summary>
        /// Empty through TimeSpan are shared by number with PrimitiveValueType and
        /// SpilledValueType.
        /// </summary>
        Error,
        Logical,
        Text,
        Number,
        DateTime,
        TimeSpan,
        Integer,
        Image,

        // SecondaryData
        Delegate = 14,
        Object = 15,
        ValuesArray = 16,
        ArrayReference = 17,
        Reference = 18,
        AdjustableReference = 19,
        MultiReference = 20,
        Reference3D = 21,
    }
}
