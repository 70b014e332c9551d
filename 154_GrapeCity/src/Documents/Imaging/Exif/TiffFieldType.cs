namespace GrapeCity.Documents.Imaging.Exif
{
    /// <summary>
    /// Field types of TIFF directory entries by type number (a is none); the letters follow the numbers.
    /// </summary>
    internal enum TiffFieldType
    {
        a = 0,
        b = 1,
        c = 2,
        d = 3,
        e = 4,
        f = 5,
        g = 6,
        h = 7,
        i = 8,
        j = 9,
        k = 10,
        l = 11,
        m = 12,
        n = 13,
        Short = d,
        // Other names of the members above, as their callers write them.
        Byte = b,
        Ascii = c,
        Long = e,
        Rational = f,
        SByte = g,
        Undefined = h,
        SShort = i,
        SLong = j,
        SRational = k,
        Float = l,
        Double = m,
        Ifd = n,
    }
}
