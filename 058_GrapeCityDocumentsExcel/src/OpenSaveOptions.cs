namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Options of the older Open(file, password, options) calls: what to import, and whether to skip
  /// the recalculation after opening.
  /// </summary>
  public class OpenOptions
  {
    public ImportFlags ImportFlags { get; set; }

    public bool DoNotRecalculateAfterOpened { get; set; }
  }

  /// <summary>
  /// Options of the older Save(file, password, options) calls.
  /// </summary>
  public class SaveOptions
  {
    internal CommentOptions CoreOptions { get; } = new CommentOptions();
  }

  /// <summary>
  /// Options for opening an xlsx package. ImportFlags and DoNotRecalculateAfterOpened are kept in
  /// the import options the package reader takes.
  /// </summary>
  public class XlsxOpenOptions : OpenOptionsBase
  {
    private readonly ImportOptions _impl = new ImportOptions();

    public XlsxOpenOptions() => this.FileFormat = OpenFileFormat.Xlsx;

    internal ImportOptions CoreOptions => this._impl;

    public string Password { get; set; }

    /// <summary>Keeps the package as read, so a save writes it back with its signatures.</summary>
    public bool DigitalSignatureOnly { get; set; }

    public ImportFlags ImportFlags
    {
      get => this._impl.Flags;
      set => this._impl.Flags = value;
    }

    public bool DoNotRecalculateAfterOpened
    {
      get => this._impl.OverwriteExisting;
      set => this._impl.OverwriteExisting = value;
    }
  }

  public class XlsmOpenOptions : XlsxOpenOptions
  {
    public XlsmOpenOptions() => this.FileFormat = OpenFileFormat.Xlsm;
  }

  public class XltxOpenOptions : XlsxOpenOptions
  {
    public XltxOpenOptions() => this.FileFormat = OpenFileFormat.Xltx;
  }

  /// <summary>
  /// Options for saving an xlsx package: the password to encrypt it with.
  /// </summary>
  public class XlsxSaveOptions : SaveOptionsBase
  {
    public XlsxSaveOptions() => this.FileFormat = SaveFileFormat.Xlsx;

    internal CommentOptions CoreOptions { get; } = new CommentOptions();

    public string Password { get; set; }
  }

  /// <summary>
  /// Options for reading a CSV file into the active sheet; b holds the separators the sheet's
  /// CSV reader takes.
  /// </summary>
  public class CsvOpenOptions : OpenOptionsBase
  {
    public CsvOpenOptions() => this.FileFormat = OpenFileFormat.Csv;

    internal CsvWriterOptions b { get; } = new CsvWriterOptions();
  }

  /// <summary>
  /// Options for writing the active sheet as CSV; b holds the separators the sheet's CSV writer
  /// takes.
  /// </summary>
  public class CsvSaveOptions : SaveOptionsBase
  {
    public CsvSaveOptions() => this.FileFormat = SaveFileFormat.Csv;

    internal CsvReaderOptions b { get; } = new CsvReaderOptions();
  }

  /// <summary>
  /// What an sjs package read brings in.
  /// </summary>
  public class SjsOpenOptions : OpenOptionsBase
  {
    public SjsOpenOptions() => this.FileFormat = OpenFileFormat.Sjs;

    public bool IncludeStyles { get; set; } = true;

    public bool IncludeFormulas { get; set; } = true;
  }

  /// <summary>
  /// What an sjs package write puts out.
  /// </summary>
  public class SjsSaveOptions : SaveOptionsBase
  {
    public SjsSaveOptions() => this.FileFormat = SaveFileFormat.Sjs;

    public bool IncludeStyles { get; set; } = true;

    public bool IncludeFormulas { get; set; } = true;

    /// <summary>Cells of styled regions past the used data are written too (ColumnsPart, OpenXml).</summary>
    public bool IncludeEmptyRegionCells { get; set; } = true;

    /// <summary>Defined names no formula uses are written too.</summary>
    public bool IncludeUnusedNames { get; set; } = true;
  }

  /// <summary>
  /// Options of a new workbook.
  /// </summary>
  public class WorkbookOptions
  {
    /// <summary>Column widths are kept in pixels rather than in characters.</summary>
    public bool PixelBasedColumnWidth { get; set; }
  }
}
