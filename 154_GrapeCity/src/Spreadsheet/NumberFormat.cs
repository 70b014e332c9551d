namespace GrapeCity.Spreadsheet
{
    using System;
    using System.Globalization;
    using GrapeCity.Spreadsheet.IO.Biff12;
    using GrapeCity.Spreadsheet.Localization;

    /// <summary>
    /// A cell's number format as the style storage keeps it: its id (0-163 built-in, 164 and up
    /// custom, int.MinValue none), its format code, an optional cell type, and the formatter last
    /// parsed from the code.
    /// </summary>
    /// <remarks>
    /// Two formats are equal when their codes and cell types are: the id is stamped on by the
    /// storage after interning, so it takes no part in equality.
    /// </remarks>
    public struct NumberFormat : IEquatable<NumberFormat>
    {
        internal int _id;
        internal string _formatString;
        internal ICellType _cellType;
        // The formatter last parsed from _formatString; the style code clears it when the code changes.
        internal WeakReference<Formatter> _dataFormatterWeakRef;

        /// <summary>The format with no code, no cell type and no id (default).</summary>
        public static readonly NumberFormat Empty;

        /// <summary>Built-in format 0, "General". A field, so that callers can pass it by ref.</summary>
        internal static NumberFormat GeneralInternal = new NumberFormat(0, "General");

        /// <summary>Gets built-in format 0, "General".</summary>
        public static NumberFormat General
        {
            get { return GeneralInternal; }
        }

        /// <summary>A custom format (its id is given when the storage interns it).</summary>
        public NumberFormat(string formatCode)
            : this(int.MinValue, formatCode, null)
        {
        }

        public NumberFormat(int id, string formatCode)
            : this(id, formatCode, null)
        {
        }

        public NumberFormat(int id, string formatCode, ICellType cellType)
        {
            _id = id;
            _formatString = formatCode;
            _cellType = cellType;
            _dataFormatterWeakRef = null;
        }

        /// <summary>A custom format with the code the formatter parsed; the formatter is kept.</summary>
        internal NumberFormat(Formatter formatter)
            : this(int.MinValue, formatter._stringFormat, null)
        {
            _dataFormatterWeakRef = new WeakReference<Formatter>(formatter);
        }

        public string FormatCode
        {
            get { return _formatString; }
        }

        /// <summary>Gets the built-in id (0-163), or int.MinValue for a custom format.</summary>
        public int BuiltInID
        {
            get { return _id >= 0 && _id < NumberFormatStorage.START_CUSTOM_FORMAT_ID ? _id : int.MinValue; }
        }

        public ICellType CellType
        {
            get { return _cellType; }
        }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(_formatString) && _cellType == null;
        }

        /// <summary>
        /// Gets the formatter of this format for a workbook (its customized built-in formats and its
        /// language) in a culture.
        /// </summary>
        public IFormatter GetFormatter(Workbook workbook, CultureInfo culture)
        {
            if (workbook == null)
                return GetFormatterInternal(null, culture, null, NumberFormatConvertMode.None);
            return GetFormatterInternal(workbook._styles._workbookStyleStorage._numberFormats, culture, workbook._workbookSet.LanguagePackage, NumberFormatConvertMode.None);
        }

        /// <summary>
        /// Gets the formatter of this format: a built-in id takes the code the storage holds for it
        /// (a workbook may customize the culture-dependent ones), else the built-in code in the
        /// culture; a format with no code formats as General. The last formatter is reused while
        /// its culture and language package match.
        /// </summary>
        internal IFormatter GetFormatterInternal(NumberFormatStorage storage = null, CultureInfo culture = null, LanguagePackage languagePackage = null, NumberFormatConvertMode mode = NumberFormatConvertMode.None)
        {
            if (culture == null)
                culture = CultureInfo.CurrentCulture;
            Formatter cached;
            if (_dataFormatterWeakRef != null && _dataFormatterWeakRef.TryGetTarget(out cached)
                && cached._cultureInfo == culture && cached._languagePackage == languagePackage)
                return cached;

            string code = _formatString;
            if (_id >= 0 && _id < NumberFormatStorage.START_CUSTOM_FORMAT_ID)
            {
                if (storage != null && BuiltInNumberFormats.IsCustomizableBuiltInFormat(_id))
                {
                    string stored = storage.Get(_id)._formatString;
                    if (!string.IsNullOrEmpty(stored))
                        code = stored;
                }
                if (string.IsNullOrEmpty(code))
                    code = BuiltInNumberFormats.GetBuiltInNumberFormat(_id, culture)._formatString;
            }
            if (string.IsNullOrEmpty(code))
                return Formatter.GetGeneral(culture, languagePackage, null);

            Formatter formatter = new Formatter(culture, languagePackage);
            if (!formatter.Parse(code, mode))
                return Formatter.GetGeneral(culture, languagePackage, null);
            _dataFormatterWeakRef = new WeakReference<Formatter>(formatter);
            return formatter;
        }

        /// <summary>
        /// Parses this format's code anew for a workbook set (its culture and language package);
        /// a code that does not parse formats as General.
        /// </summary>
        internal IFormatter FormatterInternal(CultureInfo culture, LanguagePackage languagePackage, NumberFormatConvertMode mode, WorkbookSet workbookSet)
        {
            if (culture == null)
                culture = CultureInfo.CurrentCulture;
            string code = _formatString;
            if (string.IsNullOrEmpty(code) && BuiltInID != int.MinValue)
                code = BuiltInNumberFormats.GetBuiltInNumberFormat(_id, culture)._formatString;
            if (string.IsNullOrEmpty(code))
                return Formatter.GetGeneral(culture, languagePackage, workbookSet);
            Formatter formatter = new Formatter(culture, languagePackage);
            if (!formatter.Parse(code, mode))
                return Formatter.GetGeneral(culture, languagePackage, workbookSet);
            return formatter;
        }

        /// <summary>
        /// Gets whether a format found by parsing input (a typed date, percentage...) may replace
        /// this one: General always gives way; another format gives way only to a format of the
        /// other kind (a date for a number format, a number for a date format), so a cell keeps
        /// its own date or number style when a value of the same kind is typed.
        /// </summary>
        internal bool CanBeOverridden(ref NumberFormat other)
        {
            if (_cellType != null)
                return false;
            IFormatter own = GetFormatterInternal();
            if (own.IsGeneral())
                return true;
            return own.ContainsDateTimeFormat() != other.GetFormatterInternal().ContainsDateTimeFormat();
        }

        /// <summary>Reads a BrtFmt record: the format id (2 bytes), then the code (XLWideString).</summary>
        internal void ImportBiff12(Biff12RecordVisitor record)
        {
            _id = record.ReadUInt16();
            _formatString = record.ReadXLWideString();
            _cellType = null;
            _dataFormatterWeakRef = null;
        }

        public bool Equals(NumberFormat other)
        {
            return string.Equals(_formatString, other._formatString, StringComparison.Ordinal)
                && object.Equals(_cellType, other._cellType);
        }

        public override bool Equals(object obj)
        {
            return obj is NumberFormat && Equals((NumberFormat)obj);
        }

        public override int GetHashCode()
        {
            return _formatString == null ? 0 : StringComparer.Ordinal.GetHashCode(_formatString);
        }

        public override string ToString()
        {
            return _formatString;
        }
    }
}
