namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// How IRange.Copy pastes: which parts (PasteType) and whether hidden cells of the source are
  /// pasted too.
  /// </summary>
  public class PasteOption
  {
    public PasteType PasteType { get; set; } = PasteType.Default;

    public bool AllowPasteHiddenRange { get; set; } = true;
  }

  /// <summary>
  /// How IRange.Find searches. The defaults are the ones Find uses when no options are given.
  /// </summary>
  public class FindOptions
  {
    /// <summary>The options Find uses when it is given none.</summary>
    internal static readonly FindOptions i = new FindOptions();

    public FindLookIn LookIn { get; set; } = FindLookIn.Formulas;

    public LookAt LookAt { get; set; } = LookAt.Part;

    public SearchOrder SearchOrder { get; set; } = SearchOrder.ByRows;

    public SearchDirection SearchDirection { get; set; } = SearchDirection.Next;

    public bool MatchCase { get; set; }

    public bool MatchByte { get; set; }

    public IDisplayFormat SearchFormat { get; set; }
  }

  /// <summary>
  /// How IRange.Replace searches and what format it gives the replaced cells.
  /// </summary>
  public class ReplaceOptions
  {
    /// <summary>The options Replace uses when it is given none.</summary>
    internal static readonly ReplaceOptions h = new ReplaceOptions();

    public LookAt LookAt { get; set; } = LookAt.Part;

    public SearchOrder SearchOrder { get; set; } = SearchOrder.ByRows;

    public bool MatchCase { get; set; }

    public bool MatchByte { get; set; }

    public IDisplayFormat SearchFormat { get; set; }

    public IDisplayFormat ReplaceFormat { get; set; }
  }

  /// <summary>
  /// Options of a sheet or range image: each set value overrides the sheet's own print settings
  /// for the image; unset ones keep them.
  /// </summary>
  public class ImageSaveOptions
  {
    public bool? ShowGridlines { get; set; }

    public bool? BlackAndWhite { get; set; }

    public bool? ShowDrawingObjects { get; set; }

    public System.Drawing.Color? GridlineColor { get; set; }

    public bool? ShowRowHeadings { get; set; }

    public bool? ShowColumnHeadings { get; set; }

    public double? ScaleX { get; set; }

    public double? ScaleY { get; set; }

    public System.Drawing.Color? BackgroundColor { get; set; }

    /// <summary>The dots per inch stored in a JPEG image.</summary>
    public int? Resolution { get; set; }
  }

  /// <summary>
  /// The workbook's write protection (the package's file sharing settings: read-only
  /// recommendation and write reservation), kept on the workbook model.
  /// </summary>
  public class WriteProtection
  {
    private readonly IWorkbook2 model;

    internal WriteProtection(IWorkbook2 model) => this.model = model;
  }
}
