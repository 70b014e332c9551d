namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
    /// <summary>
    /// A border line style as the styles JSON stores it (its number is the value's position).
    /// </summary>
    internal enum BorderLineStyle2
    {
        Empty,
        Thin,
        Medium,
        Dashed,
        Dotted,
        Thick,
        Double,
        Hair,
        MediumDashed,
        DashDot,
        MediumDashDot,
        DashDotDot,
        MediumDashDotDot,
        SlantedDashDot,
    }
}
