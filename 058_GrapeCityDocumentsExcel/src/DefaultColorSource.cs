namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The system colours a workbook falls back to: the window background (a, Window) and the window
    /// text (b, WindowText), which are also palette entries 65 and 64, and the automatic primary and
    /// secondary colours written for cells without a colour of their own.
    /// </summary>
    internal static class DefaultColorSource
    {
        public static readonly Color2 Window = Color2.FromRgb(255, 255, 255);

        public static readonly Color2 WindowText = Color2.FromRgb(0, 0, 0);

        /// <summary>The window background: theme colour Light1 and system background.</summary>
        public static readonly Color2 a = Window;

        /// <summary>The window text: theme colour Dark1 and system foreground.</summary>
        public static readonly Color2 b = WindowText;

        /// <summary>The automatic colour of text and lines.</summary>
        public static readonly Color2 Primary = WindowText;

        /// <summary>The automatic colour of backgrounds.</summary>
        public static readonly Color2 Secondary = Window;
    }
}
