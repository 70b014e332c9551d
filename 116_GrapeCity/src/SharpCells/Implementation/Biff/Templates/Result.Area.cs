/*
 * Produces one filled-in copy of a template area at a given sheet position. The constructor reads
 * the data source's current row into Fields and moves the template's sub areas, row and column
 * infos, merges, conditional formats, shapes and chart formulas by the offset between the template
 * position and Row/Column. Build then clones the template cells into Contents, turns each field
 * into a cell record or image shape, builds each child ResultContainer and splices it in through
 * InsertContainer. InsertContainer grows this area and pushes everything past the child's template
 * edge down or right. Parent containers later move finished areas with ShiftDown and ShiftRight.
 * The data source must be on the row for this area when the constructor runs, and Build must
 * follow the constructor.
 */
using System;
using System.Collections;
using System.Globalization;
using GrapeCity.SharpCells.Templates;
using GrapeCity.SharpCells.Implementation.Biff.Templates.Drawing;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
    /// <summary>
    /// Represents a fully processed part of template.
    /// </summary>
    internal class ResultArea
    {
        public Worksheet Worksheet;
        public TemplateProcessingContext context;
        /// <summary>
        /// Start as the template's size. InsertContainer adds the rows and columns that grown sub
        /// containers need, and DefineSize raises them to cover every cell and sub container.
        /// </summary>
        public int Width, Height;

        /// <summary>
        /// Row and column referes to a cell within a worksheet which correspond to 
        /// top left cell of this part. For instance <c>Row == 0</c> and <c>Column == 0</c> 
        /// means that the area would be the top left overlay of a worksheet grid.
        /// </summary>
        public int Row, Column;

        /// <summary>
        /// Formulas taken from the data series of chart shapes copied into this area. They are
        /// moved in the constructor and widened over inserted rows or columns by UpdateAiFormulas.
        /// </summary>
        public ArrayList AiFormulas = new ArrayList();
        public ArrayList Fields = new ArrayList();
        public ArrayList Shapes = new ArrayList();
        public ArrayList ChartShapes = new ArrayList();
        /// <summary>
        /// Keyed by sheet row or column index. SortedList keys cannot be changed in place, so
        /// moving entries means building a new list.
        /// </summary>
        public SortedList RowInfos = new SortedList();
        public SortedList ColInfos = new SortedList();
        /// <summary>
        /// Maps the anchor cell of each merge to its area, both in sheet coordinates.
        /// </summary>
        public Hashtable MergedAreas = new Hashtable();
        /// <summary>
        /// Sheet position of each merged tag, with its direction. CreateMerging turns each one into
        /// a merge spanning the whole finished width or height of this area.
        /// </summary>
        private Hashtable MergedLabels = new Hashtable();
        public Hashtable ConditionalFormats = new Hashtable();

        /// <summary>
        /// Represents copy and pasted data from source area.
        /// </summary>
        private ArrayList contents = new ArrayList();
        private TemplateArea templateArea;
        private ResultContainer parentContainer;
        /// <summary>
        /// Child containers, one per sub area of the template, placed in sheet coordinates.
        /// </summary>
        private ArrayList subAreas;

        /// <summary>
        /// One template tag resolved to a value. Row and Column stay in template coordinates and
        /// are converted to sheet coordinates in ProcessRow.
        /// </summary>
        internal class Field
        {
            public bool PageBreak, Merged, IsSheetName;
            public ushort Row, Column;
            public short Xf;

            public Type Type;
            public object Value;
            public readonly int ColumnIndex;

            public int ImageWidth, ImageHeight;
            
            /// <summary>
            /// Used for user tags. Only a parameter tag gets a type and value here; for other tags,
            /// Type and Value are left for the caller to set.
            /// </summary>
            public Field(TemplateString ts)
            {
                Row = ts.Row;
                Column = ts.Column;
                Xf = ts.Xf;
                Merged = ts.Merged;
                ImageHeight = ts.ImageHeight;
                ImageWidth = ts.ImageWidth;
                if (ts.IsParameter)
                {
                    Type = ts.ParameterValue.GetType();
                    Value = ts.ParameterValue;
                }
            }
            
            /// <summary>
            /// Reads the value from the data source's current row, so the data source must already
            /// point at the row this area represents. An empty tag becomes DBNull, which ProcessRow
            /// writes as a blank cell.
            /// </summary>
            public Field(TemplateString ts, RandomAccessDataSource ds)
            {
                Row = ts.Row;
                Column = ts.Column;
                Xf = ts.Xf;

                ColumnIndex = ts.ColumnNameIndex;
                PageBreak = ts.PageBreak;
                Merged = ts.Merged;
                ImageHeight = ts.ImageHeight;
                ImageWidth = ts.ImageWidth;
                if (!ts.EmptyTag)
                {
                    IsSheetName = ts.IsSheetName;
                    Type = ds.ColumnTypes[ts.ColumnNameIndex];
                    Value = ds.GetValue(ds[ds.CurrentRow], ColumnIndex);
                }
                else
                    Value = DBNull.Value;
            }
        }

        /// <summary>
        /// Every template coordinate is moved by the same offset: this area's position minus the
        /// template's position.
        /// </summary>
        public ResultArea(TemplateArea area, ResultContainer parentContainer, int row, int column)
        {
            this.context = area.context;
            this.Worksheet = area.Worksheet;
            this.templateArea = area;
            this.parentContainer = parentContainer;
            this.Row = row;
            this.Column = column;
            this.Width = area.Width;
            this.Height = area.Height;
            this.BuildFields(area.TemplateStrings);

            foreach (TemplateArea subArea in area.SubAreas)
            {
                // Example: template at row 2, sub area at row 5, this area at row 10 gives a sub
                // container at row 10 - 2 + 5 = 13.
                int subRow = Row - templateArea.Row + subArea.Row;
                int subColumn = Column - templateArea.Column + subArea.Column;
                SubAreas.Add(new ResultContainer(subArea, subRow, subColumn, this));
            }

            foreach (DictionaryEntry entry in area.RowInfos)
            {
                int row1 = (int)entry.Key;
                RowInfos.Add(row1 + Row - area.Row, entry.Value);
            }

            foreach (DictionaryEntry entry2 in area.ColInfos)
            {
                int col = (int)entry2.Key + Column - area.Column;
                // Each column info is cloned and given its new column, so the template's own entry
                // keeps its value.
                ColInfo value = ((ColInfo)entry2.Value).Clone();
                value.Column = col;
                ColInfos.Add(col, value);
            }

            foreach (DictionaryEntry entry3 in area.MergedAreas)
            {
                CellAddress address = (CellAddress)entry3.Key;
                AreaAddress address2 = (AreaAddress)entry3.Value;
                MergedAreas.Add(new CellAddress((ushort)(address.Row + Row - area.Row), (ushort)(address.Column + Column - area.Column)), new AreaAddress(address2.FirstRow + Row - area.Row, address2.LastRow + Row - area.Row, (ushort)(address2.FirstColumn + Column - area.Column), (ushort)(address2.LastColumn + Column - area.Column)));
            }
            foreach (DictionaryEntry entry4 in area.ConditionalFormats)
            {
                ConditionalFormat format = ((ConditionalFormat)entry4.Value).Clone();
                // Moved with two shifts: one down by the row offset, one right by the column
                // offset.
                format.Shift(this.Row - area.Row, ShiftDirection.Down, this.Worksheet);
                format.Shift(Column - area.Column, ShiftDirection.Right, this.Worksheet);
                this.ConditionalFormats.Add(format.AreaAddress, format);
            }

            foreach (object shape1 in area.Shapes)
            {
                Shape shape = (Shape)((Shape)shape1).Clone();
                shape.FirstRow += Row - area.Row;
                shape.LastRow += Row - area.Row;
                shape.FirstColumn += Column - area.Column;
                shape.LastColumn += Column - area.Column;
                Shapes.Add(shape);


                // Series formulas of copied charts are collected so they can be moved below and
                // later widened when sub containers grow.
                if (shape is ChartShape)
                {
                    ChartShape chartShape = (ChartShape)shape;
                    foreach (Series series in chartShape.Chart.SeriesCollection)
                    {
                        foreach (AiRecord ai in series.AiRecords)
                            if (ai.Formula != null)
                                this.AiFormulas.Add(ai.Formula);
                    }
                }
            }

            // Runs after all shapes are copied, so each collected chart formula moves by the same
            // offset as its chart.
            foreach (FormulaImplementation formulaImplementation in AiFormulas)
            {
                formulaImplementation.ShiftReferences3d(Row - area.Row, ShiftDirection.Down, this.Worksheet.ExternalSheet);
                formulaImplementation.ShiftReferences3d(Column - area.Column, ShiftDirection.Right, this.Worksheet.ExternalSheet);
            }
        }

        // Interpret TemplateString class which is a just wrap for string
        private void BuildFields(ArrayList templateStrings)
        {
            // Tags without the user flag read from the parent container's data source. User tags
            // take their value from the custom tag object.
            foreach (TemplateString ts in templateStrings)
            {
                if (!ts.UserTag)
                    Fields.Add(new Field(ts, parentContainer.DataSource));
                else
                    Fields.Add(ProcessCallback(ts));

                if (ts.Merged)
                {
                    // The merged label's template position is converted to sheet coordinates so
                    // CreateMerging can build the merge at the right place.
                    CellAddress pos = new CellAddress(
                        (ushort)(Row - templateArea.Row + ts.Row),
                        (ushort)(Column - templateArea.Column + ts.Column));
                    // Hashtable.Add throws if the same position is added twice.
                    MergedLabels.Add(pos, ts.Direction);
                }
            }
        }

        // Build a field which may be processed by user callback
        private Field ProcessCallback(TemplateString ts)
        {
            // The field's Type is the runtime type of the callback value, so ProcessRow picks the
            // record kind from that value.
            object callbackValue = ts.CustomTag.Value;
            return new Field(ts)
            {
                Type = callbackValue.GetType(),
                Value = callbackValue
            };
        }

        /// <summary>
        ///  Return base template area which this result area corresponds
        /// </summary>
        public TemplateArea TemplateArea
        {
            get { return templateArea; }
        }

        public ArrayList SubAreas
        {
            get
            {
                // Created on first access.
                if (subAreas == null)
                    subAreas = new ArrayList();
                return subAreas;
            }
        }

        public ArrayList Contents
        {
            get
            {
                return contents;
            }
        }

        /// <summary>
        /// Moves the cells, merges and row infos of this area, and its nested containers, down by
        /// rowCount.
        /// </summary>
        public void ShiftDown(int rowCount)
        {
            foreach (ResultContainer area in SubAreas)
                area.ShiftDown(rowCount);

            foreach (CellRecord record in contents)
                record.Row += (ushort)rowCount;

            foreach (DictionaryEntry de in this.MergedAreas)
            {
                ((CellAddress)de.Key).Row += (ushort)rowCount;

                ((AreaAddress)de.Value).FirstRow += (ushort)rowCount;
                ((AreaAddress)de.Value).LastRow += (ushort)rowCount;
            }

            // A new list is built with each key moved by rowCount, because SortedList keys cannot
            // be edited in place.
            SortedList newRowInfos = new SortedList();

            foreach (DictionaryEntry de in RowInfos)
            {
                int row = (int)de.Key;
                newRowInfos.Add(row + rowCount, de.Value);
            }

            RowInfos = newRowInfos;
        }

        /// <summary>
        /// Moves the cells, merges and column info keys of this area, and its nested containers,
        /// right by colCount.
        /// </summary>
        public void ShiftRight(int colCount)
        {
            foreach (ResultContainer area in SubAreas)
                area.ShiftRight(colCount);

            foreach (CellRecord record in contents)
                record.Column += (ushort)colCount;

            foreach (DictionaryEntry de in this.MergedAreas)
            {
                ((CellAddress)de.Key).Column += (ushort)colCount;

                ((AreaAddress)de.Value).FirstColumn += (ushort)colCount;
                ((AreaAddress)de.Value).LastColumn += (ushort)colCount;
            }

            SortedList newColInfos = new SortedList();

            foreach (DictionaryEntry de in ColInfos)
            {
                int col = (int)de.Key;
                newColInfos.Add(col + colCount, de.Value);
            }

            ColInfos = newColInfos;
        }

        /// <summary>
        /// Fills this area in a fixed order. Template cells and fields come first, then each sub
        /// container is built and inserted, and finally the size and the full-span merges are set.
        /// </summary>
        public void Build()
        {
            // Captured before any sub container runs, because building a sub container advances
            // CurrentRow of its data source.
            object currentRow = null;
            if (parentContainer.DataSource != null)
                currentRow = parentContainer.DataSource[parentContainer.DataSource.CurrentRow];

            ProcessRow();
            int i = 0;
            // A sub container on the same data source iterates from the current row while its
            // related columns match. A sub container on another source is first positioned by a
            // lookup against the parent's data source.
            foreach (ResultContainer container in SubAreas)
            {
                // sub area must have at least the same datasource as ParentResultArea
                if (parentContainer.DataSource == null || container.DataSource.Index == parentContainer.DataSource.Index)
                {
                    container.Build(currentRow);
                    i++;
                }
                else
                {
                    // lookup the container (which is probably also SortProxy)
                    container.Build(parentContainer.DataSource, currentRow);
                }

                // A container that produced no areas is not inserted, so it leaves no gap and
                // moves nothing.
                if (container.ResultAreas.Count > 0)
                    InsertContainer(container);
            }
            // We know we have reached the end of processing
            DefineSize();
            // Must follow DefineSize, because the merges stretch across the final Width or Height.
            CreateMerging();
        }

        /// <summary>
        /// Example: a horizontal label at row 7, in an area at column 2 with width 4, becomes a
        /// merge over row 7, columns 2 to 5, anchored at column 2. A vertical label spans rows Row
        /// to Row + Height - 1 in its own column.
        /// </summary>
        private void CreateMerging()
        {
            foreach (DictionaryEntry de in MergedLabels)
            {
                Direction direction = (Direction)de.Value;
                CellAddress sourceAddress = ((CellAddress)de.Key);
                CellAddress newCellAddress;
                AreaAddress newMergeArea;
                if (direction == Direction.Horizontal)
                {
                    newCellAddress = new CellAddress(sourceAddress.Row, (ushort)Column);
                    newMergeArea = new AreaAddress(sourceAddress.Row, sourceAddress.Row, (ushort)Column, (ushort)(Column + Width - 1));
                }
                else
                {
                    newCellAddress = new CellAddress((ushort)Row, sourceAddress.Column);
                    newMergeArea = new AreaAddress(Row, Row + Height - 1, sourceAddress.Column, sourceAddress.Column);
                }
                MergedAreas.Add(newCellAddress, newMergeArea);
            }
        }

        // Calculates the size of the area from its sub containers and its cells
        private void DefineSize()
        {
            // Finds the largest row and column used by sub containers and cells. The size can only
            // grow. Example: Row 10, Height 3 and a last cell at row 15 give Height = max(15 - 10
            // + 1, 3) = 6.
            int maxRow = 0;
            int maxColumn = 0;
            foreach (ResultContainer container in SubAreas)
            {
                if (container.Row + container.Height - 1 > maxRow)
                    maxRow = container.Row + container.Height - 1;
                if (container.Column + container.Width - 1> maxColumn)
                    maxColumn = container.Column + container.Width - 1;
            }

            foreach (CellRecord cell in contents)
            {
                if (cell.Row > maxRow)
                    maxRow = cell.Row;
                if (cell.Column> maxColumn)
                    maxColumn = cell.Column;
            }
            Height = Math.Max(maxRow - this.Row + 1, this.Height);
            Width = Math.Max(maxColumn - this.Column + 1, this.Width);
        }

        // Inserts a built sub container into this area
        // The area grows by the needed number of rows and columns
        // and the contents placed after the container are moved accordingly
        public void InsertContainer(ResultContainer container)
        {
            TemplateArea area = container.TemplateArea;
            // drow and dcol are the extra rows and columns this area needs so that the template
            // rows or columns after the sub area still fit below or right of the grown container.
            DefineDrowAndDcol(container, out var drow, out var dcol);
            Height += drow;
            Width += dcol;
            // Cells are moved before their formulas are updated, so UpdateAreaFormula tests the
            // moved positions.
            ShiftCells(container, drow, dcol);
            foreach (CellRecord cell in contents)
            {
                if (cell is FormulaRecord)
                    UpdateAreaFormula(container, (FormulaRecord)cell, drow, dcol);
            }
            UpdateAiFormulas(container, drow, dcol);
            Update3dFormulas(container, drow, dcol);
            UpdateConditionalFormats(container, drow, dcol);

            // Merges anchored past the sub area's template edge move by drow or dcol, with the
            // anchor and the area moved together.
            foreach (DictionaryEntry de in MergedAreas)
            {
                CellAddress address = (CellAddress)de.Key;
                AreaAddress area1 = (AreaAddress)de.Value;
                if (address.Row >= container.Row + area.Height)
                {
                    address.Row += (ushort)drow;
                    area1.FirstRow += drow;
                    area1.LastRow += drow;
                }
                if (address.Column >= container.Column + area.Width)
                {
                    address.Column += (ushort)dcol;
                    area1.FirstColumn += (ushort)dcol;
                    area1.LastColumn += (ushort)dcol;
                }
            }

            // Page breaks are moved with the same edge rule as the merges above.
            UpdatePageBreaks(container, drow, dcol);

            // Sibling containers after this one move by the container's growth beyond its template
            // size, not by drow or dcol.
            foreach (ResultContainer subContainer in subAreas)
            { 
                if (subContainer.Row >= container.Row + area.Height)
                    subContainer.ShiftDown(container.Height - area.Height);
                if (subContainer.Column >= container.Column + area.Width)
                    subContainer.ShiftRight(container.Width - area.Width);
            }

            // Rows past the template edge are collected, removed and re-added after the loop.
            // Changing the list while enumerating it throws, and staging them avoids clashes with
            // keys that are still present.
            ArrayList rowsToDelete = new ArrayList();
            SortedList newRowInfos = new SortedList();

            foreach (DictionaryEntry de in RowInfos)
            {
                int row = (int)de.Key;

                if (row >= container.Row + area.Height)
                {
                    rowsToDelete.Add(de.Key);
                    newRowInfos.Add(row + drow, de.Value);
                }
            }

            foreach (object o in rowsToDelete)
                RowInfos.Remove(o); ;

            foreach (DictionaryEntry de in newRowInfos)
                RowInfos.Add(de.Key, de.Value);

            // Marks the container as placed, so later ShiftDown or ShiftRight calls move its built
            // areas too.
            container.Processed = true;
        }

        /// <summary>
        /// Page breaks past the sub area's template edge move by drow or dcol; earlier ones keep
        /// their index.
        /// </summary>
        private void UpdatePageBreaks(ResultContainer container, int drow, int dcol)
        {
            TemplateArea area = container.TemplateArea;
            ArrayList hPageBreaks = new ArrayList();
            ArrayList vPageBreaks = new ArrayList();

            foreach (int col in this.vPageBreaks)
            {
                if (col >= container.Column + area.Width)
                    vPageBreaks.Add(col + dcol);
                else
                    vPageBreaks.Add(col);
            }
            this.vPageBreaks = vPageBreaks;

            foreach (int row in this.hPageBreaks)
            {
                if (row >= container.Row + area.Height)
                    hPageBreaks.Add(row + drow);
                else
                    hPageBreaks.Add(row);
            }
            this.hPageBreaks = hPageBreaks;
        }

        /// <summary>
        /// The first pass moves cells after the sub area's template edge. The second pass takes
        /// cells that still lie inside the container's band and places them after the container,
        /// keeping their distance from the template edge: new row = container.Row +
        /// container.Height + (cell.Row - container.Row - template height).
        /// </summary>
        private void ShiftCells(ResultContainer container, ushort drow, ushort dcol)
        {
            TemplateArea templateArea = container.TemplateArea;

            foreach (CellRecord cell in contents)
            {
                if (cell.Row >= container.Row + templateArea.Height)
                    cell.Row += drow;
                if (cell.Column >= container.Column + templateArea.Width)
                    cell.Column += dcol;
            }
            foreach (CellRecord cell in contents)
            {
                if (cell.Row >= container.Row + templateArea.Height &&
                    cell.Row < container.Row + container.Height &&
                    cell.Column >= container.Column &&
                    cell.Column < container.Column + templateArea.Width)
                {
                    cell.Row = (ushort)(container.Row + container.Height + (cell.Row - container.Row) - templateArea.Height);
                }
                if (cell.Column >= container.Column + templateArea.Width &&
                    cell.Column < container.Column + container.Width &&
                    cell.Row >= container.Row &&
                    cell.Row < container.Row + templateArea.Height)
                {
                    cell.Column = (ushort)(container.Column + container.Width + (cell.Column - container.Column) - templateArea.Width);
                }
            }
        }

        private void DefineDrowAndDcol(ResultContainer container, out ushort drow, out ushort dcol)
        {
            TemplateArea area = container.TemplateArea;

            // extraHeight counts the template rows of this area that follow the sub area.
            // remainHeight counts the rows of this result area that follow the container. Only the
            // shortfall is added; a negative difference gives zero.
            int extraHeight = this.TemplateArea.Row + this.TemplateArea.Height - (area.Row + area.Height);
            int remainHeight = this.Row + this.Height - (container.Row + container.Height);

            // Example: this template covers rows 0-9 and the sub area rows 2-4, so extraHeight is
            // 5. This area is at row 20 with height 10, and the container at row 22 with height 9,
            // so remainHeight is 30 - 31 = -1. That gives drow = 6, and the area grows to 16 rows.
            if (extraHeight - remainHeight < 0)
                drow = 0;
            else
                drow = (ushort)(extraHeight - remainHeight);

            int extraWidth = this.TemplateArea.Column + this.TemplateArea.Width - (area.Column + area.Width);
            int remainWidth = this.Column + this.Width - (container.Column + container.Width);

            if (extraWidth - remainWidth < 0)
                dcol = 0;
            else
                dcol = (ushort)(extraWidth - remainWidth);
        }

        /// <summary>
        /// Chart formulas are widened over the cells the container covers beyond one template-sized
        /// copy, in the template's direction.
        /// </summary>
        private void UpdateAiFormulas(ResultContainer container, int drow, int dcol)
        {
            TemplateArea templateArea = container.TemplateArea;
            CellReference area;
            area = new CellReference();
            area.Cell1 = new CellReference.Cell(container.Column, container.Row);
           
            ShiftDirection direction;
            if (templateArea.Direction == Direction.Horizontal)
            {
                area.Cell2 = new CellReference.Cell(container.Column + container.Width - 1 - templateArea.Width, container.Row + container.Height - 1);
                direction = ShiftDirection.Right;
            }
            else
            {
                area.Cell2 = new CellReference.Cell(container.Column + container.Width - 1, container.Row + container.Height - 1 - templateArea.Height);
                direction = ShiftDirection.Down;
            }

            foreach (FormulaImplementation formula in AiFormulas)
            {
                formula.Insert3d(area, direction, true, this.Worksheet.ExternalSheet);
            }
        }

        /// <summary>
        /// For a formula cell, builds the band of inserted rows (vertical) or columns (horizontal)
        /// that starts at the container, so the formula can widen any reference that spans it.
        /// </summary>
        private void UpdateAreaFormula(ResultContainer container, FormulaRecord cell, int drow, int dcol)
        {
            TemplateArea area = container.TemplateArea;

            CellReference reference;
            ShiftDirection direction;

            reference = new CellReference();
            if (area.Direction == Direction.Horizontal)
            {
                // Nothing changes when no columns or rows were added in the template's direction.
                if (dcol == 0)
                    return;

                reference.Cell1 = new CellReference.Cell(container.Column, this.Row);
                reference.Cell2 = new CellReference.Cell(container.Column + dcol - 1, this.Row + Height - 1);

                if (cell.Row >= container.Row + container.Height)
                {
                    cell.Formula.ShiftReferences(container.Height - area.Height, ShiftDirection.Right);
                    if (cell.Formula.ContainsSheet3d(this.Worksheet.ExternalSheet))
                        cell.Formula.ShiftReferences3d(container.Height - area.Height, ShiftDirection.Right, this.Worksheet.ExternalSheet);
                }

                direction = ShiftDirection.Right;
            }
            else
            {
                if (drow == 0)
                    return;

                reference.Cell1 = new CellReference.Cell(Column, container.Row);
                reference.Cell2 = new CellReference.Cell(Column + Width - 1, container.Row + drow - 1);

                if (cell.Column >= container.Column + container.Width)
                {
                    cell.Formula.ShiftReferences(container.Width - area.Width, ShiftDirection.Down);
                    if (cell.Formula.ContainsSheet3d(this.Worksheet.ExternalSheet))
                        cell.Formula.ShiftReferences3d(container.Width - area.Width, ShiftDirection.Down, this.Worksheet.ExternalSheet);
                }

                direction = ShiftDirection.Down;
            }
            // Insert handles plain references; Insert3d is applied too when the formula refers to
            // this sheet through a 3D reference.
            cell.Formula.Insert(reference, direction, true);
            if (cell.Formula.ContainsSheet3d(this.Worksheet.ExternalSheet))
                cell.Formula.Insert3d(reference, direction, true, this.Worksheet.ExternalSheet);
        }

        /// <summary>
        /// Builds the same band as UpdateAiFormulas and passes it to
        /// context.Sheets.Insert3dFormulas with this worksheet.
        /// </summary>
        private void Update3dFormulas(ResultContainer container, int drow, int dcol)
        {
            TemplateArea area = container.TemplateArea;
            CellReference reference;
            reference = new CellReference();
            reference.Cell1 = new CellReference.Cell(container.Column, container.Row);
            ShiftDirection direction;

            if (area.Direction == Direction.Horizontal)
            {
                reference.Cell2 = new CellReference.Cell(container.Column + container.Width - 1 - area.Width, container.Row + container.Height - 1);
                direction = ShiftDirection.Right;
            }
            else
            {
                reference.Cell2 = new CellReference.Cell(container.Column + container.Width - 1, container.Row + container.Height - 1 - area.Height);
                direction = ShiftDirection.Down;
            }

            context.Sheets.Insert3dFormulas(reference, direction, true, this.Worksheet);
        }

        /// <summary>
        /// Uses the same band as UpdateAreaFormula and returns early in the same zero cases. Every
        /// conditional format of this area is then shifted against that band.
        /// </summary>
        private void UpdateConditionalFormats(ResultContainer container, int drow, int dcol)
        {
            TemplateArea area = container.TemplateArea;

            CellReference reference;
            ShiftDirection direction;

            reference = new CellReference();
            if (area.Direction == Direction.Horizontal)
            {
                if (dcol == 0)
                    return;

                reference.Cell1 = new CellReference.Cell(container.Column, this.Row);
                reference.Cell2 = new CellReference.Cell(container.Column + dcol - 1, this.Row + Height - 1);

                direction = ShiftDirection.Right;
            }
            else
            {
                if (drow == 0)
                    return;

                reference.Cell1 = new CellReference.Cell(Column, container.Row);
                reference.Cell2 = new CellReference.Cell(Column + Width - 1, container.Row + drow - 1);

                direction = ShiftDirection.Down;
            }
            foreach (DictionaryEntry de in ConditionalFormats)
            {
                ConditionalFormat format = ((ConditionalFormat)de.Value);

                format.Shift(reference, direction, this.Worksheet);
            }
        }

        /// <summary>
        /// Copies the template cells into this area, moving formula references by the same offset,
        /// then turns each field into a cell record or an image.
        /// </summary>
        private void ProcessRow()
        {
            foreach (CellRecord record in templateArea.Contents)
            {
                // Cloned so the template's records stay unchanged for the next copy.
                CellRecord newRecord = (CellRecord)record.Clone();
                newRecord.Row = (ushort)(record.Row - templateArea.Row + Row);
                newRecord.Column = (ushort)(record.Column - templateArea.Column + Column);

                if (newRecord is FormulaRecord)
                {
                    FormulaImplementation formulaImpl = ((FormulaRecord)newRecord).Formula;
                    formulaImpl.ShiftReferences(newRecord.Row - record.Row, ShiftDirection.Down);
                    formulaImpl.ShiftReferences(newRecord.Column - record.Column, ShiftDirection.Right);

                    // Formulas with a 3D reference to this sheet have their 3D part shifted too.
                    // Other formulas are added to Worksheet.Formulas3d.
                    if (formulaImpl.ContainsSheet3d(this.Worksheet.ExternalSheet))
                    {
                        formulaImpl.ShiftReferences3d(newRecord.Row - record.Row, ShiftDirection.Down, this.Worksheet.ExternalSheet);
                        formulaImpl.ShiftReferences3d(newRecord.Column - record.Column, ShiftDirection.Right, this.Worksheet.ExternalSheet);
                    }
                    else
                        Worksheet.Formulas3d.Add(formulaImpl);
                }

                contents.Add(newRecord);
            }

            foreach (Field field in Fields)
            {
                // Sheet-name fields produce no cell here.
                if (!field.IsSheetName)
                {
                    CellRecord newRecord = null;
                    // The record kind follows the field type. DBNull gives a blank, string a
                    // shared-string label, DateTime its OLE Automation date number, double and
                    // decimal a double, and int and short an integer. Any other type except byte[]
                    // throws NotSupportedException.
                    if (field.Value == DBNull.Value)
                        newRecord = new BlankRecord(field);
                    else if (field.Type == typeof(string))
                        newRecord = new LabelSstRecord(field, (string)field.Value);
                    else if (field.Type == typeof(DateTime))
                        newRecord = new NumberRecord(field, ((DateTime)field.Value).ToOADate());
                    else if (field.Type == typeof(double) || field.Type == typeof(decimal))
                        newRecord = new NumberRecord(field, Convert.ToDouble(field.Value, CultureInfo.InvariantCulture));
                    else if (field.Type == typeof(int) || field.Type == typeof(short))
                        newRecord = new NumberRecord(field, Convert.ToInt32(field.Value, CultureInfo.InvariantCulture));
                    else if (field.Type == typeof(byte[]))
                    {
                        // A byte array becomes an image shape anchored at the field's cell instead
                        // of a cell record.
                        ImageShape imageShape = new ImageShape((byte[])field.Value, parentContainer.TemplateArea.context.UniqueImages, true);
                        int mergeWidth = 1;
                        int mergeHeight = 1;

                        imageShape.FirstRow = (ushort)(field.Row - templateArea.Row + Row);
                        imageShape.FirstColumn = (ushort)(field.Column - templateArea.Column + Column);
                        // If a merge is anchored at that cell, its row count and column count
                        // replace the default offset of 1 used for LastRow and LastColumn.
                        foreach (DictionaryEntry de in MergedAreas)
                        {
                            CellAddress pos = (CellAddress)de.Key;
                            if (pos.Row == imageShape.FirstRow && pos.Column == imageShape.FirstColumn)
                            {
                                AreaAddress area = (AreaAddress)de.Value;
                                mergeWidth = area.LastRow - area.FirstRow + 1;
                                mergeHeight = area.LastColumn - area.FirstColumn + 1;
                            }
                        }

                        imageShape.LastRow = (ushort)(imageShape.FirstRow + mergeWidth);
                        imageShape.LastColumn = (ushort)(imageShape.FirstColumn + mergeHeight);

                        Shapes.Add(imageShape);
                        // Skips the record and page-break handling below, since an image has no
                        // cell record.
                        continue;
                    }
                    else
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("UnsupportedType"), field.Type.FullName));

                    newRecord.Row = (ushort)(field.Row - templateArea.Row + Row);
                    newRecord.Column = (ushort)(field.Column - templateArea.Column + Column);
                    contents.Add(newRecord);
                    // A page-break field records its column for horizontal templates and its row
                    // otherwise.
                    if (field.PageBreak)
                    {
                        if (this.TemplateArea.Direction == Direction.Horizontal)
                            this.VPageBreaks.Add((int)newRecord.Column);
                        else
                            this.HPageBreaks.Add((int)newRecord.Row);
                    }
                }
            }
        }

        private ArrayList hPageBreaks = new ArrayList();
        private ArrayList vPageBreaks = new ArrayList();
        /// <summary>
        /// Returns list with row indexes of horizontal page breaks
        /// </summary>
        public ArrayList HPageBreaks { get { return hPageBreaks; } }
        /// <summary>
        /// Returns list with column indexes of vertical page breaks
        /// </summary>
        public ArrayList VPageBreaks { get { return vPageBreaks; } }

        /// <summary>
        /// Replaces each cell's format index with the mask entry at its offset within this area.
        /// For example, a cell at Row + 1, Column + 2 takes xfs[1, 2].
        /// </summary>
        public void ApplyMask(TemplateArea.XfMap xfs)
        {
            foreach (CellRecord cell in contents)
                cell.Xf = (short)xfs[cell.Row - this.Row, cell.Column - this.Column];
        }

        private void LookupChildTable(ResultArea childArea)
        {
            TemplateArea childSource = childArea.TemplateArea;
            // Applies to a lookup child only. The child's sort columns are mapped back to parent
            // columns, and the parent's current values for them are read. The child's CurrentRow
            // is then set to the row its Lookup returns.
            if (childSource.DataSource.Index != this.TemplateArea.DataSource.Index)
            {
                // child is lookuper!
                SortProxy childDataSource = (SortProxy)childSource.DataSource;
                int columnCount = childSource.DataSource.RelatedColumns.Count;
                int[] parentColumns = new int[columnCount];
                for (int i = 0; i < columnCount; i++)
                    parentColumns[i] = GetKey(childDataSource.RelatedColumns, (int)childDataSource.SortedBy[i]);

                object[] parentValues = new object[columnCount];
                for (int i = 0; i < columnCount; i++)
                    parentValues[i] = templateArea.DataSource.GetValue(templateArea.DataSource[templateArea.DataSource.CurrentRow], parentColumns[i]);

                int childRow = childDataSource.Lookup(parentValues);
                childDataSource.CurrentRow = childRow;
            }
        }
        /// <summary>
        /// Reverse search in a parent-to-child column map. Returns the parent column mapped to the
        /// given child column, and throws ApplicationException when none matches.
        /// </summary>
        private int GetKey(Hashtable columns, int childColumnIndex)
        {
            foreach (DictionaryEntry entry in columns)
            {
                if (entry.Value.Equals(childColumnIndex))
                    return (int)entry.Key;
            }
            throw new ApplicationException();
        }
    }
}
