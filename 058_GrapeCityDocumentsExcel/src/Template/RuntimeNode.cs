/*
 * Declares the kinds of formula nodes and the fill modes; FillMode.None is 0 and therefore the
 * default.
 */
using System.Collections.Concurrent;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Expressions;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Template
{
  internal enum FormulaNodeKind
  {
    Const, // no need to recalculate
    DataField,
    Function,
    Expression,
    Root,
  }

  internal enum FillMode
  {
    None = 0,
    Container,
    FillRange,
    Overwrite
  }
}
