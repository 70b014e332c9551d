using System;
using System.Globalization;
using GrapeCity.Win.Value.Date;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// A display field of a date editor: the base of the date part fields and the literal field,
    /// the only kind a date display field collection takes.
    /// </summary>
    internal abstract class DateDisplayField : DisplayField
    {
    }

    /// <summary>
    /// A display field of a date editor that shows one part of the date (year, month, day, hour ...)
    /// as a number: the part's value from <see cref="GetValue"/>, padded with zeros to MaxDigits when
    /// ShowLeadingZero is set, or the prompt character MinDigits times when there is no date.
    /// </summary>
    internal abstract class DateInputDisplayField : DateDisplayField
    {
        private bool _showLeadingZero;

        protected DateInputDisplayField()
            : this(false)
        {
        }

        protected DateInputDisplayField(bool showLeadingZero)
        {
            _showLeadingZero = showLeadingZero;
        }

        public bool ShowLeadingZero
        {
            get { return _showLeadingZero; }
            set
            {
                if (_showLeadingZero != value)
                {
                    _showLeadingZero = value;
                    PerformLayout();
                }
            }
        }

        /// <summary>The date of the editor the field's panel belongs to.</summary>
        internal DateTimeEntitySet DateTimeEntitySet
        {
            get { return (Owner as DateDisplayFieldPanel)?.DateTimeEntitySet; }
        }

        internal override bool IsInputable
        {
            get { return true; }
        }

        /// <summary>The most digits the part takes.</summary>
        internal virtual int MaxDigits
        {
            get { return 2; }
        }

        /// <summary>The fewest places the part takes: all its digits with leading zeros, else one.</summary>
        internal virtual int MinDigits
        {
            get { return _showLeadingZero ? MaxDigits : 1; }
        }

        /// <summary>The part's value in a date, or null where the date has none.</summary>
        internal abstract int? GetValue(DateTime dateTime);

        /// <summary>The part's value in the editor's date, or null when there is no date.</summary>
        internal int? Value
        {
            get
            {
                DateTime? date = DateTimeEntitySet?.Value;
                return date.HasValue ? GetValue(date.Value) : null;
            }
        }

        public override string Text
        {
            get
            {
                DateTime? date = DateTimeEntitySet?.Value;
                if (date.HasValue)
                {
                    int? value = GetValue(date.Value);
                    if (value.HasValue)
                    {
                        string text = value.Value.ToString(CultureInfo.InvariantCulture);
                        return _showLeadingZero ? text.PadLeft(MaxDigits, '0') : text;
                    }
                }
                return new string(PromptChar, MinDigits);
            }
        }
    }

    /// <summary>A display field of a date editor that shows fixed text (a separator such as "/" or "年").</summary>
    internal class DateLiteralDisplayField : DateDisplayField
    {
        private string _literalText;

        public DateLiteralDisplayField()
            : this(string.Empty)
        {
        }

        public DateLiteralDisplayField(string literalText)
        {
            _literalText = literalText ?? string.Empty;
        }

        public string LiteralText
        {
            get { return _literalText; }
            set
            {
                value = value ?? string.Empty;
                if (_literalText != value)
                {
                    _literalText = value;
                    PerformLayout();
                }
            }
        }

        public override string Text
        {
            get { return _literalText; }
        }

        internal override bool IsInputable
        {
            get { return false; }
        }
    }
}
