namespace FarPoint.Win.Spread.DrawingSpace.Internal
{
    /// <summary>The shape a cell's note is shown in while it stays open on the sheet (a sticky note).</summary>
    public abstract class StickyNoteCommentBase : PSShape
    {
    }
}
