/*
 * Works out which spreadsheet cells should feed a chart, and builds or repairs chart parts
 * (series, legend, label area, lighting) around that choice. DetectRangeForIndicator grows a block
 * of non-empty cells outward from a starting cell. DetectRangesForIndicator first narrows a block
 * with TrimCellRange, then splits it into series-name, category and data ranges by looking at
 * empty and numeric cells. GenerateChartFromMultipleCellRange turns extra cell ranges into new
 * series, using the first existing series as the template. IsEmptyCell and IsNumericData are the
 * tests that every range-detection step depends on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    internal partial class SpreadChartExtension
    {
        /// <summary>
        /// Appends every string of source to destination in order. Nothing already in destination
        /// is removed, so calling it twice duplicates the items.
        /// </summary>
        private void CopyCollection(FarPoint.Win.Chart.StringCollection source, FarPoint.Win.Chart.StringCollection destination)
        {
            foreach (string json in source)
            {
                destination.Add(json);
            }
        }

        /// <summary>
        /// Appends every value of source to destination in order, keeping whatever destination
        /// already holds.
        /// </summary>
        private void CopyCollection(FarPoint.Win.Chart.DoubleCollection source, FarPoint.Win.Chart.DoubleCollection destination)
        {
            foreach (double value in source)
            {
                destination.Add(value);
            }
        }

        /// <summary>
        /// Adds a legend only when the model has none, so an existing legend and its settings are
        /// never replaced.
        /// </summary>
        public void CreateDefaultLegendArea(FarPoint.Win.Spread.Chart.SpreadChart chart)
        {
            if (chart.Model.LegendAreas.Count == 0)
            {
                var legendArea = new FarPoint.Win.Chart.LegendArea();
                // Alignment values are fractions of the chart area: 1.0 pushes the legend to the
                // far horizontal edge and 0.5 centres it vertically.
                legendArea.AlignmentX = 1.0f;
                legendArea.AlignmentY = 0.5f;
                chart.Model.LegendAreas.Add(legendArea);
            }
        }

        /// <summary>
        /// Gives each plot area of the chart a default light, unless that plot area already has
        /// lights.
        /// </summary>
        public void CreateDefaultLight(FarPoint.Win.Spread.Chart.SpreadChart chart)
        {
            foreach (var plotArea in chart.Model.PlotAreas)
            {
                this.CreateDefaultLight(plotArea);
            }
        }

        /// <summary>
        /// True only for a chart with exactly one series and no label area yet, which is the case
        /// where CreateDefaultLabelArea can add a title bound to the series name.
        /// </summary>
        public bool ShouldCreateAutomatedLabelArea(FarPoint.Win.Spread.Chart.SpreadChart chart)
        {
            return (Instance.GetSeriesCount(chart.Model) == 1 && chart.Model.LabelAreas.Count == 0);
        }

        /// <summary>
        /// Replaces all label areas with one whose text is bound to the single series' name data
        /// source. Returns true only when that happens, that is, when there is exactly one series
        /// and its name comes from a SeriesDataField. Every other case returns false and leaves the
        /// label areas untouched.
        /// </summary>
        public bool CreateDefaultLabelArea(FarPoint.Win.Spread.Chart.SpreadChart chart)
        {
            if (Instance.GetSeriesCount(chart.Model) == 1)
            {
                var series = chart.GetSeries(0);
                if (series != null)
                {
                    object seriesNameDataSource = series.SeriesNameDataSource;
                    if (seriesNameDataSource is FarPoint.Win.Spread.Chart.SeriesDataField)
                    {
                        // Only the first existing label area is kept as a layout template. Every
                        // label area is removed by the Clear that follows.
                        var oldLabelArea = chart.Model.LabelAreas.Count > 0 ? chart.Model.LabelAreas[0] : null;
                        chart.Model.LabelAreas.Clear();
                        var labelArea = new FarPoint.Win.Chart.LabelArea();

                        // With no previous label area, the new one is placed near the top centre:
                        // x 0.5 and y 0.02 as fractions of the chart, with equal padding on each
                        // side.
                        if (oldLabelArea == null)
                        {
                            labelArea.AlignmentX = 0.5f;
                            labelArea.Location = new PointF(0.5f, 0.02f);
                            labelArea.Padding = new FarPoint.Win.Chart.PaddingF(.75f, .75f, .75f, .75f);
                        }
                        else
                        {
                            labelArea.AlignmentX = oldLabelArea.AlignmentX;
                            labelArea.Location = oldLabelArea.Location;
                            labelArea.Padding = oldLabelArea.Padding;
                        }
                        labelArea.TextDataSource = seriesNameDataSource;
                        chart.Model.LabelAreas.Add(labelArea);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a single grey directional light only when the plot area has no lights. Existing
        /// lighting is left as it is.
        /// </summary>
        public void CreateDefaultLight(FarPoint.Win.Chart.PlotArea plotArea)
        {
            if (plotArea.Lights.Count == 0)
            {
                var directionalLight = new FarPoint.Win.Chart.DirectionalLight();

                // Ambient is brighter than diffuse, and diffuse brighter than specular, which
                // gives soft, mostly even shading with a faint highlight.
                directionalLight.AmbientColor = Color.FromArgb(120, 120, 120);
                directionalLight.DiffuseColor = Color.FromArgb(110, 110, 110);
                directionalLight.SpecularColor = Color.FromArgb(90, 90, 90);

                directionalLight.DirectionX = 30;
                directionalLight.DirectionY = 70;
                directionalLight.DirectionZ = 100;

                plotArea.Lights.Add(directionalLight);
            }
        }

        /// <summary>
        /// Lazily yields the leaf series that actually carry data. A composite series is replaced
        /// by its child series, and the composite itself is skipped. A null model yields nothing.
        /// </summary>
        public IEnumerable<FarPoint.Win.Chart.Series> GetSeriesContainsData(FarPoint.Win.Chart.ChartModel model)
        {
            if (model != null)
            {
                foreach (var plotArea in model.PlotAreas)
                {
                    foreach (var series in plotArea.Series)
                    {
                        if (series is FarPoint.Win.Chart.ICompositeSeries)
                        {
                            foreach (var composite in ((FarPoint.Win.Chart.ICompositeSeries)series).Series)
                            {
                                yield return composite;
                            }
                        }
                        else
                        {
                            yield return series;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like GetSeriesContainsData, but each composite series is yielded first and then its
        /// children. Callers therefore see both the container and its members.
        /// </summary>
        public IEnumerable<FarPoint.Win.Chart.Series> GetAllSeries(FarPoint.Win.Chart.ChartModel model)
        {
            if (model != null)
            {
                foreach (var plotArea in model.PlotAreas)
                {
                    foreach (var series in plotArea.Series)
                    {
                        if (series is FarPoint.Win.Chart.ICompositeSeries)
                        {
                            yield return series;
                            foreach (var composite in ((FarPoint.Win.Chart.ICompositeSeries)series).Series)
                            {
                                yield return composite;
                            }
                        }
                        else
                        {
                            yield return series;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks only leaf series, and subclasses match. A composite series type is therefore
        /// never found by this method, because GetSeriesContainsData does not yield composites.
        /// </summary>
        public bool ContainsSeriesType(FarPoint.Win.Chart.ChartModel model, Type seriesType)
        {
            foreach (var series in GetSeriesContainsData(model))
            {
                if (seriesType.IsAssignableFrom(series.GetType()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For every data-bearing series whose type uses category names, sets the category segment
        /// of the data source built by CreateSeriesDataSource to String. Category labels are then
        /// read as text, not numbers.
        /// </summary>
        public void CorrectCategoryNamesDataSource(FarPoint.Win.Spread.Chart.SpreadChart chart)
        {
            foreach (var series in chart.SeriesContainsData)
            {
                if (HasCategoryNames(series.GetType()))
                {
                    var ds = CreateSeriesDataSource(series, chart);
                    // Series without a category segment are skipped. A null data source is skipped
                    // the same way.
                    if (ds != null && ds.Category != null)
                    {
                        ds.Category.DataType = FarPoint.Win.Spread.Chart.SegmentDataType.String;
                    }
                }
            }
        }

        /// <summary>
        /// Shrinks a range that spans whole rows or whole columns down to its non-empty part; a
        /// partial range is not changed. Row index -1 means all rows and column index -1 means all
        /// columns. When every cell is empty, the method returns early with rowCount or columnCount
        /// at 0, which callers read as "nothing to chart".
        /// </summary>
        public void TrimCellRange(FarPoint.Win.Spread.SheetView sheetView, ref int row, ref int column, ref int rowCount, ref int columnCount)
        {
            int rowMax = sheetView.RowCount;
            int colMax = sheetView.ColumnCount;
            // A sheet with no rows or no columns has nothing to trim, so the arguments are
            // returned untouched.
            if (rowMax == 0 || colMax == 0) return;

            if (row == -1 || (row == 0 && rowCount == rowMax))
            {
                // When both indices are -1, the row pass temporarily scans all columns. It then
                // puts column back to -1 at the end, so the column pass below trims columns as
                // well.
                bool columnAdded = column == -1;
                if (columnAdded)
                {
                    column = 0;
                    columnCount = colMax;
                }

                row = 0;
                rowCount = rowMax;

                bool isEmptyRow;
                // Drops empty rows from the top. A row counts as empty only if every cell in the
                // current column span is empty.
                while (true)
                {
                    isEmptyRow = true;
                    for (int j = column, rEnd = column + columnCount; j < rEnd; ++j)
                    {
                        if (!IsEmptyCell(sheetView, row, j))
                        {
                            isEmptyRow = false;
                            break;
                        }
                    }
                    if (isEmptyRow == false) break;

                    ++row;
                    --rowCount;
                    if (rowCount == 0)
                    {
                        return;
                    }
                }

                int lastRowIndex = row + rowCount - 1;
                // Drops empty rows from the bottom in the same way. The top row is now known to be
                // non-empty, so rowCount cannot reach 0 here unless the range had a single row.
                while (true)
                {
                    isEmptyRow = true;
                    for (int j = column, rEnd = column + columnCount; j < rEnd; ++j)
                    {
                        if (!IsEmptyCell(sheetView, lastRowIndex, j))
                        {
                            isEmptyRow = false;
                            break;
                        }
                    }
                    if (isEmptyRow == false)
                    {
                        break;
                    }
                    --rowCount;
                    --lastRowIndex;

                    if (rowCount == 0)
                    {
                        return;
                    }
                }

                if (columnAdded)
                {
                    column = -1;
                }
            }

            // The column pass uses the row span left by the row pass. For example, if rows 3–5
            // survived, only those rows decide whether a column is empty.
            if (column == -1 || (column == 0 && columnCount == colMax))
            {
                column = 0;
                columnCount = colMax;

                bool isEmptyColumn;
                while (true)
                {
                    isEmptyColumn = true;
                    for (int j = row, rEnd = row + rowCount; j < rEnd; ++j)
                    {
                        if (!IsEmptyCell(sheetView, j, column))
                        {
                            isEmptyColumn = false;
                            break;
                        }
                    }
                    if (isEmptyColumn == false) break;

                    ++column;
                    --columnCount;
                    if (columnCount == 0)
                    {
                        return;
                    }
                }

                int lastColumnIndex = column + columnCount - 1;
                while (true)
                {
                    isEmptyColumn = true;
                    for (int j = row, rEnd = row + rowCount; j < rEnd; ++j)
                    {
                        if (!IsEmptyCell(sheetView, j, lastColumnIndex))
                        {
                            isEmptyColumn = false;
                            break;
                        }
                    }
                    if (isEmptyColumn == false)
                    {
                        break;
                    }
                    --columnCount;
                    --lastColumnIndex;

                    if (columnCount == 0)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Splits a selected block into series-name, category and data ranges for a chart; any of
        /// them may be null. The return value gives the orientation. True means series run down
        /// columns, for example names in a header row above the values. False means series run
        /// along rows, or that no orientation could be found (empty block or single cell).
        /// </summary>
        public bool DetectRangesForIndicator(FarPoint.Win.Spread.SheetView sheetView, int row, int column, int rowCount, int columnCount, Type seriesType, out FarPoint.Win.Spread.Model.CellRange seriesName, out FarPoint.Win.Spread.Model.CellRange category, out FarPoint.Win.Spread.Model.CellRange data)
        {
            int rowMax = sheetView.RowCount;
            int colMax = sheetView.ColumnCount;
            // A count below 1 is allowed only together with index -1, which stands for every row
            // or every column.
            if ((rowCount < 1 && row != -1) || (columnCount < 1 && column != -1))
            {
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_EmptyCellRangeRequired);
            }

            TrimCellRange(sheetView, ref row, ref column, ref rowCount, ref columnCount);
            category = null;
            seriesName = null;
            data = null;

            // Trimming left no non-empty cell, so no ranges are produced.
            if (rowCount <= 0 || columnCount <= 0)
            {
                return false;
            }

            // Clips the trimmed range to the sheet bounds. Rectangle puts columns on X and rows on
            // Y, so the fields are read back crosswise.
            var range = new Rectangle(column, row, columnCount, rowCount);
            var parent = new Rectangle(0, 0, colMax, rowMax);
            range.Intersect(parent);
            row = range.Y;
            column = range.X;
            rowCount = range.Height;
            columnCount = range.Width;

            if (row < 0 || column < 0)
            {
                // something wrong
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_InvalidCellRange);
            }
            else if (rowCount == 1 && columnCount == 1)
            {
                if (!IsEmptyCell(sheetView, row, column))
                {
                    data = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
                }
                return false;
            }

            int dataRowCount = GetDataRowCount(seriesType);
            // An empty top-left cell is read as the corner of a table whose top row holds category
            // labels and whose left column holds series names.
            if (IsEmptyCell(sheetView, row, column))
            {
                int dataLeftColumn;
                // check series name first
                int nextColumn = column + 1;
                int nextRow = row + 1;
                // Finds the first non-empty cell in the top row right of the corner. That column
                // becomes the left edge of the data, and everything to its left is name columns.
                for (; nextColumn < column + columnCount; ++nextColumn)
                {
                    if (!IsEmptyCell(sheetView, row, nextColumn))
                    {
                        break;
                    }
                }
                dataLeftColumn = nextColumn;
                int rightColumnCount = column + columnCount - dataLeftColumn;
                // The whole top row is empty, so the first column is scanned downward to find
                // where names or data begin.
                if (rightColumnCount == 0)
                {
                    for (; nextRow < row + rowCount; ++nextRow)
                    {
                        if (!IsEmptyCell(sheetView, nextRow, column))
                        {
                            break;
                        }
                    }
                    // Top row and left column are empty apart from the rest of the block. The
                    // block is then split as corner, header row, name column and body. For
                    // example, rows 0–3 by columns 0–2 give category (0,1,1,2), names (1,0,3,1)
                    // and data (1,1,3,2).
                    if (nextRow == row + rowCount)
                    {
                        if (rowCount > 1)
                        {
                            if (columnCount > 1)
                            {
                                category = new FarPoint.Win.Spread.Model.CellRange(row, column + 1, 1, columnCount - 1);
                                seriesName = new FarPoint.Win.Spread.Model.CellRange(row + 1, column, rowCount - 1, 1);
                                data = new FarPoint.Win.Spread.Model.CellRange(row + 1, column + 1, rowCount - 1, columnCount - 1);
                            }
                            else
                            {
                                seriesName = new FarPoint.Win.Spread.Model.CellRange(row, column, 1, 1);
                                data = new FarPoint.Win.Spread.Model.CellRange(row + 1, column, rowCount - 1, 1);
                            }
                        }
                        else
                        {
                            // A single-row block: the empty first cell is taken as the name and
                            // the cells to its right as data.
                            seriesName = new FarPoint.Win.Spread.Model.CellRange(row, column, 1, 1);
                            data = new FarPoint.Win.Spread.Model.CellRange(row, column + 1, rowCount, columnCount - 1);
                        }
                    }
                    else
                    {
                        // The left column has its first non-empty cell at nextRow. Rows above it
                        // become category rows, and rows from nextRow down become named data rows.
                        if (columnCount > 1)
                        {
                            if (columnCount > 1 && nextRow - row >= 1)
                            {
                                category = new FarPoint.Win.Spread.Model.CellRange(row, column + 1, nextRow - row, columnCount - 1);
                            }
                            if (rowCount > 1 && row + rowCount > nextRow)
                            {
                                seriesName = new FarPoint.Win.Spread.Model.CellRange(nextRow, column, row + rowCount - nextRow, 1);
                            }
                            data = new FarPoint.Win.Spread.Model.CellRange(nextRow, column + 1, row + rowCount - nextRow, columnCount - 1);
                        }
                        else
                        {
                            // A single-column block has no room for names. The empty cells above
                            // nextRow become the category, and the cells from nextRow on become
                            // data.
                            seriesName = null;
                            if (rowCount > 1 && nextRow > row && nextRow < row + rowCount)
                            {
                                category = new FarPoint.Win.Spread.Model.CellRange(row, column, nextRow - row, columnCount);
                            }
                            if (nextRow < row + rowCount && nextRow > row)
                            {
                                data = new FarPoint.Win.Spread.Model.CellRange(nextRow, column, row + rowCount - nextRow, columnCount);
                            }
                            else
                            {
                                data = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
                            }
                        }
                    }
                }
                else
                {
                    // Steps back to the last empty column before the data. The search then goes
                    // down that column for the first row with content, which marks where the
                    // header rows end.
                    --nextColumn;
                    for (; nextRow < row + rowCount; ++nextRow)
                    {
                        if (!IsEmptyCell(sheetView, nextRow, nextColumn))
                        {
                            break;
                        }
                    }
                    // The name column is empty all the way down. Only the top row is header, and
                    // the columns left of the data hold the names.
                    if (nextRow == row + rowCount)
                    {
                        if (rowCount > 1)
                        {
                            if (columnCount > 1 && nextRow - row >= 1)
                            {
                                category = new FarPoint.Win.Spread.Model.CellRange(row, dataLeftColumn, 1, rightColumnCount);
                            }
                            if (rowCount > 1 && columnCount > rightColumnCount)
                            {
                                seriesName = new FarPoint.Win.Spread.Model.CellRange(row + 1, column, rowCount - 1, columnCount - rightColumnCount);
                            }
                            data = new FarPoint.Win.Spread.Model.CellRange(row + 1, dataLeftColumn, rowCount - 1, rightColumnCount);
                        }
                        else
                        {
                            // Single-row block: the empty left cells serve as the name range and
                            // the cells from dataLeftColumn on serve as data.
                            seriesName = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, dataLeftColumn - column);
                            data = new FarPoint.Win.Spread.Model.CellRange(row, dataLeftColumn, rowCount, rightColumnCount);
                        }
                    }
                    else
                    {
                        // Rows above nextRow form the category header above the data columns. Rows
                        // from nextRow down, in the columns left of the data, are the names.
                        if (columnCount > 1 && nextRow - row >= 1)
                        {
                            category = new FarPoint.Win.Spread.Model.CellRange(row, dataLeftColumn, nextRow - row, rightColumnCount);
                        }
                        if (rowCount > 1 && row + rowCount > nextRow && columnCount > rightColumnCount)
                        {
                            seriesName = new FarPoint.Win.Spread.Model.CellRange(nextRow, column, row + rowCount - nextRow, columnCount - rightColumnCount);
                        }
                        data = new FarPoint.Win.Spread.Model.CellRange(nextRow, dataLeftColumn, row + rowCount - nextRow, rightColumnCount);
                    }
                }
            }
            else
            {
                // The top-left cell has content, so the numeric body is found by scanning from the
                // bottom-right corner back toward the top-left.
                int columnMax = column + columnCount - 1;
                int rowMax2 = row + rowCount - 1;
                if (columnCount > 1 && rowCount > 1)
                {
                    int nextCol = columnMax;
                    int datacc = 0;
                    // Counts trailing numeric cells in the last row, from right to left. Each one
                    // adds a data column; the first non-numeric cell stops the scan.
                    while (nextCol >= column && IsNumericData(sheetView.GetValue(rowMax2, nextCol), sheetView.GetCellType(rowMax2, nextCol)))
                    {
                        --nextCol;
                        ++datacc;
                    }
                    bool fixColumn = datacc == 0;
                    // No numeric cell in the last row means the body cannot be found from numbers.
                    // The last column alone is then forced as the single data column, and the
                    // upward scan below is skipped.
                    if (fixColumn)
                    {
                        datacc = 1;
                        --nextCol;
                    }

                    int firstDataCol = columnMax;
                    if (columnCount > 1)
                    {
                        firstDataCol = nextCol + 1;
                        nextCol = rowMax2 - 1;
                        int dataRC = 1;
                        if (!fixColumn)
                        {
                            // Counts numeric cells going up the last column. dataRC starts at 1
                            // because the last row is already known to be data. For example, a 3×3
                            // block with a text header row and a text first column gives datacc 2
                            // and dataRC 2. That yields category (0,1,1,2), names (1,0,2,1) and
                            // data (1,1,2,2).
                            while (nextCol >= row && IsNumericData(sheetView.GetValue(nextCol, columnMax), sheetView.GetCellType(nextCol, columnMax)))
                            {
                                ++dataRC;
                                --nextCol;
                            }
                        }

                        if (datacc > 0 && firstDataCol >= column && nextCol + 1 > row)
                        {
                            category = new FarPoint.Win.Spread.Model.CellRange(row, firstDataCol, (nextCol + 1 - row), datacc);
                        }
                        if (dataRC > 0 && firstDataCol > column)
                        {
                            seriesName = new FarPoint.Win.Spread.Model.CellRange(nextCol + 1, column, dataRC, (firstDataCol - column));
                        }
                        data = new FarPoint.Win.Spread.Model.CellRange(nextCol + 1, firstDataCol, dataRC, datacc);
                    }

                }
                else if (rowCount > 1)
                {
                    // One column whose first cell is numeric: the whole column is data, with no
                    // name.
                    if (IsNumericData(sheetView.GetValue(row, column), sheetView.GetCellType(row, column)))
                    {
                        data = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
                    }
                    else
                    {
                        int counter = 0;
                        int i = rowMax2;
                        // Walks up from the bottom over numeric cells. i stops on the lowest
                        // non-numeric cell, and the cells above it, i included, become the name.
                        while (i >= row && IsNumericData(sheetView.GetValue(i, column), sheetView.GetCellType(i, column)))
                        {
                            --i;
                            ++counter;
                        }

                        // If even the bottom cell is not numeric, the bottom cell alone is still
                        // kept as data. Everything above it becomes the name.
                        if (i == rowMax2 && !IsNumericData(sheetView.GetValue(i, column), sheetView.GetCellType(i, column)))
                        {
                            --i;
                        }
                        data = new FarPoint.Win.Spread.Model.CellRange(i + 1, column, rowMax2 - i, columnCount);

                        if (i >= row)
                        {
                            seriesName = new FarPoint.Win.Spread.Model.CellRange(row, column, i - row + 1, columnCount);
                        }
                    }
                }
                else
                {
                    // One row whose first cell is numeric: the whole row is data.
                    if (IsNumericData(sheetView.GetValue(row, column), sheetView.GetCellType(row, column)))
                    {
                        data = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
                    }
                    else
                    {
                        int counter = 0;
                        int j = columnMax;
                        // Mirror of the single-column case: walks left from the last column over
                        // numeric cells, and the cells left of the stopping point form the name.
                        while (j >= column && IsNumericData(sheetView.GetValue(row, j), sheetView.GetCellType(row, j)))
                        {
                            --j;
                            ++counter;
                        }

                        if (j == columnMax && !IsNumericData(sheetView.GetValue(row, j), sheetView.GetCellType(row, j)))
                        {
                            --j;
                        }
                        data = new FarPoint.Win.Spread.Model.CellRange(row, j + 1, rowCount, columnMax - j);

                        if (j >= column)
                        {
                            seriesName = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, j - column + 1);
                        }
                    }
                }
            }
            // Data taller than wide is read as series down columns, and the method answers true.
            // If the name range starts on the data's first row, or the category shares the data's
            // first column, the two were found in the row-wise layout. They are then swapped, so
            // the header row becomes the names and the side column the categories.
            if (data != null && data.RowCount > data.ColumnCount && data.RowCount > 1)
            {
                if (data.ColumnCount > 1 || (data.ColumnCount == 1 && (seriesName != null || category != null)))
                {
                    bool replace = false;
                    if (seriesName != null)
                    {
                        replace = (seriesName.Row == data.Row);
                    }
                    else if (category != null)
                    {
                        replace = category.Column == data.Column;
                    }
                    if (replace)
                    {
                        var tmp1 = category;
                        category = seriesName;
                        seriesName = tmp1;
                    }
                    return true;
                }
            }
            // Otherwise, names sitting in the data's column (above it) or categories sitting in
            // the data's row (beside it) also mean series down columns.
            if (seriesName != null && seriesName.Column == data.Column)
            {
                return true;
            }
            if (category != null && category.Row == data.Row)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the block of cells connected to the given cell through non-empty neighbours,
        /// diagonal ones included. It works much like a spreadsheet's current-region selection.
        /// Index -1 stands for the active row or column, and null is returned when there is no
        /// active cell.
        /// </summary>
        public FarPoint.Win.Spread.Model.CellRange DetectRangeForIndicator(FarPoint.Win.Spread.SheetView sheetView, int row, int column, Type seriesType)
        {
            // A view with no sheet name and a parent is a child view. Charts are not built from
            // child views.
            if (string.IsNullOrEmpty(sheetView.SheetName) && sheetView.Parent != null)
            {
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_ChartFromChildView);
            }
            int columnMax = sheetView.ColumnCount;
            int rowMax = sheetView.RowCount;
            if (row >= rowMax || column >= columnMax)
            {
                throw new ArgumentOutOfRangeException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_InvalidRowColIndex1);
            }
            if (row < -1 || column < -1)
            {
                throw new ArgumentOutOfRangeException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_InvalidRowColIndex2);
            }
            if (row == -1)
            {
                row = sheetView.ActiveRowIndex;
            }
            if (column == -1)
            {
                column = sheetView.ActiveColumnIndex;
            }

            // The -1 index could not be resolved because the sheet has no active cell.
            if (row == -1 || column == -1)
            {
                return null;
            }
            int topRow = row;
            int bottomRow = row;
            int rightColumn = column;
            int leftColumn = column;
            bool breakLoop = true;
            // Each pass grows the rectangle by one line on the first side, in the order top,
            // bottom, left, right, whose outer neighbour line has content. The loop ends when all
            // four sides are bordered by empty cells or the sheet edge. Despite its name,
            // breakLoop is true while growth should continue.
            do
            {
                if (!IsCoveredByEmptyCells(sheetView, topRow, leftColumn, bottomRow, rightColumn, 0))
                {
                    --topRow;
                }
                else if (!IsCoveredByEmptyCells(sheetView, topRow, leftColumn, bottomRow, rightColumn, 1))
                {
                    ++bottomRow;
                }
                else if (!IsCoveredByEmptyCells(sheetView, topRow, leftColumn, bottomRow, rightColumn, 2))
                {
                    --leftColumn;
                }
                else if (!IsCoveredByEmptyCells(sheetView, topRow, leftColumn, bottomRow, rightColumn, 3))
                {
                    ++rightColumn;
                }
                else
                {
                    breakLoop = false;
                }
            } while (breakLoop);
            return new FarPoint.Win.Spread.Model.CellRange(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1);
        }

        /// <summary>
        /// Adds one series per group of rows (or of columns, when row and column are swapped) in
        /// each given range. The first series of the first plot area is the template for the name
        /// width and category. Ranges using -1 are widened to the whole sheet in place, so the
        /// caller's CellRange objects are changed.
        /// </summary>
        public void GenerateChartFromMultipleCellRange(FarPoint.Win.Spread.Chart.SpreadChart chart, FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.Model.CellRange[] cellRanges)
        {
            var spreadChartExtension = Instance;
            // count is how many value lines each new series takes. Surface series start with 1
            // line. Other types use GetDataRowCount, less one when the type has no category names.
            int count = 1;
            var lastSeriesType = chart.LastModifiedSeries.GetType();
            bool isSurface = typeof(FarPoint.Win.Chart.XYZSurfaceSeries).IsAssignableFrom(lastSeriesType);
            if (!isSurface)
            {
                count = spreadChartExtension.GetDataRowCount(lastSeriesType);
                bool hasCategory = spreadChartExtension.HasCategoryNames(lastSeriesType);
                if (!hasCategory)
                {
                    count -= 1;
                }
            }

            var spread = chart.Parent is FarPoint.Win.Spread.RalraNo ? (FarPoint.Win.Spread.RalraNo)chart.Parent : sheetView.RalraNo;
            var parser = new FarPoint.Win.Spread.Model.Parser();
            bool isR1C1 = sheetView.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;

            // A composite series is replaced by its first child, since only leaf series have the
            // data source whose layout is copied.
            var oldSeries = chart.Model.PlotAreas[0].Series[0];
            if (oldSeries is FarPoint.Win.Chart.ICompositeSeries)
            {
                oldSeries = ((FarPoint.Win.Chart.ICompositeSeries)oldSeries).Series[0];
            }

            var seriesIndex = Instance.GetSeriesCount(chart.Model);
            var ds = CreateSeriesDataSource(oldSeries, chart);

            string category = ds.Category == null ? null : ds.Category.Formula;
            // seriesNameCount is how many leading columns (rows when swapped) of each range hold
            // the series name. Values start right after them.
            int seriesNameCount = ds.SeriesName == null ? 0 : ds.SeriesName.Count;
            bool swapRowColumn = spreadChartExtension.GetSwapRowColumnStatus(chart);

            foreach (var cellRange in cellRanges)
            {
                if (cellRange.Row == -1)
                {
                    cellRange.Row = 0;
                    cellRange.RowCount = sheetView.RowCount;
                }
                if (cellRange.Column == -1)
                {
                    cellRange.Column = 0;
                    cellRange.ColumnCount = sheetView.ColumnCount;
                }
                if (swapRowColumn)
                {
                    // A range no wider (or taller, when swapped) than the name part has no value
                    // cells, so it is skipped.
                    if (cellRange.RowCount <= seriesNameCount)
                    {
                        continue;
                    }
                }
                else
                {
                    if (cellRange.ColumnCount <= seriesNameCount)
                    {
                        continue;
                    }
                }
                // While only the template surface series exists, the whole range feeds that one
                // series. The outer loop then runs exactly once.
                if (seriesIndex == 1 && isSurface)
                {
                    count = swapRowColumn ? cellRange.ColumnCount : cellRange.RowCount;
                }

                // Steps through the range count lines at a time. For example, 5 rows with count 2
                // give series at offsets 0, 2 and 4, and the last of these gets a filler for its
                // missing second line.
                for (int m = 0; m < (swapRowColumn ? cellRange.ColumnCount : cellRange.RowCount); m += count)
                {
                    FarPoint.Win.Spread.Chart.SeriesDataField seriesName = null;
                    if (seriesNameCount > 0)
                    {
                        // No name is generated when the values are being added to the existing
                        // surface series.
                        if (seriesIndex != 1 || !isSurface)
                        {
                            FarPoint.CalcEngine.ExternalRangeExpression seriesNmExp = swapRowColumn ?
                                new FarPoint.CalcEngine.ExternalRangeExpression(sheetView.Models.Data, cellRange.Row, cellRange.Column + m, seriesNameCount, 1) :
                                new FarPoint.CalcEngine.ExternalRangeExpression(sheetView.Models.Data, cellRange.Row + m, cellRange.Column, 1, seriesNameCount);
                            seriesName = new FarPoint.Win.Spread.Chart.SeriesDataField(spread, "DataFieldSeriesName", parser.Unparse(seriesNmExp, 0, 0, isR1C1), FarPoint.Win.Spread.Chart.SegmentDataType.String);
                        }
                    }

                    var dataFields = new List<FarPoint.Win.Spread.Chart.SeriesDataField>();
                    for (int k = 0; k < count; ++k)
                    {
                        FarPoint.CalcEngine.ExternalRangeExpression seriesValExp = null;
                        // A line beyond the end of the range is filled with constant 1.0 values.
                        // The filler matches the shortest field already built, so every value
                        // field of the series has the same length.
                        if (m + k < (swapRowColumn ? cellRange.ColumnCount : cellRange.RowCount))
                        {
                            if (swapRowColumn)
                            {
                                seriesValExp = new FarPoint.CalcEngine.ExternalRangeExpression(sheetView.Models.Data, cellRange.Row + seriesNameCount, cellRange.Column + m + k, cellRange.RowCount - seriesNameCount, 1);
                            }
                            else
                            {
                                seriesValExp = new FarPoint.CalcEngine.ExternalRangeExpression(sheetView.Models.Data, cellRange.Row + m + k, cellRange.Column + seriesNameCount, 1, cellRange.ColumnCount - seriesNameCount);
                            }
                            string field = parser.Unparse(seriesValExp, 0, 0, isR1C1);
                            dataFields.Add(new FarPoint.Win.Spread.Chart.SeriesDataField(spread, "DataFieldValue" + k, field, FarPoint.Win.Spread.Chart.SegmentDataType.Double));
                        }
                        else
                        {
                            int tmpCount = int.MaxValue;
                            if (dataFields.Count > 0)
                            {
                                foreach (var dataField in dataFields)
                                {
                                    tmpCount = Math.Min(tmpCount, dataField.Count);
                                }
                                // tmpCount is still int.MaxValue only if every earlier field
                                // reported a count of int.MaxValue. 1 is then used, which keeps
                                // the constant array small.
                                if (tmpCount == int.MaxValue)
                                {
                                    tmpCount = 1;
                                }
                            }
                            else
                            {
                                tmpCount = (swapRowColumn ? cellRange.RowCount : cellRange.ColumnCount - seriesNameCount);
                            }
                            var arrayData = new FarPoint.Win.Spread.Chart.ArraySegmentData(spreadChartExtension.CreateConstantValues(tmpCount, 1.0));
                            var seriesValue = spreadChartExtension.GetFormula(arrayData);
                            dataFields.Add(new FarPoint.Win.Spread.Chart.SeriesDataField(spread, "DataFieldValue" + k, seriesValue, FarPoint.Win.Spread.Chart.SegmentDataType.Double));
                        }
                    }
                    // Every new series reuses the template's category formula. An empty formula
                    // means no category field is created.
                    var seriesCat = string.IsNullOrEmpty(category) ? null : new FarPoint.Win.Spread.Chart.SeriesDataField(spread, "DataFieldCategoryName", category, FarPoint.Win.Spread.Chart.SegmentDataType.String);

                    // No data source is built for the template surface series, because its values
                    // are appended as value collections below.
                    var dataSource = (seriesIndex == 1 && isSurface) ? null : new FarPoint.Win.Spread.Chart.SeriesDataSource(chart.DataSetting,
                                                   seriesName, seriesCat, dataFields);

                    if (!(seriesIndex == 1 && isSurface) && HasAutomatedLabelArea(chart))
                    {
                        // clear default automated labelareas after loading another series.
                        chart.Model.LabelAreas.Clear();
                    }

                    // Surface values go, one collection per data field, into the last series when
                    // it is a surface series. Otherwise they go into a newly generated series.
                    if (isSurface)
                    {
                        var generatedSeries = chart.GetSeries(Instance.GetSeriesCount(chart.Model) - 1);
                        FarPoint.Win.Chart.XYZSurfaceSeries series = generatedSeries is FarPoint.Win.Chart.XYZSurfaceSeries ? (FarPoint.Win.Chart.XYZSurfaceSeries)generatedSeries : (FarPoint.Win.Chart.XYZSurfaceSeries)Instance.GenerateNewSeries(chart);
                        foreach (var field in dataFields)
                        {
                            var dbl = new FarPoint.Win.Chart.DoubleCollection();
                            dbl.DataSource = field;
                            series.Values.Add(dbl);
                        }
                    }
                    else
                    {
                        var newSeries = Instance.GenerateNewSeries(chart);
                        // For a composite, the new data goes to its last child, which is taken to
                        // be the one just created.
                        if (newSeries is FarPoint.Win.Chart.ICompositeSeries)
                        {
                            var compSeries = (FarPoint.Win.Chart.ICompositeSeries)newSeries;
                            spreadChartExtension.AssignDataSource(compSeries.Series[compSeries.Series.Count - 1], dataSource);
                        }
                        else
                        {
                            spreadChartExtension.AssignDataSource(newSeries, dataSource);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A cell is empty when its value is null or renders as an empty string. Whitespace, zero
        /// and false all count as non-empty.
        /// </summary>
        public bool IsEmptyCell(FarPoint.Win.Spread.SheetView sheetView, int r, int c)
        {
            object value = sheetView.GetValue(r, c);
            if (value != null && value.ToString().Length > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decides whether a cell can be plotted as a number. Null values and date-time cells count
        /// as numeric, and so do boxed numeric types, TimeSpan and DateTime. An empty string counts
        /// too, and so does any other text that decimal.TryParse accepts under the current culture.
        /// </summary>
        public bool IsNumericData(object value, FarPoint.Win.Spread.CellType.ICellType cellType)
        {
            if (value == null || cellType is FarPoint.Win.Spread.CellType.DateTimeCellType)
            {
                // none text and none bool value in data source will be regarded as empty value in chart.
                return true;
            }
            if (value is byte || value is short || value is int || value is long ||
                value is ushort || value is uint || value is ulong ||
                value is float || value is double || value is decimal ||
                value is TimeSpan || value is DateTime)
            {
                return true;
            }
            string strVal = value.ToString();
            if (strVal.Length == 0) // empty is treated as zero
            {
                return true;
            }
            decimal result;
            return decimal.TryParse(strVal, out result);
        }

        /// <summary>
        /// Tells whether the line just outside one side of the rectangle is entirely empty. Side is
        /// 0 top, 1 bottom, 2 left or 3 right. The line reaches one cell past each end, clipped to
        /// the sheet, so diagonal neighbours also count. A side at the sheet edge counts as
        /// covered, and any other side value throws.
        /// </summary>
        private bool IsCoveredByEmptyCells(FarPoint.Win.Spread.SheetView sheetView, int topRow, int leftColumn, int bottomRow, int rightColumn, int side)
        {
            int columnMax = sheetView.ColumnCount;
            int rowMax = sheetView.RowCount;
            if (side == 0) // cover top
            {
                // row index should be inside sheetView. 
                if (topRow == 0)
                {
                    return true;
                }

                int left = Math.Max(0, leftColumn - 1);
                int right = Math.Min(columnMax - 1, rightColumn + 1);
                int topRowIndex = topRow - 1;
                for (int column = left; column <= right; ++column)
                {
                    if (!IsEmptyCell(sheetView, topRowIndex, column))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (side == 1) // cover bottom
            {
                if (bottomRow == rowMax - 1)
                {
                    return true;
                }

                int left = Math.Max(0, leftColumn - 1);
                int right = Math.Min(columnMax - 1, rightColumn + 1);
                int bottomRowIndex = bottomRow + 1;
                for (int column = left; column <= right; ++column)
                {
                    if (!IsEmptyCell(sheetView, bottomRowIndex, column))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (side == 2) // cover left
            {
                if (leftColumn == 0)
                {
                    return true;
                }

                int top = Math.Max(0, topRow - 1);
                int bottom = Math.Min(rowMax - 1, bottomRow + 1);
                var columnIndex = leftColumn - 1;
                for (int row = top; row <= bottom; ++row)
                {
                    if (!IsEmptyCell(sheetView, row, columnIndex))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (side == 3) // cover right
            {
                if (rightColumn == columnMax - 1)
                {
                    return true;
                }

                int top = Math.Max(0, topRow - 1);
                int bottom = Math.Min(rowMax - 1, bottomRow + 1);
                int columnIndex = rightColumn + 1;
                for (int row = top; row <= bottom; ++row)
                {
                    if (!IsEmptyCell(sheetView, row, columnIndex))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                throw new ArgumentOutOfRangeException("side");
            }
        }

        /// <summary>
        /// Returns the value at index, or 1 when index is at or past the end of the collection.
        /// </summary>
        private double GetDoubleCollectionValueForTooltip(FarPoint.Win.Chart.DoubleCollection values, int index)
        {
            return index < values.Count ? values[index] : 1;
        }
    }
}
