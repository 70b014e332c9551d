using System;
using System.Globalization;

namespace C1.Win.Input.Formating
{
    /// <summary>
    /// Turns an input control's value into its display or edit text. The format type, custom format, null text and
    /// trimming come from the owning control (IInputValidator) unless they are set here (Inherit). With
    /// FormatType.UseEvent the text comes from the Formatting handlers; a value the format can't handle raises FormatError.
    /// </summary>
    internal class FormatInfo
    {
        private readonly IInputValidator _owner;
        private FormatType _formatType;
        private string _customFormat = string.Empty;
        private string _nullText = string.Empty;
        private bool _trimStart;
        private bool _trimEnd;

        public FormatInfo(IInputValidator owner, FormatTarget target)
        {
            _owner = owner;
            Target = target;
        }

        public event EventHandler<FormatEventArgs> Formatting;

        public event EventHandler<FormatErrorEventArgs> FormatError;

        public FormatTarget Target { get; }

        /// <summary>
        /// The properties taken from the owning control; setting one of them here stops inheriting it.
        /// </summary>
        public FormatInfoInheritProperties Inherit { get; set; } = FormatInfoInheritProperties.All;

        public FormatType FormatType
        {
            get { return Inherits(FormatInfoInheritProperties.FormatType) ? _owner.FormatType : _formatType; }
            set { _formatType = value; Inherit &= ~FormatInfoInheritProperties.FormatType; }
        }

        public string CustomFormat
        {
            get { return Inherits(FormatInfoInheritProperties.CustomFormat) ? _owner.CustomFormat : _customFormat; }
            set { _customFormat = value ?? string.Empty; Inherit &= ~FormatInfoInheritProperties.CustomFormat; }
        }

        public string NullText
        {
            get { return Inherits(FormatInfoInheritProperties.NullText) ? _owner.NullText : _nullText; }
            set { _nullText = value ?? string.Empty; Inherit &= ~FormatInfoInheritProperties.NullText; }
        }

        public bool TrimStart
        {
            get { return Inherits(FormatInfoInheritProperties.TrimStart) ? _owner.TrimStart : _trimStart; }
            set { _trimStart = value; Inherit &= ~FormatInfoInheritProperties.TrimStart; }
        }

        public bool TrimEnd
        {
            get { return Inherits(FormatInfoInheritProperties.TrimEnd) ? _owner.TrimEnd : _trimEnd; }
            set { _trimEnd = value; Inherit &= ~FormatInfoInheritProperties.TrimEnd; }
        }

        private bool Inherits(FormatInfoInheritProperties property)
        {
            return _owner != null && (Inherit & property) != 0;
        }

        public void Reset()
        {
            Inherit = FormatInfoInheritProperties.All;
            _formatType = FormatType.DefaultFormat;
            _customFormat = string.Empty;
            _nullText = string.Empty;
            _trimStart = false;
            _trimEnd = false;
        }

        /// <summary>
        /// The text of value: NullText for null or DBNull, else the value formatted by FormatType (a .NET standard numeric
        /// format, or CustomFormat) in the owner's culture, trimmed as set.
        /// </summary>
        public string Format(object value)
        {
            CultureInfo culture = _owner?.CultureInfo ?? CultureInfo.CurrentCulture;
            string text;
            if (ValueHelper.IsNullOrDBNull(value))
            {
                text = NullText ?? string.Empty;
            }
            else if (FormatType == FormatType.UseEvent)
            {
                var e = new FormatEventArgs(value, Target, Convert.ToString(value, culture), this);
                Formatting?.Invoke(this, e);
                if (!e.Succeeded)
                    return RaiseError(value, e.Text, e.ErrorMessage);
                text = e.Text;
            }
            else
            {
                try
                {
                    string format = GetFormatString();
                    var formattable = value as IFormattable;
                    text = formattable != null && format != null ? formattable.ToString(format, culture) : Convert.ToString(value, culture);
                }
                catch (FormatException ex)
                {
                    return RaiseError(value, Convert.ToString(value, culture), ex.Message);
                }
            }
            if (text != null)
            {
                if (TrimStart)
                    text = text.TrimStart();
                if (TrimEnd)
                    text = text.TrimEnd();
            }
            return text;
        }

        private string GetFormatString()
        {
            switch (FormatType)
            {
                case FormatType.CustomFormat: return string.IsNullOrEmpty(CustomFormat) ? null : CustomFormat;
                case FormatType.GeneralNumber: return "G";
                case FormatType.Currency: return "C";
                case FormatType.FixedPoint: return "F";
                case FormatType.StandardNumber: return "N";
                case FormatType.Percent: return "P";
                case FormatType.Scientific: return "E";
                default: return null;
            }
        }

        private string RaiseError(object value, string text, string message)
        {
            var e = new FormatErrorEventArgs(value, Target, text, this, message);
            FormatError?.Invoke(this, e);
            return e.Text;
        }
    }
}
