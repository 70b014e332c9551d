namespace GrapeCity.Spreadsheet.Win
{
    internal static class StyleUtils
    {
        /// <summary>True when the font sets nothing; its colour counts only with checkColor.</summary>
        internal static bool IsEmptyFont(ref Font font, bool checkColor)
        {
            FontAttributes attributes = font._attributes & FontAttributes.All;
            if (!checkColor)
                attributes &= ~FontAttributes.Color;
            return attributes == FontAttributes.None;
        }

        /// <summary>The style data a composition starts from: nothing set (the workbook's layers are composed onto it).</summary>
        internal static StyleData GetEmptyStyleData(Workbook workbook)
        {
            return StyleData.Empty;
        }

        /// <summary>The font in the colour.</summary>
        internal static Font CreateFontWithColor(ref Font font, Color color)
        {
            return new Font(font, color);
        }
    }
}
