/*
 * Loads a workbook from a package of JSON parts. The package is opened either through
 * CurrentSession or from one in-memory JSON document that OpenArchive splits into named slices.
 * ReadWorkbook reads workbook.json first with a reader holding a new WorkbookContext. Later steps
 * take their part paths from collections on that context, such as Relations, SheetsByName and the
 * per-sheet relationship lists, and load each part through WritePart, which skips absent ones.
 * Order matters: pivot caches come before sheets, and tables, formats, comments, drawings, charts
 * and slicers follow them. IncludeStyles and IncludeFormulas gate whole groups of steps. After the
 * archive closes, tables, references, pictures, links, names and formulas are finalized.
 */
using GrapeCity.Documents.Excel.Reader;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GrapeCity.Documents.Excel
{
    internal class SjsReader
    {
        static readonly ILogger Logger = LogHelper.GetLogger<SjsReader>();

        /// <summary>
        /// Gets the registered PackageFactory as an IStreamOpener through "as", so the result is
        /// null when the factory does not implement that interface.
        /// </summary>
        public static IStreamOpener CurrentSession
        {
            get
            {
                return ApplicationContext.Services.PackageFactory as IStreamOpener;
            }
        }

        /// <summary>
        /// Fills the workbook from the stream. With fromMemory set, the stream must be a
        /// MemoryStream whose buffer is exposed, because OpenArchive calls GetBuffer(); otherwise
        /// CurrentSession opens the stream as a package for reading. Steps that need the archive
        /// run inside the using block, and everything after it works only on models already loaded.
        /// </summary>
        internal static void ReadWorkbook(WorkbookDocument workbook, Stream stream, SjsOpenOptions options, List<PictureModel> pictures, bool fromMemory = false)
        {
            // Declared outside the using block because the finishing steps after it still read the
            // context.
            WorkbookContext context = null;
            using (IPackageArchive archive = fromMemory ? OpenArchive(stream as MemoryStream) : CurrentSession.Open(stream, StreamAccessMode.Read, true))
            {
                // Sets Shapes.DefaultThemeVersion to 0 before any part is read.
                ResetShapeIds(workbook);
                context = new WorkbookContext(workbook)
                {
                    OpenOptions = options,
                    Entries = pictures
                };
                // workbook.json is read first; the steps below take their part lists from the
                // context this reader is given.
                WritePart(archive, new WorkbookPartReader()
                {
                    Workbook = context,
                }, "workbook.json");

                if (options.IncludeStyles)
                {
                    // Fills context.RelatedIds and runs before ReadSheets, where pivot tables are
                    // read with a RelatedIds map.
                    ReadPivotCaches(archive, context, workbook);
                }

                if (options.IncludeFormulas)
                {
                    ReadExternalLinks(archive, context, workbook);
                }

                if (options.IncludeStyles)
                {
                    // StyleSheetReader reads the first sheet's part, then the workbook styles and
                    // theme parts follow. ReadSheets later reads that first sheet's part again.
                    ReadStyleSheet(workbook, archive, context);

                    WritePart(archive, new StylesheetReader2(context), "styles.json");
                    WritePart(archive, new ThemePartJsonReader(workbook.RenderContext.Styles.ThemeSettings, 0), "theme.json");
                }

                // Shared strings are read whatever the options say, and before any sheet.
                WritePart(archive, new SharedStringsReader2(workbook.FormulaTable, workbook.CellFormats), "sharedStrings.json");
                ReadAttachments(archive, context);

                ReadControlProperties(workbook, archive, context);

                // sheets
                ReadSheets(workbook, archive, context);

                if (options.IncludeStyles)
                {
                    // tables
                    ReadTables(workbook, archive, context);

                    // Sheet formats are applied after tables are read and before comments,
                    // drawings and charts.
                    ApplySheetFormats(context);
                    ReadComments(workbook, archive, context);

                    ReadDrawings(workbook, archive, context);

                    // drawings
                    ReadVmlDrawings(workbook, archive, context);

                    // charts
                    ReadChartExParts(workbook, archive, context);

                    ReadChartParts(archive, context);

                    // slicer cache
                    ReadSlicerCaches(workbook, archive, context);

                    // slicer
                    ReadSlicers(archive, context);

                    // Called last in this group, after every style-gated part has been read.
                    DateOccurringRulesReader.ApplyPendingStyles(workbook, context);
                }

                ReadDocumentProperties(workbook, archive);
                // Image bytes must be read here, while the archive is still open. Each key in
                // DrawingsByKey is a part path shared by a list of ImageData. Every non-null entry
                // gets that part's bytes and a format chosen from the path's extension; for
                // example, a key ending in .png passes ".png".
                foreach (KeyValuePair<string, List<Drawing.OOModels.ImageData>> item in context.DrawingsByKey)
                {
                    var entry = archive.OpenEntry(item.Key);
                    string extension = Path.GetExtension(item.Key);
                    foreach (Drawing.OOModels.ImageData image in item.Value)
                    {
                        if (image != null)
                        {
                            image.Bytes = XmlHelper.GetPartBytes(entry, archive);
                            image.Format = ChartXmlReader.GetImageFormat(extension);
                        }
                    }
                }
            }

            // One try block covers every table of every sheet. An InvalidFormulaException
            // therefore logs a warning and leaves the remaining tables unrefreshed.
            try
            {
                foreach (Worksheet3 sheet in workbook.Sheets)
                {
                    foreach (Core.Table.TableModel table in sheet.Tables.Tables)
                    {
                        table.RefreshColumns();
                    }
                }
            }
            catch (InvalidFormulaException ex)
            {
                Logger.LogWarning(ex, "Catch InvalidFormulaException in Read() of SJSReader");
            }

            // Deferred references are resolved only after the tables have had their columns
            // refreshed.
            workbook.CalculationEngine.ResolveDeferredRefs();

            // A background image found while reading is added to every sheet at 0,0 with its
            // bitmap's pixel size, or 100 by 100 when Bitmap is null, and is given the image's
            // Layout.
            if (context?.Image?.data != null)
            {
                foreach (Worksheet3 sheet in workbook.Sheets)
                {
                    ((Drawing.PictureFormat)sheet.BackgroundPictures.AddPictureFromStream(context.Image.data, context.Image.Kind, 0, 0, (object)context.Image.Bitmap == null ? 100 : context.Image.Bitmap.PixelWidth, (object)context.Image.Bitmap == null ? 100 : context.Image.Bitmap.PixelHeight, true).PictureFormat).Layout = context.Image.Layout;
                }
            }

            WorkbookLoader.ApplyPendingLinks(workbook);
            WorkbookLoader.ClearSheetCaches(workbook);

            // Applies the name runs collected per sheet while reading.
            foreach (KeyValuePair<Worksheet3, RunList<string>> pair in context?.nameStrings)
            {
                pair.Key.CellValues.SetNames(pair.Value, false);
            }

            // Data tables are applied before pending formulas, which come last.
            WorkbookJsonSerializer.ApplyDataTables(workbook);
            WorkbookJsonSerializer.ApplyPendingFormulas(workbook);
        }

        /// <summary>
        /// The first sheet's SheetContext receives the workbook layout stylesheet as defaults. Then
        /// every sheet context's Diff is written into its cell values, and finally each hyperlink
        /// with a Format gets that format over its TargetRange. Host.Sheets must not be empty,
        /// because index 0 is read unconditionally.
        /// </summary>
        private static void ApplySheetFormats(WorkbookContext context)
        {
            string sheetName = context.Host.Sheets[0].Name;
            if (context.Layout.GetSheet(sheetName) != null)
            {
                context.Layout.GetSheet(sheetName).Diff.ApplyDefaults(context.Host.RenderContext.Layout as StyleSheet);
            }
            foreach (KeyValuePair<string, SheetContext> input in context.Layout.Sheets)
            {
                input.Value.Diff.ApplyToSheet(input.Value.SheetData.CellValues, context);
            }

            foreach (Worksheet3 sheet in context.Host.Sheets)
            {
                foreach (Hyperlink2 hyperlink in sheet.CellData2.Links)
                {
                    if (hyperlink.Format != null)
                    {
                        List<CellRange4> ranges = new List<CellRange4>
                        {
                            hyperlink.TargetRange
                        };
                        CellFormat3 format = hyperlink.Format;
                        sheet.ApplyRangeUpdate(ranges, format, true);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the first relation's sheet part with StyleSheetReader, at the path
        /// GetSheetPartPath builds. Nothing is read when Relations is null or empty.
        /// </summary>
        private static void ReadStyleSheet(WorkbookDocument workbook, IPackageArchive archive, WorkbookContext context)
        {
            RelationEntry entry = context.Relations?.FirstOrDefault();
            if(entry != null)
            {
                string filePath, sheetFileName;
                filePath = GetSheetPartPath(context, entry, out sheetFileName);
                WritePart(archive, new StyleSheetReader()
                {
                    Workbook = context,
                }, filePath);
            }
        }

        /// <summary>
        /// Scans every archive entry and strips one leading slash or backslash. Each name starting
        /// with ctrlProps is loaded, with JsonModelHelper's file name without extension as the part
        /// id.
        /// </summary>
        private static void ReadControlProperties(WorkbookDocument workbook, IPackageArchive archive, WorkbookContext context)
        {
            foreach(var item in archive.GetEntries())
            {
                var key = item.Name;
                if (key.StartsWith("/") || key.StartsWith("\\"))
                {
                    key = key.Substring(1);
                }
                if (key.StartsWith("ctrlProps"))
                {
                    var reader = new ControlPropertiesPartLoader(JsonModelHelper.GetFileNameWithoutExtension(key), context);
                    using (var stream = item.OpenStream())
                    {
                        reader.WriteTo(stream);
                    }
                }
            }
        }

        private static void ReadAttachments(IPackageArchive archive, WorkbookContext context)
        {
            foreach(var item in archive.GetEntries())
            {
                var key = item.Name;
                if (key.StartsWith("/") || key.StartsWith("\\"))
                {
                    key = key.Substring(1);
                }
                if (key.StartsWith("attachments"))
                {
                    string[] parts = key.Substring("attachments".Length + 1).Split('/', '\\');
                    if (parts.Length == 2)
                    {
                        string sheetName = parts[0];
                        List<AttachmentPart> attachmentList;
                        if(!context.LabelGroups.TryGetValue(sheetName, out attachmentList))
                        {
                            attachmentList = new List<AttachmentPart>();
                            context.LabelGroups[sheetName] = attachmentList;
                        }
                        string displayName = parts[1];
                        byte[] bytes = ControlPartWriter.ReadPartBytes(item);
                        attachmentList.Add(new AttachmentPart(displayName, bytes));
                    }
                }
            }
        }

        private static void ResetShapeIds(WorkbookDocument workbook)
        {
            workbook.Shapes.DefaultThemeVersion = 0;
        }

        /// <summary>
        /// Reads one pivot cache definition for each StringsById entry whose name is a key of
        /// SheetsByName, using one reader and one TextValue shared across all caches. RelatedIds
        /// maps each read entry's key to a running index that counts only the caches found. For
        /// example, keys 3 and 7, with 7 missing from SheetsByName, give only 3 → 0.
        /// </summary>
        private static void ReadPivotCaches(IPackageArchive archive, WorkbookContext context, WorkbookDocument workbook)
        {
            if (context.StringsById.Count <= 0)
            {
                return;
            }

            // pivot cache
            var state = new TextValue();
            var cacheReader = new PivotCacheDefinitionReader(workbook, state, context);

            var cacheIndex = 0;
            foreach (KeyValuePair<int, string> pc in context.StringsById)
            {
                if (context.SheetsByName.ContainsKey(pc.Value))
                {
                    var filePath = context.SheetsByName[pc.Value].Target;
                    filePath = JsonModelHelper.GetPrefixedFileName(filePath, "pivotCache/");
                    WritePart(archive, cacheReader, filePath);
                    context.RelatedIds.Add(pc.Key, cacheIndex++);

                    // state.Text, which was passed to the reader's constructor, is read and
                    // cleared by ReadPivotCacheRecords before the next definition.
                    ReadPivotCacheRecords(archive, cacheReader, state);
                }
            }
        }

        /// <summary>
        /// For each name in Names that is a key of SheetsByName, this creates an
        /// ExternalLinkContext around a new WorkbookDocument with this workbook's HostInfo and
        /// Culture. It adds that context to ExternalLinks, then reads externalLinks/&lt;name&gt;
        /// plus XmlNames.JsonExtension into it. The link is added even when that part is absent.
        /// </summary>
        private static void ReadExternalLinks(IPackageArchive archive, WorkbookContext context, WorkbookDocument workbook)
        {
            if (!context.OpenOptions.IncludeFormulas)
            {
                return;
            }

            if (context.Names.Count > 0)
            {
                foreach (string s in context.Names)
                {
                    if (context.SheetsByName.ContainsKey(s))
                    {
                        var filePath = "externalLinks/" + s + XmlNames.JsonExtension;
                        var externalBook = new ExternalLinkContext(new WorkbookDocument(workbook.HostInfo, workbook.Culture));
                        workbook.ExternalLinks.Add(externalBook);
                        WritePart(archive, new ExternalBookOptionReader(externalBook), filePath);
                    }
                }
            }
        }
        /// <summary>
        /// For every sheet, a ColumnAxis2 size map whose default is -1 is rebuilt with default 62:
        /// its segments are cloned out, the map is cleared, the default is set and the segments are
        /// added back. Then the Clone() results of ColumnAxis.RawSizeRuns and ColumnAxis2.SizeRuns
        /// are stored under the sheet name. Dictionary.Add throws for a key already present, so
        /// neither dictionary may already hold these names, and sheet names must differ.
        /// </summary>
        public static void CollectSheetValues(WorkbookDocument book, Dictionary<string, RangeMap<double>> columnWidths, Dictionary<string, RangeMap<double>> rowHeights)
        {
            foreach (var sheet in book.Sheets)
            {
                if (sheet.ColumnAxis2.SizeRuns.DefaultValue == -1)
                {
                    const double defaultWidth = 62;
                    RangeMap<double> widths = sheet.ColumnAxis2.SizeRuns.Clone();
                    sheet.ColumnAxis2.SizeRuns.Clear();
                    sheet.ColumnAxis2.SizeRuns.DefaultValue = defaultWidth;

                    foreach (var item in widths)
                    {
                        sheet.ColumnAxis2.SizeRuns.AddSegment(item, true);
                    }
                }

                columnWidths.Add(sheet.Name, sheet.ColumnAxis.RawSizeRuns.Clone());
                rowHeights.Add(sheet.Name, sheet.ColumnAxis2.SizeRuns.Clone());
            }
        }
        
        /// <summary>
        /// Finds the relationship whose Id equals state.Text among the shared reader's accumulated
        /// Relationships and reads that records part. It then removes the relationship so later
        /// caches cannot match it. state.Text is cleared whenever it was set, even with no matching
        /// relationship, so a stale id is not carried into the next cache.
        /// </summary>
        private static void ReadPivotCacheRecords(IPackageArchive archive, PivotCacheDefinitionReader cacheReader, TextValue state)
        {
            var id = state.Text;
            if (!string.IsNullOrEmpty(id))
            {
                var relation = cacheReader.Relationships.Find(r => r.Id == id);
                if (relation != null)
                {
                    var filePath = relation.Target;
                    filePath = JsonModelHelper.GetPrefixedFileName(filePath, "pivotCache/");
                    WritePart(archive, new PivotCacheRecordsReader(cacheReader.cacheDefinition), filePath);

                    // remove read relation
                    cacheReader.Relationships.Remove(relation);
                }

                // clear after read it.
                state.Text = null;
            }
        }
        
        /// <summary>
        /// Rebuilds the sheet list from context.Relations in order. Each sheet is added before its
        /// part is read, so Sheets.Count - 1 is its index while its entry is handled.
        /// </summary>
        private static void ReadSheets(WorkbookDocument workbook, IPackageArchive archive, WorkbookContext context)
        {
            workbook.Sheets.Clear();
            workbook.ActiveSheet2 = null;
            Worksheet3 sheet;

            foreach (var item in context.Relations)
            {
                sheet = new Worksheet3();
                workbook.Sheets.Add(sheet);
                sheet.SetSheetName(item.Label, false);
                sheet.Scale = item.Index;
                sheet.Visible = Visibility.Visible;
                sheet.SheetView.IsSelected = item.IsHidden;

                Visibility visibility;
                // Visibility stays Visible unless Path parses, case-insensitively, as a Visibility
                // name or number.
                if (Enum.TryParse<Visibility>(item.Path, true, out visibility))
                {
                    sheet.Visible = visibility;
                }

                string filePath, sheetFileName;
                filePath = GetSheetPartPath(context, item, out sheetFileName);
                var sheetReader = new SheetJsonLoader(sheet, context, sheetFileName);
                WritePart(archive, sheetReader, filePath);
                ReadPivotTables(workbook, sheet, archive, sheetReader, context);

                // The first entry whose IsHidden is true becomes the active tab, and only while
                // ActiveTab is still -1.
                if (workbook.CurrentSheetView.ActiveTab == -1 && item.IsHidden)
                {
                    workbook.CurrentSheetView.ActiveTab = workbook.Sheets.Count - 1;
                }
            }
            
            // Selection is settled after all sheets exist. Defined names from ShapeGroups are
            // applied only when formulas are included and the list is non-empty.
            WorkbookLoader.SelectActiveSheet(workbook);
            workbook.StoreSelectedSheets();
            if (context.OpenOptions.IncludeFormulas && context.ShapeGroups != null && context.ShapeGroups.Count > 0)
            {
                WorkbookLoader.ApplyDefinedNames(workbook, context.ShapeGroups);
            }
            workbook.Comments2.Extras.Remove("frc");
        }

        /// <summary>
        /// Builds the sheets/ path from the stem of the Target stored in SheetsByName for the
        /// entry's Name. For example, "worksheets/sheet1.xml" gives pos 11 and count 6, so temp is
        /// "sheet1" and the path is "sheets/sheet1.json". The Name must be a key of SheetsByName,
        /// and Target needs a "." after its last "/". With no "/", pos is 0.
        /// </summary>
        private static string GetSheetPartPath(WorkbookContext context, RelationEntry item, out string temp)
        {
            var filePath = context.SheetsByName[item.Name].Target;
            var pos = filePath.LastIndexOf('/') + 1;
            var count = filePath.LastIndexOf('.') - pos;
            temp = filePath.Substring(pos, count);
            filePath = "sheets/" + temp + ".json";
            return filePath;
        }

        /// <summary>
        /// Scans every workbook relationship and reads a slicer cache part for each one whose Type
        /// contains "slicerCache". The path uses the same stem rule under slicerCaches/.
        /// </summary>
        private static void ReadSlicerCaches(WorkbookDocument workbook, IPackageArchive archive, WorkbookContext context)
        {
            foreach (KeyValuePair<string, Relationship> input in context.SheetsByName)
            {
                Relationship relation = input.Value;
                if (relation.Type.Contains("slicerCache"))
                {
                    var filePath = relation.Target;
                    int pos = filePath.LastIndexOf('/') + 1;
                    int count = (filePath.LastIndexOf('.') - pos);
                    filePath = "slicerCaches/" + filePath.Substring(pos, count) + ".json";
                    var reader = new SlicerCachePartReader(workbook);
                    WritePart(archive, reader, filePath);
                }
            }
        }

        /// <summary>
        /// Reads table parts per sheet from context.columnSheets, with one TableReader per
        /// relationship, at "tables/" plus the target's stem plus ".json".
        /// </summary>
        private static void ReadTables(WorkbookDocument workbook, IPackageArchive archive, WorkbookContext context)
        {
            foreach (KeyValuePair<Worksheet3, List<Relationship>> input in context.columnSheets)
            {
                Worksheet3 sheet = input.Key;
                foreach (Relationship relation in input.Value)
                {
                    var filePath = relation.Target;
                    int pos = filePath.LastIndexOf('/') + 1;
                    int count = (filePath.LastIndexOf('.') - pos);
                    filePath = "tables/" + filePath.Substring(pos, count) + ".json";
                    var reader = new TableReader(sheet, context);
                    WritePart(archive, reader, filePath);
                }
            }
        }

        /// <summary>
        /// Slicer parts come from context.commentSheets and are read with a SlicerPartReader for
        /// the owning sheet.
        /// </summary>
        private static void ReadSlicers(IPackageArchive archive, WorkbookContext context)
        {
            foreach (KeyValuePair<Worksheet3, List<Relationship>> input in context.commentSheets)
            {
                Worksheet3 sheet = input.Key;
                foreach (Relationship relation in input.Value)
                {
                    var filePath = relation.Target;
                    int pos = filePath.LastIndexOf('/') + 1;
                    int count = (filePath.LastIndexOf('.') - pos);
                    filePath = "slicers/" + filePath.Substring(pos, count) + ".json";
                    var reader = new SlicerPartReader(sheet);
                    WritePart(archive, reader, filePath);
                }
            }
        }

        /// <summary>
        /// Drawing parts come from context.rowSheets. Like VML drawings they resolve under
        /// drawings/, so the path depends only on the target's stem.
        /// </summary>
        private static void ReadDrawings(WorkbookDocument workbook, IPackageArchive archive, WorkbookContext context)
        {
            foreach (KeyValuePair<Worksheet3, List<Relationship>> input in context.rowSheets)
            {
                Worksheet3 sheet = input.Key;
                foreach (Relationship relation in input.Value)
                {
                    var filePath = relation.Target;
                    int pos = filePath.LastIndexOf('/') + 1;
                    int count = (filePath.LastIndexOf('.') - pos);
                    filePath = "drawings/" + filePath.Substring(pos, count) + ".json";
                    var reader = new DrawingPartLoader(sheet, context);
                    WritePart(archive, reader, filePath);
                }
            }
        }

        /// <summary>
        /// VML drawing relationships come from context.mergeSheets and use the same drawings/
        /// folder as ReadDrawings. For example, "../drawings/vmlDrawing1.vml" becomes
        /// "drawings/vmlDrawing1.json".
        /// </summary>
        private static void ReadVmlDrawings(WorkbookDocument workbook, IPackageArchive archive, WorkbookContext context)
        {
            foreach (KeyValuePair<Worksheet3, List<Relationship>> input in context.mergeSheets)
            {
                Worksheet3 sheet = input.Key;
                foreach (Relationship relation in input.Value)
                {
                    var filePath = relation.Target;
                    int pos = filePath.LastIndexOf('/') + 1;
                    int count = (filePath.LastIndexOf('.') - pos);
                    filePath = "drawings/" + filePath.Substring(pos, count) + ".json";
                    var reader = new VmlDrawingReader(sheet, context);
                    WritePart(archive, reader, filePath);
                }
            }
        }

        /// <summary>
        /// Comment parts from context.tableSheets resolve to the stem plus ".json" with no folder.
        /// For example, "../comments1.xml" becomes "comments1.json".
        /// </summary>
        private static void ReadComments(WorkbookDocument workbook, IPackageArchive archive, WorkbookContext context)
        {
            foreach (KeyValuePair<Worksheet3, List<Relationship>> input in context.tableSheets)
            {
                Worksheet3 sheet = input.Key;
                foreach (Relationship relation in input.Value)
                {
                    var filePath = relation.Target;
                    int pos = filePath.LastIndexOf('/') + 1;
                    int count = (filePath.LastIndexOf('.') - pos);
                    filePath = filePath.Substring(pos, count) + ".json";
                    var reader = new CommentsPartLoader(sheet, context);
                    WritePart(archive, reader, filePath);
                }
            }
        }

        /// <summary>
        /// Reads each chart in context.shapeMap that has a relationship, from "charts/" plus the
        /// target's stem. Entries with a null relationship are skipped.
        /// </summary>
        private static void ReadChartExParts(WorkbookDocument workbook, IPackageArchive archive, WorkbookContext context)
        {
            foreach (KeyValuePair<Drawing.OOModels.ChartSeriesBinding, Relationship> input in context.shapeMap)
            {
                var chart = input.Key;
                var relation = input.Value;
                if (relation != null)
                {
                    var filePath = relation.Target;
                    int pos = filePath.LastIndexOf('/') + 1;
                    int count = (filePath.LastIndexOf('.') - pos);
                    filePath = "charts/" + filePath.Substring(pos, count) + ".json";
                    var reader = new ChartExReader(chart, context);
                    WritePart(archive, reader, filePath);
                }
            }
        }

        /// <summary>
        /// Charts in shapeMapSecondary are read with ChartModelReader. Their path comes from
        /// GetPrefixedFileName with charts/, not from the stem rule used for ChartExReader.
        /// </summary>
        private static void ReadChartParts(IPackageArchive archive, WorkbookContext context)
        {
            foreach (KeyValuePair<Drawing.OOModels.ChartSeriesBinding, Relationship> input in context.shapeMapSecondary)
            {
                var chart = input.Key;
                var relation = input.Value;
                if (relation != null)
                {
                    var filePath = relation.Target;
                    filePath = JsonModelHelper.GetPrefixedFileName(filePath, "charts/");
                    var reader = new ChartModelReader(chart, context);
                    WritePart(archive, reader, filePath);
                }
            }
        }

        /// <summary>
        /// One PivotTableReader is shared by all of a sheet's pivot table parts. Of the sheet's
        /// relationships, only the pivotTable type reads anything, and only with IncludeStyles. The
        /// other listed types and any unlisted type fall through with no effect.
        /// </summary>
        private static void ReadPivotTables(WorkbookDocument workbook, Worksheet3 sheet, IPackageArchive archive, SheetJsonLoader sheetReader, WorkbookContext context)
        {
            var pivotReader = new PivotTableReader(workbook, sheet, sheetReader.Workbook.RelatedIds, context);

            foreach (Relationship relation in sheetReader.Relationships)
            {
                string filePath = null;
                switch (relation.Type)
                {
                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotTable":
                        if (context.OpenOptions.IncludeStyles)
                        {
                            filePath = relation.Target;
                            filePath = JsonModelHelper.GetPrefixedFileName(filePath, "pivotTables/");
                            WritePart(archive, pivotReader, filePath);
                        }
                        break;
                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing":
                        break;
                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing":
                        break;
                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/package":
                        break;
                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments":
                        break;
                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp":
                        break;
                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/printerSettings":
                        break;
                    case "http://schemas.microsoft.com/office/2017/10/relationships/threadedComment":
                        break;
                    case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject":
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the app, core and custom property parts at fixed paths, and skips each one that is
        /// missing.
        /// </summary>
        private static void ReadDocumentProperties(WorkbookDocument workbook, IPackageArchive archive)
        {
            // App
            WritePart(archive, new AppPropertiesPartLoader(workbook), "docProps/docPropsApp.json");

            // Core
            WritePart(archive, new CorePropertiesPartLoader(workbook), "docProps/docPropsCore.json");

            // Custom
            WritePart(archive, new CustomPropertiesPartLoader(workbook), "docProps/docPropsCustom.json");
        }

        /// <summary>
        /// Opens the entry at filePath and feeds its stream to the reader. An entry for which
        /// OpenEntry returns null is skipped silently, which is how optional parts are handled
        /// throughout.
        /// </summary>
        internal static void WritePart(IPackageArchive archive, IExcelStreamWriter reader, string filePath)
        {
            IPackageEntry relation = archive.OpenEntry(filePath);
            if (relation != null)
            {
                reader.WriteTo(relation.OpenStream());
            }
        }

        /// <summary>
        /// Indexes one in-memory JSON document as a package, keeping each entry as a window into
        /// the document buffer. Each depth-1 property becomes entries. A name in pathSet is a
        /// folder, and its child properties become "&lt;folder&gt;/&lt;child&gt;.json". Children of
        /// "media" are base64-decoded into "media/&lt;child&gt;" byte entries, and any other name
        /// becomes "&lt;name&gt;.json". For example, {"workbook":{...},"sheets":{"sheet1":{...}}}
        /// yields workbook.json and sheets/sheet1.json, which match the paths ReadWorkbook asks
        /// for.
        /// </summary>
        internal static IPackageArchive OpenArchive(MemoryStream ms)
        {
            var pathSet = new HashSet<string>{"sheets", "tables", "pivotTables", "pivotCache", "docProps", "slicerCaches", "slicers", "drawings", "charts", "ctrlProps"};
            var package = new MemoryPackage(ms.GetBuffer());
            // The reader covers only the first ms.Length bytes, since GetBuffer can return a
            // larger array. BytesConsumed therefore counts from buffer offset 0 and is used
            // directly as a slice offset.
            var jsonReader = new Utf8JsonReader(ms.GetBuffer().AsSpan(0, (int)ms.Length));
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonTokenType.PropertyName && jsonReader.CurrentDepth == 1)
                {
                    var path = jsonReader.GetString();
                    if (pathSet.Contains(path))
                    {
                        // Utf8JsonReader is a struct passed by value, so this call does not move
                        // jsonReader. The loop here then walks through the folder's contents
                        // itself, and its depth-1 test keeps nested names from being treated as
                        // top-level.
                        AddFolderEntries(path, jsonReader, package);
                    }
                    else if (path == "media")
                    {
                        AddMediaEntries(path, jsonReader, package);
                    }
                    else
                    {
                        // The slice starts just after the property name and ends where Skip leaves
                        // the reader, at the end of the value. The checked casts throw
                        // OverflowException past int range.
                        var start = jsonReader.BytesConsumed;
                        jsonReader.Skip();
                        package.AddSliceEntry(path + ".json",checked((int)start),checked((int)(jsonReader.BytesConsumed - start)));
                    }
                }
            }

            return package;
        }

        /// <summary>
        /// Works on its own copy of the reader. A folder whose value is not an object adds nothing.
        /// Otherwise each depth-2 property becomes a slice entry, and the loop stops when the depth
        /// falls back to 1 at the folder's closing brace.
        /// </summary>
        private static void AddFolderEntries(string folder, Utf8JsonReader jsonReader, MemoryPackage package)
        {
            jsonReader.Read();
            if (jsonReader.TokenType != JsonTokenType.StartObject)
            {
                jsonReader.Skip();
                return;
            }

            while (jsonReader.Read() && jsonReader.CurrentDepth > 1)
            {
                if (jsonReader.TokenType == JsonTokenType.PropertyName && jsonReader.CurrentDepth == 2)
                {
                    var name = jsonReader.GetString();
                    var start = jsonReader.BytesConsumed;
                    jsonReader.Skip();
                    package.AddSliceEntry(folder + "/" + name + ".json", checked((int)start), checked((int)(jsonReader.BytesConsumed - start)));
                }
            }
        }

        /// <summary>
        /// Reads each depth-2 property's value. A string is decoded from base64 into a new array
        /// and kept as an entry named without a .json suffix, such as media/image1.png. Other value
        /// kinds are passed over.
        /// </summary>
        private static void AddMediaEntries(string folder, Utf8JsonReader jsonReader, MemoryPackage package)
        {
            jsonReader.Read();
            if (jsonReader.TokenType != JsonTokenType.StartObject)
            {
                jsonReader.Skip();
                return;
            }

            while (jsonReader.Read() && jsonReader.CurrentDepth > 1)
            {
                if (jsonReader.TokenType == JsonTokenType.PropertyName && jsonReader.CurrentDepth == 2)
                {
                    var name = jsonReader.GetString();
                    jsonReader.Read();
                    if (jsonReader.TokenType == JsonTokenType.String)
                    {
                        // Throws FormatException when the string is not valid base64.
                        var bytes = Convert.FromBase64String(jsonReader.GetString());
                        package.AddBytesEntry(folder + "/" + name, bytes, 0, bytes.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Archive over in-memory entries. The list keeps insertion order for GetEntries, the
        /// dictionary serves OpenEntry, and cache is the document buffer that slice entries point
        /// into.
        /// </summary>
        internal class MemoryPackage : IPackageArchive
        {
            readonly Dictionary<string, IPackageEntry> entriesByPath = new Dictionary<string, IPackageEntry>();
            readonly List<IPackageEntry> entries = new List<IPackageEntry>();
            byte[] cache;

            public MemoryPackage(byte[] cacheBuffer)
            {
                cache = cacheBuffer;
            }

            /// <summary>
            /// Dictionary.Add throws ArgumentException for a path already added, so a repeated name
            /// in the document stops the load.
            /// </summary>
            internal void AddEntry(string path, IPackageEntry file)
            {
                entries.Add(file);
                entriesByPath.Add(path, file);
            }

            internal void AddBytesEntry(string path, byte[] buffer, int offset, int count)
            {
                var file = new PackagePart2(path, buffer,offset,count);
                AddEntry(path, file);
            }

            internal void AddSliceEntry(string path, int offset, int count)
            {
                var file = new PackagePart2(path, cache, offset, count);
                AddEntry(path, file);
            }

            public IPackageEntry GetEntry(string path)
            {
                return null;
            }

            public void Dispose()
            {
            }

            public IEnumerable<IPackageEntry> GetEntries()
            {
                return entries.AsEnumerable();
            }

            /// <summary>
            /// Returns null for unknown paths, which WritePart treats as an absent part.
            /// </summary>
            public IPackageEntry OpenEntry(string path)
            {
                if (entriesByPath.TryGetValue(path, out var file))
                {
                    return file;
                }

                return null;
            }
        }

        /// <summary>
        /// Entry over a window of a byte array, which is either the shared document buffer or a
        /// decoded media array.
        /// </summary>
        internal class PackagePart2 : IPackageEntry
        {
            private string path;
            private byte[] buffer;
            private int offset;
            private int count;

            internal PackagePart2(string path, byte[] buffer, int offset, int count)
            {
                this.path = path;
                this.buffer = buffer;
                this.offset = offset;
                this.count = count;
            }

            public string Name => path;

            public long Size => count;

            /// <summary>
            /// Each call returns a new stream positioned at the start of the same window, so the
            /// part can be opened more than once. The MemoryStream constructor does not copy the
            /// bytes.
            /// </summary>
            public Stream OpenStream()
            {
                return new MemoryStream(buffer, offset, count);
            }
        }
    }
}
