/*
 * Wraps a workbook model (the impl field, an IWorkbook2 built by NewImpl) with the public workbook
 * API: opening and saving in several formats, workbook and sheet events, settings, protection,
 * links and template processing. The package and SJS open paths read into a fresh model, wrap its
 * sheets and only then swap it in through the WorkbookModel setter. That setter deactivates the
 * old active sheet, unlinks the old model, drops the lazily built wrapper collections and pushes
 * the settings stored on this wrapper onto the new model through RefreshSettings. Save dispatches
 * by format to package, CSV, PDF, HTML and SJS writers, with optional signing and password
 * encryption for packages. Template processing round-trips the workbook through a memory stream
 * and refills this instance from the copy. Static members such as the license key, logger factory,
 * JSON serializers and custom functions are shared by every instance.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Cryptography;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Expressions;
using GrapeCity.Documents.Excel.Forms;
using GrapeCity.Documents.Excel.Functions;
using GrapeCity.Documents.Excel.Resources;
using Microsoft.Extensions.Logging;
using ShapeBase = GrapeCity.Documents.Excel.Drawing.ShapeBase; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel
{
  public sealed class Workbook : IWorkbook, IValueResolver, WorkbookContext3
  {
    private static readonly ILogger Logger = LogHelper.GetLogger<Workbook>();
    /// <summary>
    /// View provider handed to every model that NewImpl builds; Clone, UpdateExcelLink and
    /// ProcessTemplate pass it to the helper workbooks they create, so those share it.
    /// </summary>
    private readonly IViewProvider implProvider;
    /// <summary>
    /// Current model that most members forward to. ReleaseModel sets it to null; Calculate,
    /// RefreshCalculation, Dirty, SaveXlsx and GetDefinedStyle check for that and return early,
    /// while the other members read it without a check.
    /// </summary>
    private IWorkbook2 impl;
    /// <summary>
    /// Lazily built wrapper over the model; ResetCachedCollections clears it together with the
    /// other cached collections whenever the model is replaced, so the next read builds a new one
    /// against the current model.
    /// </summary>
    private WorksheetCollection worksheets;
    /// <summary>
    /// Built by EnsureSelectedSheets and cleared by RefreshSettings and RefreshImpl rather than by
    /// ResetCachedCollections.
    /// </summary>
    private WorksheetCollection selectedSheets;
    private NameCollection names;
    private IStyleCollection styles;
    private ITableStyleCollection tableStyles;
    private IPivotCaches pivotCaches;
    /// <summary>
    /// IsEncryptedFile compares this with the first eight bytes of a stream, read as a
    /// little-endian UInt64 by BinaryReader.
    /// </summary>
    private const ulong EncryptedOle2Signature = 16220472316735377360;
    private IThemeHolder themeServices;
    private WorkbookOptions2 extensionContext;
    private IWorkbookView bookView;
    private ISlicerCaches slicerCaches;
    /// <summary>
    /// The three formatter fields are stored here as well as on the model so that RefreshSettings
    /// can push them onto a replacement model.
    /// </summary>
    private IValueFactory resultFormatter;
    private IValueFactory defaultFormat;
    private ExportFormat valueFormatter;
    /// <summary>
    /// Set only by the license-key constructors and null otherwise; RefreshSettings copies it, null
    /// or not, into each new model's CalculationContextValue.
    /// </summary>
    private readonly LicenseChecker licenseChecker;
    /// <summary>
    /// Settings like this one mirror a model property: the setter writes both, and RefreshSettings
    /// reapplies the stored value after a model swap.
    /// </summary>
    private bool autoParse;
    private bool deferUpdateDirtyState;
    /// <summary>
    /// In this file it is read and written only by the obsolete AllowDynamicArray property.
    /// </summary>
    internal bool dynamicArraysEnabled;
    /// <summary>
    /// Starts as the current thread culture; the model receives the InvariantFormats form built
    /// from it.
    /// </summary>
    private CultureInfo culture;
    private ExcelOptions options;
    private BuiltInDocumentPropertyCollection builtInDocumentProperties;
    private CustomDocumentPropertyCollection customDocumentProperties;
    private ICustomViews customViews;
    private WriteProtection writeProtection;
    /// <summary>
    /// OpenXlsx compares this with the first four bytes of the stream read as a little-endian
    /// UInt32; any other value sends the stream through the decryptor.
    /// </summary>
    private const uint ZipSignature = 67324752;
    /// <summary>
    /// Static, so one value is shared by every workbook in the process.
    /// </summary>
    private static string fontsFolderPath;
    private WorksheetSignatureSet signatures;
    private IGraphicsInfo graphicsInfo;
    /// <summary>
    /// Both flags start true and are pushed to the model by RefreshSettings.
    /// </summary>
    private bool resetAdjacentRangeBorder = true;
    private bool enableCalculation = true;

    /// <summary>
    /// Runs once before the type is first used and installs the process-wide service and shape
    /// factories; PrintOut and SaveHtmlArchive call CreateServices on the service factory installed
    /// here.
    /// </summary>
    static Workbook()
    {
      ApplicationContext.ServicesFactory = new ExcelServicesFactory();
      ShapeFactory.Factory = new FormControlShapeFactory();
      ResourceStreamProvider.EnsureInitialized();
    }

    /// <summary>
    /// Builds the model through the internal constructor, then refuses construction when that model
    /// reports IsPrinting, picking the license message by the sign of SheetCount: zero, negative or
    /// positive. On success the text measurer becomes the default format, and the DefaultFormat
    /// setter forwards it to the model as well.
    /// </summary>
    public Workbook()
      : this((IViewProvider) new DefaultViewProvider())
    {
      if (this.WorkbookModel.IsPrinting)
      {
        if (this.WorkbookModel.SheetCount == 0)
          throw new InvalidOperationException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseCreateWorkbookNoLicense2));
        if (this.WorkbookModel.SheetCount < 0)
          throw new InvalidOperationException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseCreateWorkbookEvaluationLicense2));
        throw new InvalidOperationException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseCreateWorkbookProductLicense2));
      }
      this.DefaultFormat = TextMeasurer.Instance;
    }

    /// <summary>
    /// Runs the parameterless constructor first, so its license check applies, and then replaces
    /// the model's layout flags with ones built from options.
    /// </summary>
    public Workbook(WorkbookOptions options)
      : this()
    {
      this.WorkbookModel.LayoutFlags = this.CreateLayoutFlags(options);
    }

    /// <summary>
    /// Only PixelBasedColumnWidth is carried into the flag state.
    /// </summary>
    private FlagState CreateLayoutFlags(WorkbookOptions options)
    {
      return new FlagState() { Enabled = options.PixelBasedColumnWidth };
    }

    /// <summary>
    /// NoInlining keeps this constructor in its own stack frame, so Assembly.GetCallingAssembly
    /// reports the assembly that called it and not one it could be inlined into.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Workbook(string licenseKey)
      : this((IViewProvider) new DefaultViewProvider())
    {
      Assembly callingAssembly = Assembly.GetCallingAssembly();
      // A null or empty key, or a key whose hash does not match the calling assembly's key, is
      // rejected before any license object is created.
      if (string.IsNullOrEmpty(licenseKey) || !Workbook.IsLicenseValid(licenseKey, callingAssembly))
        throw new ArgumentException(ResourceStrings.ExceptionLicenseInvalidKey2);
      this.licenseChecker = new LicenseChecker();
      bool failed = false;
      // Any exception thrown by SetLicense is turned into the same invalid-key error instead of
      // escaping, and a StatusCode of zero afterwards is treated the same way.
      try
      {
        this.licenseChecker.SetLicense(licenseKey, callingAssembly);
      }
      catch
      {
        failed = true;
      }
      if (failed || this.licenseChecker.StatusCode == 0)
        throw new ArgumentException(ResourceStrings.ExceptionLicenseInvalidKey2);
      // When the evaluation period is over, the message is chosen by the sign of StatusCode, just
      // as the parameterless constructor chooses by SheetCount.
      if (this.licenseChecker.IsEvaluationOver)
      {
        if (this.licenseChecker.StatusCode == 0)
          throw new ArgumentException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseCreateWorkbookNoLicense2));
        if (this.licenseChecker.StatusCode < 0)
          throw new ArgumentException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseCreateWorkbookEvaluationLicense2));
        throw new ArgumentException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseCreateWorkbookProductLicense2));
      }
      // The checker is handed to the model here, and RefreshSettings hands it again to every model
      // that replaces this one.
      this.WorkbookModel.CalculationContextValue = this.licenseChecker;
      this.DefaultFormat = TextMeasurer.Instance;
    }

    /// <summary>
    /// The chained constructor does the license work; NoInlining again keeps the calling-assembly
    /// lookup tied to the real caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Workbook(string licenseKey, WorkbookOptions options)
      : this(licenseKey)
    {
      this.WorkbookModel.LayoutFlags = this.CreateLayoutFlags(options);
    }

    /// <summary>
    /// Shared by the public constructors, Clone and the helper workbooks. Culture and implProvider
    /// are assigned before NewImpl because NewImpl reads both. Assigning through the WorkbookModel
    /// setter links the model back to this workbook and pushes the stored settings. The starting
    /// sheet is then requested with GetSheet(-1, true, false), the same call AddSheet makes with an
    /// explicit index.
    /// </summary>
    internal Workbook(IViewProvider provider)
    {
      this.culture = CultureInfo.CurrentCulture;
      this.implProvider = provider;
      this.WorkbookModel = this.NewImpl();
      this.WorkbookModel.GetSheet(-1, true, false);
    }

    /// <summary>
    /// Returns an empty workbook that shares the view provider and default format; it does not copy
    /// content, and GenerateReport fills it by reopening a saved stream.
    /// </summary>
    internal Workbook Clone()
    {
      return new Workbook(this.implProvider) { DefaultFormat = this.DefaultFormat };
    }

    /// <summary>
    /// When no PDF exporter service is registered, nothing is written to the stream and no error is
    /// raised.
    /// </summary>
    private void SavePdf(Stream stream, PdfSaveOptions options = null)
    {
      if (Workbook.PdfExporter != null)
        Workbook.PdfExporter.SaveToPdf(stream, this, options, new int?());
    }

    /// <summary>
    /// Writes the sheets chosen by GetHtmlSheets to one stream: a single page when IsSingleHtml
    /// allows it, otherwise a package archive with one entry per sheet plus index, tab strip and
    /// stylesheet entries.
    /// </summary>
    private void SaveHtml(Stream stream, HtmlSaveOptions options)
    {
      if (options == null)
        options = new HtmlSaveOptions();
      List<IWorksheet> sheets = this.GetHtmlSheets(options);
      // In exporting mode with more than one sheet, a summary sheet is inserted into this
      // workbook, and the last worksheet, taken as the inserted one, is appended to the export
      // list.
      if (this.WorkbookModel.IsExporting && sheets.Count > 1)
      {
        this.WorkbookModel.InsertSummarySheet(false);
        sheets.Add(this.Worksheets[this.Worksheets.Count - 1]);
      }
      // Only the first sheet is written here, and IsSingleHtml has already required the count to
      // be one.
      if (this.IsSingleHtml(sheets.Count, options))
      {
        ((Worksheet2) sheets[0]).WriteHtml(stream, null, null, options);
        return;
      }
      this.SaveHtmlArchive(stream, options, sheets);
    }

    /// <summary>
    /// Entry names are rooted at options.ExportFileName:
    /// '&lt;name&gt;_files/sheet&lt;index&gt;.htm' for each sheet, then the stylesheet and tab
    /// strip inside the same folder, and finally '&lt;name&gt;.html'. With ExportFileName 'report',
    /// the sheet with index 2 goes to 'report_files/sheet2.htm'. The index is formatted with the
    /// invariant provider.
    /// </summary>
    private void SaveHtmlArchive(Stream stream, HtmlSaveOptions options, List<IWorksheet> sheets)
    {
      using (IPackageArchive archive = ((IStreamOpener) ApplicationContext.ServicesFactory.CreateServices().PackageFactory).Open(stream, StreamAccessMode.Create, true))
      {
        StringBuilder css = new StringBuilder();
        foreach (IWorksheet sheet in sheets)
        {
          string entryName = options.ExportFileName + "_files/sheet" + sheet.Index.ToString((IFormatProvider) InvariantFormats.Provider) + ".htm";
          IPackageEntry entry = archive.GetEntry(entryName);
          // Each sheet writer fills this map with archive entry names for the images it
          // references, and every image is then written to its own entry through the PDF
          // exporter's shape saver.
          Dictionary<string, ShapeBase> images = new Dictionary<string, ShapeBase>();
          using (Stream entryStream = entry.OpenStream())
            ((Worksheet2) sheet).WriteHtml(entryStream, null, images, options);
          foreach (KeyValuePair<string, ShapeBase> image in images)
          {
            using (Stream imageStream = archive.GetEntry(image.Key).OpenStream())
              Workbook.PdfExporter.SaveShapeAsPdf(imageStream, image.Value);
          }
          // CSS fragments from every sheet are gathered and written once, as stylesheet.css, after
          // the loop.
          if (options.ExportCssSeparately)
            css.Append(Workbook.HtmlExporter.FormatReference(((Worksheet2) sheet).Core as Worksheet3));
        }
        // A tab strip is produced when more than one sheet is exported or ExportSingleTab forces
        // one, and the index page is told which case applies.
        bool withTabStrip = options.ExportSingleTab || sheets.Count != 1;
        if (options.ExportCssSeparately)
          this.WriteStylesheet(null, archive.GetEntry(options.ExportFileName + "_files/stylesheet.css"), css, options);
        if (withTabStrip)
          this.WriteTabStrip(null, archive.GetEntry(options.ExportFileName + "_files/tabstrip.htm"), options, sheets);
        using (Stream mainStream = archive.GetEntry(options.ExportFileName + ".html").OpenStream())
          this.WriteHtmlIndex(mainStream, null, options, withTabStrip);
      }
    }

    /// <summary>
    /// Derives ExportFileName from the file name without its last extension, so 'book.v2.html'
    /// gives 'book.v2', and sends side files to the folder from StringHelper.GetFilesFolder.
    /// Nothing is written when no HTML exporter service exists. A caller's options object is
    /// changed in place.
    /// </summary>
    private void SaveHtmlFile(string fileName, HtmlSaveOptions options = null)
    {
      if (Workbook.HtmlExporter == null)
        return;
      FileInfo fileInfo = new FileInfo(fileName);
      string exportFileName = fileInfo.Name.Substring(0, fileInfo.Name.LastIndexOf(".", StringComparison.Ordinal));
      string filesFolder = StringHelper.GetFilesFolder(fileName);
      // The main file is created first, and SaveHtmlFolder then deletes and recreates the side
      // folder.
      using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
      {
        if (options == null)
          options = new HtmlSaveOptions();
        options.ExportFileName = exportFileName;
        this.SaveHtmlFolder(fileStream, filesFolder, options);
      }
    }

    /// <summary>
    /// Same selection and single-page rule as SaveHtml, but sheet pages, stylesheet and tab strip
    /// go to separate files in folder, and the main stream receives only the index page.
    /// </summary>
    private void SaveHtmlFolder(Stream stream, string folder, HtmlSaveOptions options)
    {
      StringBuilder css = new StringBuilder();
      List<IWorksheet> sheets = this.GetHtmlSheets(options);
      if (this.WorkbookModel.IsExporting && sheets.Count > 1)
      {
        this.WorkbookModel.InsertSummarySheet(false);
        sheets.Add(this.Worksheets[this.Worksheets.Count - 1]);
      }
      int count = sheets.Count;
      if (this.IsSingleHtml(count, options))
      {
        ((Worksheet2) sheets[0]).WriteHtml(stream, null, null, options);
        return;
      }
      // An existing folder is deleted with all its contents, so pages from an earlier export with
      // more sheets do not remain.
      if (Directory.Exists(folder))
        Directory.Delete(folder, true);
      Directory.CreateDirectory(folder);
      foreach (IWorksheet sheet in sheets)
      {
        // Sheet writers get the folder path instead of an image map, so images are not collected
        // here as they are for archives.
        using (FileStream sheetStream = new FileStream(System.IO.Path.Combine(folder, "sheet" + sheet.Index.ToString() + ".htm"), FileMode.Create))
          ((Worksheet2) sheet).WriteHtml(sheetStream, folder, null, options);
        if (options.ExportCssSeparately)
          css.Append(Workbook.HtmlExporter.FormatReference(((Worksheet2) sheet).Core as Worksheet3));
      }
      bool withTabStrip = options.ExportSingleTab || count != 1;
      if (options.ExportCssSeparately)
        this.WriteStylesheet(System.IO.Path.Combine(folder, "stylesheet.css"), null, css, options);
      if (withTabStrip)
        this.WriteTabStrip(System.IO.Path.Combine(folder, "tabstrip.htm"), null, options, this.GetHtmlSheets(options));
      this.WriteHtmlIndex(stream, folder, options, withTabStrip);
    }

    /// <summary>
    /// A named sheet that exists takes precedence and is exported even when hidden. An empty or
    /// unknown name falls back to every sheet, skipping non-visible ones unless
    /// ExportHiddenWorksheet is set.
    /// </summary>
    private List<IWorksheet> GetHtmlSheets(HtmlSaveOptions options)
    {
      List<IWorksheet> sheets = new List<IWorksheet>();
      if (!string.IsNullOrEmpty(options.ExportSheetName) && this.Worksheets[options.ExportSheetName] != null)
      {
        sheets.Add(this.Worksheets[options.ExportSheetName]);
      }
      else
      {
        foreach (IWorksheet worksheet in this.Worksheets)
        {
          if (options.ExportHiddenWorksheet || worksheet.Visible == Visibility.Visible)
            sheets.Add(worksheet);
        }
      }
      return sheets;
    }

    /// <summary>
    /// A single page is possible only when exactly one sheet is exported, CSS stays inline, images
    /// are embedded as Base64 and no tab strip is forced; any other combination needs side files.
    /// </summary>
    private bool IsSingleHtml(int count, HtmlSaveOptions options)
    {
      return count == 1 && !options.ExportCssSeparately && options.ExportImageAsBase64 && !options.ExportSingleTab;
    }

    /// <summary>
    /// The index page gets the folder, which is null for archives, and whether a tab strip was
    /// written.
    /// </summary>
    private void WriteHtmlIndex(Stream stream, string folder, HtmlSaveOptions options, bool withTabStrip)
    {
      string html = Workbook.HtmlExporter.FormatRangeText(this.WorkbookModel as WorkbookDocument, folder, options.Options, withTabStrip);
      this.WriteText(html, options, stream);
    }

    /// <summary>
    /// A file name takes precedence over an archive entry; when neither is given, nothing is
    /// written.
    /// </summary>
    private void WriteTabStrip(string fileName, IPackageEntry entry, HtmlSaveOptions options, List<IWorksheet> sheets)
    {
      string html = Workbook.HtmlExporter.FormatSheetList(sheets);
      if (!string.IsNullOrEmpty(fileName))
      {
        using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
          this.WriteText(html, options, fileStream);
      }
      else if (entry != null)
      {
        using (Stream entryStream = entry.OpenStream())
          this.WriteText(html, options, entryStream);
      }
    }

    /// <summary>
    /// Writes the gathered CSS with the same precedence as WriteTabStrip: a file name first, then
    /// an entry, otherwise nothing.
    /// </summary>
    private void WriteStylesheet(string fileName, IPackageEntry entry, StringBuilder css, HtmlSaveOptions options)
    {
      if (!string.IsNullOrEmpty(fileName))
      {
        using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
          this.WriteText(css.ToString(), options, fileStream);
      }
      else if (entry != null)
      {
        using (Stream entryStream = entry.OpenStream())
          this.WriteText(css.ToString(), options, entryStream);
      }
    }

    /// <summary>
    /// Encoding has no == operator, so the test matches only the Encoding.UTF8 instance itself,
    /// which is replaced by an encoder that writes no byte-order mark; any other encoding object is
    /// used as given. Disposing the StreamWriter also closes the stream it was given.
    /// </summary>
    private void WriteText(string text, HtmlSaveOptions options, Stream stream)
    {
      StreamWriter writer;
      if (options.Encoding == Encoding.UTF8)
        writer = new StreamWriter(stream, new UTF8Encoding(false));
      else
        writer = new StreamWriter(stream, options.Encoding);
      writer.AutoFlush = true;
      writer.Write(text);
      writer.Dispose();
      writer.Close();
    }

    /// <summary>
    /// The file is opened read-only, and other processes may keep it open for reading and writing.
    /// </summary>
    public static string[] GetNames(string fileName)
    {
      using (FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        return Workbook.GetNames((Stream) fileStream);
    }

    /// <summary>
    /// Loads the whole stream into a throwaway workbook, so the constructor's license check
    /// applies. Returns each sheet name, then each defined name flagged Locked, prefixed with its
    /// Text up to and including the last '!'. A Text of 'Sheet1!X' with Caption 'Data' gives
    /// 'Sheet1!Data'; a Text without '!' gives only the caption, because LastIndexOf returns -1 and
    /// the prefix is empty.
    /// </summary>
    public static string[] GetNames(Stream fileStream)
    {
      Workbook workbook = new Workbook();
      WorkbookDocument document = workbook.WorkbookModel as WorkbookDocument;
      WorkbookReader.LoadWorkbook(document, fileStream);
      List<string> names = new List<string>();
      foreach (Worksheet3 sheet in document.Sheets)
        names.Add(sheet.Name);
      foreach (ViewState2 name in document.CalculationEngine.Workbook)
      {
        if (name.Locked)
          names.Add(name.Text.Substring(0, name.Text.LastIndexOf('!') + 1) + name.Caption);
      }
      return names.ToArray();
    }

    /// <summary>
    /// File-path forms of ImportData open the file for reading with shared read/write access and
    /// delegate to the stream overloads.
    /// </summary>
    public static object[,] ImportData(string fileName, string sourceName)
    {
      using (FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        return Workbook.ImportData((Stream) fileStream, sourceName);
    }

    public static object[,] ImportData(string fileName, string worksheetName, int row, int column, int rowCount, int columnCount)
    {
      using (FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        return Workbook.ImportData((Stream) fileStream, worksheetName, row, column, rowCount, columnCount);
    }

    /// <summary>
    /// A source without '!' is treated as a worksheet name and imports that sheet's data. With '!',
    /// the text is parsed as a formula: a reference yields its rectangle, a sheet-qualified name is
    /// looked up as a table on that sheet, and anything else returns null.
    /// </summary>
    public static object[,] ImportData(Stream fileStream, string sourceName)
    {
      if (sourceName.IndexOf('!') < 0)
        return Workbook.ImportNamedData(fileStream, sourceName, null);
      FormulaSyntaxTree tree = FormulaSyntaxTree.Parse(sourceName);
      if (tree.Root is ReferenceNode referenceNode)
      {
        Reference reference = referenceNode.Reference;
        // Counts come from inclusive bounds, so rows 2 to 4 give a rowCount of 3.
        return Workbook.ImportData(fileStream, reference.WorksheetName, reference.Row, reference.Column, reference.LastRow - reference.Row + 1, reference.LastColumn - reference.Column + 1);
      }
      if (tree.Root is NameNode nameNode)
        return Workbook.ImportNamedData(fileStream, nameNode.WorksheetName, nameNode.Name);
      return null;
    }

    /// <summary>
    /// With a table name, the whole workbook is loaded to find the table's range on the named
    /// sheet, and the range overload then reads the stream again; null is returned when the sheet
    /// or table is not found.
    /// </summary>
    private static object[,] ImportNamedData(Stream stream, string worksheetName, string tableName)
    {
      Workbook workbook = new Workbook();
      WorkbookDocument document = workbook.WorkbookModel as WorkbookDocument;
      if (!string.IsNullOrEmpty(tableName))
      {
        WorkbookReader.LoadWorkbook(document, stream);
        foreach (Worksheet3 sheet in document.Sheets)
        {
          if (sheet.Name.Equals(worksheetName))
          {
            foreach (TableModel table in sheet.Tables.Tables)
            {
              if (table.Name.Equals(tableName))
                return Workbook.ImportData(stream, worksheetName, table.Range.Row, table.Range.Column, table.Range.RowCount, table.Range.ColumnCount);
            }
          }
        }
        return null;
      }
      // Without a table name, only the named sheet is loaded, bounded by a range from 0,0 with
      // int.MaxValue extents.
      WorksheetReader.LoadWorkbook(document, stream, worksheetName, new CellRange4(0, 0, int.MaxValue, int.MaxValue));
      Worksheet3 worksheet = document.Sheets[worksheetName];
      if (worksheet == null)
        throw new ArgumentException(ResourceStrings.ExceptionWorksheetNotExists2);
      // A sheet that is not visible yields null rather than data.
      if (worksheet.Visible != Visibility.Visible)
        return null;
      CellRange4 usedRange = worksheet.GetUsedRange(UsedRangeType.Data, new CellRange4?(), UsedRangeOptions.Default);
      // The read starts at the top-left cell and passes the data used range's end row and end
      // column as the last two arguments.
      object value = workbook.Worksheets[worksheetName].Range[0, 0, usedRange.EndRow, usedRange.EndColumn].Value;
      object[,] result = value as object[,];
      // A single cell comes back as a scalar, so it is wrapped in a 1x1 array; this path therefore
      // returns a 2-D array for both shapes.
      if (result != null)
        return result;
      result = new object[1, 1];
      result[0, 0] = value;
      return result;
    }

    /// <summary>
    /// Loads only the requested sheet and window into a throwaway workbook and reads the same
    /// window back; an unknown sheet name raises ArgumentException.
    /// </summary>
    public static object[,] ImportData(Stream fileStream, string worksheetName, int row, int column, int rowCount, int columnCount)
    {
      Workbook workbook = new Workbook();
      WorkbookDocument document = workbook.WorkbookModel as WorkbookDocument;
      WorksheetReader.LoadWorkbook(document, fileStream, worksheetName, new CellRange4(row, column, rowCount, columnCount));
      if (document.Sheets[worksheetName] == null)
        throw new ArgumentException(ResourceStrings.ExceptionWorksheetNotExists2);
      object value = workbook.Worksheets[worksheetName].Range[row, column, rowCount, columnCount].Value;
      object[,] result = value as object[,];
      if (result != null)
        return result;
      result = new object[1, 1];
      result[0, 0] = value;
      return result;
    }

    /// <summary>
    /// These services are looked up on every access; the 'as' casts yield null when the registered
    /// service lacks the interface, which SavePdf and SaveHtmlFile check for.
    /// </summary>
    internal static IStreamConverter Encryptor => ApplicationContext.Services.Encryptor as IStreamConverter;

    internal static ActiveHost ExportHelper => ApplicationContext.Services.FileStreams as ActiveHost;

    internal static IWorkbookExporter PdfExporter => ApplicationContext.Services.PartSource as IWorkbookExporter;

    internal static IFormulaWriter HtmlExporter => ApplicationContext.Services.PartHandler as IFormulaWriter;

    /// <summary>
    /// Internal change notification, raised after sheet activation, selection and content changes,
    /// new sheets, opening, sheet removal, theme changes and model release.
    /// </summary>
    internal event EventHandler Updated;

    public event EventHandler AfterSave;

    public event EventHandler BeforeSave;

    public event EventHandler<SheetEventArgs> NewSheet;

    public event EventHandler Opened;

    public event EventHandler<SheetEventArgs> SheetActivate;

    public event EventHandler<SheetEventArgs> SheetBeforeDelete;

    public event EventHandler<RangeEventArgs> SheetChange;

    public event EventHandler<SheetEventArgs> SheetDeactivate;

    public event EventHandler<RangeEventArgs> SheetSelectionChange;

    internal void RaiseUpdated()
    {
      this.Updated?.Invoke((object) this, EventArgs.Empty);
    }

    private void RaiseAfterSave()
    {
      this.AfterSave?.Invoke((object) this, EventArgs.Empty);
    }

    private void RaiseBeforeSave()
    {
      this.BeforeSave?.Invoke((object) this, EventArgs.Empty);
    }

    /// <summary>
    /// The public event is raised first and the internal Updated notification after it.
    /// </summary>
    private void RaiseNewSheet(SheetEventArgs args)
    {
      this.NewSheet?.Invoke((object) this, args);
      this.RaiseUpdated();
    }

    /// <summary>
    /// OpenJsonFile calls RaiseOpened directly, so JSON opens raise Opened without Updated, while
    /// package and SJS opens raise both.
    /// </summary>
    private void OnOpened()
    {
      this.RaiseOpened();
      this.RaiseUpdated();
    }

    private void RaiseOpened()
    {
      this.Opened?.Invoke((object) this, EventArgs.Empty);
    }

    /// <summary>
    /// The sheet's own Activated event fires before the workbook-level SheetActivate.
    /// </summary>
    internal void ActivateSheetView(Worksheet2 sheet)
    {
      sheet.RaiseActivated();
      this.RaiseSheetActivate(new SheetEventArgs(sheet));
    }

    private void RaiseSheetActivate(SheetEventArgs args)
    {
      this.SheetActivate?.Invoke((object) this, args);
      this.RaiseUpdated();
    }

    internal void RaiseSheetBeforeDelete(SheetEventArgs args)
    {
      this.SheetBeforeDelete?.Invoke((object) this, args);
    }

    /// <summary>
    /// Lets callers skip building RangeEventArgs when no SheetChange handler is attached.
    /// </summary>
    internal bool HasSheetChangeHandlers => this.SheetChange != null;

    internal void RaiseSheetChange(RangeEventArgs args)
    {
      this.SheetChange?.Invoke((object) this, args);
      this.RaiseUpdated();
    }

    /// <summary>
    /// Unlike activation, deactivation does not raise Updated.
    /// </summary>
    internal void DeactivateSheetView(Worksheet2 sheet)
    {
      sheet.RaiseDeactivated();
      this.RaiseSheetDeactivate(new SheetEventArgs(sheet));
    }

    private void RaiseSheetDeactivate(SheetEventArgs args)
    {
      this.SheetDeactivate?.Invoke((object) this, args);
    }

    internal void RaiseSheetSelectionChange(RangeEventArgs args)
    {
      this.SheetSelectionChange?.Invoke((object) this, args);
      this.RaiseUpdated();
    }

    /// <summary>
    /// Static, so setting it affects logging for every workbook.
    /// </summary>
    public static ILoggerFactory LoggerFactory
    {
      get
      {
        return LogHelper.LoggerFactory;
      }
      set
      {
        LogHelper.LoggerFactory = value;
      }
    }

    /// <summary>
    /// The formatter setters store the value and forward it to the current model when one exists;
    /// RefreshSettings reapplies the stored values when the model is replaced.
    /// </summary>
    internal ExportFormat ValueFormatter
    {
      get
      {
        return this.valueFormatter;
      }
      set
      {
        this.valueFormatter = value;
        if (this.impl != null)
          this.impl.OutputModeValue = this.valueFormatter;
      }
    }

    internal IValueFactory ResultFormatter
    {
      get
      {
        return this.resultFormatter;
      }
      set
      {
        this.resultFormatter = value;
        if (this.impl != null)
          this.impl.RenderInfoValue = this.resultFormatter;
      }
    }

    internal IValueFactory DefaultFormat
    {
      get
      {
        return this.defaultFormat;
      }
      private set
      {
        this.defaultFormat = value;
        if (this.impl != null)
          this.impl.CurrentRenderObject = this.defaultFormat;
      }
    }

    /// <summary>
    /// Replacing the model is the central step of every package and SJS open, of CSV opens and of
    /// FromJson; the setter keeps the wrapper state in step with whichever model is current.
    /// </summary>
    internal IWorkbook2 WorkbookModel
    {
      get
      {
        return this.impl;
      }
      set
      {
        if (this.impl == value)
          return;
        // The outgoing model's active sheet is deactivated while it is still current; the model is
        // then unlinked from this workbook and stripped of its render object and calculation
        // context.
        if (this.impl != null)
        {
          if (this.ActiveSheet != null)
            this.DeactivateSheetView(this.ActiveSheet as Worksheet2);
          this.impl.Workbook = null;
          this.impl.CurrentRenderObject = null;
          this.impl.CalculationContextValue = null;
        }
        this.impl = value;
        // Assigning null yields a fresh empty model, which the FromJson overloads use to start
        // from a blank state.
        if (this.impl == null)
          this.impl = this.NewImpl();
        this.impl.Workbook = this;
        // Cached wrappers are cleared before the settings are reapplied and before the new active
        // sheet is activated, so anything built after this point is built against the new model.
        this.ResetCachedCollections();
        this.RefreshSettings();
        if (this.ActiveSheet != null)
          this.ActivateSheetView(this.ActiveSheet as Worksheet2);
      }
    }

    /// <summary>
    /// Options, the document property collections, custom views, write protection and signatures
    /// are not cleared here, so they keep the objects they were created with.
    /// </summary>
    private void ResetCachedCollections()
    {
      this.slicerCaches = null;
      this.styles = null;
      this.tableStyles = null;
      this.pivotCaches = null;
      this.worksheets = null;
      this.bookView = null;
      this.names = null;
      this.themeServices = null;
      this.extensionContext = null;
    }

    [Obsolete]
    public bool AllowDynamicArray
    {
      get
      {
        return this.dynamicArraysEnabled;
      }
      set
      {
        this.dynamicArraysEnabled = value;
      }
    }

    /// <summary>
    /// RefreshSettings also reapplies the stored value after a model swap.
    /// </summary>
    public bool DeferUpdateDirtyState
    {
      get
      {
        return this.deferUpdateDirtyState;
      }
      set
      {
        this.deferUpdateDirtyState = value;
        this.impl.DeferUpdateDirtyState = value;
      }
    }

    public string Name
    {
      get
      {
        return this.impl.Name;
      }
      set
      {
        this.impl.Name = value;
      }
    }

    public string FullName => this.impl.FullName;

    public string Path
    {
      get
      {
        return this.impl.Path;
      }
      set
      {
        this.impl.Path = value;
      }
    }

    /// <summary>
    /// Built on first read from the model's selected sheet names and then cached.
    /// </summary>
    public IWorksheets SelectedSheets
    {
      get
      {
        this.EnsureSelectedSheets();
        return (IWorksheets) this.selectedSheets;
      }
    }

    /// <summary>
    /// When the model has no selected names but an active sheet exists, that sheet's name is added
    /// to the model's own set, so the first read of SelectedSheets can change model state. The
    /// result stays cached until RefreshSettings or RefreshImpl clears it.
    /// </summary>
    internal void EnsureSelectedSheets()
    {
      if (this.selectedSheets != null)
        return;
      HashSet<string> te = this.WorkbookModel.SelectedSheetNames;
      IWorksheet activeSheet = this.ActiveSheet;
      string activeSheetName = (string) null;
      if (activeSheet != null)
      {
        activeSheetName = activeSheet.Name;
        if (te.Count == 0)
          te.Add(activeSheetName);
      }
      this.selectedSheets = new WorksheetCollection(this, te, activeSheetName);
    }

    /// <summary>
    /// Stored here because RefreshSettings and RefreshImpl copy it onto each new model.
    /// </summary>
    public IGraphicsInfo GraphicsInfo
    {
      get
      {
        return this.graphicsInfo;
      }
      set
      {
        this.graphicsInfo = value;
        this.WorkbookModel.GraphicsInfo = value;
      }
    }

    /// <summary>
    /// Created on first read and kept across model swaps.
    /// </summary>
    public IExcelOptions Options
    {
      get
      {
        if (this.options == null)
          this.options = new ExcelOptions(this);
        return (IExcelOptions) this.options;
      }
    }

    public IBuiltInDocumentPropertyCollection BuiltInDocumentProperties
    {
      get
      {
        if (this.builtInDocumentProperties == null)
          this.builtInDocumentProperties = new BuiltInDocumentPropertyCollection(this);
        return (IBuiltInDocumentPropertyCollection) this.builtInDocumentProperties;
      }
    }

    public ICustomDocumentPropertyCollection CustomDocumentProperties
    {
      get
      {
        if (this.customDocumentProperties == null)
          this.customDocumentProperties = new CustomDocumentPropertyCollection(this);
        return (ICustomDocumentPropertyCollection) this.customDocumentProperties;
      }
    }

    public ICustomViews CustomViews
    {
      get
      {
        if (this.customViews == null)
          this.customViews = (ICustomViews) new CustomViewCollection(this);
        return this.customViews;
      }
    }

    /// <summary>
    /// Created on first read with the model current at that time, and not rebuilt when the model is
    /// replaced.
    /// </summary>
    public WriteProtection WriteProtection
    {
      get
      {
        if (this.writeProtection == null)
          this.writeProtection = new WriteProtection(this.WorkbookModel);
        return this.writeProtection;
      }
    }

    public static string FontsFolderPath
    {
      get
      {
        return Workbook.fontsFolderPath;
      }
      set
      {
        Workbook.fontsFolderPath = value;
      }
    }

    public ISignatureSet Signatures
    {
      get
      {
        if (this.signatures == null)
          this.signatures = new WorksheetSignatureSet(this);
        return (ISignatureSet) this.signatures;
      }
    }

    /// <summary>
    /// Static members like this one live on the document type, so they apply to every workbook in
    /// the process.
    /// </summary>
    public static IJsonSerializer TagJsonSerializer
    {
      get
      {
        return WorkbookDocument.SharedJsonSerializer;
      }
      set
      {
        WorkbookDocument.SharedJsonSerializer = value;
      }
    }

    public static IJsonSerializer ValueJsonSerializer
    {
      get
      {
        return WorkbookDocument.JsonSerializer;
      }
      set
      {
        WorkbookDocument.JsonSerializer = value;
      }
    }

    public static IWebRequestHandler WebRequestHandler
    {
      get
      {
        return WorkbookDocument.WebRequestHandler;
      }
      set
      {
        WorkbookDocument.WebRequestHandler = value;
      }
    }

    public bool AutoParse
    {
      get
      {
        return this.autoParse;
      }
      set
      {
        this.autoParse = value;
        this.impl.AutoParse = value;
      }
    }

    /// <summary>
    /// Stored only on this wrapper; nothing in this file forwards it to the model.
    /// </summary>
    public bool AutoRoundValue { get; set; }

    internal IPivotVisibility ExtensionContext
    {
      get
      {
        if (this.extensionContext == null)
          this.extensionContext = new WorkbookOptions2(this);
        return this.extensionContext;
      }
    }

    public IWorkbookView BookView
    {
      get
      {
        if (this.bookView == null)
          this.bookView = (IWorkbookView) new WorkbookView(this);
        return this.bookView;
      }
    }

    /// <summary>
    /// Read-only here; Protect and Unprotect change it.
    /// </summary>
    public bool ProtectStructure
    {
      get
      {
        return this.impl.Protection.LockStructure;
      }
    }

    public bool ProtectWindows
    {
      get
      {
        return this.impl.Protection.LockWindows;
      }
    }

    /// <summary>
    /// R1C1 is stored as the model's IsCalculated flag set to true; any other value clears the flag
    /// and reads back as A1.
    /// </summary>
    public ReferenceStyle ReferenceStyle
    {
      get
      {
        if (this.impl.IsCalculated)
          return ReferenceStyle.R1C1;
        return ReferenceStyle.A1;
      }
      set
      {
        if (value == ReferenceStyle.R1C1)
          this.impl.IsCalculated = true;
        else
          this.impl.IsCalculated = false;
      }
    }

    public IWorksheets Worksheets
    {
      get
      {
        if (this.worksheets == null)
          this.worksheets = new WorksheetCollection(this);
        return (IWorksheets) this.worksheets;
      }
    }

    /// <summary>
    /// Returns null when the model has no active sheet or its active sheet is flagged IsAddition.
    /// When the sheet has no wrapper yet, a Worksheet2 is constructed over it, and the result is
    /// then read from the sheet's Loader rather than taken from the new object.
    /// </summary>
    public IWorksheet ActiveSheet
    {
      get
      {
        IWorksheet2 activeSheet = this.impl.ActiveSheet;
        if (activeSheet == null || activeSheet.IsAddition)
          return (IWorksheet) null;
        if (activeSheet.Loader == null)
          new Worksheet2(activeSheet);
        return activeSheet.Loader as IWorksheet;
      }
      // The value must be a Worksheet2, because the cast throws for any other IWorksheet.
      // Selecting the sheet that is already active does nothing; otherwise the old sheet is
      // deactivated, the model switches, the selection is fixed, and the new sheet is activated.
      internal set
      {
        IWorksheet2 activeSheet = ((Worksheet2) value).Core;
        if (this.impl.ActiveSheet == activeSheet)
          return;
        if (this.ActiveSheet != null)
          this.DeactivateSheetView(this.ActiveSheet as Worksheet2);
        this.impl.ActiveSheet = activeSheet;
        this.UpdateSelectedSheets();
        if (this.ActiveSheet == null)
          return;
        this.ActivateSheetView(this.ActiveSheet as Worksheet2);
      }
    }

    /// <summary>
    /// A multi-sheet selection survives when it already contains the new active sheet; otherwise it
    /// collapses to that sheet alone. With {A, B} selected, activating B keeps {A, B}, while
    /// activating C leaves {C}. No active sheet empties the selection.
    /// </summary>
    private void UpdateSelectedSheets()
    {
      IWorksheet2 activeSheet = this.impl.ActiveSheet;
      HashSet<string> te = this.impl.SelectedSheetNames;
      if (activeSheet == null)
      {
        te.Clear();
      }
      else
      {
        if (te.Contains(activeSheet.Name))
          return;
        te.Clear();
        te.Add(activeSheet.Name);
      }
    }

    /// <summary>
    /// Loaded from the theme store on every read.
    /// </summary>
    public ITheme Theme
    {
      get
      {
        return this.ThemeServices.LoadTheme();
      }
      set
      {
        if (value != null)
        {
          // A built-in theme is cloned before ownership is set, so the passed object itself is not
          // given this workbook as owner; a custom theme is adopted as is. The render context's
          // styles are then cleared.
          ITheme theme = value.IsBuiltIn ? ((GrapeCity.Documents.Excel.Theme) value).Clone() : value;
          ((GrapeCity.Documents.Excel.Theme) theme).OwnerWorkbook = this;
          this.ThemeServices.WriteTheme(theme);
          this.ApplyThemeChanges();
        }
        else
          throw new ArgumentNullException();
      }
    }

    /// <summary>
    /// Returns a new collection on every read.
    /// </summary>
    public IIconSets IconSets
    {
      get
      {
        return (IIconSets) new IconSetCollection();
      }
    }

    /// <summary>
    /// A null value in the model reads back as 'None'.
    /// </summary>
    public string DefaultTableStyle
    {
      get
      {
        return this.impl.RenderContext.Layout.NameStyleTable.FontName ?? "None";
      }
      set
      {
        this.impl.RenderContext.Layout.NameStyleTable.FontName = value;
      }
    }

    /// <summary>
    /// A null value falls back to the current culture. The model's culture is updated on every set,
    /// but styles are re-cultured and the theme's IsBuiltIn flag is resynchronized only when a
    /// different CultureInfo object is assigned; != compares references here.
    /// </summary>
    public CultureInfo Culture
    {
      get
      {
        return this.culture;
      }
      set
      {
        bool flag = false;
        if (this.culture != value)
          flag = true;
        this.culture = value ?? CultureInfo.CurrentCulture;
        this.impl.Culture = InvariantFormats.FromCulture(this.culture);
        if (!flag)
          return;
        this.impl.RenderContext.Styles.ApplyCulture(this.impl.Culture);
        ((GrapeCity.Documents.Excel.Theme) this.Theme).IsBuiltIn = this.impl.RenderContext.Styles.ThemeSettings.IsBuiltIn;
      }
    }

    /// <summary>
    /// Also reapplied by RefreshSettings, and ProcessTemplate turns it off temporarily.
    /// </summary>
    public bool EnableCalculation
    {
      get
      {
        return this.enableCalculation;
      }
      set
      {
        this.enableCalculation = value;
        this.impl.EnableCalculation = value;
      }
    }

    /// <summary>
    /// Creates a fresh services set for each call; its Styles service serves as the print writer
    /// and is disposed when printing ends. Null options mean PrintOutOptions.Default.
    /// </summary>
    public void PrintOut(PrintOutOptions options = null)
    {
      IExcelServices services = ApplicationContext.ServicesFactory.CreateServices();
      using (IPrintWriter printWriter = (IPrintWriter) services.Styles)
        printWriter.PrintToPdf(this, (IWorkbookExporter) services.PartSource, Workbook.ResolvePrintOptions(options), new int?());
    }

    private static PrintOutOptions ResolvePrintOptions(PrintOutOptions options)
    {
      if (options == null)
        options = PrintOutOptions.Default;
      return options;
    }

    /// <summary>
    /// Synchronized on a static method locks on the Workbook type, so concurrent registrations run
    /// one at a time. Names are upper-cased, so lookups ignore case. With canOverride, existing
    /// overloads are removed first; without it, a name already present throws. The volatile flag is
    /// recorded only when the name's list is first created, so adding an overload under an existing
    /// name does not change volatility.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddCustomFunction(CustomFunction func, bool canOverride = false)
    {
      string upperInvariant = func.name.ToUpperInvariant();
      if (canOverride)
      {
        IList<FunctionCallInfo> removed;
        GrapeCity.Documents.Excel.Functions.FunctionTable.ByName.TryRemove(upperInvariant, out removed);
      }
      else if (GrapeCity.Documents.Excel.Functions.FunctionTable.ByName.ContainsKey(upperInvariant))
        throw new ArgumentException(ResourceStrings.ExceptionFormulaNameExists2);
      IList<FunctionCallInfo> valueOrDefault;
      if (!GrapeCity.Documents.Excel.Functions.FunctionTable.ByName.TryGetValue(upperInvariant, out valueOrDefault))
      {
        valueOrDefault = (IList<FunctionCallInfo>) new List<FunctionCallInfo>();
        GrapeCity.Documents.Excel.Functions.FunctionTable.ByName.GetOrAdd(upperInvariant, valueOrDefault);
        if (func.IsVolatile)
          GrapeCity.Documents.Excel.Functions.FunctionTable.VolatileFunctions.Add(upperInvariant);
      }
      valueOrDefault.Add((FunctionCallInfo) func);
    }

    public IPivotCaches PivotCaches
    {
      get
      {
        if (this.pivotCaches == null)
          this.pivotCaches = (IPivotCaches) new PivotCacheCollection(this, this.impl.ObjectHelper);
        return this.pivotCaches;
      }
    }

    public ISlicerCaches SlicerCaches
    {
      get
      {
        if (this.slicerCaches == null)
          this.slicerCaches = (ISlicerCaches) new SlicerCacheCollection(this, this.impl.DrawingObjects);
        return this.slicerCaches;
      }
    }

    internal double MeasureValue(ExportFormat fmtMgr)
    {
      return this.impl.GetPageWidth(fmtMgr);
    }

    internal Color2 GetFontInfo(ExcelColor pos)
    {
      return this.impl.RenderContext.GetCellFormat(pos);
    }

    /// <summary>
    /// Returns null without adding a sheet when the model reports IsPrinting. When no sheet was
    /// active before, activation events are raised for the current active sheet. Updated is raised,
    /// then NewSheet, which raises Updated again.
    /// </summary>
    internal Worksheet2 AddSheet(int index, bool hidden = false)
    {
      if (this.WorkbookModel.IsPrinting)
        return (Worksheet2) null;
      bool sheetsEmpty = this.WorkbookModel.ActiveSheet == null;
      IWorksheet2 sheet = this.WorkbookModel.GetSheet(index, true, hidden);
      if (hidden)
        sheet.Visible = Visibility.Hidden;
      Worksheet2 worksheet = new Worksheet2(sheet);
      if (sheetsEmpty)
        this.ActivateSheetView(this.ActiveSheet as Worksheet2);
      this.RaiseUpdated();
      this.RaiseNewSheet(new SheetEventArgs((IWorksheet) worksheet));
      return worksheet;
    }

    /// <summary>
    /// Indexes outside the range are ignored. The name leaves the selection set before the sheet is
    /// removed, and no deactivation or SheetBeforeDelete event is raised here.
    /// </summary>
    internal void RemoveSheet(int index)
    {
      if (index < 0 || index >= this.WorkbookModel.Worksheets.Count)
        return;
      string name = this.WorkbookModel.Worksheets[index].Name;
      this.WorkbookModel.SelectedSheetNames.Remove(name);
      this.WorkbookModel.RemoveSheet(index);
      this.RaiseUpdated();
    }

    public IEnumerable<FontInfo> GetUsedFonts()
    {
      return this.WorkbookModel.GetUsedFonts();
    }

    /// <summary>
    /// Both branches turn automatic calculation on; when the engine's DefaultManualCalc is set,
    /// ApplyLayout, the same call Dirty makes, runs first.
    /// </summary>
    public void Calculate()
    {
      if (this.impl == null)
        return;
      if (this.impl.CalculationEngine.DefaultManualCalc)
      {
        this.impl.ApplyLayout();
        this.impl.SetAutoCalc(true);
      }
      else
        this.impl.SetAutoCalc(true);
    }

    /// <summary>
    /// Like the manual branch of Calculate, but passes false to SetAutoCalc.
    /// </summary>
    internal void RefreshCalculation()
    {
      if (this.impl == null)
        return;
      this.impl.ApplyLayout();
      this.impl.SetAutoCalc(false);
    }

    public void Dirty()
    {
      if (this.impl == null)
        return;
      this.impl.ApplyLayout();
    }

    /// <summary>
    /// Drops the model without the setter's cleanup; afterwards the members that check for a null
    /// model return early.
    /// </summary>
    internal void ReleaseModel()
    {
      this.impl = (IWorkbook2) null;
      this.RaiseUpdated();
    }

    /// <summary>
    /// Iterator method: the cleanup and the enumeration run only when the result is enumerated, and
    /// the link count is read again on every step.
    /// </summary>
    public IEnumerable<string> GetExcelLinkSources()
    {
      WorkbookDocument impl = (WorkbookDocument) this.WorkbookModel;
      impl.CleanupExternalLinks();
      for (int i = 0; i < impl.ExternalLinks.Count; ++i)
        yield return impl.GetLinkName(i, false, (string) null);
    }

    /// <summary>
    /// Each link source name is opened from disk through UpdateExcelLink.
    /// </summary>
    public void UpdateExcelLinks()
    {
      foreach (string excelLinkSource in this.GetExcelLinkSources())
        this.UpdateExcelLink(excelLinkSource);
    }

    /// <summary>
    /// The link name is used as a file path; the helper workbook shares the view provider and picks
    /// its reader from the extension.
    /// </summary>
    public void UpdateExcelLink(string name)
    {
      Workbook workbook = new Workbook(this.implProvider);
      workbook.Open(name);
      this.UpdateExcelLink(name, (IWorkbook) workbook);
    }

    /// <summary>
    /// Only the first link whose name matches is updated, and an unmatched name changes nothing.
    /// The source must be a Workbook, because it is cast to one.
    /// </summary>
    public void UpdateExcelLink(string name, IWorkbook sourceWorkbook)
    {
      WorkbookDocument impl = (WorkbookDocument) this.WorkbookModel;
      for (int index = 0; index < impl.ExternalLinks.Count; ++index)
      {
        if (impl.GetLinkName(index, false, (string) null) == name)
        {
          this.UpdateExcelLink(index, sourceWorkbook);
          break;
        }
      }
    }

    /// <summary>
    /// Points the link at the source's model and then calls Dirty.
    /// </summary>
    private void UpdateExcelLink(int index, IWorkbook sourceWorkbook)
    {
      ((WorkbookDocument) this.WorkbookModel).ExternalLinks[index].Workbook = ((Workbook) sourceWorkbook).WorkbookModel as WorkbookDocument;
      this.Dirty();
    }

    public IStyleCollection Styles
    {
      get
      {
        if (this.styles == null)
          this.styles = (IStyleCollection) new StyleCollection(this);
        return this.styles;
      }
    }

    public ITableStyleCollection TableStyles
    {
      get
      {
        if (this.tableStyles == null)
          this.tableStyles = (ITableStyleCollection) new TableStyleCollection(this, this.impl.RenderContext.Layout.NameStyleTable);
        return this.tableStyles;
      }
    }

    internal void RegisterDefinedName(string oldName)
    {
      this.WorkbookModel.RenameStyleReferences(oldName);
    }

    /// <summary>
    /// Built over the calculation engine's name table, the same table that GetNames and
    /// ProcessTemplate read defined names from.
    /// </summary>
    public INames Names
    {
      get
      {
        if (this.names == null)
          this.names = new NameCollection(this.impl.CalculationEngine.Workbook, this.impl.CalculationEngine);
        return (INames) this.names;
      }
    }

    /// <summary>
    /// Reads and writes the model's ActiveSheetName.
    /// </summary>
    public string Author
    {
      get
      {
        return this.impl.ActiveSheetName;
      }
      set
      {
        this.impl.ActiveSheetName = value;
      }
    }

    /// <summary>
    /// Reads eight bytes from the current position and compares them with EncryptedOle2Signature,
    /// then seeks to the start rather than back to where reading began. A stream shorter than eight
    /// bytes makes ReadUInt64 throw EndOfStreamException. The reader is not disposed, so the stream
    /// stays open.
    /// </summary>
    public bool IsEncryptedFile(Stream fileStream)
    {
      BinaryReader binaryReader = new BinaryReader(fileStream);
      ulong num = binaryReader.ReadUInt64();
      binaryReader.BaseStream.Seek(0L, SeekOrigin.Begin);
      return num == EncryptedOle2Signature;
    }

    public bool IsEncryptedFile(string fileName)
    {
      using (FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        return this.IsEncryptedFile((Stream) fileStream);
    }

    /// <summary>
    /// Name and Path are taken from the argument as given, without GetFullPath, so a bare file name
    /// yields an empty Path.
    /// </summary>
    [Obsolete]
    public void Open(string fileName, string password = null, OpenOptions openOptions = null)
    {
      using (FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        this.Open((Stream) fileStream, password, openOptions);
        this.Name = System.IO.Path.GetFileName(fileName);
        this.Path = System.IO.Path.GetDirectoryName(fileName);
      }
    }

    /// <summary>
    /// Picks the reader from the extension, ignoring case: .xlsx, .xlsm, .xltx and .csv go through
    /// the format overload, .json and .ssjson load as JSON, .sjs goes to the SJS reader, and
    /// anything else throws. The JSON and SJS paths return before Name and Path are set.
    /// </summary>
    public void Open(string fileName)
    {
      if (string.IsNullOrEmpty(fileName))
        throw new ArgumentNullException(nameof (fileName));
      OpenFileFormat openFileFormat;
      string extension = System.IO.Path.GetExtension(fileName);
      if (string.Equals(extension, FileExtensions.Xlsx, StringComparison.OrdinalIgnoreCase))
        openFileFormat = OpenFileFormat.Xlsx;
      else if (string.Equals(extension, FileExtensions.Xlsm, StringComparison.OrdinalIgnoreCase))
        openFileFormat = OpenFileFormat.Xlsm;
      else if (string.Equals(extension, FileExtensions.Csv, StringComparison.OrdinalIgnoreCase))
        openFileFormat = OpenFileFormat.Csv;
      else if (string.Equals(extension, FileExtensions.Json, StringComparison.OrdinalIgnoreCase) || string.Equals(extension, FileExtensions.SsJson, StringComparison.OrdinalIgnoreCase))
      {
        this.OpenJsonFile(fileName, (DeserializationOptions) null);
        return;
      }
      else if (string.Equals(extension, FileExtensions.Xltx, StringComparison.OrdinalIgnoreCase))
      {
        openFileFormat = OpenFileFormat.Xltx;
      }
      else
      {
        if (string.Equals(extension, FileExtensions.Sjs, StringComparison.OrdinalIgnoreCase))
        {
          this.OpenSjsFile(fileName, new SjsOpenOptions());
          return;
        }
        throw new ArgumentException(ResourceStrings.ExceptionOpenNotSupportedFormat2 + fileName);
      }
      this.Open(fileName, openFileFormat);
    }

    /// <summary>
    /// Loads as JSON whatever the extension, and returns the errors the reader reported.
    /// </summary>
    public IList<JsonError> Open(string fileName, DeserializationOptions deserializationOptions)
    {
      if (string.IsNullOrEmpty(fileName))
        throw new ArgumentNullException(nameof (fileName));
      return this.OpenJsonFile(fileName, deserializationOptions);
    }

    /// <summary>
    /// Raises Opened but not Updated, and leaves Name and Path unchanged.
    /// </summary>
    private IList<JsonError> OpenJsonFile(string fileName, DeserializationOptions options)
    {
      IList<JsonError> errors;
      using (FileStream fileStream = File.OpenRead(fileName))
        errors = this.FromJson((Stream) fileStream, options);
      this.RaiseOpened();
      return errors;
    }

    /// <summary>
    /// Writes the package form whatever the extension; a null SaveOptions means default comment
    /// options.
    /// </summary>
    [Obsolete]
    public void Save(string fileName, string password = null, SaveOptions saveOptions = null)
    {
      if (!StringHelper.IsValidSheetName(fileName))
        throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + fileName);
      using (FileStream fileStream = File.Create(fileName))
        this.SaveXlsx((Stream) fileStream, password, saveOptions == null ? new CommentOptions() : saveOptions.CoreOptions, SaveFileFormat.Xlsx);
    }

    /// <summary>
    /// The format comes from the text after the last '.', lower-cased. A dot at position 0 or at
    /// the end, no dot, or an unknown extension falls back to Xlsx. 'Out.PDF' saves as Pdf, while
    /// '.csv' saves as Xlsx because its only dot is at position 0.
    /// </summary>
    public void Save(string fileName)
    {
      if (!StringHelper.IsValidSheetName(fileName))
        throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + fileName);
      int num = fileName.LastIndexOf('.');
      SaveFileFormat saveFormat = SaveFileFormat.Xlsx;
      if (num > 0 && num < fileName.Length - 1)
      {
        string lowerInvariant = fileName.Substring(fileName.LastIndexOf('.') + 1).ToLowerInvariant();
        if (lowerInvariant == "xlsm")
          saveFormat = SaveFileFormat.Xlsm;
        else if (lowerInvariant == "csv")
          saveFormat = SaveFileFormat.Csv;
        else if (lowerInvariant == "pdf")
          saveFormat = SaveFileFormat.Pdf;
        else if (lowerInvariant == "html")
          saveFormat = SaveFileFormat.Html;
        else if (lowerInvariant == "xltx")
          saveFormat = SaveFileFormat.Xltx;
        else if (lowerInvariant == "sjs")
          saveFormat = SaveFileFormat.Sjs;
      }
      this.Save(fileName, saveFormat);
    }

    /// <summary>
    /// Maps the legacy options onto XlsxOpenOptions; only the password, ImportFlags and
    /// DoNotRecalculateAfterOpened carry over.
    /// </summary>
    [Obsolete]
    public void Open(
      Stream fileStream,
      string password = null,
      OpenOptions openOptions = null)
    {
      XlsxOpenOptions xlsxOpenOptions = new XlsxOpenOptions();
      if (password != null)
        xlsxOpenOptions.Password = password;
      if (openOptions != null)
      {
        xlsxOpenOptions.ImportFlags = openOptions.ImportFlags;
        xlsxOpenOptions.DoNotRecalculateAfterOpened = openOptions.DoNotRecalculateAfterOpened;
      }
      this.OpenXlsx(fileStream, xlsxOpenOptions);
    }

    /// <summary>
    /// If the current model reports IsSaved, opening is refused with a license message chosen by
    /// the sign of SheetCount. Otherwise the package is read into a fresh model, which is swapped
    /// in only after the read completes, so a failing read leaves the current model in place.
    /// </summary>
    private void OpenXlsx(Stream a, XlsxOpenOptions b)
    {
      if (b == null)
        b = new XlsxOpenOptions();
      if (this.WorkbookModel.IsSaved)
      {
        if (this.WorkbookModel.SheetCount == 0)
          throw new InvalidOperationException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseOpenNoLicense2));
        if (this.WorkbookModel.SheetCount < 0)
          throw new InvalidOperationException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseOpenEvaluationLicense2));
        throw new InvalidOperationException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseOpenProductLicense2));
      }
      // Non-seekable input is buffered into memory because the code below reads ahead and
      // repositions the stream.
      Stream stream = this.EnsureSeekable(a);
      long position = stream.Position;
      IWorkbook2 source;
      // Eight bytes are read, but only the first four are compared with ZipSignature. On a
      // mismatch the stream is treated as an encrypted container and converted with the given
      // password; a failed conversion raises ArgumentException.
      if (BitConverter.ToUInt32(StreamExtensions.ReadBytesInt(stream, 8), 0) != ZipSignature)
      {
        Stream outStream;
        if (!Workbook.Encryptor.ConvertToStream(stream, out outStream, b.Password))
          throw new ArgumentException(ResourceStrings.ExceptionEncryptInvalidPassword2);
        stream = outStream;
      }
      source = this.NewImpl();
      // Layout flags are carried over from the previous model, so options given to the constructor
      // persist across opens.
      source.LayoutFlags = this.WorkbookModel.LayoutFlags;
      // With DigitalSignatureOnly, the bytes from the saved start position are stored on the model
      // through SetStream, and the position is restored afterwards so the serializer below reads
      // from the same point.
      if (b.DigitalSignatureOnly)
      {
        stream.Position = position;
        source.SetStream(stream);
        stream.Position = position;
      }
      WorkbookSerializer.WriteWorkbook(source as WorkbookDocument, stream, b.CoreOptions, b.FileFormat == OpenFileFormat.Xlsm);
      // Dirty flags are reset after the read; the SJS path passes true here instead of false.
      source.ResetDirtyFlags(false);
      // Every sheet is wrapped before the swap, so activation inside the WorkbookModel setter
      // finds a wrapper.
      foreach (IWorksheet2 worksheet in source.Worksheets)
        worksheet.Loader = (object) new Worksheet2(worksheet);
      this.ThemeServices.ResetTheme();
      this.WorkbookModel = source;
      // RefreshImpl must run after the swap because it works on WorkbookModel and the freshly
      // built Worksheets collection.
      this.RefreshImpl();
      this.OnOpened();
    }

    /// <summary>
    /// Copies from the current position into memory without rewinding the caller's stream; a
    /// seekable stream is returned unchanged.
    /// </summary>
    private Stream EnsureSeekable(Stream a)
    {
      if (a.CanSeek)
        return a;
      MemoryStream memoryStream = new MemoryStream();
      a.CopyTo((Stream) memoryStream);
      memoryStream.Position = 0L;
      return (Stream) memoryStream;
    }

    /// <summary>
    /// Unlike the obsolete overload, Name and Path come from the full path.
    /// </summary>
    public void Open(string fileName, OpenFileFormat fileFormat)
    {
      if (!StringHelper.IsValidSheetName(fileName))
        throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + fileName);
      using (FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        this.Open((Stream) fileStream, fileFormat);
        string fullPath = System.IO.Path.GetFullPath(fileName);
        this.Name = System.IO.Path.GetFileName(fullPath);
        this.Path = System.IO.Path.GetDirectoryName(fullPath);
      }
    }

    /// <summary>
    /// The three package formats each pass their own options type; OpenXlsx checks only whether
    /// FileFormat is Xlsm when calling the serializer.
    /// </summary>
    public void Open(Stream fileStream, OpenFileFormat fileFormat)
    {
      switch (fileFormat)
      {
        case OpenFileFormat.Xlsx:
          this.OpenXlsx(fileStream, new XlsxOpenOptions());
          break;
        case OpenFileFormat.Xlsm:
          this.OpenXlsx(fileStream, new XlsmOpenOptions());
          break;
        case OpenFileFormat.Xltx:
          this.OpenXlsx(fileStream, new XltxOpenOptions());
          break;
        case OpenFileFormat.Csv:
          this.OpenCsv(fileStream, (CsvOpenOptions) null);
          break;
        case OpenFileFormat.Sjs:
          this.OpenSjs(fileStream, new SjsOpenOptions(), false);
          break;
        default:
          throw new ArgumentException(nameof (fileFormat));
      }
    }

    /// <summary>
    /// Reads four bytes: a zip or OLE2 header opens as Xlsm, and anything else, including a stream
    /// shorter than four bytes, opens as CSV. The read is undone by seeking back by the number of
    /// bytes actually read. Non-seekable streams are opened as Xlsm without inspection.
    /// </summary>
    public void Open(Stream fileStream)
    {
      if (fileStream.CanSeek)
      {
        OpenFileFormat openFileFormat = OpenFileFormat.Csv;
        byte[] numArray = new byte[4];
        int num = fileStream.Read(numArray, 0, 4);
        if (num == 4)
        {
          if (Workbook.IsZipHeader(numArray) || Workbook.IsOle2Header(numArray))
            openFileFormat = OpenFileFormat.Xlsm;
        }
        fileStream.Seek((long) -num, SeekOrigin.Current);
        this.Open(fileStream, openFileFormat);
      }
      else
        this.Open(fileStream, OpenFileFormat.Xlsm);
    }

    /// <summary>
    /// Matches a fixed four-byte pattern; callers pass a buffer with four bytes filled.
    /// </summary>
    private static bool IsOle2Header(byte[] a)
    {
      return a[0] == (byte) 208 && a[1] == (byte) 207 && a[2] == (byte) 17 && a[3] == (byte) 224;
    }

    private static bool IsZipHeader(byte[] a)
    {
      return a[0] == (byte) 80 && a[1] == (byte) 75 && a[2] == (byte) 3 && a[3] == (byte) 4;
    }

    /// <summary>
    /// Name and Path are set from the argument as given, like the obsolete path overload.
    /// </summary>
    public void Open(string fileName, OpenOptionsBase options)
    {
      if (!StringHelper.IsValidSheetName(fileName))
        throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + fileName);
      using (FileStream fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        this.Open((Stream) fileStream, options);
        this.Name = System.IO.Path.GetFileName(fileName);
        this.Path = System.IO.Path.GetDirectoryName(fileName);
      }
    }

    /// <summary>
    /// Formats not listed in the switch are ignored. A mismatched options type arrives as null
    /// through 'as', and OpenXlsx and OpenCsv substitute default options for null.
    /// </summary>
    public void Open(Stream fileStream, OpenOptionsBase options)
    {
      switch (options.FileFormat)
      {
        case OpenFileFormat.Xlsx:
        case OpenFileFormat.Xlsm:
        case OpenFileFormat.Xltx:
          this.OpenXlsx(fileStream, options as XlsxOpenOptions);
          break;
        case OpenFileFormat.Csv:
          this.OpenCsv(fileStream, options as CsvOpenOptions);
          break;
        case OpenFileFormat.Sjs:
          this.OpenSjs(fileStream, options as SjsOpenOptions);
          break;
      }
    }

    /// <summary>
    /// Swaps in an empty model that keeps the old layout flags, adds one sheet, and loads the CSV
    /// into the active sheet. Because the swap happens before parsing, a failing parse leaves the
    /// workbook emptied. This path makes no license check and raises no Opened event.
    /// </summary>
    private void OpenCsv(Stream a, CsvOpenOptions b = null)
    {
      if (b == null)
        b = new CsvOpenOptions();
      IWorkbook2 model = this.NewImpl();
      model.LayoutFlags = this.WorkbookModel.LayoutFlags;
      this.WorkbookModel = model;
      this.WorkbookModel.GetSheet(-1, true, false);
      (this.ActiveSheet as Worksheet2).LoadCsv(a, b);
    }

    /// <summary>
    /// Only the active sheet is written.
    /// </summary>
    private void SaveCsv(Stream a, CsvSaveOptions b = null)
    {
      if (b == null)
        b = new CsvSaveOptions();
      this.ActiveSheet.Save(a, (SaveOptionsBase) b);
    }

    [Obsolete]
    public void Save(
      Stream fileStream,
      string password = null,
      SaveOptions saveOptions = null)
    {
      CommentOptions b = saveOptions == null ? new CommentOptions() : saveOptions.CoreOptions;
      this.SaveXlsx(fileStream, password, b, SaveFileFormat.Xlsx);
    }

    /// <summary>
    /// Saves as Xlsm when the model holds content bytes, otherwise as Xlsx, without password or
    /// comment options.
    /// </summary>
    public void Save(Stream fileStream)
    {
      this.SaveXlsx(fileStream, (string) null, (CommentOptions) null, this.WorkbookModel.HasContentBytes ? SaveFileFormat.Xlsm : SaveFileFormat.Xlsx);
    }

    /// <summary>
    /// Returns early when the model has been released. When the model reports HasSheetData, its
    /// stored package, with pending signatures applied, is copied out and encrypted if a password
    /// is given. Otherwise the model is serialized.
    /// </summary>
    private void SaveXlsx(Stream a, string b, CommentOptions c, SaveFileFormat d)
    {
      if (this.impl == null)
        return;
      if (this.impl.HasSheetData)
      {
        using (Stream encryptedPackageStream = this.BuildSignedPackage())
        {
          if (!Workbook.TryEncrypt(encryptedPackageStream, b, a))
          {
            encryptedPackageStream.Position = 0L;
            encryptedPackageStream.CopyTo(a);
          }
        }
      }
      else
      {
        if (c == null)
          c = new CommentOptions();
        bool flag1 = false;
        // Recalculates before writing when the comment options' IsBold is set or any sheet has
        // non-empty dirty cell spans.
        foreach (IWorksheet2 worksheet in (IEnumerable<IWorksheet2>) this.WorkbookModel.Worksheets)
          flag1 |= !(worksheet as Worksheet3).DirtyFlags.Cells.Spans.IsEmpty;
        if (c.IsBold || flag1)
          this.Calculate();
        SignatureCollection signatures = ((WorkbookDocument) this.impl).Signatures;
        Stream stream = (Stream) null;
        // With pending signatures, the package is first built in a memory buffer, signed there,
        // and copied to the caller's stream, which is held in 'stream'.
        bool flag2 = signatures.SignaturesToSave.Count > 0;
        if (flag2)
        {
          stream = a;
          a = (Stream) new MemoryStream();
        }
        // In exporting mode on a loaded document, a fresh model on which InsertSummarySheet(true)
        // was called is saved instead of this workbook's content, and BeforeSave and AfterSave are
        // not raised.
        if (this.WorkbookModel.IsExporting && ((WorkbookDocument) this.WorkbookModel).IsLoaded)
        {
          IWorkbook2 impl = this.NewImpl();
          impl.CalculationContextValue = this.WorkbookModel.CalculationContextValue;
          impl.InsertSummarySheet(true);
          WorkbookExporter.Save(impl as WorkbookDocument, a, false, c, d);
        }
        else
        {
          ((WorkbookDocument) this.WorkbookModel).CleanupExternalLinks();
          // outStream is the final target: the caller's stream, or the signing buffer when
          // signatures are pending. With both a password and signatures: the caller's stream goes
          // into 'stream', buffer one into outStream and buffer two into 'a'; the package is saved
          // to buffer two, signed, encrypted into buffer one, and buffer one is copied to the
          // caller.
          Stream outStream = a;
          // Sheets are reloaded and controls are prepared before BeforeSave is raised and before
          // the model is serialized.
          this.impl.ReloadSheets();
          this.PrepareControlsForSave();
          this.RaiseBeforeSave();
          if (b != null)
            a = (Stream) new MemoryStream();
          WorkbookExporter.Save(this.WorkbookModel as WorkbookDocument, a, this.WorkbookModel.IsExporting, c, d);
          if (flag2)
          {
            a.Position = 0L;
            ((WorkbookDocument) this.impl).Signatures.Save(a);
          }
          // This must run before the signed buffer is copied to 'stream' below. With a password,
          // 'a' is disposed here, so the copy that follows reads from outStream instead.
          Workbook.TryEncrypt(a, b, outStream);
          if (flag2)
          {
            outStream.Position = 0L;
            outStream.CopyTo(stream);
          }
          this.RaiseAfterSave();
        }
      }
    }

    /// <summary>
    /// Takes the model's stored package stream, writes exported and pending signatures into it, and
    /// when anything was written, rewinds it and stores it back on the model. The caller disposes
    /// the returned stream.
    /// </summary>
    private Stream BuildSignedPackage()
    {
      SignatureCollection signatures = ((WorkbookDocument) this.impl).Signatures;
      Stream outputStream = this.impl.GetStream();
      bool flag = false;
      if (signatures.SignaturesToExport.Count > 0)
      {
        signatures.ExportSignatures(outputStream);
        flag = true;
      }
      if (signatures.SignaturesToSave.Count > 0)
      {
        signatures.Save(outputStream);
        flag = true;
      }
      if (flag)
      {
        outputStream.Position = 0L;
        this.impl.SetStream(outputStream);
      }
      return outputStream;
    }

    /// <summary>
    /// Returns false without touching either stream when the password is null; an empty string
    /// still counts as a password. Otherwise 'a' is encrypted from its start into memory, 'a' is
    /// disposed, and the result is written at c's current position. A failed conversion raises
    /// ArgumentException.
    /// </summary>
    private static bool TryEncrypt(Stream a, string b, Stream c)
    {
      if (b != null)
      {
        a.Seek(0L, SeekOrigin.Begin);
        MemoryStream outStream;
        if (!Workbook.Encryptor.ConvertToMemory(a, out outStream, b))
          throw new ArgumentException(ResourceStrings.ExceptionEncryptFail2);
        a.Dispose();
        outStream.WriteTo(c);
        return true;
      }
      return false;
    }

    /// <summary>
    /// With iterative calculation enabled and dirty sheets pending, automatic calculation is
    /// switched on before writing. HTML goes to a file plus a side folder; every other format goes
    /// to one created file.
    /// </summary>
    public void Save(string fileName, SaveFileFormat fileFormat)
    {
      if (!StringHelper.IsValidSheetName(fileName))
        throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + fileName);
      if (this.Options.Formulas.EnableIterativeCalculation && this.WorkbookModel.CalculationEngine.HasDirtySheets())
        this.WorkbookModel.SetAutoCalc(true);
      if (fileFormat == SaveFileFormat.Html)
      {
        this.SaveHtmlFile(fileName, (HtmlSaveOptions) null);
      }
      else
      {
        using (Stream fileStream = (Stream) File.Create(fileName))
          this.Save(fileStream, fileFormat);
      }
    }

    /// <summary>
    /// HTML written to a stream goes through SaveHtml with default options; PDF writes nothing when
    /// no exporter is registered.
    /// </summary>
    public void Save(Stream fileStream, SaveFileFormat fileFormat)
    {
      switch (fileFormat)
      {
        case SaveFileFormat.Xlsx:
        case SaveFileFormat.Xlsm:
        case SaveFileFormat.Xltx:
          this.SaveXlsx(fileStream, (string) null, (CommentOptions) null, fileFormat);
          break;
        case SaveFileFormat.Csv:
          this.SaveCsv(fileStream, (CsvSaveOptions) null);
          break;
        case SaveFileFormat.Pdf:
          this.SavePdf(fileStream, (PdfSaveOptions) null);
          break;
        case SaveFileFormat.Html:
          this.SaveHtml(fileStream, new HtmlSaveOptions());
          break;
        case SaveFileFormat.Sjs:
          this.SaveSjs(fileStream, new SjsSaveOptions());
          break;
        default:
          throw new ArgumentException("saveFormat");
      }
    }

    /// <summary>
    /// HTML is detected only from a '.html' ending, whatever options.FileFormat says; any other
    /// name, '.htm' included, follows the options' format.
    /// </summary>
    public void Save(string fileName, SaveOptionsBase options)
    {
      if (!StringHelper.IsValidSheetName(fileName))
        throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + fileName);
      if (fileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".html", StringComparison.OrdinalIgnoreCase))
      {
        this.SaveHtmlFile(fileName, options as HtmlSaveOptions);
      }
      else
      {
        using (Stream fileStream = (Stream) File.Create(fileName))
          this.Save(fileStream, options);
      }
    }

    /// <summary>
    /// For the package formats, options must be XlsxSaveOptions, whose password and core options
    /// are passed to SaveXlsx.
    /// </summary>
    public void Save(Stream fileStream, SaveOptionsBase options)
    {
      SaveFileFormat fileFormat = options.FileFormat;
      switch (fileFormat)
      {
        case SaveFileFormat.Xlsx:
        case SaveFileFormat.Xlsm:
        case SaveFileFormat.Xltx:
          XlsxSaveOptions xlsxSaveOptions = options as XlsxSaveOptions;
          this.SaveXlsx(fileStream, xlsxSaveOptions.Password, xlsxSaveOptions.CoreOptions, fileFormat);
          break;
        case SaveFileFormat.Csv:
          this.SaveCsv(fileStream, options as CsvSaveOptions);
          break;
        case SaveFileFormat.Pdf:
          this.SavePdf(fileStream, options as PdfSaveOptions);
          break;
        case SaveFileFormat.Html:
          this.SaveHtml(fileStream, options as HtmlSaveOptions);
          break;
        case SaveFileFormat.Sjs:
          this.SaveSjs(fileStream, options as SjsSaveOptions);
          break;
        default:
          throw new ArgumentException(nameof (options));
      }
    }

    /// <summary>
    /// Serializes the current model to a string; the options only set the export settings.
    /// </summary>
    public string ToJson(SerializationOptions serializationOptions = null)
    {
      JsonStreamWriter2 gstVar = JsonWriterFactory.CreateString();
      WorkbookJsonSerializer xyVar = new WorkbookJsonSerializer();
      if (serializationOptions != null)
        xyVar.ExportSettings = serializationOptions.CoreOptions;
      xyVar.WriteWorkbook(this.WorkbookModel as WorkbookDocument, gstVar);
      return gstVar.ToString();
    }

    /// <summary>
    /// Writes straight to the given stream through a writer built over it.
    /// </summary>
    public void ToJson(Stream stream, SerializationOptions serializationOptions = null)
    {
      JsonStreamWriter2 writer = JsonWriterFactory.Create(stream);
      WorkbookJsonSerializer xyVar = new WorkbookJsonSerializer();
      if (serializationOptions != null)
        xyVar.ExportSettings = serializationOptions.CoreOptions;
      xyVar.WriteWorkbook(this.WorkbookModel as WorkbookDocument, writer);
    }

    /// <summary>
    /// Resets to a fresh empty model first, but unlike the stream overload it neither keeps the
    /// layout flags nor sets IsLoadingJson. The string is read as UTF-8 bytes, form controls are
    /// converted, and the list the reader filled is returned.
    /// </summary>
    public IList<JsonError> FromJson(string json, DeserializationOptions deserializationOptions = null)
    {
      this.WorkbookModel = (IWorkbook2) null;
      List<JsonError> errors = new List<JsonError>();
      using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
      {
        WorkbookJsonSerializer xyVar = new WorkbookJsonSerializer();
        if (deserializationOptions != null)
          xyVar.ImportSettings = deserializationOptions.CoreOptions;
        xyVar.ReadWorkbook(this.WorkbookModel as WorkbookDocument, (Stream) stream, errors);
        this.ConvertJsonControls(errors);
      }
      return (IList<JsonError>) errors;
    }

    /// <summary>
    /// For each sheet, the names of converted controls and of removed shapes are collected, so that
    /// any non-control shape still carrying one of those names is deleted from that sheet.
    /// </summary>
    private void ConvertJsonControls(List<JsonError> a)
    {
      foreach (IWorksheet worksheet in (IEnumerable<IWorksheet>) this.Worksheets)
      {
        HashSet<string> b = new HashSet<string>();
        Workbook.ConvertFormControls(a, worksheet, b);
        Workbook.RemoveUnsupportedShapes(worksheet, b);
      }
    }

    /// <summary>
    /// Walks backward so RemoveAt does not shift items that are still to be visited. A shape whose
    /// definition IsKindSeven is removed and its name recorded. A group drops such children and is
    /// removed whole, recording the group's own name, only when no children remain.
    /// </summary>
    private static void RemoveUnsupportedShapes(IWorksheet a, HashSet<string> b)
    {
      IList<AnchoredShape> shapeModels = ((Worksheet3) (a as Worksheet2).Core).DrawingObjects.ShapeItems;
      for (int index = shapeModels.Count - 1; index >= 0; --index)
      {
        AnchoredShape shapeModel = shapeModels[index];
        if (shapeModel.Definition != null && shapeModel.Definition.IsKindSeven)
        {
          string name = shapeModel.Definition.TextBoxInfo?.TextBox?.Caption;
          b.Add(name);
          shapeModels.RemoveAt(index);
        }
        else if (shapeModel.Group != null)
        {
          List<ShapeBase3> c = shapeModel.Group.Children;
          bool flag = false;
          for (int index1 = c.Count - 1; index1 >= 0; --index1)
          {
            if (c[index1] is ShapeDefinition definition && definition.IsKindSeven)
            {
              string name = definition.TextBoxInfo?.TextBox?.Caption;
              b.Add(name);
              c.RemoveAt(index1);
              flag = true;
            }
          }
          if (flag && c.Count == 0)
          {
            string name = shapeModel.Group.Margin?.Margin?.Caption;
            b.Add(name);
            shapeModels.RemoveAt(index);
          }
        }
      }
      // The second pass works on the public shape collection: shapes and group items whose names
      // were recorded are deleted unless they are form controls, so a converted control survives
      // while a leftover shape with its name is removed.
      IShapes shapes = a.Shapes;
      for (int index2 = shapes.Count - 1; index2 >= 0; --index2)
      {
        IShape shape = shapes[index2];
        if (b.Contains(shape.Name) && shape.Type != ShapeType.FormControl)
          shape.Delete();
        else if (shape.Type == ShapeType.Group)
        {
          for (int index3 = shape.GroupItems.Count - 1; index3 >= 0; --index3)
          {
            IShape groupItem = shape.GroupItems[index3];
            if (b.Contains(groupItem.Name) && groupItem.Type != ShapeType.FormControl)
              groupItem.Delete();
          }
        }
      }
    }

    /// <summary>
    /// Shapes carrying control data are replaced in place by deserialized controls, so the count
    /// fixed at the start stays valid; the recorded name comes from the original shape model. After
    /// all are converted, group boxes are registered first and option buttons placed afterwards.
    /// </summary>
    private static void ConvertFormControls(List<JsonError> a, IWorksheet b, HashSet<string> c)
    {
      IList<AnchoredShape> shapeModels = ((Worksheet3) (b as Worksheet2).Core).DrawingObjects.ShapeItems;
      FormControlCollection controls = (FormControlCollection) b.Controls;
      int count = shapeModels.Count;
      for (int index = 0; index < count; ++index)
      {
        AnchoredShape shapeModel = shapeModels[index];
        GrapeCity.Documents.Excel.ChartOptions2 controlData = shapeModel?.Definition?.Alignment;
        if (controlData != null)
        {
          shapeModels[index] = controls.DeserializeControl(shapeModel, controlData, a);
          string name = shapeModel.Definition.TextBoxInfo?.TextBox?.Caption;
          c.Add(name);
        }
      }
      foreach (GroupBoxControl groupBox in controls.OfType<GroupBoxControl>())
        controls.Layout.AddGroupBox(groupBox, true);
      foreach (OptionButtonControl optionButton in controls.OfType<OptionButtonControl>())
        controls.Layout.PlaceButton(optionButton, true, false);
    }

    /// <summary>
    /// Keeps the previous layout flags across the reset and marks the model as loading JSON while
    /// the reader runs; no try/finally is used, so the flag stays set if the reader throws.
    /// </summary>
    public IList<JsonError> FromJson(
      Stream stream,
      DeserializationOptions deserializationOptions = null)
    {
      FlagState layoutFlags = this.WorkbookModel.LayoutFlags;
      this.WorkbookModel = (IWorkbook2) null;
      this.WorkbookModel.LayoutFlags = layoutFlags;
      List<JsonError> errors = new List<JsonError>();
      WorkbookJsonSerializer xyVar = new WorkbookJsonSerializer();
      if (deserializationOptions != null)
        xyVar.ImportSettings = deserializationOptions.CoreOptions;
      this.WorkbookModel.IsLoadingJson = true;
      xyVar.ReadWorkbook(this.WorkbookModel as WorkbookDocument, stream, errors);
      this.WorkbookModel.IsLoadingJson = false;
      this.ConvertJsonControls(errors);
      return (IList<JsonError>) errors;
    }

    /// <summary>
    /// Mirrors OpenXlsx: license refusal when the model reports IsSaved, then a read into a fresh
    /// model that keeps the layout flags, then sheet wrapping, the swap and RefreshImpl. After
    /// that, comments are renamed and pictures restored. The c flag is true only when called from
    /// FromSjsJson and is passed to the reader.
    /// </summary>
    private void OpenSjs(Stream a, SjsOpenOptions b, bool c = false)
    {
      if (this.WorkbookModel.IsSaved)
      {
        if (this.WorkbookModel.SheetCount == 0)
          throw new InvalidOperationException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseOpenNoLicense2));
        if (this.WorkbookModel.SheetCount < 0)
          throw new InvalidOperationException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseOpenEvaluationLicense2));
        throw new InvalidOperationException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseOpenProductLicense2));
      }
      IWorkbook2 source = this.NewImpl();
      source.LayoutFlags = this.WorkbookModel.LayoutFlags;
      source.IsLoadingJson = true;
      ((WorkbookDocument) source).SjsCache = ((WorkbookDocument) this.WorkbookModel)?.SjsCache;
      List<PictureModel> pictures = new List<PictureModel>();
      SjsReader.ReadWorkbook(source as WorkbookDocument, a, b, pictures, c);
      source.IsLoadingJson = false;
      source.ResetDirtyFlags(true);
      foreach (IWorksheet2 worksheet in source.Worksheets)
        worksheet.Loader = (object) new Worksheet2(worksheet);
      this.ThemeServices.ResetTheme();
      this.WorkbookModel = source;
      this.RefreshImpl();
      this.RenameCommentShapes(source as WorkbookDocument);
      this.RestorePictures(source as WorkbookDocument, pictures);
      WorkbookDocument document = (WorkbookDocument) source;
      // Sheets flagged IsAddition are moved from the sheet list into HiddenSheets after the swap;
      // ActiveSheet also reports null for such sheets. They are collected first and then moved,
      // rather than removed while the list is being enumerated.
      List<Worksheet3> detachedSheets = new List<Worksheet3>();
      foreach (Worksheet3 sheet in document.Sheets)
      {
        if (sheet.IsAddition)
          detachedSheets.Add(sheet);
      }
      foreach (Worksheet3 sheet in detachedSheets)
      {
        document.Sheets.Remove(sheet);
        document.HiddenSheets.Add(sheet);
      }
      this.OnOpened();
    }

    /// <summary>
    /// Renames every comment shape to 'Comment N' with one counter across all sheets, skipping
    /// numbers whose name is already used by a non-comment shape on the same sheet. If sheet one
    /// has a picture named 'Comment 0' and two comments, they become 'Comment 1' and 'Comment 2',
    /// and a comment on sheet two becomes 'Comment 3'.
    /// </summary>
    private void RenameCommentShapes(WorkbookDocument a)
    {
      Dictionary<int, HashSet<string>> sheets = new Dictionary<int, HashSet<string>>();
      foreach (Worksheet3 worksheet in a.Sheets)
      {
        HashSet<string> objShapeNames = new HashSet<string>();
        foreach (ShapeBase shape in worksheet.Shapes)
        {
          if (shape.Type != ShapeType.Comment && !objShapeNames.Contains(shape.Name))
            objShapeNames.Add(shape.Name);
        }
        sheets.Add(worksheet.Index, objShapeNames);
      }
      int num = 0;
      foreach (Worksheet3 worksheet in a.Sheets)
      {
        foreach (ShapeBase shape in worksheet.Shapes)
        {
          if (shape is CommentShape comment)
          {
            HashSet<string> hashSet = sheets[worksheet.Index];
            string str = "Comment " + num.ToString();
            while (hashSet.Contains(str))
            {
              ++num;
              str = "Comment " + num.ToString();
            }
            comment.Name = str;
            ++num;
            comment.SyncPosition();
          }
        }
      }
    }

    /// <summary>
    /// Pictures whose TypeName is "1" are added through PictureConverter, using two per-sheet range
    /// maps that are collected once, on first need, and cloned for each picture. Every other entry
    /// is added as pending tag values on the sheet named by ShapeName, which is also the key for
    /// the maps.
    /// </summary>
    private void RestorePictures(WorkbookDocument a, List<PictureModel> b)
    {
      bool flag = false;
      Dictionary<string, RangeMap<double>> sheetColumnWidthMaxDigit = new Dictionary<string, RangeMap<double>>();
      Dictionary<string, RangeMap<double>> dictionary = new Dictionary<string, RangeMap<double>>();
      foreach (PictureModel picture in b)
      {
        if (picture.TypeName == "1")
        {
          if (!flag)
          {
            SjsReader.CollectSheetValues(a, sheetColumnWidthMaxDigit, dictionary);
            flag = true;
          }
          PictureConverter.AddPicture(a, sheetColumnWidthMaxDigit[picture.ShapeName].Clone(), dictionary[picture.ShapeName].Clone(), picture, null);
        }
        else
          a.Sheets[picture.ShapeName].Tags.Add(picture.PendingValues);
      }
    }

    private void OpenSjsFile(string a, SjsOpenOptions b)
    {
      using (FileStream fileStream = File.Open(a, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        this.OpenSjs((Stream) fileStream, b);
    }

    /// <summary>
    /// Writes the zipped package form; null options mean defaults.
    /// </summary>
    private void SaveSjs(Stream a, SjsSaveOptions b = null)
    {
      if (b == null)
        b = new SjsSaveOptions();
      WorkbookPackageWriter.SaveWorkbookZip(this.WorkbookModel as WorkbookDocument, a, b);
    }

    /// <summary>
    /// Passes a null password, which leaves any stored password as it is.
    /// </summary>
    public void Protect(bool structure = true, bool windows = false)
    {
      this.Protect((string) null, structure, windows);
    }

    /// <summary>
    /// A null or empty password leaves the stored password and HasPassword untouched, while the
    /// structure and window flags are overwritten on every call. Window protection is pushed onto
    /// each sheet's view only when it is enabled; passing false does not clear the per-sheet flags.
    /// </summary>
    public void Protect(string password, bool structure = true, bool windows = false)
    {
      if (!string.IsNullOrEmpty(password))
      {
        this.impl.Protection.SetPassword(password);
        this.impl.Protection.HasPassword = true;
      }
      this.impl.Protection.LockStructure = structure;
      this.impl.Protection.LockWindows = windows;
      if (!windows)
        return;
      foreach (IWorksheet2 worksheet in this.impl.Worksheets)
        worksheet.SheetView.WindowProtected = true;
    }

    /// <summary>
    /// With a stored password, the argument must be non-empty and verify; without one, any argument
    /// is accepted. Per-sheet window flags are cleared only while LockWindows is still set, before
    /// Reset runs.
    /// </summary>
    public void Unprotect(string password = null)
    {
      if (this.impl.Protection.HasPassword && (string.IsNullOrEmpty(password) || !this.impl.Protection.VerifyPassword(password)))
        throw new ArgumentException(ResourceStrings.ExceptionEncryptInvalidPassword2);
      if (this.impl.Protection.LockWindows)
      {
        foreach (IWorksheet2 worksheet in this.impl.Worksheets)
          worksheet.SheetView.WindowProtected = false;
      }
      this.impl.Protection.Reset();
    }

    /// <summary>
    /// Adapters are unwrapped to their inner source and ranges are wrapped in a
    /// HeaderRowCollection; any other object is stored under the name as given.
    /// </summary>
    public void AddDataSource(string name, object dataSource)
    {
      if (dataSource is DataSourceAdapter adapter)
      {
        dataSource = adapter.DataSource;
      }
      else
      {
        if (dataSource is IRange range)
          dataSource = (object) new HeaderRowCollection(range);
      }
      this.WorkbookModel.AddDataSource(name, dataSource);
    }

    public void ProcessTemplate()
    {
      this.ProcessTemplate(new CancellationToken());
    }

    /// <summary>
    /// Expands template tags in this workbook in place. It returns at once when the model reports
    /// no template tag rows and no sheet name contains '{{'. Three defined names whose Text equals
    /// 'True', ignoring case, select pagination, classic and debug modes. Classic mode without
    /// pagination runs the model's own processor; otherwise a saved copy becomes the template
    /// source and this workbook is cleared and refilled from it.
    /// </summary>
    public void ProcessTemplate(CancellationToken cancellationToken)
    {
      // The active sheet's name and index are captured before any sheets are deleted and
      // regenerated.
      string targetSheetName1 = this.ActiveSheet.Name;
      int originalSheetIndex = this.ActiveSheet.Index;
      // When the active sheet's name holds a tag, the sheet at the original index is activated at
      // the end instead of a sheet looked up by name.
      bool flag1 = this.ActiveSheet.Name.Contains("{{");
      string name = targetSheetName1;
      HashSet<int> chartSheetIndexes = this.WorkbookModel.GetTemplateTagRows();
      if (chartSheetIndexes == null || chartSheetIndexes.Count == 0)
      {
        bool flag2 = false;
        foreach (IWorksheet worksheet in this.Worksheets)
        {
          if (worksheet.Name.Contains("{{"))
          {
            flag2 = true;
            break;
          }
        }
        if (!flag2)
          return;
      }
      bool calculation = this.EnableCalculation;
      bool flag3 = false;
      bool flag4 = false;
      bool flag5 = false;
      ViewState2 jb;
      if (this.WorkbookModel.CalculationEngine.Workbook.TryGetName("TemplateOptions.PaginationMode", out jb))
      {
        string m = jb.Text;
        if ("True".Equals(m, StringComparison.OrdinalIgnoreCase))
          flag3 = true;
      }
      if (this.WorkbookModel.CalculationEngine.Workbook.TryGetName("TemplateOptions.ClassicMode", out jb))
      {
        string m = jb.Text;
        if ("True".Equals(m, StringComparison.OrdinalIgnoreCase))
          flag4 = true;
      }
      if (this.WorkbookModel.CalculationEngine.Workbook.TryGetName("TemplateOptions.DebugMode", out jb))
      {
        string m = jb.Text;
        if ("True".Equals(m, StringComparison.OrdinalIgnoreCase))
          flag5 = true;
      }
      if (!flag3 && flag4)
      {
        this.WorkbookModel.ProcessTemplate();
      }
      else
      {
        // The copy goes through Save and Open, so tempWorkbook holds its own model of the current
        // content and shares the view provider and default format.
        MemoryStream memoryStream = new MemoryStream();
        this.Save((Stream) memoryStream);
        memoryStream.Seek(0L, SeekOrigin.Begin);
        Workbook tempWorkbook = new Workbook(this.implProvider);
        tempWorkbook.DefaultFormat = this.DefaultFormat;
        tempWorkbook.Open((Stream) memoryStream);
        // Calculation is paused for the rebuild and restored from 'calculation' at the end;
        // AutoUpdateEnabled is switched on and not restored here. If an exception escapes,
        // calculation stays off.
        this.EnableCalculation = false;
        this.WorkbookModel.AutoUpdateEnabled = true;
        // Reopening can leave the copy with one more sheet than this workbook; that trailing sheet
        // is deleted so the indexes of both workbooks line up for the loop below.
        if (tempWorkbook.Worksheets.Count > this.Worksheets.Count)
          tempWorkbook.Worksheets[tempWorkbook.Worksheets.Count - 1].Delete();
        // Each copy sheet takes both column axis size values from the sheet at the same index in
        // this workbook.
        for (int index = 0; index < tempWorkbook.Worksheets.Count; ++index)
        {
          IWorksheet2 sourceSheet = (this.Worksheets[index] as Worksheet2).Core;
          IWorksheet2 tempSheet = (tempWorkbook.Worksheets[index] as Worksheet2).Core;
          tempSheet.ColumnAxis.SizeValue = sourceSheet.ColumnAxis.SizeValue;
          tempSheet.ColumnAxis2.SizeValue = sourceSheet.ColumnAxis2.SizeValue;
        }
        // Every sheet is made visible before the deletions below.
        for (int index = 0; index < this.Worksheets.Count; ++index)
          this.Worksheets[index].Visible = Visibility.Visible;
        // Pagination mode appends a blank sheet and deletes every earlier one, so only the new
        // sheet remains as the target. The dependency graph is then reset and rebuilt before the
        // run reads from the copy.
        if (flag3)
        {
          this.AddSheet(this.Worksheets.Count, false);
          while (this.Worksheets.Count > 1)
            this.Worksheets[0].Delete();
          ((FormulaEngine) this.WorkbookModel.CalculationEngine).DependencyGraph.Reset();
          ((FormulaEngine) this.WorkbookModel.CalculationEngine).DependencyGraph.Rebuild();
          this.WorkbookModel.RunTemplateAsync(tempWorkbook.WorkbookModel as Workbook2, cancellationToken);
        }
        else
        {
          // Other modes keep the first sheet as the target: later sheets are deleted, its cells
          // and controls cleared, and the graph rebuilt before the cancellable run fills it from
          // the copy.
          while (this.Worksheets.Count > 1)
            this.Worksheets[1].Delete();
          this.Worksheets[0].Range[0, 0, int.MaxValue, int.MaxValue].Clear();
          this.Worksheets[0].Controls.Clear();
          ((FormulaEngine) this.WorkbookModel.CalculationEngine).DependencyGraph.Reset();
          ((FormulaEngine) this.WorkbookModel.CalculationEngine).DependencyGraph.Rebuild();
          this.WorkbookModel.RunTemplateAsyncCancellable(tempWorkbook.WorkbookModel as Workbook2, cancellationToken);
        }
      }
      // The resulting sheet names are gathered to decide which sheet to activate.
      List<string> list = this.Worksheets.Select<IWorksheet, string>((Func<IWorksheet, string>) (a => a.Name)).ToList<string>();
      HashSet<string> stringSet = new HashSet<string>((IEnumerable<string>) list);
      // Debug mode looks for '<name>_Template' cut to 31 characters. Pagination cuts the base name
      // to 25 characters and appends '_Page1', so a 28-character name becomes 25 characters plus
      // six, 31 in total. A candidate is used only when a sheet with that name exists.
      if (flag5)
      {
        string newSheetName = targetSheetName1 + "_Template";
        if (newSheetName.Length > 31)
          newSheetName = newSheetName.Substring(0, 31);
        if (stringSet.Contains(newSheetName))
          name = newSheetName;
      }
      else if (flag3)
      {
        if (targetSheetName1.Length > 25)
          targetSheetName1 = targetSheetName1.Substring(0, 25);
        string newSheetName = targetSheetName1 + "_Page1";
        if (stringSet.Contains(newSheetName))
          name = newSheetName;
      }
      // A sheet is activated only when a different sheet should become active; the '?.' skips a
      // null choice.
      IWorksheet workheetActivate = (IWorksheet) null;
      if (flag1)
        workheetActivate = this.Worksheets[originalSheetIndex];
      else if (name != this.ActiveSheet.Name)
        workheetActivate = this.Worksheets[name];
      workheetActivate?.Activate();
      this.EnableCalculation = calculation;
    }

    /// <summary>
    /// With no arguments, every sheet is kept in the report.
    /// </summary>
    public IWorkbook GenerateReport()
    {
      return this.GenerateReport((IWorksheet[]) null);
    }

    /// <summary>
    /// Saves this workbook to memory and reopens it in a clone, so the template run never touches
    /// this instance. When sheets are given, every other sheet is deleted from the copy by name,
    /// and if that would leave the copy empty, a fresh empty clone is returned unprocessed. Data
    /// sources are copied over, the template runs, and the first sheet is activated.
    /// </summary>
    public IWorkbook GenerateReport(params IWorksheet[] worksheets)
    {
      Workbook workbook = this.Clone();
      workbook.Culture = this.Culture;
      using (Stream memoryStream = (Stream) new MemoryStream())
      {
        this.Save(memoryStream);
        memoryStream.Position = 0L;
        workbook.Open(memoryStream);
      }
      // The copy gets the same treatment as in ProcessTemplate: one extra trailing sheet is
      // removed when the counts differ by exactly one.
      if (this.Worksheets.Count == workbook.Worksheets.Count - 1)
        workbook.Worksheets[workbook.Worksheets.Count - 1].Delete();
      if (worksheets != null && ((IEnumerable<IWorksheet>) worksheets).Count<IWorksheet>() > 0)
      {
        foreach (IWorksheet worksheet in (IEnumerable<IWorksheet>) this.Worksheets)
        {
          // Sheets are matched with Contains against this workbook's own sheet objects, and
          // deletions go by name in the copy.
          if (!((IEnumerable<IWorksheet>) worksheets).Contains<IWorksheet>(worksheet))
          {
            if (workbook.Worksheets.Count > 1)
              workbook.Worksheets[worksheet.Name].Delete();
            else
              return (IWorkbook) this.Clone();
          }
        }
      }
      foreach (KeyValuePair<string, object> keyValuePair in ((WorkbookDocument) this.WorkbookModel).DataSources.ToDictionary())
        workbook.AddDataSource(keyValuePair.Key, keyValuePair.Value);
      workbook.ProcessTemplate();
      workbook.Worksheets[0].Activate();
      return (IWorkbook) workbook;
    }

    internal object GetNativeObject()
    {
      return this.WorkbookModel.GetTemplateResult();
    }

    internal InvariantFormats FormatCulture
    {
      get
      {
        return this.impl.Culture;
      }
    }

    /// <summary>
    /// Forwarded to the model's RecalcOnOpen and reapplied by RefreshSettings after each swap.
    /// </summary>
    public bool ResetAdjacentRangeBorder
    {
      get
      {
        return this.resetAdjacentRangeBorder;
      }
      set
      {
        this.resetAdjacentRangeBorder = value;
        this.impl.RecalcOnOpen = value;
      }
    }

    /// <summary>
    /// Forwarded to the model's ParseOffset without being stored here, so it is not carried over
    /// when the model is replaced.
    /// </summary>
    internal int SheetIdSeed
    {
      get
      {
        return this.impl.ParseOffset;
      }
      set
      {
        this.impl.ParseOffset = value;
      }
    }

    /// <summary>
    /// Created on first read; ResetCachedCollections clears it, so a swap gives the next read a new
    /// store over the new model.
    /// </summary>
    internal IThemeHolder ThemeServices
    {
      get
      {
        if (this.themeServices == null)
          this.themeServices = (IThemeHolder) new WorkbookThemeStore(this);
        return this.themeServices;
      }
    }

    InvariantFormats WorkbookContext3.Culture
    {
      get
      {
        return this.WorkbookModel.Culture;
      }
    }

    /// <summary>
    /// Synchronized on a static method locks on the Workbook type, and NoInlining keeps
    /// GetCallingAssembly tied to the real caller. The key is checked against the caller's assembly
    /// and installed globally on the document type. A thrown exception, GlobalFlag or a
    /// GlobalCalcCount of zero becomes ArgumentException, with GlobalFlag checked first and
    /// reported with a version message.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
    public static void SetLicenseKey(string key)
    {
      Assembly callingAssembly = Assembly.GetCallingAssembly();
      if (string.IsNullOrEmpty(key) || !Workbook.IsLicenseValid(key, callingAssembly))
        throw new ArgumentException(ResourceStrings.ExceptionLicenseInvalidKey2);
      bool flag = false;
      try
      {
        WorkbookDocument.SetLicense(key, callingAssembly);
      }
      catch
      {
        flag = true;
      }
      if (WorkbookDocument.GlobalFlag)
        throw new ArgumentException(ResourceFormatter.Format(ResourceStrings.ExceptionLicenseInvalidVersion2));
      if (flag || WorkbookDocument.GlobalCalcCount == 0)
        throw new ArgumentException(ResourceStrings.ExceptionLicenseInvalidKey2);
    }

    /// <summary>
    /// Clears the render context's styles and raises Updated; the Theme setter calls it after
    /// storing a theme.
    /// </summary>
    internal void ApplyThemeChanges()
    {
      this.impl.RenderContext.ClearStyles();
      this.RaiseUpdated();
    }

    /// <summary>
    /// Returns null once the model has been released; the neighbouring helpers forward to the model
    /// without that check.
    /// </summary>
    internal CellFormat3 GetDefinedStyle(int a)
    {
      if (this.impl == null)
        return (CellFormat3) null;
      return this.impl.GetSheetFormat(a);
    }

    internal int CountModelItems()
    {
      return this.impl.GetSheetCount();
    }

    internal void RegisterNamedValue(string a, FormatRecord b)
    {
      this.impl.SetSheetProperty(a, b);
    }

    internal IFormatter FindNamedItem(string a)
    {
      return this.impl.GetFontMetrics(a);
    }

    internal bool ContainsNamedItem(string a)
    {
      return this.impl.HasSheetProperty(a);
    }

    internal FormatRecord GetNamedEntry(string a)
    {
      return this.impl.FindFormatRecord(a);
    }

    internal FormatRecord GetEntryByIndex(int a)
    {
      return this.impl.FindFormatRecord(a);
    }

    internal bool TrySetNamedEntry(string a, FormatRecord b)
    {
      return this.impl.SetSheetByName(a, b);
    }

    internal bool RemoveNamedEntry(string a)
    {
      return this.impl.HasSheetName(a);
    }

    /// <summary>
    /// Returns the first match in sheet order, or null.
    /// </summary>
    internal IShape FindShapeByName(string a)
    {
      foreach (IWorksheet worksheet in (IEnumerable<IWorksheet>) this.Worksheets)
      {
        IShape shape = ((ShapeCollection3) worksheet.Shapes).FindShape(a);
        if (shape != null)
          return shape;
      }
      return (IShape) null;
    }

    /// <summary>
    /// The break ends only the current sheet's scan, so when several sheets hold a table with the
    /// id, the last of them determines the result.
    /// </summary>
    internal ITable FindTableById(int a)
    {
      ITable table = (ITable) null;
      foreach (IWorksheet worksheet in (IEnumerable<IWorksheet>) this.Worksheets)
      {
        foreach (ExcelTable excelTable in worksheet.Tables)
        {
          if (excelTable.CoreTable.UniqueId == a)
          {
            table = (ITable) excelTable;
            break;
          }
        }
      }
      return table;
    }

    /// <summary>
    /// Every sheet whose Core.Scale equals a is checked, and the last such sheet's lookup is
    /// returned, even when that lookup is null.
    /// </summary>
    internal IPivotTable FindPivotTable(int a, string b)
    {
      IPivotTable pivotTable = (IPivotTable) null;
      foreach (IWorksheet worksheet in (IEnumerable<IWorksheet>) this.Worksheets)
      {
        if ((worksheet as Worksheet2).Core.Scale == a)
          pivotTable = worksheet.PivotTables[b];
      }
      return pivotTable;
    }

    /// <summary>
    /// Valid when the calling assembly's key equals the hash of the given license key.
    /// </summary>
    internal static bool IsLicenseValid(string a, Assembly b) => WorkbookDocument.GetAssemblyKey(b) == WorkbookDocument.GetLicenseKeyHash(a);

    /// <summary>
    /// Every model gets the shared view provider and the invariant form of Culture, so Culture must
    /// be set before the first call, which the internal constructor ensures.
    /// </summary>
    private IWorkbook2 NewImpl() => (IWorkbook2) new WorkbookDocument(this.implProvider, InvariantFormats.FromCulture(this.Culture));

    /// <summary>
    /// Runs after each package or SJS swap: applies sheet events, drops the selection cache, sends
    /// graphics info again and touches every control's shape range.
    /// </summary>
    private void RefreshImpl()
    {
      this.WorkbookModel.ApplySheetEvents();
      this.selectedSheets = (WorksheetCollection) null;
      this.WorkbookModel.GraphicsInfo = this.GraphicsInfo;
      this.TouchControlShapes();
    }

    /// <summary>
    /// Reads ShapeRange on every control of every sheet and discards the value, so only the
    /// getter's side effects matter.
    /// </summary>
    private void TouchControlShapes()
    {
      foreach (IWorksheet worksheet in (IEnumerable<IWorksheet>) this.Worksheets)
      {
        foreach (IControl control in worksheet.Controls)
        {
          _ = control.ShapeRange;
        }
      }
    }

    private void PrepareControlsForSave()
    {
      // Shapes are refreshed, and each option button group takes its checked button from its
      // linked cell (nothing else follows cell changes), before the model is serialized.
      this.WorkbookModel.RefreshShapes();
      foreach (IWorksheet worksheet in (IEnumerable<IWorksheet>) this.Worksheets)
        ((FormControlCollection) worksheet.Controls).Layout.RefreshAllFromCells();
    }

    /// <summary>
    /// Copies every setting held on this wrapper onto the current model. A new wrapper-held model
    /// setting must be added here, or it is lost whenever the model is replaced.
    /// </summary>
    private void RefreshSettings()
    {
      this.selectedSheets = (WorksheetCollection) null;
      this.WorkbookModel.Culture = InvariantFormats.FromCulture(this.Culture);
      this.WorkbookModel.AutoParse = this.AutoParse;
      this.WorkbookModel.IsWriteEnabled = this.Options.Data.AutomaticGroupDateTimeInPivotTable;
      this.WorkbookModel.EnableCalculation = this.EnableCalculation;
      this.WorkbookModel.RecalcOnOpen = this.ResetAdjacentRangeBorder;
      this.WorkbookModel.OutputModeValue = this.ValueFormatter;
      this.WorkbookModel.RenderInfoValue = this.ResultFormatter;
      this.WorkbookModel.CurrentRenderObject = this.DefaultFormat;
      this.WorkbookModel.GraphicsInfo = this.GraphicsInfo;
      this.WorkbookModel.CalculationContextValue = this.licenseChecker;
      this.WorkbookModel.DeferUpdateDirtyState = this.deferUpdateDirtyState;
    }

    /// <summary>
    /// Wraps the core sheet in a new Worksheet2 on each call.
    /// </summary>
    object IValueResolver.Resolve(Worksheet3 manager)
    {
      return (object) new Worksheet2(manager);
    }

    /// <summary>
    /// a chooses whether the names replace the current selection or are added to it; duplicate
    /// names collapse in the set.
    /// </summary>
    internal void SetSelectedSheetNames(bool a, IEnumerable<string> b)
    {
      HashSet<string> te = this.WorkbookModel.SelectedSheetNames;
      if (a)
        te.Clear();
      foreach (string a1 in b)
        te.Add(a1);
    }

    public void ToSjsJson(Stream stream)
    {
      SjsSaveOptions options = new SjsSaveOptions();
      this.ToSjsJson(stream, options);
    }

    public void ToSjsJson(Stream stream, SjsSaveOptions options)
    {
      WorkbookPackageWriter.SaveWorkbookJson(this.WorkbookModel as WorkbookDocument, stream, options);
    }

    public string ToSjsJson()
    {
      SjsSaveOptions options = new SjsSaveOptions();
      return this.ToSjsJson(options);
    }

    /// <summary>
    /// The JSON is written to memory and read back with StreamReader, whose default is UTF-8 with
    /// byte-order mark detection.
    /// </summary>
    public string ToSjsJson(SjsSaveOptions options)
    {
      using (MemoryStream stream = new MemoryStream())
      {
        WorkbookPackageWriter.SaveWorkbookJson(this.WorkbookModel as WorkbookDocument, (Stream) stream, options);
        stream.Position = 0L;
        using (StreamReader streamReader = new StreamReader((Stream) stream))
          return streamReader.ReadToEnd();
      }
    }

    public void FromSjsJson(string json)
    {
      this.FromSjsJson(json, new SjsOpenOptions());
    }

    /// <summary>
    /// The UTF-8 bytes are wrapped in a read-only MemoryStream whose buffer is publicly visible.
    /// </summary>
    public void FromSjsJson(string json, SjsOpenOptions openOptions)
    {
      byte[] bytes = Encoding.UTF8.GetBytes(json);
      MemoryStream stream = new MemoryStream(bytes, 0, bytes.Length, false, true);
      this.FromSjsJson((Stream) stream, openOptions);
    }

    public void FromSjsJson(Stream stream)
    {
      this.FromSjsJson(stream, new SjsOpenOptions());
    }

    /// <summary>
    /// Copies the input from its current position into a growable memory stream and opens it with
    /// true as the last argument, unlike the file-based SJS open.
    /// </summary>
    public void FromSjsJson(Stream stream, SjsOpenOptions openOptions)
    {
      MemoryStream stream1 = new MemoryStream(0);
      stream.CopyTo((Stream) stream1);
      this.OpenSjs((Stream) stream1, openOptions, true);
    }

    /// <summary>
    /// EMF and WMF raise NotSupportedException; any other type is applied sheet by sheet.
    /// </summary>
    public void ConvertBarcodeToPicture(ImageType imageType = ImageType.SVG)
    {
      if (imageType == ImageType.EMF || imageType == ImageType.WMF)
        throw new NotSupportedException();
      foreach (IWorksheet worksheet in (IEnumerable<IWorksheet>) this.Worksheets)
        (worksheet as Worksheet2).AddBarcodes(imageType);
    }

    public void WaitForCalculationToFinish()
    {
      this.WorkbookModel.WaitForCalculationToFinish();
    }

    /// <summary>
    /// Compared ignoring case by Open(string); Save(string) uses its own lower-case literals
    /// instead.
    /// </summary>
    private static class FileExtensions
    {
      public static readonly string Xlsx = ".xlsx";
      public static readonly string Xlsm = ".xlsm";
      public static readonly string Csv = ".csv";
      public static readonly string Json = ".json";
      public static readonly string SsJson = ".ssjson";
      public static readonly string Xltx = ".xltx";
      public static readonly string Sjs = ".sjs";
    }
  }
}
