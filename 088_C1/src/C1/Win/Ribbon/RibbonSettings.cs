namespace C1.Win.Ribbon
{
    /// <summary>
    /// Process-wide switches of the ribbon controls; written from their caller (the status bar asks whether it may
    /// draw its own size grip).
    /// </summary>
    internal static class RibbonSettings
    {
        internal static bool SizeGripEnabled { get; set; } = true;
    }
}
