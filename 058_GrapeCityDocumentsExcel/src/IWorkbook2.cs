/*
 * Workbook contract that extends WorkbookContext3, the type ISheetCore.Context returns. It covers
 * identity and path, the sheet list and lookups, calculation and template runs, document
 * properties, streams and render state. Sheets are reached through Worksheets, GetSheet and
 * ActiveSheet, and each IWorksheet2 links back through its own Workbook property.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Drawing;
    using GrapeCity.Documents.Excel.Drawing;
    using System.Collections.Generic;

    internal interface IWorkbook2 : GrapeCity.Documents.Excel.WorkbookContext3
    {
        bool AutoUpdateEnabled { get; set; }

        bool IsDeferred { get; }

        string Name { get; set; }

        string FullName { get; }

        string Path { get; set; }

        bool HasFormulas { get; }

        bool RecalcOnOpen { get; set; }

        /// <summary>
        /// ParseOffset is a plain settable int.
        /// </summary>
        int ParseOffset { get; set; }

        IWorksheet2 ActiveSheet { get; set; }

        void UpdateSheetIndex();
        bool DeferUpdateDirtyState { get; set; }

        ISheetViewState CalculationEngine { get; }

        IPivotLayout ObjectHelper { get; }

        ShapeHostBase DrawingObjects { get; }

        bool IsCalculated { get; set; }

        GrapeCity.Documents.Excel.IWorksheetModel RenderContext { get; }
        System.Collections.Generic.List<CustomViewInfo> CustomViews { get; }
        /// <summary>
        /// Typed object, as CurrentRenderObject is, so readers must cast.
        /// </summary>
        object Workbook { get; set; }

        /// <summary>
        /// Go by the type: CalculationContextValue holds a LicenseChecker.
        /// </summary>
        GrapeCity.Documents.Excel.LicenseChecker CalculationContextValue { get; set; }

        ExportFormat OutputModeValue { get; set; }

        GrapeCity.Documents.Excel.IValueFactory RenderInfoValue { get; set; }

        object CurrentRenderObject { get; set; }

        /// <summary>
        /// Getter only, while RenderInfoValue, of the same IValueFactory type, can also be set.
        /// </summary>
        GrapeCity.Documents.Excel.IValueFactory ActiveRenderInfo { get; }

        global::WorkbookProperties Shapes { get; }

        SpreadJSWorkbookOptions Comments2 { get; }

        global::WorkbookProtection Protection { get; }

        global::WorkbookFileSharing Hyperlinks { get; }

        global::BookViewModel CurrentSheetView { get; }

        InvariantFormats Culture { get; set; }

        bool AutoParse { get; set; }

        bool EnableCalculation { get; set; }

        /// <summary>
        /// Only the getter is exposed, so the list reference itself cannot be replaced through this
        /// interface.
        /// </summary>
        IList<GrapeCity.Documents.Excel.IWorksheet2> Worksheets { get; }

        global::TemplateSettings TemplateSettingsValue { get; }

        /// <summary>The workbook's settings (JsonSheetPrinter marks its print clone temporary): TemplateSettingsValue, the one settings object the workbook holds.</summary>
        global::TemplateSettings Settings { get; }

        string ActiveSheetName { get; set; }

        void InsertSummarySheet(bool blockEvent);

        /// <summary>
        /// The SheetCount property and the GetSheetCount method both return an int.
        /// </summary>
        int SheetCount { get; }

        bool IsExporting { get; }
        bool HasSheetData { get; }

        bool IsPrinting { get; }

        /// <summary>
        /// IsSaved has only a getter, while IsDirty below can also be set.
        /// </summary>
        bool IsSaved { get; }

        bool IsDirty { get; set; }

        /// <summary>
        /// Getter-only properties that return List&lt;T&gt; instances, which are themselves
        /// mutable.
        /// </summary>
        List<string> BuiltInDocumentProperties { get; }

        List<global::CustomDocumentProperty> CustomDocumentProperties { get; }

        string Author { get; set; }

        int Revision { get; set; }

        int Pages { get; set; }

        int Words { get; set; }

        int Characters { get; set; }

        string Company { get; set; }

        int Lines { get; set; }

        /// <summary>
        /// Gets or sets the document format.
        /// </summary>
        string Format { get; set; }

        int Bytes { get; set; }

        int Paragraphs { get; set; }

        int HiddenSlides { get; set; }

        int Notes { get; set; }

        int MultimediaClips { get; set; }

        int Presentations { get; set; }

        bool IsShared { get; set; }

        string Manager { get; set; }

        string Category { get; set; }

        bool IsLinked { get; set; }

        int Slides { get; set; }

        bool HasHyperlinks { get; set; }

        string Subject { get; set; }

        bool IsTemplate { get; set; }

        string Keywords { get; set; }

        string Title { get; set; }

        string Description { get; set; }

        /// <summary>
        /// Gets or sets the most recent author to save the file.
        /// </summary>
        string LastAuthor { get; set; }

        /// <summary>
        /// Gets or sets the comments related to spreadsheet.
        /// </summary>
        string Comments { get; set; }

        string Language { get; set; }

        string Version { get; set; }

        /// <summary>
        /// The three dates are non-nullable DateTime, so they have no null state; default(DateTime)
        /// is their zero value.
        /// </summary>
        System.DateTime CreatedDate { get; set; }

        System.DateTime ModifiedDate { get; set; }

        System.DateTime PrintedDate { get; set; }

        string Owner { get; set; }

        string Location { get; set; }

        string Tags { get; set; }

        string Status { get; set; }

        string Identifier { get; set; }
        object SyncRoot { get; }
        /// <summary>
        /// SetSheetByName returns a bool, while SetSheetProperty takes the same arguments and
        /// returns nothing.
        /// </summary>
        bool SetSheetByName(string reportName, GrapeCity.Documents.Excel.FormatRecord style);
        void SetAutoCalc(bool blockEvent);
        bool HasSheetName(string name);
        bool HasSheetProperty(string name);
        void ApplyLayout();
        int GetSheetCount();

        /// <summary>
        /// FindFormatRecord has two overloads, one by name and one by int index.
        /// </summary>
        GrapeCity.Documents.Excel.FormatRecord FindFormatRecord(string reportName);

        GrapeCity.Documents.Excel.FormatRecord FindFormatRecord(int index);
        IFormatter GetFontMetrics(string defName);
        GrapeCity.Documents.Excel.CellFormat3 GetSheetFormat(int formulaId);

        /// <summary>
        /// validate defaults to true and hidden defaults to false.
        /// </summary>
        IWorksheet2 GetSheet(int index, bool validate = true, bool hidden = false);
        void SetSheetProperty(string reportName, FormatRecord style);
        void ResetDirtyFlags(bool block);
        void ReloadSheets();
        void RemoveSheet(int id);
        void RenameStyleReferences(string name);
        /// <summary>
        /// Returns sheet indexes as a List&lt;int&gt;.
        /// </summary>
        List<int> VisibleSheetIndexes();
        double GetPageWidth(ExportFormat formatProvider);

        void ApplySheetEvents();

        void RefreshShapes();

        IEnumerable<FontInfo> GetUsedFonts();

        /// <summary>
        /// Flushes the sheets' pending updates (WorkbookDocument runs RunPendingUpdates); slicers and
        /// slicer items call it before they are read.
        /// </summary>
        void RefreshFonts();

        bool HasContentBytes { get; }

        void ProcessTemplate();

        /// <summary>
        /// Both run methods return void and take a Workbook2 plus a CancellationToken, so there is
        /// no Task to await; GetTemplateResult returns an object.
        /// </summary>
        void RunTemplateAsync(GrapeCity.Documents.Excel.Workbook2 args, System.Threading.CancellationToken cancellationToken);
        void RunTemplateAsyncCancellable(GrapeCity.Documents.Excel.Workbook2 args, System.Threading.CancellationToken cancellationToken);
        object GetTemplateResult();

        void AddDataSource(string name, object context);
        void ClearCalcState();

        void ClearSheets();

        /// <summary>
        /// SetStream and GetStream exchange a System.IO.Stream.
        /// </summary>
        void SetStream(System.IO.Stream stream);

        IGraphicsInfo GraphicsInfo { get; set; }

        System.IO.Stream GetStream();

        /// <summary>
        /// A HashSet, so it holds each name at most once.
        /// </summary>
        System.Collections.Generic.HashSet<string> SelectedSheetNames { get; }

        bool IsWriteEnabled { get; set; }

        void ResetDocumentProperties();

        GrapeCity.Documents.Excel.NumbersFitMode NumberFitMode { get; set; }
        /// <summary>
        /// Go by the type: Styles holds WorkbookCalculation.
        /// </summary>
        global::WorkbookCalculation Styles { get; }

        /// <summary>
        /// A HashSet&lt;int&gt;, so each row number appears at most once.
        /// </summary>
        System.Collections.Generic.HashSet<int> GetTemplateTagRows();
        GrapeCity.Documents.Excel.FlagState LayoutFlags { get; set; }

        /// <summary>Set while a JSON (SpreadJS) document is read into the workbook.</summary>
        bool IsLoadingJson { get; set; }
        void WaitForCalculationToFinish();
    }
}
