namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The result of formatting a value with a number format: the text, how it is shown (number,
    /// text), the section colour, and the layout marks a painter needs: the position of the fill
    /// character of a "*x" format (RepeatIndex, -1 for none) and the positions of "_x" spaces.
    /// </summary>
    public struct FormatResult
    {
        /// <summary>
        /// Stands for "any value" when asking a formatter whether it formats as text.
        /// </summary>
        internal static readonly object AnyValue = new object();

        internal bool _success;
        internal string _unformattedText;
        internal FormatColorEnum _color;
        internal DisplayValueStyle _displayStyle;
        internal char _repeatChar;
        internal int _repeatIndex;
        internal int[] _dynamicSpacePositions;
        internal RichText _richText;

        /// <summary>An empty text result.</summary>
        internal static FormatResult Default
        {
            get { return new FormatResult { _success = true, _unformattedText = string.Empty, _repeatIndex = -1, _displayStyle = DisplayValueStyle.Text }; }
        }

        /// <summary>An empty number result, for the formatter to fill in.</summary>
        internal static FormatResult DefaultNumber
        {
            get { return new FormatResult { _success = true, _unformattedText = string.Empty, _repeatIndex = -1, _displayStyle = DisplayValueStyle.Number }; }
        }

        /// <summary>A value the format cannot show (painted as ###).</summary>
        internal static FormatResult Failed
        {
            get { return new FormatResult { _success = false, _unformattedText = string.Empty, _repeatIndex = -1 }; }
        }

        internal static FormatResult Create(string text, DisplayValueStyle displayStyle, FormatColorEnum color = FormatColorEnum.None)
        {
            return new FormatResult { _success = true, _unformattedText = text, _displayStyle = displayStyle, _color = color, _repeatIndex = -1 };
        }

        internal bool Success
        {
            get { return _success; }
        }

        /// <summary>
        /// Gets the formatted text, with the fill character once at RepeatIndex (a painter repeats
        /// it to fill the cell).
        /// </summary>
        internal string Text
        {
            get { return _unformattedText ?? string.Empty; }
        }

        internal string UnformattedText
        {
            get { return _unformattedText; }
        }

        internal FormatColorEnum Color
        {
            get { return _color; }
            set { _color = value; }
        }

        internal DisplayValueStyle DisplayStyle
        {
            get { return _displayStyle; }
        }

        internal int RepeatIndex
        {
            get { return _repeatIndex; }
        }

        internal char RepeatChar
        {
            get { return _repeatChar; }
        }

        internal bool IsEmptyText()
        {
            return string.IsNullOrEmpty(_unformattedText);
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
