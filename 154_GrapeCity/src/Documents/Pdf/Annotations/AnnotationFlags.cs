namespace GrapeCity.Documents.Pdf.Annotations
{
    /// <summary>
    /// Bits of an annotation's F entry.
    /// </summary>
    [System.Flags]
    public enum AnnotationFlags
    {
        None = 0,
        Invisible = 1,
        Hidden = 1 << 1,
        Print = 1 << 2,
        NoZoom = 1 << 3,
        NoRotate = 1 << 4,
        NoView = 1 << 5,
        ReadOnly = 1 << 6,
        Locked = 1 << 7,
        ToggleNoView = 1 << 8,
        LockedContents = 1 << 9
    }
}
