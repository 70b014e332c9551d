/*
 * Declares a named function contract evaluated against a ConditionContext and a list of
 * ICellResolver operands, returning an untyped object.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Expressions;
using GrapeCity.Documents.Excel.Functions;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Template
{
  internal interface IFunction
  {
    string Name { get; }

    object Evaluate(ConditionContext context, IList<ICellResolver> operands);
  }
}
