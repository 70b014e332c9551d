/*
 * Public wrappers over worksheet shapes and sheets that convert between 1-based row and column
 * numbers and the 0-based indices the implementation shapes store. Shapes holds one worksheet's
 * data and builds image or line shapes. Each new shape goes through AddShape, which sets its
 * anchor cells and in-cell offsets and adds it to the worksheet's shape list. Shape wraps one
 * implementation shape together with the Shapes that created it, so Delete routes back through
 * that collection. Sheet exposes a sheet's name, code name, type and windows.
 */
using System;
using System.Collections.Generic;

using ss = GrapeCity.SharpCells.Implementation;
using MS = GrapeCity.SharpCells.MSApi;
using System.Collections;

namespace GrapeCity.SharpCells
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class Shape
    {
        internal Implementation.Shape impl;
        /// <summary>
        /// The owning collection, kept so that Delete can go back through it.
        /// </summary>
        private readonly Shapes shapes;

        internal Shape(Implementation.Shape impl, Shapes shapes)
        {
            this.impl = impl;
            this.shapes = shapes;
        }

        /// <summary>
        /// first row index is 1
        /// </summary>
        public int FirstRow
        {
            // The getter adds 1 and the setter subtracts 1, so setting 1 stores index 0 and reads
            // back as 1; the other three anchor properties follow the same rule.
            get { return impl.FirstRow + 1; }
            set { impl.FirstRow = value - 1; }
        }

        /// <summary>
        /// last row index is 1
        /// </summary>
        public int LastRow
        {
            get { return impl.LastRow + 1; }
            set { impl.LastRow = value - 1; }
        }

        /// <summary>
        /// first column index is 1
        /// </summary>
        public int FirstColumn
        {
            get { return impl.FirstColumn + 1; }
            set { impl.FirstColumn = value - 1; }
        }

        /// <summary>
        /// last column index is 1
        /// </summary>
        public int LastColumn
        {
            get { return impl.LastColumn + 1; }
            set { impl.LastColumn = value - 1; }
        }

        public int LeftInCell
        {
            // In-cell offsets pass through unchanged, with no 1-based shift.
            get { return impl.LeftInCell; }
            set { impl.LeftInCell = value; }
        }

        public int RightInCell
        {
            get { return impl.RightInCell; }
            set { impl.RightInCell = value; }
        }

        public int TopInCell
        {
            get { return impl.TopInCell; }
            set { impl.TopInCell = value; }
        }

        public int BottomInCell
        {
            get { return impl.BottomInCell; }
            set { impl.BottomInCell = value; }
        }

        public void Delete()
        {
            // Removal is handed to the Shapes collection that created this wrapper.
            this.shapes.Remove(this);
        }
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class Shapes : IEnumerable
    {
        #region Fields
        private readonly GrapeCity.SharpCells.Implementation.WorksheetData ws;
        #endregion
        #region Constructor
        public Shapes(GrapeCity.SharpCells.Implementation.WorksheetData ws)
        {
            this.ws = ws;
        }
        #endregion

        #region IEnumrable Members
        public int Count
        {
            get { return this.ws.Shapes.Count; }
        }

        public Shape this[int index]
        {
            get
            {
                // The indexer is 1-based: index 1 reads element 0 of the worksheet's shape list.
                // Each read wraps that element in a new Shape tied to this collection.
                return new Shape((Implementation.Shape)this.ws.Shapes[index - 1], this);
            }
        }

        public Shape AddImage(byte[] imageData,
            int firstRow, int firstColumn, int lastRow, int lastColumn, bool autoSize = true)
        {
            // Converts the 1-based cell numbers to 0-based and sets all four in-cell offsets to 0;
            // firstRow 3 and firstColumn 2 become row index 2 and column index 1.
            return AddImage(imageData,
                firstRow - 1, 0, firstColumn - 1, 0, lastRow - 1, 0, lastColumn - 1, 0, autoSize);
        }

        /// <summary>
        /// Unlike the shorter overload, this one expects 0-based row and column indices, because
        /// they go to AddShape unchanged.
        /// </summary>
        public Shape AddImage(byte[] imageData,
            int firstRow, int leftInCell, int firstColumn, int topInCell, int lastRow, int rightInCell, int lastColumn, int botttomInCell, bool autoSize = true)
        {
            // The image is built against the workbook's UniqueImages, with autoSize passed
            // through.
            Implementation.ImageShape shape = new Implementation.ImageShape(imageData, this.ws.Workbook.UniqueImages, autoSize);
            return AddShape(shape, firstRow, leftInCell, firstColumn, topInCell, lastRow, rightInCell, lastColumn, botttomInCell);
        }

        public Shape AddLine(int colorIndex, int lineStyle, int lineCap, float lineWidth, bool flip, bool isVertical, bool isHorizontal,
            int firstRow, int firstColumn, int lastRow, int lastColumn, int compoundStyle = 0)
        {
            // Same 1-based to 0-based conversion as the short image overload, with zero in-cell
            // offsets.
            return AddLine(colorIndex, lineStyle, lineCap, lineWidth, flip, isVertical, isHorizontal,
                firstRow - 1, 0, firstColumn - 1, 0, lastRow - 1, 0, lastColumn - 1, 0, compoundStyle);
        }

        public Shape AddLine(int colorIndex, int lineStyle, int lineCap, float lineWidth, bool flip, bool isVertical, bool isHorizontal,
            int firstRow, int leftInCell, int firstColumn, int topInCell, int lastRow, int rightInCell, int lastColumn, int botttomInCell,
            int compoundStyle = 0)
        {
            Implementation.LineShape shape = new Implementation.LineShape(colorIndex, lineStyle, lineCap, lineWidth, flip, compoundStyle);
            // A horizontal line pulls the last row back by one and a vertical line pulls the last
            // column back by one. For example, a horizontal line given row indices 4 to 5 is
            // stored with last row 4. When both flags are true, both ends shrink.
            return AddShape(shape, firstRow, leftInCell, firstColumn, topInCell,
                lastRow - (isHorizontal ? 1 : 0), rightInCell,
                lastColumn - (isVertical ? 1 : 0), botttomInCell);
        }
        private Shape AddShape(Implementation.Shape shape, int firstRow, int leftInCell, int firstColumn, int topInCell,
            int lastRow, int rightInCell, int lastColumn, int botttomInCell)
        {
            // Copies the 0-based anchor and offsets as given, adds the shape to the worksheet's
            // list, and returns a wrapper bound to this collection.
            shape.FirstRow = firstRow;
            shape.LastRow = lastRow;
            shape.FirstColumn = firstColumn;
            shape.LastColumn = lastColumn;
            shape.LeftInCell = leftInCell;
            shape.TopInCell = topInCell;
            shape.RightInCell = rightInCell;
            shape.BottomInCell = botttomInCell;
            this.ws.Shapes.Add(shape);
            return new Shape(shape, this);
        }

        public void Remove(Shape shape)
        {
            throw new NotSupportedException();
        }

        public IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        private class Enumerator : IEnumerator
        {
            private readonly Shapes shapes;
            private readonly IEnumerator parentEnumerator;

            public Enumerator(Shapes shapes)
            {
                this.shapes = shapes;
                // The underlying enumerator is taken from the worksheet's shape list when this
                // enumerator is created. Current wraps each element in a new Shape bound to the
                // owning collection.
                this.parentEnumerator = shapes.ws.Shapes.GetEnumerator();
            }

            public void Reset()
            {
                this.parentEnumerator.Reset();
            }

            public object Current
            {
                get
                {
                    return new Shape((Implementation.Shape)this.parentEnumerator.Current, this.shapes);
                }
            }

            public bool MoveNext()
            {
                return this.parentEnumerator.MoveNext();
            }
        }
        #endregion
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class Sheet
    {
        #region Fields 
        internal ss.SheetData impl;
        #endregion
        #region Constructor
        internal Sheet(ss.SheetData impl)
        {
            this.impl = impl;
        }
        #endregion
        #region Properties
        public string Name
        {
            get { return impl.Name; }
            set { impl.Name = value; }
        }
        public string CodeName
        {
            get { return impl.CodeName; }
        }

        internal SheetType Type
        {
            get { return impl.Type; }
        }
        internal Windows Windows
        {
            // A new window view over the sheet data is built on every read.
            get { return new Windows(new MSApi.SheetWindows(this.impl)); }
        }
        #endregion
    }
}
