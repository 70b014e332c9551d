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
  }
}
