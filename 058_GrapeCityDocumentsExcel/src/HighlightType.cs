namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Specified the visual appearance of the annotation.
    /// </summary>
    internal enum HighlightType
    {
        /// <summary>
        /// The member names are lower case.
        /// </summary>
        circle,
        dogear,
        icon,
        // Added at the end for ColorMarker.ToJson, which leaves the position out for a None kind;
        // the kind is read and written by number and no other part numbers it, so 0-2 stay.
        None
    }
}
