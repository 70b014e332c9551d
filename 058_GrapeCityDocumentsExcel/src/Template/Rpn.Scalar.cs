/*
 * Declares a cursor over an IValueList that steps forward or back and reads its current value.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Expressions;

namespace GrapeCity.Documents.Excel.Template
{
  internal interface ICursor
  {
    IValueList Table { get; set; }

    int Next();

    int Previous();

    object Current();
  }
}
