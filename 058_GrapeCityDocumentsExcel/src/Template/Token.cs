/*
 * Declares the template token kinds and a two-member number kind.
 */
using System;

namespace GrapeCity.Documents.Excel.Template
{
  /// <summary>
  /// Expression token types.
  /// </summary>
  internal enum TemplateTokenKind
  {
    Eof,
    Number,
    Text,
    Logical,
    Error,
    TextName,
    Reference,
    Name,
    /// <summary>
    /// Inserting NumberName here shifts every later ordinal relative to FormulaTokenKind: Add is 8
    /// there and 9 here, so an integer cast between the two enums mismaps from this point on.
    /// </summary>
    NumberName,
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
    Dot,
    EqualTo,
    NotEqualTo,
    LessThan,
    LessThanOrEqualTo,
    GreaterThan,
    GreaterThanOrEqualto,
    Comma,
    Semicolon,
    LeftParenthesis,
    RightParenthesis,
    LeftBracket,
    RightBracket,
    LeftBrace,
    RightBrace,
  }

  internal enum TemplateNumberKind
  {
    Integer,
    Other,
  }
}
