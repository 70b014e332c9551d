using System;
using System.ComponentModel;
using System.Globalization;

namespace C1.Win.Input.Validation
{
    /// <summary>
    /// Turns the text typed into an input control into a value of the control's data type. The format type, custom format,
    /// null text, EmptyAsNull and trimming come from the owning control unless set here (Inherit). With FormatType.UseEvent
    /// the value comes from the Parsing handlers; Parsed follows every successful parse.
    /// </summary>
    internal class ParseInfo
    {
        private readonly IInputValidator _owner;
        private FormatType _formatType;
        private string _customFormat = string.Empty;
        private string _nullText = string.Empty;
        private bool _emptyAsNull;
        private bool _trimStart;
        private bool _trimEnd;

        public ParseInfo(IInputValidator owner)
        {
            _owner = owner;
        }

        public event EventHandler<ParseEventArgs> Parsing;

        public event EventHandler<ParseEventArgs> Parsed;

        public ParseInfoInheritProperties Inherit { get; set; } = ParseInfoInheritProperties.All;

        public string ErrorMessage { get; set; } = string.Empty;

        public FormatType FormatType
        {
            get { return Inherits(ParseInfoInheritProperties.FormatType) ? _owner.FormatType : _formatType; }
            set { _formatType = value; Inherit &= ~ParseInfoInheritProperties.FormatType; }
        }

        public string CustomFormat
        {
            get { return Inherits(ParseInfoInheritProperties.CustomFormat) ? _owner.CustomFormat : _customFormat; }
            set { _customFormat = value ?? string.Empty; Inherit &= ~ParseInfoInheritProperties.CustomFormat; }
        }

        public string NullText
        {
            get { return Inherits(ParseInfoInheritProperties.NullText) ? _owner.NullText : _nullText; }
            set { _nullText = value ?? string.Empty; Inherit &= ~ParseInfoInheritProperties.NullText; }
        }

        public bool EmptyAsNull
        {
            get { return Inherits(ParseInfoInheritProperties.EmptyAsNull) ? _owner.EmptyAsNull : _emptyAsNull; }
            set { _emptyAsNull = value; Inherit &= ~ParseInfoInheritProperties.EmptyAsNull; }
        }

        public bool TrimStart
        {
            get { return Inherits(ParseInfoInheritProperties.TrimStart) ? _owner.TrimStart : _trimStart; }
            set { _trimStart = value; Inherit &= ~ParseInfoInheritProperties.TrimStart; }
        }

        public bool TrimEnd
        {
            get { return Inherits(ParseInfoInheritProperties.TrimEnd) ? _owner.TrimEnd : _trimEnd; }
            set { _trimEnd = value; Inherit &= ~ParseInfoInheritProperties.TrimEnd; }
        }

        private bool Inherits(ParseInfoInheritProperties property)
        {
            return _owner != null && (Inherit & property) != 0;
        }

        public void Reset()
        {
            Inherit = ParseInfoInheritProperties.All;
            ErrorMessage = string.Empty;
            _formatType = FormatType.DefaultFormat;
            _customFormat = string.Empty;
            _nullText = string.Empty;
            _emptyAsNull = false;
            _trimStart = false;
            _trimEnd = false;
        }

        /// <summary>
        /// Whether text stands for a null value: empty text when EmptyAsNull is set, or the NullText (case-insensitive).
        /// </summary>
        public bool IsTextDbNull(string text, CultureInfo culture)
        {
            text = Trim(text ?? string.Empty);
            if (text.Length == 0)
                return EmptyAsNull;
            string nullText = NullText;
            return !string.IsNullOrEmpty(nullText) &&
                string.Compare(text, nullText, true, culture ?? CultureInfo.CurrentCulture) == 0;
        }

        /// <summary>
        /// Parses text into a value of type dataType (by FormatType: CustomFormat for dates, the number styles for the
        /// numeric formats, else the type's converter) in the owner's culture. Returns false when the text can't be parsed.
        /// </summary>
        public bool Parse(string text, Type dataType, out object value, ErrorInfo errorInfo)
        {
            CultureInfo culture = _owner?.CultureInfo ?? CultureInfo.CurrentCulture;
            text = Trim(text ?? string.Empty);
            value = null;
            ParseEventArgs e;
            if (FormatType == FormatType.UseEvent)
            {
                e = new ParseEventArgs(text, dataType, null, errorInfo, this, _owner as IMaskFormatter);
                Parsing?.Invoke(this, e);
                if (!e.Succeeded)
                    return false;
                value = e.Value;
            }
            else
            {
                if (!TryConvert(text, dataType, culture, out value))
                    return false;
                e = new ParseEventArgs(text, dataType, value, errorInfo, this, _owner as IMaskFormatter);
            }
            Parsed?.Invoke(this, e);
            return true;
        }

        private bool TryConvert(string text, Type dataType, CultureInfo culture, out object value)
        {
            value = null;
            try
            {
                if (dataType == typeof(string) || dataType == typeof(object))
                {
                    value = text;
                    return true;
                }
                if (dataType == typeof(DateTime))
                {
                    DateTime date;
                    bool ok = FormatType == FormatType.CustomFormat && !string.IsNullOrEmpty(CustomFormat)
                        ? DateTime.TryParseExact(text, CustomFormat, culture, System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date)
                        : DateTime.TryParse(text, culture, System.Globalization.DateTimeStyles.AllowWhiteSpaces, out date);
                    value = date;
                    return ok;
                }
                if (IsNumeric(dataType))
                {
                    bool percent = FormatType == FormatType.Percent;
                    string s = percent ? text.Replace(culture.NumberFormat.PercentSymbol, string.Empty) : text;
                    decimal number;
                    if (!decimal.TryParse(s, NumberStyles.Any, culture, out number))
                    {
                        double d;
                        if (!double.TryParse(s, NumberStyles.Any, culture, out d))
                            return false;
                        value = Convert.ChangeType(percent ? d / 100 : d, dataType, culture);
                        return true;
                    }
                    value = Convert.ChangeType(percent ? number / 100 : number, dataType, culture);
                    return true;
                }
                TypeConverter converter = TypeDescriptor.GetConverter(dataType);
                value = converter.ConvertFromString(null, culture, text);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException ||
                ex is NotSupportedException || ex is ArgumentException)
            {
                value = null;
                return false;
            }
        }

        private static bool IsNumeric(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        private string Trim(string text)
        {
            if (TrimStart)
                text = text.TrimStart();
            if (TrimEnd)
                text = text.TrimEnd();
            return text;
        }
    }
}
