using GrapeCity.Documents.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// A matrix structure.
    /// </summary>
    public class OMathMatrix : OMathStruct
    {
        #region private

        /// <summary>
        /// Every option is stored as a nullable so that an unset value can be told apart from one
        /// explicitly set to its default; the Has* properties and Clone rely on this.
        /// </summary>
        private OMathVerticalAlignment? _verticalAlignment;

        private OMathSpacingRule? _rowSpacingRule;
        private float? _rowSpacingMultiple;
        private float? _rowSpacingExactly;

        private OMathSpacingRule? _columnGapRule;

        private float? _columnGapMultiple;

        private float? _columnGapExactly;

        private float? _columnMinWidth;

        private bool? _hidePlaceholder;
        /// <summary>
        /// Rows is null until CreateChildren runs, so nothing may touch Rows before the matrix has
        /// been created or loaded.
        /// </summary>
        private OMathMatrixRowCollection _rows;

        private OMathMatrixColumnCollection _columns;
        #endregion

        internal OMathMatrix(Body body) : base(body)
        {
            // Columns is built in the constructor, but Rows only later in CreateChildren, because
            // the row collection needs the matrix range.
            Columns = new OMathMatrixColumnCollection(this);
        }

        /// <inheritdoc/>
        public override OMathStructType StructType
        {
            get { return OMathStructType.Matrix; }
        }

        /// <summary>
        /// Gets the rows of this matrix.
        /// </summary>
        public OMathMatrixRowCollection Rows
        {
            get => _rows;
            private set => _rows = value;
        }

        /// <summary>
        /// Gets the columns of this matrix.
        /// </summary>
        public OMathMatrixColumnCollection Columns
        {
            get => _columns;
            private set => _columns = value;
        }

        /// <summary>
        /// Gets the cell(<see cref="OMathElement"/>) at the specified position.
        /// </summary>
        /// <param name="rowIndex">The zero-based index of row at which this cell resides.</param>
        /// <param name="columnIndex">The zero-based index of column at which this cell resides.</param>
        public OMathElement Cell(int rowIndex, int columnIndex)
        {
            return Rows[rowIndex].Cells[columnIndex];
        }

        /// <summary>
        /// Gets or sets the vertical alignment of all cells in this matrix.<br/>
        /// The default value is <see cref="OMathVerticalAlignment.Center"/>
        /// </summary>
        public OMathVerticalAlignment VerticalAlignment
        {
            get => _verticalAlignment ?? OMathVerticalAlignment.Center;
            set => _verticalAlignment = value;
        }

        /// <summary>
        /// Gets or sets the space rule of each row in this matrix.<br/>
        /// The default value is <see cref="OMathSpacingRule.Single"/>
        /// </summary>
        public OMathSpacingRule RowSpacingRule
        {
            // An unset rule reads as the enum's zero value, which the summary gives as Single.
            get => _rowSpacingRule.GetValueOrDefault();
            set => _rowSpacingRule = value;
        }

        /// <summary>
        /// Gets or sets the spacing between the rows of this matrix.<br/>
        /// When <see cref="RowSpacingRule"/> is <see cref="OMathSpacingRule.Single"/>, <see cref="OMathSpacingRule.OneAndHalf"/>
        /// or <see cref="OMathSpacingRule.Double"/>, the value is 1, 1.5 or 2 and setting it has no effect.
        /// </summary>
        public float RowSpacing
        {
            // For the three fixed rules the value comes from the rule itself, and any stored value
            // is ignored; for example OneAndHalf always reads 1.5.
            get
            {
                switch (RowSpacingRule)
                {
                    case OMathSpacingRule.Single: return 1;
                    case OMathSpacingRule.OneAndHalf: return 1.5f;
                    case OMathSpacingRule.Double: return 2f;
                    // An Exactly rule with no stored value reads 0.
                    case OMathSpacingRule.Exactly: return _rowSpacingExactly.GetValueOrDefault();
                    // Every rule other than the four above reads the stored multiple value, 0 if
                    // none was set.
                    default: return _rowSpacingMultiple.GetValueOrDefault();
                }
            }
            // The rule has to be set before the value, because the value is validated and stored
            // against the current rule; with a fixed rule the value is silently dropped.
            set
            {
                switch (RowSpacingRule)
                {
                    case OMathSpacingRule.Exactly:
                        // Exactly values are limited to the range 0..1584, while Multiple values
                        // are limited to 0..132.
                        if (value < 0 || value > 1584)
                            throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message032, 0f, 1584f));
                        // Exactly and Multiple values are kept in separate fields, so switching
                        // the rule back brings back the earlier value of that rule.
                        _rowSpacingExactly = value;
                        break;
                    case OMathSpacingRule.Multiple:
                        if (value < 0 || value > 132)
                            throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message032, 0f, 132f));
                        _rowSpacingMultiple = value;
                        break;
                    default: break; //nothing
                }
            }
        }

        /// <summary>
        /// Gets or sets the space rule of each column in this matrix.<br/>
        /// The default value is <see cref="OMathSpacingRule.Single"/>
        /// </summary>
        public OMathSpacingRule ColumnGapRule
        {
            get => _columnGapRule.GetValueOrDefault();
            set => _columnGapRule = value;
        }

        /// <summary>
        /// Gets or sets the gap between the columns of this matrix.<br/>
        /// When <see cref="ColumnGapRule"/> is <see cref="OMathSpacingRule.Single"/>, <see cref="OMathSpacingRule.OneAndHalf"/>
        /// or <see cref="OMathSpacingRule.Double"/>, the value is 1, 1.5 or 2 and setting it has no effect.
        /// </summary>
        public float ColumnGap
        {
            get
            {
                switch (ColumnGapRule)
                {
                    case OMathSpacingRule.Single: return 1f;
                    case OMathSpacingRule.OneAndHalf: return 1.5f;
                    case OMathSpacingRule.Double: return 2f;
                    case OMathSpacingRule.Exactly: return _columnGapExactly.GetValueOrDefault();
                    default: return _columnGapMultiple.GetValueOrDefault();
                }
            }
            // Same rules as RowSpacing: set ColumnGapRule first, since a value given under a fixed
            // rule is discarded.
            set
            {
                switch (ColumnGapRule)
                {
                    case OMathSpacingRule.Exactly:
                        if (value < 0 || value > 1584)
                            throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message032, 0f, 1584f));
                        _columnGapExactly = value;
                        break;
                    case OMathSpacingRule.Multiple:
                        if (value < 0 || value > 132)
                            throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message032, 0f, 132f));
                        _columnGapMultiple = value;
                        break;
                    default: break; //nothing
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum width of each column in this matrix in points.<br/>
        /// The default is 0.
        /// </summary>
        public float ColumnMinWidth
        {
            get => _columnMinWidth.GetValueOrDefault();
            set
            {
                // The bound is the same 0..1584 range used for Exactly spacing.
                if (value < 0 || value > 1584)
                    throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message032, 0f, 1584f));
                _columnMinWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the empty element should be hidden in this matrix.<br/>
        /// The default is <see langword="false"/>
        /// </summary>
        public bool HidePlaceholder
        {
            get => _hidePlaceholder.GetValueOrDefault();
            set => _hidePlaceholder = value;
        }

        /// <summary>
        /// This is called on creation and by Clone; it only builds the row collection and adds no
        /// rows.
        /// </summary>
        internal override void CreateChildren()
        {
            Rows = new OMathMatrixRowCollection(this);
        }

        #region internal
        /// <summary>
        /// This normalises a loaded matrix into a rectangle. Every row is padded with empty cells
        /// up to the widest row, and the column list is resized to match.
        /// </summary>
        internal new void FindAncestor()
        {
            // The widest row decides the column count; for example rows of 2, 3 and 1 cells give 3
            // columns, and 1 cell is added to the first row and 2 to the last.
            var maxCell = 0;//最长的行有多少个单元格
            var rowAndCount = new List<(OMathMatrixRow, int)>();
            foreach (var r in Rows)
            {
                var cellCount = 0;
                // Cells are counted by walking the children, because the row Cells collection is
                // not used at this point.
                foreach (var _ in r.Children.Cast<OMathElement>())
                    cellCount++;

                rowAndCount.Add((r, cellCount));
                maxCell = Math.Max(maxCell, cellCount);//找到最长
            }

            // Padding is done in a second pass, after the width of the widest row is known.
            for (int i = 0; i < rowAndCount.Count; i++)
            {
                var cellCount = rowAndCount[i].Item2;
                if (cellCount < maxCell)//不足的补空单元格
                {
                    for (int leftCell = cellCount; leftCell < maxCell; leftCell++)
                        new OMathElement(ParentBody, OMathElementType.Cell, false, 0)
                            .Insert(rowAndCount[i].Item1, InsertLocation.End, false, false);
                }
            }

            // Column objects carry only alignment and hold no cells, so the internal methods here
            // change only the list and never touch the rows.
            if (maxCell > Columns.Count)//列数量不足，增加
            {
                for (int i = Columns.Count; i < maxCell; i++)
                    Columns.AppendColumn(new OMathMatrixColumn(this));
            }
            else if (maxCell < Columns.Count)//反之，删除
            {
                // Columns are removed from the end backwards so that each index stays valid while
                // removing. With no rows, maxCell is 0 and every column is removed.
                for (int i = Columns.Count - 1; i >= maxCell; i--)
                    Columns.RemoveColumnAt(i);
            }
        }

        internal bool HasVerticalAlignment => _verticalAlignment.HasValue;

        internal bool HasRowSpacingRule => _rowSpacingRule.HasValue;

        /// <summary>
        /// This is true if either spacing variant was ever stored, whatever the current rule is.
        /// </summary>
        internal bool HasRowSpacing => _rowSpacingMultiple.HasValue || _rowSpacingExactly.HasValue;

        internal bool HasColumnGapRule => _columnGapRule.HasValue;

        internal bool HasColumnGap => _columnGapExactly.HasValue || _columnGapMultiple.HasValue;

        internal bool HasColumnMinWidth => _columnMinWidth.HasValue;

        internal bool HasHidePlaceholder => _hidePlaceholder.HasValue;

        internal override void LoadChildren()
        {
            FindAncestor();
        }

        /// <summary>
        /// Only options that were explicitly set are copied, so the clone keeps the same set or
        /// unset state. The rows themselves are not copied here.
        /// </summary>
        internal override ContentObject Clone(Body body)
        {
            var m = new OMathMatrix(body);
            if (HasColumnGapRule)
                m._columnGapRule = _columnGapRule;
            if (HasColumnMinWidth)
                m._columnMinWidth = _columnMinWidth;
            if (HasHidePlaceholder)
                m._hidePlaceholder = _hidePlaceholder;
            if (HasVerticalAlignment)
                m._verticalAlignment = _verticalAlignment;
            if (HasRowSpacingRule)
                m._rowSpacingRule = _rowSpacingRule;
            if (_rowSpacingMultiple.HasValue)
                m._rowSpacingMultiple = _rowSpacingMultiple;
            if (_rowSpacingExactly.HasValue)
                m._rowSpacingExactly = _rowSpacingExactly;
            if (_columnGapMultiple.HasValue)
                m._columnGapMultiple = _columnGapMultiple;
            if (_columnGapExactly.HasValue)
                m._columnGapExactly = _columnGapExactly;

            // The clone gets an empty row collection that is bound to its own range.
            m.CreateChildren();
            return m;
        }
        #endregion
    }

    /// <summary>
    /// Collection of <see cref="OMathMatrixColumn"/>
    /// </summary>
    public class OMathMatrixColumnCollection : IReadOnlyList<OMathMatrixColumn>
    {
        #region private field
        private readonly OMathMatrix _matrix;
        private readonly List<OMathMatrixColumn> _cols = new List<OMathMatrixColumn>();
        #endregion

        #region ctor
        internal OMathMatrixColumnCollection(OMathMatrix matrix)
        {
            _matrix = matrix;
        }
        #endregion

        #region public member
        /// <inheritdoc/>
        public OMathMatrixColumn this[int index] { get => _cols[index]; }

        /// <inheritdoc/>
        public int Count { get => _cols.Count; }

        /// <inheritdoc/>
        public IEnumerator<OMathMatrixColumn> GetEnumerator()
        {
            return _cols.GetEnumerator();
        }
        #endregion

        #region IEnumerable impl
        /// <inheritdoc/>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _cols.GetEnumerator();
        }
        #endregion

        #region add/insert/remove member
        /// <summary>
        /// Adds a <see cref="OMathMatrixColumn"/>.
        /// </summary>
        /// <returns>A new <see cref="OMathMatrixColumn"/></returns>
        public OMathMatrixColumn Add()
        {
            // An empty array leaves every new cell without text.
            return Add(new string[0]);
        }

        /// <inheritdoc cref="Add()"/>
        /// <param name="cellsText">The text of cells to be added.</param>
        public OMathMatrixColumn Add(string[] cellsText)
        {
            // This starts at -1 because it is incremented before use, so the first row takes
            // cellsText[0].
            int i = -1;
            var column = new OMathMatrixColumn(_matrix);
            // The column is recorded before the cells are added, so every row gains one cell and
            // stays aligned with Columns.
            _cols.Add(column);
            foreach (var row in _matrix.Rows)
            {
                i++;
                string text = null;
                // A null or short array leaves the remaining cells empty; extra entries are
                // ignored.
                if (cellsText != null && i < cellsText.Length)
                    text = cellsText[i];
                row.Cells.AddCell(text, row);
            }
            return column;
        }

        /// <inheritdoc cref="Add()"/>
        /// <param name="cellsValue">The value of cells to be added.</param>
        public OMathMatrixColumn Add(int?[] cellsValue)
        {
            int i = -1;
            var column = new OMathMatrixColumn(_matrix);
            _cols.Add(column);
            foreach (var row in _matrix.Rows)
            {
                i++;
                int? value = null;
                if (cellsValue != null && i < cellsValue.Length)
                    value = cellsValue[i];
                // A null entry gives an empty cell; other values are written as their default
                // ToString text.
                row.Cells.AddCell(value.HasValue ? value.Value.ToString() : null, row);
            }
            return column;
        }

        /// <summary>
        /// Inserts a <see cref="OMathMatrixColumn"/> at the specified index.
        /// </summary>
        /// <param name="index">The index at which the column is inseted.</param>
        /// <returns>A new <see cref="OMathMatrixColumn"/></returns>
        public OMathMatrixColumn Insert(int index)
        {
            return Insert(new string[0], index);
        }

        /// <inheritdoc cref="Insert(int)"/>
        /// <param name="cellsText">The text of cells to be inserted.</param>
        public OMathMatrixColumn Insert(string[] cellsText, int index)
        {
            // An insert at the end is handed to Add, so the row cells are appended rather than
            // inserted at an index one past the end.
            if (index == Count)
                return Add(cellsText);

            int i = -1;
            var column = new OMathMatrixColumn(_matrix);
            _cols.Insert(index, column);
            foreach (var row in _matrix.Rows)
            {
                i++;
                string text = null;
                if (cellsText != null && i < cellsText.Length)
                    text = cellsText[i];
                row.Cells.InsertCell(text, index, row);
            }
            return column;
        }

        /// <inheritdoc cref="Insert(int)"/>
        /// <param name="cellsValue">The value of cells to be inserted.</param>
        public OMathMatrixColumn Insert(int?[] cellsValue, int index)
        {
            if (index == Count)
                return Add(cellsValue);

            int i = -1;
            var column = new OMathMatrixColumn(_matrix);
            _cols.Insert(index, column);
            foreach (var row in _matrix.Rows)
            {
                i++;
                int? value = null;
                if (cellsValue != null && i < cellsValue.Length)
                    value = cellsValue[i];
                row.Cells.InsertCell(value.HasValue ? value.Value.ToString() : null, index, row);
            }
            return column;
        }

        /// <summary>
        /// Removes the <see cref="OMathMatrixColumn"/> at the specified index from this collection.
        /// </summary>
        /// <param name="index">The index of the column to be removed.</param>
        public void RemoveAt(int index)
        {
            // The column is dropped from the list first, and then the cell at the same index is
            // removed from every row, which keeps rows and columns in step.
            _cols.RemoveAt(index);
            foreach (var row in _matrix.Rows)
                row.Cells[index].Remove(true);
        }

        /// <summary>
        /// Removes the specified <see cref="OMathMatrixColumn"/> from this collection.
        /// </summary>
        /// <param name="item">The column to be removed.</param>
        public bool Remove(OMathMatrixColumn item)
        {
            var index = IndexOf(item);
            if (index == -1)
                return false;
            RemoveAt(index);
            return true;
        }

        /// <inheritdoc />
        public int IndexOf(OMathMatrixColumn item)
        {
            return _cols.IndexOf(item);
        }

        /// <summary>
        /// AppendColumn and RemoveColumnAt change only the list and leave the rows alone; they are
        /// used when the rows already have the right cells, as in FindAncestor.
        /// </summary>
        internal void AppendColumn(OMathMatrixColumn col)
        {
            _cols.Add(col);
        }
        internal void RemoveColumnAt(int index)
        {
            _cols.RemoveAt(index);
        }

        #endregion
    }

    /// <summary>
    /// Represents a column of <see cref="OMathMatrix"/>
    /// </summary>
    public class OMathMatrixColumn
    {
        private OMathHorizontalAlignment? _horizontalAlignment;
        private readonly OMathMatrix _matrix;

        internal OMathMatrixColumn(OMathMatrix matrix)
        {
            _matrix = matrix;
        }

        /// <summary>
        /// Gets the <see cref="OMath" /> to which this struct belongs.
        /// </summary>
        public OMath ParentOMath
        {
            // This is resolved through the parent matrix, since a column is not itself part of the
            // content tree.
            get => ParentMatrix.FindAncestor<OMath>();
        }

        /// <summary>
        /// Gets the <see cref="OMathMatrix"/> to which this column belongs.
        /// </summary>
        public OMathMatrix ParentMatrix
        {
            get { return _matrix; }
        }

        /// <summary>
        /// Gets the cells of this column.
        /// </summary>
        public OMathElement[] Cells
        {
            get
            {
                // The cells are found on demand from the column's current position, so the result
                // follows later inserts and removals. A column that has been removed gets index -1
                // here.
                int colIndex = ParentMatrix.Columns.IndexOf(this);

                List<OMathElement> cells = new List<OMathElement>();
                foreach (var r in ParentMatrix.Rows)
                {
                    cells.Add(r.Cells[colIndex]);
                }

                return cells.ToArray();
            }
        }


        /// <summary>
        /// Gets or sets the horizontal alignment of all cells in this column.<br/>
        /// The default value is <see cref="OMathHorizontalAlignment.Center"/>
        /// </summary>
        public OMathHorizontalAlignment HorizontalAlignment
        {
            get => _horizontalAlignment ?? OMathHorizontalAlignment.Center;
            set => _horizontalAlignment = value;
        }

        internal bool HasHorizontalAlignment => _horizontalAlignment.HasValue;
    }

}
