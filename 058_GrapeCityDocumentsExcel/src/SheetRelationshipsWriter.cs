/*
 * Writes the relationships part (.rels) for sheets of a workbook package, giving each referenced
 * pivot table, printer settings file, hyperlink, drawing, VML part, image, embedded object,
 * control, table, slicer and comment part a sequential rId. WriteSheetRelationships walks the
 * sheets once and keeps one counter per part kind across all of them, so the part numbers in one
 * sheet's rels continue from the previous sheet's. The private helpers for embedded objects and
 * controls receive the open XmlWriter and the running relationId by reference. The control helper
 * also takes its part counters by reference, so everything it adds stays in the same numbering.
 * IsPackage chooses between the package and oleObject relationship types for embedded targets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Drawing;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Stateless: all numbering lives in locals of WriteSheetRelationships and reaches the helpers
    /// by reference, so nothing carries over between calls.
    /// </summary>
    internal static class SheetRelationshipsWriter
    {
        internal static void WriteSheetRelationships(IPackageArchive archive, WorkbookDocument document)
        {
            // Counters starting at 1 are file-name numbers (sheet1, table1, ...). Each one grows
            // only when its kind of part is referenced, so numbers stay contiguous across sheets.
            // For example, two pivot tables on one sheet make the next sheet's first pivot table
            // pivotTable3.xml.
            int worksheetIndex = 1;
            int chartSheetIndex = 1;
            int tableIndex = 1;
            int pivotTableIndex = 1;
            int slicerIndex = 1;
            int customPropertyIndex = 1;
            int commentsIndex = 1;
            int threadedCommentIndex = 1;
            int ctrlPropIndex = 1;
            int activeXIndex = 1;
            int vmlDrawingIndex = 1;
            // Unlike the other counters, this is a zero-based position in
            // DrawingXmlWriter2.ScratchListB, not a file number.
            int drawingIndex = 0;

            // Only sheets whose IsVisible is false enter the body. For other sheets, no rels part
            // is written and neither sheet index advances.
            foreach (var sheet in document.EnumerateSheets(false))
            {
                if (sheet.IsVisible==false)
                {
                    var pivotTables = sheet.DataTables;
                    var hyperlinks = sheet.CellData2;
                    var tables = sheet.Tables;
                    var pageSetup = sheet.PageSetup;
                    var drawingObjects = sheet.DrawingObjects;
                    // A non-null result from building the sheet's VML part, with a null second
                    // argument, is what counts as having a VML drawing. The same flag later emits
                    // the vmlDrawing relationship.
                    var hasVmlDrawing = VmlDrawingWriter.BuildSheetVmlPart(sheet, null) != null;
                    // The nested checks below act as one conjunction. The rels part is skipped
                    // only when the sheet has no pivot tables, hyperlinks, tables, shapes, active
                    // printer settings, header/footer picture, image data, named background,
                    // slicers, VML or view options.
                    if (pivotTables.Tables.Count <= 0 
                        && hyperlinks.Links.Count <= 0 
                        && tables.Tables.Count <= 0
                        && drawingObjects.HasShapes == false
                        )
                    {
                        // A negative maxPages means the sheet has no printer settings part; the
                        // same test gates the printerSettings relationship further down.
                        if (pageSetup.Setup == null || pageSetup.Setup.maxPages < 0)
                        {
                            if (pageSetup.Picture == null
                            && sheet.imageData.Count == 0
                            )
                            {
                                if (sheet.BackgroundPicture == null || sheet.BackgroundPicture.Name == null)
                                {
                                    if (sheet.SlicerCache.SlicerList.Count == 0 && hasVmlDrawing == false && sheet.ViewOptions.Options.Count <= 0)
                                    {
                                        // 表示するものが無いのでrelsの生成は飛ばす
                                        // ctrlPropが表示される場合があるが、今回は考慮しない

                                        if (sheet.IsChartSheet)
                                        {
                                            // Even without a rels part the sheet uses up its
                                            // number, so the next sheet's rels file still matches
                                            // its position.
                                            chartSheetIndex++;
                                        }
                                        else
                                        {
                                            worksheetIndex++;
                                        }
                                        continue;
                                    }
                                }
                            }
                        }
                    }

                    string relsPath = null;

                    // Chart sheets and worksheets are numbered independently. For example, after
                    // one chart sheet (chartsheets/_rels/sheet1.xml.rels), the third worksheet
                    // writes xl/worksheets/_rels/sheet3.xml.rels.
                    if (sheet.IsChartSheet)
                    {
                        relsPath = "xl/chartsheets/_rels/sheet" + chartSheetIndex + ".xml.rels";
                    }
                    else
                    {
                        relsPath = "xl/worksheets/_rels/sheet" + worksheetIndex + ".xml.rels";
                    }



                    var entry = archive.GetEntry(relsPath);
                    {
                        XmlWriterSettings settings = new XmlWriterSettings();
                        // The parameterless UTF8Encoding constructor emits no byte order mark.
                        settings.Encoding = new System.Text.UTF8Encoding();

                        using (Stream stream = entry.OpenStream())
                        {
                            using (XmlWriter xtw = XmlWriter.Create(stream, settings))
                            {
                                // Passing true writes standalone="yes" into the XML declaration.
                                xtw.WriteStartDocument(true);
                                xtw.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");


                                // Ids restart at rId1 in every rels part and are handed out in the
                                // order of the blocks below, so reordering the blocks changes
                                // which rId each target gets.
                                int relationId = 1;

                                //OOXML保存
                                for (int pivotIndex = 0; pivotIndex < pivotTables.Tables.Count; ++pivotIndex)
                                {
                                    var pivotTable=pivotTables.Tables[pivotIndex];

                                    // pivotTableIndex runs across the whole workbook, while
                                    // pivotIndex only walks this sheet's list.
                                    PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotTable", "../pivotTables/pivotTable" + (pivotTableIndex++) + ".xml", null);
                                }


                                //2014/12/1 ページ設定
                                foreach(var view in sheet.ViewOptions.Options)
                                {
                                    // View-level printer settings follow the page setup rule: a
                                    // negative maxPages means none, and the file number is
                                    // maxPages + 1, so maxPages 0 gives printerSettings1.bin.
                                    if (view.Links != null
                                        && view.Links.maxPages >= 0
                                        )
                                    {
                                        PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/printerSettings", "../printerSettings/printerSettings" + (view.Links.maxPages + 1) + ".bin", null);
                                    }
                                }


                                //ハイパーリンク
                                for (int linkIndex = 0; linkIndex < hyperlinks.Links.Count; ++linkIndex)
                                {
                                    var link = hyperlinks.Links[linkIndex];

                                    // Links flagged IsExternal, or with an empty Address, get no
                                    // relationship. Every link that does get one is written with
                                    // External as the last argument.
                                    if (!link.IsExternal && !string.IsNullOrEmpty(link.Address))
                                    {
                                        // An ordinal IndexOf of 0 means Address starts with
                                        // mailto:. A SubAddress other than the empty string is
                                        // appended as a subject query, giving Address +
                                        // "?subject=" + SubAddress.
                                        if(link.Address.IndexOf("mailto:", StringComparison.Ordinal) == 0)
                                        {
                                            if (link.SubAddress != "")
                                            {
                                                PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink", link.Address + "?subject=" + link.SubAddress, @"External");
                                            }
                                            else
                                            {
                                                PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink", link.Address, @"External");
                                            }
                                        }
                                        else
                                        {
                                            // Other addresses are written unchanged, the same way
                                            // as a mail link without a subject.
                                            PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink", link.Address,@"External");
                                        }

                                    }
                                }



                                //2014/11/29 ページ設定
                                if (pageSetup.Setup != null && pageSetup.Setup.maxPages >= 0)
                                {
                                    // The file number reuses the zero-based maxPages, so two
                                    // sheets with the same value point at the same printerSettings
                                    // file.
                                    PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/printerSettings", "../printerSettings/printerSettings" + (pageSetup.Setup.maxPages + 1) + ".bin", null);
                                }


                                foreach (var item in sheet.imageData)
                                {
                                    // Each imageData item gets its own customProperty part,
                                    // numbered across all sheets. The relative target resolves one
                                    // folder above the worksheets folder.
                                    PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/customProperty", "../customProperty" + (customPropertyIndex++) + ".bin", null);
                                }


                                // drawingIndex advances only when a drawing relationship is
                                // written, so the nth sheet with shapes gets the nth ScratchListB
                                // entry. Once the list runs out, later sheets with shapes get
                                // none. Path.GetFileName keeps only the file name, so the target
                                // always lands under ../drawings/.
                                if (drawingObjects.HasShapes && drawingIndex < DrawingXmlWriter2.ScratchListB.Count)
                                {
                                    string drawingFileName = Path.GetFileName(DrawingXmlWriter2.ScratchListB[drawingIndex]);
                                    PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing", "../drawings/"+ drawingFileName, null);
                                    ++drawingIndex;
                                }


                                //vmlrel
                                if (hasVmlDrawing)
                                {
                                    // The sheet VML and the header/footer picture VML each take
                                    // their own number, so a sheet with both gets two consecutive
                                    // files such as vmlDrawing1.vml and vmlDrawing2.vml.
                                    PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing", "../drawings/vmlDrawing" + (vmlDrawingIndex++) + ".vml", null);
                                }

                                // Only a header/footer picture whose Format reports graphics is
                                // referenced. The skip test above only checked that Picture is
                                // non-null.
                                if (pageSetup.Picture != null && pageSetup.Picture.Format.HasGraphics)
                                {
                                    PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing", "../drawings/vmlDrawing" + (vmlDrawingIndex++) + ".vml", null);
                                }

                                //背景
                                if (sheet.BackgroundPicture != null && sheet.BackgroundPicture.Name != null)
                                {
                                    // The background image is referenced by its stored Name under
                                    // ../media/, with no counter.
                                    PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", "../media/" + sheet.BackgroundPicture.Name, null);

                                }


                                // The embedded-object helper may replace relationId, so controls
                                // and every later block continue from the value it leaves behind.
                                WriteEmbeddedObjectRelationships(sheet, xtw, ref relationId);
                                SheetRelationshipsWriter.WriteControlRelationships(ref ctrlPropIndex, ref activeXIndex, sheet, xtw, ref relationId);


                                // Each table on the sheet gets one relationship, numbered by the
                                // workbook-wide tableIndex.
                                for (int index = 0; index < tables.Tables.Count; ++index)
                                {
                                    PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/table", "../tables/table" + (tableIndex++) + ".xml", null);
                                }



                                //<slicer
                                if (sheet.SlicerCache.SlicerList.Count > 0)
                                {
                                    // Every sheet with slicers gets one slicer part; the loop
                                    // below decides whether a second one follows.
                                    PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.microsoft.com/office/2007/relationships/slicer", "../slicers/slicer" + (slicerIndex++) + ".xml", null);

                                    bool hasSourceTables = false;
                                    bool hasLinkedTable = false;

                                    foreach (var slicer in sheet.SlicerCache.SlicerList)
                                    {
                                        // Each slicer's cache is looked up among the workbook
                                        // shapes by CacheName, and entries that are not
                                        // SlicerCache3 are ignored. A cache with a LinkedTable
                                        // counts as linked even if it also has source tables.
                                        if (sheet.Workbook2.DrawingObjects.Shapes[slicer.CacheName] is SlicerCache3 slicerCache)
                                        {
                                            if (slicerCache.LinkedTable != null)
                                            {
                                                hasLinkedTable = true;
                                            }
                                            else if (slicerCache.SourceTables != null && slicerCache.SourceTables.Count > 0)
                                            {
                                                hasSourceTables = true;
                                            }
                                        }
                                    }



                                    // A second slicer part is referenced only when caches of both
                                    // kinds occur on the sheet. For example, if the first slicer
                                    // sheet has both kinds, it gets slicer1.xml and slicer2.xml,
                                    // and the next slicer sheet starts at slicer3.xml.
                                    if (hasSourceTables && hasLinkedTable)
                                    {
                                        PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.microsoft.com/office/2007/relationships/slicer", "../slicers/slicer" + (slicerIndex++) + ".xml", null);
                                    }
                                }




                                //コメント
                                if (sheet.Comments3.Comments.Comments.Count > 0 || sheet.Groups.Threads.Threads.Count > 0)
                                {
                                    // Threads alone also produce a comments part, so a sheet with
                                    // threaded comments gets both this relationship and the
                                    // threadedComment one below.
                                    PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments", "../comments" + (commentsIndex++) + ".xml", null);
                                }




                                //スレッドコメント
                                if (sheet.Groups.Threads.Threads.Count > 0)
                                {
                                        PackageRelationshipsWriter.WriteRelationship(xtw, "rId" + (relationId++), "http://schemas.microsoft.com/office/2017/10/relationships/threadedComment", "../threadedComments/threadedComment" + (threadedCommentIndex++) + ".xml", null);

                                }
                                // Closing here finishes the Relationships element. The using
                                // blocks then dispose the writer before the stream, so the writer
                                // flushes into a still-open stream.
                                xtw.WriteEndElement();
                                xtw.WriteEndDocument();
                            }
                        }
                    }


                    // The index advances after writing, so the next sheet of the same kind gets
                    // the next rels file number.
                    if (sheet.IsChartSheet)
                    {
                        ++chartSheetIndex;
                    }
                    else 
                    {
                        ++worksheetIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Controls with IsSelected become activeX parts, plus an image when Data is set; the rest
        /// become ctrlProp parts. Counters and relationId come by reference, so numbering continues
        /// in the caller and across sheets. A null Controls writes nothing.
        /// </summary>
        private static void WriteControlRelationships(ref int ctrlPropIndex, ref int activeXIndex, Worksheet3 sheet, XmlWriter writer, ref int relationId)
        {
            if(sheet.Events.Controls!=null)
            {
                foreach(var controlItem in sheet.Events.Controls)
                {
                    if (controlItem.IsSelected)
                    {
                        PackageRelationshipsWriter.WriteRelationship(writer, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/control", "../activeX/activeX" + (activeXIndex++) + ".xml", null);



                        if(controlItem.Data != null)
                        {
                            // The image is located by its bytes in ImageStore, and the returned
                            // name becomes the file under ../media/.
                            var media = ImageStore.FindImageName(controlItem.Data.ImageBytes);
                            PackageRelationshipsWriter.WriteRelationship(writer, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", "../media/" + media, null);
                        }
                    }
                    else
                    {
                        PackageRelationshipsWriter.WriteRelationship(writer, "rId" + (relationId++), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp", "../ctrlProps/ctrlProp" + (ctrlPropIndex++) + ".xml", null);
                    }
                }
            }


        }

        /// <summary>
        /// Writes relationships for the embedded and linked objects held in sheet.DrawingOptions;
        /// when that is null, nothing is written and relationId is unchanged.
        /// </summary>
        private static void WriteEmbeddedObjectRelationships(Worksheet3 sheet, XmlWriter writer, ref int relationId)
        {

            RelationCollection relations = sheet.DrawingOptions;
            if (relations == null) return;


            // This workbook-level map from an embedding key to its EmbeddingInfo is what IsPackage
            // consults for each target.
            IDictionary<string, EmbeddingInfo> _oleLinks = sheet.Workbook2.NamedStyles;
            // RenumberRelations receives the next free number, and its return value replaces
            // relationId. The relationships written here use ids stored on each relation rather
            // than counting relationId themselves.
            relationId = relations.RenumberRelations(relationId);
            var embeddeds = relations.Pairs;
            if (embeddeds != null)
            {
                foreach (var embedded in embeddeds)
                {
                    // Only the First element of each pair is written; a pair whose First is null
                    // is skipped.
                    var ole = embedded.First;
                    if (ole != null)
                    {
                        WriteEmbeddedObjectRelationship(writer, ole, _oleLinks);
                    }
                }
            }
            // Linked objects from Shapes go through the same writer as embedded ones.
            var linked = relations.Shapes;
            if (linked != null)
            {
                foreach (var ole in linked)
                {
                    WriteEmbeddedObjectRelationship(writer, ole, _oleLinks);
                }
            }
        }

        /// <summary>
        /// Writes up to two relationships for one relation: one for its target, if set, and one for
        /// its image, if set. With neither set, nothing is written.
        /// </summary>
        private static void WriteEmbeddedObjectRelationship(XmlWriter writer, ShapeRelation relation, IDictionary<string, EmbeddingInfo> oleLinks)
        {
            var path = relation.Target;
            if (path != null)
            {
                var isPackage = IsPackage(path, oleLinks);
                // The id already stored on the relation is used here, so it relies on the
                // renumbering done by the caller.
                PackageRelationshipsWriter.WriteRelationship(writer, relation.RelationId, isPackage ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/package" : "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject", path, null);
            }

            var identity = relation.Identity;
            if (identity != null)
            {
                string imageName = ImageStore.FindImageName(identity.Data);
                // The image relationship's id is identity.Name, not a counter value.
                PackageRelationshipsWriter.WriteRelationship(writer, identity.Name, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", "../media/" + imageName, null);
            }
        }

        /// <summary>
        /// Returns true only when the path's key is in oleLinks and marked IsPackage. An unknown
        /// key yields false, so that target is written as an oleObject.
        /// </summary>
        private static bool IsPackage(string path, IDictionary<string, EmbeddingInfo> oleLinks)
        {
            var key = EmbeddingInfo.GetKey(path);
            EmbeddingInfo info;
            return oleLinks.TryGetValue(key, out info) && info.IsPackage;
        }
    }
}
