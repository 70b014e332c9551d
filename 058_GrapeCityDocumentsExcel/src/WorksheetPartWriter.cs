/*
 * Writes one worksheet as an XML part and a lossless sheet block. The constructor builds an
 * ordered list of child element writers, adding the optional ones only when the sheet has content
 * for them. WriteRelationshipEntries then writes the matching rels entries, taking target file
 * numbers from counters in a shared SheetDefaults. WriteExtras writes the sheet's settings as
 * properties, parts and raw JSON strings. Flags computed in the constructor decide both whether a
 * drawing child is added and whether its relationship is written, and chart attachments gathered
 * there are written again by WriteExtras. BeforeWrite installs a fresh ValueTable on the
 * workbook's sheet model and AfterWrite clears it.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Acts as the root XmlPart for a worksheet and as its IPartWriter. Its Children hold the
    /// element writers in the order the constructor adds them, and the overridden hooks add
    /// relationships, root attributes and the extras block.
    /// </summary>
    internal class WorksheetPartWriter : XmlPart, IPartWriter
    {
        private readonly Worksheet3 worksheet;
        private readonly WorkbookDocument workbook;
        /// <summary>
        /// Set once in the constructor from HasShapes. The same flag gates the DrawingStep child
        /// and the drawing relationship, so one test decides both.
        /// </summary>
        private readonly bool needDrawingRelationship;
        /// <summary>
        /// True when BuildSheetVmlPart yields a part. It gates both the VmlDrawingStep child and
        /// its vmlDrawing relationship.
        /// </summary>
        private readonly bool needVmlDrawingRelationship;
        /// <summary>
        /// True when the page setup picture exists and its format has graphics. It gates
        /// LegacyDrawingStep and a second vmlDrawing relationship.
        /// </summary>
        private readonly bool needTextVmlDrawingRelationship;
        /// <summary>
        /// Shared part-number counters. Each relationship reads one counter and post-increments it,
        /// so writers handed the same SheetDefaults number their target files consecutively.
        /// Example: with Multiplier at 3 and two tables, this sheet targets table3.xml and
        /// table4.xml and leaves Multiplier at 5.
        /// </summary>
        private SheetDefaults rels;

        private readonly string sheetName;
        /// <summary>
        /// Collects the sheet's chart-object attachments in the constructor. Its IdMap goes to the
        /// cell data writer, and its Attachments are written by WriteExtras.
        /// </summary>
        private readonly AttachmentStore atw = new AttachmentStore();

        /// <summary>
        /// Backing store for NextRelId.
        /// </summary>
        private int order;

        /// <summary>
        /// Builds the child writers in a fixed sequence; an optional element is left out rather
        /// than added empty. The need flags are also computed here because WriteRelationshipEntries
        /// reads them later.
        /// </summary>
        public WorksheetPartWriter(WorkbookDocument workbook, Worksheet3 worksheet, SheetDefaults rels, WriteContext context, string sheetName) :
            base(SheetElementNames.WorksheetElement)
        {
            // Link is set before any child is built because several children take it in their
            // constructors.
            Link = context;
            this.worksheet = worksheet;
            this.workbook = workbook;
            this.rels = rels;
            // The pivot relationships take rId1 to rIdN in WriteRelationshipEntries, so the next
            // free id is N + 1. For example, two pivot tables make NextRelId start at 3.
            this.NextRelId = worksheet.DataTables.Tables.Count + 1;
            this.sheetName = sheetName;
            Children.Add(new SheetPrElement(worksheet));
            Children.Add(new DimensionElement(worksheet));
            Children.Add(new SheetViewsElement(worksheet));
            Children.Add(new SheetFormatPrElement(worksheet));
            Children.Add(new ColumnsPart(worksheet, Link));

            // Attachments are gathered only when chart object spans exist. WriteExtras uses the
            // same test, so its attachments part is written exactly when this block has run.
            if (this.worksheet.ChartObjects.Cells.Spans.Count > 0)
            {
                var list = new List<AttachmentPart>();
                // Write runs before SheetDataElement is built below, so whatever Write records in
                // IdMap is already there when that element receives it.
                this.atw.Write(this.worksheet.ChartObjects, list);
                // The attachment entry is keyed by the sheet name passed to the constructor, not
                // by a name read from the worksheet.
                Link.Attachments.Add(new AttachmentEntry(this.sheetName, list));
            }

            Children.Add(new SheetDataElement(worksheet, Link, this.atw.IdMap));
            Children.Add(new PageSetupStep(worksheet));

            // The auto filter element is added only when the sheet is in auto filter mode.
            if (worksheet.AutoFilterMode)
            {
                Children.Add(new AutoFilterStep(worksheet, Link));
            }

            Children.Add(new MergeCellsElement(worksheet));
            Children.Add(new DataValidationsPart(worksheet) { Link = Link });
            Children.Add(new DataValidationStep(worksheet));
            Children.Add(new HyperlinkStep(worksheet.PageSetup.Margins));
            Children.Add(new PrintStep(worksheet.PageSetup.HeaderFooter2, worksheet.PageSetup.Setup));
            Children.Add(new HeaderFooterStep(worksheet.PageSetup.Setup));
            // BackgroundStep is added only when the page setup has a HeaderFooter value.
            if (worksheet.PageSetup.HeaderFooter != null)
            {
                Children.Add(new BackgroundStep(worksheet.PageSetup.HeaderFooter));
            }

            Children.Add(new ThemeStep(worksheet));

            this.needDrawingRelationship = worksheet.DrawingObjects.HasShapes;
            if (this.needDrawingRelationship)
            {
                Children.Add(new DrawingStep());
            }

            // BuildSheetVmlPart is called only to learn whether a VML part would exist; its result
            // is compared with null and then dropped.
            needVmlDrawingRelationship = VmlDrawingWriter.BuildSheetVmlPart(worksheet, null) != null;
            if (needVmlDrawingRelationship)
            {
                Children.Add(new VmlDrawingStep());
            }

            // The picture must be non-null and report graphics. This relationship is separate from
            // the sheet VML one above, and both may be present.
            needTextVmlDrawingRelationship = worksheet.PageSetup.Picture != null
                && worksheet.PageSetup.Picture.Format.HasGraphics;
            if (needTextVmlDrawingRelationship)
            {
                Children.Add(new LegacyDrawingStep());
            }

            Children.Add(new FormControlsWriter(worksheet, Link));

            // Row and column breaks are each added only when their list is non-null and non-empty,
            // so no break element is written for an empty list.
            IList<PageBreak> hBreaks = worksheet.PageSetup.RowBreaks;
            if (hBreaks != null && hBreaks.Count > 0)
            {
                Children.Add(new BreaksStep(hBreaks, "rowBreaks"));
            }

            IList<PageBreak> vBreaks = worksheet.PageSetup.ColumnBreaks;
            if (vBreaks != null && vBreaks.Count > 0)
            {
                Children.Add(new BreaksStep(worksheet.PageSetup.ColumnBreaks, "colBreaks"));
            }

            Children.Add(new ConditionalFormatsPart(worksheet, Link));

            // The extension list part gets Link assigned after construction instead of through its
            // constructor.
            XmlPart extensions = new ExtensionListPart(worksheet);
            extensions.Link = Link;
            Children.Add(extensions);
        }

        /// <summary>
        /// Reported as true whatever the sheet holds, even when WriteRelationshipEntries returns
        /// without writing any entry.
        /// </summary>
        public override bool HasRelationships { get; } = true;

        /// <summary>
        /// Exposes the id that follows the pivot relationships. The constructor seeds it, while
        /// WriteRelationshipEntries numbers its entries with its own local counter starting at 1.
        /// </summary>
        public int NextRelId
        {
            get { return order; }
            set { order = value; }
        }

        /// <summary>
        /// An ActiveRange of -1 stands for no value, so the order attribute is omitted. Any other
        /// value, including 0, is written.
        /// </summary>
        public override void WriteAttributes(XmlWriterBase a)
        {
            if (this.worksheet.ActiveRange != -1)
            {
                a.WriteProperty("order", worksheet.ActiveRange);
            }
        }

        /// <summary>
        /// Writes rels entries in a fixed order: pivot tables, hyperlinks, tables, drawing, VML
        /// drawings, control properties, slicers, then comments. Ids come from a local counter, so
        /// an entry's id depends on how many entries were written before it; target file numbers
        /// come from the SheetDefaults counters instead. Nothing is written when styles are
        /// excluded from the save options.
        /// </summary>
        public override void WriteRelationshipEntries(XmlWriterBase w)
        {
            if (!Link.SaveOptions2.IncludeStyles)
            {
                return;
            }

            // Example: one pivot table and two qualifying hyperlinks give rId1, rId2 and rId3, so
            // the first table then gets rId4.
            int relId = 1;

            // PivotTables
            IPivotTable2 tableInfos = worksheet.DataTables;
            // One pivotTable relationship per data table, each numbered from rels.Divisor.
            for (int tableInd = 0; tableInd < tableInfos.Tables.Count; tableInd++)
            {
                RelationshipWriter.WriteRelationship(w, "rId" + relId++,
                    @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotTable",
                    "../pivotTables/pivotTable" + rels.Divisor++ + ".xml", null);
            }

            IHyperlinkCollection hyperlinks = worksheet.CellData2;
            for (int index = 0; index < worksheet.CellData2.Links.Count; index++)
            {
                Hyperlink2 hyperlink = hyperlinks.Links[index];

                // Only hyperlinks whose IsExternal flag is false and whose Address is non-empty
                // get a relationship; the others consume no id.
                if (!hyperlink.IsExternal && !string.IsNullOrEmpty(hyperlink.Address))
                {
                    // An Address starting with mailto: at position 0 (ordinal match), with a
                    // SubAddress not equal to "", gets the target Address + "?subject=" +
                    // SubAddress. Every other qualifying link targets its Address alone.
                    if (hyperlink.Address.IndexOf("mailto:", StringComparison.Ordinal) == 0 && hyperlink.SubAddress != "")
                    {
                        RelationshipWriter.WriteRelationship(w, "rId" + relId++, @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink", hyperlink.Address + "?subject=" + hyperlink.SubAddress, "External");
                    }
                    else
                    {
                        RelationshipWriter.WriteRelationship(w, "rId" + relId++, @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink", hyperlink.Address, "External");
                    }
                }
            }

            // One table relationship per table, written attribute by attribute and numbered from
            // rels.Multiplier.
            for (int i = 0; i < worksheet.Tables.Tables.Count; i++)
            {
                w.WriteStartElement();
                w.WriteAttribute("n_", "Relationship");
                w.WriteAttribute("Id", "rId" + relId++);
                w.WriteAttribute("Type", @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/table");
                w.WriteAttribute("Target", @"../tables/table" + rels.Multiplier++ + ".xml");
                w.WriteEndElement();
            }

            // The drawing relationship uses the same flag that added DrawingStep, and its file
            // number comes from rels.Spacing.
            if (this.needDrawingRelationship)
            {
                w.WriteStartElement();
                w.WriteAttribute("n_", "Relationship");
                w.WriteAttribute("Id", "rId" + relId++);
                w.WriteAttribute("Type", @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing");
                w.WriteAttribute("Target", @"../drawings/drawing" + rels.Spacing++ + ".xml");
                w.WriteEndElement();
            }

            // Both VML relationships draw from rels.Thickness. When both apply, the sheet VML part
            // and the picture part get consecutive numbers, for example vmlDrawing4.xml then
            // vmlDrawing5.xml.
            if (needVmlDrawingRelationship)
            {
                w.WriteStartElement();
                w.WriteAttribute("n_", "Relationship");
                w.WriteAttribute("Id", "rId" + relId++);
                w.WriteAttribute("Type", @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing");
                w.WriteAttribute("Target", @"../drawings/vmlDrawing" + rels.Thickness++ + ".xml");
                w.WriteEndElement();
            }

            if (needTextVmlDrawingRelationship)
            {
                w.WriteStartElement();
                w.WriteAttribute("n_", "Relationship");
                w.WriteAttribute("Id", "rId" + relId++);
                w.WriteAttribute("Type", @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing");
                w.WriteAttribute("Target", @"../drawings/vmlDrawing" + rels.Thickness++ + ".xml");
                w.WriteEndElement();
            }

            // One ctrlProp relationship per control link, each numbered from rels.Scale.
            foreach (ShapeBinding ctrlProp in this.worksheet.Events.ControlLinks)
            {
                w.WriteStartElement();
                w.WriteAttribute("n_", "Relationship");
                w.WriteAttribute("Id", "rId" + relId++);
                w.WriteAttribute("Type", @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp");
                w.WriteAttribute("Target", @"../ctrlProps/ctrlProp" + rels.Scale++ + ".xml");
                w.WriteEndElement();
            }

            // At most two slicer relationships are written, however many slicers there are: one if
            // any cache has a LinkedTable, and one if any cache without a LinkedTable has source
            // tables.
            if (worksheet.SlicerCache.SlicerList.Count > 0)
            {
                bool slicersHasFeatureProp = false;
                bool slicersHasItemsWithNoData = false;
                foreach (SlicerCache4 slicerCacheInfo in worksheet.SlicerCache.SlicerList)
                {
                    // Caches are looked up by CacheName in the workbook's shape collection. A name
                    // that resolves to anything other than SlicerCache3 adds no relationship.
                    if (worksheet.Workbook2.DrawingObjects.Shapes[slicerCacheInfo.CacheName] is SlicerCache3 psc)
                    {
                        if (psc.LinkedTable != null)
                        {
                            slicersHasFeatureProp = true;
                        }
                        else if (psc.SourceTables != null && psc.SourceTables.Count > 0)
                        {
                            slicersHasItemsWithNoData = true;
                        }
                    }
                }

                if (slicersHasFeatureProp)
                {
                    w.WriteStartElement();
                    w.WriteAttribute("n_", "Relationship");
                    w.WriteAttribute("Id", "rId" + relId++);
                    w.WriteAttribute("Type", @"http://schemas.microsoft.com/office/2007/relationships/slicer");
                    w.WriteAttribute("Target", @"../slicers/slicer" + rels.Stride++ + ".xml");
                    w.WriteEndElement();
                }

                if (slicersHasItemsWithNoData)
                {
                    w.WriteStartElement();
                    w.WriteAttribute("n_", "Relationship");
                    w.WriteAttribute("Id", "rId" + relId++);
                    w.WriteAttribute("Type", @"http://schemas.microsoft.com/office/2007/relationships/slicer");
                    w.WriteAttribute("Target", @"../slicers/slicer" + rels.Stride++ + ".xml");
                    w.WriteEndElement();
                }
            }

            // A single comments relationship covers both legacy comments and threads. Its file
            // number comes from rels.Ratio.
            if (worksheet.Comments3.Comments.Comments.Count > 0 || worksheet.Groups.Threads.Threads.Count > 0)
            {
                w.WriteStartElement();
                w.WriteAttribute("n_", "Relationship");
                w.WriteAttribute("Id", "rId" + relId++);
                w.WriteAttribute("Type", @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments");
                w.WriteAttribute("Target", @"../comments" + rels.Ratio++ + ".xml");
                w.WriteEndElement();
            }
        }

        /// <summary>
        /// Opens the LosslessMode part and one element at the start and closes that element at the
        /// very end, writing sheet settings in between. Many entries are written only when they
        /// differ from a default or when the save options include styles, so a default sheet
        /// produces a short block. The method also changes state outside itself: it caches the
        /// used-name set on Link, and it may add a sheetOptions entry to the worksheet's
        /// ExtraOptions.
        /// </summary>
        public override void WriteExtras(XmlWriterBase w)
        {
            w.WriteStartPart(XmlNames.LosslessMode);
            w.WriteStartElement();
            // AllowCellOverflow is written as true on every call.
            w.WriteProperty(XmlNames.AllowCellOverflow, true);
            // Sheet-scoped defined names are written only when the sheet has any.
            if (worksheet.CalculationOptions.Workbook.Count > 0)
            {
                // IsInline is switched on for the defined-names array and back off once the array
                // is closed.
                w.IsInline = true;
                // hasUnusedNames is true when unused names are to be left out; only in that case
                // is the used-name set needed.
                bool hasUnusedNames = !Link.SaveOptions2.IncludeUnusedNames;

                // The used-name set is computed once and cached on Link, so later sheets sharing
                // the same context reuse it instead of querying the calculation engine again.
                if (hasUnusedNames && Link.RecordFlags2 == null)
                    Link.RecordFlags2 = workbook.CalculationEngine.GetUsedNames();

                w.WriteStartPart("definedNames");
                w.WriteStartChildren();
                foreach (ViewState2 name in worksheet.CalculationOptions.Workbook)
                {
                    // ShouldSkipDefinedName decides from the cached set, the name's caption, this
                    // sheet's name and the flag; a skipped name writes nothing.
                    if (WorkbookXmlWriter.ShouldSkipDefinedName(Link.RecordFlags2, name.Caption, worksheet.Name, hasUnusedNames))
                        continue;

                    w.WriteStartElement();
                    w.WriteAttribute(XmlNames.NumberPrefix, "definedName");
                    w.WriteAttribute("name", name.Caption);
                    if (!string.IsNullOrEmpty(name.Description))
                    {
                        // Comments are cut to at most 255 characters. A 300-character description
                        // writes its first 255, and a 40-character one is written whole.
                        w.WriteAttribute("comment", name.Description.Substring(0, name.Description.Length >= 255 ? 255 : name.Description.Length));
                    }
                    w.WriteProperty("isReadOnly", name.Hidden);
                    // localSheetId is this worksheet's Index, which ties each written name to this
                    // sheet.
                    w.WriteProperty("localSheetId", worksheet.Index);
                    w.WriteStartPart(XmlNames.ColorPrefix);

                    w.WriteStartChildren();
                    w.WriteValue6(name.Text);
                    w.WriteEndChildren();

                    w.WriteEndElement();
                }
                w.WriteEndChildren();
                w.IsInline = false;
            }

            // The default style is written only when styles are included.
            if (Link.SaveOptions2.IncludeStyles)
                WriteSheetView(w);

            if (worksheet.SheetView.PaneState != null)
            {
                // Frozen counts are written only for the Frozen and FrozenSplit pane states. A
                // null PaneState or any other state writes neither count.
                if (worksheet.SheetView.PaneState.State == PaneState.Frozen ||
                    worksheet.SheetView.PaneState.State == PaneState.FrozenSplit)
                {
                    w.WriteProperty("frozenRowCount", worksheet.SheetView.FrozenColumnEnd);
                    w.WriteProperty("frozenColCount", worksheet.SheetView.FrozenRowEnd);
                }
            }
            // Color2.Transparent is treated as unset; any other color is written as a CSS rgb
            // string.
            if (worksheet.SheetView.PrintOrder != Color2.Transparent)
            {
                w.WriteAttribute("frozenlineColor", StyleWriter.ToCssRgb(worksheet.SheetView.PrintOrder, 0));
            }

            // MultiRange and Cell are the omitted defaults; other values are written as their
            // integer enum values.
            if (worksheet.Selection.Mode != ReferenceKind.MultiRange)
            {
                w.WriteProperty("selectionPolicy", (int)worksheet.Selection.Mode);
            }

            if (worksheet.Selection.ActivePane != RangeUnit.Cell)
            {
                w.WriteProperty("selectionUnit", (int)worksheet.Selection.ActivePane);
            }

            if (Link.SaveOptions2.IncludeStyles)
            {
                // These four trailing-freeze values are written whenever styles are included,
                // whether or not they hold defaults.
                w.WriteProperty("frozenTrailingRowCount", worksheet.SheetView.FrozenTrailingRowCount);
                w.WriteProperty("frozenTrailingRowStickToEdge", worksheet.SheetView.FrozenTrailingRowStickToEdge);
                w.WriteProperty("frozenTrailingColCount", worksheet.SheetView.FrozenTrailingColumnCount);
                w.WriteProperty("frozenTrailingColumnStickToEdge", worksheet.SheetView.FrozenTrailingColumnStickToEdge);
            }

            // The gridline part appears only when a per-direction setting exists, when gridlines
            // are off, or when ShowObjects is false. Otherwise it is omitted entirely.
            if (worksheet.SheetView.ShowHorizontalGridlines.HasValue ||
                worksheet.SheetView.ShowVerticalGridlines.HasValue ||
                !worksheet.SheetView.ShowGridlines ||
                !worksheet.SheetView.ShowObjects
                )
            {
                w.WriteStartPart("gridline");
                w.WriteStartElement();

                // Explicit per-direction values take precedence: if either is set, ShowGridlines
                // is not consulted and only the set directions are written. With neither set and
                // ShowGridlines false, both directions are written as false.
                if (worksheet.SheetView.ShowHorizontalGridlines.HasValue || worksheet.SheetView.ShowVerticalGridlines.HasValue)
                {
                    if (worksheet.SheetView.ShowHorizontalGridlines.HasValue)
                        w.WriteProperty("showHorizontalGridline", worksheet.SheetView.ShowHorizontalGridlines.Value);
                    if (worksheet.SheetView.ShowVerticalGridlines.HasValue)
                        w.WriteProperty("showVerticalGridline", worksheet.SheetView.ShowVerticalGridlines.Value);
                }
                else if (!worksheet.SheetView.ShowGridlines)
                {
                    w.WriteProperty("showHorizontalGridline", false);
                    w.WriteProperty("showVerticalGridline", false);
                }

                // With ShowObjects false, the worksheet's GridlineColor is written as hex. In
                // every other case that reaches this block, the fixed rgb(212, 212, 212) string is
                // written.
                if (!worksheet.SheetView.ShowObjects)
                {
                    var color = worksheet.GridlineColor;
                    w.WriteAttribute("color", StyleWriter.ToHexColor(color, 0));
                }
                else
                {
                    w.WriteAttribute("color", "rgb(212, 212, 212)");
                }
                w.WriteEndElement();
            }

            // rowHeaderData
            if (worksheet.PreviousSheet != null)
            {
                // A PreviousSheet, when present, replaces the stored RowHeaderData string: it is
                // serialized to a JSON string and written raw.
                w.WriteStartPart("rowHeaderData");

                StringJsonWriter writer = new StringJsonWriter();
                SheetSerializer2 convertor = new SheetSerializer2();
                convertor.WriteSheet(worksheet.PreviousSheet, writer, AttachmentStore.Empty);
                string data = writer.ToString();
                w.WriteRawValue2(data);
            }
            else if (!string.IsNullOrEmpty(worksheet.RowHeaderData))
            {
                w.WriteStartPart("rowHeaderData");
                w.WriteRawValue2(worksheet.RowHeaderData);
            }

            // colHeaderData
            if (worksheet.NextSheet != null)
            {
                // NextSheet takes precedence over both the stored ColumnHeaderData and the column
                // bindings.
                w.WriteStartPart("colHeaderData");
                StringJsonWriter writer = new StringJsonWriter();
                SheetSerializer2 convertor = new SheetSerializer2();
                convertor.WriteSheet(worksheet.NextSheet, writer, AttachmentStore.Empty);
                w.WriteRawValue2(writer.ToString());
            }
            else
            {
                // The column binding ranges decide whether the stored ColumnHeaderData passes
                // through as is or is merged with the binding captions.
                IntervalList cols = worksheet.Bindings.Columns.Spans.ToRanges();
                if (!string.IsNullOrEmpty(worksheet.ColumnHeaderData)
                    || !cols.IsEmpty)
                {
                    string strSet = null;
                    // With no binding ranges, the stored string is written unchanged.
                    if (cols.IsEmpty)
                    {
                        strSet = worksheet.ColumnHeaderData;
                    }
                    else
                    {
                        // ColumnHeaderData must parse to a JSON object, because the cast to
                        // JObject fails for other JSON shapes. A null string leaves headerData
                        // null.
                        var headerData = worksheet.ColumnHeaderData != null ? (JObject)JsonConvert.DeserializeObject(worksheet.ColumnHeaderData) : null;

                        var dataTable = headerData != null && headerData["dataTable"] != null ? headerData["dataTable"] : null;
                        // When the stored data already has a dataTable, each non-empty binding
                        // Format is written to dataTable["0"][column]["value"], overwriting an
                        // existing value or adding a new entry. Example: column 2 with Format Name
                        // gives dataTable.0.2.value = Name.
                        if (dataTable != null)
                        {
                            var dataTable0 = dataTable["0"];
                            foreach (TextSpan colRange in cols)
                            {
                                for (int i = colRange.Start; i < colRange.Length; i++)
                                {
                                    string text = worksheet.Bindings.Columns.GetValueAt(0, i).Format;

                                    if (!string.IsNullOrEmpty(text))
                                    {
                                        if (dataTable0[i.ToString()] != null)
                                        {
                                            dataTable0[i.ToString()]["value"] = text;
                                        }
                                        else
                                        {
                                            ((JObject)(dataTable0 as JObject)).Add(new JProperty(i.ToString(), new JObject(new JProperty("value", text))));
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a dataTable, a fresh one is built from the binding columns
                            // and added. headerData first becomes a new empty object if the stored
                            // string was null.
                            var newRow = GetRowHeaderData(worksheet);
                            if (headerData == null)
                            {
                                headerData = new JObject();
                            }

                            headerData.Add(new JProperty("dataTable", newRow));
                        }

                        // The merged object is serialized back to a string and written raw, the
                        // same way as the pass-through case.
                        strSet = JsonConvert.SerializeObject(headerData);
                    }

                    w.WriteStartPart("colHeaderData");
                    w.WriteRawValue2(strSet);
                }
            }

            // rowHeaderSpan
            if (worksheet.PreviousSheet != null)
            {
                // With a PreviousSheet, its merges are written as an array of row, col, rowCount
                // and colCount objects. If it has no merges nothing is written, and the stored
                // RowHeaderSpan is not used as a fallback.
                List<CellRange4> rangeList = worksheet.PreviousSheet.GetAllMerges().ToList();
                if (rangeList.Count > 0)
                {
                    w.WriteStartPart("rowHeaderSpan");
                    w.WriteStartChildren();
                    foreach (CellRange4 range in rangeList)
                    {
                        w.WriteStartElement();
                        w.WriteProperty("row", range.Row);
                        w.WriteProperty("col", range.Column);

                        w.WriteProperty("rowCount", range.RowCount);
                        w.WriteProperty("colCount", range.ColumnCount);
                        w.WriteEndElement();
                    }
                    w.WriteEndChildren();
                }
            }
            else if (!string.IsNullOrEmpty(worksheet.RowHeaderSpan))
            {
                w.WriteStartPart("rowHeaderSpan");
                w.WriteRawValue2(worksheet.RowHeaderSpan);
            }

            // colHeaderSpan
            if (worksheet.NextSheet != null)
            {
                // Same rule as the row header span, applied to the NextSheet: merges are written
                // when present, and the stored ColumnHeaderSpan is ignored while a NextSheet
                // exists.
                List<CellRange4> rangeList = worksheet.NextSheet.GetAllMerges().ToList();
                if (rangeList.Count > 0)
                {
                    w.WriteStartPart("colHeaderSpan");
                    w.WriteStartChildren();
                    foreach (CellRange4 range in rangeList)
                    {
                        w.WriteStartElement();
                        w.WriteProperty("row", range.Row);
                        w.WriteProperty("col", range.Column);

                        w.WriteProperty("rowCount", range.RowCount);
                        w.WriteProperty("colCount", range.ColumnCount);
                        w.WriteEndElement();
                    }
                    w.WriteEndChildren();
                }
            }
            else if (!string.IsNullOrEmpty(worksheet.ColumnHeaderSpan))
            {
                w.WriteStartPart("colHeaderSpan");
                w.WriteRawValue2(worksheet.ColumnHeaderSpan);
            }

            // Row and column header infos are stored JSON strings, written raw only when
            // non-empty.
            if (!string.IsNullOrEmpty(worksheet.RowHeaderColumnInfos))
            {
                w.WriteStartPart("rowHeaderColInfos");
                w.WriteRawValue2(worksheet.RowHeaderColumnInfos);
            }

            if (!string.IsNullOrEmpty(worksheet.ColumnHeaderRowInfos))
            {
                w.WriteStartPart("colHeaderRowInfos");
                w.WriteRawValue2(worksheet.ColumnHeaderRowInfos);
            }

            // Uses the same test as the constructor, so this writes the store that was filled
            // there.
            if (worksheet.ChartObjects.Cells.Spans.Count > 0)
            {
                w.WriteStartPart("attachments");
                WriteAttachments(w, this.atw);
            }

            // Header counts follow the same precedence as the header data: the PreviousSheet or
            // NextSheet size when that sheet exists, the stored count otherwise. A present sheet
            // without a max count writes nothing, even if a stored count exists.
            if (worksheet.PreviousSheet != null)
            {
                if (worksheet.PreviousSheet.MaxColumnCount.HasValue)
                {
                    w.WriteProperty("rowHeaderColCount", worksheet.PreviousSheet.MaxColumnCount.Value);
                }
            }
            else if (worksheet.RowHeaderColumnCount.HasValue)
            {
                w.WriteProperty("rowHeaderColCount", worksheet.RowHeaderColumnCount.Value);
            }

            if (worksheet.NextSheet != null)
            {
                if (worksheet.NextSheet.MaxRowCount.HasValue)
                {
                    w.WriteProperty("colHeaderRowCount", worksheet.NextSheet.MaxRowCount.Value);
                }
            }
            else if (worksheet.ColumnHeaderRowCount.HasValue)
            {
                w.WriteProperty("colHeaderRowCount", worksheet.ColumnHeaderRowCount.Value);
            }

            // autoGenerateColumns is written only as false; true is the omitted default.
            if (!worksheet.AutoGenerateColumns)
            {
                w.WriteProperty("autoGenerateColumns", false);
            }

            // The row and column info arrays come after the scalar header settings and before the
            // cell states.
            WriteRows(w);
            WriteColumns(w);

            if (Link.SaveOptions2.IncludeStyles)
            {
                WriteCellStates(w);
            }

            // An outline column index of -1 stands for no outline column, so the options part is
            // skipped.
            if (worksheet.OutlineColumn != null && worksheet.OutlineColumn.ColumnIndex != -1)
            {
                w.WriteStartPart("outlineColumnOptions");
                WriteOutlineColumn(worksheet.OutlineColumn, w);
            }

            // The outline visibility flags are written only when false and only when styles are
            // included.
            if (!worksheet.ShowRowOutline && Link.SaveOptions2.IncludeStyles)
                w.WriteProperty("showRowOutline", false);
            if (!worksheet.ShowColumnOutline && Link.SaveOptions2.IncludeStyles)
                w.WriteProperty("showColumnOutline", false);

            // Each Tags string is written raw as one element of the floatingObjects array.
            if (worksheet.Tags.Count > 0 && Link.SaveOptions2.IncludeStyles)
            {
                w.WriteStartPart("floatingObjects");
                w.WriteStartChildren();
                foreach (string str in worksheet.Tags)
                {
                    w.WriteRawValue2(str);
                }
                w.WriteEndChildren();
            }

            if (worksheet.Tag != null)
            {
                XmlWriterHelpers.WriteValue(w, worksheet.Tag, false);
            }

            // Each auto-merge group writes its range and four enum settings, the settings as
            // integers.
            var list3 = worksheet.OutlineHolder.Groups;
            if (list3.Count != 0)
            {
                w.WriteStartPart("autoMerge");
                w.WriteStartElement();
                {
                    w.WriteStartPart("autoMergeRangeInfos");
                    w.WriteStartChildren();

                    foreach (AutoMergeRangeInfo info in list3)
                    {
                        w.WriteStartElement();
                        {
                            w.WriteStartPart("range");
                            JsonModelHelper.WriteRegion(info.Range, w);

                            w.WriteProperty("direction", (int)info.Direction);
                            w.WriteProperty("mode", (int)info.Mode);
                            w.WriteProperty("sheetArea", (int)info.SheetArea);
                            w.WriteProperty("selectionMode", (int)info.SelectionMode);
                        }
                        w.WriteEndElement();
                    }

                    w.WriteEndChildren();
                }
                w.WriteEndElement();
            }

            w.WriteStartPart("theme");
            // The theme is the workbook's theme, so every sheet writes the same theme data.
            new ThemePartWriter(workbook.RenderContext.Styles.ThemeSettings).WriteXml(w);
            {
                // The shape collection option exists only when ShapeSnapMode has a value.
                if (worksheet.ShapeSnapMode.HasValue)
                {
                    w.WriteStartPart("shapeCollectionOption");
                    w.WriteStartElement();
                    w.WriteProperty("snapMode", worksheet.ShapeSnapMode.Value);
                    w.WriteEndElement();
                }
            }

            if (Link.SaveOptions2.IncludeStyles)
            {
                // The stored states JSON and the state rules are written only when styles are
                // included.
                if (worksheet.States != null)
                {
                    w.WriteStartPart("states");
                    w.WriteRawValue2(worksheet.States);
                }

                StateRulesSerializer.WriteStateRules(worksheet, w);
            }

            // Both values are truncated to int before being compared with 20 and 40. Example: 20.7
            // and 40.2 compare as 20 and 40, so no defaults part is written; a width of 21.0
            // writes both truncated values.
            if ((int)worksheet.DefaultColumnWidth != 20 || (int)worksheet.DefaultRowHeight != 40)
            {
                w.WriteStartPart("defaults");
                w.WriteStartElement();
                w.WriteProperty("colHeaderRowHeight", (int)worksheet.DefaultColumnWidth);
                w.WriteProperty("rowHeaderColWidth", (int)worksheet.DefaultRowHeight);
                w.WriteEndElement();
            }

            // The default data spans the column extent of the cell layout. The two ends from
            // GetExtent become the bounds passed to SerializeCells.
            RunList<int> columns = worksheet.CellLayout.Cells.Columns.Spans;
            if (columns != null && !columns.IsEmpty)
            {
                Tuple<int, int> range = worksheet.CellLayout.Cells.Columns.GetExtent();
                w.WriteStartPart("defaultData");
                w.WriteRawValue2(SheetSerializer2.SerializeCells(worksheet, range.Item1, range.Item2));
            }

            Reader.TableJsonNode sheetOptions = null;
            object options;
            // An existing sheetOptions entry is reused. When it is missing, an empty TableJsonNode
            // is created and stored in the worksheet's ExtraOptions, so writing changes the model
            // and a later write finds the entry.
            if (worksheet.ExtraOptions.TryGetValue("sheetOptions", out options))
            {
                sheetOptions = options as Reader.TableJsonNode;
            }
            else
            {
                sheetOptions = new Reader.TableJsonNode(null, new List<Reader.JsonProperty>());
                worksheet.ExtraOptions.Add("sheetOptions", sheetOptions);
            }

            // If an existing entry is not a TableJsonNode, the as cast yields null and these
            // header settings are not recorded. The auto-text values are set only when present,
            // while the two visibility flags are set on every call.
            if (sheetOptions != null)
            {
                if (worksheet.RowHeaderAutoText.HasValue)
                {
                    sheetOptions.Properties.SetValue("rowHeaderAutoText", worksheet.RowHeaderAutoText.Value);
                }
                if (worksheet.ColumnHeaderAutoText.HasValue)
                {
                    sheetOptions.Properties.SetValue("colHeaderAutoText", worksheet.ColumnHeaderAutoText.Value);
                }
                if (worksheet.RowHeaderAutoTextIndex.HasValue)
                {
                    sheetOptions.Properties.SetValue("rowHeaderAutoTextIndex", worksheet.RowHeaderAutoTextIndex.Value);
                }
                if (worksheet.ColumnHeaderAutoTextIndex.HasValue)
                {
                    sheetOptions.Properties.SetValue("colHeaderAutoTextIndex", worksheet.ColumnHeaderAutoTextIndex.Value);
                }
                sheetOptions.Properties.SetValue("rowHeaderVisible", worksheet.SheetView.ShowRowLabels);
                sheetOptions.Properties.SetValue("colHeaderVisible", worksheet.SheetView.ShowColumnLabels);
            }

            // Every ExtraOptions entry, including the sheetOptions just updated, is written under
            // its key: strings raw and TableJsonNode values as objects.
            foreach (var pair in worksheet.ExtraOptions)
            {
                w.WriteStartPart(pair.Key);
                if (pair.Value is string)
                {
                    w.WriteRawValue2(pair.Value as string);
                }
                else if (pair.Value is Reader.TableJsonNode)
                {
                    XmlWriterHelpers.WriteObject(w, pair.Value as Reader.TableJsonNode);
                }
            }

            if (Link.SaveOptions2.IncludeStyles)
            {
                // SheetOptionsWriter adds its output to the same open element, only when styles
                // are included.
                new SheetOptionsWriter(worksheet).WriteXml(w);
            }

            // A sheetType of 0 is omitted. For type 3, a reportLossless object carries the report
            // name, the render mode, any non-empty parameter strings, and printAllPages only when
            // it is true.
            if (worksheet.SheetType != 0)
            {
                w.WriteProperty("sheetType", worksheet.SheetType);
                if (worksheet.SheetType == 3)
                {
                    w.WriteStartPart("reportLossless");
                    w.WriteStartElement();
                    w.WriteAttribute("reportName", worksheet.ReportName);
                    w.WriteAttribute("renderMode", worksheet.RenderMode.ToString());
                    if (!string.IsNullOrEmpty(worksheet.ReportParameter))
                    {
                        w.WriteStartPart("parameter");
                        w.WriteRawValue2(worksheet.ReportParameter);
                    }
                    if (!string.IsNullOrEmpty(worksheet.ReportParameterUI))
                    {
                        w.WriteStartPart("parameterUI");
                        w.WriteRawValue2(worksheet.ReportParameterUI);
                    }
                    if (worksheet.ReportPrintAllPages)
                        w.WriteProperty("printAllPages", worksheet.ReportPrintAllPages);
                    w.WriteEndElement();
                }
            }
            // Closes the element opened right after the LosslessMode part at the top of the
            // method.
            w.WriteEndElement();
        }

        /// <summary>
        /// Writes the attachments as one object keyed by attachment key. Null values are skipped,
        /// so their keys do not appear.
        /// </summary>
        private static void WriteAttachments(XmlWriterBase w, AttachmentStore attachments)
        {
            w.WriteStartElement();
            foreach (KeyValuePair<string, Attachment> entry in attachments.Attachments)
            {
                if (entry.Value != null)
                {
                    w.WriteStartPart(entry.Key);

                    WriteAttachment(w, entry.Value);
                }
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Writes an attachment as an object with type, name and dataUrl, each omitted when null. A
        /// null attachment writes a null via WriteNull2 instead of an object.
        /// </summary>
        private static void WriteAttachment(XmlWriterBase w, Attachment item)
        {
            if (item == null)
            {
                w.WriteNull2();
                return;
            }

            w.WriteStartElement();
            if (item.Type != null)
            {
                w.WriteStartPart("type");
                w.WriteValue6(item.Type);
            }
            if (item.Name != null)
            {
                w.WriteStartPart("name");
                w.WriteValue6(item.Name);
            }
            if (item.DataUrl != null)
            {
                w.WriteStartPart("dataUrl");
                w.WriteValue6(item.DataUrl);
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Builds an object of the form {"0": {index: {"value": Format}}} from the column binding
        /// spans. Unlike the merge path in WriteExtras, it keeps entries whose Format is empty.
        /// </summary>
        private JObject GetRowHeaderData(Worksheet3 worksheet)
        {
            JObject rowHeader = new JObject();

            List<JProperty> rows = new List<JProperty>();

            foreach (TextSpan hrcr in worksheet.Bindings.Columns.Spans.ToRanges())
            {
                for (int rowIndex = hrcr.Start; rowIndex < hrcr.Length; rowIndex++)
                {
                    string text = worksheet.Bindings.Columns.GetValueAt(0, rowIndex).Format;
                    rows.Add(new JProperty(rowIndex.ToString(), new JObject(new JProperty("value", text))));
                }

            }
            rowHeader.Add(new JProperty("0", new JObject(rows)));
            return rowHeader;
        }

        /// <summary>
        /// Writes colInfos as one element per column up to the largest boundary. Boundaries are
        /// positions where binding, pivot, text, size or hidden runs start or end, and consecutive
        /// sorted boundaries form segments. The default-size flag, size and hidden flag are read
        /// once at each segment's start and reused for all its columns; binding, header, visibility
        /// and starSize are read per column. Example: boundaries {0, 3, 5} give segments 0–2 and
        /// 3–4, so five elements are written.
        /// </summary>
        private void WriteColumns(XmlWriterBase w)
        {
            w.WriteStartPart("colInfos");
            w.WriteStartChildren();
            double defaultHeight = WorkbookJsonSerializer.MeasureDefaultHeight(worksheet.Workbook2);
            HashSet<int> boundaries = new HashSet<int>();
            boundaries.Add(0);
            boundaries.Add(worksheet.Bindings.Columns.GetExtent().Item2);
            boundaries.Add(worksheet.Pivots.Columns.GetExtent().Item2);
            foreach (TaggedSpan<string> span in worksheet.ColumnAxis2.TextRuns)
            {
                boundaries.Add(span.Start);
                boundaries.Add(span.End);
            }
            // Size and hidden runs are added only when something besides 0 is already a boundary.
            // With only {0}, an empty colInfos array is written.
            if (boundaries.Count > 1)
            {
                foreach (TaggedSpan<double> span in worksheet.ColumnAxis2.SizeRuns)
                {
                    boundaries.Add(span.Start);
                    boundaries.Add(span.End);
                }
                foreach (IndexSpan span in worksheet.ColumnAxis2.HiddenRuns)
                {
                    boundaries.Add(span.Start);
                    boundaries.Add(span.End);
                }
            }

            // Sorting turns the set into ascending segment edges; the HashSet has already merged
            // duplicates.
            List<int> sorted = boundaries.ToList();
            sorted.Sort();
            FormulaUtil.RoundToPixels(worksheet.ColumnAxis2.SizeValue, defaultHeight, false);
            // Visibility is checked per column, unlike the hidden flag, which is taken only from
            // the segment start.
            // VisibleRuns.ToRangeSet chosen as GroupLevels.ToSpanList: the JSON column writer (SheetSerializer2.WriteSheetData) tests a hidden column against that set at this point.
            RangeSet visible = worksheet.ColumnAxis2.GroupLevels.ToSpanList();
            for (int x = 0; x < sorted.Count - 1; x++)
            {
                int start = sorted[x];
                int end = sorted[x + 1];
                // HasDefaultSize returns a nullable, and .Value throws if it has no value for the
                // segment's start column.
                bool isDefaultSize = worksheet.ColumnAxis2.HasDefaultSize(start, 1).Value;
                double size = worksheet.ColumnAxis2.GetRenderedSize(ExportFormat.Screen, start, true);
                bool hasHidden = worksheet.ColumnAxis2.HiddenRuns.Contains(start);
                for (int i = start; i < end; i++)
                {
                    w.WriteStartElement();
                    object binding = worksheet.Pivots.Columns.GetValueAt(0, i);
                    // A pivot binding value, when the column has one, is written first, before the
                    // header properties.
                    if (binding != null)
                    {
                        XmlWriterHelpers.WriteValue(w, binding, true);
                    }

                    TextStyleSettings header = worksheet.Bindings.Columns.GetValueAt(0, i);
                    if (header != null)
                    {
                        if (!header.Visible)
                        {
                            w.WriteProperty("resizable", false);
                        }
                        if (header.Scale.HasValue)
                        {
                            w.WriteProperty("width", header.Scale.Value);
                        }
                        if (!string.IsNullOrEmpty(header.Label))
                        {
                            w.WriteAttribute("formatter", header.Label);
                        }
                        if (!string.IsNullOrEmpty(header.Format))
                        {
                            w.WriteAttribute("name", header.Format);
                        }
                        if (!string.IsNullOrEmpty(header.Pattern))
                        {
                            w.WriteAttribute("displayName", header.Pattern);
                        }
                        if (header.Style != null)
                        {
                            AutoIo.Styles.ColumnSpec cellType = header.Style;
                            w.WriteStartPart("cellType");
                            AutoIo.JsonHelper.WriteJson<AutoIo.Styles.ColumnSpec>(w, cellType, new Action<JsonWriter, AutoIo.Styles.ColumnSpec>(AutoIo.StyleJsonWriter.WriteCellTypeOptions));
                        }
                    }

                    // visible false is written only when the segment start lies in a hidden run
                    // and the column is absent from the set built above.
                    if (hasHidden && !visible.Contains(i))
                    {
                        w.WriteProperty("visible", false);
                    }
                    // The size is written only for non-default widths, using the segment start's
                    // rendered screen size.
                    if (!isDefaultSize)
                    {
                        w.WriteProperty("size", size);
                    }
                    if (!string.IsNullOrEmpty(worksheet.ColumnAxis2.TextRuns.ValueAt(i)))
                    {
                        w.WriteAttribute("starSize", worksheet.ColumnAxis2.TextRuns.ValueAt(i));
                    }
                    w.WriteEndElement();
                }
            }
            w.WriteEndChildren();
        }

        /// <summary>
        /// Writes rowInfos as a positional array up to the end of the last starSize run. Rows
        /// without a value write null so indexes line up. Example: a last run starting at 3 with
        /// length 2 gives a count of 5 and entries for rows 0 to 4. With no runs, nothing is
        /// written.
        /// </summary>
        private void WriteRows(XmlWriterBase w)
        {
            int count = 0;
            if (worksheet.ColumnAxis.TextRuns.Count > 0)
            {
                TaggedSpan<string> last = worksheet.ColumnAxis.TextRuns.Segments[worksheet.ColumnAxis.TextRuns.Count - 1];
                count = last.Start + last.Length;
            }

            if (count > 0)
            {
                w.WriteStartPart("rowInfos");
                w.WriteStartChildren();
                for (int i = 0; i < count; i++)
                {
                    string starSize = worksheet.ColumnAxis.TextRuns.ValueAt(i);
                    if (string.IsNullOrEmpty(starSize))
                    {
                        w.WriteNull2();
                    }
                    else
                    {
                        w.WriteStartElement();
                        w.WriteAttribute("starSize", starSize);
                        w.WriteEndElement();
                    }
                }
                w.WriteEndChildren();
            }
        }

        /// <summary>
        /// Writes defaultStyle from the workbook's cell style 0 with every feature switched on,
        /// combined with the sheet's default fill and cell type, then normalized and serialized as
        /// JSON.
        /// </summary>
        private void WriteSheetView(XmlWriterBase w)
        {
            w.WriteStartPart("defaultStyle");
            _ = worksheet.CellValues;
            CellFormat3 defaultstyle = workbook.RenderContext.Layout.GetCellStyle(0);
            defaultstyle.SetAllFeatures();
            AutoIo.WorksheetStyles.CellFormat style = StyleConverter.CreateWorksheetStyle(
                worksheet.CellFills.DefaultValue, worksheet.CellType, defaultstyle, workbook, null);
            StyleConverter.NormalizeStyle(style);
            AutoIo.JsonHelper.WriteJson<AutoIo.WorksheetStyles.CellFormat>(w, style, new Action<JsonWriter, AutoIo.WorksheetStyles.CellFormat>(AutoIo.StyleJsonWriter.WriteCellStyle));
        }

        /// <summary>
        /// Writes the outline column options, omitting defaults. columnIndex is written on every
        /// call; showImage and showCheckBox only when true, showIndicator only when false, and
        /// maxLevel only when it is not 10. An indicator is written only when it stringifies to a
        /// non-empty string.
        /// </summary>
        private void WriteOutlineColumn(PictureState column, XmlWriterBase w)
        {
            w.WriteStartElement();
            w.WriteProperty("columnIndex", column.ColumnIndex);
            if (column.ShowImage)
                w.WriteProperty("showImage", column.ShowImage);
            if (column.ShowCheckBox)
                w.WriteProperty("showCheckBox", column.ShowCheckBox);
            if (!column.ShowIndicator)
                w.WriteProperty("showIndicator", column.ShowIndicator);
            if (column.Images.Count > 0)
            {
                WriteStrList(column.Images, w);

            }
            if (column.ExpandIndicator != null)
            {
                string strImage0 = StringifyImageOrValue(column.ExpandIndicator);
                if (!string.IsNullOrEmpty(strImage0))
                {
                    w.WriteAttribute("expandIndicator", strImage0);
                }
            }

            if (column.CollapseIndicator != null)
            {
                string strImage1 = StringifyImageOrValue(column.CollapseIndicator);
                if (!string.IsNullOrEmpty(strImage1))
                {
                    w.WriteAttribute("collapseIndicator", strImage1);
                }

            }
            if (column.MaxLevel != 10)
                w.WriteProperty("maxLevel", column.MaxLevel);
            if (column.CheckedItems.Count > 0)
            {
                w.WriteStartPart("data");
                WriteDataArray(column.CheckedItems, w);
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Writes the images as a string array in the list's order. Items that stringify to null or
        /// empty stay in place, so positions match the source list.
        /// </summary>
        private void WriteStrList(List<Tuple<object, ImageType>> stringOrImages, XmlWriterBase w)
        {
            w.WriteStartPart("images");
            List<string> arrayLike = new List<string>();
            foreach (Tuple<object, ImageType> tuple in stringOrImages)
            {
                arrayLike.Add(StringifyImageOrValue(tuple));
            }

            w.WriteArray(arrayLike.ToArray());
        }

        /// <summary>
        /// Converts an image-or-value tuple. A null tuple gives an empty string, a string item is
        /// returned as is, and a byte array becomes a data URI using the mapped image type. Any
        /// other item gives null.
        /// </summary>
        private string StringifyImageOrValue(Tuple<object, ImageType> tuple)
        {
            string strSet = null;
            if (tuple == null)
            {
                strSet = "";
            }
            else if (tuple.Item1 is string)
            {
                strSet = tuple.Item1 as string;
            }
            else if (tuple.Item1 is byte[])
            {
                strSet = StyleWriter.ToDataUri((byte[])tuple.Item1, ChartTypeHelper.ToModelImageType(tuple.Item2));
            }
            return strSet;
        }

        /// <summary>
        /// Writes the checked items as an object keyed by row index, each value being {checked:
        /// true}. Example: rows {2, 7} give the keys 2 and 7. Key order follows HashSet
        /// enumeration, not numeric order.
        /// </summary>
        private void WriteDataArray(HashSet<int> rows, XmlWriterBase w)
        {
            w.WriteStartElement();
            foreach (int key in rows)
            {
                w.WriteStartPart(key.ToString());
                WriteFilterItem(w);
            }

            w.WriteEndElement();
        }

        private void WriteFilterItem(XmlWriterBase w)
        {
            w.WriteStartElement();
            w.WriteProperty("checked", true);
            w.WriteEndElement();
        }

        /// <summary>
        /// Writes cellStates as two levels of objects keyed by the nested dictionary's integer
        /// keys. Each level holds an array of entries with a range and, when any of Protection,
        /// Format or Style exists, a converted style. An empty dictionary writes nothing.
        /// </summary>
        private void WriteCellStates(XmlWriterBase w)
        {
            Dictionary<int, Dictionary<int, List<StyleKey>>> cellStates = worksheet.Cache.PageBreaks;
            if (this.worksheet.Cache.PageBreaks.Count == 0) { return; }

            w.WriteStartPart("cellStates");
            w.WriteStartElement();
            foreach (KeyValuePair<int, Dictionary<int, List<StyleKey>>> pair in cellStates)
            {
                w.WriteStartPart(pair.Key.ToString());
                w.WriteStartElement();
                foreach (KeyValuePair<int, List<StyleKey>> item in pair.Value)
                {
                    w.WriteStartPart(item.Key.ToString());
                    w.WriteStartChildren();
                    foreach (StyleKey cellStateExtra in item.Value)
                    {
                        w.WriteStartElement();
                        w.WriteStartPart("range");
                        XmlWriterHelpers.WriteCellRange(cellStateExtra.Range, w);

                        // An entry without protection, format or style writes only its range.
                        if (cellStateExtra.Protection != null || cellStateExtra.Format != null || cellStateExtra.Style != null)
                        {
                            AutoIo.WorksheetStyles.CellFormat condition = StyleConverter.CreateWorksheetStyle(
                                cellStateExtra.Protection, cellStateExtra.Style, cellStateExtra.Format, workbook, null);

                            w.WriteStartPart("style");
                            AutoIo.JsonHelper.WriteJson<AutoIo.WorksheetStyles.CellFormat>(w, condition, new Action<JsonWriter, AutoIo.WorksheetStyles.CellFormat>(AutoIo.StyleJsonWriter.WriteCellStyle));
                        }

                        w.WriteEndElement();
                    }

                    w.WriteEndChildren();
                }

                w.WriteEndElement();
            }

            w.WriteEndElement();
        }

        /// <summary>
        /// BeforeWrite and AfterWrite bracket the writing of this part. A fresh ValueTable is
        /// installed on the workbook's sheet model, so each sheet starts with an empty one.
        /// </summary>
        public override void BeforeWrite()
        {
            this.workbook.SheetModel.Options = new ValueTable();
        }

        /// <summary>
        /// Clears the table so it does not outlast this sheet's write.
        /// </summary>
        public override void AfterWrite()
        {
            this.workbook.SheetModel.Options = null;
        }
    }
}
