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

        // Other names of the kinds above: bounds of the non-primitive kinds and the reference kinds.
        ArrayBase = ValuesArray,
        Range = ValuesArray,
        ReadOnlyRange = ValuesArray,
        List = ValuesArray,
        SourceReference = Reference,
        RangeReference = AdjustableReference,
        ReferenceWithSource = AdjustableReference,
        Array = AdjustableReference,
        // Other names the spreadsheet engine (154) gives the kinds above.
        None = Empty,
        Null = Empty,
        Blank = Empty,
        Boolean = Logical,
        String = Text,
        Double = Number,
        Date = DateTime,
        Time = TimeSpan,
        Int32 = Integer,
        Ref = Reference,
        MultipleReference = MultiReference,
        MultiRef = MultiReference,
        MultiReferences = MultiReference,
        ReferenceMulti = MultiReference,
        // Kinds that the callers test for and that no value of this engine takes.
        Decimal = 9,
        Name = 10,
        Missing = 11,
        Literal = 13,
        IndirectReference = 22,
        ReferencesArray = 23,
        FunctionReference = 24,
        ReferenceList = 25,
        SingleCells = 26,
        SingleCellsRebuild = 27,
        PrimitiveArray = 28,
        ArrayFormula = 29,
        FlatArray = 30,
    }
}
