/*
 * Read-only formatting snapshot in which every member is get-only: borders, font, interior,
 * alignment, indent, number format, orientation, reading order, lock and hidden-formula flags,
 * wrapping, shrinking, merging and style.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IDisplayFormat
  {
    bool AddIndent { get; }
    IBorders Borders { get; }
    IFont Font { get; }
    bool FormulaHidden { get; }
    HorizontalAlignment HorizontalAlignment { get; }
    int IndentLevel { get; }
    IInterior Interior { get; }
    bool Locked { get; }
    bool MergeCells { get; }
    string NumberFormat { get; }
    int Orientation { get; }
    ReadingOrder ReadingOrder { get; }
    bool ShrinkToFit { get; }
    IStyle Style { get; }
    VerticalAlignment VerticalAlignment { get; }
    bool WrapText { get; }
  }
}
