using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// How a formula depends on one of its precedent ranges (see <see cref="PrecedentNode"/>).
    /// </summary>
    [Flags]
    public enum PrecedentFlags : long
    {
        None = 0,
        Adjustable = 0x1,
        AbsoluteReference = 0x2,
        RelativeReference = 0x4,
        SpilledArray = 0x8,
        ValueDependent = 0x10,
        ReferenceOnly = 0x20,
        AffectNoData = 0x40,
        AffectToDependencies = 0x80,
        AnchorCell = 0x100,
        NotAllowRangeDependency = 0x200,
        PartOfLeftFormula = 0x400,
        StructuredDependencies = 0x800,
        DataTable = 0x1000,
        RowVisibility = 0x2000,
        ColumnVisibility = 0x4000,
        NoImplicitIntersection = 0x8000,
        Unknown0x10000 = 0x10000,
        CaseSensitiveReference = 0x20000,
        // Flags the spreadsheet engine (154) sets and tests besides the ones above (bits 18 on; hence the long).
        Address = 1L << 18,
        Area = 1L << 19,
        ArrayEdgeReference = 1L << 20,
        AutoFilter = 1L << 21,
        ByArray = 1L << 22,
        Chart = 1L << 23,
        ClearableSpilledRange = 1L << 24,
        ColumnAllRowRange = 1L << 25,
        ColumnVisibility_VirtualToFalse = 1L << 26,
        ConditionalFormat = 1L << 27,
        ContentsReference2 = 1L << 28,
        ContextRow = 1L << 29,
        Default = 1L << 30,
        DynamicArray = 1L << 31,
        ElementReference = 1L << 32,
        ExternalRange = 1L << 33,
        FirstSpilledRange = 1L << 34,
        Formatting = 1L << 35,
        FormulaSpilledArray = 1L << 36,
        HasName = 1L << 37,
        IgnoreError = 1L << 38,
        IgnoreName = 1L << 39,
        Indirect = 1L << 40,
        IndirectArrays = 1L << 41,
        IsNeededToBeRecalculated = 1L << 42,
        MultiRow = 1L << 43,
        NormalPrecedent = 1L << 44,
        Paint = 1L << 45,
        PaintAdvise = 1L << 46,
        PaintAdvise_Virtual = 1L << 47,
        RangeCell = 1L << 48,
        RecalculateOnColumnWidthChange = 1L << 49,
        ReferringIsNotDependentWhenStructuralChanged = 1L << 50,
        RowAllColumnRange = 1L << 51,
        RowVisibility_VirtualToFalse = 1L << 52,
        Screen = 1L << 53,
        Spilled = 1L << 54,
        SpilledRange = 1L << 55,
        Table = 1L << 56,
        TableProtection = 1L << 57,
        UpdateUI = 1L << 58,
        ValueReference = 1L << 59,
        Volatile = 1L << 60,
        VolatileFormula = 1L << 61,
        // The precedent-node flags (154 also names them PrecedentNodeFlags) that a defined name's rebuild tests.
        IsDelegate = 1L << 62,
        IsRootNode = unchecked((long)(1UL << 63)),
        // No bit left for these (all 64 are named); only tested with != 0, so 0 reads as a bit never set.
        ToFormula = 0, // read by CalculationEngine.AdjustFormulas and set by no file
        ContainsVolatileFunctionArg = 0, // read by CalculationEngine.AdjustFormulas and set by no file
    }
}
