using System.Collections;
using System.Drawing;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// The drawing layer of a sheet: its shapes from back to front, and the viewport (pane, its
    /// first and last cells, its offset in the control) that points are mapped against.
    /// </summary>
    public class SpreadShapesContainer : PSObject
    {
        private readonly SheetView sheet;

        public SpreadShapesContainer(SheetView sheet)
        {
            this.sheet = sheet;
        }

        public int Count => ContainedObjects.Count;

        /// <summary>Set while the designer renames sheets as it reads them back, so the shapes keep their places.</summary>
        public bool IgnoreUpdateShapeLocation { get; set; }

        public int RowPane { get; set; }

        public int ColumnPane { get; set; }

        /// <summary>The left of the viewport in the control, in pixels.</summary>
        public int XOffset { get; set; }

        /// <summary>The top of the viewport in the control, in pixels.</summary>
        public int YOffset { get; set; }

        public int LeftColumn { get; set; }

        public int TopRow { get; set; }

        public int RightColumn { get; set; }

        public int BottomRow { get; set; }

        /// <summary>Maps a point of the control to the sheet: from the viewport's offset to its first cell's place on the sheet.</summary>
        public Point AdjustPointForViewport(Point point)
        {
            int x = 0, y = 0;
            for (int c = 0; c < LeftColumn; c++)
                x += sheet.GetColumnWidth(c);
            for (int r = 0; r < TopRow; r++)
                y += sheet.GetRowHeight(r);
            return new Point(point.X - XOffset + x, point.Y - YOffset + y);
        }

        public void BringToFront(PSShape shape)
        {
            if (ContainedObjects.Contains(shape))
            {
                ContainedObjects.Remove(shape);
                ContainedObjects.Add(shape);
            }
        }

        public void SendToBack(PSShape shape)
        {
            if (ContainedObjects.Contains(shape))
            {
                ContainedObjects.Remove(shape);
                ContainedObjects.Insert(0, shape);
            }
        }

        /// <summary>Moves the shape one place to the front (no change for the front one).</summary>
        public void BringForward(PSShape shape)
        {
            int index = ContainedObjects.IndexOf(shape);
            if (index >= 0 && index < ContainedObjects.Count - 1)
            {
                ContainedObjects.RemoveAt(index);
                ContainedObjects.Insert(index + 1, shape);
            }
        }

        /// <summary>Moves the shape one place to the back (no change for the back one).</summary>
        public void SendBackward(PSShape shape)
        {
            int index = ContainedObjects.IndexOf(shape);
            if (index > 0)
            {
                ContainedObjects.RemoveAt(index);
                ContainedObjects.Insert(index - 1, shape);
            }
        }
    }
}
