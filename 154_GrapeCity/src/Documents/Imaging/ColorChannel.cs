namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Values match the byte order of a pixel stored as B, G, R, A.
    /// </summary>
    public enum ColorChannel
    {
        Blue = 0,
        Green = 1,
        Red = 2,
        Alpha = 3,
        // Other names of the members above, as their callers write them.
        Unspecified = Blue,
    }
}
