namespace FarPoint.Win.Spread.DesignTime.DesignSurface
{
    /// <summary>
    /// Whether the sheet's code is being written or read back: the sheet's serializer sets the flag for that time and
    /// puts its former value back. Nothing in the sources reads it otherwise.
    /// </summary>
    internal static class LocalSupport
    {
        internal static bool ignoreLocalSupport;
    }
}
