using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Flags of an expression node. The low bits match <see cref="FunctionAttributes"/> (a function's
    /// attributes are cast to these flags); bits 59 to 62 hold the returned value type as one code
    /// (<see cref="ValueTypeMask"/>), so types are compared with ==, never tested bit by bit.
    /// </summary>
    [Flags]
    public enum ExpressionFlags : long
    {
        None = 0,

        // Bits shared with FunctionAttributes.
        IsSingleCellFormula = 1L << 0,
        Volatile = 1L << 1,
        Constant = 1L << 2,
        Async = 1L << 11,
        Spillable = 1L << 22,

        // Bits that bubble up from the arguments to the enclosing node (BubbleFlagsMask).
        RelativeReference = 1L << 3,
        AbsoluteReference = 1L << 4,
        MixedReference = RelativeReference | AbsoluteReference,
        DefinedName = 1L << 5,
        StructuredReference = 1L << 7,
        ExternalReference = 1L << 8,
        StructuredWorksheetReference = 1L << 9,
        ContainsDependency = 1L << 10,
        UndefinedName = 1L << 12,
        Hyperlink = 1L << 13,
        UnobviousVolatile = 1L << 14,
        AggregateFunctions = 1L << 15,
        XlwsFunction = 1L << 17,
        Unstable = 1L << 18,
        EvaluatedNameValue = 1L << 20,
        LiveArray = 1L << 21,
        DynamicArrayFunction = 1L << 24,
        PublishedAsync = 1L << 25,
        Cacheable = 1L << 28,
        EvaluateFunction = 1L << 30,

        BubbleFlagsMask = Volatile | RelativeReference | AbsoluteReference | DefinedName | StructuredReference
            | ExternalReference | StructuredWorksheetReference | ContainsDependency | Async | UndefinedName | Hyperlink
            | UnobviousVolatile | AggregateFunctions | Unstable | LiveArray,

        MoveableReferenceOrContainsExternal = RelativeReference | AbsoluteReference | DefinedName | StructuredReference
            | ExternalReference | StructuredWorksheetReference | ContainsDependency,

        // Bits of the node itself.
        Detached = 1L << 6,
        Uncompleted = 1L << 16,
        DataReferenceSource = 1L << 19,
        IsCalculatingCircularReference = 1L << 26,
        InvalidSyntax = 1L << 27,
        SimpleExpression = 1L << 29,
        ArrayConstants = 1L << 32,
        ReferenceOperators = 1L << 33,
        RangeOperator = 1L << 34,
        ImplicitIntersectionOperatorAdded = 1L << 35,
        AutoFormatting = 1L << 36,

        // Returned value type: one code in bits 59..62.
        ValueTypeMask = 0x7800000000000000L,
        Number = 0x0800000000000000L,
        Text = 0x1000000000000000L,
        Error = 0x1800000000000000L,
        Date = 0x2000000000000000L,
        Time = 0x2800000000000000L,
        Reference = 0x3000000000000000L,
        CellReference = Reference,
        Array = 0x3800000000000000L,
        Variant = 0x4000000000000000L,
        ReferenceSource = 0x4800000000000000L,
        MultiReference = 0x5000000000000000L,
        SpilledArray = 0x5800000000000000L,
        Empty = 0x6000000000000000L,
        Reference3D = (1L << 37) | Reference,
    }
}
