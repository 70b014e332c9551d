namespace FarPoint.Win.Spread
{
    /// <summary>Where a keyboard move goes from a cell: one step each way, or to the first/last item.</summary>
    public enum NavigationDirection { Left, Right, Up, Down, PageUp, PageDown }
}
