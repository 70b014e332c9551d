/*
 * Holds the state one sheet's style export shares: the workbook style set, the worksheet data and
 * a StyleMerger created with this context as its owner. The merger reads Workbook and SheetData
 * back through Owner. Depth and Priority are plain settable values.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel
{
  internal class SheetContext
  {
    private ProjectWorkbookStyles workbook;
    private int depth;
    private int priority;
    private StyleMerger diff;
    private Worksheet3 sheetData;

    public ProjectWorkbookStyles Workbook
    {
      get => workbook;
      private set => workbook = value;
    }

    public int Depth
    {
      get => depth;
      set => depth = value;
    }

    public int Priority
    {
      get => priority;
      set => priority = value;
    }

    public StyleMerger Diff
    {
      get => diff;
      private set => diff = value;
    }

    public Worksheet3 SheetData
    {
      get => sheetData;
      set => sheetData = value;
    }

    public SheetContext(ProjectWorkbookStyles workbook, Worksheet3 sheetData)
    {
      Workbook = workbook;
      SheetData = sheetData;
      Diff = new StyleMerger(this);
    }
  }
}
