/*
 * Holds one entry of a data-validation suggestion list: the text shown to the user plus a typed
 * value, with _valueType telling which value field is meaningful. Public constructors cover
 * strings, numbers with a number format, logicals and errors, while the internal one copies a
 * calc-engine PrimitiveValue, including dates and times. The typed getters return a fixed neutral
 * value whenever the stored type differs, and Value and ToCellValue dispatch on _valueType to
 * them. Equality and hashing combine the shown text, the number format and the typed value, so
 * items can be deduplicated in hash sets.
 */
using System;
using GrapeCity.CalcEngine;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet
{
    public struct DataValidationSuggestionItem : IEquatable<DataValidationSuggestionItem>
    {
        /// <summary>
        /// Text as displayed; ToString returns it and the list's Filter matches prefixes against
        /// it.
        /// </summary>
        internal string _formattedText;
        internal string _text;
        internal double _number;
        internal DateTime _dateTime;
        internal TimeSpan _timespan;
        internal bool _logical;
        internal CalcError _calcError;
        internal PrimitiveValueType _valueType;
        /// <summary>
        /// Only the number constructor sets this; every other item keeps 0, which still takes part
        /// in equality and hashing.
        /// </summary>
        private int _numberFormat;
        /// <summary>
        /// Position and length recorded by SetExtractedInfo; nothing in this struct reads them.
        /// </summary>
        internal int _startIndex;
        internal int _length;

        public DataValidationSuggestionItem(string text, string value)
          : this()
        {
            this._formattedText = text;
            this._text = value;
            this._valueType = PrimitiveValueType.String;
        }

        public DataValidationSuggestionItem(string text, double value, int numberFormat)
          : this()
        {
            this._formattedText = text;
            this._number = value;
            this._numberFormat = numberFormat;
            this._valueType = PrimitiveValueType.Number;
        }

        public DataValidationSuggestionItem(string text, bool value)
          : this()
        {
            this._formattedText = text;
            this._logical = value;
            this._valueType = PrimitiveValueType.Logical;
        }

        public DataValidationSuggestionItem(string text, CalcError value)
          : this()
        {
            this._formattedText = text;
            this._calcError = value;
            this._valueType = PrimitiveValueType.Error;
        }

        /// <summary>
        /// Copies whichever engine field matches the cell's type. Engine types without a case here,
        /// such as references, blank the text and leave _valueType at its default value.
        /// </summary>
        internal DataValidationSuggestionItem(string text, PrimitiveValue cellValue)
          : this()
        {
            this._formattedText = text;
            switch (cellValue._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Error:
                    this._calcError = cellValue._error;
                    this._valueType = PrimitiveValueType.Error;
                    break;
                case GrapeCity.CalcEngine.ValueType.Logical:
                    this._logical = cellValue._boolean;
                    this._valueType = PrimitiveValueType.Logical;
                    break;
                case GrapeCity.CalcEngine.ValueType.String:
                    this._text = cellValue._text;
                    this._valueType = PrimitiveValueType.String;
                    break;
                case GrapeCity.CalcEngine.ValueType.Number:
                    this._number = cellValue._number;
                    this._valueType = PrimitiveValueType.Number;
                    break;
                case GrapeCity.CalcEngine.ValueType.Date:
                    this._dateTime = cellValue._date;
                    this._valueType = PrimitiveValueType.Date;
                    break;
                case GrapeCity.CalcEngine.ValueType.Time:
                    this._timespan = cellValue._timeSpan;
                    this._valueType = PrimitiveValueType.Time;
                    break;
                default:
                    this._formattedText = "";
                    break;
            }
        }

        internal void SetExtractedInfo(int startIndex, int length)
        {
            this._startIndex = startIndex;
            this._length = length;
        }

        /// <summary>
        /// Hashes only the shown text and number format; items equal under Equals agree on both, so
        /// they hash alike, and the typed value settles collisions.
        /// </summary>
        public override int GetHashCode() => this._formattedText.GetHashCode() ^ this._numberFormat;

        public override bool Equals(object obj) => obj is DataValidationSuggestionItem other && this.Equals(other);

        public bool Equals(DataValidationSuggestionItem other)
        {
            // Text and format must match first; then both items need the same _valueType and equal
            // values of that type. A _valueType outside the listed cases falls through to false.
            if (this._numberFormat == other._numberFormat && this._formattedText == other._formattedText)
            {
                switch (this._valueType)
                {
                    case PrimitiveValueType.Empty:
                        return other._valueType == PrimitiveValueType.Empty;
                    case PrimitiveValueType.Error:
                        return other._valueType == PrimitiveValueType.Error && this._calcError == other._calcError;
                    case PrimitiveValueType.Logical:
                        return other._valueType == PrimitiveValueType.Logical && this._logical == other._logical;
                    case PrimitiveValueType.String:
                        return other._valueType == PrimitiveValueType.String && this._text == other._text;
                    case PrimitiveValueType.Number:
                        return other._valueType == PrimitiveValueType.Number && this._number == other._number;
                    case PrimitiveValueType.Date:
                        return other._valueType == PrimitiveValueType.Date && this._dateTime == other._dateTime;
                    case PrimitiveValueType.Time:
                        return other._valueType == PrimitiveValueType.Time && this._timespan == other._timespan;
                }
            }
            return false;
        }

        public override string ToString() => this.Text;

        public string Text => this._formattedText;

        public PrimitiveValueType ValueType => this._valueType;

        /// <summary>
        /// Each getter below returns a neutral value when the item holds another type:
        /// CalcError.None, false, NaN, DateTime.MinValue, TimeSpan.Zero or null; GetLogical is
        /// false unless the item is Logical and its flag is set.
        /// </summary>
        public CalcError GetError() => this._valueType != PrimitiveValueType.Error ? CalcError.None : this._calcError;

        public bool GetLogical() => this._logical && this._valueType == PrimitiveValueType.Logical;

        public double GetNumber() => this._valueType != PrimitiveValueType.Number ? double.NaN : this._number;

        public DateTime GetDate() => this._valueType != PrimitiveValueType.Date ? DateTime.MinValue : this._dateTime;

        public TimeSpan GetTime() => this._valueType != PrimitiveValueType.Time ? TimeSpan.Zero : this._timespan;

        public string GetText() => this._valueType != PrimitiveValueType.String ? null : this._text;

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object Value
        {
            // Boxes the typed value for binding; Empty and unknown types give null.
            get
            {
                switch (this._valueType)
                {
                    case PrimitiveValueType.Empty:
                        return null;
                    case PrimitiveValueType.Error:
                        return this.GetError();
                    case PrimitiveValueType.Logical:
                        return this.GetLogical();
                    case PrimitiveValueType.String:
                        return this.GetText();
                    case PrimitiveValueType.Number:
                        return this.GetNumber();
                    case PrimitiveValueType.Date:
                        return this.GetDate();
                    case PrimitiveValueType.Time:
                        return this.GetTime();
                    default:
                        return null;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public CellValue ToCellValue()
        {
            // Converts through the typed getters; Empty and unknown types give CellValue.Invalid
            // rather than an empty value.
            switch (this._valueType)
            {
                case PrimitiveValueType.Error:
                    return new CellValue(this.GetError());
                case PrimitiveValueType.Logical:
                    return new CellValue(this.GetLogical());
                case PrimitiveValueType.String:
                    return new CellValue(this.GetText());
                case PrimitiveValueType.Number:
                    return new CellValue(this.GetNumber());
                case PrimitiveValueType.Date:
                    return new CellValue(this.GetDate());
                case PrimitiveValueType.Time:
                    return new CellValue(this.GetTime());
                default:
                    return CellValue.Invalid;
            }
        }

        public int NumberFormatID => this._numberFormat;
    }
}
