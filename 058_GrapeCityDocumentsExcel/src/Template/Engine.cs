/*
 * Declares a binding contract with two Bind overloads, one reporting success for a single index
 * and one returning a RangeSet. It also declares a four-member value kind.
 */
using System;
using System.Collections.Concurrent;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Expressions;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Template
{
  internal interface IBindingTarget
  {
    bool Bind(int index, TableSource source, NestedScope scope, INode node);

    RangeSet Bind(TableSource source, NestedScope scope, INode node);
  }

  internal enum ValueKind
  {
    Double,
    Bool,
    String,
    FieldName,
  }
}
