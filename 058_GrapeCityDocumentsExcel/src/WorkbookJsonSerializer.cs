/*
 * Converts a WorkbookDocument to and from JSON whose top-level object holds workbook settings,
 * sheets, styles, defined names, pivot and slicer caches, and table, slicer and pivot styles.
 * WriteWorkbook sends everything through one JsonStreamWriter2, writes most settings only when
 * they differ from a default, and disposes that writer at the end. ReadWorkbook parses with a
 * Newtonsoft JsonTextReader. ReadWorkbookContent dispatches on each top-level key and gathers
 * styles, pictures, comments, anchors and slicer layouts into lists. FinalizeWork applies those
 * lists once every sheet exists. The _readingSheets map links tab indices to sheets for
 * Read_Sheets, FinalizeWork and SetRowColOrCellStyle.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.DocumentProperties;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Imaging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using ShapeBase = GrapeCity.Documents.Excel.Drawing.ShapeBase; // two imported namespaces hold this name: the one this file means
using TwoCellAnchor = GrapeCity.Documents.Excel.Drawing.OOModels.TwoCellAnchor; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Instance state is the two option objects, set through write-only properties, and the
    /// tab-index map filled during a read, so one instance carries that map through the steps of a
    /// single ReadWorkbook call.
    /// </summary>
    internal class WorkbookJsonSerializer
    {
        /// <summary>
        /// Used only by ReadWorkbookContent, which logs each top-level key it does not recognise at
        /// debug level before skipping its value.
        /// </summary>
        private static readonly ILogger Logger = LogHelper.GetLogger<WorkbookJsonSerializer>();

        /// <summary>
        /// Written as 1 when book.IsCalculated is true and omitted otherwise; on read any value
        /// other than 1 leaves IsCalculated untouched.
        /// </summary>
        private const string ReferenceStyleTag = "referenceStyle"; //0 = A1, 1 = R1C1
        /// <summary>
        /// On read the value of this key is cast directly with (string), so the version must be a
        /// JSON string, not a number.
        /// </summary>
        private const string VersionTag = "version";
        private const string DefaultThemeVersion = "defaultThemeVersion";
        /// <summary>
        /// Written for every book; Read_Sheets uses the count to fill gaps in the tab indices with
        /// placeholder sheets.
        /// </summary>
        private const string SheetCountTag = "sheetCount";
        private const string SheetsTag = "sheets";
        private const string NameScopesTag = "names";

        /// <summary>
        /// Written under the version key only when the book carries no version string of its own,
        /// so a read followed by a write keeps whatever version the input stated.
        /// </summary>
        private const string CurrentVersion = "11.0.0";
        private const string NumbersFitModeTag = "numbersFitMode";

        /// <summary>
        /// Named styles whose names start with this prefix are not registered as workbook named
        /// styles in ApplyNamedStyles, and SetRowColOrCellStyle applies them as direct formats
        /// instead of by name.
        /// </summary>
        public const string HiddenNamePrefix = "__b";
        private const string AllowDynamicArrayTag = "allowDynamicArray";
        private const string IterativeCalculationTag = "iterativeCalculation";
        private const string IterativeCalculationMaximumIterationsTag = "iterativeCalculationMaximumIterations";
        private const string IterativeCalculationMaximumChangeTag = "iterativeCalculationMaximumChange";
        private const string EnableAccessibilityTag = "enableAccessibility";
        private const string PivotAreaReferenceTag = "pivotAreaReference";
        private const string FormulaFormatHintTag = "formulaFormatHint";
        private const string ScrollbarAppearanceTag = "scrollbarAppearance";
        private const string TabStripPositionTag = "tabStripPosition";
        private const string TabStripWidthTag = "tabStripWidth";
        private const string TabEditableTag = "tabEditable";
        private const string NewTabVisibleTag = "newTabVisible";
        private const string AllowSheetReorderTag = "allowSheetReorder";
        private const string TabNavigationVisibleTag = "tabNavigationVisible";
        /// <summary>
        /// Used by IsSeparatedHiddenName to find the last hyphen in a sheet name.
        /// </summary>
        public const string Separator = "-";
        private const string SheetTabsTag = "sheetTabs";
        private const string DataManagerTag = "dataManager";
        private const string SheetTabCountTag = "sheetTabCount";
        private const string ActiveSheetTabIndexTag = "activeSheetTabIndex";
        private const string ExternalReferenceTag = "externalReference";
        private const string AllowDragHeaderToMove = "allowDragHeaderToMove";
        /// <summary>
        /// Begins with HiddenNamePrefix followed by -0-; IsSeparatedHiddenName requires this exact
        /// start and no further hyphen after it.
        /// </summary>
        private const string SeparatedNamePrefix = "__b-0-";

        /// <summary>
        /// Typed as ExportFlags but used on the read side: IsCacheInfoOnly consults it and each
        /// SheetSerializer2 that reads a sheet receives it; IsCacheInfoOnly treats null as false.
        /// </summary>
        private ExportFlags importSettings;
        /// <summary>
        /// Typed as RenderOptions and used on the write side: IsPartialOutput and WriteSheets
        /// consult it and each SheetSerializer2 that writes a sheet receives it.
        /// </summary>
        private RenderOptions exportSettings;

        /// <summary>
        /// Maps each sheet's tab index to the sheet during a read. Read_Sheets fills it,
        /// FinalizeWork picks the active sheet from it and SetRowColOrCellStyle finds sheets by
        /// name in it. The shown code never clears it, and Dictionary.Add throws on a repeated
        /// index.
        /// </summary>
        private readonly Dictionary<int, Worksheet3> _readingSheets = new Dictionary<int, Worksheet3>();

        /// <summary>
        /// Write-only; leaving it unset is allowed, and IsCacheInfoOnly then reports false.
        /// </summary>
        public ExportFlags ImportSettings
        {
            set { importSettings = value; }
        }

        /// <summary>
        /// Write-only; leaving it unset is allowed, and IsPartialOutput then reports false while
        /// WriteSheets takes its first branch for every sheet.
        /// </summary>
        public RenderOptions ExportSettings
        {
            set { exportSettings = value; }
        }

        private static void NormalizeWorkbook(WorkbookDocument wb)
        {
        }

        /// <summary>
        /// True only when the name starts with __b-0- and has no hyphen after that prefix. For
        /// __b-0-Data the last hyphen is at index 5, which equals the prefix length minus one, so
        /// the result is true; __b-0-a-b has its last hyphen at 7 and fails. A null name throws
        /// because StartsWith is called on it.
        /// </summary>
        public static bool IsSeparatedHiddenName(string sheetName)
        {
            return sheetName.StartsWith(SeparatedNamePrefix, StringComparison.Ordinal) && sheetName.LastIndexOf(Separator, StringComparison.Ordinal) == SeparatedNamePrefix.Length - 1;
        }

        /// <summary>
        /// Returns the page width the book reports for its current output mode, delegating entirely
        /// to GetPageWidth.
        /// </summary>
        public static double MeasureDefaultHeight(WorkbookDocument book)
        {
            return book.GetPageWidth(book.OutputModeValue);
        }

        /// <summary>
        /// Emits one JSON object for the whole book in a fixed order: scalar settings, view
        /// settings, background image, sheets, named styles, names, format string names, pivot
        /// caches, slicer caches, hidden sheet tabs, data manager, external references, then custom
        /// table, slicer and pivot styles with their default names.
        /// </summary>
        internal void WriteWorkbook(WorkbookDocument book, JsonStreamWriter2 writer)
        {
            NormalizeWorkbook(book);
            // Runs before anything is written, so the ExternalLinks count checked near the end
            // sees the book after cleanup.
            book.CleanupExternalLinks();
            writer.StartObject();
            // Always written, even when zero; ResetForRead zeroes the value before a read, so a
            // missing key also reads back as zero.
            writer.WriteProperty(DefaultThemeVersion, book.Shapes.DefaultThemeVersion);
            // A stored version string wins over CurrentVersion; null and empty both fall back to
            // CurrentVersion.
            if (!string.IsNullOrEmpty(book.Comments2.Version))
                writer.WriteProperty(VersionTag, book.Comments2.Version);
            else
                writer.WriteProperty(VersionTag, CurrentVersion);
            // From here on most settings are written only when they differ from the value this
            // method treats as default. On read a missing key leaves the book's current value, so
            // writer and reader must agree on each default.
            if (book.Comments2.IncrementalCalculation)
                writer.WriteProperty("incrementalCalculation", book.Comments2.IncrementalCalculation);
            // An integer flag where 0 is omitted; the reader converts it back with Convert.ToInt32
            // under InvariantFormats.e.
            if (book.Comments2.AllowDragHeaderToMove != 0)
                writer.WriteProperty(AllowDragHeaderToMove, book.Comments2.AllowDragHeaderToMove);
            // The gate is the custom property count only; when it is positive,
            // WriteDocumentProperties puts core and extended properties into the same nested
            // object.
            if (book.CustomDocumentProperties.Count > 0)
            {
                writer.WritePropertyName("docProps");
                WriteDocumentProperties(writer, book);
                writer.EndProperty();
            }
            // Stored as raw JSON text and copied verbatim; the reader keeps it as text through
            // ReadJsonText without looking inside.
            if (book.Comments2.BuiltInFileIcons != null)
            {
                writer.WritePropertyName("builtInFileIcons");
                writer.WriteRawContent(book.Comments2.BuiltInFileIcons);
                writer.EndProperty();
            }

            // Only manual mode is recorded, as 1; the reader switches to manual only on that
            // value.
            if (book.Styles.CalculationMode == CalculationMode.Manual)
                writer.WriteProperty("calculationMode", 1);

            // Read_Sheets creates a placeholder for every tab index from zero to this count minus
            // one that the sheets object does not supply.
            writer.WriteProperty(SheetCountTag, book.Sheets.Count);
            // NumbersFitMode.Mask counts as the default and is omitted; any other mode is written
            // as its integer value and cast back on read.
            if (book.NumberFitMode != NumbersFitMode.Mask)
                writer.WriteProperty(NumbersFitModeTag, (int)book.NumberFitMode);
            // A book whose calculation engine has volatile cells writes allowDynamicArray true
            // even when the flag itself is off, so reading such output turns AllowDynamicArray on.
            if (book.CalculationEngine.HasVolatileCells || book.Comments2.AllowDynamicArray)
                writer.WriteProperty(AllowDynamicArrayTag, true);
            if (book.Comments2.AllowInvalidFormula)
                writer.WriteProperty("allowInvalidFormula", true);
            // This and the following permission flags are written only when false, so their
            // default on both sides is true.
            if (!book.Comments2.AllowUserDragDrop)
                writer.WriteProperty("allowUserDragDrop", false);
            if (!book.Comments2.AllowUserDragFill)
                writer.WriteProperty("allowUserDragFill", false);
            // Only false is written; ReadWorkbookContent sets IterativeCalculations to true before
            // parsing, so a missing key reads back as true.
            if (!book.CalculationEngine.IterativeCalculations)
                writer.WriteProperty(IterativeCalculationTag, false);
            if (!book.Comments2.AllowUserZoom)
                writer.WriteProperty("allowUserZoom", false);
            if (!book.Comments2.AllowUserResize)
                writer.WriteProperty("allowUserResize", false);
            if (!book.Comments2.AllowUndo)
                writer.WriteProperty("allowUndo", false);
            if (!book.Comments2.AllowContextMenu)
                writer.WriteProperty("allowContextMenu", false);
            if (!book.Comments2.AllowUserDeselect)
                writer.WriteProperty("allowUserDeselect", false);
            // Enum settings here and below are handed to WriteProperty as enums; the reader
            // expects an integer for each of them, reading it with ReadAsInt32 and casting back.
            if (book.Comments2.DefaultDragFillType != FillOption.Auto)
                writer.WriteProperty("defaultDragFillType", book.Comments2.DefaultDragFillType);
            if (!book.Comments2.ShowDragFillSmartTag)
                writer.WriteProperty("showDragFillSmartTag", false);
            if (!book.Comments2.ScrollbarShowMax)
                writer.WriteProperty("scrollbarShowMax", false);
            if (book.Comments2.ScrollbarMaxAlign)
                writer.WriteProperty("scrollbarMaxAlign", true);
            if (!book.Comments2.CutCopyIndicatorVisible)
                writer.WriteProperty("cutCopyIndicatorVisible", false);
            // Compared by exact string equality against a fixed color string, so the same color
            // spelled differently, for example in other letter case, is still written out.
            if (!book.Comments2.CutCopyIndicatorBorderColor.Equals("#217346"))
                writer.WriteProperty("cutCopyIndicatorBorderColor", book.Comments2.CutCopyIndicatorBorderColor);
            // HeaderAxes.None is the omitted value; any other value is read back with ReadAsInt32
            // and cast to HeaderAxes.
            if (book.Comments2.ShowResizeTip != HeaderAxes.None)
                writer.WriteProperty("showResizeTip", book.Comments2.ShowResizeTip);
            if (!book.Comments2.ShowDragDropTip)
                writer.WriteProperty("showDragDropTip", false);
            if (!book.Comments2.ShowDragFillTip)
                writer.WriteProperty("showDragFillTip", false);
            if (book.Comments2.ScrollIgnoreHidden)
                writer.WriteProperty("scrollIgnoreHidden", true);
            // ResizeDirection.None is the omitted scroll-tip value.
            if (book.Comments2.ShowScrollTip != ResizeDirection.None)
                writer.WriteProperty("showScrollTip", book.Comments2.ShowScrollTip);
            // ViewMode2.Normal is the omitted resize mode for both columns and rows.
            if (book.Comments2.ColumnResizeMode != ViewMode2.Normal)
                writer.WriteProperty("columnResizeMode", book.Comments2.ColumnResizeMode);
            if (book.Comments2.RowResizeMode != ViewMode2.Normal)
                writer.WriteProperty("rowResizeMode", book.Comments2.RowResizeMode);
            if (book.Comments2.UseTouchLayout)
                writer.WriteProperty("useTouchLayout", book.Comments2.UseTouchLayout);
            if (book.Comments2.HideSelection)
                writer.WriteProperty("hideSelection", book.Comments2.HideSelection);
            if (!book.Comments2.AllowUserEditFormula)
                writer.WriteProperty("allowUserEditFormula", book.Comments2.AllowUserEditFormula);
            if (!book.Comments2.EnableFormulaTextbox)
                writer.WriteProperty("enableFormulaTextbox", book.Comments2.EnableFormulaTextbox);
            // RenderMode2.Enhanced is the omitted value for the resize-zero indicator.
            if (book.Comments2.ResizeZeroIndicator != RenderMode2.Enhanced)
                writer.WriteProperty("resizeZeroIndicator", book.Comments2.ResizeZeroIndicator);
            // CopyTarget.Cell is the omitted auto-fit type.
            if (book.Comments2.AutoFitType != CopyTarget.Cell)
                writer.WriteProperty("autoFitType", book.Comments2.AutoFitType);
            if (book.Comments2.CalcOnDemand)
                writer.WriteProperty("calcOnDemand", true);
            if (!book.Comments2.DynamicReferences)
                writer.WriteProperty("dynamicReferences", false);
            if (!book.Comments2.AllowCopyPasteExcelStyle)
                writer.WriteProperty("allowCopyPasteExcelStyle", false);
            if (book.Comments2.AllowExtendPasteRange)
                writer.WriteProperty("allowExtendPasteRange", true);
            // HeaderMode.AllHeaders is the omitted copy-paste header option.
            if (book.Comments2.CopyPasteHeaderOptions != HeaderMode.AllHeaders)
                writer.WriteProperty("copyPasteHeaderOptions", book.Comments2.CopyPasteHeaderOptions);
            if (book.Comments2.AllowUserDragMerge)
                writer.WriteProperty("allowUserDragMerge", true);
            if (book.Comments2.ScrollByPixel)
                writer.WriteProperty("scrollByPixel", true);
            // An exact double comparison with 5: any other value, even one very close to 5, is
            // written and read back with ReadAsDouble.
            if (book.Comments2.ScrollPixel != 5d)
                writer.WriteProperty("scrollPixel", book.Comments2.ScrollPixel);
            if (!book.Comments2.AllowAutoCreateHyperlink)
                writer.WriteProperty("allowAutoCreateHyperlink", false);
            if (book.Comments2.PasteSkipInvisibleRange)
                writer.WriteProperty("pasteSkipInvisibleRange", true);
            if (book.Comments2.AllowAutoExtendFilterRange)
                writer.WriteProperty("allowAutoExtendFilterRange", true);
            if (book.Comments2.SaveChangesForSheet)
                writer.WriteProperty("saveChangesForSheet", true);
            // Both a null and an empty pattern map are omitted; the reader replaces the map only
            // when the key is present.
            if (book.Comments2.NamedPatterns != null && book.Comments2.NamedPatterns.Count != 0)
                WriteNamedPatterns(book, writer);
            // customList is always written, as an array of string arrays, even when there are no
            // lists; ReadArrayStrings rebuilds it.
            writer.WritePropertyName("customList");
            WriteArrayStrings(book, writer);
            writer.EndProperty();

            // A non-null but empty list still writes an empty sparklineExs array.
            if (book.Comments2.SparklineTypes != null)
                WriteSparklineExs(book, writer);
            // The defaults 1000 and 0.01 match the values ReadWorkbookContent sets before parsing,
            // so omitted keys restore them; both comparisons are exact.
            int maxIt = book.CalculationEngine.IterationLimit;
            if (maxIt != 1000)
                writer.WriteProperty(IterativeCalculationMaximumIterationsTag, maxIt);
            double maxValue = book.CalculationEngine.IterationDelta;
            if (maxValue != 0.01)
                writer.WriteProperty(IterativeCalculationMaximumChangeTag, maxValue);
            // Accessibility is written only when enabled, and the formula format hint only when
            // disabled.
            if (book.Comments2.EnableAccessibility)
                writer.WriteProperty(EnableAccessibilityTag, true);
            if (!book.Comments2.FormulaFormatHint)
                writer.WriteProperty(FormulaFormatHintTag, false);
            // Only zero is ever written for pivotAreaReference; any other value is left out and
            // the reader keeps what the book already holds.
            if (book.Comments2.PivotAreaReference == 0)
                writer.WriteProperty(PivotAreaReferenceTag, 0);
            // Only the value 1 is ever written for scrollbarAppearance; other values are left out.
            if (book.Comments2.ScrollbarAppearance == 1)
                writer.WriteProperty(ScrollbarAppearanceTag, 1);
            if (book.IsCalculated)
                writer.WriteProperty(ReferenceStyleTag, 1);
            // View settings go into the same top-level object, not a nested one, and
            // ReadWorkbookContent reads them as ordinary top-level keys.
            WriteVisualConfig(book, writer);
            // A sheet flagged IsAddition is placed in HiddenSheets after a read, so its index here
            // is -1 and its position goes to activeSheetTabIndex further down.
            writer.WriteProperty("activeSheetIndex", book.ActiveSheet2.IsAddition ? -1 : book.ActiveSheet2.Index);

            // Written only when true; the reader assigns whatever boolean it finds.
            if (book.Comments2.HighlightInvalidData)
                writer.WriteProperty("highlightInvalidData", book.Comments2.HighlightInvalidData);
            // A color whose Kind is zero is treated as unset and not written; the reader likewise
            // skips a null or empty color string.
            if ((byte)book.Comments2.BackColor.Kind != 0)
                StyleWriter.WriteColorProperty(book, "backColor", book.Comments2.BackColor, writer, false, true, false);
            if ((byte)book.Comments2.GrayAreaBackColor.Kind != 0)
                StyleWriter.WriteColorProperty(book, "grayAreaBackColor", book.Comments2.GrayAreaBackColor, writer, false, true, false);

            // The output holds at most one background image: the first picture of the first sheet
            // that has any, after which the loop stops. On read that single image is added to
            // every sheet.
            foreach (Worksheet3 sheet in book.Sheets)
            {
                if (sheet.BackgroundPictures.Count > 0)
                {
                    ShapeBase picture = sheet.BackgroundPictures[0];
                    IExtendedPictureFormat pFormat = picture.PictureFormat;
                    // The picture fill becomes a data URI built by StyleWriter.ToDataUri from the
                    // fill and its model image type; the reader accepts it only when it contains
                    // base64 and a comma.
                    writer.WriteProperty("backgroundImage", StyleWriter.ToDataUri(pFormat.Fill, ChartTypeHelper.ToModelImageType(pFormat.Type)));
                    int imageLayout = 0;
                    // Layouts map to 0 for Stretch, 1 for Center, 2 for Zoom and ZoomToFill and 3
                    // for None, while Tile keeps the initial 0. The reader maps 0 back to Stretch
                    // and 2 back to Zoom, so Tile and ZoomToFill come back as Stretch and Zoom.
                    switch (((Drawing.PictureFormat)picture.PictureFormat).Layout)
                    {
                        case Drawing.ImageLayout.None:
                            imageLayout = 3;
                            break;
                        case Drawing.ImageLayout.Center:
                            imageLayout = 1;
                            break;
                        case Drawing.ImageLayout.Stretch:
                            imageLayout = 0;
                            break;
                        case Drawing.ImageLayout.Zoom:
                        case Drawing.ImageLayout.ZoomToFill:
                            imageLayout = 2;
                            break;
                        case Drawing.ImageLayout.Tile:
                            break;
                    }
                    writer.WriteProperty("backgroundImageLayout", imageLayout);
                    break;
                }
            }

            // Workbook sheets go under sheets as an object keyed by sheet name; WriteSheets
            // decides which sheets get full content.
            writer.WritePropertyName(SheetsTag);
            WriteSheets(book.Sheets, writer);
            writer.EndProperty();

            // Always written, even when empty; the reader collects these into namedStyleMap and
            // applies them only in FinalizeWork.
            writer.WritePropertyName("namedStyles");
            WriteNamedStyles(book, writer);
            writer.EndProperty();

            // Names come from the calculation engine's name collection; WriteDefinedName filters
            // out locked names, bracketed references and most built-in names.
            writer.WritePropertyName(NameScopesTag);
            WriteDefinedNames(book.CalculationEngine.Workbook, writer);
            writer.EndProperty();

            // Raw JSON text captured by ReadFormatStringNames is written back unchanged.
            if (book.Shapes.FormatStringNames != null)
            {
                writer.WritePropertyName("formatStringNames");
                WriteFormatStringNames(book.Shapes.FormatStringNames, writer);
                writer.EndProperty();
            }

            // Pivot caches are omitted for partial output and when none are tracked; each cache's
            // position in the list becomes both its key and its cacheId.
            if (!IsPartialOutput && book.ObjectHelper.TrackedRanges.Count > 0)
            {
                writer.WritePropertyName("pivotCaches");
                WritePivotCaches(book.ObjectHelper.TrackedRanges, writer);
                writer.EndProperty();
            }

            // Slicer caches with a tableState go under tableSlicerCaches and the rest under
            // slicerCaches; both arrays are always written, possibly empty.
            writer.WritePropertyName("tableSlicerCaches");
            WriteTableSlicerCaches(book.DrawingObjects as SheetShapeContainer, writer);
            writer.EndProperty();

            writer.WritePropertyName("slicerCaches");
            WriteSlicerCaches(book.DrawingObjects as SheetShapeContainer, writer);
            writer.EndProperty();

            // Sheets kept in HiddenSheets are written the same way under sheetTabs with their
            // count. ReadWorkbookContent feeds sheetTabs through Read_Sheets too, and ReadWorkbook
            // moves the IsAddition sheets back out of Sheets afterwards.
            if (book.HiddenSheets != null && book.HiddenSheets.Count > 0)
            {
                writer.WriteProperty(SheetTabCountTag, book.HiddenSheets.Count);

                // Index2 is the active sheet's position among the hidden tabs, and the reader adds
                // the main sheet count to it. Example: three main sheets and an Index2 of 1 give
                // an activeTabIndex of 4 on read.
                if (book.ActiveSheet2.IsAddition)
                    writer.WriteProperty(ActiveSheetTabIndexTag, book.ActiveSheet2.Index2);

                writer.WritePropertyName(SheetTabsTag);
                // WriteSheets applies the same selection rule to hidden tabs as to main sheets.
                WriteSheets(book.HiddenSheets, writer);
                writer.EndProperty();
            }

            // Written as a raw value; the reader rebuilds its text with AppendJsonTokens and
            // stores it as a string again.
            if (book.DataManager != null)
            {
                writer.WritePropertyName(DataManagerTag);
                writer.WriteRawValue(book.DataManager);
                writer.EndProperty();
            }
            // External references are written only when the cleaned-up link list is non-empty.
            if (book.ExternalLinks.Count > 0)
            {
                writer.WritePropertyName(ExternalReferenceTag);
                WriteExternalReferences(book, writer);
                writer.EndProperty();
            }

            // The default style table's context holds table-style definitions grouped by category;
            // the three indexers below throw if GetByCategory lacks any of the Slicer, Table or
            // Pivot keys.
            var styleCollection = ((IStyleCollection2)book.RenderContext.Layout.NameStyleTable).DefaultStyleTable.Context;

            Dictionary<string, List<TableStyleDefinition>> containerDictionary = styleCollection.GetByCategory();
            var slicerStyles = containerDictionary["Slicer"];
            var tableStyles = containerDictionary["Table"];
            var pivotTableStyles = containerDictionary["Pivot"];

            // Default style names come from the same default table; a null name is not written.
            var defaults = book.RenderContext.Layout.NameStyleTable.DefaultStyleTable;
            string slicerStyleName = defaults.SlicerStyle;
            string tableStyleName = defaults.TableStyle;
            string pivotStyleName = defaults.PivotStyle;

            // WriteTableStyles keeps only table styles with ShowRowStripes set, so this array can
            // be empty even when the list is not.
            if (tableStyles.Count != 0)
            {
                writer.WritePropertyName("tableStyles");
                WriteTableStyles(book, tableStyles, writer);
                writer.EndProperty();
            }
            // The default table style is written only when it is not TableStyleMedium2, compared
            // without case, and the collection holds it. A visible style name loses its TableStyle
            // prefix before ToCamelCase, so TableStyleLight9 passes Light9. The reader prepends
            // TableStyle to the capitalized value and keeps that form only if it names a built-in
            // style.
            if (tableStyleName != null && !"TableStyleMedium2".Equals(tableStyleName, StringComparison.OrdinalIgnoreCase))
            {
                // A name the collection does not hold is not written at all.
                TableStyleDefinition style = styleCollection[tableStyleName];
                if (style != null)
                {
                    if (style.IsVisible)
                    {
                        tableStyleName = tableStyleName.Replace("TableStyle", "");
                        tableStyleName = StringHelper.ToCamelCase(tableStyleName);
                    }
                    writer.WriteProperty("defaultTableStyle", tableStyleName);
                }
            }
            // Every slicer style in the category is written; unlike tables there is no
            // ShowRowStripes filter.
            if (slicerStyles.Count != 0)
            {
                writer.WritePropertyName("slicerStyles");
                WriteSlicerStylesSerialization(book, slicerStyles, writer);
                writer.EndProperty();
            }

            // SlicerStyleLight1 is the omitted default; visible names lose the SlicerStyle prefix
            // before camel-casing, which the defaultSlicerStyle branch of ReadWorkbookContent
            // reverses.
            if (slicerStyleName != null && !"SlicerStyleLight1".Equals(slicerStyleName, StringComparison.OrdinalIgnoreCase))
            {
                TableStyleDefinition style = styleCollection[slicerStyleName];
                if (style != null)
                {
                    if (style.IsVisible)
                    {
                        slicerStyleName = slicerStyleName.Replace("SlicerStyle", "");
                        slicerStyleName = StringHelper.ToCamelCase(slicerStyleName);
                    }
                    writer.WriteProperty("defaultSlicerStyle", slicerStyleName);
                }
            }
            // Every pivot style in the category is written, without filtering.
            if (pivotTableStyles.Count != 0)
            {
                writer.WritePropertyName("pivotTableStyles");
                WritePivotTableStylesSerialization(book, pivotTableStyles, writer);
                writer.EndProperty();
            }

            // PivotStyleLight16 is the omitted default; visible names lose the PivotStyle prefix
            // before camel-casing, and the reader prepends it again when the result names a
            // built-in style.
            if (pivotStyleName != null && !"PivotStyleLight16".Equals(pivotStyleName, StringComparison.OrdinalIgnoreCase))
            {
                TableStyleDefinition style = styleCollection[pivotStyleName];
                if (style != null)
                {
                    if (style.IsVisible)
                    {
                        pivotStyleName = pivotStyleName.Replace("PivotStyle", "");
                        pivotStyleName = StringHelper.ToCamelCase(pivotStyleName);
                    }
                    writer.WriteProperty("defaultPivotTableStyle", pivotStyleName);
                }
            }
            // Closes the object opened at the start; the writer is disposed on the next line, so
            // the caller must not write to it after this method returns.
            writer.EndObject();
            writer.Dispose();
        }

        /// <summary>
        /// Writes every pivot style in the list, each through WritePivotTableStyleSerialization.
        /// </summary>
        private static void WritePivotTableStylesSerialization(WorkbookDocument book, List<TableStyleDefinition> styles, JsonStreamWriter2 writer)
        {
            writer.StartArray();
            foreach (TableStyleDefinition style in styles)
            {
                WritePivotTableStyleSerialization(book, style, writer);
            }
            writer.EndArray();
        }

        /// <summary>
        /// Each element becomes a property named after its type, and types with no case here leave
        /// text empty and are dropped. TotalRow and GrandTotalRow share the name
        /// grandTotalRowStyle, so a style holding both writes that key twice. Every name written
        /// here is one that ReadSimpleTableStyle accepts.
        /// </summary>
        private static void WritePivotTableStyleSerialization(WorkbookDocument book, TableStyleDefinition style, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            writer.WriteProperty("name", style.Name);
            foreach (TableStyleElement2 element in style.Elements)
            {
                // These locals are reset for each element, so a stripe size from a previous
                // element cannot carry over to this one.
                string text = string.Empty;
                uint stripeSize = 1;
                bool hasStripSize = false;
                string stripeTag = string.Empty;

                switch (element.ElementType)
                {
                    case TableStyleElementType.WholeTable:
                        text = "wholeTableStyle";
                        break;
                    case TableStyleElementType.HeaderRow:
                        text = "headerRowStyle";
                        break;
                    case TableStyleElementType.TotalRow:
                    case TableStyleElementType.GrandTotalRow:
                        text = "grandTotalRowStyle";
                        break;
                    case TableStyleElementType.FirstColumn:
                        text = "firstColumnStyle";
                        break;
                    case TableStyleElementType.LastColumn:
                        text = "lastColumnStyle";
                        break;
                    case TableStyleElementType.GrandTotalColumn:
                        text = "grandTotalColumnStyle";
                        break;
                    case TableStyleElementType.FirstRowStripe:
                        text = "firstRowStripeStyle";
                        hasStripSize = true;
                        // Only the four stripe types carry a size; the element's Size is copied
                        // and written after the element under its own key.
                        stripeSize = element.Size;
                        stripeTag = "firstRowStripSize";
                        break;
                    case TableStyleElementType.SecondRowStripe:
                        text = "secondRowStripeStyle";
                        hasStripSize = true;
                        stripeSize = element.Size;
                        stripeTag = "secondRowStripSize";
                        break;
                    case TableStyleElementType.FirstColumnStripe:
                        text = "firstColumnStripeStyle";
                        hasStripSize = true;
                        stripeSize = element.Size;
                        stripeTag = "firstColumnStripSize";
                        break;
                    case TableStyleElementType.SecondColumnStripe:
                        text = "secondColumnStripeStyle";
                        hasStripSize = true;
                        stripeSize = element.Size;
                        stripeTag = "secondColumnStripSize";
                        break;
                    case TableStyleElementType.FirstHeaderCell:
                        text = "firstHeaderCellStyle";
                        break;
                    case TableStyleElementType.FirstSubtotalColumn:
                        text = "subtotalColumn1Style";
                        break;
                    case TableStyleElementType.SecondSubtotalColumn:
                        text = "subtotalColumn2Style";
                        break;
                    case TableStyleElementType.ThirdSubtotalColumn:
                        text = "subtotalColumn3Style";
                        break;
                    case TableStyleElementType.FirstSubtotalRow:
                        text = "subtotalRow1Style";
                        break;
                    case TableStyleElementType.SecondSubtotalRow:
                        text = "subtotalRow2Style";
                        break;
                    case TableStyleElementType.ThirdSubtotalRow:
                        text = "subtotalRow3Style";
                        break;
                    case TableStyleElementType.BlankRow:
                        text = "blankRowStyle";
                        break;
                    case TableStyleElementType.FirstColumnSubheading:
                        text = "columnSubheading1Style";
                        break;
                    case TableStyleElementType.SecondColumnSubheading:
                        text = "columnSubheading2Style";
                        break;
                    case TableStyleElementType.ThirdColumnSubheading:
                        text = "columnSubheading3Style";
                        break;
                    case TableStyleElementType.FirstRowSubheading:
                        text = "rowSubheading1Style";
                        break;
                    case TableStyleElementType.SecondRowSubheading:
                        text = "rowSubheading2Style";
                        break;
                    case TableStyleElementType.ThirdRowSubheading:
                        text = "rowSubheading3Style";
                        break;
                    case TableStyleElementType.PageFieldLabels:
                        text = "reportFilterLabelsStyle";
                        break;
                    case TableStyleElementType.PageFieldValues:
                        text = "reportFilterValuesStyle";
                        break;
                    default:
                        break;
                }

                // An element whose type has no key is skipped entirely, size included.
                if (text != string.Empty)
                {
                    writer.WritePropertyName(text);
                    WriteTableStyleElement(element, writer, book);
                    writer.EndProperty();
                    if (hasStripSize)
                    {
                        // The stripe size is written as a double; the reader converts it back with
                        // Convert.ToUInt32 and applies all sizes after the object has been read.
                        writer.WriteProperty(stripeTag, (double)stripeSize);
                    }
                }
            }
            writer.EndObject();
        }

        /// <summary>
        /// Writes every slicer style, one object each, for ReadSlicerStyles to rebuild.
        /// </summary>
        private static void WriteSlicerStylesSerialization(WorkbookDocument book, List<TableStyleDefinition> styles, JsonStreamWriter2 writer)
        {
            writer.StartArray();
            foreach (TableStyleDefinition style in styles)
            {
                WriteSlicerStyleSerialization(book, style, writer);
            }
            writer.EndArray();
        }

        /// <summary>
        /// Element types map to ten fixed keys, which GetSlicerElementType maps back on read;
        /// elements of any other type are not written.
        /// </summary>
        private static void WriteSlicerStyleSerialization(WorkbookDocument book, TableStyleDefinition style, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            string n = style.Name;
            writer.WriteProperty("name", n);
            foreach (TableStyleElement2 element in style.Elements)
            {
                string text = "";
                switch (element.ElementType)
                {
                    case TableStyleElementType.WholeTable:
                        text = "wholeSlicerStyle";
                        break;
                    case TableStyleElementType.HeaderRow:
                        text = "headerStyle";
                        break;
                    case TableStyleElementType.SelectedItemWithData:
                        text = "selectedItemWithDataStyle";
                        break;
                    case TableStyleElementType.SelectedItemWithNoData:
                        text = "selectedItemWithNoDataStyle";
                        break;
                    case TableStyleElementType.UnselectedItemWithData:
                        text = "unSelectedItemWithDataStyle";
                        break;
                    case TableStyleElementType.UnselectedItemWithNoData:
                        text = "unSelectedItemWithNoDataStyle";
                        break;
                    case TableStyleElementType.HoveredSelectedItemWithData:
                        text = "hoveredSelectedItemWithDataStyle";
                        break;
                    case TableStyleElementType.HoveredSelectedItemWithNoData:
                        text = "hoveredSelectedItemWithNoDataStyle";
                        break;
                    case TableStyleElementType.HoveredUnselectedItemWithData:
                        text = "hoveredUnSelectedItemWithDataStyle";
                        break;
                    case TableStyleElementType.HoveredUnselectedItemWithNoData:
                        text = "hoveredUnSelectedItemWithNoDataStyle";
                        break;
                }

                // Only mapped element types produce a property.
                if (!string.IsNullOrEmpty(text))
                {
                    writer.WritePropertyName(text);
                    WriteSlicerElementStyleSerialization(element, book, writer);
                    writer.EndProperty();
                }
            }
            writer.EndObject();
        }

        /// <summary>
        /// Writes only the fill, font and border parts whose AppliedFlags bit is set and whose
        /// object exists; a null format yields an empty object.
        /// </summary>
        private static void WriteSlicerElementStyleSerialization(TableStyleElement2 element, WorkbookDocument book, JsonStreamWriter2 writer)
        {
            CellFormat3 format = element.GetFormat(false);

            writer.StartObject();
            if (format != null)
            {
                if ((format.AppliedFlags & StyleParts.Fill) == StyleParts.Fill && format.Fill != null)
                {
                    StyleWriter.WriteFontFill(book, format.Fill as PatternFillStyle, writer);
                }
                if ((format.AppliedFlags & StyleParts.Font) == StyleParts.Font && format.Font != null)
                {
                    StyleWriter.WriteFontProperties(book.RenderContext.Layout, format.Font, writer, true, false, null, false, false);
                    // foreColor is written only when the font's own flags mark its color as set,
                    // even though the font part is applied.
                    if ((format.Font.Flags & FontParts.Color) == FontParts.Color)
                    {
                        StyleWriter.WriteColorProperty(book, "foreColor", format.Font.Color, writer, false, false, true);
                    }
                    if (format.Font.Scheme != ThemeFont.None)
                    {
                        // The major theme font is written as Headings and any other scheme except
                        // None as Body.
                        writer.WriteProperty("themeFont", format.Font.Scheme == ThemeFont.Major ? "Headings" : "Body");
                    }
                }

                if ((format.AppliedFlags & StyleParts.Border) == StyleParts.Border && format.Border != null)
                {
                    StyleWriter.WriteBorders(book, format.Border, writer);
                }
            }

            writer.EndObject();
        }

        /// <summary>
        /// Builds the converter from the book's custom, core and extended properties, serializes it
        /// with a separate Newtonsoft writer into a string and inserts that text raw.
        /// </summary>
        private void WriteDocumentProperties(JsonStreamWriter2 writer, WorkbookDocument book)
        {
            var customDocProps = new DocumentPropertiesConverter()
            {
                CustomProperties = DocumentPropertiesConverter.CreateCustomProperties(book.CustomDocumentProperties),
                CoreProperties = DocumentPropertiesConverter.ReadCoreProperties(book),
                ExtendedProperties = DocumentPropertiesConverter.ReadExtendedProperties(book)
            };
            using (var strWriter = new StringWriter())
            {
                // Disposing the JsonTextWriter before ToString flushes its buffered output into
                // strWriter; reading the string earlier could miss the tail of the JSON.
                using (JsonTextWriter jsonWriter = new JsonTextWriter(strWriter))
                {
                    DocumentPropertiesSerializer.WriteDocumentProperties(jsonWriter, customDocProps);
                }
                writer.WriteRawContent(strWriter.ToString());
            }
        }

        /// <summary>
        /// Each entry carries only its type name, and ReadSparklineExs restores the same single
        /// field.
        /// </summary>
        private void WriteSparklineExs(WorkbookDocument book, JsonStreamWriter2 writer)
        {
            writer.WritePropertyName("sparklineExs");
            writer.StartArray();
            foreach (SparklineEx item in book.Comments2.SparklineTypes)
            {
                writer.StartObject();
                writer.WriteProperty("typeName", item.TypeName);
                writer.EndObject();
            }

            writer.EndArray();
            writer.EndProperty();
        }

        /// <summary>
        /// Pattern names become property keys, and on read Dictionary.Add throws on a repeated key.
        /// </summary>
        private void WriteNamedPatterns(WorkbookDocument book, JsonStreamWriter2 writer)
        {
            writer.WritePropertyName("namedPatterns");
            writer.StartObject();
            foreach (KeyValuePair<string, string> pattern in book.Comments2.NamedPatterns)
            {
                writer.WriteProperty(pattern.Key, pattern.Value);
            }
            writer.EndObject();
            writer.EndProperty();
        }

        /// <summary>
        /// Each custom list becomes one inner array of strings, in list order.
        /// </summary>
        private void WriteArrayStrings(WorkbookDocument book, JsonStreamWriter2 writer)
        {
            writer.StartArray();
            foreach (List<string> strs in book.Comments2.CustomLists)
            {
                writer.WriteArray(strs.ToArray());
            }
            writer.EndArray();
        }

        /// <summary>
        /// Builds an id-to-table map over every sheet's tables, but only if at least one cache has
        /// a tableState. It then writes one object per table-based cache whose table and column
        /// still resolve. Every shape in the container is cast to SlicerCache3 and dereferenced.
        /// </summary>
        private void WriteTableSlicerCaches(SheetShapeContainer slicerCaches, JsonStreamWriter2 writer)
        {
            Dictionary<int, TableModel> idToTables = new Dictionary<int, TableModel>();
            WorkbookDocument wb = (WorkbookDocument)(object)slicerCaches.Owner;
            // The count comes from the book's DrawingObjects while items come from slicerCaches;
            // WriteWorkbook passes book.DrawingObjects as slicerCaches.
            for (int i = 0; i < ((SheetShapeContainer)wb.DrawingObjects).Shapes.Count; i++)
            {
                if ((slicerCaches.Shapes[i] as SlicerCache3).tableState != null)
                {
                    foreach (Worksheet3 ws in wb.Sheets)
                    {
                        if (ws.Tables != null && ws.Tables.Tables != null)
                        {
                            foreach (TableModel table in ws.Tables.Tables)
                            {
                                idToTables[table.UniqueId] = table;
                            }
                        }
                    }
                    // One pass over all sheets fills the whole map, so the loop stops at the first
                    // table-based cache.
                    break;
                }
            }

            writer.StartArray();
            for (int i = 0; i < slicerCaches.Shapes.Count; i++)
            {
                SlicerCache3 slicerCache = slicerCaches.Shapes[i] as SlicerCache3;
                // A cache is skipped when its table id is not in the map.
                if (slicerCache.tableState != null && idToTables.ContainsKey(slicerCache.tableState.TableId))
                {
                    TableModel table = idToTables[slicerCache.tableState.TableId];
                    // The column is looked up by the stored ColumnIndex; when no column has that
                    // ordinal the cache is not written.
                    TableColumn column = table.Columns.FindByOrdinal(slicerCache.tableState.ColumnIndex);

                    if (column != null)
                    {
                        // The current table and column names are stored back into tableState
                        // before writing, so the model carries the same names the JSON holds.
                        slicerCache.tableState.Key = table.Name;
                        slicerCache.tableState.Label = column.Name;
                        writer.StartObject();
                        writer.WriteProperty("name", slicerCache.Name);
                        writer.WriteProperty("sourceName", slicerCache.SourceName);
                        writer.WriteProperty("tableName", slicerCache.tableState.Key);
                        writer.WriteProperty("columnName", slicerCache.tableState.Label);
                        // The sort order is its integer value plus one; ReadTableSlicerCache maps
                        // 1 to Ascending and 2 to Descending and leaves any other value at the
                        // default.
                        writer.WriteProperty("sortOrder", (int)slicerCache.tableState.SortOrder + 1);
                        // showNoDataItems is the negation of isCustomized, and the reader negates
                        // it back.
                        writer.WriteProperty("showNoDataItems", !slicerCache.isCustomized);
                        writer.WriteProperty("showNoDataItemsInLast", slicerCache.ShowNoDataItems);
                        writer.WriteProperty("visuallyNoDataItems", slicerCache.ApplyFilter);
                        writer.EndObject();
                    }
                }
            }
            writer.EndArray();
        }

        /// <summary>
        /// Styles with ShowRowStripes false are skipped, so only that subset appears in
        /// tableStyles.
        /// </summary>
        public static void WriteTableStyles(WorkbookDocument book, List<TableStyleDefinition> list, JsonStreamWriter2 writer)
        {
            writer.StartArray();
            foreach (TableStyleDefinition style in list)
            {
                if (style.ShowRowStripes)
                {
                    WriteTableStyleSerialization(book, style, writer);
                }
            }
            writer.EndArray();
        }

        /// <summary>
        /// Uses the table key set (footerRowStyle, highlightFirstColumnStyle, firstRowStripStyle
        /// and so on), which differs from the pivot key set; ReadTableStyleDefinition accepts
        /// exactly these thirteen element keys.
        /// </summary>
        private static void WriteTableStyleSerialization(WorkbookDocument book, TableStyleDefinition style, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            writer.WriteProperty("name", style.Name);
            foreach (TableStyleElement2 element in style.Elements)
            {
                string text = string.Empty;
                uint stripeSize = 1;
                bool hasStripSize = false;
                string stripeTag = string.Empty;

                switch (element.ElementType)
                {
                    case TableStyleElementType.WholeTable:
                        text = "wholeTableStyle";
                        break;
                    case TableStyleElementType.HeaderRow:
                        text = "headerRowStyle";
                        break;
                    case TableStyleElementType.TotalRow:
                        text = "footerRowStyle";
                        break;
                    case TableStyleElementType.FirstColumn:
                        text = "highlightFirstColumnStyle";
                        break;
                    case TableStyleElementType.LastColumn:
                        text = "highlightLastColumnStyle";
                        break;
                    case TableStyleElementType.FirstRowStripe:
                        text = "firstRowStripStyle";
                        hasStripSize = true;
                        stripeSize = element.Size;
                        stripeTag = "firstRowStripSize";
                        break;
                    case TableStyleElementType.SecondRowStripe:
                        text = "secondRowStripStyle";
                        hasStripSize = true;
                        stripeSize = element.Size;
                        stripeTag = "secondRowStripSize";
                        break;
                    case TableStyleElementType.FirstColumnStripe:
                        text = "firstColumnStripStyle";
                        hasStripSize = true;
                        stripeSize = element.Size;
                        stripeTag = "firstColumnStripSize";
                        break;
                    case TableStyleElementType.SecondColumnStripe:
                        text = "secondColumnStripStyle";
                        hasStripSize = true;
                        stripeSize = element.Size;
                        stripeTag = "secondColumnStripSize";
                        break;
                    case TableStyleElementType.FirstHeaderCell:
                        text = "firstHeaderCellStyle";
                        break;
                    case TableStyleElementType.LastHeaderCell:
                        text = "lastHeaderCellStyle";
                        break;
                    case TableStyleElementType.FirstTotalCell:
                        text = "firstFooterCellStyle";
                        break;
                    case TableStyleElementType.LastTotalCell:
                        text = "lastFooterCellStyle";
                        break;
                    default:
                        break;
                }

                if (text != string.Empty)
                {
                    writer.WritePropertyName(text);
                    WriteTableStyleElement(element, writer, book);
                    writer.EndProperty();
                    if (hasStripSize)
                    {
                        // The size follows its element under firstRowStripSize and its siblings,
                        // the same keys ReadTableStyleDefinition reads.
                        writer.WriteProperty(stripeTag, (double)stripeSize);
                    }
                }
            }
            writer.EndObject();
        }

        /// <summary>
        /// The caller leaves the reader on the tableStyles property name, whose depth matches the
        /// array's closing EndArray, so the loop stops there.
        /// </summary>
        private static void ReadTableStyles(IStyleCollection2 styleContainer, Newtonsoft.Json.JsonTextReader reader)
        {
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    // Each object in the array is read in full by ReadTableStyleDefinition, which
                    // returns with the reader on that object's EndObject.
                    var tableStyle = ReadTableStyleDefinition(styleContainer, reader);
                    // Only custom styles (IsVisible false) are kept, and only when they have a
                    // name other than none in any letter case and the container does not already
                    // hold that name; styles read through buildInName are discarded.
                    if (tableStyle != null && !tableStyle.IsVisible &&
                        !string.IsNullOrEmpty(tableStyle.Name) &&
                        "none" != tableStyle.Name.ToLower() &&
                        !styleContainer.ContainsStyle(tableStyle.Name))
                    {
                        styleContainer.DefaultStyleTable.Context.Add(tableStyle);
                    }
                }
            }
        }

        /// <summary>
        /// Reads one style object from its StartObject to the EndObject at the same depth. Stripe
        /// sizes are held as nullables and applied after the loop, because a size key may come
        /// before or after its element.
        /// </summary>
        public static TableStyleDefinition ReadTableStyleDefinition(IStyleCollection2 styleContainer, Newtonsoft.Json.JsonTextReader reader)
        {
            int depth = reader.Depth;
            var tableStyle = new TableStyleDefinition()
            {
                IsVisible = false,
                IsPivot = false
            };
            uint? firstRowStripSize = null;
            uint? secondRowStripSize = null;
            uint? firstColumnStripSize = null;
            uint? secondColumnStripSize = null;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "name":
                            {
                                reader.Read();
                                var styleName = reader.Value as string;
                                // An empty name is ignored; continue resumes the read loop, which
                                // here has the same effect as leaving the switch.
                                if (string.IsNullOrEmpty(styleName))
                                {
                                    continue;
                                }
                                tableStyle.Name = styleName;
                                break;
                            }
                        case "buildInName":
                            {
                                reader.Read();
                                var styleName = reader.Value as string;
                                if (string.IsNullOrEmpty(styleName))
                                {
                                    continue;
                                }
                                // The value gets the TableStyle prefix after
                                // StringHelper.Capitalize, the inverse of the prefix removal in
                                // WriteWorkbook, and the style is marked visible.
                                styleName = "TableStyle" + StringHelper.Capitalize(styleName);
                                tableStyle.IsVisible = true;
                                tableStyle.Name = styleName;
                                break;
                            }
                        case "wholeTableStyle":
                        case "headerRowStyle":
                        case "footerRowStyle":
                        case "firstRowStripStyle":
                        case "secondRowStripStyle":
                        case "lastHeaderCellStyle":
                        case "lastFooterCellStyle":
                        case "firstColumnStripStyle":
                        case "secondColumnStripStyle":
                        case "highlightFirstColumnStyle":
                        case "highlightLastColumnStyle":
                        case "firstHeaderCellStyle":
                        case "firstFooterCellStyle":
                            {
                                // The key is captured before Read moves onto the value's
                                // StartObject; ReadCellStyle then consumes the style object and
                                // GetStripeElement picks the element from the captured key.
                                var stype = reader.Value as string;
                                reader.Read();
                                NamedStyle ele = SheetSerializer2.ReadCellStyle(reader, null);
                                TableStyleElement2 style = TableSerializer.GetStripeElement(styleContainer, stype);
                                style.SetFormat(ele.styleResult, false);
                                tableStyle.Elements.Add(style);
                                break;
                            }
                        case "firstRowStripSize":
                            reader.Read();
                            // Newtonsoft yields integers as Int64 and decimals as Double;
                            // Convert.ToUInt32 accepts both and throws OverflowException for
                            // negative values.
                            firstRowStripSize = Convert.ToUInt32(reader.Value);
                            break;
                        case "secondRowStripSize":
                            reader.Read();
                            secondRowStripSize = Convert.ToUInt32(reader.Value);
                            break;
                        case "firstColumnStripSize":
                            reader.Read();
                            firstColumnStripSize = Convert.ToUInt32(reader.Value);
                            break;
                        case "secondColumnStripSize":
                            reader.Read();
                            secondColumnStripSize = Convert.ToUInt32(reader.Value);
                            break;
                        default:
                            break;
                    }
                }
            }
            // Applied once all elements exist, so each size reaches its element whatever the key
            // order; sizes that were never read stay null.
            TableSerializer.ApplyStripeSizes(tableStyle, firstRowStripSize, secondRowStripSize, firstColumnStripSize, secondColumnStripSize);
            return tableStyle;
        }

        /// <summary>
        /// Writes only pivot-based caches (tableState null), each with its source pivot tables and
        /// item states.
        /// </summary>
        private void WriteSlicerCaches(SheetShapeContainer slicerCaches, JsonStreamWriter2 writer)
        {
            writer.StartArray();
            for (int i = 0; i < slicerCaches.Shapes.Count; i++)
            {
                SlicerCache3 slicerCache = slicerCaches.Shapes[i] as SlicerCache3;
                if (slicerCache.tableState == null)
                {
                    writer.StartObject();
                    writer.WriteProperty("name", slicerCache.Name);
                    writer.WriteProperty("sourceName", slicerCache.SourceName);
                    // Pivot-based caches are read with a new sortState, so it exists for caches
                    // that came from JSON.
                    writer.WriteProperty("pivotCacheId", slicerCache.sortState.CacheId);
                    writer.WritePropertyName("pivotTables");
                    writer.StartArray();
                    // A null source list still produces an empty pivotTables array.
                    if (slicerCache.Sources != null)
                    {
                        for (int j = 0; j < slicerCache.Sources.Count; j++)
                        {
                            writer.StartObject();
                            writer.WriteProperty("tabId", slicerCache.Sources[j].SheetIndex);
                            writer.WriteProperty("name", slicerCache.Sources[j].TableName);
                            writer.EndObject();
                        }
                    }
                    writer.EndArray();
                    writer.EndProperty();
                    writer.WritePropertyName("items");
                    writer.StartArray();
                    if (slicerCache.sortState.ItemStates != null)
                    {
                        for (int k = 0; k < slicerCache.sortState.ItemStates.Count; k++)
                        {
                            writer.StartObject();
                            // Item states use the short keys x for the item index, s for selected
                            // and nd for no data, matching ReadSlicerItem.
                            writer.WriteProperty("x", slicerCache.sortState.ItemStates[k].ItemIndex);
                            writer.WriteProperty("s", slicerCache.sortState.ItemStates[k].Selected);
                            writer.WriteProperty("nd", slicerCache.sortState.ItemStates[k].HasNoData);
                            writer.EndObject();
                        }
                    }
                    writer.EndArray();
                    writer.EndProperty();
                    // Offset by one as for table slicers; ReadSlicerCache maps 1 and 2 back.
                    writer.WriteProperty("sortOrder", (int)slicerCache.sortState.SortOrder + 1);
                    writer.WriteProperty("showNoDataItems", !slicerCache.isCustomized);
                    writer.WriteProperty("showNoDataItemsInLast", slicerCache.ShowNoDataItems);
                    writer.WriteProperty("visuallyNoDataItems", slicerCache.ApplyFilter);
                    writer.EndObject();
                }
            }
            writer.EndArray();
        }

        /// <summary>
        /// Keys are list positions as strings and WritePivotCache also writes the position as
        /// cacheId, so a cache's id on read is its position at write time.
        /// </summary>
        private void WritePivotCaches(IList<PivotCache2> caches, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            for (int i = 0; i < caches.Count; i++)
            {
                writer.WritePropertyName(Convert.ToString(i));
                WritePivotCache(caches[i], i, writer);
                writer.EndProperty();
            }
            writer.EndObject();
        }

        /// <summary>
        /// JSON keys and model members are paired by this method and by ReadPivotCache, not by
        /// name: createdVersion carries DefaultPageSize and refreshOnLoad carries isSharedCache,
        /// for example. Changing a pairing here requires the same change in ReadPivotCache.
        /// </summary>
        private void WritePivotCache(PivotCache2 pivotCache, int index, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            // cacheId is the list position; pivotCacheId carries the cache's own cacheId field.
            writer.WriteProperty("cacheId", index);
            writer.WriteProperty("pivotCacheId", pivotCache.cacheId);
            if (pivotCache.tableName != null)
                writer.WriteProperty("sourceName", pivotCache.tableName);
            // saveData is written as false only when IsCompact is false, and the reader assigns
            // the value to IsCompact.
            if (!pivotCache.IsCompact)
                writer.WriteProperty("saveData", false);
            writer.WriteProperty("refreshedBy", pivotCache.description);
            // LastRefreshTime is an OLE Automation date converted with FromOADate and formatted
            // with a literal Z; no time zone conversion takes place.
            writer.WriteProperty("refreshedDate", DateTime.FromOADate(pivotCache.LastRefreshTime).ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'"));
            if (pivotCache.saveData)
                writer.WriteProperty("backgroundQuery", pivotCache.saveData);
            writer.WriteProperty("createdVersion", pivotCache.DefaultPageSize);
            writer.WriteProperty("refreshedVersion", pivotCache.DefaultColumnLimit);
            if (!pivotCache.CanRefresh)
                writer.WriteProperty("enableRefresh", false);
            if (pivotCache.refreshOnLoad)
                writer.WriteProperty("invalid", true);
            // Written only when positive and not above DefaultPageSize, the value written as
            // createdVersion.
            if (pivotCache.MinimumRowCount > 0 && pivotCache.MinimumRowCount <= pivotCache.DefaultPageSize)
                writer.WriteProperty("minRefreshableVersion", pivotCache.MinimumRowCount);
            // missingItemsLimit carries the version field and is written only when positive.
            if (pivotCache.version > 0)
                writer.WriteProperty("missingItemsLimit", pivotCache.version);
            if (pivotCache.isRefreshable)
                writer.WriteProperty("optimizeMemory", true);
            // The record count is the number of rows in ItemIndexTable.Groups, the same rows
            // WriteCacheRecords emits.
            writer.WriteProperty("recordCount", pivotCache.ItemIndexTable.Groups.Count);
            if (pivotCache.isSharedCache)
                writer.WriteProperty("refreshOnLoad", true);
            if (pivotCache.autoRefresh)
                writer.WriteProperty("supportSubquery", true);
            if (pivotCache.showDrillIndicators)
                writer.WriteProperty("supportAdvancedDrill", true);
            if (pivotCache.saveSourceData)
                writer.WriteProperty("tupleCache", true);
            if (pivotCache.isEnabled)
                writer.WriteProperty("upgradeOnRefresh", true);
            // The source type's enum name is camel-cased; ReadPivotCache parses it back with
            // Enum.Parse ignoring case.
            writer.WriteProperty("sourceType", StringHelper.ToCamelCase(pivotCache.cacheState.ToString()));
            // Sheet name and range are written only for worksheet sources, and each only when set.
            if (pivotCache.cacheState == PivotSourceType.Worksheet)
            {
                if (pivotCache.SheetName != null)
                    writer.WriteProperty("sheet", pivotCache.SheetName);
                if (!pivotCache.Range.IsEmpty)
                    writer.WriteProperty("ref", pivotCache.Range.ToString());
            }
            // Fields come before records because ReadCacheRecords needs the field list for its
            // lookups; ReadPivotCache still handles records that arrive first by deferring them.
            WriteFields(pivotCache.Fields, writer);
            WriteCalculatedItems(pivotCache.CalculatedItems, writer);
            WriteCacheRecords(pivotCache, writer);
            writer.EndObject();
        }

        /// <summary>
        /// Always writes the calculatedItems array, even when empty.
        /// </summary>
        private void WriteCalculatedItems(List<CellFilter> items, JsonStreamWriter2 writer)
        {
            writer.WritePropertyName("calculatedItems");
            writer.StartArray();
            foreach (CellFilter item in items)
            {
                WriteCalculatedItem(item, writer);
            }
            writer.EndArray();
            writer.EndProperty();
        }

        /// <summary>
        /// Pairs the item's formula text with its pivot area, which SheetSerializer2.WritePivotArea
        /// writes.
        /// </summary>
        private void WriteCalculatedItem(CellFilter item, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            writer.WriteProperty("formula", item.Text);
            writer.WritePropertyName("pivotArea");
            SheetSerializer2.WritePivotArea(item.Filter, writer, false);
            writer.EndObject();
        }

        /// <summary>
        /// Each record row is an array of objects aligned by position with the cache fields. A
        /// removed field stores the raw item index as type x, and other fields inline the entry's
        /// value by kind. An index beyond the field's entries gives an empty object.
        /// </summary>
        private void WriteCacheRecords(PivotCache2 pivotCache, JsonStreamWriter2 writer)
        {
            writer.WritePropertyName("pivotCacheRecords");
            writer.StartArray();
            foreach (List<int> row in pivotCache.ItemIndexTable.Groups)
            {
                writer.StartArray();
                int fieldIndex = 0;
                foreach (int itemIndex in row)
                {
                    writer.StartObject();
                    // fieldIndex moves in step with the row's values, so the row must not hold
                    // more values than there are fields.
                    PivotField field = pivotCache.Fields[fieldIndex];
                    if (field.IsRemoved)
                    {
                        writer.WriteProperty("type", "x");
                        writer.WriteProperty("value", itemIndex);
                    }
                    else if (field.Entries.Count > itemIndex)
                    {
                        PivotItem2 item = field.Entries[itemIndex];
                        switch (item.kind)
                        {
                            case PivotAxisCode.Blank:
                                writer.WriteProperty("type", "b");
                                writer.WriteProperty("value", item.BoolValue);
                                break;
                            case PivotAxisCode.Data:
                                writer.WriteProperty("type", "d");
                                // The slashes in MM/dd/yyyy become the current culture's date
                                // separator and no time of day is kept; the reader parses with
                                // DateTime.Parse under the current culture.
                                writer.WriteProperty("value", item.DateValue.ToString("MM/dd/yyyy"));
                                break;
                            case PivotAxisCode.Error:
                                writer.WriteProperty("type", "e");
                                writer.WriteProperty("value", item.ErrorValue.ToString());
                                break;
                            // Multi items carry a type but no value.
                            case PivotAxisCode.Multi:
                                writer.WriteProperty("type", "m");
                                break;
                            case PivotAxisCode.None:
                                writer.WriteProperty("type", "n");
                                writer.WriteProperty("value", item.NumberValue);
                                break;
                            case PivotAxisCode.Sum:
                                writer.WriteProperty("type", "s");
                                writer.WriteProperty("value", item.TextValue);
                                break;
                        }
                    }
                    writer.EndObject();
                    fieldIndex++;
                }
                writer.EndArray();
            }
            writer.EndArray();
            writer.EndProperty();
        }

        /// <summary>
        /// Writes the fields array in Fields order; ReadFields numbers fields by that same order.
        /// </summary>
        private void WriteFields(List<PivotField> fields, JsonStreamWriter2 writer)
        {
            writer.WritePropertyName("fields");
            writer.StartArray();
            foreach (PivotField field in fields)
            {
                WriteField(field, writer);
            }
            writer.EndArray();
            writer.EndProperty();
        }

        /// <summary>
        /// JSON keys and PivotField members are paired here and in ReadFields rather than by name;
        /// hierarchy carries ColumnIndex and containsBlank carries IsRowField, for example.
        /// Booleans whose default is true are written only when false, the others only when true.
        /// </summary>
        private void WriteField(PivotField field, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            // The name passes through DecodeEscapedText on the way out; ReadFields stores the read
            // text as it is.
            writer.WriteProperty("name", StyleWriter.DecodeEscapedText(field.Name));
            if (field.Caption != null)
                writer.WriteProperty("caption", field.Caption);
            if (field.Formula != null)
                writer.WriteProperty("formula", field.Formula);
            // Zero counts as a value here, so only negative GroupLevel values are omitted.
            if (field.GroupLevel >= 0)
                writer.WriteProperty("numFmtId", field.GroupLevel);
            // databaseField is written only when IsVisible is false, and the reader assigns it
            // back to IsVisible.
            if (!field.IsVisible)
                writer.WriteProperty("databaseField", field.IsVisible);
            if (field.ColumnIndex > 0)
                writer.WriteProperty("hierarchy", field.ColumnIndex);
            if (field.RowIndex > 0)
                writer.WriteProperty("level", field.RowIndex);
            if (field.StartIndex > 0)
                writer.WriteProperty("mappingCount", field.StartIndex);
            if (field.IsHidden)
                writer.WriteProperty("memberPropertyField", field.IsHidden);
            if (field.DisplayName != null)
                writer.WriteProperty("propertyName", field.DisplayName);
            if (field.IsDataField)
                writer.WriteProperty("serverField", field.IsDataField);
            if (field.Position > 0)
                writer.WriteProperty("sqlType", field.Position);
            // uniqueList, containsSemiMixedTypes and containsNonDate carry ShowBlank,
            // AllowDrillDown and ShowItems and appear only when false; the reader defaults the
            // last two to true on a JSON null.
            if (!field.ShowBlank)
                writer.WriteProperty("uniqueList", field.ShowBlank);
            if (!field.AllowDrillDown)
                writer.WriteProperty("containsSemiMixedTypes", false);
            if (!field.ShowItems)
                writer.WriteProperty("containsNonDate", false);
            if (field.IsColumnField)
            {
                // containsDate is written for a column field with more than one entry, or with
                // exactly one that is not Multi; a column field with no entries writes nothing
                // here.
                if (field.Entries.Count > 1 || field.Entries.Count == 1 && field.Entries.First().kind != PivotAxisCode.Multi)
                    writer.WriteProperty("containsDate", true);
            }
            if (!field.ShowHeader)
                writer.WriteProperty("containsString", false);
            // containsBlank carries IsRowField and containsMixedTypes carries IsSubtotaled, each
            // written only when true.
            if (field.IsRowField)
                writer.WriteProperty("containsBlank", true);
            if (field.IsSubtotaled)
                writer.WriteProperty("containsMixedTypes", true);
            // Column fields never write containsNumber or containsInteger, since their range is
            // written as dates further down.
            if (field.IsFiltered && !field.IsColumnField)
                writer.WriteProperty("containsNumber", true);
            if (field.IsPageField && !field.IsColumnField)
                writer.WriteProperty("containsInteger", true);
            if (field.IsRemoved && field.IsSorted)
                writer.WriteProperty("longText", false);
            // minDate carries MaxDate and maxDate carries MinDate, and ReadFields assigns them
            // back the same crossed way, so each value returns to the member it came from.
            if (field.IsColumnField)
            {
                writer.WriteProperty("minDate", field.MaxDate.ToString("MM/dd/yyyy hh:mm:ss"));
                writer.WriteProperty("maxDate", field.MinDate.ToString("MM/dd/yyyy hh:mm:ss"));
            }
            else if (field.IsFiltered || field.IsPageField)
            {
                // The numeric range is crossed the same way, minValue from MaxValue, and is
                // written only for filtered or page fields that are not column fields.
                writer.WriteProperty("minValue", field.MaxValue);
                writer.WriteProperty("maxValue", field.MinValue);
            }
            // Entries are written only for removed fields, and ReadFields marks a field removed
            // only when its entities list is non-empty, so a removed field with no entries reads
            // back as not removed.
            if (field.IsRemoved)
            {
                writer.WritePropertyName("entities");
                WriteEntities(field.Entries, writer);
                writer.EndProperty();
            }
            if (field.Grouping != null)
                WriteFieldGroup(field.Grouping, writer);
            writer.EndObject();
        }

        /// <summary>
        /// Dates are written as milliseconds from startDate, the Unix epoch with no time zone; a
        /// StartDate one day after it gives 86400000. ConvertToDate reverses this on read.
        /// </summary>
        private void WriteFieldGroup(FieldGrouping group, JsonStreamWriter2 writer)
        {
            DateTime startDate = new DateTime(1970, 1, 1);
            writer.WritePropertyName("fieldGroup");
            writer.StartObject();
            // GroupCount is written when positive and ParentIndex when zero or more.
            if (group.GroupCount > 0)
                writer.WriteProperty("par", group.GroupCount);
            if (group.ParentIndex >= 0)
                writer.WriteProperty("base", group.ParentIndex);
            // Range-grouping details are written only when IsAuto is set; the start and end dates
            // are then always included.
            if (group.IsAuto)
            {
                writer.WriteProperty("hasRangeGroup", true);
                if (!group.IsStartIncluded)
                    writer.WriteProperty("autoStart", false);
                if (!group.IsEndIncluded)
                    writer.WriteProperty("autoEnd", false);
                // Range is the omitted unit; other units are written as camel-cased names, which
                // ReadFieldGroup parses back ignoring case.
                if (group.Unit != GroupByType.Range)
                    writer.WriteProperty("groupBy", StringHelper.ToCamelCase(group.Unit.ToString()));
                // Zero and negative bounds are not written, so they read back as whatever
                // FieldGrouping starts with.
                if (group.MinimumValue > 0d)
                    writer.WriteProperty("startNum", group.MinimumValue);
                if (group.MaximumValue > 0d)
                    writer.WriteProperty("endNum", group.MaximumValue);
                writer.WriteProperty("startDate", (group.StartDate - startDate).TotalMilliseconds);
                writer.WriteProperty("endDate", (group.EndDate - startDate).TotalMilliseconds);
                // A step of exactly 1 is omitted.
                if (group.Step != 1d)
                    writer.WriteProperty("groupInterval", group.Step);
            }
            // Discrete group indices and group items are written whenever non-empty, whether or
            // not IsAuto is set.
            if (group.Indices.Count > 0)
            {
                writer.WritePropertyName("discreteGroup");
                writer.WriteArray(group.Indices.ToArray());
                writer.EndProperty();
            }
            if (group.Items.Count > 0)
            {
                writer.WritePropertyName("groupItems");
                WriteEntities(group.Items, writer);
                writer.EndProperty();
            }
            writer.EndObject();
            writer.EndProperty();
        }

        /// <summary>
        /// Uses the same type codes as the cache records, but dates keep a time of day; IsSelected
        /// is written as isCalculatedItem, which ReadEntities maps back.
        /// </summary>
        private void WriteEntities(List<PivotItem2> items, JsonStreamWriter2 writer)
        {
            writer.StartArray();
            foreach (PivotItem2 item in items)
            {
                writer.StartObject();
                switch (item.kind)
                {
                    case PivotAxisCode.Blank:
                        writer.WriteProperty("type", "b");
                        writer.WriteProperty("value", item.BoolValue);
                        break;
                    case PivotAxisCode.Data:
                        writer.WriteProperty("type", "d");
                        writer.WriteProperty("value", item.DateValue.ToString("MM/dd/yyyy hh:mm:ss"));
                        break;
                    case PivotAxisCode.Error:
                        writer.WriteProperty("type", "e");
                        writer.WriteProperty("value", item.ErrorValue.ToString());
                        break;
                    case PivotAxisCode.Multi:
                        writer.WriteProperty("type", "m");
                        break;
                    case PivotAxisCode.None:
                        writer.WriteProperty("type", "n");
                        writer.WriteProperty("value", item.NumberValue);
                        break;
                    case PivotAxisCode.Sum:
                        writer.WriteProperty("type", "s");
                        writer.WriteProperty("value", item.TextValue);
                        break;
                }
                if (item.IsSelected)
                    writer.WriteProperty("isCalculatedItem", true);
                writer.EndObject();
            }
            writer.EndArray();
        }

        /// <summary>
        /// True only when export settings exist and their ShowGridlines flag is set; WriteWorkbook
        /// then leaves out pivot caches.
        /// </summary>
        private bool IsPartialOutput
        {
            get
            {
                if (exportSettings != null && exportSettings.ShowGridlines)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// True only when import settings exist with IncludeFormulas set; ReadPivotCaches then
        /// parses caches but registers none, so FinalizeWork attaches no caches to pivot tables.
        /// </summary>
        private bool IsCacheInfoOnly
        {
            get
            {
                if (importSettings != null && importSettings.IncludeFormulas)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Each sheet becomes a property named after it, with names used as keys as they stand.
        /// Without export settings, or with ShowComments off, only sheets whose IsVisible is false
        /// are written, with full content. With ShowComments on, every sheet is written as an
        /// object holding just its name.
        /// </summary>
        private void WriteSheets(IList<Worksheet3> sheets, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            foreach (Worksheet3 sheet in sheets)
            {
                if (exportSettings == null || !exportSettings.ShowComments)
                {
                    if (!sheet.IsVisible)
                    {
                        // Refreshed pivot tables collect their changes and rebuild subtotal groups
                        // before the sheet is written, so the sheet serializer sees that state.
                        foreach (PivotTable2 t in ((PivotTableManager)(object)sheet.DataTables).Tables)
                        {
                            if (t.HasRefreshed)
                            {
                                t.CollectChanges();
                                t.BuildSubtotalGroups();
                            }
                        }
                        writer.WritePropertyName(sheet.Name);
                        // A new SheetSerializer2 per sheet, carrying the export settings, writes
                        // the sheet body.
                        new SheetSerializer2 { ExportState = exportSettings }.WriteSheet(sheet, writer);
                        writer.EndProperty();
                    }
                }
                else
                {
                    // In this branch sheet content is not written, only the name.
                    writer.WritePropertyName(sheet.Name);
                    writer.StartObject();
                    writer.WriteProperty("name", sheet.Name);
                    writer.EndObject();
                }
            }
            writer.EndObject();
        }

        /// <summary>
        /// A null collection writes an empty array.
        /// </summary>
        public static void WriteDefinedNames(INameCollection names, JsonStreamWriter2 writer)
        {
            writer.StartArray();
            if (names != null)
            {
                foreach (ViewState2 name in names)
                {
                    WriteDefinedName(writer, name, names);
                }
            }
            writer.EndArray();
        }

        /// <summary>
        /// Skips locked names, names whose formula text contains a bracketed single digit, and
        /// built-in _xlnm names except those ending in Print_Area.
        /// </summary>
        internal static void WriteDefinedName(JsonStreamWriter2 writer, ViewState2 name, INameCollection names)
        {
            if (name.Locked)
            {
                return;
            }
            // The pattern is an opening bracket, one digit and a closing bracket, so text
            // containing [1] is skipped while text containing only [12] is not.
            if (Regex.IsMatch(name.Text, @"\[\d]", RegexOptions.CultureInvariant))
                return;
            if (name.Caption.StartsWith("_xlnm.", StringComparison.Ordinal) && !name.Caption.EndsWith("Print_Area", StringComparison.Ordinal))
                return;
            writer.StartObject();
            // Only the exact built-in print-area name is shortened to Print_Area; ReadDefinedNames
            // restores the prefix.
            if (name.Caption.Equals("_xlnm.Print_Area", StringComparison.Ordinal))
            {
                writer.WriteProperty("name", "Print_Area");
            }
            else
            {
                writer.WriteProperty("name", name.Caption);
            }
            // The formula comes from GetRefersTo in the JSON formula format; row and col are
            // always 0, and ReadDefinedNames does not read them.
            writer.WriteProperty("formula", names.GetRefersTo(name.Caption, false, FormulaFormat.Json));
            writer.WriteProperty("row", 0);
            writer.WriteProperty("col", 0);

            // The comment is written only when non-empty.
            if (!string.IsNullOrEmpty(name.Description))
            {
                writer.WriteProperty("comment", name.Description);
            }
            // isReadOnly carries Hidden, and ReadDefinedNames assigns it back to Hidden.
            writer.WriteProperty("isReadOnly", name.Hidden);
            writer.EndObject();
        }

        private static void WriteFormatStringNames(string value, JsonStreamWriter2 writer)
        {
            writer.WriteRawContent(value);
        }

        /// <summary>
        /// Writes the first DefaultStyleIndex named styles in index order.
        /// </summary>
        private void WriteNamedStyles(WorkbookDocument book, JsonStreamWriter2 writer)
        {
            writer.StartArray();

            ISheetCore styles = book.RenderContext.Layout;

            for (int n = 0; n < styles.DefaultStyleIndex; n++)
            {
                StyleRecord info = styles.NamedStyles[n];
                // Each named style's format record is resolved against the style sheet, given the
                // style's name and marked with SetAllFeatures before StyleWriter writes it.
                FormatRecord style = styles.StyleFormats[info.XfId].Resolve(styles as StyleSheet);
                style.Name = info.Name;
                style.Format.SetAllFeatures();
                StyleWriter.WriteStyleRecord(book, style, writer, null, null);
            }

            writer.EndArray();
        }

        /// <summary>
        /// The format requested depends on the element's Enabled flag; the written object holds
        /// whatever WriteCellFormat emits.
        /// </summary>
        internal static void WriteTableStyleElement(TableStyleElement2 element, JsonStreamWriter2 writer, WorkbookDocument book)
        {
            writer.StartObject();
            StyleWriter.WriteCellFormat(book, element.GetFormat(element.Enabled), writer, false, null);
            writer.EndObject();
        }

        /// <summary>
        /// Each view setting is written only when it differs from its default: start sheet 0,
        /// scrollbars and tabs shown, ratio 500, tab strip at the bottom with width 80, and every
        /// tab-strip flag true except AllSheetsListVisible, whose default is Auto.
        /// </summary>
        private void WriteVisualConfig(WorkbookDocument book, JsonStreamWriter2 writer)
        {
            if (book.CurrentSheetView.FirstSheet != 0)
                writer.WriteProperty("startSheetIndex", (double)book.CurrentSheetView.FirstSheet);
            if (!book.CurrentSheetView.ShowHorizontalScroll)
                writer.WriteProperty("showHorizontalScrollbar", false);
            if (!book.CurrentSheetView.ShowVerticalScroll)
                writer.WriteProperty("showVerticalScrollbar", false);
            // TabRatio is held in thousandths and written as a fraction; 250 writes 0.25, which
            // the reader multiplies by 1000 and truncates back to 250.
            if (book.CurrentSheetView.TabRatio != 500)
                writer.WriteProperty("tabStripRatio", book.CurrentSheetView.TabRatio / 1000.0);
            if (!book.CurrentSheetView.ShowSheetTabs)
                writer.WriteProperty("tabStripVisible", false);

            if (!book.CurrentSheetView.TabStrip.AllowSheetReorder)
                writer.WriteProperty(AllowSheetReorderTag, false);
            if (!book.CurrentSheetView.TabStrip.NewTabVisible)
                writer.WriteProperty(NewTabVisibleTag, false);
            // AllSheetsListVisible is written as its integer value and cast back to VisibilityMode
            // on read.
            if (book.CurrentSheetView.TabStrip.AllSheetsListVisible != VisibilityMode.Auto)
                writer.WriteProperty("allSheetsListVisible", (int)book.CurrentSheetView.TabStrip.AllSheetsListVisible);
            if (!book.CurrentSheetView.TabStrip.Editable)
                writer.WriteProperty(TabEditableTag, false);
            if (!book.CurrentSheetView.TabStrip.NavigationVisible)
                writer.WriteProperty(TabNavigationVisibleTag, false);
            // The position is handed to WriteProperty as an enum; the reader parses the text with
            // Enum.Parse.
            if (book.CurrentSheetView.TabStrip.Position != SpreadJSTabStripPosition.Bottom)
                writer.WriteProperty(TabStripPositionTag, book.CurrentSheetView.TabStrip.Position);
            if (book.CurrentSheetView.TabStrip.Width != 80)
                writer.WriteProperty(TabStripWidthTag, book.CurrentSheetView.TabStrip.Width);
        }

        /// <summary>
        /// External links are written with one-based indices in list order through
        /// SheetSerializer.WriteSheet.
        /// </summary>
        private void WriteExternalReferences(WorkbookDocument book, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            for (int i = 0; i < book.ExternalLinks.Count; i++)
            {
                SheetSerializer.WriteSheet(i + 1, book.ExternalLinks[i], writer);
            }
            writer.EndObject();
        }

        /// <summary>
        /// Zeroes the theme version so a JSON document without that key leaves it at zero.
        /// </summary>
        internal static void ResetForRead(WorkbookDocument book)
        {
            NormalizeWorkbook(book);
            book.Shapes.DefaultThemeVersion = 0;
        }

        /// <summary>
        /// Reads the whole JSON document from the stream into book and appends problems to
        /// jsonErrors. Disposing the StreamReader closes the stream, so the caller cannot use the
        /// stream afterwards.
        /// </summary>
        public void ReadWorkbook(WorkbookDocument book, Stream stream, IList<JsonError> jsonErrors)
        {
            ResetForRead(book);
            using (var sr = new StreamReader(stream))
            {
                // Seekable streams are rewound so reading starts at the beginning whatever their
                // position; the StreamReader has read nothing yet, so no buffered data is lost by
                // seeking.
                if (stream.CanSeek)
                {
                    stream.Seek(0, SeekOrigin.Begin);
                }
                using (var reader = new Newtonsoft.Json.JsonTextReader(sr))
                {
                    int activeTabIndex;
                    // These collections are filled while parsing and consumed by FinalizeWork,
                    // because their contents refer to sheets, names and styles that may appear
                    // later in the JSON.
                    Dictionary<ColumnSpec, Dictionary<string, CellSet>> saveNamedStyle = new Dictionary<ColumnSpec, Dictionary<string, CellSet>>();
                    List<StyleDefinition2> rowColStyles = new List<StyleDefinition2>();
                    Dictionary<string, NamedStyle> namedStyleMap = new Dictionary<string, NamedStyle>();
                    List<PageSetup2> slicerCaches = new List<PageSetup2>();
                    List<PictureModel> pictures = new List<PictureModel>();
                    List<CommentModel> comments = new List<CommentModel>();
                    List<PropertyBag2> shapeAnchors = new List<PropertyBag2>();
                    List<PropertyBag2> spillingRanges = new List<PropertyBag2>();
                    Dictionary<int, PivotCache2> idToPivotCache = new Dictionary<int, PivotCache2>();
                    Dictionary<string, RunList<string>> sheetToVisual = new Dictionary<string, RunList<string>>();
                    // activeTabIndex ends up holding the last active-index value read, or 0 when
                    // neither key is present.
                    ReadWorkbookContent(book, reader, saveNamedStyle, rowColStyles, namedStyleMap,
                        slicerCaches, pictures, comments, shapeAnchors, spillingRanges, idToPivotCache,
                        sheetToVisual,
                        out activeTabIndex,
                        jsonErrors);
                    // Runs only once parsing is complete, with every sheet in place.
                    FinalizeWork(book, activeTabIndex, saveNamedStyle, rowColStyles, namedStyleMap, slicerCaches,
                        pictures, comments, shapeAnchors, spillingRanges, idToPivotCache, sheetToVisual);
                    // Sheets flagged IsAddition are collected first and moved afterwards, so
                    // Sheets is not modified while it is being enumerated.
                    var tempSheets = new List<Worksheet3>();
                    foreach (Worksheet3 ws in book.Sheets)
                    {
                        if (ws.IsAddition)
                        {
                            tempSheets.Add(ws);
                        }
                    }
                    foreach (var ws in tempSheets)
                    {
                        book.Sheets.Remove(ws);
                        book.HiddenSheets.Add(ws);
                    }
                }
            }

            // Data validations are checked after the stream is closed. Each validation whose
            // GetFormulaTexts list is non-empty adds one error carrying the list's first text.
            foreach (Worksheet3 sheet in book.Sheets)
            {
                foreach (DataValidation3 validation in sheet.Shapes2.Rules)
                {
                    List<string> strings = validation.GetFormulaTexts(sheet);
                    if (strings != null && strings.Count > 0)
                    {
                        var error = new DataValidationJsonError("Invalid formula", sheet.Name, validation.RangeAddress, strings[0]);
                        jsonErrors.Add(error);
                    }
                }
            }
            // Deferred references are resolved last, when all sheets and names exist.
            book.CalculationEngine.ResolveDeferredRefs();
        }

        /// <summary>
        /// Captures the value as JSON text without interpreting it; WriteFormatStringNames writes
        /// it back raw.
        /// </summary>
        private void ReadFormatStringNames(WorkbookDocument book, Newtonsoft.Json.JsonTextReader reader)
        {
            book.Shapes.FormatStringNames = StyleWriter.SerializeJsonValue(reader, false);
        }

        /// <summary>
        /// Applies the sheet-level auto filter and each table's auto filter and hides the columns
        /// they return; the hidden-row results are not used here.
        /// </summary>
        private void HandleHiddenAutoFilterColumns(WorkbookDocument book)
        {
            foreach (Worksheet3 workSheet in book.Sheets)
            {
                IEnumerable<IndexSpan> rangeHiddenRows;
                IEnumerable<IndexSpan> rangeHiddenCols;
                workSheet.NamedRanges.AutoFilter.ApplyFilter(workSheet, out rangeHiddenRows, out rangeHiddenCols);
                workSheet.ColumnAxis.SetHidden(rangeHiddenCols, true);
                foreach (TableModel table in workSheet.Tables.Tables)
                {
                    table.AutoFilter.AutoFilter.ApplyFilter(workSheet, out rangeHiddenRows, out rangeHiddenCols);
                    workSheet.ColumnAxis.SetHidden(rangeHiddenCols, true);
                }
            }
        }

        /// <summary>
        /// Loops over the top-level properties until the EndObject at the starting depth,
        /// dispatching on each key. sheetCount and frc reach Read_Sheets only when they come before
        /// the sheets key; WriteWorkbook writes sheetCount before sheets.
        /// </summary>
        private void ReadWorkbookContent(WorkbookDocument book, Newtonsoft.Json.JsonTextReader reader, Dictionary<ColumnSpec, Dictionary<string, CellSet>> saveNamedStyle, List<StyleDefinition2> rowColStyles, Dictionary<string, NamedStyle> namedStyleMap,
            List<PageSetup2> slicerCaches, List<PictureModel> pictures, List<CommentModel> comments, List<PropertyBag2> shapeAnchors, List<PropertyBag2> spillingRanges,
            Dictionary<int, PivotCache2> idToPivotCache,
            Dictionary<string, RunList<string>> sheetToVisual,
            out int activeTabIndex,
            IList<JsonError> jsonErrors)
        {
            activeTabIndex = 0;
            int startDepth = reader.Depth;
            MemoryStream imgStream = null;
            Drawing.ImageType imgType = Drawing.ImageType.PNG;
            Drawing.ImageLayout imageLayout = Drawing.ImageLayout.Stretch;
            GcBitmap backImg = null;
            // Called before anything is read; FinalizeWork calls ResumeLayout once the data is
            // applied.
            book.RefreshLayout();
            // Iterative calculation starts from the defaults WriteWorkbook omits, so missing keys
            // mean those defaults.
            book.CalculationEngine.IterativeCalculations = true;
            book.CalculationEngine.IterationDelta = 0.01;
            book.CalculationEngine.IterationLimit = 1000;
            int sheetCount = 0;
            bool hasOriginFrc = false;
            while (reader.Read())
            {
                // The depth test matters because nested objects also end with EndObject tokens.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case ReferenceStyleTag:
                            reader.Read();
                            // Only 1 switches to R1C1 reference style; continue and break both end
                            // handling of this key.
                            if (Convert.ToInt32(reader.Value, InvariantFormats.e) != 1)
                                continue;
                            book.IsCalculated = true;
                            break;
                        // singleCharWidth and dpi are consumed and ignored; the single Read only
                        // skips scalar values.
                        case "singleCharWidth":
                            reader.Read();
                            break;
                        case "dpi":
                            reader.Read();
                            break;
                        case "incrementalCalculation":
                            reader.Read();
                            // Convert.ToBoolean takes the boxed boolean the reader produced.
                            book.Comments2.IncrementalCalculation = Convert.ToBoolean(reader.Value);
                            break;
                        case AllowDragHeaderToMove:
                            reader.Read();
                            book.Comments2.AllowDragHeaderToMove = Convert.ToInt32(reader.Value, InvariantFormats.e);
                            break;
                        case "docProps":
                            reader.Read();
                            // The reader is on the value's first token when ReadDocumentProperties
                            // captures it as text.
                            this.ReadDocumentProperties(reader, book);
                            break;
                        case "frc":
                            reader.Read();
                            // Newtonsoft reads JSON integers as Int64, so only an integer 1 sets
                            // the flag; 1.0 or true do not.
                            hasOriginFrc = object.Equals(reader.Value, 1L);
                            break;
                        case "builtInFileIcons":
                            reader.Read();
                            book.Comments2.BuiltInFileIcons = SheetSerializer2.ReadJsonText(reader);
                            break;
                        case VersionTag:
                            reader.Read();
                            // The cast requires a string token; a numeric version makes it throw
                            // InvalidCastException.
                            book.Comments2.Version = (string)reader.Value;
                            break;
                        case "calculationMode":
                            // ReadAsInt32 returns null for a JSON null and .Value then throws; the
                            // same holds for every ReadAs call below that is followed by .Value.
                            if (reader.ReadAsInt32().Value != 1)
                                continue;
                            book.Styles.CalculationMode = CalculationMode.Manual;
                            break;
                        case DefaultThemeVersion:
                            reader.Read();
                            book.Shapes.DefaultThemeVersion = Convert.ToInt32(reader.Value, InvariantFormats.e);
                            break;
                        case NumbersFitModeTag:
                            int? numbersFitMode = reader.ReadAsInt32();
                            // The integer is cast to NumbersFitMode without a range check.
                            book.NumberFitMode = (NumbersFitMode)numbersFitMode.Value;
                            break;
                        case IterativeCalculationTag:
                            bool? iterativeCalc = reader.ReadAsBoolean();
                            book.CalculationEngine.IterativeCalculations = iterativeCalc.Value;
                            break;
                        case IterativeCalculationMaximumChangeTag:
                            double? maxChange = reader.ReadAsDouble();
                            book.CalculationEngine.IterationDelta = maxChange.Value;
                            break;
                        case IterativeCalculationMaximumIterationsTag:
                            int? maxIt = reader.ReadAsInt32();
                            book.CalculationEngine.IterationLimit = maxIt.Value;
                            break;
                        case AllowDynamicArrayTag:
                            book.Comments2.AllowDynamicArray = reader.ReadAsBoolean().Value;
                            break;
                        case EnableAccessibilityTag:
                            bool? enableAccess = reader.ReadAsBoolean();
                            book.Comments2.EnableAccessibility = enableAccess.Value;
                            break;
                        case PivotAreaReferenceTag:
                            int? pivotRef = reader.ReadAsInt32();
                            book.Comments2.PivotAreaReference = pivotRef.Value;
                            break;
                        case FormulaFormatHintTag:
                            bool? fmtHint = reader.ReadAsBoolean();
                            book.Comments2.FormulaFormatHint = fmtHint.Value;
                            break;
                        case ScrollbarAppearanceTag:
                            int? appearance = reader.ReadAsInt32();
                            book.Comments2.ScrollbarAppearance = appearance.Value;
                            break;
                        case TabNavigationVisibleTag:
                            book.CurrentSheetView.TabStrip.NavigationVisible = reader.ReadAsBoolean().Value;
                            break;
                        case TabStripPositionTag:
                            // ReadAsString returns a number token as text, and Enum.Parse accepts
                            // either a member name, here case-sensitively, or numeric text.
                            book.CurrentSheetView.TabStrip.Position = (SpreadJSTabStripPosition)Enum.Parse(typeof(SpreadJSTabStripPosition), reader.ReadAsString());
                            break;
                        case TabStripWidthTag:
                            book.CurrentSheetView.TabStrip.Width = reader.ReadAsInt32().Value;
                            break;
                        case TabEditableTag:
                            book.CurrentSheetView.TabStrip.Editable = reader.ReadAsBoolean().Value;
                            break;
                        case NewTabVisibleTag:
                            book.CurrentSheetView.TabStrip.NewTabVisible = reader.ReadAsBoolean().Value;
                            break;
                        case "allSheetsListVisible":
                            book.CurrentSheetView.TabStrip.AllSheetsListVisible = (VisibilityMode)reader.ReadAsInt32().Value;
                            break;
                        case AllowSheetReorderTag:
                            book.CurrentSheetView.TabStrip.AllowSheetReorder = reader.ReadAsBoolean().Value;
                            break;
                        case "namedStyles":
                            reader.Read();
                            // Named styles are only collected here; they are resolved and applied
                            // in FinalizeWork, so their position relative to sheets does not
                            // matter.
                            ReadNamedStyles(book, reader, namedStyleMap);
                            break;
                        case SheetsTag:
                        case SheetTabsTag:
                            reader.Read();
                            // sheets and sheetTabs share Read_Sheets; tab indices continue from
                            // the number of sheets already read, so hidden tabs follow the main
                            // sheets in _readingSheets.
                            Read_Sheets(
                                book, reader, saveNamedStyle, rowColStyles, namedStyleMap, slicerCaches,
                                pictures, comments, shapeAnchors, spillingRanges,
                                sheetToVisual, jsonErrors, sheetCount, hasOriginFrc);
                            break;
                        case NameScopesTag:
                            reader.Read();
                            ReadDefinedNames(book.CalculationEngine.Workbook, reader);
                            break;
                        case "activeSheetIndex":
                            reader.Read();
                            // A later activeSheetTabIndex key overwrites this value.
                            activeTabIndex = Convert.ToInt32(reader.Value, InvariantFormats.e);
                            break;
                        case "startSheetIndex":
                            reader.Read();
                            int newStartSheetIndex = Convert.ToInt32(reader.Value, InvariantFormats.e);
                            // Zero and negative start indices are ignored.
                            if (newStartSheetIndex <= 0)
                                continue;
                            book.CurrentSheetView.FirstSheet = (uint)newStartSheetIndex;
                            break;
                        case "sparklineExs":
                            reader.Read();
                            ReadSparklineExs(reader, book);
                            break;
                        case "showHorizontalScrollbar":
                            bool? showHorizontalScrollbar = reader.ReadAsBoolean();
                            book.CurrentSheetView.ShowHorizontalScroll = showHorizontalScrollbar.Value;
                            break;
                        case "showVerticalScrollbar":
                            bool? showVerticalScrollbar = reader.ReadAsBoolean();
                            book.CurrentSheetView.ShowVerticalScroll = showVerticalScrollbar.Value;
                            break;
                        case "tabStripRatio":
                            double? tabStripRatio = reader.ReadAsDouble();
                            // The fraction is scaled to thousandths and truncated by the int cast.
                            book.CurrentSheetView.TabRatio = (int)(tabStripRatio.Value * 1000);
                            break;
                        case "tabStripVisible":
                            bool? tabStripVisible = reader.ReadAsBoolean();
                            book.CurrentSheetView.ShowSheetTabs = tabStripVisible.Value;
                            break;
                        case "highlightInvalidData":
                            bool? highlightInvalidData = reader.ReadAsBoolean();
                            book.Comments2.HighlightInvalidData = highlightInvalidData.Value;
                            break;
                        case "formatStringNames":
                            this.ReadFormatStringNames(book, reader);
                            break;
                        case "backColor":
                            string backColor = reader.ReadAsString();
                            if (string.IsNullOrEmpty(backColor)) continue;
                            // ParseColorInfo turns the string into the book's color value; null
                            // and empty strings were skipped just above.
                            book.Comments2.BackColor = StyleWriter.ParseColorInfo(backColor);
                            break;
                        case "grayAreaBackColor":
                            string grayAreaBackColor = reader.ReadAsString();
                            if (string.IsNullOrEmpty(grayAreaBackColor)) continue;
                            book.Comments2.GrayAreaBackColor = StyleWriter.ParseColorInfo(grayAreaBackColor);
                            break;
                        case "backgroundImage":
                            {
                                // Expects a data URI: without a comma, or without the text base64
                                // anywhere in it, the key is ignored. The text after the last
                                // comma is decoded and the bitmap is created to obtain the pixel
                                // size used when the image is attached after the loop.
                                string imgTag = reader.ReadAsString();
                                if (string.IsNullOrEmpty(imgTag)) continue;
                                int index = imgTag.LastIndexOf(",", StringComparison.Ordinal);
                                if (index == -1 || !imgTag.Contains("base64")) continue;
                                imgStream = new MemoryStream(Convert.FromBase64String(imgTag.Substring(index + 1)));
                                imgType = ChartTypeHelper.FromModelImageType(StyleWriter.ParseImageFormat(imgTag));
                                backImg = new GcBitmap(imgStream, 0, null, false);
                                backImg.ApplyLicenseKey(Drawing.PictureFormat.LicenseKey);
                                break;
                            }
                        case "backgroundImageLayout":
                            // Values 0 to 3 map back to the layouts WriteWorkbook encodes; other
                            // values and null keep the current layout, initially Stretch.
                            int? imgLayout = reader.ReadAsInt32();
                            if (!imgLayout.HasValue)
                                continue;
                            switch (imgLayout.Value)
                            {
                                case 0:
                                    imageLayout = Drawing.ImageLayout.Stretch;
                                    break;
                                case 1:
                                    imageLayout = Drawing.ImageLayout.Center;
                                    break;
                                case 2:
                                    imageLayout = Drawing.ImageLayout.Zoom;
                                    break;
                                case 3:
                                    imageLayout = Drawing.ImageLayout.None;
                                    break;
                            }
                            break;
                        case SheetCountTag:
                            // Kept for Read_Sheets; a sheetCount that arrives after the sheets key
                            // has no effect on placeholders.
                            sheetCount = reader.ReadAsInt32().Value;
                            break;
                        case "pivotCaches":
                            reader.Read();
                            // Parsed caches go into idToPivotCache, which FinalizeWork uses to
                            // bind pivot tables.
                            ReadPivotCaches(reader, book, idToPivotCache);
                            break;
                        case "slicerCaches":
                            reader.Read();
                            // Pivot-based and table-based slicer caches are both added to the
                            // book's DrawingObjects; BuildSlicerFromCache completes them later.
                            ReadSlicerCaches(reader, book);
                            break;
                        case "tableSlicerCaches":
                            reader.Read();
                            ReadTableSlicerCaches(reader, book);
                            break;
                        case DataManagerTag:
                            reader.Read();
                            // The value is copied token by token into a string starting with an
                            // opening brace; the builder's last character is then removed before
                            // it is stored.
                            var dataManagerBuilder = new StringBuilder();
                            dataManagerBuilder.Append("{");
                            SheetSerializer2.AppendJsonTokens(reader, dataManagerBuilder);
                            dataManagerBuilder.Remove(dataManagerBuilder.Length - 1, 1);
                            book.DataManager = dataManagerBuilder.ToString();
                            break;
                        case SheetTabCountTag:
                            // gn is declared nowhere: taken as ReservedIndex, the first of WorkbookDocument's two uncalled settable ints (nothing else tells the pair apart).
                            book.ReservedIndex = reader.ReadAsInt32().Value;
                            break;
                        case ActiveSheetTabIndexTag:
                            // The stored index counts within the hidden tabs; adding the current
                            // number of main sheets gives a tab index, which lines up only when
                            // the sheets key has already been read.
                            activeTabIndex = book.Sheets.Count + reader.ReadAsInt32().Value;
                            break;
                        case ExternalReferenceTag:
                            reader.Read();
                            // External references are read straight into the book by
                            // SheetSerializer.ReadSheets.
                            SheetSerializer.ReadSheets(book, reader);
                            break;
                        case "allowInvalidFormula":
                            book.Comments2.AllowInvalidFormula = reader.ReadAsBoolean().Value;
                            break;
                        case "allowUserDragDrop":
                            book.Comments2.AllowUserDragDrop = reader.ReadAsBoolean().Value;
                            break;
                        case "allowUserDragFill":
                            book.Comments2.AllowUserDragFill = reader.ReadAsBoolean().Value;
                            break;
                        case "allowUserZoom":
                            book.Comments2.AllowUserZoom = reader.ReadAsBoolean().Value;
                            break;
                        case "allowUserResize":
                            book.Comments2.AllowUserResize = reader.ReadAsBoolean().Value;
                            break;
                        case "allowUndo":
                            book.Comments2.AllowUndo = reader.ReadAsBoolean().Value;
                            break;
                        case "allowContextMenu":
                            book.Comments2.AllowContextMenu = reader.ReadAsBoolean().Value;
                            break;
                        case "allowUserDeselect":
                            book.Comments2.AllowUserDeselect = reader.ReadAsBoolean().Value;
                            break;
                        case "defaultDragFillType":
                            book.Comments2.DefaultDragFillType = (FillOption)reader.ReadAsInt32().Value;
                            break;
                        case "showDragFillSmartTag":
                            book.Comments2.ShowDragFillSmartTag = reader.ReadAsBoolean().Value;
                            break;
                        case "scrollbarShowMax":
                            book.Comments2.ScrollbarShowMax = reader.ReadAsBoolean().Value;
                            break;
                        case "scrollbarMaxAlign":
                            book.Comments2.ScrollbarMaxAlign = reader.ReadAsBoolean().Value;
                            break;
                        case "cutCopyIndicatorVisible":
                            book.Comments2.CutCopyIndicatorVisible = reader.ReadAsBoolean().Value;
                            break;
                        case "cutCopyIndicatorBorderColor":
                            book.Comments2.CutCopyIndicatorBorderColor = reader.ReadAsString();
                            break;
                        case "showResizeTip":
                            book.Comments2.ShowResizeTip = (HeaderAxes)reader.ReadAsInt32().Value;
                            break;
                        case "showDragDropTip":
                            book.Comments2.ShowDragDropTip = reader.ReadAsBoolean().Value;
                            break;
                        case "showDragFillTip":
                            book.Comments2.ShowDragFillTip = reader.ReadAsBoolean().Value;
                            break;
                        case "scrollIgnoreHidden":
                            book.Comments2.ScrollIgnoreHidden = reader.ReadAsBoolean().Value;
                            break;
                        case "showScrollTip":
                            book.Comments2.ShowScrollTip = (ResizeDirection)reader.ReadAsInt32().Value;
                            break;
                        case "columnResizeMode":
                            book.Comments2.ColumnResizeMode = (ViewMode2)reader.ReadAsInt32().Value;
                            break;
                        case "rowResizeMode":
                            book.Comments2.RowResizeMode = (ViewMode2)reader.ReadAsInt32().Value;
                            break;
                        case "useTouchLayout":
                            book.Comments2.UseTouchLayout = reader.ReadAsBoolean().Value;
                            break;
                        case "hideSelection":
                            book.Comments2.HideSelection = reader.ReadAsBoolean().Value;
                            break;
                        case "allowUserEditFormula":
                            book.Comments2.AllowUserEditFormula = reader.ReadAsBoolean().Value;
                            break;
                        case "enableFormulaTextbox":
                            book.Comments2.EnableFormulaTextbox = reader.ReadAsBoolean().Value;
                            break;
                        case "resizeZeroIndicator":
                            book.Comments2.ResizeZeroIndicator = (RenderMode2)reader.ReadAsInt32().Value;
                            break;
                        case "autoFitType":
                            book.Comments2.AutoFitType = (CopyTarget)reader.ReadAsInt32().Value;
                            break;
                        case "calcOnDemand":
                            book.Comments2.CalcOnDemand = reader.ReadAsBoolean().Value;
                            break;
                        case "dynamicReferences":
                            book.Comments2.DynamicReferences = reader.ReadAsBoolean().Value;
                            break;
                        case "allowCopyPasteExcelStyle":
                            book.Comments2.AllowCopyPasteExcelStyle = reader.ReadAsBoolean().Value;
                            break;
                        case "allowExtendPasteRange":
                            book.Comments2.AllowExtendPasteRange = reader.ReadAsBoolean().Value;
                            break;
                        case "copyPasteHeaderOptions":
                            book.Comments2.CopyPasteHeaderOptions = (HeaderMode)reader.ReadAsInt32().Value;
                            break;
                        case "allowUserDragMerge":
                            book.Comments2.AllowUserDragMerge = reader.ReadAsBoolean().Value;
                            break;
                        case "scrollByPixel":
                            book.Comments2.ScrollByPixel = reader.ReadAsBoolean().Value;
                            break;
                        case "scrollPixel":
                            // Any double is accepted; WriteWorkbook omits exactly 5.
                            book.Comments2.ScrollPixel = reader.ReadAsDouble().Value;
                            break;
                        case "allowAutoCreateHyperlink":
                            book.Comments2.AllowAutoCreateHyperlink = reader.ReadAsBoolean().Value;
                            break;
                        case "pasteSkipInvisibleRange":
                            book.Comments2.PasteSkipInvisibleRange = reader.ReadAsBoolean().Value;
                            break;
                        case "allowAutoExtendFilterRange":
                            book.Comments2.AllowAutoExtendFilterRange = reader.ReadAsBoolean().Value;
                            break;
                        case "customList":
                            // The reader still sits on the property name; ReadArrayStrings takes
                            // that depth, which equals the depth of the array's closing token.
                            book.Comments2.CustomLists = ReadArrayStrings(reader);
                            break;
                        case "saveChangesForSheet":
                            book.Comments2.SaveChangesForSheet = reader.ReadAsBoolean().Value;
                            break;
                        case "namedPatterns":
                            book.Comments2.NamedPatterns = ReadNamedPatterns(reader);
                            break;
                        case "tableStyles":
                            // As with customList, ReadTableStyles starts on the property name.
                            ReadTableStyles((IStyleCollection2)book.RenderContext.Layout.NameStyleTable, reader);
                            break;
                        case "defaultTableStyle":
                            {
                                var tableStyle = reader.ReadAsString();
                                // Prefixes TableStyle to the capitalized value and uses that only
                                // if it names a built-in style; otherwise the value is stored as
                                // written, which is how custom style names come back.
                                var newTableName = "TableStyle" + StringHelper.Capitalize(tableStyle);
                                if ((book.RenderContext.Layout.NameStyleTable as IStyleCollection2).IsBuiltInStyle(newTableName))
                                {
                                    tableStyle = newTableName;
                                }
                                book.RenderContext.Layout.NameStyleTable.DefaultStyleTable.TableStyle = tableStyle;
                                break;
                            }
                        case "slicerStyles":
                            // Slicer and pivot style readers also start on the property name.
                            ReadSlicerStyles(book.RenderContext.Layout.NameStyleTable as IStyleCollection2, reader);
                            break;
                        case "defaultSlicerStyle":
                            {
                                var tableStyle = reader.ReadAsString();
                                var newTableName = "SlicerStyle" + StringHelper.Capitalize(tableStyle);
                                if ((book.RenderContext.Layout.NameStyleTable as IStyleCollection2).IsBuiltInStyle(newTableName))
                                {
                                    tableStyle = newTableName;
                                }
                                book.RenderContext.Layout.NameStyleTable.DefaultStyleTable.SlicerStyle = tableStyle;
                                break;
                            }
                        case "pivotTableStyles":
                            ReadPivotTableStyles(book.RenderContext.Layout.NameStyleTable as IStyleCollection2, reader);
                            break;
                        case "defaultPivotTableStyle":
                            {
                                var tableStyle = reader.ReadAsString();
                                var newTableName = "PivotStyle" + StringHelper.Capitalize(tableStyle);
                                if ((book.RenderContext.Layout.NameStyleTable as IStyleCollection2).IsBuiltInStyle(newTableName))
                                {
                                    tableStyle = newTableName;
                                }
                                book.RenderContext.Layout.NameStyleTable.DefaultStyleTable.PivotStyle = tableStyle;
                                break;
                            }
                        default:
                            {
                                // Unknown keys are logged at debug level and handed to SkipToEnd.
                                Logger.LogDebug("Read unknow node: " + reader.Value?.ToString());
                                StyleWriter.SkipToEnd(reader, false);
                                break;
                            }
                    }
                }
            }
            // The decoded image is attached to every sheet from the same stream, sized from the
            // bitmap in pixels, and given the layout read for backgroundImageLayout, which may
            // appear before or after the image key.
            if (imgStream != null)
            {
                foreach (Worksheet3 ws in book.Sheets)
                {
                    ((Drawing.PictureFormat)ws.BackgroundPictures.AddPictureFromStream(imgStream, imgType, 0d, 0d, (object)backImg == null ? 100 : backImg.PixelWidth,
                        (object)backImg == null ? 100 : backImg.PixelHeight, true).PictureFormat).Layout = imageLayout;
                }
            }
        }

        /// <summary>
        /// Adds each pivot style that is custom, named and not already present.
        /// </summary>
        private static void ReadPivotTableStyles(IStyleCollection2 styleContainer, Newtonsoft.Json.JsonTextReader reader)
        {
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    var tableStyle = ReadSimpleTableStyle(styleContainer, reader);
                    // ReadSimpleTableStyle never marks a style visible, so only the name checks
                    // decide here.
                    if (tableStyle != null && !tableStyle.IsVisible &&
                        !string.IsNullOrEmpty(tableStyle.Name) &&
                        !styleContainer.ContainsStyle(tableStyle.Name))
                    {
                        styleContainer.DefaultStyleTable.Context.Add(tableStyle);
                    }
                }
            }
        }

        /// <summary>
        /// Reads one pivot style object; it starts as a custom pivot style with row stripes off.
        /// The element keys are the twenty-six that WritePivotTableStyleSerialization emits, and
        /// stripe sizes are applied after the loop as in ReadTableStyleDefinition.
        /// </summary>
        internal static TableStyleDefinition ReadSimpleTableStyle(IStyleCollection2 styleContainer, Newtonsoft.Json.JsonTextReader reader)
        {
            int depth = reader.Depth;
            TableStyleDefinition tableStyle = new TableStyleDefinition { ShowRowStripes = false, IsVisible = false, IsPivot = true };
            uint? firstRowStripSize = null;
            uint? secondRowStripSize = null;
            uint? firstColumnStripSize = null;
            uint? secondColumnStripSize = null;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "name":
                            // Any name is taken as given, including null or empty, which the
                            // caller then rejects.
                            tableStyle.Name = reader.ReadAsString();
                            break;
                        case "wholeTableStyle":
                        case "lastColumnStyle":
                        case "headerRowStyle":
                        case "grandTotalRowStyle":
                        case "firstColumnStyle":
                        case "grandTotalColumnStyle":
                        case "firstRowStripeStyle":
                        case "rowSubheading1Style":
                        case "rowSubheading2Style":
                        case "rowSubheading3Style":
                        case "secondRowStripeStyle":
                        case "firstHeaderCellStyle":
                        case "subtotalColumn1Style":
                        case "subtotalColumn2Style":
                        case "subtotalColumn3Style":
                        case "firstColumnStripeStyle":
                        case "columnSubheading1Style":
                        case "columnSubheading2Style":
                        case "columnSubheading3Style":
                        case "secondColumnStripeStyle":
                        case "reportFilterLabelsStyle":
                        case "reportFilterValuesStyle":
                        case "subtotalRow1Style":
                        case "subtotalRow2Style":
                        case "subtotalRow3Style":
                        case "blankRowStyle":
                            {
                                // The key is captured before Read moves to the value so
                                // GetStripeElement can choose the element type from it.
                                var stype = reader.Value as string;
                                reader.Read();
                                NamedStyle ele = SheetSerializer2.ReadCellStyle(reader, null);
                                TableStyleElement2 style = TableSerializer.GetStripeElement(styleContainer, stype);
                                style.SetFormat(ele.styleResult, false);
                                tableStyle.Elements.Add(style);
                                break;
                            }
                        case "firstRowStripSize":
                            reader.Read();
                            firstRowStripSize = Convert.ToUInt32(reader.Value);
                            break;
                        case "secondRowStripSize":
                            reader.Read();
                            secondRowStripSize = Convert.ToUInt32(reader.Value);
                            break;
                        case "firstColumnStripSize":
                            reader.Read();
                            firstColumnStripSize = Convert.ToUInt32(reader.Value);
                            break;
                        case "secondColumnStripSize":
                            reader.Read();
                            secondColumnStripSize = Convert.ToUInt32(reader.Value);
                            break;
                        default:
                            break;
                    }
                }
            }
            TableSerializer.ApplyStripeSizes(tableStyle, firstRowStripSize, secondRowStripSize, firstColumnStripSize, secondColumnStripSize);
            return tableStyle;
        }

        /// <summary>
        /// Creates a custom, non-pivot slicer style with column stripes on and row stripes off,
        /// then lets ReadSlicerStyleElements fill it.
        /// </summary>
        public static TableStyleDefinition ReadSlicerStyle(IStyleCollection2 styleContainer, Newtonsoft.Json.JsonTextReader reader)
        {
            TableStyleDefinition style = new TableStyleDefinition { IsVisible = false, ShowColumnStripes = true, IsPivot = false, ShowRowStripes = false };
            ReadSlicerStyleElements(styleContainer, style, reader);
            return style;
        }

        /// <summary>
        /// Reads properties until the first EndObject at any depth, relying on ReadCellStyle to
        /// consume each nested style object fully. Elements are buffered and added once the object
        /// ends.
        /// </summary>
        private static void ReadSlicerStyleElements(IStyleCollection2 styleContainer, TableStyleDefinition tableStyle, Newtonsoft.Json.JsonTextReader reader)
        {
            List<TableStyleElement2> tableStyleElements = new List<TableStyleElement2>();
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value.ToString();
                    switch (propertyName)
                    {
                        case "name":
                            string value = reader.ReadAsString();
                            tableStyle.Name = value;
                            // A name that the container knows as built in marks the style visible.
                            if (styleContainer.IsBuiltInStyle(value))
                            {
                                tableStyle.IsVisible = true;
                            }
                            break;
                        case "wholeSlicerStyle":
                        case "headerStyle":
                        case "selectedItemWithDataStyle":
                        case "selectedItemWithNoDataStyle":
                        case "unSelectedItemWithDataStyle":
                        case "unSelectedItemWithNoDataStyle":
                        case "hoveredSelectedItemWithDataStyle":
                        case "hoveredSelectedItemWithNoDataStyle":
                        case "hoveredUnSelectedItemWithDataStyle":
                        case "hoveredUnSelectedItemWithNoDataStyle":
                            {
                                NamedStyle ele = SheetSerializer2.ReadCellStyle(reader, null);
                                TableStyleElement2 element = new TableStyleElement2(styleContainer, false);
                                // Only the ten listed keys reach GetSlicerElementType, so its
                                // throwing default is not reached from here.
                                element.ElementType = GetSlicerElementType(propertyName);
                                element.SetFormat(ele.styleResult, false);
                                tableStyleElements.Add(element);
                            }
                            break;
                    }
                }
            }
            foreach (var item in tableStyleElements)
            {
                tableStyle.Elements.Add(item);
            }
        }

        /// <summary>
        /// Inverse of the key mapping in WriteSlicerStyleSerialization; any other key throws
        /// InvalidOperationException.
        /// </summary>
        private static TableStyleElementType GetSlicerElementType(string value)
        {
            switch (value)
            {
                case "wholeSlicerStyle":
                    return TableStyleElementType.WholeTable;
                case "headerStyle":
                    return TableStyleElementType.HeaderRow;
                case "selectedItemWithDataStyle":
                    return TableStyleElementType.SelectedItemWithData;
                case "selectedItemWithNoDataStyle":
                    return TableStyleElementType.SelectedItemWithNoData;
                case "unSelectedItemWithDataStyle":
                    return TableStyleElementType.UnselectedItemWithData;
                case "unSelectedItemWithNoDataStyle":
                    return TableStyleElementType.UnselectedItemWithNoData;
                case "hoveredSelectedItemWithDataStyle":
                    return TableStyleElementType.HoveredSelectedItemWithData;
                case "hoveredSelectedItemWithNoDataStyle":
                    return TableStyleElementType.HoveredSelectedItemWithNoData;
                case "hoveredUnSelectedItemWithDataStyle":
                    return TableStyleElementType.HoveredUnselectedItemWithData;
                case "hoveredUnSelectedItemWithNoDataStyle":
                    return TableStyleElementType.HoveredUnselectedItemWithNoData;
                default:
                    throw new InvalidOperationException("Invalid slicer style type: " + value);
            }
        }

        /// <summary>
        /// Adds every slicer style read, built in or not and without a duplicate check, unlike the
        /// table and pivot readers.
        /// </summary>
        private static void ReadSlicerStyles(IStyleCollection2 styleContainer, Newtonsoft.Json.JsonTextReader reader)
        {
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    var tableStyle = ReadSlicerStyle(styleContainer, reader);
                    styleContainer.DefaultStyleTable.Context.Add(tableStyle);
                }
            }
        }

        /// <summary>
        /// Captures the value as JSON text, parses it with a separate Newtonsoft reader and a
        /// handler for unknown values, then applies custom, core and extended properties to the
        /// book.
        /// </summary>
        private void ReadDocumentProperties(Newtonsoft.Json.JsonTextReader reader, WorkbookDocument book)
        {
            DocumentPropertiesConverter customProps;
            using (StringReader sr = new StringReader(SheetSerializer2.ReadJsonText(reader)))
            {
                using (JsonTextReader jr = new JsonTextReader(sr))
                {
                    customProps = DocumentPropertiesLoader.ReadDocumentProperties(jr, new UnknownValueHandler());
                }
            }
            // The custom properties are applied with false as the last argument; core and extended
            // properties are written back through the converter.
            DocumentPropertiesConverter.ApplyCustomProperties(book.CustomDocumentProperties, customProps.CustomProperties, false);
            DocumentPropertiesConverter.WriteCoreProperties(book, customProps.CoreProperties);
            DocumentPropertiesConverter.WriteExtendedProperties(book, customProps.ExtendedProperties);
        }

        /// <summary>
        /// Reads the namedPatterns object from its property name to the EndObject at that depth.
        /// Values go through Convert.ToString, so a JSON null becomes an empty string, and a
        /// repeated key makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, string> ReadNamedPatterns(Newtonsoft.Json.JsonTextReader reader)
        {
            var retval = new Dictionary<string, string>();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var name = Convert.ToString(reader.Value);
                    reader.Read();
                    var value = Convert.ToString(reader.Value);
                    retval.Add(name, value);
                }
            }
            return retval;
        }

        /// <summary>
        /// Starts a new SparklineEx at each StartObject and appends it at each EndObject, creating
        /// the list on first use; typeName is the only field read.
        /// </summary>
        private void ReadSparklineExs(Newtonsoft.Json.JsonTextReader reader, WorkbookDocument book)
        {
            var depth = reader.Depth;
            var exs = new SparklineEx();
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) exs = new SparklineEx();
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    if (book.Comments2.SparklineTypes == null)
                        book.Comments2.SparklineTypes = new List<SparklineEx>();
                    book.Comments2.SparklineTypes.Add(exs);
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "typeName")
                    exs.TypeName = reader.ReadAsString();
            }
        }

        /// <summary>
        /// Each direct child array becomes one list; ReadStringList consumes that array, so nothing
        /// deeper is seen at this level.
        /// </summary>
        private List<List<string>> ReadArrayStrings(Newtonsoft.Json.JsonTextReader reader)
        {
            var retval = new List<List<string>>();
            var depth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray && reader.Depth == depth + 1)
                {
                    var list = this.ReadStringList(reader);
                    retval.Add(list);
                }
            }
            return retval;
        }

        /// <summary>
        /// Collects string tokens up to the first EndArray; numbers, booleans and nulls are
        /// skipped, so the list may be shorter than the JSON array.
        /// </summary>
        public List<string> ReadStringList(Newtonsoft.Json.JsonTextReader reader)
        {
            var retval = new List<string>();
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.String)
                    retval.Add(reader.Value.ToString());
            }
            return retval;
        }

        /// <summary>
        /// Applies everything parsing deferred, in an order that matters: named styles before the
        /// row, column and cell styles that reference them; data tables before pending formulas;
        /// sizes copied before anchors, pictures, slicers and comments, which position themselves
        /// from those copies; pivot caches bound last.
        /// </summary>
        private void FinalizeWork(WorkbookDocument book, int activeTabIndex, Dictionary<ColumnSpec, Dictionary<string, CellSet>> saveNamedStyle, List<StyleDefinition2> rowColStyles, Dictionary<string, NamedStyle> namedStyleMap,
              List<PageSetup2> slicerCaches, List<PictureModel> pictures, List<CommentModel> comments, List<PropertyBag2> shapeAnchors, List<PropertyBag2> spillingRanges,
              Dictionary<int, PivotCache2> idToPivotCache,
              Dictionary<string, RunList<string>> sheetToVisual)
        {
            ApplyNamedStyles(book, namedStyleMap);
            // Row, column and cell style definitions are applied after ApplyNamedStyles has
            // registered the named styles they may refer to.
            RowColStyleNamePostProcess(book, rowColStyles, namedStyleMap, sheetToVisual);
            foreach (Worksheet3 sheet in book.Sheets)
            {
                // Read_Sheets adds a visual entry for every sheet it places, so this lookup finds
                // one for each of them.
                RunList<string> sheetVisual = sheetToVisual[sheet.Name];
                sheet.CellValues.SetNames(sheetVisual, false);
            }
            // Named-style ranges were gathered per style and sheet name; each sheet's cell, row
            // and column ranges receive that style. A null key is skipped.
            foreach (var vpair in saveNamedStyle)
            {
                if (vpair.Key != null)
                {
                    ColumnSpec namedStyleInfo = vpair.Key;
                    foreach (var innerPair in vpair.Value)
                    {
                        book.Sheets[innerPair.Key].CellStyles.Cells.Add(innerPair.Value.Cells.ToIntervalList(), namedStyleInfo);
                        book.Sheets[innerPair.Key].CellStyles.Rows.Add(innerPair.Value.Rows.ToIntervalList(), namedStyleInfo);
                        book.Sheets[innerPair.Key].CellStyles.Columns.Add(innerPair.Value.Columns.ToIntervalList(), namedStyleInfo);
                    }
                }
            }
            foreach (Worksheet3 sheet in book.Sheets)
            {
                // Hyperlinks that carry a format apply it to their target range now that the sheet
                // is complete.
                foreach (Hyperlink2 link in sheet.CellData2.Links)
                {
                    if (link.Format != null)
                    {
                        List<CellRange4> ranges = new List<CellRange4>() { link.TargetRange };
                        CellFormat3 format = link.Format;
                        sheet.ApplyRangeUpdate(ranges, format, true);
                    }
                }
            }

            // Data tables go first; ApplyPendingFormulas then applies each sheet's stored
            // DefaultData.
            ApplyDataTables(book);
            ApplyPendingFormulas(book);

            Worksheet3 activeSheet;
            // The active sheet is looked up by tab index. A negative or unknown index, such as the
            // -1 written for a hidden active tab when no activeSheetTabIndex follows, keeps the
            // current active sheet.
            if (book.Sheets.Count > activeTabIndex && _readingSheets.TryGetValue(activeTabIndex, out activeSheet))
                book.ActiveSheet2 = activeSheet;
            book.StoreSelectedSheets();
            this.HandleHiddenAutoFilterColumns(book);
            Dictionary<string, RangeMap<double>> rowSizes = new Dictionary<string, RangeMap<double>>();
            Dictionary<string, RangeMap<double>> columnSizes = new Dictionary<string, RangeMap<double>>();
            foreach (Worksheet3 ws in book.Sheets)
            {
                // A default column width of -1 means none was read. The sizes are copied and
                // cleared, the default becomes 62, and the saved segments are added back one by
                // one.
                if (ws.ColumnAxis2.SizeRuns.DefaultValue == -1d)
                {
                    double defaultColumnWidth = 62d;
                    RangeMap<double> savedSizes = ws.ColumnAxis2.SizeRuns.Clone();
                    ws.ColumnAxis2.SizeRuns.Clear();
                    ws.ColumnAxis2.SizeRuns.DefaultValue = defaultColumnWidth;
                    foreach (TaggedSpan<double> segment in savedSizes)
                    {
                        ws.ColumnAxis2.SizeRuns.AddSegment(segment, true);
                    }
                }
                // Row sizes come from ColumnAxis.RawSizeRuns and column sizes from
                // ColumnAxis2.SizeRuns; both are cloned per sheet name before shapes are placed.
                rowSizes.Add(ws.Name, ws.ColumnAxis.RawSizeRuns.Clone());
                columnSizes.Add(ws.Name, ws.ColumnAxis2.SizeRuns.Clone());
            }

            // Shape anchors, zoom, pictures, shapes, slicers and comments are applied in this
            // order, the later ones using the size maps copied above.
            this.ApplyShapeAnchors(shapeAnchors);
            book.ApplyZoom(null);
            PictureConverter.RestorePictures(book, pictures, rowSizes, columnSizes);
            UserShapeWriter.RefreshAllShapes(book);
            BuildSlicerFromCache(book, slicerCaches, rowSizes, columnSizes);
            CommentWriter.ApplyComments(book, comments, rowSizes, columnSizes);
            foreach (Worksheet3 ws in book.Sheets)
            {
                foreach (TableModel table in ws.Tables.Tables)
                {
                    // Tables refresh their columns once all cells and styles are in place.
                    table.RefreshColumns();
                }
            }

            // Layout resumes only after shapes, slicers, comments and tables are in place.
            book.ResumeLayout();
            foreach (Worksheet3 worksheet in book.Sheets)
            {
                foreach (PivotTable2 pivotTable in worksheet.DataTables.Tables)
                {
                    PivotCache2 cache;
                    // Pivot tables find their cache by CachedIndex, the id ReadPivotCache
                    // produced; tables whose id is missing, which includes every table when
                    // IsCacheInfoOnly is true, get no cache definition.
                    if (idToPivotCache.TryGetValue(pivotTable.CachedIndex, out cache))
                    {
                        pivotTable.CacheDefinition = cache;
                        ProcessDataFieldsGroupItems(pivotTable);
                    }
                }
            }
        }

        /// <summary>
        /// Only evaluates DefaultText for every item of every field; the values are discarded.
        /// </summary>
        private static void ProcessDataFieldsGroupItems(PivotTable2 pivotTable)
        {
            foreach (PivotField2 field in pivotTable.PivotFields)
                foreach (PivotItem3 item in field.ItemCollection)
                    _ = item.DefaultText;
        }

        /// <summary>
        /// Each sheet's DefaultData text is applied once and then set to null, so a second call
        /// applies nothing.
        /// </summary>
        public static void ApplyPendingFormulas(WorkbookDocument book)
        {
            foreach (Worksheet3 sheet in book.Sheets)
            {
                if (!string.IsNullOrEmpty(sheet.DefaultData))
                {
                    SheetSerializer2.ApplyJsonText(sheet.DefaultData, sheet);
                    sheet.DefaultData = null;
                }
            }
        }

        /// <summary>
        /// Row-header data is applied with isHorizon true and column-header data with false; one
        /// pending-change list is shared by every call.
        /// </summary>
        public static void ApplyDataTables(WorkbookDocument book)
        {
            List<PendingChange> pendingChanges = new List<PendingChange>();
            foreach (Worksheet3 worksheet in book.Sheets)
            {
                ApplyDataTable(worksheet.RowHeaderData, worksheet.RowHeaderSpan, worksheet, worksheet.RowHeaderColumnCount, true, pendingChanges);
                ApplyDataTable(worksheet.ColumnHeaderData, worksheet.ColumnHeaderSpan, worksheet, worksheet.ColumnHeaderRowCount, false, pendingChanges);
            }
        }

        /// <summary>
        /// Only data containing a dataTable key directly under its root object is processed; it is
        /// scanned once for that key and then read again from the start. The row-header case
        /// targets the previous sheet and its MaxColumnCount, the column-header case the next sheet
        /// and its MaxRowCount.
        /// </summary>
        private static void ApplyDataTable(string layout, string mergeRanges, Worksheet3 sheet, int? subtotalBkgColor, bool isHorizon, List<PendingChange> pendingChanges)
        {
            if (!string.IsNullOrEmpty(layout))
            {
                bool isNewFormat = false;
                using (Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StringReader(layout)))
                {
                    while (reader.Read())
                    {
                        // Depth 1 is a property of the root object; the same key deeper down does
                        // not count.
                        if (reader.Depth == 1 &&
                            reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName &&
                            reader.Value as string == "dataTable")
                        {
                            isNewFormat = true;
                            break;
                        }
                    }
                }
                if (isNewFormat)
                {
                    Worksheet3 targetSheet;
                    using (Newtonsoft.Json.JsonTextReader reader2 = new Newtonsoft.Json.JsonTextReader(new StringReader(layout)))
                    {
                        SheetSerializer2 serializer = new SheetSerializer2();
                        // A second reader starts again at the beginning, because the scanning
                        // reader has already moved past part of the document.
                        serializer.ReadSheetData(sheet, reader2, isHorizon, pendingChanges);
                    }
                    if (isHorizon)
                    {
                        targetSheet = sheet.PreviousSheet;
                    }
                    else
                    {
                        targetSheet = sheet.NextSheet;
                    }
                    if (!string.IsNullOrEmpty(mergeRanges))
                    {
                        using (Newtonsoft.Json.JsonTextReader reader3 = new Newtonsoft.Json.JsonTextReader(new StringReader(mergeRanges)))
                        {
                            List<CellRange4> rangeList = new List<CellRange4>();
                            SheetSerializer2 serializer = new SheetSerializer2();
                            serializer.ReadRanges(reader3, rangeList);
                            foreach (CellRange4 range in rangeList)
                            {
                                // Merge ranges go to the same neighbouring sheet as the header
                                // counts.
                                targetSheet.AddMerge(range);
                            }
                        }
                    }
                    if (isHorizon)
                    {
                        // The parameter is the header column or row count passed in by
                        // ApplyDataTables, nullable as on the sheet.
                        targetSheet.MaxColumnCount = subtotalBkgColor;
                    }
                    else
                    {
                        targetSheet.MaxRowCount = subtotalBkgColor;
                    }
                }
            }
        }

        private void ApplyShapeAnchors(List<PropertyBag2> shapeAnchors)
        {
            foreach (PropertyBag2 bag in shapeAnchors)
            {
                // Each bag is placed with the default column widths rather than screen widths.
                ApplyShapeAnchor(bag, false);
            }
        }

        /// <summary>
        /// Places an anchor from a property bag. For each of the four edges an explicit index with
        /// offset wins; otherwise the edge is found by walking rows or columns and subtracting
        /// their sizes until the remaining position goes negative. A bag without a sheet or anchor
        /// is ignored.
        /// </summary>
        internal static void ApplyShapeAnchor(PropertyBag2 bag, bool useScreenWidth = false)
        {
            double? left = null;
            double? top = null;
            double? width = null;
            double? height = null;
            int? startRow = null;
            double? startRowOffset = null;
            int? startColumn = null;
            double? startColumnOffset = null;
            int? endRow = null;
            double? endRowOffset = null;
            int? endColumn = null;
            double? endColumnOffset = null;
            TwoCellAnchor anchor = null;
            Worksheet3 sheet = null;
            foreach (Tuple<string, object> property in bag.Properties)
            {
                switch (property.Item1)
                {
                    case "left":
                        // The as casts leave a value null when the bag stores another type, so an
                        // integer stored under left, for example, counts as absent.
                        left = property.Item2 as double?;
                        break;
                    case "top":
                        top = property.Item2 as double?;
                        break;
                    case "width":
                        width = property.Item2 as double?;
                        break;
                    case "height":
                        height = property.Item2 as double?;
                        break;
                    case "startRow":
                        startRow = property.Item2 as int?;
                        break;
                    case "startRowOffset":
                        startRowOffset = property.Item2 as double?;
                        break;
                    case "startColumn":
                        startColumn = property.Item2 as int?;
                        break;
                    case "startColumnOffset":
                        startColumnOffset = property.Item2 as double?;
                        break;
                    case "endRow":
                        endRow = property.Item2 as int?;
                        break;
                    case "endRowOffset":
                        endRowOffset = property.Item2 as double?;
                        break;
                    case "endColumn":
                        endColumn = property.Item2 as int?;
                        break;
                    case "endColumnOffset":
                        endColumnOffset = property.Item2 as double?;
                        break;
                    case "anchor":
                        anchor = property.Item2 as TwoCellAnchor;
                        break;
                    case "sheet":
                        sheet = property.Item2 as Worksheet3;
                        break;
                }
            }
            if (sheet == null || anchor == null)
            {
                return;
            }
            // The chart model comes through the group reference when the anchor has series data
            // and through the anchor's own geometry otherwise; it is used for the text segment
            // scaling below.
            bool hasSeriesData = ChartTypeHelper.HasSeriesData(anchor);
            ChartPartModel chart = null;
            if (hasSeriesData)
            {
                chart = anchor.Grouping.Reference.Geometry.Content.Series.Binding.Value as ChartPartModel;
            }
            else
            {
                chart = ((AnchoredShape)anchor).Geometry.Content.Series.Binding.Value as ChartPartModel;
            }
            // customRowHeight is true when the sheet's ColumnSize differs from the axis's screen
            // default converted to points; default rows then take ColumnSize instead of their
            // converted size.
            bool customRowHeight = !(sheet.ColumnSize == FormulaUtil.PixelsToPoints(sheet.ColumnAxis.ScreenDefaultSize));
            if (startRow.HasValue && startRowOffset.HasValue)
            {
                anchor.Geometry.RowIndex = startRow.Value;
                // The offset passes through PointsToPixels and then PointsToEmu, the same
                // conversion every edge uses.
                anchor.Geometry.RowOffset = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(startRowOffset.Value, -1));
            }
            else
            {
                // Example: top 25 with rows of 15 points leaves 10 after row 0 and -5 after row 1,
                // so the anchor starts in row 1 at offset -5 + 15 = 10. Rows of zero size are
                // skipped, and a position beyond 1048576 rows assigns nothing.
                double remaining = top.HasValue ? top.Value : 0d;
                for (int row = 0; row < 1048576; row++)
                {
                    bool isDefault;
                    double size = sheet.ColumnAxis.GetSize(row, out isDefault, false);
                    // Only default-sized rows are replaced, and only when the axis does not use a
                    // custom default; explicitly sized rows keep the value GetSize returned.
                    if (isDefault && !sheet.ColumnAxis.UsesCustomDefault)
                    {
                        if (customRowHeight)
                            size = sheet.ColumnSize;
                        else
                            size = FormulaUtil.PixelsToPoints(size);
                    }
                    if (!(size <= 0d))
                    {
                        remaining -= size;
                        if (remaining < 0d)
                        {
                            anchor.Geometry.RowIndex = row;
                            anchor.Geometry.RowOffset = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(remaining + size, -1));
                            break;
                        }
                    }
                }
            }
            if (startColumn.HasValue && startColumnOffset.HasValue)
            {
                anchor.Geometry.ColIndex = startColumn.Value;
                anchor.Geometry.ColOffset = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(startColumnOffset.Value, -1));
            }
            else
            {
                // The left edge is found the same way from left, or from 0 when left is absent.
                double remaining = left.HasValue ? left.Value : 0d;
                for (int column = 0; column < 16384; column++)
                {
                    // Column sizes are subtracted as GetSize returns them, or as screen sizes when
                    // useScreenWidth is set; zero-width columns are skipped.
                    double size = sheet.ColumnAxis2.GetSize(column, false);
                    if (useScreenWidth)
                        size = sheet.ColumnAxis2.GetPdfSize(ExportFormat.Screen, column, false);
                    if (!(size <= 0d))
                    {
                        remaining -= size;
                        if (remaining < 0d)
                        {
                            anchor.Geometry.ColIndex = column;
                            anchor.Geometry.ColOffset = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(remaining + size, -1));
                            break;
                        }
                    }
                }
            }
            if (endRow.HasValue && endRowOffset.HasValue)
            {
                anchor.Chart.RowIndex = endRow.Value;
                anchor.Chart.RowOffset = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(endRowOffset.Value, -1));
            }
            else
            {
                // The bottom edge is found from top plus height, walking again from row 0.
                double remaining = (height.HasValue ? height.Value : 0d) + (top.HasValue ? top.Value : 0d);
                for (int row = 0; row < 1048576; row++)
                {
                    bool isDefault;
                    double size = sheet.ColumnAxis.GetSize(row, out isDefault, false);
                    if (isDefault && !sheet.ColumnAxis.UsesCustomDefault)
                    {
                        if (customRowHeight)
                            size = sheet.ColumnSize;
                        else
                            size = FormulaUtil.PixelsToPoints(size);
                    }
                    if (!(size <= 0d))
                    {
                        remaining -= size;
                        if (remaining < 0d)
                        {
                            anchor.Chart.RowIndex = row;
                            anchor.Chart.RowOffset = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(remaining + size, -1));
                            break;
                        }
                    }
                }
                // Only when the bottom edge is computed are text segment heights divided by the
                // shape height, making them fractions of it; an explicit end row leaves them
                // unchanged.
                if (chart.Text != null && height.HasValue)
                {
                    foreach (RangeSegment segment in chart.Text.Runs.RangeSegments)
                    {
                        segment.Geometry.Height = segment.Geometry.Height / height.Value;
                        segment.Connector.Height = segment.Connector.Height / height.Value;
                    }
                }
            }
            // An explicit end column returns at once, which also skips the width scaling of text
            // segments below.
            if (endColumn.HasValue && endColumnOffset.HasValue)
            {
                anchor.Chart.ColIndex = endColumn.Value;
                anchor.Chart.ColOffset = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(endColumnOffset.Value, -1));
                return;
            }
            // The right edge is found from left plus width, walking from column 0 with the same
            // size rule as the left edge.
            double remainingWidth = (width.HasValue ? width.Value : 0d) + (left.HasValue ? left.Value : 0d);
            for (int column = 0; column < 16384; column++)
            {
                double size = sheet.ColumnAxis2.GetSize(column, false);
                if (useScreenWidth)
                    size = sheet.ColumnAxis2.GetPdfSize(ExportFormat.Screen, column, false);
                if (!(size <= 0d))
                {
                    remainingWidth -= size;
                    if (remainingWidth < 0d)
                    {
                        anchor.Chart.ColIndex = column;
                        anchor.Chart.ColOffset = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(remainingWidth + size, -1));
                        break;
                    }
                }
            }
            // Text segment widths are divided by the shape width, as the heights were above.
            if (chart.Text != null && width.HasValue)
            {
                foreach (RangeSegment segment in chart.Text.Runs.RangeSegments)
                {
                    segment.Geometry.Width = segment.Geometry.Width / width.Value;
                    segment.Connector.Width = segment.Connector.Width / width.Value;
                }
            }
        }

        /// <summary>
        /// Resolves every collected named style against the map first, so styles based on others
        /// see their resolved bases. The default style then rebuilds cell style 0 and xf 0; each
        /// visible named style is registered or updated, with Normal replacing slot 0 and others
        /// appended. Finally Normal is merged with cell style 0.
        /// </summary>
        private void ApplyNamedStyles(WorkbookDocument book, Dictionary<string, NamedStyle> namedStyleMap)
        {
            foreach (KeyValuePair<string, NamedStyle> pair in namedStyleMap)
            {
                pair.Value.Resolve(namedStyleMap);
            }
            StyleSheet styleSheet = book.RenderContext.Layout as StyleSheet;
            bool normalReplaced = false;
            CellFormat3 defaultFormat = null;
            foreach (KeyValuePair<string, NamedStyle> pair in namedStyleMap)
            {
                NamedStyle namedStyle = pair.Value;
                if (namedStyle.styleType == StyleScope.DefaultStyle)
                {
                    // Cell style 0 is given top vertical alignment before the default style is
                    // merged into it.
                    CellFormat3 format = styleSheet.GetCellStyle(0);
                    format.Alignment = new CellAlignment2();
                    format.Alignment.VerticalAlign = VerticalAlignment.Top;
                    format.Alignment.AppliedFlags |= CellAlignmentParts.VAlignment;
                    format.Merge(namedStyle.styleResult, true);
                    // The xf key starts locked, and each part the default style applies is linked
                    // by id: number format, font in slot 0, fill and border found or added.
                    CellStyleKey key = default(CellStyleKey);
                    key.Protection.IsLocked = true;
                    if ((namedStyle.styleResult.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode)
                    {
                        key.CellXfIndex = styleSheet.GetNumberFormatId(format.FormatCode);
                    }
                    if ((namedStyle.styleResult.AppliedFlags & StyleParts.Font) == StyleParts.Font)
                    {
                        // Slot 0 of CellStyles receives the merged font and the key points at font
                        // id 0.
                        styleSheet.CellStyles[0] = format.Font;
                        key.FontId = 0;
                    }
                    if ((namedStyle.styleResult.AppliedFlags & StyleParts.Fill) == StyleParts.Fill)
                    {
                        key.FillId = styleSheet.FindOrAddFill(format.Fill);
                    }
                    if ((namedStyle.styleResult.AppliedFlags & StyleParts.Border) == StyleParts.Border)
                    {
                        key.BorderId = styleSheet.FindOrAddBorder(format.Border);
                    }
                    // The alignment is always attached, cloned from the merged format, since the
                    // format was given a vertical alignment above.
                    key.Extensions = format.Alignment.Clone();
                    key.HasAlignment = true;
                    if ((namedStyle.styleResult.AppliedFlags & StyleParts.Protection) == StyleParts.Protection)
                    {
                        key.Protection = format.Protection;
                        key.HasProtection = true;
                    }
                    // With LastColumn at 0 the key is appended; otherwise slot 0 of CellXfs is
                    // overwritten.
                    if (styleSheet.LastColumn == 0)
                    {
                        styleSheet.AddCellXf(key);
                    }
                    else
                    {
                        styleSheet.CellXfs[0] = key;
                    }
                }
                // Named styles with a null name or the hidden prefix are not registered here.
                if (namedStyle.styleType == StyleScope.NameStyle && namedStyle.styleName != null && !namedStyle.styleName.StartsWith(HiddenNamePrefix, StringComparison.Ordinal))
                {
                    bool isNew = false;
                    // An existing record with the same name is updated in place; otherwise a new
                    // record is created and added after its flags are set.
                    FormatRecord record = styleSheet.FindNamedStyle(namedStyle.styleName, false);
                    if (record == null)
                    {
                        record = new FormatRecord();
                        record.Name = namedStyle.styleName;
                        isNew = true;
                    }
                    // Every style registered here is marked IsHidden, and a font without the
                    // scheme flag gets it set.
                    record.IsHidden = true;
                    record.Format = namedStyle.styleResult;
                    if ((record.Format.AppliedFlags & StyleParts.Font) == StyleParts.Font && (record.Format.Font.Flags & FontParts.Scheme) != FontParts.Scheme)
                    {
                        record.Format.Font.Flags |= FontParts.Scheme;
                    }
                    if (defaultFormat == null)
                    {
                        defaultFormat = styleSheet.FindBuiltinStyle(0, false).Format;
                    }
                    // The record's format is merged with the built-in style 0 format, which is
                    // fetched once and reused for later styles.
                    record.Format.Merge(defaultFormat, false);
                    StyleParts applied = namedStyle.styleResult.AppliedFlags;
                    record.ApplyBorder = (applied & StyleParts.FormatCode) == StyleParts.FormatCode;
                    record.ApplyFill = (applied & StyleParts.Font) == StyleParts.Font;
                    record.ApplyAlignment = (applied & StyleParts.Fill) == StyleParts.Fill;
                    record.ApplyFont = (applied & StyleParts.Border) == StyleParts.Border;
                    record.ApplyNumberFormat = (applied & StyleParts.Alignment) == StyleParts.Alignment;
                    record.ApplyProtection = (applied & StyleParts.Protection) == StyleParts.Protection;
                    if (isNew)
                    {
                        styleSheet.TryAddNamedStyle(record, true);
                    }
                    // Normal is merged into the existing Normal record and replaces slot 0 of
                    // StyleFormats and NamedStyles; any other style appends a style format and
                    // points its record at the last slot, StyleFormatCount - 1.
                    if ("Normal".Equals(namedStyle.styleName))
                    {
                        FormatRecord normal = styleSheet.FindNamedStyle("Normal", false);
                        normal.Format.Merge(record.Format, true);
                        record = normal;
                        CellXfKey styleFormat = styleSheet.ToStyleFormat(record);
                        styleSheet.StyleFormats[0] = styleFormat;
                        StyleRecord styleRecord = styleSheet.CreateNamedStyleRecord(record);
                        styleSheet.NamedStyles[0] = styleRecord;
                        styleSheet.NamedStyleMap["Normal"] = record;
                        normalReplaced = true;
                    }
                    else
                    {
                        CellXfKey styleFormat = styleSheet.ToStyleFormat(record);
                        styleSheet.AddStyleFormat(styleFormat);
                        StyleRecord styleRecord = styleSheet.CreateNamedStyleRecord(record);
                        styleRecord.XfId = styleSheet.StyleFormatCount - 1;
                        styleSheet.AddNamedStyleRecord(styleRecord);
                        styleSheet.NamedStyleMap[namedStyle.styleName] = record;
                    }
                }
            }
            FormatRecord normalStyle = null;
            // Normal is merged with cell style 0 last; the second argument is false when a Normal
            // style came from the JSON and true otherwise.
            if (styleSheet.NamedStyleMap.TryGetValue("Normal", out normalStyle))
            {
                normalStyle.Format.Merge(styleSheet.GetCellStyle(0), !normalReplaced);
                styleSheet.StyleFormats[0] = styleSheet.ToFormatRecord(normalStyle);
                styleSheet.NamedStyleMap["Normal"] = normalStyle;
            }
        }

        /// <summary>
        /// SumRowHeights(0, index), converted with PixelsToPoints, is the start position; offset is
        /// added only when SumRowHeights(index, 1) is positive, so an offset on a zero-height row
        /// is dropped.
        /// </summary>
        internal double GetHorizontalOffset(Worksheet3 sheet, int index, double offset)
        {
            double position = FormulaUtil.PixelsToPoints(sheet.SumRowHeights(0, index));
            if (sheet.SumRowHeights(index, 1) > 0d)
            {
                position += offset;
            }
            return position;
        }

        /// <summary>
        /// Like GetHorizontalOffset, but measured with MeasureRowHeight in screen format and with
        /// no pixel conversion.
        /// </summary>
        internal double GetVerticalOffset(Worksheet3 sheet, int index, double offset)
        {
            double position = sheet.MeasureRowHeight(ExportFormat.Screen, 0, index);
            if (sheet.MeasureRowHeight(ExportFormat.Screen, index, 1) > 0d)
            {
                position += offset;
            }
            return position;
        }

        /// <summary>
        /// Removes drawing objects without references and any defined name of the same name, then
        /// ties table-based caches to table ids and registers every cache with its table or pivot
        /// tables. Finally it creates a slicer shape for each slicer not yet on its sheet, using
        /// the layout record whose Caption matches the cache name.
        /// </summary>
        private void BuildSlicerFromCache(WorkbookDocument book, List<PageSetup2> slicerCaches, Dictionary<string, RangeMap<double>> rowSizes, Dictionary<string, RangeMap<double>> columnSizes)
        {
            if (book.DrawingObjects.Shapes != null)
            {
                // Iterating backwards keeps RemoveAt from shifting entries that have not been
                // visited yet.
                for (int i = book.DrawingObjects.Shapes.Count - 1; i >= 0; --i)
                {
                    ekp references = book.DrawingObjects.Shapes[i].og;
                    // An entry whose references collection is null or empty is removed together
                    // with a defined name that has the same name.
                    if (references == null || references.Count == 0)
                    {
                        string slicerName = book.DrawingObjects.Shapes[i].Name;
                        if (book.CalculationEngine.Workbook.Contains(slicerName))
                            book.CalculationEngine.Workbook.RemoveByName(slicerName);
                        book.DrawingObjects.Shapes.RemoveAt(i);
                    }
                }
            }

            // The first sheet whose tables contain the stored table name supplies the table id and
            // the position of the column with the stored column name.
            foreach (SlicerCache3 item in book.DrawingObjects.Shapes)
            {
                foreach (Worksheet3 sheet in book.Sheets)
                {
                    if (item.tableState != null && !string.IsNullOrEmpty(item.tableState.Key))
                    {
                        TableModel table = sheet.Tables.Tables[item.tableState.Key];
                        if (table != null)
                        {
                            item.tableState.TableId = table.UniqueId;
                            item.tableState.ColumnIndex = table.Columns[item.tableState.Label].Position;
                            break;
                        }
                    }
                }
            }

            foreach (SlicerCache3 sc in book.DrawingObjects.Shapes)
            {
                if (sc.tableState != null)
                {
                    sc.LinkedTable.AddListener(sc);
                }
                else
                {
                    foreach (PivotTable2 pTable in sc.SourceTables)
                    {
                        pTable.RegisterListener(sc);
                    }
                }
            }

            foreach (ISlicerCache cache in ((IWorkbook)book.Workbook).SlicerCaches)
            {
                PageSetup2 slicerInfo = null;
                foreach (PageSetup2 temp in slicerCaches)
                {
                    // The layout record is matched by exact, case-sensitive equality of Caption
                    // and cache name; without a match the cache's slicers get no shape here.
                    if (temp.Caption == cache.Name)
                    {
                        slicerInfo = temp;
                        break;
                    }
                }

                if (slicerInfo != null)
                {
                    foreach (IPivotWorksheetLink slicer in cache.Slicers)
                    {
                        Worksheet3 sheet = book.Sheets[slicer.Worksheet.Name];
                        // A slicer whose shape name already exists on the sheet is skipped, so no
                        // shape is created twice.
                        if (!sheet.Shapes.ShapeNames.Contains(slicer.Record.Name))
                        {
                            // A value of -1 in FirstPageNumber, Copies, PaperSize or Scale means
                            // the index is absent, and the matching margin keeps its value.
                            // MarginTop and MarginBottom become differences between end and start
                            // positions.
                            if (slicerInfo.FirstPageNumber != -1)
                                slicerInfo.MarginRight = this.GetHorizontalOffset(sheet, slicerInfo.FirstPageNumber, slicerInfo.HeaderMargin);
                            if (slicerInfo.Copies != -1)
                                slicerInfo.MarginLeft = this.GetVerticalOffset(sheet, slicerInfo.Copies, slicerInfo.FooterMargin);
                            if (slicerInfo.PaperSize != -1)
                                slicerInfo.MarginTop = this.GetHorizontalOffset(sheet, slicerInfo.PaperSize, slicerInfo.PageWidth) - slicerInfo.MarginRight;
                            if (slicerInfo.Scale != -1)
                                slicerInfo.MarginBottom = this.GetVerticalOffset(sheet, slicerInfo.Scale, slicerInfo.PageHeight) - slicerInfo.MarginLeft;
                            AxisLayout rowAxis = sheet.ColumnAxis;
                            // The copied sizes are cloned and hidden runs set to zero, so hidden
                            // rows and columns take no space when the shape bounds are computed.
                            RangeMap<double> rowMap = rowSizes[slicer.Worksheet.Name].Clone();
                            rowMap.AssignRanges(rowAxis.HiddenRuns, 0d);
                            AxisLayout columnAxis = sheet.ColumnAxis2;
                            RangeMap<double> columnMap = columnSizes[slicer.Worksheet.Name].Clone();
                            columnMap.AssignRanges(columnAxis.HiddenRuns, 0d);
                            Drawing.IShape sp = ((ShapeCollection3)(object)slicer.Worksheet.Shapes).AddGroupShapeWithBounds(slicer.Record, slicerInfo.MarginLeft, slicerInfo.MarginRight, slicerInfo.MarginBottom, slicerInfo.MarginTop, columnMap, rowMap);
                            GroupModel shapeFormat = ((SlicerShape)(object)sp).Model;
                            // The shape's lock, visibility, move and resize flags and its
                            // placement are copied from layout record members in this fixed
                            // pairing.
                            shapeFormat.Locked = slicerInfo.Draft;
                            shapeFormat.IsVisible = slicerInfo.CenterHorizontally;
                            shapeFormat.AllowMove = slicerInfo.CenterVertically;
                            shapeFormat.AllowResize = slicerInfo.BlackAndWhite;
                            sp.Placement = StyleWriter.ToPlacement(slicerInfo.PrintGridlines, slicerInfo.PrintHeadings);
                        }
                    }
                }
            }
            // Runs after the removals above, so only the remaining caches get names.
            CacheSlicerNames(book);
        }

        /// <summary>
        /// Defines a name holding #N/A for each slicer cache whose name is not yet defined.
        /// </summary>
        private void CacheSlicerNames(WorkbookDocument book)
        {
            var nameScope = book.CalculationEngine.Workbook;
            foreach (SlicerCache3 sc in book.DrawingObjects.Shapes)
            {
                if (!nameScope.Contains(sc.Name))
                {
                    nameScope.Add(sc.Name, "#N/A");
                }
            }
        }

        /// <summary>
        /// A definition goes to every list whose scope bit it carries; columns are applied first,
        /// then rows, then cells.
        /// </summary>
        private void RowColStyleNamePostProcess(WorkbookDocument book, List<StyleDefinition2> rowColStyles, Dictionary<string, NamedStyle> namedStyleMap, Dictionary<string, RunList<string>> sheetToVisual)
        {
            var rowStyle = rowColStyles.Where(s => (s.ApplyTo & StyleScope.RowStyle) == StyleScope.RowStyle).ToList();
            var colStyle = rowColStyles.Where(s => (s.ApplyTo & StyleScope.ColumnStyle) == StyleScope.ColumnStyle).ToList();
            var cellStyle = rowColStyles.Where(s => (s.ApplyTo & StyleScope.CellStyle) == StyleScope.CellStyle).ToList();
            SetRowColOrCellStyle(book, colStyle, namedStyleMap, StyleScope.ColumnStyle, sheetToVisual);
            SetRowColOrCellStyle(book, rowStyle, namedStyleMap, StyleScope.RowStyle, sheetToVisual);
            SetRowColOrCellStyle(book, cellStyle, namedStyleMap, StyleScope.CellStyle, sheetToVisual);
        }

        /// <summary>
        /// Applies each definition to its target intervals on the sheet named by Name. A visible
        /// named style sets the style name on the cells; otherwise the resolved format is set
        /// directly, followed by table-area formats, a data validation, fill overrides and a number
        /// format from the same named style.
        /// </summary>
        private void SetRowColOrCellStyle(WorkbookDocument book, List<StyleDefinition2> rowColStyles, Dictionary<string, NamedStyle> namedStyleMap, StyleScope scope, Dictionary<string, RunList<string>> sheetToVisual)
        {
            Dictionary<string, IntervalList> exportTableObjIdToLocation = new Dictionary<string, IntervalList>();
            foreach (var nameInfo in rowColStyles)
            {
                // Definitions without a sheet name are skipped.
                if (string.IsNullOrEmpty(nameInfo.Name))
                    continue;
                // First throws InvalidOperationException when no read sheet has this name.
                var sheet = _readingSheets.First(p => p.Value.Name == nameInfo.Name).Value;
                if (sheet != null)
                {
                    IntervalList loc = nameInfo.GetStyleTargets(scope);
                    // Only definitions flagged NameStyle whose display name lacks the hidden
                    // prefix are applied by name.
                    if ((nameInfo.ApplyTo & StyleScope.NameStyle) == StyleScope.NameStyle && !nameInfo.DisplayName.StartsWith(HiddenNamePrefix, StringComparison.Ordinal))
                    {
                        FormatRecord customNameCell = sheet.Workbook2.RenderContext.GetStyleByName(nameInfo.DisplayName);
                        // A style name unknown to the workbook falls back to Normal.
                        sheet.CellValues.SetCellText(loc, customNameCell == null ? "Normal" : nameInfo.DisplayName);
                    }
                    else
                    {
                        NamedStyle namedStyle;
                        if (namedStyleMap.TryGetValue(nameInfo.DisplayName, out namedStyle))
                        {
                            // The format's StyleId is pointed at the base style's format index
                            // when that index is greater than 0.
                            int index = sheet.Workbook2.RenderContext.Layout.FindStyleFormatIndex(namedStyle.basedOnName);
                            if (index > 0)
                                namedStyle.styleResult.StyleId = index;
                            sheet.CellValues.SetCellFormat(loc, namedStyle.styleResult);

                            if (nameInfo.Name != null)
                            {
                                IntervalList locations;
                                // Table ranges are collected once per sheet name and reused for
                                // the rest of this call.
                                if (!exportTableObjIdToLocation.TryGetValue(nameInfo.Name, out locations))
                                {
                                    locations = new IntervalList();
                                    foreach (TableModel item in sheet.Tables.Tables)
                                    {
                                        locations.AddRegion(item.Range);
                                    }
                                    exportTableObjIdToLocation.Add(nameInfo.Name, locations);
                                }
                                if (!locations.IsEmpty)
                                {
                                    // Where targets overlap tables, the format buffer over the
                                    // table regions is widened by the target span, and each
                                    // distinct format is cloned, cleared with ClearFields and set
                                    // again as a cell style.
                                    RangeMap3<CellFormat3> formats = sheet.Tables.GetBuffer(locations, scope != StyleScope.CellStyle, true);
                                    formats.AddSpan(loc);

                                    foreach (KeyValuePair<CellFormat3, IntervalList> lc in formats.ToDictionary())
                                    {
                                        CellFormat3 format = lc.Key.Clone();
                                        format.ClearFields();
                                        sheet.CellValues.SetCellStyle(lc.Value, format, scope != StyleScope.CellStyle, false);
                                    }
                                }
                            }

                            if (namedStyle.userData != null)
                            {
                                // An existing rule equal to the named style's validation gets the
                                // new range added; otherwise the named style's own rule receives
                                // the range and is added, so later targets of the same style
                                // extend that rule.
                                DataValidation3 exist = null;
                                foreach (DataValidation3 r in sheet.Shapes2.Rules)
                                {
                                    if (r.Equals(namedStyle.userData))
                                    {
                                        exist = r;
                                        break;
                                    }
                                }
                                if (exist == null)
                                {
                                    ((DataValidation3)namedStyle.userData).Range2 = RangeList.FromSet(loc);
                                    sheet.Shapes2.Rules.Add(namedStyle.userData as DataValidation3);
                                }
                                else
                                {
                                    FieldDefHelper.AddRange<CellRange4>(exist.Range2, RangeList.FromSet(loc));
                                }
                            }

                            // Fill overrides and number formats go to the cell, row or column
                            // store that matches the scope.
                            if (namedStyle.overrides != null)
                            {
                                if (scope == StyleScope.CellStyle)
                                {
                                    sheet.CellFills.Cells.Add(loc, namedStyle.overrides);
                                }
                                if (scope == StyleScope.RowStyle)
                                {
                                    sheet.CellFills.Rows.Add(loc, namedStyle.overrides);
                                }
                                if (scope == StyleScope.ColumnStyle)
                                {
                                    sheet.CellFills.Columns.Add(loc, namedStyle.overrides);
                                }
                            }
                            if (namedStyle.numberFormat != null)
                            {
                                if (scope == StyleScope.CellStyle)
                                {
                                    sheet.CellStyles.Cells.Add(loc, namedStyle.numberFormat);
                                }
                                if (scope == StyleScope.RowStyle)
                                {
                                    sheet.CellStyles.Rows.Add(loc, namedStyle.numberFormat);
                                }
                                if (scope == StyleScope.ColumnStyle)
                                {
                                    sheet.CellStyles.Columns.Add(loc, namedStyle.numberFormat);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each property of the sheets object, creates a sheet and lets
        /// SheetSerializer2.ReadSheet fill it and set its tab index through the ref argument.
        /// Missing indices below sheetCount get placeholder sheets, and every sheet gets a visual
        /// entry. Sheets is then rebuilt in tab-index order, with Scale set to position plus one.
        /// </summary>
        private void Read_Sheets(
            WorkbookDocument book, Newtonsoft.Json.JsonTextReader reader, Dictionary<ColumnSpec, Dictionary<string, CellSet>> saveNamedStyle, List<StyleDefinition2> rowColStyles, Dictionary<string, NamedStyle> namedStyleMap, List<PageSetup2> slicerCaches,
            List<PictureModel> pictures, List<CommentModel> comments, List<PropertyBag2> shapeAnchors, List<PropertyBag2> spillingRanges, Dictionary<string, RunList<string>> sheetToVisual,
            IList<JsonError> jsonErrors, int sheetCount, bool hasOriginFrc)
        {
            int startDepth = reader.Depth;
            int tabIndex = 0;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startDepth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    Worksheet3 sheetLayout = new Worksheet3();
                    // The sheet joins the book before ReadSheet runs; the final order is set after
                    // the loop, when Sheets is rebuilt.
                    book.Sheets.Add(sheetLayout);
                    ((IValueResolver)book.Workbook).Resolve(sheetLayout);
                    RunList<string> itemLayout = new RunList<string>();
                    Dictionary<ColumnSpec, CellSet> saveNamedStyleSheet = new Dictionary<ColumnSpec, CellSet>();
                    SheetSerializer2 formatSheetLayout = new SheetSerializer2();
                    formatSheetLayout.ExportOptions = importSettings;
                    // The proposed index is the number of sheets read so far; ReadSheet may change
                    // it, and Dictionary.Add throws if two sheets end with the same index.
                    tabIndex = _readingSheets.Count;
                    formatSheetLayout.ReadSheet(sheetLayout, reader, saveNamedStyleSheet, rowColStyles, namedStyleMap, slicerCaches, pictures,
                        comments, shapeAnchors, spillingRanges, itemLayout,
                        ref tabIndex,
                        jsonErrors,
                        hasOriginFrc);
                    _readingSheets.Add(tabIndex, sheetLayout);
                    // Sheet names must be unique among read sheets, since a repeated name makes
                    // Add throw.
                    sheetToVisual.Add(sheetLayout.Name, itemLayout);
                    // Named-style ranges are regrouped into per-style maps keyed by sheet name for
                    // FinalizeWork.
                    foreach (var item in saveNamedStyleSheet)
                    {
                        Dictionary<string, CellSet> dic;
                        if (!saveNamedStyle.TryGetValue(item.Key, out dic))
                        {
                            dic = new Dictionary<string, CellSet>();
                            saveNamedStyle.Add(item.Key, dic);
                        }
                        dic.Add(sheetLayout.Name, item.Value);
                    }
                }
            }
            // Example: sheetCount 3 with sheets at tab indices 0 and 2 creates the placeholder
            // Sheet2 at index 1.
            for (int i = 0; i < sheetCount; i++)
            {
                if (!_readingSheets.ContainsKey(i))
                {
                    int id = i + 1;
                    string name = "Sheet" + id.ToString();
                    Worksheet3 placeholder = book.InsertSheetInternal(i, id, name, true, true);
                    ((IValueResolver)book.Workbook).Resolve(placeholder);
                    _readingSheets.Add(i, placeholder);
                }
            }
            // Placeholders and any sheet without visual data get an empty list, so FinalizeWork
            // finds an entry for every sheet.
            foreach (var item in _readingSheets)
            {
                if (!sheetToVisual.ContainsKey(item.Value.Name))
                {
                    sheetToVisual.Add(item.Value.Name, new RunList<string>());
                }
            }

            // Sheets added earlier, placeholders included, are cleared from Sheets and re-added in
            // ascending tab index.
            book.Sheets.Clear();
            var collection = _readingSheets.OrderBy(p => p.Key).Select(p => p.Value).ToList();

            for (int j = 0; j < collection.Count; j++)
            {
                Worksheet3 sheetLayout = collection[j];
                sheetLayout.Scale = j + 1;
                book.Sheets.Add(sheetLayout);
            }
        }

        /// <summary>
        /// Reads the pivotCaches object, one property per cache, and registers each under its id
        /// unless IsCacheInfoOnly is set. Registered caches are added to the tracker in ascending
        /// id order, so ids 0 to n-1 from WritePivotCaches return to their old positions. A
        /// repeated id makes Dictionary.Add throw.
        /// </summary>
        private void ReadPivotCaches(Newtonsoft.Json.JsonTextReader reader, WorkbookDocument book, Dictionary<int, PivotCache2> idToPivotCache)
        {
            TableRangeTracker tracker = (TableRangeTracker)(object)book.ObjectHelper;
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    int cacheId;
                    var pivotCache = this.ReadPivotCache(reader, tracker, out cacheId);
                    if (!IsCacheInfoOnly)
                    {
                        idToPivotCache.Add(cacheId, pivotCache);
                    }
                }
            }
            List<int> cacheIdList = new List<int>(idToPivotCache.Keys);
            cacheIdList.Sort();
            foreach (int id in cacheIdList)
            {
                tracker.TrackedRanges.Add(idToPivotCache[id]);
            }
        }

        private void ReadSlicerCaches(Newtonsoft.Json.JsonTextReader reader, WorkbookDocument book)
        {
            // Caches are added straight to the book's DrawingObjects, the container that
            // WriteSlicerCaches reads from.
            SheetShapeContainer slicerCaches = (SheetShapeContainer)book.DrawingObjects;
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    SlicerCache3 cache = this.ReadSlicerCache(reader, book);
                    slicerCaches.Shapes.Add(cache);
                }
            }
        }

        /// <summary>
        /// Reads a pivot-based cache; sortState is created before reading, so it exists even when
        /// the object has no sort keys.
        /// </summary>
        private SlicerCache3 ReadSlicerCache(Newtonsoft.Json.JsonTextReader reader, WorkbookDocument book)
        {
            var sc = new SlicerCache3(book);
            sc.sortState = new SlicerSortState();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var value = reader.Value as string;
                    switch (value)
                    {
                        case "name":
                            sc.Name = reader.ReadAsString();
                            break;
                        case "sourceName":
                            sc.SourceName = reader.ReadAsString();
                            break;
                        case "sortOrder":
                            // The value is read as text and converted, so numeric and string
                            // tokens both work; 1 and 2 map to ascending and descending, and
                            // anything else keeps the default order.
                            switch (Convert.ToInt32(reader.ReadAsString()))
                            {
                                case 1:
                                    sc.sortState.SortOrder = SlicerSortOrder.Ascending;
                                    break;
                                case 2:
                                    sc.sortState.SortOrder = SlicerSortOrder.Descending;
                                    break;
                            }
                            break;
                        case "showNoDataItems":
                            // Stored negated, mirroring WriteSlicerCaches.
                            sc.isCustomized = !reader.ReadAsBoolean().Value;
                            break;
                        case "showNoDataItemsInLast":
                            sc.ShowNoDataItems = reader.ReadAsBoolean().Value;
                            break;
                        case "visuallyNoDataItems":
                            sc.ApplyFilter = reader.ReadAsBoolean().Value;
                            break;
                        case "pivotCacheId":
                            sc.sortState.CacheId = reader.ReadAsInt32().Value;
                            break;
                        case "pivotTables":
                            // Read moves onto the array so the helper's recorded depth matches its
                            // closing EndArray.
                            reader.Read();
                            this.ReadSlicerPivotTables(reader, sc.Sources);
                            break;
                        case "items":
                            reader.Read();
                            this.ReadSlicerItems(reader, sc.sortState);
                            break;
                    }
                }
            }
            return sc;
        }

        /// <summary>
        /// Appends one state per object in the items array.
        /// </summary>
        private void ReadSlicerItems(Newtonsoft.Json.JsonTextReader reader, SlicerSortState cache)
        {
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    SlicerItemState item = this.ReadSlicerItem(reader);
                    cache.ItemStates.Add(item);
                }
            }
        }

        private SlicerItemState ReadSlicerItem(Newtonsoft.Json.JsonTextReader reader)
        {
            var item = new SlicerItemState();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var value = reader.Value as string;
                    switch (value)
                    {
                        case "x":
                            item.ItemIndex = reader.ReadAsInt32().Value;
                            break;
                        case "s":
                            item.Selected = reader.ReadAsBoolean().Value;
                            break;
                        case "nd":
                            item.HasNoData = reader.ReadAsBoolean().Value;
                            break;
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Appends one source reference per object, holding a tab id and a pivot table name.
        /// </summary>
        private void ReadSlicerPivotTables(Newtonsoft.Json.JsonTextReader reader, List<SlicerSourceRef> list)
        {
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    SlicerSourceRef item = this.ReadSlicerPivotTable(reader);
                    list.Add(item);
                }
            }
        }

        private SlicerSourceRef ReadSlicerPivotTable(Newtonsoft.Json.JsonTextReader reader)
        {
            var item = new SlicerSourceRef();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var value = reader.Value as string;
                    switch (value)
                    {
                        case "tabId":
                            item.SheetIndex = reader.ReadAsInt32().Value;
                            break;
                        case "name":
                            item.TableName = reader.ReadAsString();
                            break;
                    }
                }
            }
            return item;
        }

        private void ReadTableSlicerCaches(Newtonsoft.Json.JsonTextReader reader, WorkbookDocument book)
        {
            SheetShapeContainer slicerCaches = (SheetShapeContainer)book.DrawingObjects;
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    SlicerCache3 columnCache = this.ReadTableSlicerCache(reader, book);
                    slicerCaches.Shapes.Add(columnCache);
                }
            }
        }

        /// <summary>
        /// Reads a table-based cache; the table and column names stay as text until
        /// BuildSlicerFromCache resolves them to a table id and column position.
        /// </summary>
        private SlicerCache3 ReadTableSlicerCache(Newtonsoft.Json.JsonTextReader reader, WorkbookDocument book)
        {
            var sc = new SlicerCache3(book);
            sc.tableState = new SlicerTableState();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var value = reader.Value as string;
                    switch (value)
                    {
                        case "name":
                            sc.Name = reader.ReadAsString();
                            break;
                        case "sourceName":
                            sc.SourceName = reader.ReadAsString();
                            break;
                        case "tableName":
                            sc.tableState.Key = reader.ReadAsString();
                            break;
                        case "columnName":
                            sc.tableState.Label = reader.ReadAsString();
                            break;
                        case "sortOrder":
                            switch (Convert.ToInt32(reader.ReadAsString()))
                            {
                                case 1:
                                    sc.tableState.SortOrder = SlicerSortOrder.Ascending;
                                    break;
                                case 2:
                                    sc.tableState.SortOrder = SlicerSortOrder.Descending;
                                    break;
                            }
                            break;
                        case "showNoDataItems":
                            sc.isCustomized = !reader.ReadAsBoolean().Value;
                            break;
                        case "showNoDataItemsInLast":
                            sc.ShowNoDataItems = reader.ReadAsBoolean().Value;
                            break;
                        case "visuallyNoDataItems":
                            sc.ApplyFilter = reader.ReadAsBoolean().Value;
                            break;
                    }
                }
            }
            return sc;
        }

        /// <summary>
        /// The id starts from the property name, which is the list position WritePivotCache used as
        /// key, and a cacheId key overrides it. Records are read at once when fields are already
        /// known; otherwise their JSON text is kept and parsed after the loop.
        /// </summary>
        private PivotCache2 ReadPivotCache(Newtonsoft.Json.JsonTextReader reader, TableRangeTracker tracker, out int id)
        {
            var pivotCache = new PivotCache2(tracker, null);
            // The cache is flagged as loaded as soon as it is created.
            pivotCache.isLoaded = true;
            var depth = reader.Depth;
            // Convert.ToInt32 parses the property name text, so the key 2 gives id 2 and a
            // non-numeric key throws.
            id = Convert.ToInt32(reader.Value);
            string cacheRecordsValue = null;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "cacheId":
                            reader.Read();
                            id = Convert.ToInt32(reader.Value);
                            break;
                        case "pivotCacheId":
                            pivotCache.cacheId = reader.ReadAsInt32().Value;
                            break;
                        // name, TDc and rid are consumed and ignored; ulc is skipped with
                        // SkipToEnd.
                        case "name":
                            reader.Read();
                            break;
                        case "sourceName":
                            pivotCache.tableName = reader.ReadAsString();
                            break;
                        case "sourceType":
                            // Parsed ignoring case, which accepts the camel-cased name
                            // WritePivotCache emits.
                            pivotCache.cacheState = (PivotSourceType)Enum.Parse(typeof(PivotSourceType), reader.ReadAsString(), true);
                            break;
                        case "sheet":
                            var sheetName = reader.ReadAsString();
                            // A leading = is stripped from the sheet name.
                            if (!string.IsNullOrEmpty(sheetName) && sheetName.StartsWith("="))
                            {
                                sheetName = sheetName.Substring(1);
                            }
                            pivotCache.SheetName = sheetName;
                            break;
                        case "ref":
                            // The range text is parsed by CellRange4.Parse; WritePivotCache writes
                            // it with Range.ToString.
                            pivotCache.Range = CellRange4.Parse(reader.ReadAsString());
                            break;
                        case "fields":
                            ReadFields(reader, pivotCache);
                            break;
                        case "calculatedItems":
                            ReadCalculatedItems(reader, pivotCache);
                            break;
                        case "pivotCacheRecords":
                            reader.Read();
                            // With no fields read yet, the records array is captured as text and
                            // parsed after the loop, since ReadCacheRecords needs the field count
                            // for its lookup tables.
                            if (pivotCache.Fields.Count == 0)
                            {
                                cacheRecordsValue = SheetSerializer2.ReadJsonAsString(reader, true);
                            }
                            else
                            {
                                ReadCacheRecords(reader, pivotCache);
                            }
                            break;
                        case "TDc":
                            reader.Read();
                            break;
                        case "backgroundQuery":
                            reader.Read();
                            pivotCache.saveData = Convert.ToBoolean(reader.Value);
                            break;
                        case "createdVersion":
                            reader.Read();
                            pivotCache.DefaultPageSize = Convert.ToInt32(reader.Value);
                            break;
                        case "enableRefresh":
                            reader.Read();
                            pivotCache.CanRefresh = Convert.ToBoolean(reader.Value);
                            break;
                        case "rid":
                            reader.Read();
                            break;
                        case "invalid":
                            reader.Read();
                            pivotCache.refreshOnLoad = Convert.ToBoolean(reader.Value);
                            break;
                        case "minRefreshableVersion":
                            reader.Read();
                            pivotCache.MinimumRowCount = Convert.ToInt32(reader.Value);
                            break;
                        case "missingItemsLimit":
                            reader.Read();
                            pivotCache.version = Convert.ToInt32(reader.Value);
                            break;
                        case "optimizeMemory":
                            reader.Read();
                            pivotCache.isRefreshable = Convert.ToBoolean(reader.Value);
                            break;
                        case "refreshedBy":
                            pivotCache.description = reader.ReadAsString();
                            break;
                        case "refreshedDate":
                            // DateTime.Parse reads the text WritePivotCache produced and ToOADate
                            // turns it back into an OLE Automation date.
                            pivotCache.LastRefreshTime = DateTime.Parse(reader.ReadAsString()).ToOADate();
                            break;
                        case "refreshedVersion":
                            reader.Read();
                            pivotCache.DefaultColumnLimit = Convert.ToInt32(reader.Value);
                            break;
                        case "refreshOnLoad":
                            reader.Read();
                            pivotCache.isSharedCache = Convert.ToBoolean(reader.Value);
                            break;
                        case "saveData":
                            reader.Read();
                            pivotCache.IsCompact = Convert.ToBoolean(reader.Value);
                            break;
                        case "supportAdvancedDrill":
                            reader.Read();
                            pivotCache.showDrillIndicators = Convert.ToBoolean(reader.Value);
                            break;
                        case "supportSubquery":
                            reader.Read();
                            pivotCache.autoRefresh = Convert.ToBoolean(reader.Value);
                            break;
                        case "tupleCache":
                            reader.Read();
                            pivotCache.saveSourceData = Convert.ToBoolean(reader.Value);
                            break;
                        case "upgradeOnRefresh":
                            reader.Read();
                            pivotCache.isEnabled = Convert.ToBoolean(reader.Value);
                            break;
                        case "ulc":
                            StyleWriter.SkipToEnd(reader, false);
                            break;
                        default:
                            break;
                    }
                }
            }
            if (!string.IsNullOrEmpty(cacheRecordsValue))
            {
                Newtonsoft.Json.JsonTextReader reader2 = new Newtonsoft.Json.JsonTextReader(new StringReader(cacheRecordsValue));
                // The single Read moves onto the captured array's StartArray, giving
                // ReadCacheRecords the depth of its closing token.
                reader2.Read();
                ReadCacheRecords(reader2, pivotCache);
            }
            // Items marked IsSelected in each field's Items list are indexed by field number, each
            // paired with its position.
            for (int j = 0; j < pivotCache.Fields.Count; j++)
            {
                for (int k = 0; k < pivotCache.Fields[j].Items.Count; k++)
                {
                    PivotItem2 v = pivotCache.Fields[j].Items[k];
                    if (v.IsSelected)
                    {
                        if (!pivotCache.ItemsByField.ContainsKey(j))
                        {
                            pivotCache.ItemsByField.Add(j, new List<KeyValuePair<int, PivotItem2>>());
                        }
                        pivotCache.ItemsByField[j].Add(new KeyValuePair<int, PivotItem2>(k, v));
                    }
                }
            }
            return pivotCache;
        }

        /// <summary>
        /// Rebuilds record rows and the fields' entry lists together: a per-field dictionary gives
        /// each distinct item the index of its first appearance and appends new items to that
        /// field's Entries. Example: number values 5, 7, 5 in one field give entries [5, 7] and
        /// indices 0, 1, 0.
        /// </summary>
        private void ReadCacheRecords(Newtonsoft.Json.JsonTextReader reader, PivotCache2 pivotCache)
        {
            var lookupMap = new Dictionary<PivotItem2, int>[pivotCache.Fields.Count];
            for (int i = 0; i < lookupMap.Length; i++)
            {
                lookupMap[i] = new Dictionary<PivotItem2, int>();
            }

            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                {
                    List<int> row = new List<int>();
                    int j = 0;
                    var rowDepth = reader.Depth;
                    while (reader.Read())
                    {
                        // j counts the objects of the row, one per field, because each object is
                        // consumed fully before j advances.
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && rowDepth == reader.Depth) break;
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            PivotItem2 item = new PivotItem2();
                            while (reader.Read())
                            {
                                // The first EndObject ends the item, which holds only scalar
                                // values.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                                {
                                    switch (reader.Value as string)
                                    {
                                        // type must come before value, because value is parsed
                                        // according to the kind already set.
                                        case "type":
                                            switch (reader.ReadAsString())
                                            {
                                                case "b":
                                                    item.kind = PivotAxisCode.Blank;
                                                    break;
                                                case "d":
                                                    item.kind = PivotAxisCode.Data;
                                                    break;
                                                case "e":
                                                    item.kind = PivotAxisCode.Error;
                                                    break;
                                                case "m":
                                                    item.kind = PivotAxisCode.Multi;
                                                    break;
                                                case "n":
                                                    item.kind = PivotAxisCode.None;
                                                    break;
                                                case "s":
                                                    item.kind = PivotAxisCode.Sum;
                                                    break;
                                                // For x the next two reads skip the value property
                                                // name and land on its number, which is added to the
                                                // row as a raw index; the value key is then never
                                                // seen by the switch, so x requires value to follow
                                                // type directly.
                                                case "x":
                                                    reader.Read();
                                                    reader.Read();
                                                    row.Add(Convert.ToInt32(reader.Value));
                                                    break;
                                            }
                                            break;
                                        case "value":
                                            // ReadAsString turns any scalar into text, so each
                                            // kind parses from a string; a number that fails
                                            // double.TryParse under the current culture leaves
                                            // NumberValue unchanged.
                                            reader.ReadAsString();
                                            switch (item.kind)
                                            {
                                                case PivotAxisCode.Blank:
                                                    item.BoolValue = Convert.ToBoolean(reader.Value);
                                                    break;
                                                case PivotAxisCode.Data:
                                                    item.DateValue = DateTime.Parse(reader.Value as string);
                                                    break;
                                                case PivotAxisCode.Error:
                                                    {
                                                        CalcError err;
                                                        // A text that is not a known error leaves whatever
                                                        // TryParseErrorText puts in err.
                                                        CalcErrorHelpers.TryParseErrorText(reader.Value as string, out err);
                                                        item.ErrorValue = err;
                                                        break;
                                                    }
                                                case PivotAxisCode.None:
                                                    {
                                                        double number = 0d;
                                                        if (double.TryParse(reader.Value as string, out number))
                                                        {
                                                            item.NumberValue = number;
                                                        }
                                                        break;
                                                    }
                                                case PivotAxisCode.Sum:
                                                    item.TextValue = reader.Value as string;
                                                    break;
                                            }

                                            // Values for columns beyond the field count are parsed
                                            // but not stored; dictionary key equality on
                                            // PivotItem2 decides which items count as the same
                                            // entry.
                                            if (j < lookupMap.Length)
                                            {
                                                int index;
                                                if (!lookupMap[j].TryGetValue(item, out index))
                                                {
                                                    var entries = pivotCache.Fields[j].Entries;
                                                    entries.Add(item);
                                                    index = entries.Count - 1;
                                                    lookupMap[j].Add(item, index);
                                                }
                                                row.Add(index);
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        j++;
                    }
                    // Each row is added after its closing EndArray, in JSON order.
                    pivotCache.ItemIndexTable.Groups.Add(row);
                }
            }
        }

        /// <summary>
        /// Reads the fields array, numbering fields from 0 in order. Each object ends at its first
        /// EndObject, which holds because nested values are consumed by ReadFieldGroup and
        /// ReadEntities. A field with a formula loses its entries, and fields with HasFormula also
        /// join VisibleFields.
        /// </summary>
        private void ReadFields(Newtonsoft.Json.JsonTextReader reader, PivotCache2 pivotCache)
        {
            var depth = reader.Depth;
            var i = -1;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    i++;
                    var v = new PivotField(pivotCache, i);
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) break;
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            switch (reader.Value as string)
                            {
                                case "name":
                                    v.Name = reader.ReadAsString();
                                    break;
                                case "mi":
                                    reader.Read();
                                    break;
                                case "containsNumber":
                                    // Keys whose default is false use GetValueOrDefault and keys
                                    // whose default is true use ?? true, so a JSON null gives each
                                    // its default, matching the write side, which omits defaults.
                                    v.IsFiltered = reader.ReadAsBoolean().GetValueOrDefault();
                                    break;
                                case "containsString":
                                    v.ShowHeader = reader.ReadAsBoolean() ?? true;
                                    break;
                                case "containsInteger":
                                    v.IsPageField = reader.ReadAsBoolean().GetValueOrDefault();
                                    break;
                                case "containsDate":
                                    v.IsColumnField = reader.ReadAsBoolean().GetValueOrDefault();
                                    break;
                                case "containsNonDate":
                                    v.ShowItems = reader.ReadAsBoolean() ?? true;
                                    break;
                                case "containsBlank":
                                    v.IsRowField = reader.ReadAsBoolean().GetValueOrDefault();
                                    break;
                                case "containsMixedTypes":
                                    v.IsSubtotaled = reader.ReadAsBoolean().GetValueOrDefault();
                                    break;
                                case "containsSemiMixedTypes":
                                    v.AllowDrillDown = reader.ReadAsBoolean() ?? true;
                                    break;
                                case "minValue":
                                    reader.Read();
                                    // minValue goes to MaxValue and maxValue to MinValue, the
                                    // reverse of the crossing in WriteField, so the values return
                                    // to the members they came from.
                                    v.MaxValue = Convert.ToDouble(reader.Value);
                                    break;
                                case "maxValue":
                                    reader.Read();
                                    v.MinValue = Convert.ToDouble(reader.Value);
                                    break;
                                case "minDate":
                                    // Dates are crossed the same way and parsed with
                                    // DateTime.Parse under the current culture.
                                    v.MaxDate = DateTime.Parse(reader.ReadAsString());
                                    break;
                                case "maxDate":
                                    v.MinDate = DateTime.Parse(reader.ReadAsString());
                                    break;
                                case "caption":
                                    v.Caption = reader.ReadAsString();
                                    break;
                                case "formula":
                                    var value = reader.ReadAsString();
                                    // A leading = is removed from the formula.
                                    if (value != null && value.StartsWith("="))
                                    {
                                        value = value.Substring(1);
                                    }
                                    v.Formula = value;
                                    break;
                                case "databaseField":
                                    reader.Read();
                                    v.IsVisible = Convert.ToBoolean(reader.Value);
                                    break;
                                case "hierarchy":
                                    reader.Read();
                                    v.ColumnIndex = Convert.ToInt32(reader.Value);
                                    break;
                                case "level":
                                    reader.Read();
                                    v.RowIndex = Convert.ToInt32(reader.Value);
                                    break;
                                case "mappingCount":
                                    reader.Read();
                                    v.StartIndex = Convert.ToInt32(reader.Value);
                                    break;
                                case "memberPropertyField":
                                    reader.Read();
                                    v.IsHidden = Convert.ToBoolean(reader.Value);
                                    break;
                                case "numFmtId":
                                    reader.Read();
                                    v.GroupLevel = Convert.ToInt32(reader.Value);
                                    break;
                                case "propertyName":
                                    v.DisplayName = reader.ReadAsString();
                                    break;
                                case "serverField":
                                    reader.Read();
                                    v.IsDataField = Convert.ToBoolean(reader.Value);
                                    break;
                                case "sqlType":
                                    reader.Read();
                                    v.Position = Convert.ToInt32(reader.Value);
                                    break;
                                case "uniqueList":
                                    reader.Read();
                                    v.ShowBlank = Convert.ToBoolean(reader.Value);
                                    break;
                                case "entities":
                                    // ReadEntities starts on the property name, whose depth equals
                                    // that of the array's closing token; a non-empty list marks
                                    // the field removed.
                                    v.Entries = this.ReadEntities(reader);
                                    if (v.Entries.Count > 0) v.IsRemoved = true;
                                    break;
                                case "fieldGroup":
                                    reader.Read();
                                    // Read moves onto the group's StartObject, so ReadFieldGroup
                                    // stops at the matching EndObject.
                                    v.Grouping = this.ReadFieldGroup(reader);
                                    break;
                            }
                        }
                    }
                    // A formula field keeps no entries, even if some were read.
                    if (v.Formula != null)
                    {
                        v.Entries.Clear();
                    }
                    pivotCache.Fields.Add(v);
                    if (v.HasFormula)
                        pivotCache.VisibleFields.Add(v);
                }
            }
        }

        /// <summary>
        /// Each object yields one calculated item whose formula has every single quote doubled, so
        /// 'a' becomes ''a''; the pivot area is parsed by SheetSerializer2.ReadPivotArea.
        /// </summary>
        private void ReadCalculatedItems(Newtonsoft.Json.JsonTextReader reader, PivotCache2 pivotCache)
        {
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    var v = new CellFilter(pivotCache);
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) break;
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            switch (reader.Value as string)
                            {
                                case "formula":
                                    v.escapedText = reader.ReadAsString().Replace("'", "''");
                                    break;
                                case "pivotArea":
                                    v.Filter = SheetSerializer2.ReadPivotArea(reader);
                                    break;
                            }
                        }
                    }
                    pivotCache.CalculatedItems.Add(v);
                }
            }
        }

        /// <summary>
        /// Reads one fieldGroup object up to its EndObject, the inverse of WriteFieldGroup; dates
        /// go through ConvertToDate.
        /// </summary>
        private FieldGrouping ReadFieldGroup(Newtonsoft.Json.JsonTextReader reader)
        {
            var depth = reader.Depth;
            var v = new FieldGrouping();
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "par":
                            reader.Read();
                            v.GroupCount = Convert.ToInt32(reader.Value);
                            break;
                        case "base":
                            reader.Read();
                            v.ParentIndex = Convert.ToInt32(reader.Value);
                            break;
                        case "hasRangeGroup":
                            reader.Read();
                            v.IsAuto = Convert.ToBoolean(reader.Value);
                            break;
                        case "autoStart":
                            reader.Read();
                            v.IsStartIncluded = Convert.ToBoolean(reader.Value);
                            break;
                        case "autoEnd":
                            reader.Read();
                            v.IsEndIncluded = Convert.ToBoolean(reader.Value);
                            break;
                        case "groupBy":
                            // Parsed ignoring case, which accepts the camel-cased unit names
                            // written by WriteFieldGroup.
                            v.Unit = (GroupByType)Enum.Parse(typeof(GroupByType), reader.ReadAsString(), true);
                            break;
                        case "startNum":
                            reader.Read();
                            v.MinimumValue = Convert.ToDouble(reader.Value);
                            break;
                        case "endNum":
                            reader.Read();
                            v.MaximumValue = Convert.ToDouble(reader.Value);
                            break;
                        case "startDate":
                            reader.Read();
                            v.StartDate = ConvertToDate(reader.Value);
                            break;
                        case "endDate":
                            reader.Read();
                            v.EndDate = ConvertToDate(reader.Value);
                            break;
                        case "groupInterval":
                            reader.Read();
                            v.Step = Convert.ToDouble(reader.Value);
                            break;
                        case "discreteGroup":
                            // Discrete indices are read by StyleWriter.ReadIntegerList starting
                            // from the property name.
                            v.Indices = StyleWriter.ReadIntegerList(reader);
                            break;
                        case "groupItems":
                            v.Items = this.ReadEntities(reader);
                            break;
                    }
                }
            }
            return v;
        }

        /// <summary>
        /// Numbers, whether given as text or as tokens, are milliseconds after the Unix epoch;
        /// other strings go through DateTime.Parse, and non-numeric values that are not strings
        /// give default(DateTime). Example: 86400000 gives one day after the epoch.
        /// </summary>
        private DateTime ConvertToDate(object obj)
        {
            DateTime startDate = new DateTime(1970, 1, 1);
            string str = obj as string;
            if (str != null)
            {
                double result;
                if (double.TryParse(str, out result))
                {
                    return startDate.AddMilliseconds(result);
                }
                return DateTime.Parse(str);
            }
            else
            {
                double num;
                if (double.TryParse(obj.ToString(), out num))
                {
                    return startDate.AddMilliseconds(num);
                }
                return default(DateTime);
            }
        }

        /// <summary>
        /// Reads an array of entity objects from the property name, appending each item at its
        /// closing EndObject.
        /// </summary>
        private List<PivotItem2> ReadEntities(Newtonsoft.Json.JsonTextReader reader)
        {
            var list = new List<PivotItem2>();
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    var item = new PivotItem2();
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                        {
                            list.Add(item);
                            break;
                        }
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            var value = reader.Value as string;
                            switch (value)
                            {
                                case "type":
                                    switch (reader.ReadAsString())
                                    {
                                        case "b":
                                            item.kind = PivotAxisCode.Blank;
                                            break;
                                        case "d":
                                            item.kind = PivotAxisCode.Data;
                                            break;
                                        case "e":
                                            item.kind = PivotAxisCode.Error;
                                            break;
                                        case "m":
                                            item.kind = PivotAxisCode.Multi;
                                            break;
                                        case "n":
                                            item.kind = PivotAxisCode.None;
                                            break;
                                        case "s":
                                            item.kind = PivotAxisCode.Sum;
                                            break;
                                    }
                                    break;
                                case "value":
                                    reader.Read();
                                    switch (item.kind)
                                    {
                                        case PivotAxisCode.Blank:
                                            item.BoolValue = Convert.ToBoolean(reader.Value);
                                            break;
                                        case PivotAxisCode.Data:
                                            item.DateValue = DateTime.Parse(reader.Value as string);
                                            break;
                                        case PivotAxisCode.Error:
                                            CalcError err = CalcError.None;
                                            // An error may be an object whose _calcError property
                                            // holds the text, or plain text; an unparseable value
                                            // keeps CalcError.None.
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            {
                                                while (reader.Read())
                                                {
                                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject) break;
                                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && (reader.Value as string) == "_calcError")
                                                        CalcErrorHelpers.TryParseErrorText(reader.ReadAsString(), out err);
                                                }
                                            }
                                            else
                                                CalcErrorHelpers.TryParseErrorText(reader.Value as string, out err);
                                            item.ErrorValue = err;
                                            break;
                                        case PivotAxisCode.None:
                                            item.NumberValue = Convert.ToDouble(reader.Value);
                                            break;
                                        case PivotAxisCode.Sum:
                                            item.TextValue = reader.Value as string;
                                            break;
                                    }
                                    break;
                                case "isCalculatedItem":
                                    // isCalculatedItem restores IsSelected, which WriteEntities
                                    // wrote under that key.
                                    item.IsSelected = reader.ReadAsBoolean().Value;
                                    break;
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Reads the namedStyles array; the first style with a given name wins and later duplicates
        /// are ignored.
        /// </summary>
        internal static void ReadNamedStyles(WorkbookDocument book, Newtonsoft.Json.JsonTextReader reader, Dictionary<string, NamedStyle> namedStyleMap)
        {
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    NamedStyle namedStyle = SheetSerializer2.ReadCellStyle(reader, null);
                    if (!namedStyleMap.ContainsKey(namedStyle.styleName))
                    {
                        // Each kept style is marked as a named style so ApplyNamedStyles registers
                        // it.
                        namedStyle.styleType = StyleScope.NameStyle;
                        namedStyleMap.Add(namedStyle.styleName, namedStyle);
                    }
                }
            }
        }

        /// <summary>
        /// Reads defined names into the collection, stripping a leading = from formulas. Print_Area
        /// in any case becomes the built-in print-area name: an empty formula removes it, an
        /// existing entry takes the formula re-prefixed with =, and otherwise it is added.
        /// </summary>
        internal static void ReadDefinedNames(INameCollection names, Newtonsoft.Json.JsonTextReader reader)
        {
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth == reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    ViewState2 item = new ViewState2();
                    var depth2 = reader.Depth;
                    while (reader.Read())
                    {
                        // The depth test lets the name's own closing brace end the inner loop.
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth2 == reader.Depth) break;
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            switch (reader.Value as string)
                            {
                                case "name":
                                    item.Caption = reader.ReadAsString();
                                    break;
                                case "formula":
                                    var formula = reader.ReadAsString();
                                    if (formula.StartsWith("="))
                                    {
                                        formula = formula.Substring(1);
                                    }
                                    item.Text = formula;
                                    break;
                                case "comment":
                                    item.Description = reader.ReadAsString();
                                    break;
                                case "isReadOnly":
                                    bool? v = reader.ReadAsBoolean();
                                    if (v.HasValue)
                                    {
                                        item.Hidden = v.Value;
                                    }
                                    break;
                            }
                        }
                    }
                    if (string.Equals("Print_Area", item.Caption, StringComparison.OrdinalIgnoreCase))
                    {
                        item.Caption = "_xlnm.Print_Area";
                        if (string.IsNullOrEmpty(item.Text))
                        {
                            names.RemoveByName("_xlnm.Print_Area");
                        }
                        else if (names.Contains("_xlnm.Print_Area"))
                        {
                            // The existing entry's text gets the = back before it is stored.
                            names["_xlnm.Print_Area"].Text = "=" + item.Text;
                        }
                        else
                        {
                            names.Add(item);
                        }
                    }
                    else if (!names.Any(n => n.Caption == item.Caption))
                    {
                        // Names compare by exact, case-sensitive caption.
                        names.Add(item);
                    }
                    else
                    {
                        // A caption already in use gets one underscore appended, so Rate becomes
                        // Rate_.
                        item.Caption = item.Caption + "_";
                        names.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Updates an existing name from one JSON object. A new name taken by another entry gets
        /// one underscore appended; the collection rename runs once, when the object ends, using
        /// the caption the item had on entry.
        /// </summary>
        internal static void ReadDefinedNameBody(ViewState2 item, INameCollection names, Newtonsoft.Json.JsonTextReader reader)
        {
            var oldName = item.Caption;
            var depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    if (oldName != item.Caption)
                    {
                        // 有旧名字说明发生了重命名，需要修正引用处
                        names.Rename(oldName, item.Caption, true);
                    }
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "name":
                            string newName = reader.ReadAsString();
                            // An unchanged name needs no further work.
                            if (item.Caption == newName) continue;
                            if (names.Any(r => r.Caption == newName))
                            {
                                newName = newName + "_";
                            }
                            item.Caption = newName;
                            continue;
                        case "formula":
                            var value = reader.ReadAsString();
                            // A leading = is stripped before the text is stored.
                            if (value.StartsWith("="))
                            {
                                value = value.Substring(1);
                            }
                            item.Text = value;
                            continue;
                        case "comment":
                            item.Description = reader.ReadAsString();
                            continue;
                        default:
                            continue;
                    }
                }
            }
        }
    }
}
