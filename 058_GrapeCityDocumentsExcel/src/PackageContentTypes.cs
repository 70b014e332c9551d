/*
 * Builds [Content_Types].xml for the workbook package: first a Default entry for each file
 * extension, then an Override for each part. Each entry is derived from the same workbook state
 * and counters the part writers use to name their parts. Many parts are numbered from 1 in sheet
 * order across the workbook, so these loops must walk sheets and items in the same order, and
 * under the same conditions, as the code that creates the parts. Image, drawing and chart entries
 * are read from lists filled earlier in the save (ImageStore formats and the DrawingXmlWriter2
 * scratch lists), so this must run after those parts are written.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Forms;

namespace GrapeCity.Documents.Excel
{
    internal static class PackageContentTypes
    {
        internal static void WriteContentTypes(IPackageArchive archive, WorkbookDocument workbook, SaveFileFormat format)
        {
            IPackageEntry contentType = archive.GetEntry("[Content_Types].xml");
            var writerSettings = new XmlWriterSettings();
            // The parameterless UTF8Encoding writes no byte order mark.
            writerSettings.Encoding = new UTF8Encoding();
            using (Stream contentStream = contentType.OpenStream())
            {
                using (XmlWriter writer = XmlWriter.Create(contentStream, writerSettings))
                {
                    writer.WriteStartDocument(true);
                    writer.WriteStartElement("Types", "http://schemas.openxmlformats.org/package/2006/content-types");
                    // The bin Default is typed as printer settings and is added only when
                    // BinaryParts3 has entries.
                    if (workbook.BinaryParts3.Count > 0)
                    {
                        WriteDefault(writer, "bin", "application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings");
                    }
                    // One Default for each distinct format recorded by ImageStore.SaveImage. emf
                    // maps to image/x-emf; every other format maps to image/ plus its enum name.
                    foreach (ImageFileFormat perExt in ImageStore.ImageFormats)
                    {
                        if (perExt == ImageFileFormat.emf)
                        {
                            WriteDefault(writer, perExt.ToString(), "image/x-emf");
                        }
                        else
                        {
                            WriteDefault(writer, perExt.ToString(), "image/" + perExt.ToString());
                        }
                    }
                    WriteDefault(writer, "rels", "application/vnd.openxmlformats-package.relationships+xml");
                    var xmlExtension = false;
                    foreach (Worksheet3 cinfo in workbook.Sheets)
                    {
                        var comments = cinfo.Pictures;
                        var notes = cinfo.Groups;
                        var pageSetup = cinfo.PageSetup;
                        var events = cinfo.Events;
                        var anchored = cinfo.Charts;
                        var drawing = cinfo.DrawingObjects;
                        // A vml Default is needed if any sheet has comments, threads, a page-setup
                        // picture, an Events VML drawing, a chart drawing part, VML pictures or
                        // shape groups. The first such sheet settles the question, so the loop
                        // stops there.
                        if (comments.Comments.Comments.Count > 0 || notes.Threads.Threads.Count > 0 || pageSetup.Picture != null || events.VmlDrawing != null || anchored.DrawingPart != null || cinfo.Shapes.HasVmlPictures || drawing.Layout.ShapeGroups.Count > 0)
                        {
                            xmlExtension = true;
                            break;
                        }
                    }
                    if (xmlExtension)
                        WriteDefault(writer, "vml", "application/vnd.openxmlformats-officedocument.vmlDrawing");
                    WriteDefault(writer, "xml", "application/xml");

                    // OLE embeddings that are not .bin files get Default entries by extension
                    // here; the .bin ones get Overrides near the end.
                    if (workbook.ExtraParts2 != null)//Added for OLE Save As
                    {
                        WriteOleDefaults(workbook, writer);
                    }

                    // Only Xlsm, Xlsx and Xltx get a workbook override; any other format leaves
                    // /xl/workbook.xml without one.
                    switch (format)
                    {
                        case SaveFileFormat.Xlsm:
                            WriteOverride(writer, "/xl/workbook.xml", "application/vnd.ms-excel.sheet.macroEnabled.main+xml");
                            break;

                        case SaveFileFormat.Xlsx:
                            WriteOverride(writer, "/xl/workbook.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");
                            break;

                        case SaveFileFormat.Xltx:
                            WriteOverride(writer, "/xl/workbook.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.template.main+xml");
                            break;
                    }

                    // Worksheets and chart sheets are numbered by separate counters, and sheets
                    // whose IsVisible is true are skipped without taking a number. E.g. a
                    // worksheet, a chart sheet and a worksheet, none with IsVisible set, give
                    // worksheets/sheet1, chartsheets/sheet1 and worksheets/sheet2.
                    int normalSheetCount = 1, chartsheetCount = 1;
                    foreach (Worksheet3 sheet in workbook.Sheets)
                    {
                        if (sheet.IsVisible)
                            continue;

                        if (sheet.IsChartSheet)
                            WriteOverride(writer, $"/xl/chartsheets/sheet{chartsheetCount++}.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml");
                        else
                            WriteOverride(writer, $"/xl/worksheets/sheet{normalSheetCount++}.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml");
                    }

                    for (int i = 1; i <= workbook.ExternalLinks.Count; i++)
                    {
                        WriteOverride(writer, $"/xl/externalLinks/externalLink{i}.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.externalLink+xml");
                    }

                    var pivotCacheNo = 1;
                    var pivotCacheRecordNo = 1;
                    // Each tracked pivot cache yields a definition part and a records part with
                    // the same number, since both counters advance together.
                    foreach (PivotCache2 pivotCache in workbook.ObjectHelper.TrackedRanges)
                    {
                        WriteOverride(writer, $"/xl/pivotCache/pivotCacheDefinition{pivotCacheNo++}.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheDefinition+xml");
                        WriteOverride(writer, $"/xl/pivotCache/pivotCacheRecords{pivotCacheRecordNo++}.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheRecords+xml");
                    }

                    // One slicer cache part for each entry in workbook.DrawingObjects.Shapes,
                    // numbered from 1.
                    for (int i = 1; i <= workbook.DrawingObjects.Shapes.Count; i++)
                    {
                        WriteOverride(writer, $"/xl/slicerCaches/slicerCache{i}.xml", "application/vnd.ms-excel.slicerCache+xml");
                    }

                    int slicerNo = 1;
                    foreach (Worksheet3 sheet in workbook.Sheets)
                    {
                        // A sheet with any slicer entries gets one slicer part, and a second one
                        // when its caches include both kinds checked below. E.g. a first sheet
                        // with both kinds gets slicer1 and slicer2, and the next qualifying sheet
                        // starts at slicer3.
                        if (sheet.SlicerContext.oi.Count > 0)
                        {
                            WriteOverride(writer, $"/xl/slicers/slicer{slicerNo++}.xml", "application/vnd.ms-excel.slicer+xml");
                            var isTimelineType = false;
                            var isSlicerCacheType = false;

                            foreach (SlicerCache4 sl in sheet.SlicerContext.oi)
                            {
                                // Looks up the cache by name. Only SlicerCache3 instances are
                                // classified: a linked table marks the timeline kind, and a
                                // non-empty SourceTables marks the slicer-cache kind.
                                var slc = sheet.Workbook2.DrawingObjects.Shapes[sl.CacheName];
                                if (slc as SlicerCache3 != null)
                                {
                                    if (((SlicerCache3)slc).LinkedTable != null)
                                    {
                                        isTimelineType = true;
                                    }
                                    else
                                    {
                                        if (((SlicerCache3)slc).SourceTables != null && ((SlicerCache3)slc).SourceTables.Count > 0)
                                        {
                                            isSlicerCacheType = true;
                                        }
                                    }
                                }
                            }

                            if (isSlicerCacheType && isTimelineType)
                            {
                                WriteOverride(writer, $"/xl/slicers/slicer{slicerNo++}.xml", "application/vnd.ms-excel.slicer+xml");
                            }
                        }
                    }

                    // Theme and styles overrides are always written.
                    WriteOverride(writer, "/xl/theme/theme1.xml", "application/vnd.openxmlformats-officedocument.theme+xml");
                    WriteOverride(writer, "/xl/styles.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml");

                    // The metadata part is listed whenever workbook.Parent is set.
                    if (workbook.Parent != null) // for dynamic array
                    {
                        WriteOverride(writer, "/xl/metadata.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheetMetadata+xml");
                    }

                    // rich data parts requirement
                    var itemInfo = workbook.SheetModel.Options;
                    // The three rich-data structure parts are listed together, and only when
                    // Options has at least one record.
                    if (itemInfo != null && itemInfo.Records != null && itemInfo.Records.Count > 0)
                    {
                        WriteOverride(writer, "/xl/richData/rdrichvalue.xml", "application/vnd.ms-excel.rdrichvalue+xml");
                        WriteOverride(writer, "/xl/richData/rdrichvaluestructure.xml", "application/vnd.ms-excel.rdrichvaluestructure+xml");
                        WriteOverride(writer, "/xl/richData/rdRichValueTypes.xml", "application/vnd.ms-excel.rdrichvaluetypes+xml");
                    }

                    // The LazyObjectTable count is read while RequestHandlerHolder.SyncRoot is
                    // held; the web-image part is listed only when that table is non-empty.
                    lock (RequestHandlerHolder.SyncRoot)
                    {
                        if (workbook.SheetModel.LazyObjectTable.Count > 0)
                        {
                            WriteOverride(writer, "/xl/richData/rdRichValueWebImage.xml", "application/vnd.ms-excel.rdrichvaluewebimage+xml");
                        }
                    }
                    // ~ rich data parts

                    if (workbook.FormulaTable.Count > 0)
                        WriteOverride(writer, "/xl/sharedStrings.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml");

                    // Pivot tables, and likewise tables in the next loop, are numbered
                    // continuously across all sheets in sheet order, e.g. two tables on the first
                    // sheet and one on the second give table1, table2 and table3.
                    var pivotTableNo = 1;
                    foreach (Worksheet3 sheet in workbook.Sheets)
                    {
                        foreach (PivotTable2 pivotTable in sheet.DataTables.Tables)
                        {
                            WriteOverride(writer, $"/xl/pivotTables/pivotTable{pivotTableNo++}.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml");
                        }
                    }

                    var tableNo = 1;
                    foreach (Worksheet3 sheet in workbook.Sheets)
                    {
                        foreach (TableModel table in sheet.Tables.Tables)
                        {
                            WriteOverride(writer, $"/xl/tables/table{tableNo++}.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml");
                        }
                    }

                    var sheetCommentNo = 1;
                    foreach (Worksheet3 sheet in workbook.Sheets)
                    {
                        // A sheet gets a comments part if it has legacy comments or threaded
                        // comments. Threaded ones also get their own part in the next loop, which
                        // keeps an independent counter.
                        if (sheet.Pictures.Comments.Comments.Count > 0 || sheet.Groups.Threads.Threads.Count > 0)
                        {
                            WriteOverride(writer, $"/xl/comments{sheetCommentNo++}.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml");
                        }
                    }

                    var threadedComments = 1;
                    foreach (Worksheet3 sheet in workbook.Sheets)
                    {
                        if (sheet.Groups.Threads.Threads.Count > 0)
                        {
                            WriteOverride(writer, $"/xl/threadedComments/threadedComment{threadedComments++}.xml", "application/vnd.ms-excel.threadedcomments+xml");
                        }
                    }

                    // A single shared persons part is listed when the cache holds any entries.
                    if (workbook.Cache.Entries.Entries.Count > 0)
                    {
                        WriteOverride(writer, "/xl/persons/person.xml", "application/vnd.ms-excel.person+xml");
                    }

                    // The part names gathered by DrawingXmlWriter2 are stored without a leading
                    // slash, which is prepended here and in the chart, style, color and shape
                    // loops below.
                    var drawings = DrawingXmlWriter2.ScratchListB.ToArray();
                    for (var i = 0; i < drawings.Length; i++)
                    {
                        WriteOverride(writer, "/" + drawings[i], "application/vnd.openxmlformats-officedocument.drawing+xml");
                    }

                    var charts = DrawingXmlWriter2.ScratchListC.ToArray();
                    for (var i = 0; i < charts.Length; i++)
                    {
                        // A case-sensitive check: any chart part name containing Ex gets the
                        // chartex type, and all others get the standard chart type.
                        if (charts[i].Contains("Ex"))
                            WriteOverride(writer, "/" + charts[i], "application/vnd.ms-office.chartex+xml");
                        else
                            WriteOverride(writer, "/" + charts[i], "application/vnd.openxmlformats-officedocument.drawingml.chart+xml");
                    }

                    var styles = DrawingXmlWriter2.ScratchListD.ToArray();
                    for (var i = 0; i < styles.Length; i++)
                    {
                        WriteOverride(writer, "/" + styles[i], "application/vnd.ms-office.chartstyle+xml");
                    }

                    var colors = DrawingXmlWriter2.ScratchListE.ToArray();
                    for (var i = 0; i < colors.Length; i++)
                    {
                        WriteOverride(writer, "/" + colors[i], "application/vnd.ms-office.chartcolorstyle+xml");
                    }

                    var shapes = DrawingXmlWriter2.ScratchListF.ToArray();
                    for (var i = 0; i < shapes.Length; i++)
                    {
                        WriteOverride(writer, "/" + shapes[i], "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml");
                    }

                    // The connections part is listed when Thumbnail is non-null.
                    if (workbook.Thumbnail != null)
                    {
                        WriteOverride(writer, "/xl/connections.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.connections+xml");
                    }

                    var cpropsIndex = 1;
                    foreach (Worksheet3 sheet in workbook.Sheets)
                    {
                        // One customProperty bin for each entry of each sheet's imageData,
                        // numbered across all sheets.
                        for (var i = 0; i < sheet.imageData.Count; i++)
                        {
                            WriteOverride(writer, $"/xl/customProperty{cpropsIndex}.bin", "application/vnd.openxmlformats-officedocument.spreadsheetml.customProperty");
                            cpropsIndex++;
                        }
                    }

                    // Uses the same i + 1 itemProps naming as CustomXmlPartWriter, once for each
                    // BinaryParts2 entry.
                    for (var i = 0; i < workbook.BinaryParts2.Count; i++)
                    {
                        WriteOverride(writer, $"/customXml/itemProps{i + 1}.xml", "application/vnd.openxmlformats-officedocument.customXmlProperties+xml");
                    }

                    // ExtraParts keys are part paths without a leading slash and get the binary
                    // activeX type; ChildLists keys below get the activeX+xml type.
                    if (workbook.ExtraParts != null)
                    {
                        foreach (KeyValuePair<string, byte[]> kv in workbook.ExtraParts)
                        {
                            WriteOverride(writer, "/" + kv.Key, "application/vnd.ms-office.activeX");
                        }
                    }

                    if (workbook.ChildLists != null)
                    {
                        foreach (KeyValuePair<string, byte[]> kv in workbook.ChildLists)
                        {
                            WriteOverride(writer, "/" + kv.Key, "application/vnd.ms-office.activeX+xml");
                        }
                    }

                    var controlsNo = 1;
                    foreach (Worksheet3 sheet in workbook.Sheets)
                    {
                        foreach (ControlState fc in sheet.Events.Controls)
                        {
                            WriteOverride(writer, $"/xl/ctrlProps/ctrlProp{controlsNo++}.xml", "application/vnd.ms-excel.controlproperties+xml");
                        }
                    }

                    // The VBA project and signature parts are listed only for Xlsm, each when its
                    // byte array is non-null; other formats omit them even if the data is present.
                    if (format == SaveFileFormat.Xlsm)
                    {
                        if (workbook.ContentBytes != null)
                        {
                            WriteOverride(writer, "/xl/vbaProject.bin", "application/vnd.ms-office.vbaProject");
                        }

                        if (workbook.ThumbnailBytes != null)
                        {
                            WriteOverride(writer, "/xl/vbaProjectSignature.bin", "application/vnd.ms-office.vbaProjectSignature");
                        }

                        if (workbook.PreviewBytes != null)
                        {
                            WriteOverride(writer, "/xl/vbaProjectSignatureAgile.bin", "application/vnd.ms-office.vbaProjectSignatureAgile");
                        }

                        if (workbook.AuxiliaryBytes != null)
                        {
                            WriteOverride(writer, "/xl/vbaProjectSignatureV3.bin", "application/vnd.ms-office.vbaProjectSignatureV3");
                        }
                    }

                    if (workbook.ExtraParts2 != null)//Added for OLE Save As
                    {
                        WriteOleObjectOverrides(workbook, writer);
                    }

                    // These are the same conditions DocumentPropertiesWriter uses, so the
                    // overrides appear exactly when it writes the parts.
                    if (workbook.BuiltInDocumentProperties.Count > 0)
                        WriteOverride(writer, "/docProps/core.xml", "application/vnd.openxmlformats-package.core-properties+xml");

                    if (workbook.BuiltInDocumentProperties.Count > 0)
                        WriteOverride(writer, "/docProps/app.xml", "application/vnd.openxmlformats-officedocument.extended-properties+xml");

                    if (workbook.CustomDocumentProperties.Count > 0)
                        WriteOverride(writer, "/docProps/custom.xml", "application/vnd.openxmlformats-officedocument.custom-properties+xml");

                    // PartName is written as the toolbars object holds it, with no slash added
                    // here.
                    AttachedToolbarsPart toolbars = workbook.AttachedToolbars;
                    if (toolbars != null)
                    {
                        WriteOverride(writer, toolbars.PartName, "application/vnd.ms-excel.attachedToolbars");
                    }

                    writer.WriteEndDocument();
                }
            }
        }

        #region Support for OLE Save As to SaveTo

        /// <summary>
        /// Only ExtraParts2 keys ending in .bin (ordinal, case-sensitive) get an oleObject
        /// override; all other keys are handled by WriteOleDefaults.
        /// </summary>
        private static void WriteOleObjectOverrides(WorkbookDocument wb, XmlWriter writer)
        {
            foreach (KeyValuePair<string, byte[]> kv in wb.ExtraParts2)
            {
                var extension = "application/vnd.openxmlformats-officedocument.oleObject";
                if (kv.Key.EndsWith(".bin", System.StringComparison.Ordinal))
                {
                    WriteOverride(writer, "/" + kv.Key, extension); //as Bin
                }
            }
        }

        private static void WriteOleDefaults(WorkbookDocument wb, XmlWriter writer)
        {
            // Keyed by extension, so repeated file types produce a single Default each. Extensions
            // not found in NamedStyles are left out entirely.
            Dictionary<string, EmbeddingInfo> contentTypes = new Dictionary<string, EmbeddingInfo>();
            Dictionary<string, EmbeddingInfo> defaultContentTypes = wb.NamedStyles;
            foreach (KeyValuePair<string, byte[]> kv in wb.ExtraParts2)
            {
                if (!kv.Key.EndsWith(".bin", System.StringComparison.Ordinal))
                {
                    var extension = EmbeddingInfo.GetKey(kv.Key);
                    if (defaultContentTypes.TryGetValue(extension, out var memberContentTypeDetails))
                    {
                        contentTypes[extension] = memberContentTypeDetails;
                    }
                }
            }

            foreach (var mctd in contentTypes.Values)
            {
                WriteDefault(writer, mctd.Extension, mctd.ContentType);
            }
        }

        #endregion Support for OLE Save As to SaveTo

        /// <summary>
        /// Writes one Default element that maps a file extension to a content type; callers in this
        /// class pass extensions such as bin and rels with no dot.
        /// </summary>
        internal static void WriteDefault(XmlWriter writer, string exten, string contentType)
        {
            writer.WriteStartElement("Default");
            writer.WriteAttributeString("Extension", exten);
            writer.WriteAttributeString("ContentType", contentType);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one Override element for a single part. Callers here prepend a slash where their
        /// stored names lack one.
        /// </summary>
        internal static void WriteOverride(XmlWriter writer, string partName, string contentType)
        {
            writer.WriteStartElement("Override");
            writer.WriteAttributeString("PartName", partName);
            writer.WriteAttributeString("ContentType", contentType);
            writer.WriteEndElement();
        }
    }
}
