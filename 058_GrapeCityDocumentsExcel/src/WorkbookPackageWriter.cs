/*
 * Saves a workbook either as a package of zip entries or as a single JSON document. Both paths run
 * through RunWithSaveState, then CreateParts, which prepares the workbook and builds a tree of
 * PackageEntry nodes with one WriteContext shared by every part writer. Zip output turns the tree
 * into slash-separated entry names. JSON output first splits slash-containing names into nested
 * entries, merges entries that share a name, and then writes each level as a JSON object. Which
 * groups of parts are added depends on the IncludeStyles and IncludeFormulas save options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Forms;
using GrapeCity.Documents.SolvoVio;


namespace GrapeCity.Documents.Excel
{
    class WorkbookPackageWriter
    {
        /// <summary>
        /// The as cast yields null when the registered factory does not implement IStreamOpener,
        /// and SaveWorkbookZip would then fail when it calls Open.
        /// </summary>
        public static IStreamOpener CurrentPackage
        {
            get
            {
                return ApplicationContext.Services.PackageFactory as IStreamOpener;
            }
        }

        /// <summary>
        /// Exporting a loaded workbook saves an empty copy holding only the summary sheet (as the xlsx
        /// save does in that state), so the source is never changed. Otherwise a
        /// summary sheet is appended to the source, and the finally block puts back the active
        /// sheet and the selected names and removes the last sheet, even if the handler throws.
        /// </summary>
        private static void RunWithSaveState(WorkbookDocument source, Action<WorkbookDocument> handler)
        {
            // Outside of export the handler works on the workbook directly, with no summary sheet
            // and nothing to restore.
            if (!source.IsExporting)
            {
                handler(source);
                return;
            }

            if (source.IsLoaded)
            {
                var clonedContext = source.CloneEmpty();
                clonedContext.InsertSummarySheet(true);
                handler(clonedContext);
                return;
            }

            var backupSheet = source.ActiveSheet2;
            // The names are copied into a new set because the live collection is cleared and
            // refilled in the finally block; the set ignores case, so names differing only in case
            // are restored once.
            var backupExternalLinks = new HashSet<string>(source.SelectedSheetNames, StringComparer.OrdinalIgnoreCase);

            source.InsertSummarySheet(false);
            try
            {
                handler(source);
            }
            finally
            {
                source.ActiveSheet2 = backupSheet;
                source.SelectedSheetNames.Clear();
                foreach (var name in backupExternalLinks)
                {
                    source.SelectedSheetNames.Add(name);
                }
                // This assumes the summary sheet is still the last sheet when the handler returns,
                // since that is where it was appended.
                source.Sheets.RemoveAt(source.Sheets.Count - 1);
            }
        }

        public static void SaveWorkbookZip(WorkbookDocument source, Stream target, SjsSaveOptions options)
        {
            RunWithSaveState(source, context =>
            {
                List<PackageEntry> parts = CreateParts(context, options);
                // Zip names keep their slashes, so nested entries become folders and names such as
                // "attachments/Sheet1/a.png" are written as they stand.
                using (var writer = CurrentPackage.Open(target, StreamAccessMode.Create, true))
                    WriteZipParts(parts, writer, "");
            });
        }

        public static void SaveWorkbookJson(WorkbookDocument source, Stream target, SjsSaveOptions options)
        {
            RunWithSaveState(source, context =>
            {
                List<PackageEntry> parts = CreateParts(context, options);
                // Splitting must come before merging: splitting creates one top-level entry per
                // slashed name, and merging then folds those same-named entries together.
                SplitNestedParts(parts);
                MergeDuplicateParts(parts);
                using (var jsonWriter = WriterFactory.Create(target))
                    WriteJsonParts(parts, jsonWriter);
            });
        }

        /// <summary>
        /// Turns every slashed name into a chain of nested entries. Example:
        /// "attachments/Sheet1/a.png" adds "attachments", which holds "Sheet1", which holds
        /// "a.png"; the original entry's children move to the innermost node and the original entry
        /// is removed. The loop runs backwards, so entries appended during the loop are never
        /// revisited. The collected indexes are therefore in descending order, and removing them in
        /// that order leaves the remaining indexes valid. The method then recurses into the
        /// children.
        /// </summary>
        private static void SplitNestedParts(List<PackageEntry> parts)
        {
            if (parts == null)
            {
                return;
            }

            var forSplit = new List<int>();
            for (int i = parts.Count - 1; i >= 0; i--)
            {
                var part = parts[i];
                if (part.Name.Contains("/"))
                {
                    // split.
                    forSplit.Add(i);
                    var split = part.Name.Split('/');
                    var childPart = new PackageEntry(split[0], new List<PackageEntry>());
                    parts.Add(childPart);
                    for (int j = 1; j < split.Length; j++)
                    {
                        var child = new PackageEntry(split[j], new List<PackageEntry>());
                        childPart.Children.Add(child);
                        childPart = child;
                    }

                    childPart.Children.AddRange(part.Children);
                }
            }

            foreach (var v in forSplit)
            {
                parts.RemoveAt(v);
            }

            foreach (var part in parts)
            {
                SplitNestedParts(part.Children);
            }
        }

        /// <summary>
        /// Keeps the first entry for each name, using case-sensitive dictionary keys, and appends
        /// the children of each later duplicate to it. Example: two split "attachments" entries
        /// become one entry holding both sheets' folders. Duplicates are removed from the highest
        /// index down so earlier indexes stay valid, and then each level below is merged the same
        /// way.
        /// </summary>
        private static void MergeDuplicateParts(List<PackageEntry> parts)
        {
            if (parts == null)
            {
                return;
            }

            var added = new Dictionary<string, PackageEntry>();
            var removed = new List<int>();
            for (int i = 0; i < parts.Count; i++)
            {
                var part = parts[i];
                PackageEntry existing;
                if (!added.TryGetValue(part.Name, out existing))
                {
                    added.Add(part.Name, part);
                }
                else
                {
                    existing.Children.AddRange(part.Children);
                    removed.Add(i);
                }
            }

            for (int i = removed.Count - 1; i >= 0; i--)
            {
                parts.RemoveAt(removed[i]);
            }

            foreach (var part in parts)
            {
                MergeDuplicateParts(part.Children);
            }
        }

        /// <summary>
        /// Do before all.
        /// </summary>
        /// <param name="book"></param>
        public static void PrepareWorkbook(WorkbookDocument book)
        {
            book.CleanupExternalLinks();
            book.SetAutoCalc(true);
            book.ReloadSheets();
            // Threaded comment anchors are refreshed before RefreshShapes runs over all shapes.
            RefreshThreadedCommentShapes(book);
            book.RefreshShapes();
            PrepareRenderContext(book);
            // Reads each sheet's cell values last, after the reload and refresh steps above.
            TouchSheetCellValues(book);
        }

        static void RefreshThreadedCommentShapes(WorkbookDocument book)
        {
            var sheets = book.EnumerateSheets(false);
            foreach (var sheet in sheets)
            {
                foreach (Drawing.ShapeBase shape in sheet.Shapes)
                {
                    if (shape is Drawing.ThreadedCommentShape)
                    {
                        shape.RefreshAnchors();
                    }
                }
            }
        }

        /// <summary>
        /// Only the getter of Owner3 matters here; its value is discarded. Table columns and sheet
        /// comment columns are both read on every sheet.
        /// </summary>
        private static void EnsureFilterColumns(WorkbookDocument book)
        {
            foreach (var sheet in book.Sheets)
            {
                foreach (var table in sheet.Tables.Tables)
                {
                    foreach (var column in table.CellFormats.Columns)
                    {
                        _ = column.Owner3;
                    }
                }

                foreach (var column in sheet.SheetComments.Columns)
                {
                    _ = column.Owner3;
                }
            }
        }

        /// <summary>
        /// Part groups are added in a fixed order, and all writers share one WriteContext. Parts
        /// that read context collections, such as attachments, media and charts, are added after
        /// the sheet and drawing parts, so they see what is already in the context at that point.
        /// </summary>
        private static List<PackageEntry> CreateParts(WorkbookDocument author, SjsSaveOptions options)
        {
            PrepareWorkbook(author);
            var optimizationContext = new WriteContext() { SaveOptions2 = options };
            EnsureFilterColumns(author);

            var parts = new List<PackageEntry>();

            parts.Add(new PackageEntry("workbook", new WorkbookPartWriter(author, optimizationContext)));
            parts.Add(new PackageEntry("theme", new ThemePartWriter(author.RenderContext.Styles.ThemeSettings)));
            parts.Add(new PackageEntry("styles", new StylesheetWriter(author, optimizationContext)));
            if (options.IncludeStyles)
            {
                // Must be set before AddVmlDrawings, which passes it to BuildSheetVmlPart; without
                // IncludeStyles it stays null.
                optimizationContext.DrawingState2 = new Drawing.StyleRegistry();
                // VML runs before AddDrawings, so it usually creates the "drawings" group.
                // AddDrawings then adds a second entry with the same name, which the JSON path
                // merges and the zip path writes into the same folder.
                AddVmlDrawings(author, optimizationContext, parts);
                AddDrawings(author, optimizationContext, parts);
            }
            AddSheets(author, optimizationContext, parts);
            parts.Add(new PackageEntry("sharedStrings", new CellStringWriter(author)));
            AddControlProperties(author, parts);

            if (options.IncludeStyles)
            {
                AddPivotTables(author, parts, optimizationContext);
                AddComments(author, optimizationContext, parts);
                AddTables(author, parts, optimizationContext);
                AddSlicers(author, optimizationContext, parts);
                AddMedia(author, optimizationContext, parts);
                AddAttachments(optimizationContext, parts);
                AddCharts(author, optimizationContext, parts);
            }

            AddDocProps(author, parts);

            if (options.IncludeFormulas)
            {
                // External links are written only when formulas are included, since their
                // reference ids are numbered after the sheets.
                AddExternalLinks(author, parts);
            }

            return parts;
        }


        /// <summary>
        /// Each attachment becomes a slashed name with an empty content type. Example: sheet "Data"
        /// with file "x.bin" gives "attachments/Data/x.bin", which the JSON path splits into nested
        /// entries.
        /// </summary>
        private static void AddAttachments(WriteContext key, List<PackageEntry> parts)
        {
            foreach (var dir in key.Attachments)
            {
                foreach (var file in dir.Parts)
                {
                    var part = new PackageEntry($"attachments/{dir.SheetName}/{file.Name}", new MediaPart(file.Data), string.Empty);
                    parts.Add(part);
                }
            }
        }

        /// <summary>
        /// Numbering runs across all sheets and counts only links that have a control state.
        /// Example: three links where the second has none give ctrlProp1 and ctrlProp2 with no gap.
        /// The group is added only when at least one exists.
        /// </summary>
        static void AddControlProperties(WorkbookDocument author, List<PackageEntry> parts)
        {
            var list = new List<PackageEntry>();
            int i = 1;
            foreach (var sheet in author.EnumerateSheets(false))
            {
                foreach (var prop in sheet.Events.ControlLinks)
                {
                    if (prop.ControlState != null)
                    {
                        list.Add(new PackageEntry("ctrlProp" + i, new FormControlWriter("ctrlProp" + i, prop.ControlState)));
                        i++;
                    }
                }
            }
            if (list.Count > 0)
            {
                parts.Add(new PackageEntry("ctrlProps", list));
            }
        }

        /// <summary>
        /// An entry holding a Part is written as a single zip entry named folder + name + content
        /// type, even if it also has children. Otherwise its children are written under "name/".
        /// </summary>
        static void WriteZipParts(List<PackageEntry> parts, IPackageArchive writer, string baseFolder)
        {
            foreach (var part in parts)
            {
                if (part.Part != null)
                {
                    WriteEntry(writer, part.Part, $"{baseFolder}{part.Name}{part.ContentType}");
                }
                else if (part.Children != null)
                {
                    WriteZipParts(part.Children, writer, $"{baseFolder}{part.Name}/");
                }
            }
        }

        /// <summary>
        /// Every level opens its own JSON object, and each entry becomes a property. Binary parts
        /// are inserted as raw text from RenderText, text parts write through the same JSON writer,
        /// and child lists become nested objects.
        /// </summary>
        static void WriteJsonParts(List<PackageEntry> parts, XmlWriterBase jsonWriter)
        {
            jsonWriter.WriteStartElement();
            foreach (var part in parts)
            {
                jsonWriter.WriteStartPart(part.Name);
                if (part.Part != null)
                {
                    if (part.Part.IsBinary)
                    {
                        jsonWriter.WriteRawValue2(part.Part.RenderText());
                    }
                    else
                    {
                        part.Part.WriteXml(jsonWriter);
                    }
                }
                else if (part.Children != null)
                {
                    WriteJsonParts(part.Children, jsonWriter);
                }
            }
            jsonWriter.WriteEndElement();
        }

        private static void AddSheets(WorkbookDocument author, WriteContext key, List<PackageEntry> parts)
        {
            // A single SheetDefaults instance is shared by every sheet writer, so state it
            // collects carries from one sheet to the next.
            var shareStrings = new SheetDefaults();
            var list = new List<PackageEntry>();
            var i = 0;
            foreach (var sheet in author.EnumerateSheets(false))
            {
                // Sheets are named sheet1, sheet2 and so on in EnumerateSheets(false) order,
                // regardless of their display names.
                var path = $"sheet{(i + 1).ToString()}";
                list.Add(new PackageEntry(path, new WorksheetPartWriter(author, sheet, shareStrings, key, path)));
                i++;
            }
            if (list.Count != 0)
            {
                parts.Add(new PackageEntry("sheets", list));
            }
        }

        private static void AddTables(WorkbookDocument author, List<PackageEntry> parts, WriteContext key)
        {
            // Table numbers continue across sheets. Example: two tables on the first sheet and one
            // on the second give table1, table2 and table3.
            int num = 0;
            var list = new List<PackageEntry>();
            foreach (var sheet in author.EnumerateSheets(false))
            {
                foreach (var cachedTable in ((Worksheet3)sheet).Tables.Tables)
                {
                    num++;
                    list.Add(new PackageEntry($"table{num.ToString()}", new TablePartWriter(cachedTable, key)));
                }
            }
            if (list.Count != 0)
            {
                parts.Add(new PackageEntry("tables", list));
            }
        }

        private static void AddPivotTables(WorkbookDocument author, List<PackageEntry> parts, WriteContext key)
        {
            int i = 1;
            var cacheList = new List<PackageEntry>();
            foreach (var v in ((TableRangeTracker)author.ObjectHelper).TrackedRanges)
            {
                cacheList.Add(new PackageEntry($"pivotCacheDefinition{i.ToString()}", new PivotCacheDefinitionWriter(v, i, key)));
                // The post-increment sits on the second entry, so each cache definition and its
                // records share a number, such as pivotCacheDefinition1 with pivotCacheRecords1.
                cacheList.Add(new PackageEntry($"pivotCacheRecords{(i++).ToString()}", new PivotCacheRecordsWriter(v, key)));
            }
            if (cacheList.Count > 0)
            {
                parts.Add(new PackageEntry("pivotCache", cacheList));
            }

            int j = 1;
            var tableList = new List<PackageEntry>();
            foreach (var sheet in author.EnumerateSheets(false))
            {
                foreach (PivotTable2 item in ((PivotTableManager)sheet.DataTables).Tables)
                {
                    var table = item;
                    // When a snapshot is active, the snapshot is written in place of the live
                    // pivot table.
                    if (item.IsSnapshotActive)
                        table = table.Snapshot;
                    tableList.Add(new PackageEntry($"pivotTable{(j++).ToString()}", new PivotTableDefinitionPart(table, author, key)));
                }
            }
            if (tableList.Count > 0)
            {
                parts.Add(new PackageEntry("pivotTables", tableList));
            }
        }

        private static void AddDocProps(WorkbookDocument author, List<PackageEntry> parts)
        {
            var list = new List<PackageEntry>();
            // The app and core parts are added on the same condition, so they are written together
            // or not at all; the custom part depends only on custom properties.
            if (author.BuiltInDocumentProperties.Count > 0)
            {
                list.Add(new PackageEntry("docPropsApp", new DocPropsAppPart(author)));
            }

            if (author.BuiltInDocumentProperties.Count > 0)
            {
                list.Add(new PackageEntry("docPropsCore", new DocPropsCorePart(author)));
            }

            if (author.CustomDocumentProperties.Count > 0)
            {
                list.Add(new PackageEntry("docPropsCustom", new DocPropsCustomPart(author)));
            }

            if (list.Count > 0)
            {
                parts.Add(new PackageEntry("docProps", list));
            }
        }

        private static void AddDrawings(WorkbookDocument author, WriteContext key, List<PackageEntry> parts)
        {
            // One Counters instance is shared by every drawing part in this save.
            Counters drawingsWriter = new Counters();
            var list = new List<PackageEntry>();
            int i = 0;
            foreach (var sheet in author.EnumerateSheets(false))
            {
                var x2 = (Drawing.DrawingChangeNotifier)sheet.DrawingObjects;
                // Only sheets with shapes get a drawing, so numbers count those sheets alone.
                // Example: shapes only on the second and fourth sheets give drawing1 and drawing2.
                if (x2.HasShapes)
                {
                    var drawing = new Drawing.OOModels.ShapeCollection();
                    drawing.Groups = x2.ChartItems;
                    foreach (var shape in x2.ShapeItems)
                    {
                        drawing.Shapes.Add(shape);
                    }
                    // Relation ids are assigned before the part writer is created from the
                    // collection.
                    DrawingXmlWriter2.AssignDrawingRelationIds(drawing);
                    ++i;
                    list.Add(new PackageEntry("drawing" + i.ToString(), new DrawingRelsPart(drawing, key, drawingsWriter, sheet.Scale)));

                }
            }
            if (list.Count != 0)
            {
                parts.Add(new PackageEntry("drawings", list));
            }
        }

        private static void AddVmlDrawings(WorkbookDocument author, WriteContext key, List<PackageEntry> parts)
        {
            var vmlList = new List<Drawing.VmlDrawing2>();
            foreach (var sheet in author.EnumerateSheets(false))
            {
                var x2 = sheet.PageSetup as PageLayout;
                var vml = VmlDrawingWriter.BuildSheetVmlPart(sheet, key.DrawingState2);
                if (vml != null)
                {
                    vmlList.Add(vml);
                }
                // A sheet can add two VML drawings: one built from its contents and one for a page
                // setup picture that has graphics.
                if (x2.Picture != null && x2.Picture.Format.HasGraphics)
                {
                    vmlList.Add(x2.Picture.Format);
                }
            }
            var newList = new List<PackageEntry>();
            int i = 0;
            foreach (var vml in vmlList)
            {
                VmlDrawingWriter.AssignBlipRelationIds(vml);
                i++;
                newList.Add(new PackageEntry("vmlDrawing" + i.ToString(), new VmlDrawingPartWriter(vml, key)));
            }
            if (newList.Count != 0)
            {
                // Any existing "drawings" entry is found by exact, case-sensitive name, and the
                // VML parts are appended to it; otherwise a new group is created.
                var oldList = parts.Find(e => string.Equals(e.Name, "drawings"));
                if (oldList == null)
                {
                    parts.Add(new PackageEntry("drawings", newList));
                }
                else
                {
                    oldList.Children.AddRange(newList);
                }
            }
        }

        /// <summary>
        /// Unlike most groups, comment parts are added at the top level as comments1, comments2 and
        /// so on, one per sheet that has legacy or threaded comments. Sheets come from Sheets
        /// rather than EnumerateSheets.
        /// </summary>
        private static void AddComments(WorkbookDocument author, WriteContext key, List<PackageEntry> parts)
        {
            int i = 1;
            foreach (var sheet in author.Sheets)
            {
                var menu = (SheetCommentManager)sheet.Pictures;
                var threadeds = (SheetThreadedCommentManager)sheet.Groups; 
                if (menu.Comments.Comments.Count > 0 || threadeds.Threads.Threads.Count > 0)
                {
                    parts.Add(new PackageEntry("comments" + i.ToString(), new CommentsPart(menu, threadeds)));
                    i++;
                }
            }
        }

        private static void AddCharts(WorkbookDocument author, WriteContext key, List<PackageEntry> parts)
        {
            if (key.ChartEntries2.Count == 0)
            {
                return;
            }

            var list = new List<PackageEntry>();
            var j = 0;
            var k = 0;
            foreach (var chart in key.ChartEntries2)
            {
                // Charts and extended charts keep separate counters, so chart1 and chartEx1 can
                // both exist. Style and colour-style entries add no part.
                switch (chart.Kind)
                {
                    case ChartPartKind.Chart:
                        j++;
                        var chartItem = (Drawing.OOModels.ChartDataBinding)chart.Item;
                        list.Add(new PackageEntry("chart" + j.ToString(), new ChartPartSerializer(chartItem)));
                        break;
                    case ChartPartKind.ChartEx:
                        k++;
                        var chartEx = (Drawing.OOModels.ChartDataBinding)chart.Item;
                        list.Add(new PackageEntry("chartEx" + k.ToString(), new ChartExWriter("chartEx", chartEx.Value as Drawing.OOModels.ChartPartModel)));
                        break;
                    case ChartPartKind.ChartStyle:
                    case ChartPartKind.ChartColorStyle:
                        //ignored.
                        break;
                }
            }

            if (list.Count != 0)
            {
                parts.Add(new PackageEntry("charts", list));
            }
        }

        /// <summary>
        /// The slicerCaches and slicers groups are added even when their lists are empty. Each
        /// cache is cast to SlicerCache3 as it is enumerated.
        /// </summary>
        private static void AddSlicers(WorkbookDocument author, WriteContext key, List<PackageEntry> parts)
        {
            int num = 1;
            var list = new List<PackageEntry>();
            foreach (SlicerCache3 item in author.DrawingObjects.Shapes)
            {
                list.Add(new PackageEntry("slicerCache" + num.ToString(), new SlicerCachePart("SlicerCache", item)));
                num++;
            }
            parts.Add(new PackageEntry("slicerCaches", list));
            var list1 = new List<PackageEntry>();
            int num1 = 1;
            foreach (var sheet in author.EnumerateSheets(false))
            {
                if (sheet.SlicerContext.oi.Count > 0)
                {
                    List<SlicerCache4> list2 = new List<SlicerCache4>();
                    List<SlicerCache4> list3 = new List<SlicerCache4>();
                    foreach (SlicerCache4 slicer in sheet.SlicerContext.oi)
                    {
                        var cache = author.DrawingObjects.Shapes[slicer.CacheName] as SlicerCache3;
                        if (cache != null)
                        {
                            // A cache with a linked table takes precedence. Slicers whose cache is
                            // missing or has neither a linked table nor source tables are skipped.
                            if (cache.LinkedTable != null)
                            {
                                list3.Add(slicer);
                            }
                            else if (cache.SourceTables != null && cache.SourceTables.Count > 0)
                            {
                                list2.Add(slicer);
                            }
                        }
                    }
                    // A sheet can produce two slicer parts, and the source-table group takes the
                    // lower number. Example: both kinds on one sheet give slicer1 for source
                    // tables and slicer2 for linked tables.
                    if (list2.Count > 0)
                    {
                        list1.Add(new PackageEntry("slicer" + num1.ToString(), new SlicerPart("Slicer", list2)));
                        num1++;
                    }
                    if (list3.Count > 0)
                    {
                        list1.Add(new PackageEntry("slicer" + num1.ToString(), new SlicerPart("Slicer", list3)));
                        num1++;
                    }
                }
            }
            parts.Add(new PackageEntry("slicers", list1));
        }

        private static void PrepareRenderContext(WorkbookDocument author)
        {
            author.RenderContext.SetGridlines(true, true);
        }

        private static void TouchSheetCellValues(WorkbookDocument author)
        {
            foreach (var sheet in author.Sheets)
            {
                _ = sheet.CellValues;
            }
        }

        private static void AddExternalLinks(WorkbookDocument author, List<PackageEntry> parts)
        {
            // Reference ids continue after the sheets. Example: three sheets and two links give
            // rId4 and rId5, and each id is both the entry name and the value passed to the part.
            int num = author.Sheets.Count + 1;
            List<PackageEntry> list = new List<PackageEntry>();
            for (int i = 0; i < author.ExternalLinks.Count; i++)
            {
                var referenceId = "rId" + (num + i).ToString();
                list.Add(new PackageEntry(referenceId, new ExternalLinkPart(author.ExternalLinks[i], referenceId)));
            }
            if (list.Count > 0)
            {
                parts.Add(new PackageEntry("externalLinks", list));
            }
        }

        private static void AddMedia(WorkbookDocument book, WriteContext key, List<PackageEntry> parts)
        {
            parts.Add(new PackageEntry("media", key.MediaStore2.Entries));
        }

        /// <summary>
        /// Binary parts copy their bytes straight into the entry stream. Other parts write through
        /// a writer from WriterFactory, which is disposed before the entry stream.
        /// </summary>
        public static void WriteEntry(IPackageArchive packageWriter, IChildPart part, string destinationUri)
        {
            using (System.IO.Stream stream = packageWriter.GetEntry(destinationUri).OpenStream())
            {
                if (part.IsBinary)
                {
                    part.WriteTo(stream);
                    return;
                }

                using (var writer = WriterFactory.Create(stream))
                {
                    part.WriteXml(writer);
                }
            }
        }
    }
}
