namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Which tag directory an EXIF property is written to.
    /// </summary>
    internal enum ExifDestination
    {
        TiffTags,
        ExifTags,
        GpsTags,
        InteropTags
    }
}
