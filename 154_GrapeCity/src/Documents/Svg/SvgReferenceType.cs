namespace GrapeCity.Documents.Svg
{
    public enum SvgReferenceType
    {
        None = 0,
        ID = 1,
        Bitmap = 2,
        Svg = 3,
        Uri = 4,
        // Other names of the members above, as their callers write them.
        Empty = None,
        Internal = None,
        Local = None,
    }
}
