using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// One linked external workbook: its file name and folder, the cached sheets (kept in a
  /// workbook of their own), its defined names, and which formulas and names of the owning
  /// workbook still refer to it.
  /// </summary>
  internal class ExternalLinkContext
  {
    public ExternalLinkContext(WorkbookDocument workbook)
    {
      this.Workbook = workbook;
    }

    /// <summary>The workbook that holds the link's cached sheets and names.</summary>
    public WorkbookDocument Workbook { get; set; }

    /// <summary>The linked workbook's file name, without its folder.</summary>
    public string FileName { get; set; }

    /// <summary>The linked workbook's folder, as the link part gives it.</summary>
    public string Path { get; set; }

    /// <summary>Set when the link's relationship says the file is missing.</summary>
    public bool IsMissing { get; set; }

    /// <summary>A link known by its file name alone, written without a folder.</summary>
    public bool IsInternal { get; set; }

    /// <summary>
    /// Folder and file name in one path. A file name given in brackets, as formulas write it,
    /// loses them.
    /// </summary>
    public string FullPath
    {
      get => FileSystemPaths.Combine(this.Path ?? string.Empty, this.FileName);
      set
      {
        string name = FileSystemPaths.GetFileName(value);
        if (name.Length > 1 && name[0] == '[' && name[name.Length - 1] == ']')
          name = name.Substring(1, name.Length - 2);
        this.FileName = name;
        this.Path = FileSystemPaths.GetPathFromPathFileName(value);
      }
    }

    public List<ExternalDefinedName> DefinedNames { get; set; }

    /// <summary>The cached sheets in link order (the sheetId of the cached data).</summary>
    public List<SheetInfo> Sheets { get; } = new List<SheetInfo>();

    /// <summary>Formulas of the owning workbook that refer to this link; null when none do.</summary>
    public List<FormulaCell2> ReferencingFormulas;

    /// <summary>Defined names of the owning workbook that refer to this link; null when none do.</summary>
    public List<NameRecord> ReferencingNames;

    public int SheetCount => this.Sheets.Count;

    public string GetSheetName(int index) => this.Sheets[index].Name;

    public SheetInfo AddSheet(string name)
    {
      Worksheet3 sheet = this.Workbook.InsertSheetInternal(-1, this.Workbook.Sheets.Count + 1, name);
      SheetInfo info = new SheetInfo(name, sheet);
      this.Sheets.Add(info);
      return info;
    }

    /// <summary>The cached sheet of that name, compared without case; null when there is none.</summary>
    public Worksheet3 FindSheet(string name)
    {
      return this.Sheets.FirstOrDefault(s => string.Equals(s.Name, name, System.StringComparison.OrdinalIgnoreCase))?.Sheet;
    }

    /// <summary>The cached sheet at that index; null when the index is out of range.</summary>
    public Worksheet3 GetSheet(int index)
    {
      if (index < 0 || index >= this.Sheets.Count)
        return null;
      return this.Sheets[index].Sheet;
    }

    /// <summary>The sheet that takes the cached data of sheetId index, made when missing.</summary>
    public Worksheet3 GetWorksheetFor(int index, string name)
    {
      return this.GetSheet(index) ?? this.Workbook.EnsureSheetAt(index, name);
    }

    /// <summary>A workbook-scoped defined name of the linked workbook.</summary>
    public ViewState2 FindDefinedName(string name) => this.Workbook.CalculationEngine.FindSheet(name);

    /// <summary>
    /// A copy for another owning workbook: it shares the cached sheets, and copies the lists of
    /// referring formulas and names.
    /// </summary>
    public ExternalLinkContext Clone()
    {
      ExternalLinkContext link = (ExternalLinkContext) this.MemberwiseClone();
      link.ReferencingFormulas = this.ReferencingFormulas?.Select(f => f.Clone()).ToList();
      link.ReferencingNames = this.ReferencingNames?.Select(n => n.Clone()).ToList();
      return link;
    }
  }

  /// <summary>One cached sheet of an external link.</summary>
  internal class SheetInfo
  {
    public SheetInfo(string name, Worksheet3 sheet)
    {
      this.Name = name;
      this.Sheet = sheet;
    }

    public string Name { get; }

    public Worksheet3 Sheet { get; }

    /// <summary>Set when the cached data could not be refreshed (refreshError).</summary>
    public bool HasRefreshError { get; set; }
  }
}
