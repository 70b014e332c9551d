/*
 * Turns a report matrix into Excel template regions: it lays out the corner, row and column group
 * headers, subtotals and detail cells on a grid, writes their template text and styles to the
 * page, and registers a named region for each part. Coordinates are computed lazily per matrix by
 * MatrixWrapperPool, which calls ProcessCoordinates the first time a matrix is looked up and keeps
 * each item's rectangle (horizontal units are inches times SingleUnitWidth, vertical units are
 * points) plus the nested containers. Template generation and region queries both read those
 * rectangles through GetItemRegion, so the layout exists before any region is built. GrowContainer
 * and OffsetContainer later adjust the stored rectangles when nested containers grow or the matrix
 * moves, and GetHorizontalCoordinates and GetVerticalCoordinates report the stored edges plus
 * those of nested containers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators
{
    /// <summary>
    /// Holds state: the pool it owns keeps one layout per Matrix instance for the life of the
    /// generator, so a matrix object processed again reuses its first layout and any growth or
    /// offset already applied to it.
    /// </summary>
    internal sealed class MatrixTemplateGenerator : ReportItemTemplateGenerator
    {
        /// <summary>
        /// Per-matrix layout cache, created in the constructor and read only through Pool.
        /// </summary>
        private MatrixWrapperPool _pool;

        public MatrixTemplateGenerator()
            : base() {
            // The pool gets this instance so its indexer can call the private ProcessCoordinates
            // when a matrix is first requested.
            _pool = new MatrixWrapperPool(this);
        }

        /// <summary>
        /// Full generation: writes cell contents and styles, registers the named regions of every
        /// matrix part, and registers the whole matrix region under namePrefix plus the matrix
        /// name.
        /// </summary>
        public override ItemRegion GenerateTemplate(ReportItem item, string namePrefix, TemplateGeneratorContext context)
        {
            Matrix m = item as Matrix;
            Region matrixRegion = ProcessMatrix(m, namePrefix, context, true);
            context.Page.AddRegion(namePrefix + item.Name, matrixRegion);
            return new ItemRegion(item, matrixRegion);
        }

        /// <summary>
        /// Computes the matrix region only: generate=false means nothing is written to the page and
        /// no names are registered, though the first call for a matrix still builds its coordinate
        /// map.
        /// </summary>
        public override ItemRegion GetItemRegion(ReportItem item, TemplateGeneratorContext context)
        {
            Matrix m = item as Matrix;
            Region matrixRegion = ProcessMatrix(m, string.Empty, context, false);

            return new ItemRegion(m, matrixRegion);
        }


        /// <summary>
        /// Builds the union of all part regions in this order: row headers, the subtotals gathered
        /// so far, column headers, the subtotals again (by then the list also holds column
        /// subtotals), the corner and the detail cells. The summaries list is shared by both
        /// grouping passes and its count decides whether detail cells get the subtotal style
        /// marker.
        /// </summary>
        private Region ProcessMatrix(Matrix matrix, string namePrefix, TemplateGeneratorContext context, bool generate) {
            // prefix for the report items of the matrix
            string outerPrefix = namePrefix;

            // prefix for the named regions of the matrix groups
            string innerPrefix = namePrefix + matrix.Name + ".";

            Region res = null;

            // Filled by the grouping passes with the subtotal region of each dynamic group that
            // has a Subtotal.
            List<Region> summaries = new List<Region>();

            // Rows descriptor
            Region rows = ProcessRowGroupings(matrix, matrix.RowGroupings, innerPrefix, outerPrefix, context, generate, summaries);
            res = SumRegion(res, rows);

            foreach (Region summary in summaries) {
                res = SumRegion(res, summary);
            }

            // Columns descriptor
            Region columns = ProcessColumnGroupings(matrix, matrix.ColumnGroupings, innerPrefix, outerPrefix, context, generate, summaries);
            res = SumRegion(res, columns);
            foreach (Region summary in summaries) {
                res = SumRegion(res, summary);
            }

            // Corner descriptor
            Region corner = GetItemRegion(matrix, outerPrefix, matrix.Corner.ReportItems, context, generate, true, false);
            res = SumRegion(res, corner);
            // The corner is registered under its own name ending in .Corner; it is fetched with
            // composeNames=true and addNamedRegion=false, so its items are named individually and
            // no region is named after the bare prefix.
            if (generate) {
                context.Page.AddRegion(outerPrefix + matrix.Name + ".Corner", corner);
            }

            // Matrix details table
            bool hasSummaries = summaries.Count > 0;

            // hasSummaries is true when any dynamic row or column group has a Subtotal, and then
            // every detail cell gets the SubtotalStyle marker, not only the subtotal cells.
            Region cells = ProcessCells(matrix, matrix.MatrixRows, innerPrefix, outerPrefix, context, generate, hasSummaries);
            res = SumRegion(res, cells);

            return res;
        }

        /// <summary>
        /// Unions the regions of all items in the collection and returns null when it is empty.
        /// When generating, containers and subreports go to the processor with the prefix so their
        /// own generators fill them; any other item gets its style merged with its stylesheet
        /// style, converted to an Excel style, and its merged region filled with ContentFormat
        /// built from the name and the expression text StyleTransformer returns.
        /// </summary>
        private Region GetItemRegion(Matrix matrix, string prefix, ReportItemCollection reportItems, TemplateGeneratorContext context, bool generate, bool composeNames, bool addNamedRegion) {
            Region region = null;
            foreach (ReportItem item in reportItems) {
                Region itemRegion = GetItemRegion(matrix, item, context);
                if (generate) {
                    if (item is IReportComponentContainer || item is Subreport) {
                        context.Processor.GenerateTemplate(item, prefix, context.Page, itemRegion);
                    }
                    else {
                        string expressionString;
                        PageReportModel.Style styleSheetStyle = context.Processor.StyleSheetService.GetStyle(item.Style.StyleName);
                        GrapeCity.QuaveRen.Export.Excel.Page.Style style = StyleTransformer.Convert(PageReportModel.Style.Merge(item.Style, styleSheetStyle) , item, out expressionString);
                        context.Page.SetMergedRegion(string.Format(ContentFormat, composeNames ? prefix + item.Name : prefix, expressionString), itemRegion, style);
                    }

                    // A region named by the bare prefix is added only when names are not composed
                    // and addNamedRegion is set.
                    if (!composeNames & addNamedRegion) {
                        context.Page.AddRegion(prefix, itemRegion);
                    }
                }

                // The first item's region starts the union, so no empty starting region is needed.
                if (region == null) {
                    region = itemRegion;
                }
                else {
                    region += itemRegion;
                }
            }

            return region;
        }

        private Region GetItemRegion(Matrix matrix, string prefix, ReportItemCollection reportItems, TemplateGeneratorContext context, bool generate, bool composeNames) {
            // Overload that defaults addNamedRegion to true.
            return GetItemRegion(matrix, prefix, reportItems, context, generate, composeNames, true);
        }

        /// <summary>
        /// Looks up the item's rectangle in the matrix layout, building the layout on first use,
        /// and turns its edges into a page region. The dictionary indexer throws
        /// KeyNotFoundException for an item ProcessCoordinates did not place.
        /// </summary>
        private Region GetItemRegion(Matrix matrix, ReportItem item, TemplateGeneratorContext context) {
            RectangleF rect = Pool[matrix].ItemMap[item];
            return context.Processor.GetItemRegion(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        /// <summary>
        /// Each column grouping contributes either all its static columns or its dynamic column,
        /// never both: static wins when it has entries. A dynamic subtotal is registered as
        /// matrix.group.Subtotal and appended to summaries, but is not part of the returned columns
        /// region; ProcessMatrix adds it separately.
        /// </summary>
        private Region ProcessColumnGroupings(Matrix matrix, ColumnGroupingCollection colGroupings, string innerPrefix, string outerPrefix, TemplateGeneratorContext context, bool generate, ICollection<Region> summaries) {
            Region columns = null;
            foreach (ColumnGrouping colGrouping in colGroupings) {
                Region matrixCol = null;
                // obtain static columns descriptor
                if (colGrouping.StaticColumns != null && colGrouping.StaticColumns.Count > 0) {
                    foreach (StaticRowColumn sc in colGrouping.StaticColumns) {
                        Region matrixStaticRegion = GetItemRegion(matrix, outerPrefix, sc.ReportItems, context, generate, true);
                        matrixCol = SumRegion(matrixCol, matrixStaticRegion);
                    }
                }
                // obtain dynamic column descriptor
                else if (colGrouping.DynamicColumns != null && colGrouping.DynamicColumns.ReportItems.Count > 0) {
                    Region matrixDynRegion = GetItemRegion(matrix, outerPrefix, colGrouping.DynamicColumns.ReportItems, context, generate, true);
                    matrixCol = SumRegion(matrixCol, matrixDynRegion);
                    // obtain summaries descriptor
                    if (colGrouping.DynamicColumns.Subtotal != null) {
                        Region subtotalRegion = GetItemRegion(matrix, outerPrefix, colGrouping.DynamicColumns.Subtotal.ReportItems, context, generate, true, false);
                        if (generate) {
                            context.Page.AddRegion(innerPrefix + colGrouping.DynamicColumns.Grouping.Name + ".Subtotal", subtotalRegion);
                        }
                        summaries.Add(subtotalRegion);
                    }
                }

                if (generate) {
                    // The grouping's own region is named StaticColumnGroup for static columns or
                    // after the dynamic group; unlike rows, this naming runs after both branches.
                    string prefix = (colGrouping.StaticColumns.Count > 0) ? innerPrefix + "StaticColumnGroup" :
                        innerPrefix + colGrouping.DynamicColumns.Grouping.Name;
                    context.Page.AddRegion(prefix, matrixCol);
                }

                columns = SumRegion(columns, matrixCol);
            }

            return columns;
        }

        /// <summary>
        /// Same static-or-dynamic choice as for columns. Static rows are named StaticRowGroup; a
        /// dynamic group's region is registered under its group name, excludes its subtotal, and
        /// the subtotal goes into summaries for ProcessMatrix to add.
        /// </summary>
        private Region ProcessRowGroupings(Matrix matrix, RowGroupingCollection rowGroupings, string innerPrefix, string outerPrefix, TemplateGeneratorContext context, bool generate, ICollection<Region> summaries) {
            Region rows = null;
            foreach (RowGrouping rowGrouping in rowGroupings) {
                Region matrixRow = null;
                // obtain static rows descriptor
                if (rowGrouping.StaticRows != null && rowGrouping.StaticRows.Count > 0) {
                    foreach (StaticRowColumn sr in rowGrouping.StaticRows) {
                        Region matrixStaticRegion = GetItemRegion(matrix, outerPrefix, sr.ReportItems, context, generate, true);
                        matrixRow = SumRegion(matrixRow, matrixStaticRegion);
                    }
                    // situation if the static groups are generated only once
                    if (generate) {
                        context.Page.AddRegion(innerPrefix + "StaticRowGroup", matrixRow);
                    }
                }
                // obtain dynamic rows descriptor
                else if (rowGrouping.DynamicRows != null && rowGrouping.DynamicRows.ReportItems.Count > 0) {
                    Region matrixDynRegion = GetItemRegion(matrix, outerPrefix, rowGrouping.DynamicRows.ReportItems, context, generate, true);
                    matrixRow = SumRegion(matrixRow, matrixDynRegion);
                    // obtain summaries descriptor
                    if (rowGrouping.DynamicRows.Subtotal != null) {
                        Region subtotalRegion = GetItemRegion(matrix, outerPrefix, rowGrouping.DynamicRows.Subtotal.ReportItems, context, generate, true, false);
                        if (generate) {
                            context.Page.AddRegion(innerPrefix + rowGrouping.DynamicRows.Grouping.Name + ".Subtotal", subtotalRegion);
                        }
                        summaries.Add(subtotalRegion);
                    }
                    if (generate) {
                        context.Page.AddRegion(innerPrefix + rowGrouping.DynamicRows.Grouping.Name, matrixRow);
                    }
                }

                rows = SumRegion(rows, matrixRow);
            }
            return rows;
        }

        /// <summary>
        /// Unions every detail cell region row by row and names the whole grid matrix.Detail.
        /// </summary>
        private Region ProcessCells(Matrix matrix, MatrixRowCollection matrixRows, string innerPrefix, string outerPrefix, TemplateGeneratorContext context, bool generate, bool hasSubtotals) {
            Region cells = null;

            foreach (MatrixRow matrixRow in matrixRows) {
                foreach (MatrixCell matrixCell in matrixRow.MatrixCells) {
                    Region matrixCellRegion = GetItemRegion(matrix, outerPrefix, matrixCell.ReportItems, context, generate, true);

                    // SubtotalStyle="apply" is only needed for matrix cells that are subtotals
                    // do not apply this template part if there are no subtotals for given matrix 
                    if (generate && hasSubtotals) {
                        // adjust template string if it's a subtotal cell
                        string text = context.Page.GetText(matrixCellRegion.Top, matrixCellRegion.Left);
                        // Only the text of the region's top-left cell is changed. The marker is
                        // inserted in place of the last #> tag close, so for example <#x#> becomes
                        // <#x SubtotalStyle="apply"#>; anything after that last #> is dropped, and
                        // text without #> is left unchanged.
                        int nextTemplateTagStart = text.LastIndexOf(TemplateTextEnd);
                        if (nextTemplateTagStart >= 0) {
                            string newStyleText = TemplateSubtotalApplyText;
                            string newText = text.Substring(0, nextTemplateTagStart) + newStyleText;
                            context.Page.SetText(matrixCellRegion.Top, matrixCellRegion.Left, newText);
                        }
                    }
                    cells = SumRegion(cells, matrixCellRegion);
                }
            }

            // Detail table
            if (generate) {

                context.Page.AddRegion(innerPrefix + "Detail", cells);
            }

            return cells;
        }

        /// <summary>
        /// Places every item of the collection on the same rectangle at (left, top) with the given
        /// default size, so all items of one cell or header overlap exactly. Each item is added
        /// with Dictionary.Add, which throws if the item is already placed, and containers or
        /// subreports are remembered for growth and coordinate queries. right and bottom return the
        /// largest edges, or 0 for an empty collection; left 10 with width 40 gives right 50.
        /// </summary>
        private void ProcessItemsCoordinates(Matrix matrix, ReportItemCollection items, float left, float top, float defaultWidth,
            float defaultHeigth, out float right, out float bottom) {
            right = 0;
            bottom = 0;

            foreach (ReportItem item in items) {
                float cellLeft = left;
                float cellTop = top;

                float cellWidth = defaultWidth;
                float cellHeight = defaultHeigth;

                RectangleF itemDesc = new RectangleF(cellLeft, cellTop, cellWidth, cellHeight);
                // The wrapper already exists here because the pool stores it before calling
                // ProcessCoordinates.
                MatrixWrapper wrapper = Pool[matrix];
                wrapper.ItemMap.Add(item, itemDesc);

                if (item is IReportComponentContainer || item is Subreport) {
                    wrapper.ChildContainers.Add(item);
                }


                right = Math.Max(right, itemDesc.Right);
                bottom = Math.Max(bottom, itemDesc.Bottom);
            }
        }

        /// <summary>
        /// Lays out the matrix once per matrix, called by the pool. The corner sits at the matrix
        /// origin, row headers run down the left from the table top, column headers run across the
        /// top from the table left, and detail cells fill the grid below and to the right of both.
        /// </summary>
        private void ProcessCoordinates(Matrix matrix) {
            // Matrix left and top offset within the page
            float matrLeft = CoordinatesResolver.GetItemLeftOffset(matrix);
            float matrTop = CoordinatesResolver.GetItemTopOffset(matrix);

            // Cell heights
            float[] cellHeights = new float[matrix.MatrixRows.Count];
            // Row heights are in points; rows of 15 and 20 give cellHeights {15, 20} and
            // overallHeight 35.
            float overallHeight = 0;
            for (int i = 0; i < matrix.MatrixRows.Count; i++) {
                cellHeights[i] = matrix.MatrixRows[i].Height.ToPoints();
                overallHeight += cellHeights[i];
            }

            // Cell widths
            float[] cellWidths = new float[matrix.MatrixColumns.Count];
            float overallWidth = 0;
            for (int i = 0; i < matrix.MatrixColumns.Count; i++) {
                // Column widths are inches times SingleUnitWidth, so a 2 inch column takes 2 *
                // SingleUnitWidth units.
                cellWidths[i] = matrix.MatrixColumns[i].Width.ToInches() * SingleUnitWidth;
                overallWidth += cellWidths[i];
            }

            // Row group widths
            float rowGroupWidths = 0;
            foreach (RowGrouping rowGrouping in matrix.RowGroupings) {
                rowGroupWidths += rowGrouping.Width.ToInches() * SingleUnitWidth;
            }

            // Column group heights
            float colGroupHeight = 0;
            foreach (ColumnGrouping colGrouping in matrix.ColumnGroupings) {
                colGroupHeight += colGrouping.Height.ToPoints();
            }

            // Corner matrix
            float tableTop;
            float tableLeft;
            // The corner spans all row group widths and column group heights. Its out values are
            // then overwritten: the table origin is always the matrix offset plus those sums, so a
            // matrix at (0, 10) with row groups 50 wide and column groups 20 high has its table at
            // (50, 30).
            ProcessItemsCoordinates(matrix, matrix.Corner.ReportItems, matrLeft, matrTop, rowGroupWidths, colGroupHeight, out tableLeft, out tableTop);
            tableLeft = matrLeft + rowGroupWidths;
            tableTop = matrTop + colGroupHeight;

            // Rows matrix
            float currRowLeft = matrLeft;
            float currRowTop = tableTop;
            float itemRight = 0;
            float itemBottom = 0;

            // Each row grouping is a vertical band starting at tableTop; the next band starts at
            // itemRight, the right edge of the last items placed.
            foreach (RowGrouping rowGrouping in matrix.RowGroupings) {
                int j = 0;
                // obtain static rows descriptor
                if (rowGrouping.StaticRows != null && rowGrouping.StaticRows.Count > 0) {
                    foreach (StaticRowColumn sr in rowGrouping.StaticRows) {
                        // Static rows stack downward, the j-th static row taking the height of the
                        // j-th matrix row, so there can be no more static rows than matrix rows
                        // without an IndexOutOfRangeException.
                        ProcessItemsCoordinates(matrix, sr.ReportItems, currRowLeft, currRowTop, rowGrouping.Width.ToInches() * SingleUnitWidth, cellHeights[j++],
                            out itemRight, out itemBottom);
                        currRowTop = itemBottom;
                    }
                }
                // obtain dynamic rows descriptor
                else if (rowGrouping.DynamicRows != null && rowGrouping.DynamicRows.ReportItems.Count > 0) {
                    // A dynamic row header spans the height of all matrix rows; its subtotal is
                    // placed directly below it with that same height.
                    ProcessItemsCoordinates(matrix, rowGrouping.DynamicRows.ReportItems, currRowLeft, currRowTop, rowGrouping.Width.ToInches() * SingleUnitWidth, overallHeight, out itemRight,
                        out itemBottom);
                    currRowTop = itemBottom;
                    // obtain summaries rows descriptor
                    if (rowGrouping.DynamicRows.Subtotal != null) {
                        ProcessItemsCoordinates(matrix, rowGrouping.DynamicRows.Subtotal.ReportItems, currRowLeft, currRowTop, rowGrouping.Width.ToInches() * SingleUnitWidth, overallHeight, out itemRight,
                            out itemBottom);
                    }
                }
                currRowTop = tableTop;
                currRowLeft = itemRight;
            }

            // Column matrix
            float currColLeft = tableLeft;
            float currColTop = matrTop;
            // Column groupings stack downward from the matrix top, each starting again at
            // tableLeft; the next grouping starts at itemBottom of the last items placed.
            foreach (ColumnGrouping colGrouping in matrix.ColumnGroupings) {
                int j = 0;
                // obtain static columns descriptor
                if (colGrouping.StaticColumns != null && colGrouping.StaticColumns.Count > 0) {
                    // obtain static columns descriptor
                    if (colGrouping.StaticColumns != null && colGrouping.StaticColumns.Count > 0) {
                        foreach (StaticRowColumn sc in colGrouping.StaticColumns) {
                            // Static columns advance currColLeft to each item's right edge, the
                            // j-th one taking the j-th matrix column width.
                            ProcessItemsCoordinates(matrix, sc.ReportItems, currColLeft, currColTop, cellWidths[j++], colGrouping.Height.ToPoints(),
                            out currColLeft, out itemBottom);
                        }
                    }
                }// obtain dynamic column descriptor
                else if (colGrouping.DynamicColumns != null && colGrouping.DynamicColumns.ReportItems.Count > 0) {
                    // A dynamic column header spans the width of all matrix columns, and since
                    // currColLeft has been advanced, its subtotal is placed directly to its right
                    // with the same width.
                    ProcessItemsCoordinates(matrix, colGrouping.DynamicColumns.ReportItems, currColLeft, currColTop, overallWidth, colGrouping.Height.ToPoints(), out currColLeft, out itemBottom);
                    // obtain summaries descriptor
                    if (colGrouping.DynamicColumns.Subtotal != null) {
                        ProcessItemsCoordinates(matrix, colGrouping.DynamicColumns.Subtotal.ReportItems, currColLeft, currColTop, overallWidth, colGrouping.Height.ToPoints(), out currColLeft, out itemBottom);
                    }
                }
                currColTop = itemBottom;
                currColLeft = tableLeft;
            }

            // Detail grid
            currColLeft = tableLeft;
            currColTop = tableTop;

            // Rows
            int rowIndex = 0;
            foreach (MatrixRow matrixRow in matrix.MatrixRows) {
                int colIndex = 0;
                foreach (MatrixCell matrixCell in matrixRow.MatrixCells) {
                    ProcessItemsCoordinates(matrix, matrixCell.ReportItems, currColLeft, currColTop, cellWidths[colIndex++], cellHeights[rowIndex], out itemRight, out itemBottom);
                    currColLeft = itemRight;
                }
                rowIndex++;

                // next matrix row
                currColTop = itemBottom;
                currColLeft = tableLeft;
            }
        }

        /// <summary>
        /// Returns the left and right edge of every placed item, duplicates included, then appends
        /// whatever each nested container's generator reports. A non-matrix item yields an empty
        /// sequence; the first call for a matrix builds its layout.
        /// </summary>
        public override IEnumerable<float> GetHorizontalCoordinates(ReportItem item) {
            Matrix m = item as Matrix;
            if (m == null) {
                return new float[] { };
            }

            MatrixWrapper wrapper = Pool[m];
            Dictionary<ReportItem, RectangleF> map = wrapper.ItemMap;
            List<float> points = new List<float>(map.Count * 2);
            foreach (KeyValuePair<ReportItem, RectangleF> kvp in map) {
                points.Add(kvp.Value.Left);
                points.Add(kvp.Value.Right);
            }

            foreach (ReportItem child in wrapper.ChildContainers) {
                ReportItemTemplateGenerator generator = TemplateGeneratorProcessor.GetGenerator(child);
                points.AddRange(generator.GetHorizontalCoordinates(child));
            }

            return points;
        }

        /// <summary>
        /// Same as GetHorizontalCoordinates, using top and bottom edges.
        /// </summary>
        public override IEnumerable<float> GetVerticalCoordinates(ReportItem item) {
            Matrix m = item as Matrix;
            if (m == null) {
                return new float[] { };
            }

            MatrixWrapper wrapper = Pool[m];
            Dictionary<ReportItem, RectangleF> map = wrapper.ItemMap;
            List<float> points = new List<float>(map.Count * 2);
            foreach (KeyValuePair<ReportItem, RectangleF> kvp in map) {
                points.Add(kvp.Value.Top);
                points.Add(kvp.Value.Bottom);
            }

            foreach (ReportItem child in wrapper.ChildContainers) {
                ReportItemTemplateGenerator generator = TemplateGeneratorProcessor.GetGenerator(child);
                points.AddRange(generator.GetVerticalCoordinates(child));
            }

            return points;
        }

        private MatrixWrapperPool Pool
        {
            get { return _pool; }
        }

        /// <summary>
        /// Returns the live map, so callers see the rectangles that growth and offsets change
        /// later.
        /// </summary>
        internal Dictionary<ReportItem, RectangleF> GetMatrixMap(Matrix matrix) {
            return Pool[matrix].ItemMap;
        }

        /// <summary>
        /// Shifts and stretches every placed item after nested containers grew. rightChanges maps
        /// an old right edge to how far it moved; its keys are sorted ascending, so for each item,
        /// moves at or left of its Left add to its shift, moves inside (Left, Right] add to its
        /// width, and the first key past Right ends the scan. With {100: 12, 200: 5}, an item
        /// spanning 100 to 150 shifts by 12, and one spanning 150 to 250 shifts by 12 and widens by
        /// 5. bottomChanges is applied the same way vertically.
        /// </summary>
        private static void ApplyItemsGrowth(MatrixWrapper matrixWrapper, SortedList<float, float> rightChanges, SortedList<float, float> bottomChanges,
            GrowthWrapper growthWrapper) {
            // Keys are copied first because the loop writes back into the map, which would
            // invalidate an enumerator over Keys.
            ReportItem[] items = new ReportItem[matrixWrapper.ItemMap.Keys.Count];
            foreach (ReportItem[] keys in new ReportItem[][] { items }) {
                matrixWrapper.ItemMap.Keys.CopyTo(keys, 0);
            }

            for (int i = 0; i < items.Length; i++) {
                ReportItem key = items[i];
                RectangleF itemRect = matrixWrapper.ItemMap[key];
                float rightDisplace = 0;
                float widthDisplace = 0;
                foreach (KeyValuePair<float, float> k in rightChanges) {
                    if (Utils.ApproxLessOrEquals(k.Key, itemRect.Left)) {
                        rightDisplace += k.Value;
                    }
                    else if (Utils.ApproxGreater(k.Key, itemRect.Left) && Utils.ApproxLessOrEquals(k.Key, itemRect.Right)) {
                        widthDisplace += k.Value;
                    }
                    else
                        break;
                }

                if (rightDisplace > 0.0f) {
                    itemRect.X += rightDisplace;
                }
                if (widthDisplace > 0.0f) {
                    itemRect.Width += widthDisplace;
                }

                float botDisplace = 0;
                float heightDisplace = 0;
                foreach (KeyValuePair<float, float> k in bottomChanges) {
                    if (Utils.ApproxLessOrEquals(k.Key, itemRect.Top)) {
                        botDisplace += k.Value;
                    }
                    else if (Utils.ApproxGreater(k.Key, itemRect.Top) && Utils.ApproxLessOrEquals(k.Key, itemRect.Bottom)) {
                        heightDisplace += k.Value;
                    }
                    else
                        break;
                }

                if (botDisplace > 0.0f) {
                    itemRect.Y += botDisplace;
                }
                if (heightDisplace > 0.0f) {
                    itemRect.Height += heightDisplace;
                }

                // A moved item passes its shift on to its own generator so nested content follows;
                // the shift is converted back to inches, dividing points by 72.
                if (rightDisplace > 0.0f || botDisplace > 0.0f) {
                    ReportItemTemplateGenerator generator = TemplateGeneratorProcessor.GetGenerator(key);
                    SizeF offset = new SizeF(rightDisplace, botDisplace);
                    offset.Width /= SingleUnitWidth;
                    offset.Height /= 72f;
                    generator.OffsetContainer(key, growthWrapper, offset);
                }

                // update coordinates
                if (rightDisplace > 0.0f || widthDisplace > 0.0f || botDisplace > 0.0f || heightDisplace > 0.0f) {
                    matrixWrapper.ItemMap[key] = itemRect;
                }
            }
        }

        /// <summary>
        /// Asks each nested container's generator to grow it, then measures how far the container's
        /// right and bottom, resolved in inches and scaled to map units, now reach past its stored
        /// rectangle. Excess above ExcessEpsilon grows the container's parent and is recorded under
        /// the old edge, keeping the largest when several containers share an edge; a container
        /// stored with right 120 that now resolves to 130 records {120: 10}.
        /// </summary>
        private static void GrowMatrixCollection(ReportItemCollection children, GrowthWrapper growthWrapper,
            MatrixWrapper matrixWrapper, SortedList<float, float> rightChanges, SortedList<float, float> bottomChanges) {
            foreach (ReportItem child in children) {
                ReportItemTemplateGenerator generator = TemplateGeneratorProcessor.GetGenerator(child);
                SizeF excess = generator.GrowContainer(child, growthWrapper);
                if (!excess.IsEmpty) {
                    float matrixItemRightInches = CoordinatesResolver.GetItemRightInches(child);
                    float matrixItemBottomInches = CoordinatesResolver.GetItemBottomInches(child);
                    RectangleF matrixItemRectPoints = matrixWrapper.ItemMap[child];
                    float hExcessPoints = (matrixItemRightInches * SingleUnitWidth) - matrixItemRectPoints.Right;
                    if (hExcessPoints > ExcessEpsilon) {
                        growthWrapper.GrowWidth(child.Parent, hExcessPoints / SingleUnitWidth);
                        float oldVal;
                        if (!rightChanges.TryGetValue(matrixItemRectPoints.Right, out oldVal)) {
                            oldVal = 0.0f;
                        }
                        rightChanges[matrixItemRectPoints.Right] = Math.Max(oldVal, hExcessPoints);
                    }
                    float vExcessPoints = (matrixItemBottomInches * 72f) - matrixItemRectPoints.Bottom;
                    if (vExcessPoints > ExcessEpsilon) {
                        growthWrapper.GrowHeight(child.Parent, vExcessPoints / 72f);
                        float oldVal;
                        if (!bottomChanges.TryGetValue(matrixItemRectPoints.Bottom, out oldVal)) {
                            oldVal = 0.0f;
                        }
                        bottomChanges[matrixItemRectPoints.Bottom] = Math.Max(oldVal, vExcessPoints);
                    }
                }
            }
        }

        /// <summary>
        /// Returns SizeF.Empty for a non-matrix, a matrix without nested containers, or when
        /// nothing grew. Otherwise it moves the placed items, grows the matrix by the sum of all
        /// recorded edge moves converted to inches, and returns that sum in map units; rightChanges
        /// {120: 10, 200: 5} grows the width by 15 units.
        /// </summary>
        public override SizeF GrowContainer(ReportItem item, GrowthWrapper growthWrapper) {
            Matrix matrix = item as Matrix;
            if (matrix == null) {
                return SizeF.Empty;
            }

            MatrixWrapper matrixWrapper = Pool[matrix];
            ReportItemCollection children = matrixWrapper.ChildContainers;
            if (children == null || children.Count == 0) {
                return SizeF.Empty;
            }

            SortedList<float, float> rightChanges = new SortedList<float, float>();
            SortedList<float, float> bottomChanges = new SortedList<float, float>();
            GrowMatrixCollection(children, growthWrapper, matrixWrapper, rightChanges, bottomChanges);

            if (rightChanges.Count == 0 && bottomChanges.Count == 0) {
                return SizeF.Empty;
            }

            ApplyItemsGrowth(matrixWrapper, rightChanges, bottomChanges, growthWrapper);
            SizeF sumChanges = new SizeF();
            if (rightChanges.Count > 0) {
                foreach (float value in rightChanges.Values) {
                    sumChanges.Width += value;
                }
                growthWrapper.GrowWidth(item, ((sumChanges.Width) / SingleUnitWidth));
            }

            if (bottomChanges.Count > 0) {
                foreach (float value in bottomChanges.Values) {
                    sumChanges.Height += value;
                }

                growthWrapper.GrowHeight(item, (sumChanges.Height / 72f));
            }

            return sumChanges;
        }

        /// <summary>
        /// offset arrives in inches and is scaled to map units. Stored rectangles are shifted only
        /// when the matrix already had a layout; a layout first built by Pool[matrix] here is left
        /// as computed. Every placed item, not only containers, then forwards the unscaled offset
        /// to its own generator.
        /// </summary>
        public override void OffsetContainer(ReportItem item, GrowthWrapper growthWrapper, SizeF offset) {
            Matrix matrix = item as Matrix;
            if (matrix == null) {
                return;
            }

            // Must be read before Pool[matrix] below, which would create the entry.
            bool affectChildren = Pool.IsCached(matrix);
            SizeF scaledOffset = offset;
            scaledOffset.Width *= SingleUnitWidth;
            scaledOffset.Height *= 72f;
            MatrixWrapper wrapper = Pool[matrix];
            // Keys are copied because the loop writes back into the map.
            ReportItem[] keyArray = new ReportItem[wrapper.ItemMap.Keys.Count];
            wrapper.ItemMap.Keys.CopyTo(keyArray, 0);

            foreach (ReportItem key in keyArray) {
                if (affectChildren) {
                    RectangleF rect = wrapper.ItemMap[key];
                    rect.X += scaledOffset.Width;
                    rect.Y += scaledOffset.Height;
                    wrapper.ItemMap[key] = rect;
                }
                TemplateGeneratorProcessor.GetGenerator(key).OffsetContainer(key, growthWrapper, offset);
            }
        }

        /// <summary>
        /// Lazy layout cache keyed by Matrix instance.
        /// </summary>
        private sealed class MatrixWrapperPool
        {
            private Dictionary<Matrix, MatrixWrapper> _items = new Dictionary<Matrix, MatrixWrapper>();
            private readonly MatrixTemplateGenerator _generator;

            public MatrixWrapperPool(MatrixTemplateGenerator generator) {
                _generator = generator;
            }

            public MatrixWrapper this[Matrix item]
            {
                // The wrapper is stored before ProcessCoordinates runs because that method reaches
                // back into this indexer for the same matrix; storing it afterwards would recurse
                // without end.
                get {
                    if (!_items.ContainsKey(item)) {
                        _items[item] = new MatrixWrapper();
                        _generator.ProcessCoordinates(item);
                    }
                    return _items[item];
                }
            }

            /// <summary>
            /// Checks for an entry without building a layout.
            /// </summary>
            public bool IsCached(Matrix item) {
                return _items.ContainsKey(item);
            }
        }

        /// <summary>
        /// Layout state of one matrix: each placed item's rectangle and the placed items that are
        /// containers or subreports.
        /// </summary>
        private sealed class MatrixWrapper
        {
            private readonly Dictionary<ReportItem, RectangleF> _itemMap = new Dictionary<ReportItem, RectangleF>();
            private readonly ReportItemCollection _childContainers = new ReportItemCollection();

            internal Dictionary<ReportItem, RectangleF> ItemMap
            {
                get { return _itemMap; }
            }

            internal ReportItemCollection ChildContainers
            {
                get { return _childContainers; }
            }
        }

        /// <summary>
        /// Close of a template expression in cell text; ProcessCells inserts the subtotal marker in
        /// place of the last one.
        /// </summary>
        private const string TemplateTextEnd = "#>";
        private const string TemplateSubtotalApplyText = " SubtotalStyle=\"apply\"" + TemplateTextEnd;
    }
}
