namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies the node type of a <see cref="T:GrapeCity.CalcEngine.CalcExpression"/> object.
  /// </summary>
  internal enum ExpressionTypes : short
  {
    /// <summary>
    /// Represents an empty node.
    /// </summary>
    Empty = 0,
    /// <summary>
    /// Represents a logical node.
    /// </summary>
    Boolean = 1,
    /// <summary>
    /// Represents an error node.
    /// </summary>
    CalcError = 2,
    /// <summary>
    /// Represents an integer node.
    /// </summary>
    Integer = 3,
    /// <summary>
    /// Represents a string node.
    /// </summary>
    String = 4,
    /// <summary>
    /// Represents a real node.
    /// </summary>
    Double = 5,
    /// <summary>
    /// Represents a variant node.
    /// </summary>
    Variant = 6,
    #region relational operators
    /// <summary>
    /// &lt;
    /// </summary>
    LessThan = 7,
    /// <summary>
    /// &lt;=
    /// </summary>
    LessThanOrEquals = 8,
    /// <summary>
    /// &gt;
    /// </summary>
    GreaterThan = 9,
    /// <summary>
    /// &gt;=
    /// </summary>
    GreaterThanOrEquals = 10,
    /// <summary>
    /// &lt;&gt;
    /// </summary>
    DoesNotEquals = 11,
    /// <summary>
    /// =
    /// </summary>
    Equals = 12,
    #endregion
    #region binary operators
    /// <summary>
    /// +
    /// </summary>
    Add = 13,
    /// <summary>
    /// -
    /// </summary>
    Subtract = 14,
    /// <summary>
    /// *
    /// </summary>
    Multiply = 15,
    /// <summary>
    /// /
    /// </summary>
    Divide = 16,
    /// <summary>
    /// ^
    /// </summary>
    Exponent = 17,
    /// <summary>
    /// &amp;
    /// </summary>
    Concat = 18,
    #endregion
    #region reference operators
    /// <summary>
    /// A1:B1 C1:D5
    /// </summary>
    IntersectOperator = 19,
    /// <summary>
    /// A1:B1, C1:D5
    /// </summary>
    UnionOperator = 20,
    /// <summary>
    /// A1:B1:C1:D5
    /// </summary>
    RangeOperator = 21,
    /// <summary>
    ///    SHEET1!A1:B1:D5
    /// </summary>
    Reference3DOperator = 22,
    /// <summary>
    /// Values 19 to 23 are the reference operators. A range check on this block must include
    /// SourceOperator at 23.
    /// </summary>
    SourceOperator = 23, // 0x00000017
    #endregion
    /// <summary>
    /// Missing (24) lies between the operator blocks, so it is not part of any region's range.
    /// </summary>
    Missing = 24, // 0x00000018
    /// <summary>
    /// %
    /// </summary>
    Percentage = 25, // 0x00000019
    /// <summary>
    /// SpilledAnchor is 26, placed between Percentage and ImplicitIntersection.
    /// </summary>
    SpilledAnchor = 26, // 0x0000001A
    /// <summary>
    /// @
    /// </summary>
    ImplicitIntersection = 27, // 0x0000001B
    #region monadic operators
    /// <summary>
    /// +
    /// </summary>
    Plus = 28, // 0x0000001C
    /// <summary>
    /// -
    /// </summary>
    Negate = 29, // 0x0000001D
    #endregion
    /// <summary>
    /// Represents the active worksheet
    /// </summary>
    ActiveSheet = 30, // 0x0000001E
    /// <summary>
    /// (x)
    /// </summary>
    Parentheses = 31, // 0x0000001F
    /// <summary>
    /// Represents a function node.
    /// </summary>
    Function = 32, // 0x00000020
    /// <summary>
    /// Represents a node containing the delegate object to call.
    /// </summary>
    Delegate = 33, // 0x00000021
    /// <summary>
    /// {1,2;3,4}
    /// </summary>
    ArrayConstants = 34, // 0x00000022
    /// <summary>
    /// Array formula.
    /// </summary>
    ArrayFormula = 35, // 0x00000023
    /// <summary>
    /// TableFormula (36) comes right before the reference block, which starts at CellReference =
    /// 37.
    /// </summary>
    TableFormula = 36, // 0x00000024
    #region reference
    /// <summary>
    /// Represents an <see cref="T:GrapeCity.Excel.XLRelativePtg"/> object.
    /// </summary>
    CellReference = 37, // 0x00000025
    /// <summary>
    /// Represents an <see cref="T:GrapeCity.Excel.XLReferences"/> object.
    /// </summary>
    RangeReference = 38, // 0x00000026
    /// <summary>
    /// Represents an <see cref="T:GrapeCity.Excel.Areas3DPtg"/> object.
    /// </summary>
    ReferenceSource = 39, // 0x00000027
    /// <summary>
    /// Refers to entire or specific parts of an Excel Table.
    /// </summary>
    /// <remarks>For example: Table1[[Column1]:[Column2]] or Table1[Column1]</remarks>
    StructuredReference = 40, // 0x00000028
    /// <summary>
    /// StructuredWorksheet (41) is the last member of the reference block, which spans 37 to 41.
    /// </summary>
    StructuredWorksheet = 41, // 0x00000029
    #endregion
    /// <summary>
    /// Represents an <see cref="T:GrapeCity.Excel.XLName"/> object.
    /// </summary>
    DefinedName = 42, // 0x0000002A
    /// <summary>
    /// Function name that is found while evaluation. Unlike other node types DefinedName cannot
    /// be calculated at compile time.
    /// </summary>
    EvaluatedName = 43, // 0x0000002B
    /// <summary>
    /// Represents an <see cref="T:GrapeCity.CalcEngine.XLNameX"/> object.
    /// </summary>
    FieldName = 44, // 0x0000002C
    /// <summary>
    /// Represents a <see cref="T:GrapeCity.CalcEngine.EtaLambdaFunction"/> object.
    /// </summary>
    EtaLambdaFunction = 45, // 0x0000002D
    /// <summary>
    /// The three TrimRefs values follow the same order as the _TRO members of BuiltinFunction:
    /// leading, trailing, all.
    /// </summary>
    TrimRefsLeading = 46, // 0x0000002E
    TrimRefsTrailing = 47, // 0x0000002F
    TrimRefsAll = 48, // 0x00000030
    /// <summary>
    /// Unknown is 49 and is not the last member, so it cannot serve as an upper bound for valid
    /// node types.
    /// </summary>
    Unknown = 49, // 0x00000031
    RgbExtra = 50, // 0x00000032
    /// <summary>
    /// CellCoverReference (51) is the highest value. Values run from 0 to 51 with no gaps, and each
    /// hex comment matches its decimal value.
    /// </summary>
    CellCoverReference = 51, // 0x00000033
    // Other names of the types above.
    Error = CalcError,
    Logical = Boolean,
    Text = String,
    Number = Double,
    Reference3D = Reference3DOperator,
    MissingOperator = Missing,
    // Types that nodes of other hosts take.
    Constant = 52,
    VirtualFormula1 = 53,
    VirtualFormula2 = 54,
    // Still other names the spreadsheet engine (154) gives the types above.
    CELLREF = CellReference,
    ArrayConstant = ArrayConstants,
    ArrayConst = ArrayConstants,
    ARRAYCONST = ArrayConstants,
    Parenthesis = Parentheses,
    PARENTHESES = Parentheses,
    ArrayFormulaExpression = ArrayFormula,
    DefinedNameExpression = DefinedName,
    DEFINEDNAME = DefinedName,
    StructuredReferenceExpression = StructuredReference,
    StructuredWorksheetReference = StructuredWorksheet,
    ActiveWorksheetExpression = ActiveSheet,
    Concatenation = Concat,
    Equal = Equals,
    NotEqual = DoesNotEquals,
    LessThanOrEqual = LessThanOrEquals,
    GreaterThanOrEqual = GreaterThanOrEquals,
    MinusOperator = Negate,
    NegativePrefix = Negate,
    PositivePrefix = Plus,
    PERCENT = Percentage,
    MISSING = Missing,
    OperatorIntersection = IntersectOperator,
    Intersection = IntersectOperator,
    OperatorUnion = UnionOperator,
    OperatorRange = RangeOperator,
    ImplicitIntersectionOperator = ImplicitIntersection,
    FunctionCall = Function,
    FunctionExpression = Function,
    BooleanConstant = Boolean,
    ErrorConstant = CalcError,
    ConstantError = CalcError,
    DoubleConstant = Double,
    ConstantNumber = Double,
    IntegerConstant = Integer,
    StringConstant = String,
    // More types that the spreadsheet engine's (154) callers test for and that no node of this engine takes.
    Absolute = 55,
    And = 56,
    And2 = 57,
    AreaExpression = 58,
    Argument = 59,
    ArithmeticWithAdd = 60,
    ArithmeticWithSubtract = 61,
    Array = 62,
    ArrayBindingExpression = 63,
    ArrayElements = 64,
    ArrayExpression = 65,
    ArrayFormulaLegacyDynamicArray = 66,
    ArrayOrArrayElementReference = 67,
    BINARYOP_MUL = 68,
    BINARYOP_POW = 69,
    BINARYOP_REF = 70,
    BinaryOperation = 71,
    BinaryOperatorExpression = 72,
    BinarySimpleCellReference = 73,
    Bool = 74,
    BoolExpr = 75,
    BuildInFunction = 76,
    CacheField = 77,
    CellTableElement = 78,
    Complement = 79,
    Cube = 80,
    Custom = 81,
    DataTable = 82,
    Defined = 83,
    DefinedNameFunction = 84,
    DefinedNameOrVariable = 85,
    DelegateFunction = 86,
    DynamicArray = 87,
    DynamicArrayFormula = 88,
    DynamicRangeReference = 89,
    ERROR = 90,
    ErrorValue = 91,
    ExpressionList = 92,
    ExternalDefinedName = 93,
    ExternalNameReference = 94,
    ExternalReference = 95,
    FALSE = 96,
    FormulaTable = 97,
    FormulaTableReference = 98,
    FunctionArgument = 99,
    FunctionSimple = 100,
    FunctionSpilled = 101,
    Group = 102,
    INTERNAL_REFERENCE = 103,
    Int = 104,
    IntegerExpression = 105,
    Intersect = 106,
    IntersectConstantOperator = 107,
    Invalid = 108,
    LateBinding = 109,
    Local = 110,
    LocalNameReference = 111,
    MultiAreaReference = 112,
    NUMBER = 113,
    Name = 114,
    NameExpression = 115,
    NamedReference = 116,
    NegativeNumberPrefix = 117,
    NotAbsoluteOrRelative = 118,
    NumExpr = 119,
    Operator = 120,
    Or = 121,
    Or2 = 122,
    PhysicalReference = 123,
    PivotCalculatedItemExpression = 124,
    PseudoArrayFormula = 125,
    RangeReferenceConstantExpression = 126,
    RangeReferenceMultipleExpression = 127,
    RangeUnion = 128,
    RectangleRange = 129,
    Reference = 130,
    ReferenceFunctionExpression = 131,
    ReferenceOperator = 132,
    Relative = 133,
    SECONDS = 134,
    Semicolon = 135,
    SharedArrayFormula = 136,
    SheetReference = 137,
    SourceConstantOperator = 138,
    SourceRange = 139,
    SourceReferenceOperator = 140,
    SpillReference = 141,
    StaticArrayFormula = 142,
    StrExpr = 143,
    StructuredReferenceRef = 144,
    Styled = 145,
    Subscript = 146,
    TRUE = 147,
    Table = 148,
    TableReference = 149,
    ThreeDReference = 150,
    UnaryOperation = 151,
    UnboundRangeReference = 152,
    UndefinedReferenceSource = 153,
    Union = 154,
    UnionReference = 155,
    WorkbookReference = 156,
    Equal2 = 157,
    NotEqual2 = 158,
    LessThanOrEqual2 = 159,
    GreaterThanOrEqual2 = 160,
    LessThan2 = 161,
    GreaterThan2 = 162,
    Concat2 = 163,
    INLINE_ARRAY = 164,
    Range = 165,
    RANGEREF = 166,
    // The names the grid's bridge (046) tests for: two of the types above, and (no node of this engine takes
    // them; no file shows their numbers) the next free ones.
    ConstantArray = ArrayConstants,
    MissingArgument = Missing,
    CellRelation = 167,
    List = 168,
    ArrayRowNumber = 169,
    RangeFinalArrayFormula = 170,
  }
}
