/*
 * Holds one pivot cache or pivot table value in a struct whose payload fields share one offset: a
 * number, text, logical, error, date, shared-item index, or one of several empty markers. Values
 * are built from calc engine cells and formula results, from typed captions, or from cache XML
 * through Import. Export writes the same one-letter element names that Import maps from.
 * Cumulative folds values into a running aggregate. CompareAsPivotValue gives the mixed-type order
 * used for sorting, and PivotValueDescComparer negates it. The IComparable implementation orders
 * first by type and then by content.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using System.Globalization;
using System.Xml;
using System.Linq;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// With explicit layout, offset 8 is shared by _logical, _error, _sharedItemIndex, _dateTime
    /// and _number. Only the field matching _type is meaningful, and writing any one of them
    /// changes what the others read. _text sits at its own offset 16, because the runtime refuses a
    /// reference field that overlaps a value field.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct PivotValue
        : IComparable<PivotValue>
    {
        /// <summary>
        /// The five sentinels differ only in _number, set in the static constructor. Unspecified
        /// keeps 0, Empty gets NaN, EnforcedEmpty gets negative infinity and NoIntersection gets
        /// positive infinity. The first four keep the default _type, and IsUnspecified,
        /// IsEnforcedEmpty and IsNoIntersection test these exact payloads. Zero is an ordinary
        /// Number.
        /// </summary>
        internal static readonly PivotValue Unspecified;
        internal static readonly PivotValue Empty;
        internal static readonly PivotValue EnforcedEmpty;
        internal static readonly PivotValue NoIntersection;
        internal static readonly PivotValue Zero;

        [FieldOffset( 0 )]
        private PivotValueType _type;
        [FieldOffset( 1 )]
        private PivotValueAttributes _options;
        [FieldOffset( 8 )]
        private bool _logical;
        [FieldOffset( 8 )]
        private CalcError _error;
        [FieldOffset( 8 )]
        private int _sharedItemIndex;
        [FieldOffset( 8 )]
        private DateTime _dateTime;
        [FieldOffset( 8 )]
        private double _number;
        [FieldOffset( 16 )]
        private string _text;

        /// <summary>
        /// A static readonly field can still be written inside the static constructor, so the
        /// markers are stored straight into the sentinel fields' payloads. Unspecified is never
        /// touched.
        /// </summary>
        static PivotValue()
        {
            Empty._number = double.NaN;
            EnforcedEmpty._number = double.NegativeInfinity;
            NoIntersection._number = double.PositiveInfinity;
            Zero = new PivotValue( 0d );
        }

        /// <summary>
        /// Every field is assigned, as a struct constructor must do. The wanted payload is written
        /// last because the payload fields overlap: writing _number = 0 after _dateTime would wipe
        /// the date.
        /// </summary>
        public PivotValue( DateTime value )
        {
            _options = 0;
            _logical = false;
            _error = 0;
            _sharedItemIndex = 0;
            _number = 0;
            _text = null;
            _dateTime = value;
            _type = PivotValueType.DateTime;
        }

        /// <summary>
        /// _number is assigned after _dateTime is cleared, so the clearing cannot overwrite the
        /// number. Every other payload field is zeroed first.
        /// </summary>
        public PivotValue( double value )
        {
            _options = 0;
            _logical = false;
            _error = 0;
            _sharedItemIndex = 0;
            _dateTime = default( DateTime );
            _text = null;
            _number = value;
            _type = PivotValueType.Number;
        }

        /// <summary>
        /// _logical shares offset 8 with _number, so _number = 0 must come before _logical = value,
        /// or a true would be reset to false.
        /// </summary>
        public PivotValue( bool value )
        {
            _options = 0;
            _error = 0;
            _sharedItemIndex = 0;
            _dateTime = default( DateTime );
            _number = 0;
            _text = null;
            _logical = value;
            _type = PivotValueType.Logical;
        }

        /// <summary>
        /// The error code is written after the zeroing of _number and the other overlapping fields,
        /// so it is not overwritten.
        /// </summary>
        public PivotValue( CalcError errorValue )
        {
            _options = 0;
            _logical = false;
            _sharedItemIndex = 0;
            _dateTime = default( DateTime );
            _number = 0;
            _text = null;
            _error = errorValue;
            _type = PivotValueType.Error;
        }

        /// <summary>
        /// _text has its own slot. The payload at offset 8 is still zeroed, so a Text value never
        /// carries a leftover number.
        /// </summary>
        public PivotValue( string value )
        {
            _options = 0;
            _logical = false;
            _error = 0;
            _sharedItemIndex = 0;
            _dateTime = default( DateTime );
            _number = 0;
            _text = value;
            _type = PivotValueType.Text;
        }

        /// <summary>
        /// Marks the text as a calculated item, which Export writes as f="1". With formulaValue
        /// false, the result equals the plain text constructor.
        /// </summary>
        public PivotValue( string value, bool formulaValue ) : this( value )
        {
            if( formulaValue )
            {
                _options = PivotValueAttributes.CalculatedItem;
            }
        }

        /// <summary>
        /// The object initializer starts from a default value, so every other field is zero and
        /// _options has no flags. The result carries only the index into the field's shared items.
        /// </summary>
        internal static PivotValue CreateSharedIndexValue( int index )
        {
            return new PivotValue()
            {
                _sharedItemIndex = index,
                _type = PivotValueType.SharedIndex
            };
        }

        /// <summary>
        /// The value starts as Empty with _number 0, so a cell type that no case handles yields a
        /// value for which IsUnspecified is true. TimeSpan and Integer cells both become Number, so
        /// the pivot sees no separate duration or integer type. A Logical cell, unlike in
        /// FromCalculatedValue, stays Logical here.
        /// </summary>
        internal PivotValue( ref CellValue cellValue )
        {
            _type = PivotValueType.Empty;
            _options = 0;
            _logical = false;
            _error = 0;
            _sharedItemIndex = 0;
            _dateTime = default( DateTime );
            _number = 0;
            _text = null;
            switch( cellValue._valueType )
            {
                case GrapeCity.CalcEngine.ValueType.Error:
                    _type = PivotValueType.Error;
                    _error = cellValue._error;
                    break;
                case GrapeCity.CalcEngine.ValueType.Logical:
                    _type = PivotValueType.Logical;
                    _logical = cellValue._boolean;
                    break;
                case GrapeCity.CalcEngine.ValueType.Text:
                    _type = PivotValueType.Text;
                    _text = cellValue._text;
                    break;
                case GrapeCity.CalcEngine.ValueType.Number:
                    _type = PivotValueType.Number;
                    _number = cellValue._number;
                    break;
                case GrapeCity.CalcEngine.ValueType.DateTime:
                    _type = PivotValueType.DateTime;
                    _dateTime = cellValue._date;
                    break;
                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    _type = PivotValueType.Number;
                    _number = cellValue._timeSpan.ToNumber();
                    break;
                case GrapeCity.CalcEngine.ValueType.Integer:
                    _type = PivotValueType.Number;
                    _number = cellValue._integer;
                    break;
            }
        }

        public PivotValueType Type
        {
            get { return _type; }
        }

        public CalcError Error
        {
            get { return _error; }
        }

        public bool Logical
        {
            get { return _logical; }
        }

        public string Text
        {
            get { return _text; }
        }

        /// <summary>
        /// The setter writes offset 8 whatever _type is. Cumulative uses it only when both the
        /// aggregate and the incoming value are numbers.
        /// </summary>
        public double Number
        {
            get { return _number; }
            set { _number = value; }
        }

        public DateTime DateTime
        {
            get { return _dateTime; }
        }

        /// <summary>
        /// The flag is stored in _options. Export writes it as u="1", and Import sets it from the u
        /// attribute.
        /// </summary>
        internal bool IsUnusedItem
        {
            get { return (_options & PivotValueAttributes.UnusedItem) != 0; }
            set
            {
                if (value)
                {
                    _options |= PivotValueAttributes.UnusedItem;
                }
                else
                {
                    _options &= ~PivotValueAttributes.UnusedItem;
                }
            }
        }

        /// <summary>
        /// This flag is set only by the (string, bool) constructor or by an f attribute read in
        /// Import. Export writes it as f="1".
        /// </summary>
        internal bool IsCalculatedItem
        {
            get { return (_options & PivotValueAttributes.CalculatedItem) != 0; }
        }

        internal bool IsEmpty()
        {
            return _type == PivotValueType.Empty && CoreRT.IsInfinityOrNaN( _number );
        }

        internal bool IsEnforcedEmpty()
        {
            return _type == PivotValueType.Empty && double.IsNegativeInfinity( _number );
        }

        internal bool IsNoIntersection()
        {
            return _type == PivotValueType.Empty && double.IsPositiveInfinity( _number );
        }

        /// <summary>
        /// Matches Unspecified, and also an unhandled cell from the CellValue constructor, since
        /// both have _number 0. Zero is not matched because its type is Number.
        /// </summary>
        internal bool IsUnspecified()
        {
            return _type == PivotValueType.Empty && _number == 0;
        }

        public int SharedItemIndex
        {
            get { return _sharedItemIndex; }
            set { _sharedItemIndex = value; }
        }

        /// <summary>
        /// Expects the reader on a value element. The first letter of its local name picks the
        /// type: n, b, e, s, d and x map to Number, Logical, Error, Text, DateTime and SharedIndex,
        /// and any other name, such as m, gives Empty. cp stays 1 unless the element has a cp
        /// attribute.
        /// </summary>
        internal void Import( XmlReader reader, out int cp )
        {
            cp = 1;
            PivotValueType type;
            switch( reader.LocalName[0] )
            {
                case 'n':
                    type = PivotValueType.Number;
                    break;
                case 'b':
                    type = PivotValueType.Logical;
                    break;
                case 'e':
                    type = PivotValueType.Error;
                    break;
                case 's':
                    type = PivotValueType.Text;
                    break;
                case 'd':
                    type = PivotValueType.DateTime;
                    break;
                case 'x':
                    type = PivotValueType.SharedIndex;
                    break;
                default:
                    type = PivotValueType.Empty;
                    break;
            }

            _type = type;

            // Walks every attribute of the element. Afterwards the reader is left on the last
            // attribute, not moved back to the element.
            if( reader.MoveToFirstAttribute() )
            {
                do
                {
                    switch( reader.LocalName )
                    {
                        case "u":
                            if( OpenXmlHelper.ReadAttributeAsBoolean( reader ) )
                            {
                                // Flags are ORed into _options, which this method never clears.
                                // Flags already present on the value therefore stay set.
                                _options |= PivotValueAttributes.UnusedItem;
                            }
                            break;
                        case "f":
                            if( OpenXmlHelper.ReadAttributeAsBoolean( reader ) )
                            {
                                _options |= PivotValueAttributes.CalculatedItem;
                            }
                            break;
                        case "cp":
                            cp = int.Parse( reader.Value );
                            break;
                        // v is decoded by the type chosen from the element name. The number is
                        // parsed with the invariant culture, so "1.5" reads as 1.5 under any
                        // thread culture. The date is read as local time, and text is unescaped.
                        case "v":
                            switch( type )
                            {
                                case PivotValueType.Number:
                                    _number = double.Parse( reader.Value, CultureInfo.InvariantCulture );
                                    break;
                                case PivotValueType.Logical:
                                    _logical = OpenXmlHelper.ReadAttributeAsBoolean( reader );
                                    break;
                                case PivotValueType.Error:
                                    _error = FormulaEngine.ParseCalcError( reader.Value );
                                    break;
                                case PivotValueType.Text:
                                    _text = OpenXmlHelper.UnescapeXml( reader.Value );
                                    break;
                                case PivotValueType.DateTime:
                                    _dateTime = XmlConvert.ToDateTime( reader.Value, XmlDateTimeSerializationMode.Local );
                                    break;
                                case PivotValueType.SharedIndex:
                                    _sharedItemIndex = int.Parse( reader.Value );
                                    break;
                            }
                            break;
                    }
                }
                while( reader.MoveToNextAttribute() );
            }
        }

        /// <summary>
        /// Writes the form Import reads back: a one-letter element, the optional f and u flags,
        /// then v. Empty becomes a bare m element, so flags on an Empty value are not written. A
        /// _type not listed in the switch writes nothing.
        /// </summary>
        internal void Export( XmlWriter writer )
        {
            var culture = SpreadsheetHelper.InvariantCultureInfo;
            switch( _type )
            {
                case PivotValueType.DateTime:
                    writer.WriteStartElement( "d" );
                    WriteItemAttributes( writer );
                    // The date is written to whole seconds with no fraction or offset, so
                    // sub-second parts do not survive an export and re-import.
                    writer.WriteAttributeString( "v", XmlConvert.ToString( _dateTime, "yyyy-MM-ddTHH:mm:ss" ) );
                    writer.WriteEndElement();
                    break;
                case PivotValueType.Empty:
                    writer.WriteSelfCloseElement( "m" );
                    break;
                case PivotValueType.Error:
                    writer.WriteStartElement( "e" );
                    WriteItemAttributes( writer );
                    // The error's enum value is used as the index into the string map, so the
                    // map's order must follow CalcError.
                    writer.WriteAttributeString( "v", FormulaEngine.ERROR_2_STRING_MAP[(int)_error] );
                    writer.WriteEndElement();
                    break;
                case PivotValueType.Logical:
                    writer.WriteStartElement( "b" );
                    WriteItemAttributes( writer );
                    writer.WriteAttributeString( "v", _logical ? "1" : "0" );
                    writer.WriteEndElement();
                    break;
                case PivotValueType.Number:
                    writer.WriteStartElement( "n" );
                    WriteItemAttributes( writer );
                    // The number is written with the invariant culture, so the decimal point is
                    // always '.', matching the invariant parse in Import.
                    writer.WriteAttributeString( "v", _number.ToString( culture ) );
                    writer.WriteEndElement();
                    break;
                case PivotValueType.SharedIndex:
                    writer.WriteStartElement( "x" );
                    WriteItemAttributes( writer );
                    writer.WriteAttributeString( "v", _sharedItemIndex.ToString( culture ) );
                    writer.WriteEndElement();
                    break;
                case PivotValueType.Text:
                    writer.WriteStartElement( "s" );
                    WriteItemAttributes( writer );
                    // EscapeXml here pairs with UnescapeXml in Import.
                    writer.WriteAttributeString( "v", _text.EscapeXml() );
                    writer.WriteEndElement();
                    break;
            }
        }

        /// <summary>
        /// f is written before u. Only a set flag produces an attribute, so a plain value carries
        /// just v.
        /// </summary>
        private void WriteItemAttributes( XmlWriter writer )
        {
            if( IsCalculatedItem )
            {
                writer.WriteAttributeString( "f", "1" );
            }
            if( IsUnusedItem )
            {
                writer.WriteAttributeString( "u", "1" );
            }
        }

        /// <summary>
        /// Turns a typed caption into a value. Null or "" gives Text with null text. A lone dash
        /// padded with whitespace gives Zero. Text accepted by double.TryParse under the current
        /// culture gives Number, and anything else stays Text. Example: " - " gives Zero, "-5"
        /// gives the number -5, and "abc" gives Text.
        /// </summary>
        internal static PivotValue FromText( string text )
        {
            if( string.IsNullOrEmpty( text ) )
            {
                return new PivotValue( (string)null );
            }
            if( IsZeroEmptyCellValue( text ) )
            {
                return Zero;
            }
            double number;
            if( double.TryParse( text, out number ) )
            {
                return new PivotValue( number );
            }
            return new PivotValue( text );
        }

        /// <summary>
        /// Skips leading whitespace, requires exactly one '-', skips the whitespace after it, and
        /// returns true only if that reaches the end. "\t-" and "- " are true; "-5", "--" and
        /// all-whitespace text are false. Reading Length throws on null, which is why FromText
        /// screens out null and "" first.
        /// </summary>
        [SecuritySafeCritical]
        private static unsafe bool IsZeroEmptyCellValue( string missingCaption )
        {
            int i = 0;
            int length = missingCaption.Length;
            fixed( char* charsPtr = missingCaption )
            {
                while( i < length && char.IsWhiteSpace( (charsPtr)[i] ) )
                {
                    ++i;
                }
                if( i < length && (charsPtr)[i] == '-' )
                {
                    do
                    {
                        ++i;
                    }
                    while( i < length && char.IsWhiteSpace( (charsPtr)[i] ) );
                    return i == length;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps a formula result to a pivot value. An Empty result with NaN in _number becomes
        /// EnforcedEmpty, and any other Empty becomes Empty. A Logical result becomes the number 1
        /// or 0 rather than a Logical value. TimeSpan and Integer become numbers, and any other
        /// result type becomes the CalcError.Value error.
        /// </summary>
        internal static PivotValue FromCalculatedValue( PrimitiveValue result )
        {
            switch( result._valueType )
            {
                case GrapeCity.CalcEngine.ValueType.Empty:
                    return double.IsNaN( result._number ) ? EnforcedEmpty : Empty;
                case GrapeCity.CalcEngine.ValueType.Error:
                    return new PivotValue( result._error );
                case GrapeCity.CalcEngine.ValueType.Logical:
                    return new PivotValue( result._boolean ? 1.0 : 0.0 );
                case GrapeCity.CalcEngine.ValueType.Text:
                    return new PivotValue( result._text );
                case GrapeCity.CalcEngine.ValueType.Number:
                    return new PivotValue( result._number );
                case GrapeCity.CalcEngine.ValueType.DateTime:
                    return new PivotValue( result._date );
                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    return new PivotValue( result._timeSpan.ToNumber() );
                case GrapeCity.CalcEngine.ValueType.Integer:
                    return new PivotValue( (double)result._integer );
                default:
                    return new PivotValue( CalcError.Value );
            }
        }

        /// <summary>
        /// Folds value into this running aggregate. An Empty aggregate takes the first value whole.
        /// A Number aggregate combines another Number by Max, Min or Product, and by addition for
        /// every other function; an incoming Error replaces it. Once the aggregate is Error or any
        /// other non-Number type, later values are ignored, so an error sticks. Example with
        /// Product: Empty, then 3, then 4 gives 3 and then 12, and a following error value makes
        /// the result that error.
        /// </summary>
        internal void Cumulative( ConsolidationFunction function, ref PivotValue value )
        {
            switch( this.Type )
            {
                case PivotValueType.Empty:
                    this = value;
                    break;
                case PivotValueType.Number:
                    switch( value.Type )
                    {
                        case PivotValueType.Number:
                            switch( function )
                            {
                                case ConsolidationFunction.Max:
                                    this.Number = Math.Max( this.Number, value.Number );
                                    break;
                                case ConsolidationFunction.Min:
                                    this.Number = Math.Min( this.Number, value.Number );
                                    break;
                                case ConsolidationFunction.Product:
                                    this.Number *= value.Number;
                                    break;
                                default:
                                    this.Number += value.Number;
                                    break;
                            }
                            break;
                        case PivotValueType.Error:
                            this = value;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Orders values of mixed types for display. Numbers come first, then text, logicals,
        /// errors and dates, with Empty last. Numbers and dates compare with each other through the
        /// OLE Automation date number, and Empty sorts like 0 when compared with a number.
        /// </summary>
        public int CompareAsPivotValue( PivotValue other )
        {
            switch( this.Type )
            {
                // Empty vs 5 gives -1, vs 0 gives 0, and vs -5 or NaN gives 1. Against every
                // non-number type, Empty is greater.
                case PivotValueType.Empty:
                    switch( other.Type )
                    {
                        case PivotValueType.Empty:
                            return 0;
                        case PivotValueType.Number:
                            {
                                double number = other._number;
                                if( number > 0 )
                                {
                                    return -1;
                                }
                                return ( number == 0 ) ? 0 : 1;
                            }
                        default:
                            return 1;
                    }
                // This section covers Number and every type without its own section, and it
                // compares their _number field. Against Text, Error, Logical or an unlisted type
                // it returns -1, so numbers sort before them.
                default:
                    switch( other.Type )
                    {
                        case PivotValueType.Empty:
                            return _number.CompareTo(0);
                        case PivotValueType.Number:
                            {
                                var otherNumber = other._number;
                                if( _number < otherNumber )
                                {
                                    return -1;
                                }
                                // A NaN on either side fails both tests and gives 1.
                                return _number == otherNumber ? 0 : 1;
                            }
                        case PivotValueType.DateTime:
                            return _number.CompareTo( other._dateTime.ToOADate() );
                        default:
                            return -1;
                    }
                // Text sorts below Empty, Error, Logical and DateTime, and above everything else.
                // Two texts compare ordinally ignoring case, so "apple" and "APPLE" are equal.
                case PivotValueType.Text:
                    switch( other.Type )
                    {
                        case PivotValueType.Empty:
                        case PivotValueType.Error:
                        case PivotValueType.Logical:
                        case PivotValueType.DateTime:
                            return -1;
                        case PivotValueType.Text:
                            return string.Compare( this._text, other._text, StringComparison.OrdinalIgnoreCase );
                        default:
                            return 1;
                    }
                case PivotValueType.Error:
                    switch( other.Type )
                    {
                        case PivotValueType.Empty:
                        case PivotValueType.DateTime:
                            return -1;
                        case PivotValueType.Error:
                            // The operands are swapped, so errors with larger enum values sort
                            // first.
                            return other._error.CompareTo( this._error );
                        default:
                            return 1;
                    }
                case PivotValueType.Logical:
                    switch( other.Type )
                    {
                        case PivotValueType.Empty:
                        case PivotValueType.Error:
                        case PivotValueType.DateTime:
                            return -1;
                        case PivotValueType.Logical:
                            // false sorts before true, and two equal logicals give 0.
                            if( this._logical )
                            {
                                return other._logical ? 0 : 1;
                            }
                            return other._logical ? -1 : 0;
                        default:
                            return 1;
                    }
                // A date compares chronologically with another date and through ToOADate with a
                // number. It is below Empty and above every other type.
                case PivotValueType.DateTime:
                    switch( other.Type )
                    {
                        case PivotValueType.Empty:
                            return -1;
                        case PivotValueType.DateTime:
                            return _dateTime.CompareTo( other._dateTime );
                        case PivotValueType.Number:
                            double number = _dateTime.ToOADate();
                            return number.CompareTo( other._number );
                        default:
                            return 1;
                    }
            }
        }

        /// <summary>
        /// Orders by the numeric value of _type first, so values of different types keep the enum's
        /// order. Within one type, content decides: errors by enum difference, text ordinally
        /// ignoring case, the rest by their own CompareTo. Types with no case, including Empty,
        /// give 0. Example: two Logicals, true and false, give 1.
        /// </summary>
        int IComparable<PivotValue>.CompareTo( PivotValue other )
        {
            int result = (int)this._type - (int)other._type;
            if( result == 0 )
            {
                switch( this._type )
                {
                    case PivotValueType.Empty:
                        return 0;
                    case PivotValueType.Error:
                        return (int)this._error - (int)other._error;
                    case PivotValueType.Logical:
                        return this._logical.CompareTo( other._logical );
                    case PivotValueType.Text:
                        return string.Compare( this._text, other._text, StringComparison.OrdinalIgnoreCase );
                    case PivotValueType.Number:
                        return this._number.CompareTo( other._number );
                    case PivotValueType.DateTime:
                        return this._dateTime.CompareTo( other._dateTime );
                    case PivotValueType.SharedIndex:
                        return this._sharedItemIndex.CompareTo( other._sharedItemIndex );
                }
            }
            return result;
        }
    }

    internal sealed class PivotValueDescComparer : IComparer<PivotValue>
    {
        public int Compare( PivotValue x, PivotValue y )
        {
            // Descending order.
            return -x.CompareAsPivotValue( y );
        }
    }
}
