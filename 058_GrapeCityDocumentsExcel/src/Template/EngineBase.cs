/*
 * Declares two change contracts. A tracker exposes its ReportNode and applies one container item
 * against others. Each item carries a path, a label and a Worksheet4 scope, and can be
 * recalculated, merged or attached.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Expressions;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Template
{
  internal interface IChangeTracker
  {
    ReportNode Changes { get; }

    void Apply(IChangeItem container, IList<IChangeItem> others);
  }

  internal interface IChangeItem
  {
    string Path { get; set; }

    string Label { get; set; }

    Worksheet4 Scope { get; }

    /// <summary>
    /// Receives a CancellationToken so that a recalculation can observe cooperative cancellation.
    /// </summary>
    void Recalculate(Worksheet4 parentObject, bool removeDependentObjects, bool removeConditionalFormatting, SelectionTarget gridBounds, bool forceReallocateCells, CancellationToken cancellationToken);

    void Merge(IList<IChangeItem> container);

    void Attach(Worksheet4 parentObject);
  }
}
