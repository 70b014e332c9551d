namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds a number format code and caches, on first request, the value kind that the code
    /// produces.
    /// </summary>
    internal struct NumberFormatState
    {
        private string _numberFormat;
        private ParsedValueKind _formatKind;
        private bool _isNumberFormatKindSet;
        public bool IsDefault;

        /// <summary>
        /// True only when a format kind has been set and IsDefault is false; the setter writes the
        /// same flag that IsSet reads.
        /// </summary>
        public bool IsCustom
        {
            get { return _isNumberFormatKindSet && !IsDefault; }
            set { _isNumberFormatKindSet = value; }
        }

        public bool IsSet
        {
            get { return _isNumberFormatKindSet; }
        }

        public string FormatCode
        {
            get { return _numberFormat; }
            set { _numberFormat = value; }
        }

        /// <summary>
        /// The result is computed once and cached in _formatKind: a null code gives Double, and any
        /// other code asks the formatter's section info. Because this is a struct, the cache lands
        /// only in the instance the method was called on, not in copies taken earlier.
        /// </summary>
        public ParsedValueKind ResolveType(IFormatCache formatter, InvariantFormats culture)
        {
            if (_formatKind == ParsedValueKind.Uninitialized)
            {
                if (_numberFormat == null)
                    _formatKind = ParsedValueKind.Double;
                else
                {
                    INumberFormatter fd = formatter.GetFormatterOrDefault(_numberFormat, culture).GetSectionInfo();
                    _formatKind = fd.Sections;
                }
            }
            return _formatKind;
        }
    }
}
