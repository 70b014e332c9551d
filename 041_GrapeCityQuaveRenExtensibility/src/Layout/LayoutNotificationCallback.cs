namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Delegate for methods that are called from layout engine to report about it's process.
    /// </summary>
    /// <param name="state">Current stage of layout process.</param>
    /// <returns>True to continue layout, false to stop layout.</returns>
    public delegate bool LayoutNotificationCallback (LayoutState state);
}
