using System;

namespace GrapeCity.QuaveRen.Drawing
{
    /// <summary>
    /// Specifies the format to apply to the text of a StringFormatEx.
    /// </summary>
    [Flags]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags")]
    public enum StringFormatFlagsEx
    {
        /// <summary>
        /// No flags: the format the section document's generic default uses.
        /// </summary>
        None = 0,

        /// <summary>
        /// Text is displayed from right to left.
        /// </summary>
        DirectionRightToLeft = 1,

        /// <summary>
        /// Text is vertically aligned.
        /// </summary>
        DirectionVertical = 2,

        /// <summary>
        /// If a string extends outside its layout rectangle, it is expanded horizontally
        /// to fit the entire string.
        /// </summary>
        FitBlackBox = 4,

        /// <summary>
        /// Language-specific character(s) that aren't supported by a device are displayed
        /// with a "substitute" character, such as an empty box.
        /// </summary>
        DisplayFormatControl = 32,

        /// <summary>
        /// Disables fallback to alternate fonts when a glyph is missing.
        /// </summary>
        NoFontFallback = 1024,

        /// <summary>
        /// Includes trailing spaces when measuring a string.
        /// </summary>
        MeasureTrailingSpaces = 2048,

        /// <summary>
        /// It is rather historically named value. The "new" flag G1StringFormatFlagsEx.NoWrap
        /// should be used to no wrap text.
        /// To prevent a string from wrapping, this should be combined with the
        /// LineLimit flag value.
        /// </summary>
        [Obsolete("Use WrapMode property of the StringFormatEx class")]
        NoWrap = 4096,

        /// <summary>
        /// Forces text to fit within the layout rectangle, if possible. Wrapped text is
        /// broken at the closest word.
        /// </summary>
        LineLimit = 8192,

        /// <summary>
        /// Text is not clipped.
        /// </summary>
        NoClip = 16384
    }
}
