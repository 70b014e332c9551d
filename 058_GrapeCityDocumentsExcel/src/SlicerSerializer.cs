/*
 * Converts worksheet slicers to and from JSON objects. WriteSlicers emits an array, pairing each
 * slicer with the cache at the same index and writing its name, shape geometry, cell anchors,
 * placement flags and display settings. ReadSlicers walks such an array and parses each object
 * through ReadSlicer into a SlicerData record. When only table and column names are given, it
 * finds or creates a table slicer cache, then adds the slicer to the sheet and reports its
 * geometry in a list the caller supplies. ApplySlicerXml reuses ReadSlicer to update one existing
 * slicer and its shape from a JSON string, and the string constants are the keys both directions
 * share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class SlicerSerializer
    {
        #region consts
        public const string NameKey = "name";
        /// <summary>
        /// Private keys used by both writer and reader; the reader also accepts sourceName,
        /// sortState, tableName, columnName and the three no-data keys, which WriteSlicer does not
        /// emit.
        /// </summary>
        const string pX = "x";
        const string pY = "y";
        const string pWidth = "width";
        const string pHeight = "height";
        const string pSourceName = "sourceName";
        const string pNameInFormula = "nameInFormula";
        const string pCaptionName = "captionName";
        const string pColumnCount = "columnCount";
        const string pItemHeight = "itemHeight";
        const string pShowHeader = "showHeader";
        const string pSortState = "sortState";
        const string pDisableResizingAndMoving = "disableResizingAndMoving";
        const string pShowNoDataItems = "showNoDataItems";
        const string pVisuallyNoDataItems = "visuallyNoDataItems";
        const string pShowNoDataItemsInLast = "showNoDataItemsInLast";
        const string pStyle = "style";
        const string pDynamicMove = "dynamicMove";
        const string pDynamicSize = "dynamicSize";
        const string pIsLocked = "isLocked";
        const string pFixedPosition = "fixedPosition";
        const string pTableName = "tableName";
        const string pColumnName = "columnName";

        public const string WholeSlicerStyle = "wholeSlicerStyle";
        public const string HeaderStyle = "headerStyle";
        public const string SelectedItemWithDataStyle = "selectedItemWithDataStyle";
        public const string SelectedItemWithNoDataStyle = "selectedItemWithNoDataStyle";
        public const string UnSelectedItemWithDataStyle = "unSelectedItemWithDataStyle";
        public const string UnSelectedItemWithNoDataStyle = "unSelectedItemWithNoDataStyle";
        public const string HoveredSelectedItemWithDataStyle = "hoveredSelectedItemWithDataStyle";
        public const string HoveredSelectedItemWithNoDataStyle = "hoveredSelectedItemWithNoDataStyle";
        public const string HoveredUnSelectedItemWithDataStyle = "hoveredUnSelectedItemWithDataStyle";
        public const string HoveredUnSelectedItemWithNoDataStyle = "hoveredUnSelectedItemWithNoDataStyle";
        const string pForeColor = "foreColor";
        #endregion
        #region SerializeObjects
        /// <summary>
        /// Writes one JSON object per slicer inside an array. Slicers and caches are matched by
        /// index, so pivotCaches must hold at least slicerCollection.Count entries in the same
        /// order, or the list indexer throws.
        /// </summary>
        public void WriteSlicers(Worksheet3 sheetView, SlicerCacheCollection3 slicerCollection, List<SlicerCache3> pivotCaches, JsonStreamWriter2 serializationData,
            RangeMap<double> offsetXYProc, RangeMap<double> offsetXYProc2)
        {
            serializationData.StartArray();
            for (var i = 0; i < slicerCollection.Count; i++)
                this.WriteSlicer(sheetView, slicerCollection[i], pivotCaches[i], serializationData, offsetXYProc, offsetXYProc2);
            serializationData.EndArray();
        }

        /// <summary>
        /// Writes a single slicer object. The drawing shape is looked up on the sheet by the
        /// slicer's name, so slicer and shape must share that name, and the shape must be a
        /// ShapeBase2 whose model is a GroupModel.
        /// </summary>
        internal void WriteSlicer(Worksheet3 sheetView, SlicerCache4 slicer, SlicerCache3 pivotCache, JsonStreamWriter2 serializationData,
            RangeMap<double> offsetXYProc, RangeMap<double> offsetXYProc2)
        {
            var sheet = sheetView.Loader as IWorksheet;
            serializationData.StartObject();
            serializationData.WriteProperty(NameKey, slicer.Name);
            var shape = (Drawing.ShapeBase2)sheet.Shapes[slicer.Name];
            // Four values resolved from the two range maps feed x, y and the size: width is the
            // second value minus the first and height is the fourth minus the third, so resolved
            // values of 40 and 150 give a width of 110.
            var left = shape.ResolveWidth(offsetXYProc);
            var right = shape.ResolveHeight(offsetXYProc);
            var top = shape.ResolveLeft(offsetXYProc2);
            var bottom = shape.ResolveTop(offsetXYProc2);

            serializationData.WriteProperty(pX, left);
            serializationData.WriteProperty(pY, top);
            serializationData.WriteProperty(pWidth, right - left);
            serializationData.WriteProperty(pHeight, bottom - top);
            // Cell anchors are written as stored, while the four offsets go through
            // PixelsToPoints; the readers later keep these offsets as read without converting them
            // back.
            serializationData.WriteProperty("startRow", shape.TopLeftRow);
            serializationData.WriteProperty("startColumn", shape.TopLeftColumn);
            serializationData.WriteProperty("endRow", shape.BottomRightRow);
            serializationData.WriteProperty("endColumn", shape.BottomRightColumn);
            serializationData.WriteProperty("startRowOffset", FormulaUtil.PixelsToPoints(shape.TopOffset));
            serializationData.WriteProperty("startColumnOffset", FormulaUtil.PixelsToPoints(shape.BottomOffset));
            serializationData.WriteProperty("endRowOffset", FormulaUtil.PixelsToPoints(shape.LeftOffset));
            serializationData.WriteProperty("endColumnOffset", FormulaUtil.PixelsToPoints(shape.RightOffset));

            // Placement becomes two flags: MoveAndSize gives true/true, Move gives true/false and
            // FreeFloating gives false/false. Any other value writes neither key, and the reader
            // then keeps its default of true for both.
            switch (shape.ShapeData.ObjectPlacement)
            {
                case Placement.MoveAndSize:
                    serializationData.WriteProperty(pDynamicMove, true);
                    serializationData.WriteProperty(pDynamicSize, true);
                    break;
                case Placement.Move:
                    serializationData.WriteProperty(pDynamicMove, true);
                    serializationData.WriteProperty(pDynamicSize, false);
                    break;
                case Placement.FreeFloating:
                    serializationData.WriteProperty(pDynamicMove, false);
                    serializationData.WriteProperty(pDynamicSize, false);
                    break;
            }
            // Both keys carry the cache name, so ApplySlicerXml's check passes whichever of the
            // two it compares with the slicer's cache name.
            serializationData.WriteProperty(pNameInFormula, pivotCache.Name);
            serializationData.WriteProperty("slicerCacheName", pivotCache.Name);
            // Lock, visibility and move/resize permissions come from the shape's model. isSelected
            // comes from IsSelectable, multiSelect from IsFiltered and disableResizingAndMoving
            // from IsHidden, and ReadSlicers and ApplySlicerXml store each one back into the same
            // member.
            var shapeInternal = (Drawing.GroupModel)shape.ShapeData;
            serializationData.WriteProperty("allowResize", shapeInternal.AllowResize);
            serializationData.WriteProperty("allowMove", shapeInternal.AllowMove);
            serializationData.WriteProperty("isVisible", shapeInternal.IsVisible);
            serializationData.WriteProperty("isSelected", slicer.IsSelectable);
            serializationData.WriteProperty("multiSelect", slicer.IsFiltered);
            serializationData.WriteProperty(pIsLocked, shapeInternal.Locked);
            serializationData.WriteProperty(pDisableResizingAndMoving, slicer.IsHidden);

            // A cache without table state is written as a pivot source; ReadSlicers accepts only
            // pivot or table.
            if (pivotCache.tableState == null)
                serializationData.WriteProperty("type", "pivot");
            else
                serializationData.WriteProperty("type", "table");
            serializationData.WriteProperty(pCaptionName, slicer.Caption);
            // columnCount is taken from Scale, and both readers store it back into Scale.
            serializationData.WriteProperty(pColumnCount, slicer.Scale);
            // Item height is kept in Id as an EMU value: it is converted to points, passed through
            // PixelsToPoints, reduced by 4 and clamped at 0. The readers add the 4 back, so a
            // converted 25 is written as 21 and restored to 25, while a converted 3 is written as
            // 0 and comes back as 4.
            serializationData.WriteProperty(pItemHeight, Math.Max(0d, FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(slicer.Id)) - 4d));
            serializationData.WriteProperty(pShowHeader, slicer.IsEnabled);
            // A slicer without a style name is written with SlicerStyleLight1.
            serializationData.WriteProperty(pStyle, slicer.StyleName ?? "SlicerStyleLight1");

            serializationData.EndObject();
        }
        #endregion
        #region DeserializeObjects
        /// <summary>
        /// Holds everything ReadSlicer parsed from one slicer object. Each field keeps its default
        /// when its key is absent: -1 for position, size and cell anchors, true for most flags, one
        /// column and an item height of 21.
        /// </summary>
        internal class SlicerData
        {
            public double Left = -1d;
            public double Top = -1d;
            public double Width = -1d;
            public double Height = -1d;
            public bool DynamicMove = true;
            public bool DynamicSize = true;

            public string SourceName;
            public string NameInFormula;
            public string SlicerCacheName;
            public string CaptionName = "";
            public int ColumnCount = 1;
            public double ItemHeight = 21d;
            public bool ShowHeader = true;
            public SlicerSortOrder SortOrder;
            /// <summary>
            /// The default of table lets an object without a type key pass the source-type check in
            /// ReadSlicers.
            /// </summary>
            public string SourceType = "table";
            public bool DisableResizingAndMoving;
            public bool IsLocked = true;
            public bool ShowNoDataItems = true;
            public bool VisuallyNoDataItems = true;
            public bool ShowNoDataItemsInLast = true;
            public bool AllowResize = true;
            public bool AllowMove = true;
            public bool MultiSelect;
            public bool IsVisible = true;
            public bool IsSelected;
            public int StartRow = -1;
            public int StartColumn = -1;
            public int EndRow = -1;
            public int EndColumn = -1;
            public double StartRowOffset;
            public double StartColumnOffset;
            public double EndRowOffset;
            public double EndColumnOffset;

            public string Name = "";
            public string TableName;
            public string ColumnName;
        }

        /// <summary>
        /// Parses one slicer object into a new SlicerData, starting on its StartObject or, with a
        /// fresh reader, just before it. The depth recorded on entry means only the matching
        /// EndObject ends the loop, so the nested style object closing at a deeper level does not
        /// stop it early.
        /// </summary>
        internal static SlicerData ReadSlicer(Newtonsoft.Json.JsonTextReader jsonReader, SlicerCache4 slicer, WorkbookDocument workbook)
        {
            var result = new SlicerData();
            int objectScope = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && objectScope == jsonReader.Depth)
                    break;
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (jsonReader.Value as string)
                    {
                        case NameKey:
                            result.Name = jsonReader.ReadAsString();
                            break;
                        case pX:
                            result.Left = Convert.ToDouble(jsonReader.ReadAsString(), InvariantFormats.Provider);
                            break;
                        case pY:
                            result.Top = Convert.ToDouble(jsonReader.ReadAsString(), InvariantFormats.Provider);
                            break;
                        case pWidth:
                            result.Width = Convert.ToDouble(jsonReader.ReadAsString(), InvariantFormats.Provider);
                            break;
                        case pHeight:
                            result.Height = Convert.ToDouble(jsonReader.ReadAsString(), InvariantFormats.Provider);
                            break;
                        case pDynamicMove:
                            // A null dynamicMove or dynamicSize keeps the default of true instead
                            // of failing.
                            var dynamicMove = jsonReader.ReadAsBoolean();
                            if (!dynamicMove.HasValue)
                                break;
                            result.DynamicMove = dynamicMove.Value;
                            break;
                        case pDynamicSize:
                            var dynamicSize = jsonReader.ReadAsBoolean();
                            if (!dynamicSize.HasValue)
                                break;
                            result.DynamicSize = dynamicSize.Value;
                            break;
                        case pSourceName:
                            result.SourceName = jsonReader.ReadAsString();
                            break;
                        case pNameInFormula:
                            result.NameInFormula = jsonReader.ReadAsString();
                            break;
                        case pCaptionName:
                            result.CaptionName = jsonReader.ReadAsString();
                            break;
                        case pColumnCount:
                            // The text is parsed with the current culture; a null value gives 0
                            // columns.
                            result.ColumnCount = Convert.ToInt32(jsonReader.ReadAsString());
                            break;
                        case pItemHeight:
                            // Item height may arrive as a string, which is parsed with the
                            // invariant provider, or as a JSON number, which is converted straight
                            // from the boxed value.
                            jsonReader.Read();
                            if (jsonReader.ValueType == typeof(string))
                                result.ItemHeight = Convert.ToDouble(jsonReader.Value, InvariantFormats.Provider);
                            else
                                result.ItemHeight = Convert.ToDouble(jsonReader.Value);
                            break;
                        case pShowHeader:
                            // Convert.ToBoolean accepts true or false in any letter case, and a
                            // null value gives false.
                            result.ShowHeader = Convert.ToBoolean(jsonReader.ReadAsString());
                            break;
                        case pSortState:
                            // Sort state 1 means ascending and 2 means descending; any other
                            // number leaves SortOrder at its default.
                            switch (Convert.ToInt32(jsonReader.ReadAsString()))
                            {
                                case 1:
                                    result.SortOrder = SlicerSortOrder.Ascending;
                                    break;
                                case 2:
                                    result.SortOrder = SlicerSortOrder.Descending;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case pStyle:
                            // DeserializeStyle consumes the style value and may register a style
                            // in the workbook even when ReadSlicers later drops this slicer.
                            DeserializeStyle(slicer, workbook, jsonReader);
                            break;
                        case pTableName:
                            result.TableName = jsonReader.ReadAsString();
                            break;
                        case pColumnName:
                            result.ColumnName = jsonReader.ReadAsString();
                            break;
                        case "slicerCacheName":
                            result.SlicerCacheName = jsonReader.ReadAsString();
                            break;
                        case "isSelected":
                            // These keys read through Nullable.Value, so a JSON null throws
                            // InvalidOperationException instead of keeping the default.
                            result.IsSelected = jsonReader.ReadAsBoolean().Value;
                            break;
                        case "isVisible":
                            result.IsVisible = jsonReader.ReadAsBoolean().Value;
                            break;
                        case "type":
                            result.SourceType = jsonReader.ReadAsString();
                            break;
                        case pDisableResizingAndMoving:
                            result.DisableResizingAndMoving = jsonReader.ReadAsBoolean().Value;
                            break;
                        case pIsLocked:
                            result.IsLocked = jsonReader.ReadAsBoolean().Value;
                            break;
                        case "allowResize":
                            result.AllowResize = jsonReader.ReadAsBoolean().Value;
                            break;
                        case "allowMove":
                            result.AllowMove = jsonReader.ReadAsBoolean().Value;
                            break;
                        case "multiSelect":
                            result.MultiSelect = jsonReader.ReadAsBoolean().Value;
                            break;
                        case pShowNoDataItems:
                            result.ShowNoDataItems = jsonReader.ReadAsBoolean().Value;
                            break;
                        case pShowNoDataItemsInLast:
                            result.ShowNoDataItemsInLast = jsonReader.ReadAsBoolean().Value;
                            break;
                        case pVisuallyNoDataItems:
                            result.VisuallyNoDataItems = jsonReader.ReadAsBoolean().Value;
                            break;
                        case "startRow":
                            result.StartRow = jsonReader.ReadAsInt32().Value;
                            break;
                        case "startColumn":
                            result.StartColumn = jsonReader.ReadAsInt32().Value;
                            break;
                        case "endRow":
                            result.EndRow = jsonReader.ReadAsInt32().Value;
                            break;
                        case "endColumn":
                            result.EndColumn = jsonReader.ReadAsInt32().Value;
                            break;
                        case "startRowOffset":
                            // Offsets are stored as read, with no unit conversion.
                            result.StartRowOffset = (double)jsonReader.ReadAsDouble().Value;
                            break;
                        case "startColumnOffset":
                            result.StartColumnOffset = (double)jsonReader.ReadAsDouble().Value;
                            break;
                        case "endRowOffset":
                            result.EndRowOffset = (double)jsonReader.ReadAsDouble().Value;
                            break;
                        case "endColumnOffset":
                            result.EndColumnOffset = (double)jsonReader.ReadAsDouble().Value;
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a JSON array of slicer objects. Every object is parsed, but it is used only when
        /// its type is pivot or table and sourceOnly is false. A used slicer that ends up with a
        /// cache name is added to the sheet, and a PageSetup2 describing it is appended to
        /// slicerInfos.
        /// </summary>
        public void ReadSlicers(Worksheet3 sheetView, Newtonsoft.Json.JsonTextReader jsonReader, List<PageSetup2> slicerInfos, bool sourceOnly)
        {
            // The array's own depth marks the stop, so EndArray tokens of nested arrays do not end
            // the loop.
            int arrayScope = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayScope == jsonReader.Depth)
                    break;
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                {
                    // A fresh slicer is created before parsing because the style is applied to it
                    // while it is read, before it is known whether the slicer will be kept.
                    SlicerCache4 slicer = new SlicerCache4();
                    var objectProperties = ReadSlicer(jsonReader, slicer, sheetView.Workbook2);
                    // The comparison ignores letter case, so Pivot or TABLE also pass; objects of
                    // any other type are parsed and then dropped.
                    if (string.Equals(objectProperties.SourceType, "pivot", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(objectProperties.SourceType, "table", StringComparison.OrdinalIgnoreCase))
                    {
                        if (sourceOnly == false)
                        {
                            // Item height plus 4 points is converted to pixels and then to EMU,
                            // which reverses the subtraction WriteSlicer makes.
                            slicer.Id = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(objectProperties.ItemHeight + 4d, -1));

                            // With no cache name but with table, column and source names, a table
                            // cache is found or created by name. The candidates are TableSlicer_
                            // plus the caption, then the same name with 1, 2, … appended. The
                            // search stops at the first existing cache for the same table and
                            // column, or at the first unused name.
                            if (string.IsNullOrEmpty(objectProperties.SlicerCacheName) && !string.IsNullOrEmpty(objectProperties.TableName) &&
                                !string.IsNullOrEmpty(objectProperties.ColumnName) && !string.IsNullOrEmpty(objectProperties.SourceName))
                            {
                                SlicerCache3 cache = null;
                                int sameCacheNameID = 0;
                                // For the caption Region, if TableSlicer_Region exists for a
                                // different column and TableSlicer_Region1 does not exist, the
                                // loop ends with sameCacheNameID at 1 and a new cache named
                                // TableSlicer_Region1 is created.
                                while (sheetView.Workbook2.DrawingObjects.Shapes["TableSlicer_" + objectProperties.CaptionName + (sameCacheNameID != 0 ? Convert.ToString(sameCacheNameID) : "")] != null)
                                {
                                    SlicerCache3 cacheItem = (SlicerCache3)sheetView.Workbook2.DrawingObjects.Shapes["TableSlicer_" + objectProperties.CaptionName + (sameCacheNameID != 0 ? Convert.ToString(sameCacheNameID) : "")];
                                    if (cacheItem != null && cacheItem.tableState != null && cacheItem.tableState.Key == objectProperties.TableName && cacheItem.tableState.Label == objectProperties.ColumnName)
                                    {
                                        cache = cacheItem;
                                        break;
                                    }
                                    sameCacheNameID++;
                                }
                                if (cache == null)
                                {
                                    // The new cache copies the source name, table, column and sort
                                    // order, and stores showNoDataItems negated in isCustomized.
                                    // It is added to the workbook's drawing shapes so that a later
                                    // slicer for the same table and column finds and shares it.
                                    cache = new SlicerCache3(sheetView.Workbook2);
                                    cache.tableState = new SlicerTableState();
                                    cache.Name = "TableSlicer_" + objectProperties.CaptionName + (sameCacheNameID != 0 ? Convert.ToString(sameCacheNameID) : "");
                                    cache.SourceName = objectProperties.SourceName;
                                    cache.tableState.Key = objectProperties.TableName;
                                    cache.tableState.Label = objectProperties.ColumnName;
                                    cache.tableState.SortOrder = objectProperties.SortOrder;
                                    cache.isCustomized = !objectProperties.ShowNoDataItems;
                                    cache.ShowNoDataItems = objectProperties.ShowNoDataItemsInLast;
                                    cache.ApplyFilter = objectProperties.VisuallyNoDataItems;
                                    sheetView.Workbook2.DrawingObjects.Shapes.Add((ShapeItem)cache);
                                }
                                // The slicer now refers to the cache that was found or created,
                                // which lets the next block add it.
                                objectProperties.SlicerCacheName = cache.Name;
                            }

                            // Objects that still have no cache name are parsed but not added to
                            // the sheet.
                            if (!string.IsNullOrEmpty(objectProperties.SlicerCacheName))
                            {
                                slicer.Name = objectProperties.Name;
                                slicer.Caption = objectProperties.CaptionName;
                                slicer.IsHidden = objectProperties.DisableResizingAndMoving;
                                slicer.Scale = objectProperties.ColumnCount;
                                slicer.IsEnabled = objectProperties.ShowHeader;
                                slicer.CacheName = objectProperties.SlicerCacheName;
                                slicer.IsFiltered = objectProperties.MultiSelect;
                                slicer.IsSelectable = objectProperties.IsSelected;
                                sheetView.SlicerCache.SlicerList.Add(slicer);

                                // The slicer's style name, position, anchors and flags go back to
                                // the caller in a PageSetup2. Each member holds the value assigned
                                // on its line, so any reader of slicerInfos has to use this same
                                // mapping.
                                var slicerInfo = new PageSetup2();
                                slicerInfo.Printer = slicer.StyleName;
                                slicerInfo.Caption = objectProperties.SlicerCacheName;
                                slicerInfo.Footer = objectProperties.TableName;
                                slicerInfo.Header = objectProperties.ColumnName;
                                slicerInfo.MarginLeft = objectProperties.Left;
                                slicerInfo.MarginRight = objectProperties.Top;
                                slicerInfo.MarginBottom = objectProperties.Width;
                                slicerInfo.MarginTop = objectProperties.Height;
                                slicerInfo.FirstPageNumber = objectProperties.StartRow;
                                slicerInfo.Copies = objectProperties.StartColumn;
                                slicerInfo.PaperSize = objectProperties.EndRow;
                                slicerInfo.Scale = objectProperties.EndColumn;
                                slicerInfo.HeaderMargin = objectProperties.StartRowOffset;
                                slicerInfo.FooterMargin = objectProperties.StartColumnOffset;
                                slicerInfo.PageWidth = objectProperties.EndRowOffset;
                                slicerInfo.PageHeight = objectProperties.EndColumnOffset;
                                slicerInfo.PrintGridlines = objectProperties.DynamicMove;
                                slicerInfo.PrintHeadings = objectProperties.DynamicSize;
                                slicerInfo.CenterHorizontally = objectProperties.IsVisible;
                                slicerInfo.Draft = objectProperties.IsLocked;
                                slicerInfo.CenterVertically = objectProperties.AllowMove;
                                slicerInfo.BlackAndWhite = objectProperties.AllowResize;
                                slicerInfos.Add(slicerInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates an existing slicer, its shape and its cache's workbook name from one JSON
        /// object. Two checks come first: the JSON's cache name or name in formula must equal the
        /// slicer's cache name, and a new name must not belong to another slicer on the shape's
        /// sheet. A failed check throws ArgumentException before any slicer member changes,
        /// although any style in the JSON has already been applied by then.
        /// </summary>
        internal static void ApplySlicerXml(SlicerCache4 slicer, SlicerCache3 cache, Drawing.ShapeBase shape, RangeMap<double> offsetXYProc, RangeMap<double> offsetXYProc2,
            Worksheet3 sheet, string json)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                // A fresh reader starts at depth 0, the same depth as the root object's EndObject,
                // so ReadSlicer stops at the end of the root object.
                var jsonReader = new Newtonsoft.Json.JsonTextReader(new StreamReader(stream));
                var objectProperties = ReadSlicer(jsonReader, slicer, sheet.Workbook2);
                // A null cache name on both the slicer and the JSON also counts as a match.
                if (slicer.CacheName != objectProperties.SlicerCacheName && slicer.CacheName != objectProperties.NameInFormula)
                    throw new ArgumentException(ResourceStrings.ExceptionSlicerInvalidCache2);

                // A rename updates both the slicer and the shape, which keeps WriteSlicer's lookup
                // of the shape by slicer name working.
                if (slicer.Name != objectProperties.Name)
                {
                    foreach (SlicerCache4 other in ((Worksheet3)shape.OwnerWorksheet).SlicerCache.SlicerList)
                    {
                        if (other.Name.Equals(objectProperties.Name))
                            throw new ArgumentException(ResourceStrings.ExceptionSlicerDulicateName);
                    }
                    slicer.Name = objectProperties.Name;
                    shape.Name = objectProperties.Name;
                }
                slicer.Caption = objectProperties.CaptionName;
                slicer.Scale = objectProperties.ColumnCount;
                slicer.IsEnabled = objectProperties.ShowHeader;
                slicer.IsSelectable = objectProperties.IsSelected;
                slicer.IsHidden = objectProperties.DisableResizingAndMoving;
                slicer.IsFiltered = objectProperties.MultiSelect;
                // The item height goes back into Id in the same way as in ReadSlicers.
                slicer.Id = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(objectProperties.ItemHeight + 4d, -1));

                // Position and size are applied through UpdatePosition with the same two range
                // maps, and the placement is rebuilt from the two dynamic flags by
                // StyleWriter.ToPlacement.
                var shapeInternal = (Drawing.GroupModel)shape;
                shapeInternal.UpdatePosition(shape.OwnerWorksheet, null, objectProperties.Left, objectProperties.Top, objectProperties.Width, objectProperties.Height,
                    offsetXYProc, offsetXYProc2);
                shape.ObjectPlacement = StyleWriter.ToPlacement(objectProperties.DynamicMove, objectProperties.DynamicSize);
                shapeInternal.Locked = objectProperties.IsLocked;
                shapeInternal.IsVisible = objectProperties.IsVisible;
                shapeInternal.AllowMove = objectProperties.AllowMove;
                shapeInternal.AllowResize = objectProperties.AllowResize;

                // Makes sure the cache name exists as a workbook name by defining it as #N/A when
                // it is absent; an existing definition is left unchanged.
                var names = ((WorkbookDocument)cache.workbook).CalculationEngine.Workbook;
                if (!names.Contains(cache.Name))
                    names.Add(cache.Name, "#N/A");
            }
        }

        /// <summary>
        /// Reads the value that follows the style key. An object is parsed into a slicer style,
        /// added to the default style table's context when it is not visible, and its name is used.
        /// Any other token sets StyleName to the token's value if that value is a string, and to
        /// null otherwise.
        /// </summary>
        static void DeserializeStyle(SlicerCache4 slicer, WorkbookDocument workbook, Newtonsoft.Json.JsonTextReader jsonReader)
        {
            jsonReader.Read();
            if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
            {
                var styles = workbook.RenderContext.Layout.NameStyleTable;

                var style = WorkbookJsonSerializer.ReadSlicerStyle(styles, jsonReader);
                if (!style.IsVisible)
                    styles.DefaultStyleTable.Context.Add(style);
                slicer.StyleName = style.Name;
                return;
            }
            slicer.StyleName = jsonReader.Value as string;
        }
        #endregion
    }
}
