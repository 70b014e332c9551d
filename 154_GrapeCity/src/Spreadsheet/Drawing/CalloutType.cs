namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The kind of a line callout: the number of its line segments. The values are those of the first
    /// callout family of AutoShapeType (Callout1..Callout3): AddCallout casts the kind to AutoShapeType,
    /// and CalloutFormat.Type reads it back as the shape's position in its family of three plus 105.
    /// </summary>
    public enum CalloutType
    {
        Callout1 = 105,
        Callout2 = 106,
        Callout3 = 107,
    }
}
