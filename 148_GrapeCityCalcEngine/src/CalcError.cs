namespace GrapeCity.CalcEngine
{
  /// <summary>
  ///  Specifies the type of error of a <see cref="T:GrapeCity.CalcEngine.CalcFunction"/> or
  ///  a <see cref="T:GrapeCity.CalcEngine.IndirectValue"/> object.
  /// </summary>
  public enum CalcError : byte
  {
    /// <summary>
    /// No error.
    /// </summary>
    None,
    /// <summary>
    /// Values are implicit from None = 0: Null is 1, DivideByZero 2, and so on. Inserting a member
    /// shifts every later value, up to Busy.
    /// </summary>
    Null,
    /// <summary>
    /// Function or formula divides by 0 (zero). Ex: =1/0.
    /// </summary>
    DivideByZero,
    /// <summary>
    /// A function has an invalid argument.
    /// </summary>
    Value,
    /// <summary>
    /// Formula references an empty cell.
    /// </summary>
    Reference,
    /// <summary>
    /// There is an invalid name used in the formula.
    /// </summary>
    Name,
    /// <summary>
    /// A function or formula contains invalid numeric values. Ex: =SQRT(-25).
    /// </summary>
    Number,
    /// <summary>
    /// Typically used in a lookup formula where the lookup of a value cannot be found.
    /// </summary>
    NotAvailable,
    /// <summary>
    /// The result is an array. Currently this error does not occur.
    /// </summary>
    GettingData,
    /// <summary>
    /// The function returned array that should have been spilled. For example, if a function output 
    /// is 2 row by 3 column array, then the function entered in the cell should occupy 2x3 range when spilled;
    /// otherwise cells are not large enough to hold the output.
    /// </summary>
    Spill,
    /// <summary>
    /// Linked DDE reference returned an error.
    /// </summary>
    Connect,
    /// <summary>
    /// Blocked is 11, Unknown 12, Field 13, Calc 14 and Busy 15, all implicit. Reordering any of
    /// them changes their stored byte values.
    /// </summary>
    Blocked,
    Unknown,
    /// <summary>
    /// A <see cref="T:GrapeCity.CalcEngine.MessageFunction"/> was not found.
    /// </summary>
    Field,
    /// <summary>
    /// Calc is 14 and Busy is 15. External is set to 19, so 16 to 18 are unused. A new implicit
    /// member after Busy would take 16.
    /// </summary>
    Calc,
    Busy,
    /// <summary>
    /// An external function gave an Error.
    /// </summary>
    External = 19,
    // Other names of the errors above, and errors the engine raises itself.
    Success = None,
    Ref = Reference,
    NA = NotAvailable,
    Div0 = DivideByZero,
    NameOrRef = Reference,
    InvalidCellReference = Reference,
    // Other names the spreadsheet engine (154) gives the errors above.
    NoError = None,
    IntersectionFailure = Null,
    DivisionByZero = DivideByZero,
    Divide0 = DivideByZero,
    DivByZero = DivideByZero,
    InvalidValue = Value,
    ValueError = Value,
    InvalidReference = Reference,
    ReferenceError = Reference,
    ReferenceIsInvalid = Reference,
    Num = Number,
    NumberError = Number,
    InvalidNumber = Number,
    NumberOutOfRange = Number,
    // The visual functions' (030) names: no numeric data for a limit, a number out of the allowed range.
    ValueOverflow = Number,
    BadNumber = Number,
    NotApplicable = NotAvailable,
    Na = NotAvailable,
    NAError = NotAvailable,
    ValueNotAvailable = NotAvailable,
    NotAvailableValue = NotAvailable,
    SpilledError = Spill,
    SpilledInMergedCells = 16,
    InvalidOperation = 17,
    NotImplemented = 18,
    NoValue = 20,
    Exception = 21,
    Error = 22,
    // Still other names the spreadsheet engine (154) gives the errors above.
    InvalidCast = Value,
    OutOfValue = Value,
    InvalidCellValue = Value,
    InvalidFormat = Value,
    NotBasicType = Value,
    NoReference = Reference,
    SpilledArrayError = Spill,
    InvalidCalculation = DivideByZero,
    Zero = None,
    Division = DivideByZero,
    NonBreakingSpace = Number,
    NumericOverflow = Number,
    NumberInvalid = Number,
    Operation = Number,
    NotEnoughInformation = NotAvailable,
    Address = NotAvailable,
    // A web image still loading shows #BUSY!; one that could not be reached, #CONNECT!.
    PlaceHolder = Busy,
    WebImageNotConnected = Connect,
    // More errors the spreadsheet engine (154) raises itself.
    DynamicFormula = 23,
    InvalidData = 24,
    InvalidUsageOfFunction = 25,
    CircularReference = 26,
    InvalidLinkForm = 27,
    DivideByZeroReference = 28,
    RichData = 29,
    Rich = 30,
    WebImageError = 31,
    GeneralFormulaError = 32,
    BadExpression = 33,
    UnhandledError = 34,
  }
}
