using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The worksheets of a workbook, or a selection of them: look-up by index and name, adding,
  /// selecting, copying and moving.
  /// </summary>
  public interface IWorksheets : IEnumerable<IWorksheet>
  {
    int Count { get; }

    IWorksheets this[string[] names] { get; }

    IWorksheet this[int index] { get; }

    IWorksheet this[string name] { get; }

    IWorksheet Add();

    IWorksheet Add(SheetType type);

    IWorksheet AddAfter(IWorksheet sheet);

    IWorksheet AddBefore(IWorksheet sheet);

    void Select(bool replace = true);

    IWorksheets Copy(IWorkbook targetWorkbook = null);

    IWorksheets CopyAfter(IWorksheet sheet);

    IWorksheets CopyBefore(IWorksheet sheet);

    IWorksheets Move(IWorkbook targetWorkbook = null);

    IWorksheets MoveAfter(IWorksheet sheet);

    IWorksheets MoveBefore(IWorksheet sheet);
  }
}
