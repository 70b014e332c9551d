/*
 * Declares the enums that classify template expressions: where an expression comes from, bit masks
 * of value kinds, operator and opcode sets, and token types.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Expressions;
using GrapeCity.Documents.Excel.Functions;
using System;

namespace GrapeCity.Documents.Excel.Template
{
  internal enum ExpressionSource
  {
    None,
    Field,
    Formula,
    ExcelFormula,
  }

  /// <summary>
  /// Composite values: Element is 15, SingleReference 96, Reference 224 and Value 255, so a test
  /// such as (mask &amp; Reference) != 0 succeeds for CellReference 32.
  /// </summary>
  [Flags]
  internal enum ValueKindMask
  {
    None = 0,
    Number = 1,
    Text = 2,
    Logical = 4,
    Error = 8,
    Element = Number | Text | Logical | Error,
    Array = 16,
    CellReference = 32,
    RangeReference = 64,
    SingleReference = CellReference | RangeReference,
    ReferenceCollection = 128,
    Reference = SingleReference | ReferenceCollection,
    Value = Element | Array | Reference,
  }

  /// <summary>
  /// Values 0 to 18 match ExpressionOpCode member for member; And 19, Or 20, Not 21 and Like 22
  /// extend beyond it, so casting those four to ExpressionOpCode yields unnamed values.
  /// </summary>
  internal enum ExpressionOperator : byte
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
    GreaterThanOrEqualTo,
    And,
    Or,
    Not,
    Like
  }

  /// <summary>
  /// Same bits and composites as ValueKindMask, so a cast through int maps each member to its
  /// same-named counterpart.
  /// </summary>
  [Flags]
  internal enum ValueTypeMask
  {
    None = 0,
    Number = 1,
    Text = 2,
    Logical = 4,
    Error = 8,
    Element = Number | Text | Logical | Error,
    Array = 16,
    CellReference = 32,
    RangeReference = 64,
    SingleReference = CellReference | RangeReference,
    ReferenceCollection = 128,
    Reference = SingleReference | ReferenceCollection,
    Value = Element | Array | Reference,
  }

  internal enum ExpressionOpCode : byte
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
    GreaterThanOrEqualTo,
  }

  /// <summary>
  /// Number is 0 and the default; Parenthesis is 12.
  /// </summary>
  internal enum ExpressionTokenType : byte
  {
    Number,
    String,
    StringName,
    Reference,
    Name,
    Add,
    Sub,
    Mul,
    Div,
    Colon,
    Space,
    Function,
    Parenthesis
  }
}
