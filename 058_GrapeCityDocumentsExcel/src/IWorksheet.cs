using System;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Forms;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Represents one sheet of a workbook.
  /// </summary>
  public interface IWorksheet
  {
    /// <summary>
    /// Occurs after any worksheet has been activated.
    /// </summary>
    event EventHandler Activated;
    /// <summary>
    /// Raised before this worksheet is deleted, so its contents can still be read in the handler.
    /// </summary>
    event EventHandler BeforeDelete;
    /// <summary>
    /// Raised after cells on this sheet change; the event arguments give the changed range.
    /// </summary>
    event EventHandler<RangeEventArgs> Changed;
    /// <summary>
    /// Raised when this sheet stops being the active sheet.
    /// </summary>
    event EventHandler Deactivated;
    /// <summary>
    /// Raised when the selection on this sheet changes.
    /// </summary>
    event EventHandler<RangeEventArgs> SelectionChange;

    /// <summary>
    /// 控件集合。
    /// The worksheet's collection of controls.
    /// </summary>
    IControlCollection Controls { get; }

    /// <summary>
    /// Display settings for this sheet, such as gridlines, zoom and scroll position.
    /// </summary>
    IWorksheetView SheetView { get; }

    /// <summary>
    /// The worksheet visibility.
    /// </summary>
    /// <remarks>The xlSheetHidden state is same as that of DorviNix. When data in a hidden worksheet are referred by other
    /// worksheets' formula and displayed in xlSheetVisible state, their calculating result are same as that of GrapeCity.Documents.Excel.
    /// The difference is in spreadJS, these data would be #N/A if data are referred by other worksheets' formula, even when the
    /// referred worksheet has become xlSheetVisible.</remarks>
    Visibility Visible { get; set; }
    /// <summary>
    /// The active cell in the worksheet.
    /// </summary>
    IRange ActiveCell { get; }
    /// <summary>
    /// The AutoFilter of the sheet; AutoFilterMode tells whether one is present.
    /// </summary>
    IAutoFilter AutoFilter { get; }
    /// <summary>
    /// True if AutoFilter is not null in the worksheet.
    /// </summary>
    bool AutoFilterMode { get; set; }
    /// <summary>
    /// The worksheet's columns.
    /// </summary>
    IRange Columns { get; }
    /// <summary>
    /// The worksheet's cells.
    /// </summary>
    IRange Cells { get; }
    /// <summary>
    /// The worksheet's collection of comments.
    /// </summary>
    IComments Comments { get; }
    /// <summary>
    /// The threaded comments on this sheet, which are kept apart from the Comments collection.
    /// </summary>
    ICommentsThreaded CommentsThreaded { get; }
    /// <summary>
    /// The default column width of the worksheet, measured in characters of the normal font established for the workbook.
    /// Range of valid values is represented between 1 and 255 that is represented by 1/256 unit.
    /// </summary>
    double StandardWidth { get; set; }
    /// <summary>
    /// 工作表中未设置过宽度或列宽改变前的宽度。
    /// Unset or unchanged columnhH width in the worksheet.
    /// </summary>
    double StandardWidthInPixel { get; set; }
    /// <summary>
    /// The default height of the worksheet, measured in points. 
    /// </summary>
    double StandardHeight { get; set; }
    /// <summary>
    /// 工作表中未设置过高度或行高改变前的高度。
    /// Unset or unchanged row height in the worksheet.
    /// </summary>
    double StandardHeightInPixel { get; set; }
    /// <summary>
    /// True if the worksheet's AutoFilter object is actually filtering rows.
    /// </summary>
    bool FilterMode { get; }
    /// <summary>
    /// A collection of all the Hyperlink objects in the worksheet.
    /// </summary>
    IHyperlinks Hyperlinks { get; }
    /// <summary>
    /// The worksheet's index. 
    /// </summary>
    int Index { get; set; }
    /// <summary>
    /// The row count.
    /// </summary>
    int RowCount { get; set; }
    /// <summary>
    /// Tthe column count.
    /// </summary>
    int ColumnCount { get; set; }
    /// <summary>
    /// The worksheet's name.
    /// </summary>
    string Name { get; set; }
    /// <summary>
    /// Defined names in the worksheet.
    /// </summary>
    INames Names { get; }
    /// <summary>
    /// The worksheet's outline.
    /// </summary>
    IOutline Outline { get; }
    /// <summary>
    /// True if automatic outlining determines row set buttons.
    /// </summary>
    bool ShowRowOutline { get; set; }
    /// <summary>
    /// True if automatic outlining determines column level buttons.
    /// </summary>
    bool ShowColumnOutline { get; set; }
    /// <summary>
    /// The PivotTables report that contains the selection.
    /// </summary>
    IPivotTables PivotTables { get; }
    /// <summary>
    /// Gets ranges by address or by row and column.
    /// </summary>
    IRangeProvider Range { get; }
    /// <summary>
    /// The current selection on this sheet.
    /// </summary>
    IRange Selection { get; }
    /// <summary>
    /// Shapes that are drawn on this sheet.
    /// </summary>
    IShapes Shapes { get; }
    /// <summary>
    /// The collection of background pictures of this sheet.
    /// </summary>
    IBackgroundPictures BackgroundPictures { get; }
    /// <summary>
    /// Sort settings for this sheet.
    /// </summary>
    ISort Sort { get; }
    /// <summary>
    /// The tab color of the worksheet.
    /// </summary>
    Color TabColor { get; set; }
    /// <summary>
    /// A collection of all the PivotTables/ListObjects in the worksheet.
    /// </summary>
    ITables Tables { get; }
    /// <summary>
    /// The used range on the worksheet.
    /// </summary>
    IRange UsedRange { get; }
    /// <summary>
    /// The worksheet's workbook.
    /// </summary>
    IWorkbook Workbook { get; }
    /// <summary>
    /// The protection settings of Excel sheet.
    /// </summary>
    IProtectionSettings ProtectionSettings { get; }
    /// <summary>
    /// True if the worksheet is protected.
    /// </summary>
    bool Protection { get; set; }
    /// <summary>
    /// The worksheet's rows. 
    /// </summary>
    IRange Rows { get; }
    /// <summary>
    /// The row header of the freeze, the default header is 0.
    /// </summary>
    int FreezeRow { get; }
    /// <summary>
    /// The column header of the freeze, the default header is 0.
    /// </summary>
    int FreezeColumn { get; }
    /// <summary>
    /// The row number of the split, the default is 0.
    /// </summary>
    int SplitRow { get; }
    /// <summary>
    /// Gets the column number of the split, the default is 0.
    /// </summary>
    int SplitColumn { get; }
    /// <summary>
    /// The row number of the trailing freeze, the default is 0.
    /// </summary>
    int FreezeTrailingRow { get; }
    /// <summary>
    /// The column number of the trailing freeze, the default is 0.
    /// </summary>
    int FreezeTrailingColumn { get; }
    /// <summary>
    /// The color of the frozen line.
    /// </summary>
    Color FrozenLineColor { get; set; }
    /// <summary>
    /// The page setup of the worksheet.
    /// </summary>
    IPageSetup PageSetup { get; }
    /// <summary>
    /// The horizontal page breaks.
    /// </summary>
    IHPageBreaks HPageBreaks { get; }
    /// <summary>
    /// The vertical page breaks.
    /// </summary>
    IVPageBreaks VPageBreaks { get; }
    /// <summary>
    /// The background picture for the worksheet.
    /// </summary>
    byte[] BackgroundPicture { get; set; }
    /// <summary>
    /// True if fixed the number of horizontal and vertical page breaks in a worksheet.
    /// </summary>
    bool FixedPageBreaks { get; set; }
    /// <summary>
    /// The worksheet's type.
    /// </summary>
    SheetType Type { get; }
    /// <summary>
    /// A user-defined string.
    /// </summary>
    object Tag { get; set; }
    /// <summary>
    /// The default cell type for the cells of this sheet.
    /// </summary>
    BaseCellType CellType { get; set; }
    /// <summary>
    /// Object whose data is bound to this sheet.
    /// </summary>
    object DataSource { get; set; }
    /// <summary>
    /// When true, columns are generated from DataSource when it is bound.
    /// </summary>
    bool AutoGenerateColumns { get; set; }
    /// <summary>
    /// IOutlineColumn object that represents the column level buttons settings for a specified outline.
    /// </summary>
    IOutlineColumn OutlineColumn { get; }
    /// <summary>
    /// Selects the worksheet.
    /// </summary>
    /// <param name="replace"></param>
    void Select(bool replace = true);
    /// <summary>
    /// Activates this worksheet.
    /// </summary>
    void Activate();
    /// <summary>
    /// Deletes the object.
    /// </summary>
    void Delete();
    /// <summary>
    /// Evaluates a value for the worksheet
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    object Evaluate(string formula);
    /// <summary>
    /// Evaluates a formula, using the given resolver to resolve the names and references in it.
    /// </summary>
    object Evaluate(string formula, IFormulaResolver resolver);
    /// <summary>
    /// Removes any filtering so that all rows show.
    /// </summary>
    void ShowAllData();
    /// <summary>
    /// 工作表上的已用范围。
    /// Used range on worksheet.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    IRange GetUsedRange(UsedRangeType type = UsedRangeType.All);
    /// <summary>
    /// 冻结窗格。
    /// Freezes panes so that the specified rows and columns remain onscreen while scrolling the worksheet.
    /// 
    /// If row and column all is 0, unfreeze the panes.
    /// 
    /// If the row or column, one of them is greater than 1, the other one must be 0.
    /// </summary>
    /// <param name="row"></param>
    /// <param name="column"></param>
    void FreezePanes(int row, int column);
    /// <summary>
    /// 冻结尾部窗格。
    /// Freezes trailing panes so that the specified row and column always remain visible as the last rows/columns of the worksheet.
    /// 
    /// If row and column all is 0, unfreeze the trailing panes.
    /// </summary>
    /// <param name="row"></param>
    /// <param name="column"></param>
    void FreezeTrailingPanes(int row, int column);
    /// <summary>
    /// 拆分窗格。Splits the worksheet window into resizable panes of worksheets.
    /// 
    /// If row and column all is 0, unsplit the panes.
    /// </summary>
    /// <param name="row"></param>
    /// <param name="column"></param>
    void SplitPanes(int row, int column);
    /// <summary>
    /// Same as FreezePanes(0, 0).
    /// </summary>
    void UnfreezePanes();
    /// <summary>
    /// Same as FreezeTrailingPanes(0, 0).
    /// </summary>
    void UnfreezeTrailingPanes();
    /// <summary>
    /// Same as SplitPanes(0, 0).
    /// </summary>
    void UnsplitPanes();
    /// <summary>
    /// The collection of all panes in the worksheet.
    /// </summary>
    IPanes Panes { get; }
    /// <summary>
    /// The active pane in the worksheet.
    /// </summary>
    IPane ActivePane { get; }
    /// <summary>
    /// Saves this sheet to a file, choosing the format from the extension.
    /// </summary>
    void Save(string fileName);
    /// <summary>
    /// Saves this sheet to a file in the given format whatever the extension is.
    /// </summary>
    void Save(string fileName, SaveFileFormat fileFormat);
    /// <summary>
    /// Saves this sheet to a stream in the given format.
    /// </summary>
    void Save(Stream fileStream, SaveFileFormat fileFormat);

    /// <summary>
    /// Saves the worksheet to the specified location, the file type is detected from the file extension.
    /// </summary>
    /// <param name="fileName">A relative or absolute path for the file to be saved.</param>
    /// <param name="options">A value that contains a set of SaveOptions. SpreadJSIO will automatically determine file format.</param>
    void Save(string fileName, SaveOptionsBase options);

    /// <summary>
    /// Saves the worksheet to the specified location, the file type is determined from the fileFormat.
    /// </summary>
    /// <param name="fileStream">A stream opened over the original file that a sheet was loaded from. The stream must be able to be read from, written to and seeked within.</param>
    /// <param name="options">A value that contains a set of SaveOptions. SpreadJSIO will automatically determine file format.</param>
    void Save(Stream fileStream, SaveOptionsBase options);

    /// <summary>
    /// Copies the sheet; when workbook is null the copy stays in the current workbook.
    /// </summary>
    IWorksheet Copy(IWorkbook workbook = null);
    /// <summary>
    /// Copy specific worksheet before the target worksheet.
    /// </summary>
    /// <param name="targetSheet">The target worksheet which the specific worksheet will be copied before it.</param>
    /// <returns></returns>
    IWorksheet CopyBefore(IWorksheet targetSheet);
    /// <summary>
    /// Copy specific worksheet after the target worksheet.
    /// </summary>
    /// <param name="targetSheet">The target worksheet which the specific worksheet will be copied after it.</param>
    /// <returns></returns>
    IWorksheet CopyAfter(IWorksheet targetSheet);
    /// <summary>
    /// Moves the sheet; when workbook is null it stays in the current workbook.
    /// </summary>
    IWorksheet Move(IWorkbook workbook = null);
    /// <summary>
    /// Move specific worksheet before the target worksheet.
    /// </summary>
    /// <param name="targetSheet">The target worksheet which the specific worksheet will be placed before it.</param>
    /// <returns></returns>
    IWorksheet MoveBefore(IWorksheet targetSheet);
    /// <summary>
    /// Move specific worksheet after the target worksheet.
    /// </summary>
    /// <param name="targetSheet">The target worksheet which the specific worksheet will be placed after it.</param>
    /// <returns></returns>
    IWorksheet MoveAfter(IWorksheet targetSheet);
    /// <summary>
    /// Renders the sheet to an image file whose type follows the file extension.
    /// </summary>
    void ToImage(string imageFile);

    /// <summary>
    /// Renders the sheet to an image file using the given options.
    /// </summary>
    void ToImage(string imageFile, ImageSaveOptions options);
    /// <summary>
    /// Renders the sheet to a stream as the given image type; a stream has no extension to choose
    /// the type from.
    /// </summary>
    void ToImage(Stream stream, ImageType imageType);
    /// <summary>
    /// Renders the sheet to a stream as the given image type, using the given options.
    /// </summary>
    void ToImage(Stream stream, ImageType imageType, ImageSaveOptions options);
    /// <summary>
    /// Protects the sheet, with no password when password is null.
    /// </summary>
    void Protect(string password = null);
    /// <summary>
    /// Removes protection; pass the password that was used to protect the sheet.
    /// </summary>
    void Unprotect(string password = null);
    /// <summary>
    /// Serializes this sheet to a JSON string.
    /// </summary>
    string ToJson(SerializationOptions serializationOptions = null);
    /// <summary>
    /// Writes this sheet as JSON to the given stream.
    /// </summary>
    void ToJson(Stream stream, SerializationOptions serializationOptions = null);
    /// <summary>
    /// Loads this sheet from a JSON string.
    /// </summary>
    void FromJson(string json, DeserializationOptions deserializationOptions = null);
    /// <summary>
    /// Loads this sheet from a stream of JSON.
    /// </summary>
    void FromJson(Stream stream, DeserializationOptions deserializationOptions = null);
    /// <summary>
    /// Prints this sheet; null options use the default print settings.
    /// </summary>
    void PrintOut(PrintOutOptions options = null);
  }
}
