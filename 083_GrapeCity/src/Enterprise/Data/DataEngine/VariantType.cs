/*
 * Kinds of value a Variant can hold, starting at Null as zero; the enum is serializable.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine
{
    [Serializable]
    public enum VariantType
    {
        Null,
        Bool,
        Int32,
        Int64,
        UInt64,
        Enum,
        Float,
        Double,
        Decimal,
        TimeSpan,
        Date,
        Object,
        String
    }
}
