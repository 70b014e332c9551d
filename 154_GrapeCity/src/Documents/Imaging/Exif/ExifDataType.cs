namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Data types of TIFF and Exif directory entries, by their type numbers.
    /// </summary>
    public enum ExifDataType
    {
        Unknown = 0,
        Byte = 1,
        Ascii = 2,
        Short = 3,
        Long = 4,
        Rational = 5,
        SByte = 6,
        Undefined = 7,
        SShort = 8,
        SLong = 9,
        SRational = 10,
        Float = 11,
        Double = 12
    }
}
