namespace C1.Framework
{
    /// <summary>Path data (SVG path syntax, read by PathDataParser) of the framework's built-in glyphs.</summary>
    internal static class C1IconTemplate
    {
        // 8x8 tree expander glyphs: a boxed minus and a boxed plus.
        public const string Minus = "M0,0 H8 V8 H0 Z M2,4 H6";
        public const string Plus = "M0,0 H8 V8 H0 Z M2,4 H6 M4,2 V6";

        // 13x13 check box: its border, its filled back and the check mark (view box 1,1,12,12).
        public const string CheckBoxRect = "M0.5,0.5 H12.5 V12.5 H0.5 Z M1.5,1.5 V11.5 H11.5 V1.5 Z";
        public const string CheckBoxBack = "M1,1 H12 V12 H1 Z";
        public const string CheckMark = "M3,6.5 L5.5,9 L10,3.5 L11,4.5 L5.5,11 L2,7.5 Z";

        // Font kind thumbnails: a "T" for TrueType, an "O" beside a "T" for OpenType.
        public const string TrueTypeFont = "M2,2 H22 V7 H20 V4 H14 V20 H17 V22 H7 V20 H10 V4 H4 V7 H2 Z";
        public const string OpenTypeFont = "M7,5 A6,7 0 1 0 7.01,5 Z M7,7 A4,5 0 1 1 6.99,7 Z M13,5 H23 V8 H21 V7 H19 V19 H21 V20 H15 V19 H17 V7 H15 V8 H13 Z";

        // 10x10 caption buttons.
        public const string CloseButton = "M0,1 L1,0 L5,4 L9,0 L10,1 L6,5 L10,9 L9,10 L5,6 L1,10 L0,9 L4,5 Z";
        public const string RestoreButton = "M2,0 H10 V8 H8 V10 H0 V2 H2 Z M3,2 H8 V7 H9 V1 H3 Z M1,4 V9 H7 V4 Z";
        public const string MinimizeButton = "M0,8 H10 V10 H0 Z";
        public const string MaximizeButton = "M0,0 H10 V10 H0 Z M1,2 V9 H9 V2 Z";

        // 26x26 help button: a question mark.
        public const string HelpButton = "M8,8 A5,5 0 1 1 15,12.6 C13.8,13.2 14,14 14,16 H12 C12,13 12.5,12 14,11.2 A3,3 0 1 0 10,8 Z M12,18 H14 V20 H12 Z";

        // 13x13 check box: the square of the indeterminate state.
        public const string CheckBoxIndeterminate = "M3,3 H10 V10 H3 Z";

        // 14x14 radio button: ring, filled back and dot.
        public const string RadioBorder = "M7,0.5 A6.5,6.5 0 1 1 6.99,0.5 Z M7,1.5 A5.5,5.5 0 1 0 7.01,1.5 Z";
        public const string RadioBack = "M7,1 A6,6 0 1 1 6.99,1 Z";
        public const string RadioCheck = "M7,4 A3,3 0 1 1 6.99,4 Z";

        // 14x6 "more" ellipsis, 8x5 up and down chevrons, right arrow head (view box 5,5,7,9).
        public const string More = "M0,2 H2 V4 H0 Z M6,2 H8 V4 H6 Z M12,2 H14 V4 H12 Z";
        public const string ArrowUp2 = "M0,5 L4,1 L8,5 L7,5 L4,2 L1,5 Z";
        public const string ArrowDown2 = "M0,0 L4,4 L8,0 L7,0 L4,3 L1,0 Z";
        public const string ArrowRight = "M5,5 L12,9.5 L5,14 Z";

        // 11x11 slider thumb: back, border and its center in the default, hot and pressed states.
        public const string ThumbBack = "M5.5,0 A5.5,5.5 0 1 1 5.49,0 Z";
        public const string ThumbBorder = "M5.5,0 A5.5,5.5 0 1 1 5.49,0 Z M5.5,1 A4.5,4.5 0 1 0 5.51,1 Z";
        public const string ThumbCenterDefault = "M5.5,2 A3.5,3.5 0 1 1 5.49,2 Z";
        public const string ThumbCenterHot = "M5.5,1.5 A4,4 0 1 1 5.49,1.5 Z";
        public const string ThumbCenterPressed = "M5.5,3 A2.5,2.5 0 1 1 5.49,3 Z";
    }
}
