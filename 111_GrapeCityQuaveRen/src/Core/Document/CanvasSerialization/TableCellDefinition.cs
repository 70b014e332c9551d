/*
 * Represents one vertical line of a table grid as a node in a doubly linked chain through PrevLine
 * and NextLine. Each line holds its bounds and the cells found to its left and right. The two cell
 * lists are created only when their properties are first read, so code that reads the fields
 * directly must allow for null. Reset empties a line so it can be reused and keeps the lists
 * allocated. Dispose drops the lists and links and marks the object so that later calls do
 * nothing. VerticalLineList is a list of these lines built with an initial capacity.
 */
using System;
using System.Collections;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
    internal sealed class VerticalLine : IDisposable
    {
        #region Fields (6) 

        /// <summary>
        /// Set once the dispose work has run, so a second Dispose call skips the cleanup.
        /// </summary>
        bool isDispose = false;
        RectangleF bounds;
        ArrayList leftCells;
        VerticalLine nextLine;
        VerticalLine prevLine;
        ArrayList rightCells;
        #endregion Fields 

        #region Constructors (1) 

        public VerticalLine()
        {
        }
        #endregion Constructors 

        #region Properties (5) 

        public ArrayList LeftCells
        {
            get
            {
                if (leftCells == null)
                {
                    // ToString and Reset check the field, not this property, so a list that was
                    // never read counts as empty there and is not created by them.
                    leftCells = new ArrayList();
                }
                return leftCells;
            }
        }

        public ArrayList RightCells
        {
            get
            {
                if (rightCells == null)
                {
                    rightCells = new ArrayList();
                }
                return rightCells;
            }
        }

        public RectangleF Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
            }
        }

        public VerticalLine PrevLine
        {
            get { return prevLine; }
            set { prevLine = value; }
        }

        public VerticalLine NextLine
        {
            get { return nextLine; }
            set { nextLine = value; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!isDispose)
                {
                    if (leftCells != null)
                    {
                        leftCells.Clear();
                        leftCells = null;
                    }
                    if (rightCells != null)
                    {
                        rightCells.Clear();
                        rightCells = null;
                    }
                    // Only this line's own links are cleared; a neighbour's PrevLine or NextLine
                    // that points here is left unchanged.
                    prevLine = null;
                    nextLine = null;
                    isDispose = true;
                }
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Unlike Dispose, the lists stay allocated and isDispose is untouched, so the same line
        /// can be filled again.
        /// </summary>
        public void Reset()
        {
            if (leftCells != null)
                leftCells.Clear();
            if (rightCells != null)
                rightCells.Clear();
            bounds = RectangleF.Empty;
            prevLine = null;
            nextLine = null;
        }
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat("\tVertical Line, Bounds {0}\r\n", bounds);

            if (leftCells != null)
                sb.AppendFormat("\tLeft Cells Count: {0}\r\n", leftCells.Count);
            if (rightCells != null)
                sb.AppendFormat("\tRight Cells Count: {0}\r\n", rightCells.Count);

            return sb.ToString();
        }
        #endregion Methods
    }
    internal class VerticalLineList : DebugList<VerticalLine>
    {
        public VerticalLineList(int capacity)
            : base(capacity)
        { }
    }
}
