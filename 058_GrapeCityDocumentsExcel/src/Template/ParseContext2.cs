namespace GrapeCity.Documents.Excel.Template
{
    internal class ParseContext2
    {
        public char ArgumentSeparator;
        public char ArrayRowSeparator;
        public bool IsR1C1;
        public bool IsFormula;
        private InvariantFormats options;
        public InvariantFormats Options
        {
            get { return options; }
            private set { options = value; }
        }
        /// <summary>
        /// A null formatOptions falls back to InvariantFormats.e. Both separators take the first char
        /// of their option strings, so those strings must be non-empty.
        /// </summary>
        public ParseContext2(bool isR1C1 = false, InvariantFormats formatOptions = null)
        {
            IsR1C1 = isR1C1;
            Options = formatOptions ?? InvariantFormats.e;
            ArgumentSeparator = Options.i.DecimalSeparator[0];
            ArrayRowSeparator = Options.j.ListSeparator[0];
        }

    }
}
