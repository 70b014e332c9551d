namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>How a shape prints in black and white (bwMode), in ST_BlackWhiteMode order: clr, auto, gray, ltGray, invGray, grayWhite, blackGray, blackWhite, black, white, hidden.</summary>
    public enum BlackWhiteMode : byte
    {
        Color,
        Automatic,
        Gray,
        LightGray,
        InverseGray,
        GrayWhite,
        BlackGray,
        BlackWhite,
        Black,
        White,
        Hidden,
    }
}
