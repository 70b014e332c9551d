using System;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// The low bits are independent flags, while bits 59 to 62 hold a result-type code from 0 to 8.
  /// For example, Number is 1 &lt;&lt; 59 and Text is 2 &lt;&lt; 59. Read the type with a mask and
  /// compare by equality.
  /// </summary>
  [Flags]
  public enum FunctionAttributes : long
  {
    /// <summary>
    /// Specifies a single cell function, so it does not participate in Array calculations.
    /// </summary>
    SingleCell = 1,

    /// <summary>
    /// Specifies the function is recalculates everytime, even if the FullCalc is not required.
    /// </summary>
    Volatile = 2,

    /// <summary>
    /// Specifies that the function is a constant, so it does not need to be recalculated
    /// every time.
    /// </summary>
    Constant = 4,

    Async = 2048,
    Visual = 8388608,

    ///<summary>
    ///Specifies that the function will spill the return values
    ///</summary>
    Spillable = 4194304,
    /// <summary>
    /// 2147483648 is 1 &lt;&lt; 31, which does not fit in an int, hence the L suffix.
    /// </summary>
    CompatibilitySupport = 2147483648L,
    /// <summary>
    /// Set by VisualFunction (154) and read by no file. The attributes are cast to ExpressionFlags, whose bits are all
    /// named, so a bit of its own would read as another flag; 0 gives the same result as a bit nothing reads.
    /// </summary>
    CompNameSpace = 0,
    /// <summary>
    /// The visual functions' (030) names: Visual, and attributes that no file of the engine reads (0, as CompNameSpace).
    /// </summary>
    VisualFunction = Visual,
    FunctionBaseIndexZero = 0,
    FillRequired = 0,
    ArrayDimensionsAdjustable = 0,
    ArrayMathFunction = 0,
    ConditionalFormatting = 0,
    DesignationRequired = 0,
    HasForeignReferences = 0,
    CanCalculateCellValue = 0,
    /// <summary>
    /// Boolean is type code 0. HasFlag(Boolean) is true for every value, so test it through the
    /// type mask.
    /// </summary>
    Boolean = 0,
    Number = 576460752303423488,
    Date = 2305843009213693952,
    /// <summary>
    /// Time is 5 &lt;&lt; 59, so it contains the bits of both Number and Date. HasFlag(Number) or
    /// HasFlag(Date) would wrongly match it.
    /// </summary>
    Time = 2882303761517117440,
    Text = 1152921504606846976,
    Error = 1729382256910270464,
    Reference = 3458764513820540928,
    Array = 4035225266123964416,
    /// <summary>
    /// Variant is 8 &lt;&lt; 59 (1 &lt;&lt; 62), the highest type code. Bit 63 stays clear, so
    /// values remain positive.
    /// </summary>
    Variant = 4611686018427387904,
  }
}
