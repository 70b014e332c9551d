namespace FarPoint.Win.Spread.DrawingSpace.Internal
{
    /// <summary>The shape a cell's note is shown in while it stays open on the sheet (a sticky note).</summary>
    public abstract class StickyNoteCommentBase : PSShape
    {
        /// <summary>The row of the cell whose note the shape shows.</summary>
        public int Row { get; set; }

        /// <summary>The column of the cell whose note the shape shows.</summary>
        public int Column { get; set; }

        /// <summary>The point of the cell the note's shape points at, in the sheet's pixels.</summary>
        public System.Drawing.Point AnchorPoint { get; set; }
    }
}
