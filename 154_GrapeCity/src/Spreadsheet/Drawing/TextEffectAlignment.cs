namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The alignment of a text effect (WordArt) shape's text. TextEffectFormat converts it to and from the
    /// first paragraph's TextAlign by plain casts, so the values are those of TextAlign.
    /// </summary>
    public enum TextEffectAlignment
    {
        Left = 1,
        Center = 2,
        Right = 3,
        Justified = 4,
        Distributed = 5,
        JustifiedLow = 8,
        ThaiDistributed = 9,
        Unspecified = 10,
    }
}
