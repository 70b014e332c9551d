namespace GrapeCity.Documents.Excel
{
  /// <summary>One customWorkbookView of the workbook part.</summary>
  internal class CustomViewInfo
  {
    public CustomViewInfo()
    {
    }

    public CustomViewInfo(string name, string id, int activeSheetId, bool printSettings, bool rowColSettings)
    {
      this.Name = name;
      this.Id = id;
      this.ActiveSheetId = activeSheetId;
      this.PrintSettings = printSettings;
      this.RowColSettings = rowColSettings;
    }

    public string Name;

    /// <summary>The view's guid, in braces.</summary>
    public string Id;

    /// <summary>includeHiddenRowCol (default on).</summary>
    public bool RowColSettings = true;

    /// <summary>includePrintSettings (default on).</summary>
    public bool PrintSettings = true;

    public int ActiveSheetId;

    public bool Maximized;

    public int XWindow;

    public int YWindow;

    public uint WindowWidth;

    public uint WindowHeight;
  }
}
