using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a row of <see cref="OMathMatrix"/>.
    /// </summary>
    public class OMathMatrixRow : ContentObject, IBrowsable<OMathMatrixRow>
    {
        private OMathElementCollection _cells;
        /// <summary>
        /// A row holds only its cells; its neighbours and parent are found from its position in the
        /// body.
        /// </summary>
        internal OMathMatrixRow(Body body) : base(body)
        {
        }

        /// <summary>
        /// Gets the previous row in the matrix, or <see langword="null"/> if the current object is the first row.
        /// </summary>
        public OMathMatrixRow Previous
        {
            get => ParentBody.findPreviousContentByDoubleLinkedList<OMathMatrixRow>(Start, null, MarkerType.Start);
        }

        /// <summary>
        /// Gets the next row in the matrix, or <see langword="null"/> if the current object is the last row.
        /// </summary>
        public OMathMatrixRow Next
        {
            get => ParentBody.findNextContentByDoubleLinkedList<OMathMatrixRow>(Start, null, MarkerType.Start);
        }

        /// <summary>
        /// Gets the <see cref="OMath" /> to which this object belongs.
        /// </summary>
        public OMath ParentOMath
        {
            get => this.FindAncestor<OMath>();
        }

        /// <summary>
        /// Gets the <see cref="OMathMatrix"/> to which the current row belongs if one exists.
        /// </summary>
        public OMathMatrix ParentMatrix
        {
            // This is null when the row's parent content is not a matrix.
            get => ParentContent as OMathMatrix;
        }

        public OMathElementCollection Cells
        {
            get
            {
                // The cell collection is created lazily on first access and then reused.
                if (_cells == null)
                    _cells = new OMathElementCollection(this);
                return _cells;
            }
        }

        internal override ContentKind ContentKind => ContentKind.MatrixRow;

        internal override bool IsSplittable => false;

        internal override ContentObject Split2()
        {
            return this;
        }

        internal override ContentCategory ParentRelation => ContentCategory.Container;

        /// <summary>
        /// The cells are removed before the row itself; ToArray takes a snapshot so that removing
        /// them does not change the sequence being walked.
        /// </summary>
        internal override void Remove(bool removeContent)
        {
            foreach (var c in Cells.ToArray())
                c.Remove(true);
            base.Remove(removeContent);
        }

        static readonly Type[] s_parentTypes = new Type[] { typeof(OMathMatrix) };

        internal override Type[] AllowedParentTypes => s_parentTypes;

        /// <summary>
        /// Only an empty row is produced; the cells are not part of the clone.
        /// </summary>
        internal override ContentObject Clone(Body body)
        {
            return new OMathMatrixRow(body);
        }
    }

    /// <summary>
    /// Collection of <see cref="OMathMatrixRow"/>
    /// </summary>
    public class OMathMatrixRowCollection : ContentObjectCollection<OMathMatrixRow>
    {
        internal OMathMatrixRowCollection(RangeBase range) : base(range)
        {
        }

        internal OMathMatrixRowCollection(RangeBase range, Func<ContentSource<OMathMatrixRow>> func) : base(range, func)
        {
        }

        readonly OMathMatrix _group;
        /// <summary>
        /// This constructor remembers the matrix, so that CreateCursor can list its rows directly
        /// rather than scanning a range.
        /// </summary>
        internal OMathMatrixRowCollection(OMathMatrix group) : base(group.GetRange())
        {
            _group = group;
        }


        /// <summary>
        /// Adds a new <see cref="OMathMatrixRow"/> at the end of the matrix.
        /// </summary>
        public OMathMatrixRow Add()
        {
            return Add(new string[0]);
        }

        /// <inheritdoc cref="Add()"/>
        public OMathMatrixRow Add(string[] cellsText)
        {
            return Insert(cellsText, InsertLocation.End);
        }

        /// <inheritdoc cref="Add()"/>
        public OMathMatrixRow Add(int?[] cellsValue)
        {
            return Insert(cellsValue, InsertLocation.End);
        }
        /// <summary>
        /// Inserts an empty <see cref="OMathMatrixRow"/> at the specified location.
        /// </summary>
        /// <param name="location">The <see cref="Word.InsertLocation"/> of insertion using.</param>
        /// <returns>A new <see cref="OMathMatrixRow"/></returns>
        public OMathMatrixRow Insert(InsertLocation location)
        {
            return Insert(new string[0], location);
        }
        /// <inheritdoc cref="Insert(InsertLocation)"/>
        /// <param name="cellsText">The texts of cells to be inserted.</param>
        public OMathMatrixRow Insert(string[] cellsText, InsertLocation location)
        {
            var r = new OMathMatrixRow(Range.OwnerBody);
            // The row must be inserted first, because ParentMatrix, and so the column count, is
            // only known once it has a parent.
            r = Insert4(r, location);
            // The new row gets exactly one cell per existing column; extra texts are ignored and
            // missing ones give empty cells.
            for (var i = 0; i < r.ParentMatrix.Columns.Count; i++)
            {
                string text = null;
                if (cellsText != null && i < cellsText.Length)
                    text = cellsText[i];
                r.Cells.AddCell(text, r);
            }
            return r;
        }

        /// <inheritdoc cref="Insert(InsertLocation)"/>
        /// <param name="cellsValue">The values of cells to be added.</param>
        public OMathMatrixRow Insert(int?[] cellsValue, InsertLocation location)
        {
            var r = new OMathMatrixRow(Range.OwnerBody);
            r = Insert4(r, location);
            for (var i = 0; i < r.ParentMatrix.Columns.Count; i++)
            {
                int? value = null;
                if (cellsValue != null && i < cellsValue.Length)
                    value = cellsValue[i];
                r.Cells.AddCell(value.HasValue ? value.Value.ToString() : null, r);
            }
            return r;
        }

        /// <summary>
        /// The cursor source is chosen in order of preference: an injected factory, then the owning
        /// matrix, then a plain range scan.
        /// </summary>
        internal override ContentSource<OMathMatrixRow> CreateCursor()
        {
            if (rangeFactory != null)
                return rangeFactory();
            else if (_group != null)
                return new ContentEnumerator<OMathMatrixRow>(_group);
            else
                return new RangeObjectEnumerator<OMathMatrixRow>(Range);
        }

        internal bool TryInsert(InsertLocation location, out Exception error)
        {
            return TryInsert(new OMathMatrixRow(Range.OwnerBody), location, out error);
        }
    }
}
