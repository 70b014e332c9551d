using System;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Expressions;

namespace GrapeCity.Documents.Excel.Template
{
  /// <summary>
  /// Values line up with BinaryOperator member by member, from None = 0 to GreaterThanOrEqualto.
  /// </summary>
  internal enum TemplateBinaryOperator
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
  /// Text is 3, the same value as Function | Sheet, although this enum is not marked as flags.
  /// </summary>
  internal enum TemplateReferenceContext
  {
    General = 0,
    /// <summary>
    /// Parsing a function name.
    /// </summary>
    Function = 1,
    /// <summary>
    /// Parsing within single quotes.
    /// </summary>
    Sheet = 2,
    /// <summary>
    /// Parsing within either single or double quotes.
    /// </summary>
    Text = 3,
  }

  /// <summary>
  /// This state set has no WorkbookIndex or TableItem states, unlike ParserState.
  /// </summary>
  internal enum TemplateParserState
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
    /// Something went wrong with tokenizing.
    /// </summary>
    Error,
    /// <summary>
    /// Tokenizing complete.
    /// </summary>
    End,
  }
}
