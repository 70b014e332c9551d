namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// Auto and AutoStartReverse are not angle units but orientation keywords carried in the same
    /// field.
    /// </summary>
    internal enum SvgAngleUnits
    {
        Unspecified = 0,
        Degrees = 1,
        Radians = 2,
        Gradians = 3,
        Auto = 4,
        AutoStartReverse = 5,
        // Other names of the members above, as their callers write them.
        Min = Auto,
    }
}
