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

        // Other names the spreadsheet engine (154) gives the flags above.
        BubbleableFlags = BubbleFlagsMask,
        ContainsAbsoluteRef = AbsoluteReference,
        ContainsRelativeReference = RelativeReference,
        ContainsDefinedName = DefinedName,
        HasDefinedName = DefinedName,
        HasNameReference = DefinedName,
        HasName = DefinedName, // 046's CalcEngineExtension: the children "flagged as containing a name"
        NameReference = DefinedName,
        Name = DefinedName,
        ContainsStructure = StructuredReference,
        ContainerStructured = StructuredReference,
        Structured = StructuredReference,
        HasStructuredReference = StructuredReference,
        STRUCTURE_REFERENCE = StructuredReference,
        External = ExternalReference,
        HasExternalReference = ExternalReference,
        ReferToExternalWorkbook = ExternalReference,
        IsVolatile = Volatile,
        IncompletedExpr = Uncompleted,
        ArrayConstant = ArrayConstants,
        CONTAINS_ARRAY = ArrayConstants,
        CircularReference = IsCalculatingCircularReference,
        IsDependent = ContainsDependency,
        HasImplicitIntersectionOperator = ImplicitIntersectionOperatorAdded,
        HasImplicitIntersection = ImplicitIntersectionOperatorAdded,
        Defined = DefinedName,
        UNDEFINED_NAMED_EXPRESSION = UndefinedName,
        HAS_TABLES_COLUMNS = StructuredReference,
        TableReference = StructuredReference,
        TableCalculatedColumnReference = StructuredReference,
        ExternalSheetName = ExternalReference,
        // Other names it gives the returned value type (one code in bits 59..62, compared with ==).
        ReturnTypeMask = ValueTypeMask,
        ReferenceType = Reference,
        ReferenceType3D = Reference3D,
        ArrayType = Array,
        STRING_TYPE = Text,
        DATE_TYPE = Date,
        TIME_TYPE = Time,
        DATETIME_TYPES = Date,
        ReturnTypeRangeReference = Reference,
        ReturnTypePrimitiveValue = Variant,
        ReferenceAllowed = Reference,
        ValueAllowed = Variant,
        MultiCellAllowed = MultiReference,
        ArrayAllowed = Array,
        ExcelReferenceAllowed = ReferenceSource,
        MULTIPLE_REFERENCE = MultiReference,
        HAS_MULTIPLE_REFERENCE_ONLY = MultiReference,
        Range3Dim = Reference3D,
        // Flags of its own nodes, in the bits left free above.
        IntersectConstant = 1L << 23,
        IsRebuilding = 1L << 31,
        IsIdBased = 1L << 38,
        // Table.InsertMoveColumns: a calculated column that refers forward holds table ids (mapped back before Move, as Table.MoveRowsRemoveColumns does for IsIdBased).
        TableCalculatedColumnSpForwardReference = IsIdBased,
        // TableColumn: an expression holding table ids, mapped back to the table objects before it is unparsed (as Table.MoveRowsRemoveColumns does).
        DeletedId = IsIdBased,
        AlwaysDependent = 1L << 39,
        ReferencingMappedObject = 1L << 40,
        ContainsStructuredItemSpecifier = 1L << 41,
        HasReference = 1L << 42,
        IsArrayContent = 1L << 43,
        IsRequiredExternalWorkbook = 1L << 44,
        LocalVariable = 1L << 45,
        NeedNewNodeBuilt = 1L << 46,
        NotSingleSpecialCell = 1L << 47,
        RefactoringWillNestArrayFormula = 1L << 48,
        AdjustOnCopy = 1L << 49,
        CalculationFlag = 1L << 50,
        CurrentSheet = 1L << 51,
        DataConsumer = 1L << 52,
        DeferResolving = 1L << 53,
        ExternalReferenceSource = 1L << 54,
        ForceSpilledReference = 1L << 55,
        Function = 1L << 56,
        Indeterminate = 1L << 57,
        IsDynamicArrayReference = 1L << 58,
        // DefinedNameExpression (154): set on an external variable's name node whose variable has a dependency and cleared
        // there under its other name with NeedNewNodeBuilt; the one bit no other name holds.
        ContainsDelegate = unchecked((long)(1UL << 63)),
        IsExternalVariable = ContainsDelegate,
        // ColumnData (154): volatile itself or through a name, INDIRECT and the like.
        DirectlyOrIndirectlyDependsOnVolatileFunction = Volatile | UnobviousVolatile,
        // The workbook reference constants' Equals (154) test the Constant bit every ConstantExpression carries.
        Evaluateable = Constant,
        Values = Constant,
        // ExpressionView (154): the bits that make a value depend on the cells it reads (Expression.DEPENDENCY_FLAGS).
        CellDependencyFlags = RelativeReference | AbsoluteReference | DefinedName | StructuredReference | ContainsDependency,
        // BaseIfVolatileFunctionExpression tests (flags & SingleCellReferenceMask) == RequireSingleCellReference and no file sets
        // either: both share the bit of CalculationFlag, which no file sets either, so the test stays false (0 would make it true).
        SingleCellReferenceMask = CalculationFlag,
        RequireSingleCellReference = CalculationFlag,

        // Names with no bit left (every bit above is named). Each is only set, only cleared, or only tested with != 0 / == 0,
        // so 0 gives the result a bit of its own would.
        IsGeneric = 0, // set by ArrayFormulaExpression and read by no file
        KeepWhitespace = 0, // set by ArrayFormulaExpression and read by no file
        CannotBeCalculatedDynamically = 0, // set by RTDFunction and read by no file
        NoImplicitIntersection = 0, // set by TrendFunctionExpression.GuessReturnTypeCore and read by no file
        SingleAllowed = 0, // set by TrendFunctionExpression.GuessReturnTypeCore and read by no file
        EvaluateWhenLoading = 0, // set by PivotCacheFieldExpression and read by no file
        PivotStructuredExpression = 0, // set by PivotCalculatedItemExpression and read by no file
        ExactReferenceMask = 0, // cleared by BaseIfFunctionExpression and set by no file
        MayHaveRangeReference = 0, // read by ArrayFormulaExpression and set by no file: 0 reads as a bit never set
        HasNonPrimitiveValue = 0, // read by ArrayFormulaExpression and set by no file: 0 reads as a bit never set
        VALUES = 0, // read by DependentCellsData and set by no file: 0 reads as a bit never set
        VariableSource = 0, // read by ExternalVariableCalcNode and set by no file: 0 reads as a bit never set
        IsRef = 0, // read by CalculationEngine.Retargeting and set by no file: 0 reads as a bit never set
        Has3DReferenceSource = 0, // read by CalculationEngine.Retargeting and set by no file: 0 reads as a bit never set
        Indirect = 0, // read by CalculationEngine.ExpressionRanges and set by no file: 0 reads as a bit never set
        ReferenceBoundary = 0, // read by CalculationEngine.ExpressionRanges and set by no file: 0 reads as a bit never set
        ReferenceNeedUpdating = 0, // read by CalculationEngine.AdjustExpressions (AffectedExprFlags) and set by no file: 0 reads as a bit never set
        PermanentName = 0, // read by CalculationEngine.AdjustExpressions and set by no file: 0 reads as a bit never set
        Operator = 0, // read by CalculationEngine_sync and set by no file: 0 reads as a bit never set
        Formula = 0, // read by ChartHelper and set by no file: 0 reads as a bit never set
        ReturnsObject = 0, // read by ColumnData.Export and set by no file: 0 reads as a bit never set
        HasRelativeName = 0, // read by ColumnData.Export and set by no file: 0 reads as a bit never set
        HasDataTable = 0, // read by ColumnData.Export and set by no file: 0 reads as a bit never set
        HasSheetReference = 0, // read by ColumnData.Export and set by no file: 0 reads as a bit never set
        RequireExchangeableFormula = 0, // read by ColumnData.Export and set by no file: 0 reads as a bit never set
        HasRangeReference = 0, // read by ColumnData.Export and set by no file: 0 reads as a bit never set
        HasDependencyRangeManager = 0, // read by ColumnData.DataEntry and set by no file: 0 reads as a bit never set
        MergedCell = 0, // read by AutoSumCommand and set by no file: 0 reads as a bit never set
        BigDirtyBit = 0, // read by TableActionsCommand (AffectedExprFlags) and set by no file: 0 reads as a bit never set
        ValueDirtyBit = 0, // read by TableActionsCommand (AffectedExprFlags) and set by no file: 0 reads as a bit never set
        ValueInitializedBit = 0, // read by TableActionsCommand (AffectedExprFlags) and set by no file: 0 reads as a bit never set
        IdentifierResolved = 0, // read by TableActionsCommand (AffectedExprFlags) and set by no file: 0 reads as a bit never set
        CONCATENATE = 0, // read by DataValidations and set by no file: 0 reads as a bit never set
        CurrentWorkbook = 0, // read by DefinedName and set by no file: 0 reads as a bit never set
        SourceDependent = 0, // read by DefinedName and set by no file: 0 reads as a bit never set
        CellInformationDependent = 0, // read by DefinedName and set by no file: 0 reads as a bit never set
        Compatibility = 0, // read by ExpressionRange and set by no file: 0 reads as a bit never set
    }
}
