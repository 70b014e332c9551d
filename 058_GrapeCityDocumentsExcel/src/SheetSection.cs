/*
 * A region of a sheet that is processed independently. It has a synthetic, already expanded root
 * cell whose dependents form the section's cell tree, plus a FIFO queue of cells still to expand.
 * The constructor hangs the first cell under the root and queues it. ExpandSection then drains the
 * queue through Dequeue, which returns null once empty, and Enqueue adds dependents produced by
 * expansion.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

internal class SheetSection
{
  private readonly Queue<TemplateCell> pending = new Queue<TemplateCell>();
  public TemplateCell root = new TemplateCell();
  /// <summary>
  /// Starts empty; ProcessSheets sets it to Bounds after deriving the overwrite cells and before
  /// expanding the section.
  /// </summary>
  public CellRange4 effectiveBounds = CellRange4.Empty;

  public CellRange4 Bounds => this.root.CombinedExtent;

  public CellRange4 ExtendedBounds => this.root.CombinedExtentForLayout;

  /// <summary>
  /// A breadth-first walk from the root that collects every cell whose binding state uses overwrite
  /// paste mode. A new list is built on each read, and the root itself is included if it qualifies.
  /// </summary>
  public List<TemplateCell> OverwriteNodes
  {
    get
    {
      List<TemplateCell> cellList = new List<TemplateCell>();
      Queue<TemplateCell> cellQueue = new Queue<TemplateCell>();
      cellQueue.Enqueue(this.root);
      while (cellQueue.Count > 0)
      {
        TemplateCell cell = cellQueue.Dequeue();
        if (cell.Derivation != null && cell.Derivation.Mode == PasteMode.Overwrite)
          cellList.Add(cell);
        if (cell.Dependents != null)
        {
          foreach (TemplateCell dependent in cell.Dependents)
            cellQueue.Enqueue(dependent);
        }
      }
      return cellList;
    }
  }

  public SheetSection(TemplateCell first)
  {
    this.root.TemplateKind = ExpressionKind.Root;
    this.root.IsExpanded = true;
    if (first == null)
      return;
    first.SetLeft(this.root, FormulaContext.Root);
    this.pending.Enqueue(first);
  }

  public TemplateCell Dequeue()
  {
    TemplateCell cell = (TemplateCell) null;
    if (this.pending.Count > 0)
      cell = this.pending.Dequeue();
    return cell;
  }

  public void Enqueue(TemplateCell cell) => this.pending.Enqueue(cell);
}
