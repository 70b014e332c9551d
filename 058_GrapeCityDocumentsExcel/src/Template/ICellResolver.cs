/*
 * Declares a single method that turns a ConditionContext into a read-only list of resolved IItem
 * cells.
 */
using GrapeCity.Documents.Excel.Core;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Expressions;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Template
{
  internal interface ICellResolver
  {
    IReadOnlyList<IItem> ResolveCells(
      ConditionContext context);
  }
}
