/*
 * Declares list and item contracts for values tagged with a category, a value type, and a row,
 * column and depth, along with the two tag enums. Lists support index-based access, slicing,
 * containment checks and enumeration as items.
 */
using GrapeCity.Documents.Excel.Core;
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Expressions;

namespace GrapeCity.Documents.Excel.Template
{
  internal interface IValueList
  {
    ValueCategory Category { get; }

    ValueType ValueType { get; }

    int Row { get; }

    int Column { get; }

    int Depth { get; }

    SpanChain Metadata { get; }

    int IndexOf(object value);

    object GetItem(int i);

    void SetItem(int index, object value);

    void Add(object value);

    void Remove(object value);

    bool Contains(IValueList other);

    IValueList Slice(int index);

    void RemoveAt(int index);

    IEnumerable<IValueItem> Enumerate();
  }

  internal interface IValueItem
  {
    ValueCategory Category { get; }

    ValueType ValueType { get; }

    object Data { get; set; }

    int Row { get; }

    int Column { get; }

    int Depth { get; }
  }

  internal enum ValueCategory
  {
    Scalar,
    Array,
    Formula,
  }

  /// <summary>
  /// Because it is declared in this namespace, this ValueType takes precedence over
  /// System.ValueType here despite using System; None is 0.
  /// </summary>
  internal enum ValueType
  {
    None = 0,
    Number,
    Text,
    TextID,
    Logical,
    Error,
    Object,
  }
}
