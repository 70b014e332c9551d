/*
 * Declares the template tokenizer's states and lexeme kinds, an operator set, and bit flags for
 * number parts, table item selection and reference details.
 */
using System;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Expressions;

namespace GrapeCity.Documents.Excel.Template
{
  /// <summary>
  /// TableItem sits at 8, so Error is 9 and End is 10, one higher than in TemplateParserState.
  /// </summary>
  internal enum TemplateTokenState
  {
    TokenStart,
    Reference,
    Name,
    Number,
    Logical,
    ErrorSymbol,
    String,
    StringName,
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
  /// Holds Single and Exclamation as separate members, and adds And, Or, Not, Like, Dot and both
  /// slashes to the operator kinds.
  /// </summary>
  internal enum TemplateLexemeKind
  {
    Eof,
    Number,
    Text,
    Logical,
    Error,
    Name,
    TextName,
    Reference,
    TableItem,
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
    Dot,
    EqualTo,
    NotEqualTo,
    LessThan,
    LessThanOrEqualTo,
    GreaterThan,
    GreaterThanOrEqualTo,
    And,
    Or,
    Not,
    Like,
    Comma,
    Semicolon,
    Exclamation,
    ForwardSlash,
    Backslash,
    LeftParenthesis,
    RightParenthesis,
    LeftBracket,
    RightBracket,
    LeftBrace,
    RightBrace,
  }

  /// <summary>
  /// Ordinals 0 to 18 line up member for member with TemplateBinaryOperator.
  /// </summary>
  internal enum TemplateOperatorKind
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
  /// A combination of all four parts, Integer|Dot|Decimal|Exponent, is 15.
  /// </summary>
  [Flags]
  internal enum NumberFormatParts
  {
    None = 0,
    Integer = 1,
    Dot = 2,
    Decimal = 4,
    Exponent = 8,
  }

  /// <summary>
  /// HeadersAndData is 3, DataAndTotals 6, All 7 and AllType 31; Column is 32, which lies outside
  /// AllType, so masking with AllType drops it.
  /// </summary>
  [Flags]
  internal enum TableItemSelection
  {
    None = 0,
    Headers = 1 << 0,
    Data = 1 << 1,
    Totals = 1 << 2,
    HeadersAndData = Headers | Data,
    DataAndTotals = Data | Totals,
    All = HeadersAndData | Totals,
    ThisRow = 1 << 3,
    At = 1 << 4,
    AllType = Headers | Data | Totals | ThisRow | At,
    // refers a column in a table
    Column = 1 << 5,
  }

  /// <summary>
  /// Stored in a byte, with Error at 128 taking the top bit, so all eight bits are assigned.
  /// </summary>
  [Flags]
  internal enum TemplateReferenceFlags : byte
  {
    Empty = 0,
    Row = 1,
    Column = 2,
    RowIsRelative = 4,
    ColumnIsRelative = 8,
    LastRowIsRelative = 16,
    LastColumnIsRelative = 32,
    Range = 64,
    Error = 128,
  }
}
