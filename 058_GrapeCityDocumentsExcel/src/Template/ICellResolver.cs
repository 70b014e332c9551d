using GrapeCity.Documents.Excel.Core;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Expressions;
using GrapeCity.Documents.Excel.Functions;
using GrapeCity.Documents.Excel.Core.WorkSheets;
using GrapeCity.Documents.Excel.Serialization;
using GrapeCity.Documents.Excel.Utility;
using GrapeCity.Documents.ExcelTemplate.Utility;

namespace GrapeCity.Documents.Excel.Template
{
  /// <summary>
  /// The resolver returns the cells that an operand stands for under the given condition context.
  /// </summary>
  internal interface ICellResolver
  {
    IReadOnlyList<IItem> ResolveCells(
      ConditionContext context);
  }
}
