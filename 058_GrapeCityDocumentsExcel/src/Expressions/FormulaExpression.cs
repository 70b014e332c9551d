using System;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel.Expressions
{
  /// <summary>
  /// Operator types.
  /// </summary>
  public enum OperatorKind : byte
  {
    /// <summary>Expression token representing the '+' operator.</summary>
    Addition = 1,
    /// <summary>Expression token representing the '-' operator.</summary>
    Subtraction,
    /// <summary>Expression token representing the '*' operator.</summary>
    Multiply,
    /// <summary>Expression token representing the '/' operator.</summary>
    Division,
    /// <summary>Expression token representing the '^' operator.</summary>
    Exponent,
    /// <summary>Expression token representing the '%' operator.</summary>
    Percentage,
    /// <summary>Expression token representing the '&amp;' operator.</summary>
    Concatenate,
    /// <summary>Expression token representing the ':' operator.</summary>
    Range,
    /// <summary>Expression token representing the ',' operator.</summary>
    Union,
    /// <summary>Expression token representing the ' ' operator.</summary>
    Intersection,
    /// <summary>Expression token representing the '#' operator.</summary>
    Spill,
    /// <summary>Expression token representing the '!' operator.</summary>
    Single,
    /// <summary>Expression token representing the '=' operator.</summary>
    Equality,
    /// <summary>Expression token representing the '&lt;&gt;' operator.</summary>
    Inequality,
    /// <summary>Expression token representing the '&lt;' operator.</summary>
    LessThan,
    /// <summary>Expression token representing the '&lt;=' operator.</summary>
    LessThanOrEqual,
    /// <summary>Expression token representing the '&gt;' operator.</summary>
    GreaterThan,
    /// <summary>Expression token representing the '&gt;=' operator.</summary>
    GreaterThanOrEqual
  }

  /// <summary>
  /// Specifies the parts of a table that a structured reference refers to.
  /// </summary>
  [Flags]
  public enum TableItemType
  {
    /// <summary>No table part.</summary>
    None = 0,
    /// <summary>The header row of the table.</summary>
    Headers = 1,
    /// <summary>The data rows of the table.</summary>
    Data = 2,
    /// <summary>The total row of the table.</summary>
    Totals = 4,
    /// <summary>The whole table.</summary>
    All = 7,
    /// <summary>The current row of the table.</summary>
    ThisRow = 8,
    /// <summary>The "@" item, as TableItemFlags.At.</summary>
    SpecialItem = 16,
  }

  internal enum FormulaConversionMode
  {
    ToToken,
    ToR1C1,
  }

  /// <summary>
  /// Member order does not match OperatorKind or BinaryOperator, so convert between them by name
  /// rather than by casting the numeric value.
  /// </summary>
  internal enum FormulaTokenKind
  {
    Eof,
    Number,
    Text,
    Logical,
    Error,

    TextName,
    Reference,
    Name,
    Add, // +
    Sub, // -
    Mul, // *
    Div, // /
    Exp, // ^
    Per, // %
    Concat, // &
    Range, // :
    Union, // ,
    Intersect, // (space)
    DynamicRange, // #
    Single, // !

    EqualTo, // =
    NotEqualTo, // <>
    LessThan, // <
    LessThanOrEqualTo, // <=
    GreaterThan, // >
    GreaterThanOrEqualto, // >=
    Comma, // comma (function argument separator and array column separator)
    Semicolon,
    LeftParenthesis,
    RightParenthesis,
    LeftBracket,
    RightBracket,
    LeftBrace,
    RightBrace,
    WorkbookIndex,
    WorkbookIndexOrTableColumn,
    TableItem,
  }

  internal enum NumberKind
  {
    Integer,
    Other,
  }

  /// <summary>
  /// None is 0, so a default value means no operator; the remaining order matches
  /// TemplateBinaryOperator.
  /// </summary>
  internal enum BinaryOperator
  {
    None = 0,
    Add,
    Sub,
    Mul,
    Div,
    Exp,
    Per,
    Concat,
    Range,
    Union,
    Intersect,
    DynamicRange,
    Single,
    EqualTo,
    NotEqualTo,
    LessThan,
    LessThanOrEqualTo,
    GreaterThan,
    GreaterThanOrEqualto,
  }

  /// <summary>
  /// Text is 3, which equals Function | Sheet, so a flag test for Sheet is also true for Text.
  /// </summary>
  [Flags]
  internal enum ReferenceContext
  {
    General = 0,
    Function = 1,
    Sheet = 2,
    Text = 3,
  }

  internal enum ParserState
  {
    /// <summary>
    /// Initial state.
    /// </summary>
    TokenStart,
    /// <summary>
    /// Parsing cell reference.
    /// </summary>
    CellReference,
    /// <summary>
    /// Parsing name.
    /// </summary>
    Name,
    /// <summary>
    /// Parsing double.
    /// </summary>
    Number,
    /// <summary>
    /// Parsing logical.
    /// </summary>
    Logical,
    /// <summary>
    /// Parsing error.
    /// </summary>
    ErrorSymbol,
    /// <summary>
    /// Parsing string.
    /// </summary>
    String,
    /// <summary>
    /// Parsing string name.
    /// </summary>
    StringName,
    /// <summary>
    /// Parsing workbook index.
    /// </summary>
    WorkbookIndex,
    /// <summary>
    /// Parsing table reference.
    /// </summary>
    TableItem,
    /// <summary>
    /// Something went wrong with tokenizing.
    /// </summary>
    Error,
    /// <summary>
    /// Tokenizing complete.
    /// </summary>
    End,
  }

  /// <summary>
  /// The flags fill all eight bits of the byte; adding a flag needs a wider underlying type.
  /// </summary>
  [Flags]
  internal enum ReferenceFlags : byte
  {
    None = 0,
    Row = 1,
    Column = 2,
    RowIsRelative = 4,
    ColumnIsRelative = 8,
    LastRowIsRelative = 16,
    LastColumnIsRelative = 32,
    Range = 64,
    Error = 128,
  }

  /// <summary>
  /// All is 7, the union of Headers, Data and Totals; ThisRow, At and Column are separate bits
  /// outside it.
  /// </summary>
  [Flags]
  internal enum TableItemFlags
  {
    None = 0,
    Headers = 1,
    Data = 2,
    Totals = 4,
    All = 7,
    ThisRow = 8,
    At = 16,
    Column = 32,
  }
}
