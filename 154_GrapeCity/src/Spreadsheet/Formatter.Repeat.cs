namespace GrapeCity.Spreadsheet
{
    partial class Formatter
    {
        /// <summary>
        /// Resolves the fill marker ('\a') a section wrote for its *x repeat code: the marker
        /// becomes the fill character once and its position is kept as the result's RepeatIndex,
        /// where the cell renderer repeats the character to fill the cell.
        /// </summary>
        private static void ProcessRepeatCharacter(ref FormatResult result)
        {
            string text = result._unformattedText;
            int index = text == null ? -1 : text.IndexOf('\a');
            result._repeatIndex = index;
            if (index >= 0)
                result._unformattedText = text.Substring(0, index) + result._repeatChar + text.Substring(index + 1);
        }

        partial struct SectionFormatter
        {
            /// <summary>Gets whether the section is a General one (the sign bit may be added).</summary>
            internal bool IsGeneral()
            {
                return (Type & SectionType.General) != 0;
            }
        }
    }
}
