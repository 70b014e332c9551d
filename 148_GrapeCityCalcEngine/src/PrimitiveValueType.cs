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

        // Other names the spreadsheet engine (154) gives the kinds above, and kinds of ValueType it tests for.
        Date = DateTime,
        Time = TimeSpan,
        String = Text,
        Double = Number,
        Boolean = Logical,
        Missing = ValueType.Missing,
        Unknown = ValueType.Unknown,
        CustomValue = ValueType.CustomValue,
        Array = ValueType.ValuesArray,
        // The visual functions' (030) names of an object value and an error.
        ObjectData = Object,
        Err = Error,
        // Kinds the spreadsheet engine's (154) callers test for and that no value takes.
        Any = 200,
        Void = 201,
        ConcreteText = 202,
    }
}
