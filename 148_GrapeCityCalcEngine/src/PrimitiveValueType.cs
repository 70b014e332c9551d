using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Each member takes its number from ValueType, so casting between the two keeps the meaning.
    /// ValueType.Integer has no counterpart here.
    /// </summary>
    public enum PrimitiveValueType : byte
    {
        // PrimaryData
        Empty = ValueType.Empty,
        Error = ValueType.Error,
        Logical = ValueType.Logical,
        Text = ValueType.Text,
        Number = ValueType.Number,
        DateTime = ValueType.DateTime,
        TimeSpan = ValueType.TimeSpan,

        //SecondaryData
        Image = ValueType.Image,
        Object = ValueType.Object,
    }
}
