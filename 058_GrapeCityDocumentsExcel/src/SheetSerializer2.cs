/*
 * Turns one worksheet into its JSON sheet object through a streaming writer, and reads pivot table
 * objects of that JSON back into the model. WriteSheet writes the sheet's properties in a fixed
 * order. It sizes the grid from the sheet's bounds and selection, and hands styles, data, tables,
 * comments, outlines, shapes and slicers to other serializers. The column and row header maps it
 * gets from WriteColumns and WriteRows feed the comment and slicer writers further on. The pivot
 * writers store each setting under a name that ReadPivotTable and its helpers map back to the same
 * member, and arrays of objects are read through ReadPivotObjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel
{
    internal partial class SheetSerializer2
    {
        #region member vars

        /// <summary>
        /// Shared by every instance; WriteSheet logs the row and column counts it settles on at
        /// debug level.
        /// </summary>
        private static readonly ILogger logger = LogHelper.GetLogger<SheetSerializer2>();

        /// <summary>
        /// JSON property names of the sheet object. Several of the same names also appear as string
        /// literals in WriteSheet, so renaming a property means changing both the constant and the
        /// literal.
        /// </summary>
        private const string NameKey = "name";
        private const string IsSelectedKey = "isSelected";
        private const string IndexKey = "index";
        private const string OrderKey = "order";
        private const string DataKey = "data";
        private const string DataTableKey = "dataTable";
        private const string ValueKey = "value";
        private const string TagKey = "tag";
        private const string FormulaKey = "formula";
        private const string ColumnDataArrayKey = "columnDataArray";
        private const string RowDataArrayKey = "rowDataArray";
        private const string SheetTypeKey = "sheetType";
        private const string ColumnsKey = "columns";
        private const string RowsKey = "rows";
        /// <summary>
        /// Grid size defaults: WriteSheet assigns them and then replaces them in both branches of
        /// its size choice, with the sheet's stored maxima or with GetSheetBounds.
        /// </summary>
        private const int DefaultRowCount = 200;
        private const int DefaultColumnCount = 20;

        private const string StyleKey = "style";
        private const string AllowCellOverflowKey = "allowCellOverflow";
        private const string DefaultDataNodeKey = "defaultDataNode";

        private const string NamedStylesKey = "namedStyles";
        private const string AutoMergeRangeInfosKey = "autoMergeRangeInfos";
        private const string ValidationsKey = "validations";
        private const string SizeKey = "size";
        private const string SpansKey = "spans";
        private const string GridlineKey = "gridline";
        private const string ShowHorizontalGridlineKey = "showHorizontalGridline";
        private const string ShowVerticalGridlineKey = "showVerticalGridline";
        private const string SheetTabColorKey = "sheetTabColor";
        private const string ConditionalFormatsKey = "conditionalFormats";
        private const string TablesKey = "tables";
        private const string DefaultDataValidatorKey = "DefaultDataValidator";

        private const string CommentsKey = "comments";
        private const string ThemeKey = "theme";
        private const string NamesKey = "names";

        private const string RowFilterKey = "rowFilter";
        private const string AutoGenerateColumnsKey = "autoGenerateColumns";
        private const string ColHeaderAutoTextKey = "colHeaderAutoText";
        private const string FrozenRowCountKey = "frozenRowCount";
        private const string FrozenColCountKey = "frozenColCount";

        private const string ShowRowOutlineKey = "showRowOutline";
        private const string ShowColumnOutlineKey = "showColumnOutline";
        private const string RowOutlinesKey = "rowOutlines";
        private const string ColumnOutlinesKey = "columnOutlines";
        private const string SlicersKey = "slicers";

        private const string ShowFormulasKey = "showFormulas";
        private const string ShowZerosKey = "showZeros";

        private const string CellStatesKey = "cellStates";
        private const string StatesKey = "states";
        private const string RowKey = "row";
        private const string ColumnKey = "column";
        private const string FrozenTrailingRowStickToEdgeKey = "frozenTrailingRowStickToEdge";
        private const string FrozenTrailingColumnStickToEdgeKey = "frozenTrailingColumnStickToEdge";

        internal const string BackgroundImageKey = "backgroundImage";
        internal const string BackgroundImageLayoutKey = "backgroundImageLayout";
        internal const string TemplateKey = "template";
        /// <summary>
        /// ReportNameKey and the keys after it name properties that WriteSheet writes for a report
        /// template sheet (SheetType 3), at the sheet level after its nested "template" object is
        /// closed.
        /// </summary>
        internal const string ReportNameKey = "reportName";
        internal const string RenderModeKey = "renderMode";
        internal const string DirtyStyleKey = "dirtyStyle";
        internal const string ParameterKey = "parameter";
        internal const string ParameterUIKey = "parameterUI";
        internal const string PrintAllPagesKey = "printAllPages";

        /// <summary>
        /// Written as the dirtyStyle of a report template sheet whose own DirtyStyle is null or
        /// empty. WriteRawValue inserts it as it stands, so the text must stay valid JSON.
        /// </summary>
        internal const string DefaultDirtyStyleJson = "{\"vAlign\":0,\"decoration\":{\"cornerFold\":{\"size\":6,\"position\":1,\"color\":\"#FF3D00\"}}}";

        #endregion

        private Dictionary<string, NamedStyle> namedStyles;
        private ExportFlags autoFilterState;
        /// <summary>
        /// Set through ExportState and passed to ShapeJsonConverter.WriteShapes when the sheet's
        /// shapes are written.
        /// </summary>
        private RenderOptions exportState;
        public string DefaultDataNode;
        public RunList<string> Messages;
        // Named styles of the sheet's columns, rows and cells as read, handed on to the caller's
        // list after the sheet (ReadSheet); styleKeys are the cell style names cached so far.
        private readonly List<StyleDefinition2> columnStyleNames = new List<StyleDefinition2>();
        private readonly List<StyleDefinition2> chartNameRefs = new List<StyleDefinition2>();
        private readonly List<StyleDefinition2> deferredRangesC = new List<StyleDefinition2>();
        private readonly List<string> styleKeys = new List<string>();

        /// <summary>
        /// Both setters are write-only; the values are kept in the fields above for the rest of the
        /// serializer to read.
        /// </summary>
        public ExportFlags ExportOptions { set => autoFilterState = value; }
        public RenderOptions ExportState { set => exportState = value; }

        /// <summary>
        /// Writes one sheet as a JSON object. The order of the steps matters: CollectStyledCells
        /// runs once before "data", and its results feed the range tags, the data writer, the
        /// validations and the named styles. WriteColumns and WriteRows come before comments and
        /// slicers because those writers take the header maps that the column and row writers
        /// return. After the closing brace, the sheet's unique names are reset and the writer is
        /// disposed.
        /// </summary>
        internal void WriteSheet(Worksheet4 sheet, JsonStreamWriter2 jw)
        {
            var s = sheet as Worksheet3;
            ResetCache(s);

            // When the sheet has both a stored maximum row count and a stored maximum column count
            // and IsCompactLayout() holds, those two values are used as they stand. Otherwise
            // GetSheetBounds supplies both values, and each stored maximum that has a value
            // replaces its half when IsCompactLayout() holds. For example, with bounds of 300 by
            // 15, only a stored row maximum of 50, and compact layout on, the grid is 50 rows by
            // 15 columns.
            int maxRowCount = DefaultRowCount;
            int maxColCount = DefaultColumnCount;
            if (s.MaxRowCount.HasValue && s.MaxColumnCount.HasValue && IsCompactLayout())
            {
                maxRowCount = s.MaxRowCount.Value;
                maxColCount = s.MaxColumnCount.Value;
            }
            else
            {
                var t = GetSheetBounds(s);
                maxRowCount = t.Item1;
                maxColCount = t.Item2;
                if (s.MaxRowCount.HasValue && IsCompactLayout())
                {
                    maxRowCount = s.MaxRowCount.Value;
                }
                if (s.MaxColumnCount.HasValue && IsCompactLayout())
                {
                    maxColCount = s.MaxColumnCount.Value;
                }
            }

            // Attachments are collected only when the chart object cells have spans. The same test
            // later decides whether "attachments" is written, and between the two, the store's
            // IdMap is handed to WriteSheetData.
            AttachmentStore ss = new AttachmentStore();
            if (s.ChartObjects.Cells.Spans.Count > 0)
            {
                ss.Write(s.ChartObjects, null);
            }
            logger.LogDebug($"MaxRowColumnCount of sheet[{s.Name}]: row[{maxRowCount}], column[{maxColCount}]");

            //<sheet>
            jw.StartObject();
            // A report template sheet nests all of its sheet content inside a "template" object.
            // The object is closed near the end, and the report name, render mode, dirty style and
            // parameters are then written beside it.
            if (s.SheetType == 3)
            {
                jw.WritePropertyName("template");
                jw.StartObject();
            }
            jw.WriteProperty(NameKey, s.Name);
            jw.WriteProperty(IsSelectedKey, s.SheetView.IsSelected);

            // The selection can widen the written rowCount and columnCount, but not the grid size
            // that the data writers receive. A plain block widens both counts. A whole-row range
            // (entire row, or 16384 columns) widens only rows, and a whole-column range (entire
            // column, or 1048576 rows) widens only columns. A range that is both kinds widens
            // nothing. Example: on a 200 by 20 grid, a selection at row 250 with 10 rows, at
            // column 3 with 2 columns, gives rowCount 260 and columnCount 20.
            int pRowCount = maxRowCount;
            int pColumnCount = maxColCount;

            var l = s.Selection.Cells;
            if (l != null)
            {
                foreach (var range in l)
                {
                    if (!range.IsEntireRow && !range.IsEntireColumn && range.RowCount != 1048576 && range.ColumnCount != 16384)
                    {
                        pColumnCount = Math.Max(pColumnCount, range.Column + range.ColumnCount);
                        pRowCount = Math.Max(pRowCount, range.Row + range.RowCount);
                    }
                    else
                    {
                        if (range.IsEntireRow || range.ColumnCount == 16384)
                        {
                            if (!range.IsEntireColumn && range.RowCount != 1048576)
                            {
                                pRowCount = Math.Max(pRowCount, range.Row + range.RowCount);
                            }
                        }
                        if (range.IsEntireColumn || range.RowCount == 1048576)
                        {
                            if (!range.IsEntireRow && range.ColumnCount != 16384)
                            {
                                pColumnCount = Math.Max(pColumnCount, range.Column + range.ColumnCount);
                            }
                        }
                    }
                }
            }
            // pRowCount and pColumnCount start at the grid size and only grow, so the Max here
            // leaves them unchanged.
            jw.WriteProperty("rowCount", Math.Max(pRowCount, maxRowCount));
            jw.WriteProperty("columnCount", Math.Max(pColumnCount, maxColCount));

            jw.WriteProperty(AllowCellOverflowKey, true);
            // ColumnHeaderAutoText is declared nowhere: taken as IsCalculated, the workbook's R1C1 flag ("referenceStyle" 1), as colHeaderAutoText 1 is numeric column headers.
            if (s.Workbook2.IsCalculated)
            {
                jw.WriteProperty(ColHeaderAutoTextKey, 1);
            }
            if (s.Tag != null)
            {
                WriteTag(jw, s.Tag);
            }
            if (s.Sparklines.DefaultValue != null)
            {
                WriteAltText(jw, s.Sparklines.DefaultValue);
            }

            var c = s.SheetData.Layout;
            // The tab colour is written only when its kind is not None.
            if (c.Kind != ColorKind.None)
            {
                StyleWriter.WriteColorProperty(s.Workbook2, SheetTabColorKey, c, jw, false, true, false);
            }

            WriteDefaultSizes(s, jw);

            // Header visibility is written only when false, and the header counts only when they
            // have values, so only non-default settings appear in the JSON.
            if (!s.SheetView.ShowRowLabels)
            {
                jw.WriteProperty("rowHeaderVisible", s.SheetView.ShowRowLabels);
            }
            if (!s.SheetView.ShowColumnLabels)
            {
                jw.WriteProperty("colHeaderVisible", s.SheetView.ShowColumnLabels);
            }
            if (s.RowHeaderColumnCount.HasValue)
            {
                jw.WriteProperty("rowHeaderColCount", s.RowHeaderColumnCount.Value);
            }
            if (s.ColumnHeaderRowCount.HasValue)
            {
                jw.WriteProperty("colHeaderRowCount", s.ColumnHeaderRowCount.Value);
            }

            // Row header data comes from the linked previous sheet when there is one. That sheet
            // is written recursively through the three-argument WriteSheet overload with an empty
            // attachment store. With no linked sheet, the stored JSON text, if it is non-empty, is
            // copied in raw.
            var dtAlterationNodes = AttachmentStore.Empty;
            if (s.PreviousSheet != null)
            {
                jw.WritePropertyName("rowHeaderData");
                WriteSheet(s.PreviousSheet, jw, dtAlterationNodes);
                jw.EndProperty();
            }
            else if (!string.IsNullOrEmpty(s.RowHeaderData))
            {
                jw.WritePropertyName("rowHeaderData");
                jw.WriteRawValue(s.RowHeaderData);
                jw.EndProperty();
            }

            // With no linked next sheet, colHeaderData is written when there is stored JSON or the
            // column bindings have spans. Without spans, the stored text goes in raw. With spans,
            // the text is parsed and each bound column's non-empty Format is set as that column's
            // value in row "0" of its dataTable.
            if (s.NextSheet != null)
            {
                jw.WritePropertyName("colHeaderData");
                WriteSheet(s.NextSheet, jw, dtAlterationNodes);
                jw.EndProperty();
            }
            else
            {
                // The bound columns come back as spans, each with a Start and a Length, which the
                // loop below walks column by column.
                var aReg = s.Bindings.Columns.Spans.ToRanges();
                if (!string.IsNullOrEmpty(s.ColumnHeaderData) || !aReg.IsEmpty)
                {
                    jw.WritePropertyName("colHeaderData");
                    if (aReg.IsEmpty)
                    {
                        jw.WriteRawValue(s.ColumnHeaderData);
                    }
                    else
                    {
                        // Parsing happens only on this path. A null ColumnHeaderData gives no
                        // object, so the dataTable branch is skipped and a new object holding the
                        // dataTable from BuildCellJson is written instead.
                        JObject jObj = s.ColumnHeaderData != null ? (JObject)JsonConvert.DeserializeObject(s.ColumnHeaderData) : null;
                        JToken dtJToken = jObj != null && jObj["dataTable"] != null ? jObj["dataTable"] : null;
                        if (dtJToken != null)
                        {
                            // Entries of row "0" are keyed by column number as text. Example: a
                            // span with Start 2 and Length 3 visits columns 2, 3 and 4. If column
                            // 3's binding has Format "Name", entry "3" gets value "Name": the
                            // value is replaced when the entry exists, and a new object is added
                            // when it does not.
                            var sz = dtJToken["0"];
                            foreach (TextSpan rr in aReg)
                            {
                                // The loop bound is the span's Start plus Length, so every
                                // column in the span is visited.
                                for (int c1 = rr.Start; c1 < rr.Start + rr.Length; c1++)
                                {
                                    var f = s.Bindings.Columns.GetValueAt(0, c1);
                                    var str = f.Format;
                                    if (!string.IsNullOrEmpty(str))
                                    {
                                        if (sz[c1.ToString()] != null)
                                        {
                                            sz[c1.ToString()][ValueKey] = str;
                                        }
                                        else
                                        {
                                            (sz as JObject).Add(new JProperty(c1.ToString(), new JObject(new JProperty(ValueKey, str))));
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a stored dataTable, the whole dataTable comes from
                            // BuildCellJson and is added to the parsed object, or to a new empty
                            // one when nothing was stored.
                            var dataNodes = BuildCellJson(s);
                            if (jObj == null)
                            {
                                jObj = new JObject();
                            }
                            jObj.Add(new JProperty(DataTableKey, dataNodes));
                        }
                        // The object is serialized back into one raw JSON string, so any other
                        // properties that the stored text held pass through unchanged.
                        jw.WriteRawValue(JsonConvert.SerializeObject(jObj));
                    }
                    jw.EndProperty();
                }
            }


            // The header spans and header infos are stored as JSON text and are copied in raw,
            // each only when non-empty.
            if (!string.IsNullOrEmpty(s.RowHeaderSpan))
            {
                jw.WritePropertyName("rowHeaderSpan");
                jw.WriteRawValue(s.RowHeaderSpan);
                jw.EndProperty();
            }

            if (!string.IsNullOrEmpty(s.ColumnHeaderSpan))
            {
                jw.WritePropertyName("colHeaderSpan");
                jw.WriteRawValue(s.ColumnHeaderSpan);
                jw.EndProperty();
            }

            if (!string.IsNullOrEmpty(s.RowHeaderColumnInfos))
            {
                jw.WritePropertyName("rowHeaderColInfos");
                jw.WriteRawValue(s.RowHeaderColumnInfos);
                jw.EndProperty();
            }

            if (!string.IsNullOrEmpty(s.ColumnHeaderRowInfos))
            {
                jw.WritePropertyName("colHeaderRowInfos");
                jw.WriteRawValue(s.ColumnHeaderRowInfos);
                jw.EndProperty();
            }

            // The four auto-text settings are nullable and are written only when they have values.
            if (s.RowHeaderAutoText.HasValue)
            {
                jw.WriteProperty("rowHeaderAutoText", s.RowHeaderAutoText.Value);
            }
            if (s.ColumnHeaderAutoText.HasValue)
            {
                jw.WriteProperty("colHeaderAutoText", s.ColumnHeaderAutoText.Value);
            }
            if (s.RowHeaderAutoTextIndex.HasValue)
            {
                jw.WriteProperty("rowHeaderAutoTextIndex", s.RowHeaderAutoTextIndex.Value);
            }
            if (s.ColumnHeaderAutoTextIndex.HasValue)
            {
                jw.WriteProperty("colHeaderAutoTextIndex", s.ColumnHeaderAutoTextIndex.Value);
            }

            if (s.SheetView.ShowFormulas)
            {
                jw.WriteProperty(ShowFormulasKey, true);
            }

            WriteSelection(s, jw);

            WriteGridlines(s, jw);

            // The defined names come from the workbook reached through the sheet's calculation
            // options and are written inside this sheet's "names" property.
            jw.WritePropertyName("names");

            WorkbookJsonSerializer.WriteDefinedNames(s.CalculationOptions.Workbook, jw);

            jw.EndProperty();// end "names"

            // depMap and validationsList are computed once and shared. The three range-tag
            // collections are built from depMap, and WriteSheetData, WriteDataValidations and
            // WriteStyleTables all read these results.
            var depMap = CollectStyledCells(s, out var validationsList);

            jw.WritePropertyName("data");

            // Cell, row and column tags are collected separately over the same grid size. The
            // resulting SheetRanges2 goes to WriteSheetData here and later to WriteStyleTables.
            var ssMap = new SheetRanges2
            {
                Cells = CollectRangeTags(s, depMap, RangeScope.Cell, maxRowCount, maxColCount),
                Rows = CollectRangeTags(s, depMap, RangeScope.Row, maxRowCount, maxColCount),
                Columns = CollectRangeTags(s, depMap, RangeScope.Column, maxRowCount, maxColCount)
            };

            // The grid size passed here is the one chosen above, not the selection-widened
            // rowCount and columnCount written earlier.
            WriteSheetData(s, maxRowCount, maxColCount, jw, ssMap, depMap, ss.IdMap);

            jw.EndProperty();

            // When IsRefreshOnLoad() holds, validations, named styles, frozen panes and spans are
            // left out. So are the later blocks for sparklines, conditional formats, tables,
            // comments, theme, outlines, auto filter, pivot tables, floating objects, shapes and
            // slicers.
            if (!IsRefreshOnLoad())
            {
                jw.WritePropertyName("validations");
                StyleWriter.WriteDataValidations(s, jw, validationsList);jw.EndProperty();

                jw.WritePropertyName("namedStyles");
                StyleWriter.WriteStyleTables(s, ssMap, jw, validationsList);
                jw.EndProperty();

                WriteFrozenPanes(s, jw);

                // Spans receive the same grid size as the data.
                jw.WritePropertyName(SpansKey);
                WriteSpans(s, jw, maxRowCount, maxColCount);
                jw.EndProperty();
            }

            //////////////////////Columns/Rows////////////////////////////
            jw.WritePropertyName(ColumnsKey);
            // WriteColumns and WriteRows return header list maps through out parameters. The
            // comment writers and the slicer writer further down take these maps, so these two
            // calls must come before those writers.
            WriteColumns(s, jw, out var columnHeaderListMap);
            jw.EndProperty();

            jw.WritePropertyName(RowsKey);
            WriteRows(s, maxRowCount, jw, out var rowHeaderListMap);
            jw.EndProperty();

            if (!IsRefreshOnLoad())
            {
                SparklineSerializer.WriteSparklineGroups(s, jw);

                //////////////////////conditional formats////////////////////////////
                if (s.Cells2.Rules.Count > 0)
                {
                    // Conditional formats, and the sheet's raw states JSON with them, are written
                    // only when the sheet has rules. An InvalidFormulaException from a rule is
                    // replaced by a new one whose message wraps the original message in a fixed
                    // prefix; the original exception is not attached to the new one.
                    jw.WritePropertyName("conditionalFormats");
                    try
                    {
                        new ConditionalFormatSerializer().WriteRules(s, jw);
                    }
                    catch (InvalidFormulaException fe)
                    {
                        throw new InvalidFormulaException("The condition format's formula is invalid! [" + fe.Message + "]");
                    }
                    jw.EndProperty();

                    // The states text is copied in raw, so it must already be valid JSON.
                    if (s.States != null)
                    {
                        jw.WritePropertyName(StatesKey);
                        jw.WriteRawValue(s.States);
                        jw.EndProperty();
                    }
                }

                //////////////////////tables////////////////////////////
                var tables = s.Tables;

                // The tables property is written only when the sheet has at least one table.
                if (tables.Tables.Count > 0)
                {
                    jw.WritePropertyName(TablesKey);
                    TableSerializer.WriteTables(s, tables, jw);
                    jw.EndProperty();
                }

                //////////////////////comments////////////////////////////
                var databaseRegion = s.Pictures;
                var threadedCommentThreads = s.Groups;

                // The comments property is written when either the plain comment list or the
                // threaded comment thread list is non-empty. Both writers add their entries to the
                // one array, plain comments first, and both use the header maps from WriteColumns
                // and WriteRows.
                if ((databaseRegion != null && databaseRegion.Comments != null && databaseRegion.Comments.Comments != null && databaseRegion.Comments.Comments.Count > 0) ||
                    (threadedCommentThreads != null && threadedCommentThreads.Threads != null && threadedCommentThreads.Threads.Threads != null && threadedCommentThreads.Threads.Threads.Count > 0))
                {
                    jw.WritePropertyName(CommentsKey);
                    jw.StartArray();
                    CommentWriter.WriteComments(s, jw, columnHeaderListMap, rowHeaderListMap);
                    ThreadedCommentWriter.WriteThreadedComments(s, jw, columnHeaderListMap, rowHeaderListMap);
                    jw.EndArray();
                    jw.EndProperty();
                }

                // The workbook's theme is written inside the sheet object.
                jw.WritePropertyName(ThemeKey);
                ThemeSerializer.WriteTheme(s.Workbook2, jw);
                jw.EndProperty();

                //////////////////////outline/////////////////////////////
                if (!s.ShowRowOutline)
                {
                    // Outline visibility is written only when false.
                    jw.WriteProperty("showRowOutline", false);
                }
                if (!s.ShowColumnOutline)
                {
                    jw.WriteProperty("showColumnOutline", false);
                }
                // Row outlines come from ColumnAxis and column outlines from ColumnAxis2, each
                // written only when its group list has entries. The bool argument tells WriteAxis
                // which of the two it is writing.
                if (s.ColumnAxis != null && s.ColumnAxis.GroupList != null && (s.ColumnAxis.GroupList as List<OutlineGroup>).Count > 0)
                {
                    jw.WritePropertyName("rowOutlines");
                    new PivotAxisSerializer().WriteAxis(s, jw, true);
                    jw.EndProperty();
                }
                if (s.ColumnAxis2 != null && s.ColumnAxis2.GroupList != null && (s.ColumnAxis2.GroupList as List<OutlineGroup>).Count > 0)
                {
                    jw.WritePropertyName("columnOutlines");
                    new PivotAxisSerializer().WriteAxis(s, jw, false);
                    jw.EndProperty();
                }
                // The outline column options are written only when an outline column exists and
                // its ColumnIndex is not -1.
                if (s.OutlineColumn != null && s.OutlineColumn.ColumnIndex != -1)
                {
                    jw.WritePropertyName("outlineColumnOptions");
                    this.WriteOutlineColumn(s.OutlineColumn, jw);
                    jw.EndProperty();
                }

                WriteAutoFilter(s, jw);
            }

            //////////////////////pivot tables////////////////////////////
            if (!IsRefreshOnLoad() && s.DataTables.Tables.Count > 0)
            {
                WritePivotTables(s.DataTables.Tables, jw);
            }

            //////////////////////zoom////////////////////////////
            if (s.SheetView.ZoomPercent != 100)
            {
                // Percent becomes a factor: a zoom of 150 is written as 1.5, and 100 is left out.
                jw.WriteProperty("zoomFactor", s.SheetView.ZoomPercent * 0.01);
            }

            WriteProtection(s, jw);

            // The visibility is written as the enum's integer value.
            jw.WriteProperty("visible", (int)s.Visible);

            if (!IsRefreshOnLoad())
            {
                //////////////////////common////////////////////////////
                IEnumerable<ShapeBase> lst = from t in (IEnumerable<ShapeBase>)s.Shapes where t is GroupShape select t;
                // CollectDrawings gathers the pictures and charts nested in each group shape into
                // these two lists.
                List<PictureShape> pictureShapes = new List<PictureShape>();
                List<ChartShape> chartShapes = new List<ChartShape>();
                if (lst.Any())
                {
                    foreach (GroupShape fo in lst)
                    {
                        this.CollectDrawings(fo, chartShapes, pictureShapes);
                    }
                }

                #region write floating object ids
                // Each tag is written as raw JSON text, separated by commas. first becomes true
                // after the first id, so a comma goes before every id except the first. Example:
                // tags a, b, c are written as a, then ",b", then ",c".
                if (s.Tags.Count > 0)
                {
                    jw.WritePropertyName("floatingObjects");
                    jw.StartArray();

                    bool first = false;
                    foreach (string id in s.Tags)
                    {
                        if (first)
                        {
                            jw.WriteRawContent(",");
                        }
                        else
                        {
                            first = true;
                        }
                        jw.WriteRawContent(id);
                    }
                    jw.EndArray();
                    jw.EndProperty();
                }
                #endregion

                // Shapes are written with the export state set through ExportState.
                ShapeJsonConverter.WriteShapes(s, jw, exportState);

                // Only slicer caches whose CacheName matches the Name of an entry in the
                // workbook's drawing objects are written, and the first match wins. A cache and
                // its match are added to the two lists at the same position, and WriteSlicers
                // receives both lists together with the header maps. If nothing matches, no
                // slicers property is written.
                SlicerCacheCollection3 scc = s.SlicerCache.SlicerList;

                if (scc.Count > 0)
                {
                    // A new collection bound to the workbook receives only the matched caches, so
                    // the sheet's own collection is left as it was.
                    SlicerCacheCollection3 tmpSlicerCacheCollection = new SlicerCacheCollection3(s.Workbook2);
                    List<SlicerCache3> tmpSli = new List<SlicerCache3>();

                    foreach (SlicerCache4 sli in scc)
                    {
                        foreach (SlicerCache3 sc in s.Workbook2.DrawingObjects.Shapes)
                        {
                            if (sli.CacheName == sc.Name)
                            {
                                tmpSlicerCacheCollection.Add(sli);
                                tmpSli.Add(sc);
                                break;
                            }
                        }
                    }

                    if (tmpSlicerCacheCollection.Count > 0)
                    {
                        jw.WritePropertyName(SlicersKey);
                        new SlicerSerializer().WriteSlicers(s, tmpSlicerCacheCollection, tmpSli, jw, columnHeaderListMap, rowHeaderListMap);
                        jw.EndProperty();
                    }
                }
            }

            // Auto-merge ranges and cell states are written whether or not refresh-on-load holds.
            AutoMergeRangeSerializer.WriteAutoMergeRanges(s, jw);

            CellStatesSerializer.WriteCellStates(s, jw);

            //////////////////////other common////////////////////////////
            if (ShouldRecalculate())
            {
                // Shared formulas are written only when ShouldRecalculate() holds.
                WriteSharedFormulas(s, jw);
            }

            PageSetupSerializer.WritePrintInfo(s, jw);

            if (!s.SheetView.ShowZeros)
            {
                jw.WriteProperty(ShowZerosKey, false);
            }

            if (!s.AutoGenerateColumns)
            {
                jw.WriteProperty("autoGenerateColumns", false);
            }

            // shapeCollectionOption/snapPoint
            if (s.ShapeSnapMode.HasValue)
            {
                jw.WritePropertyName("shapeCollectionOption");
                jw.StartObject();
                jw.WriteProperty("snapMode", (object)s.ShapeSnapMode);
                jw.EndObject();
            }

            //additional properties
            foreach (var item in s.ExtraOptions)
            {
                if (item.Value is string)
                {
                    if (item.Key.Equals("templateLossless"))
                    {
                        jw.WritePropertyName("templateSetting");
                        jw.WriteRawValue(item.Value as string);
                        jw.EndProperty();
                    }
                    else
                    {
                        jw.WritePropertyName(item.Key);
                        jw.WriteRawValue(item.Value as string);
                        jw.EndProperty();
                    }
                }
            }

            // defaultData is written only when the cell layout's span collection exists and is not
            // empty.
            var dSheetConf = s.CellLayout.Cells.Cells.Spans;
            if (dSheetConf != null && !dSheetConf.IsEmpty)
            {
                jw.WritePropertyName("defaultData");
                WriteCellData(s, maxRowCount, maxColCount, jw);
            }

            if (s.ChartObjects.Cells.Spans.Count > 0)
            {
                jw.WritePropertyName("attachments");
                WriteAttachments(jw, ss);
            }

            if (s.SheetView.IsRightToLeft)
            {
                jw.WriteProperty("rightToLeft", true);
            }

            if (s.SheetType == 3)
            {
                // Closes the "template" object opened at the start; what follows sits at the sheet
                // level beside it. printAllPages is written only when true, and parameter and
                // parameterUI only when their text is non-empty.
                jw.EndObject();
                jw.WriteProperty(ReportNameKey, s.ReportName);
                // For a report template sheet, name is written a second time at this level,
                // outside the template object.
                jw.WriteProperty("name", s.Name);
                jw.WriteProperty(RenderModeKey, s.RenderMode.ToString());
                jw.WritePropertyName(DirtyStyleKey);
                if (string.IsNullOrEmpty(s.DirtyStyle))
                {
                    jw.WriteRawValue(SheetSerializer2.DefaultDirtyStyleJson);
                }
                else
                {
                    jw.WriteRawValue(s.DirtyStyle);
                }
                jw.EndProperty();

                if (!string.IsNullOrEmpty(s.ReportParameter))
                {
                    jw.WritePropertyName(ParameterKey);
                    jw.WriteRawValue(s.ReportParameter);
                    jw.EndProperty();
                }

                if (!string.IsNullOrEmpty(s.ReportParameterUI))
                {
                    jw.WritePropertyName(ParameterUIKey);
                    jw.WriteRawValue(s.ReportParameterUI);
                    jw.EndProperty();
                }

                if (s.ReportPrintAllPages)
                {
                    jw.WriteProperty(PrintAllPagesKey, s.ReportPrintAllPages);
                }
            }

            // index is written for every sheet; order only when ActiveRange is not -1, and
            // sheetType only when it is not 0.
            jw.WriteProperty("index", s.Index);

            if (s.ActiveRange != -1)
            {
                jw.WriteProperty("order", s.ActiveRange);
            }

            if (s.SheetType != 0)
            {
                jw.WriteProperty("sheetType", s.SheetType);
            }

            jw.EndObject();   // sheet end

            // The unique names are reset and the writer disposed only after the sheet object's
            // closing brace is written.
            s.ResetUniqueNames();

            jw.Dispose();
        }

        /// <summary>
        /// Writes the collected attachments as one object keyed by id. Entries whose value is null
        /// are left out entirely rather than written as null.
        /// </summary>
        private static void WriteAttachments(JsonStreamWriter2 jw, AttachmentStore ss)
        {
            jw.StartObject();
            foreach (KeyValuePair<string, Attachment> entry in ss.Attachments)
            {
                if (entry.Value != null)
                {
                    jw.WritePropertyName(entry.Key);
                    WriteAttachment(jw, entry.Value);
                }
            }
            jw.EndObject();
        }

        /// <summary>
        /// Writes type, name and dataUrl, each only when non-null. A null attachment becomes a JSON
        /// null.
        /// </summary>
        private static void WriteAttachment(JsonStreamWriter2 jw, Attachment t)
        {
            if (t == null)
            {
                jw.WriteNull();
                return;
            }

            jw.StartObject();
            if (t.Type != null)
            {
                jw.WriteProperty("type", t.Type);
            }
            if (t.Name != null)
            {
                jw.WriteProperty("name", t.Name);
            }
            if (t.DataUrl != null)
            {
                jw.WriteProperty("dataUrl", t.DataUrl);
            }
            jw.EndObject();
        }

        /// <summary>
        /// Writes the pivotTables array with one object per table, in the collection's order.
        /// </summary>
        private void WritePivotTables(OwnedList2<PivotTable2> pivotTables, JsonStreamWriter2 jw)
        {
            jw.WritePropertyName("pivotTables");
            jw.StartArray();
            foreach (PivotTable2 pivotTable in pivotTables)
            {
                WritePivotTable(pivotTable, jw);
            }
            jw.EndArray();
            jw.EndProperty();
        }

        /// <summary>
        /// Writes one pivot table. When a snapshot is active, the values below are read from the
        /// snapshot instead of the live table. Most flags are written only when they differ from
        /// the default noted beside them, and ReadPivotTable reads each name back into the member
        /// it was written from.
        /// </summary>
        private void WritePivotTable(PivotTable2 pt, JsonStreamWriter2 jw)
        {
            PivotTable2 pivotTable = pt;
            if (pt.IsSnapshotActive)
            {
                pivotTable = pivotTable.Snapshot;
            }

            jw.StartObject();

            // cacheId, name, styleName, ref and the five location numbers are written for every
            // table. ref is the text of the table's Bounds, which ReadPivotTable parses back with
            // CellRange4.Parse.
            jw.WriteProperty("cacheId", pivotTable.CacheIndex);
            jw.WriteProperty("name", pivotTable.DataHeader);
            // A table without a style name gets "PivotStyleLight0". ReadPivotTable then stores
            // that name as FilterLabel, so an empty style name comes back as that name.
            if (string.IsNullOrEmpty(pivotTable.FilterLabel))
            {
                jw.WriteProperty("styleName", "PivotStyleLight0");
            }
            else
            {
                jw.WriteProperty("styleName", pivotTable.FilterLabel);
            }
            jw.WriteProperty("ref", pivotTable.Bounds.ToString());

            jw.WriteProperty("firstHeaderRow", pivotTable.TopLeftWidth);
            jw.WriteProperty("firstDataRow", pivotTable.RowLabelWidth);
            jw.WriteProperty("firstDataCol", pivotTable.ColLabelHeight);
            jw.WriteProperty("rowPageCount", pivotTable.RowLevelCount);
            jw.WriteProperty("colPageCount", pivotTable.ColLevelCount);

            // From here on, members and property names are paired one to one, and ReadPivotTable
            // uses the same pairs. For example, ShowGrandTotalsRow is written as
            // applyAlignmentFormats only when false, and RepeatItemLabels as
            // applyWidthHeightFormats only when true.
            if (!pivotTable.ShowGrandTotalsRow)
            {
                jw.WriteProperty("applyAlignmentFormats", pivotTable.ShowGrandTotalsRow);
            }
            if (!pivotTable.ShowGrandTotalsCol)
            {
                jw.WriteProperty("applyBorderFormats", pivotTable.ShowGrandTotalsCol);
            }
            if (!pivotTable.ShowRowHeaders)
            {
                jw.WriteProperty("applyFontFormats", pivotTable.ShowRowHeaders);
            }
            if (!pivotTable.ShowColHeaders)
            {
                jw.WriteProperty("applyNumberFormats", pivotTable.ShowColHeaders);
            }
            if (!pivotTable.ShowFieldButtons)
            {
                jw.WriteProperty("applyPatternFormats", pivotTable.ShowFieldButtons);
            }
            if (pivotTable.RepeatItemLabels)
            {
                jw.WriteProperty("applyWidthHeightFormats", pivotTable.RepeatItemLabels);
            }
            if (pivotTable.AutoFormat)
            {
                jw.WriteProperty("asteriskTotals", pivotTable.AutoFormat);
            }

            // dataCaption is written for every table. The grand total caption is left out when it
            // equals "Grand Total", so on reading, NumberFormat then keeps its constructor value.
            jw.WriteProperty("dataCaption", pivotTable.ValuesCaption);

            if (!"Grand Total".Equals(pivotTable.NumberFormat))
            {
                jw.WriteProperty("grandTotalCaption", pivotTable.NumberFormat);
            }

            if (pivotTable.Comment != null)
            {
                jw.WriteProperty("errorCaption", pivotTable.Comment);
            }
            if (pivotTable.AutoResize)
            {
                jw.WriteProperty("showError", pivotTable.AutoResize);
            }
            if (pivotTable.Separator != null)
            {
                jw.WriteProperty("missingCaption", pivotTable.Separator);
            }
            if (!pivotTable.ShowErrors)
            {
                jw.WriteProperty("showMissing", false); // default: true
            }
            if (pivotTable.MaxItemCount > 0)
            {
                jw.WriteProperty("updatedVersion", pivotTable.MaxItemCount);
            }
            // minRefreshableVersion is written only for an IndentSpacing above 0 and not above
            // PageSize, which is itself written as createdVersion when positive. Example:
            // IndentSpacing 3 with PageSize 6 is written, but with PageSize 2 it is not.
            if (pivotTable.IndentSpacing > 0 && pivotTable.IndentSpacing <= pivotTable.PageSize)
            {
                jw.WriteProperty("minRefreshableVersion", pivotTable.IndentSpacing);
            }
            if (pivotTable.IsTabular)
            {
                jw.WriteProperty("printDrill", true); // default: false
            }
            if (!pivotTable.ShowRowGrandTotals)
            {
                jw.WriteProperty("showDrill", false); // default: true
            }
            if (!pivotTable.ShowTotalColumn)
            {
                jw.WriteProperty("showDataTips", false); // default: true
            }
            if (!pivotTable.ShowEmptyRows)
            {
                jw.WriteProperty("enableDrill", false); // default: true
            }
            if (!pivotTable.ShowEmptyItems)
            {
                jw.WriteProperty("preserveFormatting", false); // default: true
            }
            if (pivotTable.IsMultiSelect)
            {
                jw.WriteProperty("useAutoFormatting", true); // default: false
            }
            if (pivotTable.Indent > 0)
            {
                jw.WriteProperty("pageWrap", pivotTable.Indent);
            }
            if (pivotTable.CompactRows)
            {
                jw.WriteProperty("pageOverThenDown", true); // default: false
            }
            if (!pivotTable.ShowSubtotalsAtTop)
            {
                jw.WriteProperty("rowGrandTotals", false); // default: true
            }
            if (!pivotTable.ShowAxisData)
            {
                jw.WriteProperty("colGrandTotals", false); // default: true
            }
            if (pivotTable.IsOutline)
            {
                jw.WriteProperty("itemPrintTitles", true); // default: false
            }
            if (pivotTable.EnableHighlight)
            {
                jw.WriteProperty("fieldPrintTitles", true); // default: false
            }
            if (pivotTable.ShowFieldNames)
            {
                jw.WriteProperty("mergeItem", true); // default: false
            }
            if (pivotTable.PageSize > 0)
            {
                jw.WriteProperty("createdVersion", pivotTable.PageSize);
            }
            // A negative filterPageIndex is written as 127, and ReadPivotTable reads 127 back as
            // -1. Example: -1 writes 127 and reads back -1; -4 also writes 127 and reads back -1;
            // 5 writes and reads 5.
            if (pivotTable.filterPageIndex < 0)
            {
                jw.WriteProperty("indent", 127);
            }
            else if (pivotTable.filterPageIndex >= 0)
            {
                jw.WriteProperty("indent", pivotTable.filterPageIndex);
            }
            if (pivotTable.DefaultIndex > 0)
            {
                jw.WriteProperty("autoFormatId", pivotTable.DefaultIndex);
            }
            if (pivotTable.DataCaption != null)
            {
                jw.WriteProperty("colHeaderCaption", pivotTable.DataCaption);
            }
            if (!pivotTable.SingleValueAxis) // Excel's default: true
            {
                jw.WriteProperty("compact", false);
            }
            if (!pivotTable.DefaultExpand) // Excel's default: true
            {
                jw.WriteProperty("compactData", false);
            }
            if (pivotTable.HasDataOnColumns)
            {
                jw.WriteProperty("dataOnRows", true);
            }
            if (pivotTable.DataPosition > 0)
            {
                jw.WriteProperty("dataPosition", pivotTable.DataPosition);
            }
            if (pivotTable.UseCustomSort)
            {
                jw.WriteProperty("disableFieldList", true); // default: false
            }
            if (pivotTable.RepeatRowLabels)
            {
                jw.WriteProperty("editData", true); // default: false
            }
            if (!pivotTable.ShowEmptyCols)
            {
                jw.WriteProperty("enableFieldProperties", false); // default: true
            }
            if (!pivotTable.FillBlankCells)
            {
                jw.WriteProperty("enableWizard", false); // default: true
            }
            if (pivotTable.HasColumnHeaders)
            {
                jw.WriteProperty("gridDropZones", true); // default: false
            }
            if (pivotTable.HasRowHeaders)
            {
                jw.WriteProperty("immersive", true); // default: false
            }
            if (pivotTable.ShowButtonRow)
            {
                jw.WriteProperty("mdxSubqueries", true); // default: false
            }
            if (!pivotTable.ShowDataCaption)
            {
                jw.WriteProperty("showHeaders", false); // default: true
            }
            if (pivotTable.ShowDrillIndicators)
            {
                jw.WriteProperty("outline", true);
            }
            if (pivotTable.MergeLabels)
            {
                jw.WriteProperty("outlineData", true);
            }

            // multipleFieldFilters is written for every table, with AutoFit as its value.
            jw.WriteProperty("multipleFieldFilters", pivotTable.AutoFit);
            if (pivotTable.PageOrder > 0)
            {
                jw.WriteProperty("chartFormat", pivotTable.PageOrder);
            }
            if (pivotTable.EnableRefresh)
            {
                jw.WriteProperty("fieldListSortAscending", true); // default: false
            }
            if (!pivotTable.AutoSort)
            {
                jw.WriteProperty("customListSort", false); // default: true
            }
            if (pivotTable.PageFieldCaption != null)
            {
                jw.WriteProperty("pageStyle", pivotTable.PageFieldCaption);
            }
            if (pivotTable.IsHiddenLayout)
            {
                jw.WriteProperty("showColHeaders", true); // default: false
            }
            if (pivotTable.IsCompactLayout)
            {
                jw.WriteProperty("showColStripes", true); // default: false
            }
            if (pivotTable.ShowPageBreaks)
            {
                jw.WriteProperty("showLastColumn", true); // default: false
            }
            if (pivotTable.HasCustomSort)
            {
                jw.WriteProperty("showRowHeaders", true); // default: false
            }
            if (pivotTable.KeepAlive)
            {
                jw.WriteProperty("showRowStripes", true); // default: false
            }
            if (!string.IsNullOrEmpty(pt.FilterLabel) && !pt.Workbook.IsBuiltInStyle(pt.FilterLabel))
            {
                var s = pt.Workbook.FindStyle(pt.FilterLabel);
            }
            if (pivotTable.ShowRepeatedLabels) // default:false
            {
                jw.WriteProperty("published", true);
            }

            if (pivotTable.SubtotalCaption != null)
            {
                jw.WriteProperty("rowHeaderCaption", pivotTable.SubtotalCaption);
            }
            if (!pivotTable.AllowMultipleFilters)
            {
                jw.WriteProperty("showCalcMbrs", false); // default: true
            }
            if (!pivotTable.ShowTotalRow)
            {
                jw.WriteProperty("showDataDropDown", false); // default: true
            }
            if (!pivotTable.ShowColGrandTotals)
            {
                jw.WriteProperty("showDropZones", false); // default: true
            }
            if (!pivotTable.ShowPageFieldList)
            {
                jw.WriteProperty("showEmptyCol", false); // default: true
            }
            if (!pivotTable.ShowCaption)
            {
                jw.WriteProperty("showEmptyRow", false); // default: true
            }
            if (!pivotTable.ShowTitle)
            {
                jw.WriteProperty("showItems", false); // default: true
            }
            if (!pivotTable.ShowAltText)
            {
                jw.WriteProperty("showMemberPropertyTips", false); // default: true
            }
            if (!pivotTable.ShowBlankRows)
            {
                jw.WriteProperty("showMultipleLabel", false); // default: true
            }
            if (pivotTable.ShowBlankCols)
            {
                jw.WriteProperty("subtotalHiddenItems", true); // default: false
            }
            if (pivotTable.DisplayName != null)
            {
                jw.WriteProperty("tag", pivotTable.DisplayName);
            }
            if (pivotTable.EmptyCellText != null)
            {
                jw.WriteProperty("vacatedStyle", pivotTable.EmptyCellText);
            }
            if (!pivotTable.ShowEmptyHeaders)
            {
                jw.WriteProperty("visualTotals", false); // default: true
            }
            if (pivotTable.PrintHeaders)
            {
                jw.WriteProperty("fillDownLabelsDefault", true); // default: false
            }
            if (pivotTable.PrintTitles)
            {
                jw.WriteProperty("hideValuesRow", true); // default: false
            }
            if (!string.IsNullOrEmpty(pivotTable.PageOrderLabel))
            {
                jw.WriteProperty("altText", pivotTable.PageOrderLabel);
            }
            if (!string.IsNullOrEmpty(pivotTable.DataSourceName))
            {
                jw.WriteProperty("altTextSummary", pivotTable.DataSourceName);
            }
            // Fields are written only when there are any. Field indexes, page fields, data fields,
            // rowItems, columnItems, formats and the conditional formats then follow in this
            // order. rowItems and columnItems are always written, as empty arrays when there are
            // no items, and so are the formats and pivotTableConditionFormats arrays.
            if (pivotTable.PivotFields.Count > 0)
            {
                WriteFields(pivotTable.PivotFields, jw, pivotTable);
            }
            WriteFieldIndexes(pivotTable, jw);
            WritePageFields(pivotTable.PageFilters, jw);
            WriteDataFields(pivotTable.DataFields, jw, pivotTable);
            jw.WritePropertyName("rowItems");
            jw.StartArray();
            WritePivotItemIndexes(pivotTable.RowItems, jw, pivotTable);
            jw.EndArray();
            jw.EndProperty();
            jw.WritePropertyName("columnItems");
            jw.StartArray();
            WritePivotItemIndexes(pivotTable.ColItems, jw, pivotTable);
            jw.EndArray();
            jw.EndProperty();
            // Formats and conditional formats receive the table's sheet as Worksheet3 for their
            // style and rule lookups.
            WritePivotFormats(pivotTable.ChangedCells, (pivotTable.Sheet as Worksheet3), jw);
            WritePivotTableConditionFormats(pivotTable.SubtotalGroups, (pivotTable.Sheet as Worksheet3), jw);

            // chartFormats is written only when the table has format rules.
            if (pivotTable.FormatRules.Count > 0)
            {
                WriteChartFormats(pivotTable.FormatRules, jw);
            }

            // pivotFilters is left out entirely when there are no filters.
            WritePivotFilters(pivotTable.Tracker, jw);

            // views holds raw JSON text, which ReadPivotTable reads back as text through
            // ReadJsonText.
            if (pivotTable.Description != null)
            {
                jw.WritePropertyName("views");
                jw.WriteRawValue(pivotTable.Description);
                jw.EndProperty();
            }

            jw.EndObject();
        }

        /// <summary>
        /// Writes the pivotFilters array with one object per filter, or nothing for a null or empty
        /// collection.
        /// </summary>
        private void WritePivotFilters(PivotFilterCollection filters, JsonStreamWriter2 jw)
        {
            if (filters == null || filters.Count == 0)
            {
                return;
            }

            jw.WritePropertyName("pivotFilters");
            jw.StartArray();

            foreach (PivotFilterData filter in filters)
            {
                WritePivotFilter(filter, jw);
            }

            jw.EndArray();
        }

        /// <summary>
        /// The index members are written only when 0 or more, so a negative index is absent, while
        /// evalOrder and iMeasureFld are written for every filter. Name, description and both
        /// string values are written only when non-null.
        /// </summary>
        private void WritePivotFilter(PivotFilterData filter, JsonStreamWriter2 jw)
        {
            jw.StartObject();

            if (filter.FieldIndex >= 0)
            {
                jw.WriteProperty("fld", filter.FieldIndex);
            }

            if (filter.MemberPropertyFieldIndex >= 0)
            {
                jw.WriteProperty("mpFld", filter.MemberPropertyFieldIndex);
            }

            jw.WriteProperty("evalOrder", filter.EvaluationOrder);

            if (filter.Id >= 0)
            {
                jw.WriteProperty("id", filter.Id);
            }

            if (filter.MeasureHierarchyIndex >= 0)
            {
                jw.WriteProperty("iMeasureHier", filter.MeasureHierarchyIndex);
            }

            jw.WriteProperty("iMeasureFld", filter.MeasureFieldIndex);

            if (filter.Name != null)
            {
                jw.WriteProperty("name", filter.Name);
            }

            if (filter.Description != null)
            {
                jw.WriteProperty("description", filter.Description);
            }

            if (filter.StringValue1 != null)
            {
                jw.WriteProperty("stringValue1", filter.StringValue1);
            }

            if (filter.StringValue2 != null)
            {
                jw.WriteProperty("stringValue2", filter.StringValue2);
            }

            // conType and operator come from the pair that FilterMapper.GetSlot gives for the
            // kind. ReadPivotFilters needs conType before operator to rebuild the kind, so these
            // two lines must stay in this order.
            Tuple<int, int> conTypeAndOperator = FilterMapper.GetSlot(filter.Kind);
            jw.WriteProperty("conType", conTypeAndOperator.Item1);
            jw.WriteProperty("operator", conTypeAndOperator.Item2);

            // autoFilter is written only for a filter that has an AutoFilter, and its condition
            // repeats the conType and operator pair.
            if (filter.AutoFilter != null)
            {
                WriteAutoFilter(filter, jw, conTypeAndOperator);
            }

            jw.EndObject();
        }

        /// <summary>
        /// Nests one filterItemMap array holding one object, with one conditions array holding one
        /// object. This puts the condition's own properties five levels below the autoFilter
        /// object, and ReadPivotFilters finds "type" and "expected" at that depth.
        /// </summary>
        private static void WriteAutoFilter(PivotFilterData filter, JsonStreamWriter2 jw, Tuple<int, int> conTypeAndOperator)
        {
            jw.WritePropertyName("autoFilter");
            jw.StartObject();
            WriteFilterItemMap(filter, jw, conTypeAndOperator);
            jw.EndObject();
        }

        private static void WriteFilterItemMap(PivotFilterData filter, JsonStreamWriter2 jw, Tuple<int, int> conTypeAndOperator)
        {
            jw.WritePropertyName("filterItemMap");
            jw.StartArray();
            jw.StartObject();
            WriteFilterConditions(filter, jw, conTypeAndOperator);
            jw.EndObject();
            jw.EndArray();
        }

        /// <summary>
        /// A count, sum or percent filter with exactly one criteria cell writes its top or bottom
        /// direction and item count from the Top10 criteria. Any other kind writes its string
        /// values as item1 and item2, each only when non-null.
        /// </summary>
        private static void WriteFilterConditions(PivotFilterData filter, JsonStreamWriter2 jw, Tuple<int, int> conTypeAndOperator)
        {
            jw.WritePropertyName("conditions");
            jw.StartArray();
            jw.StartObject();
            jw.WriteProperty("conType", conTypeAndOperator.Item1);
            jw.WriteProperty("compareType", conTypeAndOperator.Item2);

            if (filter.Kind == PivotFilterKind.Count || filter.Kind == PivotFilterKind.Sum || filter.Kind == PivotFilterKind.Percent)
            {
                if (filter.AutoFilter.Cells != null && filter.AutoFilter.Cells.Count == 1)
                {
                    Top10FilterCriteria customFilter = filter.AutoFilter.Cells[0].Criteria as Top10FilterCriteria;
                    // Example: a bottom 5 filter writes type -1 and expected 5, and
                    // ReadPivotFilters reads type -1 as not top.
                    int j = customFilter.isTop ? 1 : -1;
                    jw.WriteProperty("type", j);
                    jw.WriteProperty("expected", customFilter.itemCount);
                }
            }
            else
            {
                if (filter.StringValue1 != null)
                {
                    jw.WritePropertyName("item1");
                    jw.StartObject();
                    if (filter.StringValue1 != null)
                    {
                        jw.WriteProperty("expected", filter.StringValue1);
                    }
                    jw.EndObject();
                }
                if (filter.StringValue2 != null)
                {
                    jw.WritePropertyName("item2");
                    jw.StartObject();
                    if (filter.StringValue2 != null)
                    {
                        jw.WriteProperty("expected", filter.StringValue2);
                    }
                    jw.EndObject();
                }
            }

            jw.EndObject();
            jw.EndArray();
        }

        /// <summary>
        /// Each chart format is written with its chart index, format index, series flag and pivot
        /// area. With skipDefault false, the area's axis is left out when it is the values axis or
        /// 0.
        /// </summary>
        private void WriteChartFormats(List<PivotChartFormat> chartFormats, JsonStreamWriter2 jw)
        {
            jw.WritePropertyName("chartFormats");
            jw.StartArray();
            foreach (PivotChartFormat chartFormat in chartFormats)
            {
                jw.StartObject();

                jw.WriteProperty("chart", chartFormat.ChartIndex);
                jw.WriteProperty("format", chartFormat.FormatIndex);
                jw.WriteProperty("series", chartFormat.IsSeries);
                jw.WritePropertyName("pivotArea");
                WritePivotArea(chartFormat.PivotArea, jw, false);
                jw.EndProperty();

                jw.EndObject();
            }
            jw.EndArray();
            jw.EndProperty();
        }

        /// <summary>
        /// Each conditional format is written as its rule, through
        /// ConditionalFormatSerializer.WriteRule, together with its pivot areas. The outer array is
        /// written even when the list is empty.
        /// </summary>
        private void WritePivotTableConditionFormats(List<ConditionalFormat> conditionalFormats, Worksheet3 s, JsonStreamWriter2 jw)
        {
            jw.WritePropertyName("pivotTableConditionFormats");
            jw.StartArray();
            foreach (ConditionalFormat conditionalFormat in conditionalFormats)
            {
                jw.StartObject();
                jw.WritePropertyName("rule");
                ConditionalFormatSerializer.WriteRule(s, conditionalFormat.Rule as ConditionalFormatRule2, jw);
                jw.EndProperty();

                jw.WritePropertyName("pivotAreas");
                jw.StartArray();
                foreach (FilterSettings pivotArea in conditionalFormat.PivotAreas)
                {
                    WritePivotArea(pivotArea, jw, false);
                }
                jw.EndArray();
                jw.EndProperty();
                jw.EndObject();
            }
            jw.EndArray();
            jw.EndProperty();
        }

        /// <summary>
        /// A format whose DxfId is 0 or more gets a style object built from the workbook style
        /// table's column style with that id. Its pivot area is written with skipDefault true, so
        /// the axis is always present.
        /// </summary>
        private void WritePivotFormats(List<PivotFormatModel> formats, Worksheet3 s, JsonStreamWriter2 jw)
        {
            jw.WritePropertyName("formats");
            jw.StartArray();
            foreach (PivotFormatModel format in formats)
            {
                jw.StartObject();
                if (format.DxfId >= 0)
                {
                    CellFormat3 xf = (s.Workbook2.RenderContext as WorkbookStyleManager).SheetStyleTable.GetColumnStyle(format.DxfId);
                    jw.WritePropertyName("style");
                    jw.StartObject();
                    StyleWriter.WriteFormatProperties(s.Workbook2, xf, jw, false, true, null);
                    jw.EndObject();
                    jw.EndProperty();
                }
                jw.WritePropertyName("pivotArea");
                WritePivotArea(format.PivotArea, jw, true);
                jw.EndProperty();
                jw.EndObject();
            }
            jw.EndArray();
            jw.EndProperty();
        }

        /// <summary>
        /// Writes one pivot area. Mode and Kind are written as camel-cased enum names, which
        /// ReadPivotArea parses back ignoring case. With skipDefault false, the axis is left out
        /// when it is the values axis or 0; with true, it is always written.
        /// </summary>
        internal static void WritePivotArea(FilterSettings pivotArea, JsonStreamWriter2 jw, bool skipDefault = false)
        {
            jw.StartObject();

            // field carries Depth and is left out at -1; fieldPosition carries Index and is left
            // out when negative; offset carries Caption and is left out when null.
            if (pivotArea.Depth != -1)
            {
                jw.WriteProperty("field", pivotArea.Depth);
            }
            if (pivotArea.Mode != PivotViewMode.Normal)
            {
                jw.WriteProperty("type", StringHelper.ToCamelCase(pivotArea.Mode.ToString()));
            }
            // These flags appear only in their non-default state: dataOnly only as false, and the
            // others only as true. outline is written for every area.
            if (!pivotArea.IsEnabled)
            {
                jw.WriteProperty("dataOnly", false);
            }
            if (pivotArea.IsHidden)
            {
                jw.WriteProperty("labelOnly", true);
            }
            if (pivotArea.IsCollapsed)
            {
                jw.WriteProperty("grandRow", true);
            }
            if (pivotArea.IsTotal)
            {
                jw.WriteProperty("grandCol", true);
            }
            if (pivotArea.IsSubtotal)
            {
                jw.WriteProperty("cacheIndex", true);
            }
            jw.WriteProperty("outline", pivotArea.IsAutoSize);
            if (pivotArea.IsRepeated)
            {
                jw.WriteProperty("collapsedLevelsAreSubtotals", true);
            }

            if (skipDefault || (pivotArea.Kind != PivotFieldAxis.AxisValues && pivotArea.Kind != 0))
            {
                jw.WriteProperty("axis", StringHelper.ToCamelCase(pivotArea.Kind.ToString()));
            }

            if (pivotArea.Index >= 0)
            {
                jw.WriteProperty("fieldPosition", pivotArea.Index);
            }

            if (pivotArea.Caption != null)
            {
                jw.WriteProperty("offset", pivotArea.Caption);
            }

            // Items are written only when the area has some, and ReadPivotArea fills Items from a
            // "references" array.
            if (pivotArea.Items.Count > 0)
            {
                WriteFilterColumns(pivotArea.Items, jw);
            }

            jw.EndObject();
        }

        /// <summary>
        /// Reads a pivot area object as WritePivotArea writes it (the reader stands on the property
        /// that holds it, or on the object in an array); the names are those of the xlsx pivotArea,
        /// read as WorksheetReader2 does.
        /// </summary>
        internal static FilterSettings ReadPivotArea(JsonTextReader reader)
        {
            FilterSettings area = new FilterSettings();
            // Standing on the property name, one Read moves to the object; standing on an object
            // in an array, the reader is already there. depth is then the object's own depth, and
            // the loop stops on the EndObject at that depth.
            if (reader.TokenType != JsonToken.StartObject)
            {
                reader.Read();
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.EndObject && reader.Depth == depth)
                {
                    break;
                }
                if (reader.TokenType != JsonToken.PropertyName)
                {
                    continue;
                }
                // A JSON null for a numeric or boolean property makes .Value throw
                // InvalidOperationException, and Enum.Parse throws for a name the enum lacks.
                switch (reader.Value as string)
                {
                    case "field":
                        area.Depth = reader.ReadAsInt32().Value;
                        break;
                    case "type":
                        area.Mode = (PivotViewMode)Enum.Parse(typeof(PivotViewMode), reader.ReadAsString(), true);
                        break;
                    case "dataOnly":
                        area.IsEnabled = reader.ReadAsBoolean().Value;
                        break;
                    case "labelOnly":
                        area.IsHidden = reader.ReadAsBoolean().Value;
                        break;
                    case "grandRow":
                        area.IsCollapsed = reader.ReadAsBoolean().Value;
                        break;
                    case "grandCol":
                        area.IsTotal = reader.ReadAsBoolean().Value;
                        break;
                    case "cacheIndex":
                        area.IsSubtotal = reader.ReadAsBoolean().Value;
                        break;
                    case "outline":
                        area.IsAutoSize = reader.ReadAsBoolean().Value;
                        break;
                    case "collapsedLevelsAreSubtotals":
                        area.IsRepeated = reader.ReadAsBoolean().Value;
                        break;
                    case "axis":
                        area.Kind = (PivotFieldAxis)Enum.Parse(typeof(PivotFieldAxis), reader.ReadAsString(), true);
                        break;
                    case "fieldPosition":
                        area.Index = reader.ReadAsInt32().Value;
                        break;
                    case "offset":
                        area.Caption = reader.ReadAsString();
                        break;
                    case "references":
                        ReadPivotAreaReferences(reader, area.Items);
                        break;
                }
            }
            return area;
        }

        /// <summary>
        /// Reads the references array into FilterItem objects, in array order. The first Read moves
        /// from the property name to the StartArray, whose depth ends the outer loop. The
        /// properties of each object are read until that object's first EndObject.
        /// </summary>
        private static void ReadPivotAreaReferences(JsonTextReader reader, List<FilterItem> items)
        {
            reader.Read();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.EndArray && reader.Depth == depth)
                {
                    break;
                }
                if (reader.TokenType != JsonToken.StartObject)
                {
                    continue;
                }
                FilterItem item = new FilterItem();
                while (reader.Read() && reader.TokenType != JsonToken.EndObject)
                {
                    if (reader.TokenType != JsonToken.PropertyName)
                    {
                        continue;
                    }
                    string name = reader.Value as string;
                    // field, indexes and the boolean flags are told apart by name. Any other
                    // property is read as a boolean, so it must hold true or false.
                    if (name == "field")
                    {
                        // Written as the unsigned field number, so 4294967294 reads back as -2.
                        item.Position = (int)(uint)reader.ReadAsDouble().Value;
                    }
                    else if (name == "indexes")
                    {
                        // Steps onto the indexes StartArray, then converts each value up to its
                        // EndArray to int; Json.NET reads JSON integers as long.
                        reader.Read();
                        while (reader.Read() && reader.TokenType != JsonToken.EndArray)
                        {
                            item.Values.Add(Convert.ToInt32(reader.Value));
                        }
                    }
                    else
                    {
                        // A name not in the list below is still read as a boolean and then
                        // dropped.
                        bool value = reader.ReadAsBoolean().Value;
                        switch (name)
                        {
                            case "avgSubtotal": item.IsExcluded = value; break;
                            case "byPosition": item.IsTop = value; break;
                            case "countASubtotal": item.IsBottom = value; break;
                            case "countSubtotal": item.IsFirst = value; break;
                            case "defaultSubtotal": item.IsLast = value; break;
                            case "maxSubtotal": item.IsNullable = value; break;
                            case "minSubtotal": item.IsEmpty = value; break;
                            case "productSubtotal": item.IsSelected = value; break;
                            case "relative": item.IsRange = value; break;
                            case "selected": item.IsVisible = value; break;
                            case "stdDevPSubtotal": item.IsLocked = value; break;
                            case "stdDevSubtotal": item.IsDefault = value; break;
                            case "sumSubtotal": item.IsFixed = value; break;
                            case "varPSubtotal": item.IsGrouped = value; break;
                            case "varSubtotal": item.IsExpanded = value; break;
                        }
                    }
                }
                // The item is added after its EndObject has been reached, so items keep the
                // array's order.
                items.Add(item);
            }
        }

        /// <summary>
        /// Reads one pivot table object as WritePivotTable writes it (the reader stands on its
        /// StartObject) and adds it to the sheet's tables. The names are those of the xlsx
        /// pivotTableDefinition, location and pivotTableStyleInfo, stored as PivotPartReader stores
        /// them; the cache is attached from CachedIndex once the workbook's caches are read.
        /// </summary>
        private void ReadPivotTable(JsonTextReader reader, IPivotTable2 tables)
        {
            Worksheet3 sheet = tables.Worksheet as Worksheet3;
            PivotTable2 pivotTable = new PivotTable2(sheet);
            // Refresh stays suspended while the members are set one by one, and is switched back
            // on just before the table is added to the sheet.
            pivotTable.SuspendRefresh = true;
            // Flags the writer leaves out when false, whose constructor default is true.
            pivotTable.PrintTitles = false;
            pivotTable.ShowDrillIndicators = false;
            pivotTable.MergeLabels = false;

            // depth is the StartObject's depth. The cases that take objects or arrays read their
            // values through to the end, so the loop ends at this object's own EndObject.
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.EndObject && reader.Depth == depth)
                {
                    break;
                }
                if (reader.TokenType != JsonToken.PropertyName)
                {
                    continue;
                }
                switch (reader.Value as string)
                {
                    case "cacheId": pivotTable.CachedIndex = reader.ReadAsInt32().Value; break;
                    case "name": pivotTable.DataHeader = reader.ReadAsString(); break;
                    case "styleName": pivotTable.FilterLabel = reader.ReadAsString(); break;
                    case "ref":
                        pivotTable.FilterArea = CellRange4.Parse(reader.ReadAsString());
                        pivotTable.StartCol = pivotTable.FilterArea.Row;
                        pivotTable.StartRow = pivotTable.FilterArea.Column;
                        break;
                    case "firstHeaderRow": pivotTable.TopLeftWidth = reader.ReadAsInt32().Value; break;
                    case "firstDataRow": pivotTable.RowLabelWidth = reader.ReadAsInt32().Value; break;
                    case "firstDataCol": pivotTable.ColLabelHeight = reader.ReadAsInt32().Value; break;
                    case "rowPageCount": pivotTable.RowLevelCount = reader.ReadAsInt32().Value; break;
                    case "colPageCount": pivotTable.ColLevelCount = reader.ReadAsInt32().Value; break;
                    // Each flag is read back into the member the writer took it from, so a flag
                    // absent from the JSON keeps that member's constructor default.
                    case "applyAlignmentFormats": pivotTable.ShowGrandTotalsRow = reader.ReadAsBoolean().Value; break;
                    case "applyBorderFormats": pivotTable.ShowGrandTotalsCol = reader.ReadAsBoolean().Value; break;
                    case "applyFontFormats": pivotTable.ShowRowHeaders = reader.ReadAsBoolean().Value; break;
                    case "applyNumberFormats": pivotTable.ShowColHeaders = reader.ReadAsBoolean().Value; break;
                    case "applyPatternFormats": pivotTable.ShowFieldButtons = reader.ReadAsBoolean().Value; break;
                    case "applyWidthHeightFormats": pivotTable.RepeatItemLabels = reader.ReadAsBoolean().Value; break;
                    case "asteriskTotals": pivotTable.AutoFormat = reader.ReadAsBoolean().Value; break;
                    case "dataCaption": pivotTable.ValuesCaption = reader.ReadAsString(); break;
                    // Captions are strings, and ReadAsString returns null for a JSON null.
                    case "grandTotalCaption": pivotTable.NumberFormat = reader.ReadAsString(); break;
                    case "errorCaption": pivotTable.Comment = reader.ReadAsString(); break;
                    case "showError": pivotTable.AutoResize = reader.ReadAsBoolean().Value; break;
                    case "missingCaption": pivotTable.Separator = reader.ReadAsString(); break;
                    case "showMissing": pivotTable.ShowErrors = reader.ReadAsBoolean().Value; break;
                    case "updatedVersion": pivotTable.MaxItemCount = reader.ReadAsInt32().Value; break;
                    case "minRefreshableVersion": pivotTable.IndentSpacing = reader.ReadAsInt32().Value; break;
                    case "printDrill": pivotTable.IsTabular = reader.ReadAsBoolean().Value; break;
                    case "showDrill": pivotTable.ShowRowGrandTotals = reader.ReadAsBoolean().Value; break;
                    case "showDataTips": pivotTable.ShowTotalColumn = reader.ReadAsBoolean().Value; break;
                    case "enableDrill": pivotTable.ShowEmptyRows = reader.ReadAsBoolean().Value; break;
                    case "preserveFormatting": pivotTable.ShowEmptyItems = reader.ReadAsBoolean().Value; break;
                    case "useAutoFormatting": pivotTable.IsMultiSelect = reader.ReadAsBoolean().Value; break;
                    case "pageWrap": pivotTable.Indent = reader.ReadAsInt32().Value; break;
                    case "pageOverThenDown": pivotTable.CompactRows = reader.ReadAsBoolean().Value; break;
                    case "rowGrandTotals": pivotTable.ShowSubtotalsAtTop = reader.ReadAsBoolean().Value; break;
                    case "colGrandTotals": pivotTable.ShowAxisData = reader.ReadAsBoolean().Value; break;
                    case "itemPrintTitles": pivotTable.IsOutline = reader.ReadAsBoolean().Value; break;
                    case "fieldPrintTitles": pivotTable.EnableHighlight = reader.ReadAsBoolean().Value; break;
                    case "mergeItem": pivotTable.ShowFieldNames = reader.ReadAsBoolean().Value; break;
                    case "createdVersion": pivotTable.PageSize = reader.ReadAsInt32().Value; break;
                    // 127 is the value the writer uses for any negative index, so it maps back to
                    // -1.
                    case "indent":
                        int indent = reader.ReadAsInt32().Value;
                        pivotTable.filterPageIndex = indent == 127 ? -1 : indent;
                        break;
                    case "autoFormatId": pivotTable.DefaultIndex = reader.ReadAsInt32().Value; break;
                    case "colHeaderCaption": pivotTable.DataCaption = reader.ReadAsString(); break;
                    case "compact": pivotTable.SingleValueAxis = reader.ReadAsBoolean().Value; break;
                    case "compactData": pivotTable.DefaultExpand = reader.ReadAsBoolean().Value; break;
                    case "disableFieldList": pivotTable.UseCustomSort = reader.ReadAsBoolean().Value; break;
                    case "editData": pivotTable.RepeatRowLabels = reader.ReadAsBoolean().Value; break;
                    case "enableFieldProperties": pivotTable.ShowEmptyCols = reader.ReadAsBoolean().Value; break;
                    case "enableWizard": pivotTable.FillBlankCells = reader.ReadAsBoolean().Value; break;
                    case "gridDropZones": pivotTable.HasColumnHeaders = reader.ReadAsBoolean().Value; break;
                    case "immersive": pivotTable.HasRowHeaders = reader.ReadAsBoolean().Value; break;
                    case "mdxSubqueries": pivotTable.ShowButtonRow = reader.ReadAsBoolean().Value; break;
                    case "showHeaders": pivotTable.ShowDataCaption = reader.ReadAsBoolean().Value; break;
                    case "outline": pivotTable.ShowDrillIndicators = reader.ReadAsBoolean().Value; break;
                    case "outlineData": pivotTable.MergeLabels = reader.ReadAsBoolean().Value; break;
                    case "multipleFieldFilters": pivotTable.AutoFit = reader.ReadAsBoolean().Value; break;
                    case "chartFormat": pivotTable.PageOrder = reader.ReadAsInt32().Value; break;
                    case "fieldListSortAscending": pivotTable.EnableRefresh = reader.ReadAsBoolean().Value; break;
                    case "customListSort": pivotTable.AutoSort = reader.ReadAsBoolean().Value; break;
                    case "pageStyle": pivotTable.PageFieldCaption = reader.ReadAsString(); break;
                    case "showColHeaders": pivotTable.IsHiddenLayout = reader.ReadAsBoolean().Value; break;
                    case "showColStripes": pivotTable.IsCompactLayout = reader.ReadAsBoolean().Value; break;
                    case "showLastColumn": pivotTable.ShowPageBreaks = reader.ReadAsBoolean().Value; break;
                    case "showRowHeaders": pivotTable.HasCustomSort = reader.ReadAsBoolean().Value; break;
                    case "showRowStripes": pivotTable.KeepAlive = reader.ReadAsBoolean().Value; break;
                    case "published": pivotTable.ShowRepeatedLabels = reader.ReadAsBoolean().Value; break;
                    case "rowHeaderCaption": pivotTable.SubtotalCaption = reader.ReadAsString(); break;
                    case "showCalcMbrs": pivotTable.AllowMultipleFilters = reader.ReadAsBoolean().Value; break;
                    case "showDataDropDown": pivotTable.ShowTotalRow = reader.ReadAsBoolean().Value; break;
                    case "showDropZones": pivotTable.ShowColGrandTotals = reader.ReadAsBoolean().Value; break;
                    case "showEmptyCol": pivotTable.ShowPageFieldList = reader.ReadAsBoolean().Value; break;
                    case "showEmptyRow": pivotTable.ShowCaption = reader.ReadAsBoolean().Value; break;
                    case "showItems": pivotTable.ShowTitle = reader.ReadAsBoolean().Value; break;
                    case "showMemberPropertyTips": pivotTable.ShowAltText = reader.ReadAsBoolean().Value; break;
                    case "showMultipleLabel": pivotTable.ShowBlankRows = reader.ReadAsBoolean().Value; break;
                    case "subtotalHiddenItems": pivotTable.ShowBlankCols = reader.ReadAsBoolean().Value; break;
                    case "tag": pivotTable.DisplayName = reader.ReadAsString(); break;
                    case "vacatedStyle": pivotTable.EmptyCellText = reader.ReadAsString(); break;
                    case "visualTotals": pivotTable.ShowEmptyHeaders = reader.ReadAsBoolean().Value; break;
                    case "fillDownLabelsDefault": pivotTable.PrintHeaders = reader.ReadAsBoolean().Value; break;
                    case "hideValuesRow": pivotTable.PrintTitles = reader.ReadAsBoolean().Value; break;
                    case "altText": pivotTable.PageOrderLabel = reader.ReadAsString(); break;
                    case "altTextSummary": pivotTable.DataSourceName = reader.ReadAsString(); break;
                    // The cases differ in where they leave the reader. fields and the two axis
                    // lists step onto their array before their reader runs, while the
                    // ReadPivotObjects cases start on the property name and step themselves.
                    case "fields":
                        reader.Read();
                        ReadPivotFields(reader, pivotTable);
                        break;
                    // WriteFieldIndexes writes the row axis list as "columnFields" and the column
                    // axis list as "rowFields".
                    case "columnFields":
                        reader.Read();
                        ReadIntegerArray(reader, pivotTable.RowAxisFields);
                        break;
                    case "rowFields":
                        reader.Read();
                        ReadIntegerArray(reader, pivotTable.ColAxisFields);
                        break;
                    case "pageFields":
                        // Each page field object adds a CellLabel before its properties are read,
                        // with Title from name and Primary from fld; other properties are skipped.
                        ReadPivotObjects(reader, () =>
                        {
                            CellLabel pageField = new CellLabel();
                            pivotTable.PageFilters.Add(pageField);
                            return name =>
                            {
                                if (name == "name") pageField.Title = reader.ReadAsString();
                                else if (name == "fld") pageField.Primary = reader.ReadAsInt32().Value;
                            };
                        });
                        break;
                    case "dataFields":
                        ReadPivotDataFields(reader, pivotTable);
                        break;
                    case "rowItems":
                        pivotTable.RowItems = ReadPivotItemIndexes(reader);
                        break;
                    case "columnItems":
                        pivotTable.ColItems = ReadPivotItemIndexes(reader);
                        break;
                    // Each format is added to ChangedCells as soon as its object starts. pivotArea
                    // is read in place, and style becomes a new differential style.
                    case "formats":
                        ReadPivotObjects(reader, () =>
                        {
                            PivotFormatModel format = new PivotFormatModel();
                            pivotTable.ChangedCells.Add(format);
                            return name =>
                            {
                                if (name == "pivotArea")
                                {
                                    format.PivotArea = ReadPivotArea(reader);
                                }
                                else if (name == "style")
                                {
                                    // The differential format written by WriteFormatProperties,
                                    // added to the workbook's formats as the conditional format
                                    // reader adds a rule's style.
                                    reader.Read();
                                    Dictionary<string, object> properties = new Dictionary<string, object>();
                                    StyleWriter.ReadObjectProperties(properties, reader);
                                    // ApplyCellStyle gets a default range, and AddColumnStyle's
                                    // return value becomes DxfId, so the id the format had when
                                    // written is not kept.
                                    CellFormat3 style = new CellFormat3();
                                    ApplyCellStyle(sheet, style, properties, default(CellRange4));
                                    format.DxfId = sheet.Workbook2.RenderContext.Layout.AddColumnStyle(style);
                                }
                            };
                        });
                        break;
                    case "pivotTableConditionFormats":
                        ReadPivotObjects(reader, () =>
                        {
                            ConditionalFormat conditionalFormat = new ConditionalFormat();
                            pivotTable.SubtotalGroups.Add(conditionalFormat);
                            return name =>
                            {
                                if (name == "rule")
                                {
                                    // Steps onto the rule's StartObject and passes each of its
                                    // tokens to ConditionalFormatSerializer.ReadProperty until the
                                    // EndObject at that depth.
                                    reader.Read();
                                    int ruleDepth = reader.Depth;
                                    Dictionary<string, object> rule = new Dictionary<string, object>();
                                    while (reader.Read() && !(reader.TokenType == JsonToken.EndObject && reader.Depth == ruleDepth))
                                    {
                                        ConditionalFormatSerializer.ReadProperty(rule, reader);
                                    }
                                    // The rule is the sheet's own rule of that priority (the
                                    // sheet's conditional formats are written, so read, before the
                                    // pivot tables), as the xlsx reader takes it; else the copy.
                                    object priority;
                                    if (rule.TryGetValue("priority", out priority))
                                    {
                                        // Convert.ToInt32 accepts whatever numeric type the
                                        // dictionary holds for the priority. The first rule with
                                        // that priority is taken.
                                        conditionalFormat.Rule = sheet.Cells2.Rules.FirstOrDefault(r => r.Priority == Convert.ToInt32(priority));
                                    }
                                    if (conditionalFormat.Rule == null)
                                    {
                                        conditionalFormat.Rule = ConditionalFormatSerializer.CreateRule(sheet, rule, reader);
                                    }
                                }
                                else if (name == "pivotAreas")
                                {
                                    // Steps onto the array, reads each StartObject through
                                    // ReadPivotArea, and stops at the array's EndArray. That token
                                    // is one level below the entry object, so ReadPivotObjects
                                    // keeps reading.
                                    reader.Read();
                                    while (reader.Read() && reader.TokenType == JsonToken.StartObject)
                                    {
                                        conditionalFormat.PivotAreas.Add(ReadPivotArea(reader));
                                    }
                                }
                            };
                        });
                        break;
                    // Chart formats mirror WriteChartFormats name for name.
                    case "chartFormats":
                        ReadPivotObjects(reader, () =>
                        {
                            PivotChartFormat chartFormat = new PivotChartFormat();
                            pivotTable.FormatRules.Add(chartFormat);
                            return name =>
                            {
                                switch (name)
                                {
                                    case "chart": chartFormat.ChartIndex = reader.ReadAsInt32().Value; break;
                                    case "format": chartFormat.FormatIndex = reader.ReadAsInt32().Value; break;
                                    case "series": chartFormat.IsSeries = reader.ReadAsBoolean().Value; break;
                                    case "pivotArea": chartFormat.PivotArea = ReadPivotArea(reader); break;
                                }
                            };
                        });
                        break;
                    case "pivotFilters":
                        ReadPivotFilters(reader, pivotTable);
                        break;
                    case "views":
                        pivotTable.Description = ReadJsonText(reader);
                        break;
                }
            }

            // The table is added only after its whole object has been read, so the sheet never
            // holds a half-filled table.
            pivotTable.SuspendRefresh = false;
            tables.Tables.Add(pivotTable);
        }

        /// <summary>
        /// Reads an array of objects (the reader stands on the property that holds it): for each
        /// object, begin() makes the entry and returns the reader of its properties, which is
        /// called on each property name at the object's own level.
        /// </summary>
        private static void ReadPivotObjects(JsonTextReader reader, Func<Action<string>> begin)
        {
            // The first Read moves from the property name to the StartArray. The loop runs while
            // each next token starts an object, so it ends at the array's EndArray. depth is each
            // object's own depth.
            reader.Read();
            while (reader.Read() && reader.TokenType == JsonToken.StartObject)
            {
                int depth = reader.Depth;
                Action<string> readProperty = begin();
                while (reader.Read() && !(reader.TokenType == JsonToken.EndObject && reader.Depth == depth))
                {
                    // Only names directly inside the object are handed on. A handler must leave
                    // the reader on the last token of the value it reads. A value left unread is
                    // walked over by this loop: a scalar is skipped by the next Read, and the
                    // names inside an unread object or array sit two or more levels down, so they
                    // are ignored.
                    if (reader.TokenType == JsonToken.PropertyName && reader.Depth == depth + 1)
                    {
                        readProperty(reader.Value as string);
                    }
                }
            }
        }

        /// <summary>
        /// The inverse of WriteDataFields. Base field and item are left out there when 0, so 0 is
        /// their value when absent.
        /// </summary>
        private void ReadPivotDataFields(JsonTextReader reader, PivotTable2 pivotTable)
        {
            // Each data field object adds its DataFieldModel at once. numberFormat goes through
            // ReadNumberFormat to a format id, subtotal is parsed into a ConsolidationFunction
            // ignoring case, and showDataAs goes through DataFieldModel.ParseShowDataAs.
            ReadPivotObjects(reader, () =>
            {
                DataFieldModel dataField = new DataFieldModel(pivotTable);
                dataField.BaseField = 0;
                dataField.BaseItem = 0;
                pivotTable.DataFields.Add(dataField);
                return name =>
                {
                    switch (name)
                    {
                        case "name": dataField.Name = reader.ReadAsString(); break;
                        case "fld": dataField.FieldIndex = reader.ReadAsInt32().Value; break;
                        case "baseField": dataField.BaseField = reader.ReadAsInt32().Value; break;
                        case "baseItem": dataField.BaseItem = reader.ReadAsInt32().Value; break;
                        case "numberFormat": dataField.NumberFormatId = ReadNumberFormat(pivotTable, reader.ReadAsString()); break;
                        case "subtotal": dataField.Function = (ConsolidationFunction)Enum.Parse(typeof(ConsolidationFunction), reader.ReadAsString(), true); break;
                        case "showDataAs": dataField.ShowDataAs = DataFieldModel.ParseShowDataAs(reader.ReadAsString()); break;
                    }
                };
            });
        }

        /// <summary>
        /// The inverse of WritePivotItemIndexes (the reader stands on "rowItems" or "columnItems").
        /// </summary>
        private static List<PivotFieldSettings> ReadPivotItemIndexes(JsonTextReader reader)
        {
            // Each item object becomes a PivotFieldSettings built with a null argument.
            // pivotItemIndexes steps onto its array for ReadIntegerArray, dataFieldIndex sets
            // LevelIndex, repeatCount sets Position, and type is parsed ignoring case.
            List<PivotFieldSettings> items = new List<PivotFieldSettings>();
            ReadPivotObjects(reader, () =>
            {
                PivotFieldSettings item = new PivotFieldSettings(null);
                items.Add(item);
                return name =>
                {
                    switch (name)
                    {
                        case "pivotItemIndexes":
                            reader.Read();
                            ReadIntegerArray(reader, item.ItemIndexes);
                            break;
                        case "dataFieldIndex": item.LevelIndex = reader.ReadAsInt32().Value; break;
                        case "repeatCount": item.Position = reader.ReadAsInt32().Value; break;
                        case "type": item.Placement = (PivotSubtotalType)Enum.Parse(typeof(PivotSubtotalType), reader.ReadAsString(), true); break;
                    }
                };
            });
            return items;
        }

        /// <summary>
        /// The inverse of WritePivotFilters: the kind comes back from the condition type and
        /// operator pair (FilterMapper.ToFilterType undoes GetSlot), and the criteria column is
        /// rebuilt from the kind and values as the filter collection builds it, with the top/bottom
        /// direction and item count of a count, sum or percent filter. Unknown kinds are passed
        /// over, as the xlsx reader does.
        /// </summary>
        private static void ReadPivotFilters(JsonTextReader reader, PivotTable2 pivotTable)
        {
            ReadPivotObjects(reader, () =>
            {
                // Each filter object gets its own filter and its own conType, isTop and itemCount,
                // held by the closure, so values do not carry over between filters. The defaults
                // apply when a property is missing: conType -1, top, item count -1.
                PivotFilterData filter = new PivotFilterData();
                int conType = -1;
                bool isTop = true;
                double itemCount = -1.0;
                return name =>
                {
                    switch (name)
                    {
                        case "fld": filter.FieldIndex = reader.ReadAsInt32().Value; break;
                        case "mpFld": filter.MemberPropertyFieldIndex = reader.ReadAsInt32().Value; break;
                        case "evalOrder": filter.EvaluationOrder = reader.ReadAsInt32().Value; break;
                        case "id": filter.Id = reader.ReadAsInt32().Value; break;
                        case "iMeasureHier": filter.MeasureHierarchyIndex = reader.ReadAsInt32().Value; break;
                        case "iMeasureFld": filter.MeasureFieldIndex = reader.ReadAsInt32().Value; break;
                        case "name": filter.Name = reader.ReadAsString(); break;
                        case "description": filter.Description = reader.ReadAsString(); break;
                        case "stringValue1": filter.StringValue1 = reader.ReadAsString(); break;
                        case "stringValue2": filter.StringValue2 = reader.ReadAsString(); break;
                        // WritePivotFilter writes conType before operator. If operator came first,
                        // ToFilterType would receive -1 or the previous value of conType.
                        case "conType": conType = reader.ReadAsInt32().Value; break;
                        case "operator": filter.Kind = FilterMapper.ToFilterType(conType, reader.ReadAsInt32().Value); break;
                        case "autoFilter":
                            reader.Read();
                            // Worked depth: with the autoFilter object at depth d, filterItemMap
                            // is at d + 1, its object at d + 2, conditions at d + 3, the condition
                            // object at d + 4 and the condition's properties at d + 5. The
                            // expected inside item1 sits at d + 6 and is not read.
                            int depth = reader.Depth;
                            while (reader.Read() && !(reader.TokenType == JsonToken.EndObject && reader.Depth == depth))
                            {
                                // Only a count, sum or percent filter writes "type" and "expected"
                                // in its condition; the others' items repeat the string values.
                                if (reader.TokenType == JsonToken.PropertyName && reader.Depth == depth + 5)
                                {
                                    if ((string)reader.Value == "type")
                                    {
                                        isTop = reader.ReadAsInt32().Value == 1;
                                    }
                                    else if ((string)reader.Value == "expected")
                                    {
                                        itemCount = reader.ReadAsDouble().Value;
                                    }
                                }
                            }
                            // The filter's AutoFilter is built from its kind and values, along
                            // with the direction and count read above, or with top and -1 when the
                            // condition had neither.
                            pivotTable.Tracker.BuildAutoFilter(filter, isTop, itemCount);
                            if (filter.Kind != PivotFilterKind.Unknown)
                            {
                                pivotTable.Tracker.Add(filter, false);
                            }
                            break;
                    }
                };
            });
        }
    }
}
