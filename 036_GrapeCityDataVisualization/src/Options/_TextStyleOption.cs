/*
 * Holds the text styling settings of a chart option as nullable fields, and fills them from JSON
 * through FromJson when the constructor receives an element. The public properties carry converter
 * attributes for deserialization. The color, opacity, font size and font weight setters also run a
 * validator and store whatever it returns. A second set of _get/_set methods reads and writes the
 * same backing fields directly, so both paths share one state and the last write from either one
 * wins.
 */
#nullable enable
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;


namespace GrapeCity.DataVisualization.Options
{
    #region ITextStyleOption
    /// <summary>
    /// Represents text style for option.
    /// </summary>
    public class _TextStyleOption : _Option, ITextStyleOption, IInternalTextStyleOption
    {
        #region fields

        /// <summary>
        /// Each field stays null until it is set, which leaves that style value unspecified; only
        /// _textDecoration starts out holding an object.
        /// </summary>
        private string? _color;
        private double? _opacity;
        private string? _fontSize;
        private string? _fontFamily;
        private string? _fontWeight;
        private FontStyle? _fontStyle;
        private ITextDecorationOption? _textDecoration;
        private TextOverflow? _overflow;
        private TextWritingMode? _writingMode;
        private HAlign? _alignment;

        #endregion

        #region properties

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        [Validator(typeof(_StringColorValidator), true)]
        public string? color
        {
            get { return this._color; }
            set
            {
                // The validator's return value replaces the incoming value, so the stored color is
                // the validated form and not necessarily the exact string the caller passed.
                value = new _StringColorValidator(true).validate(value, nameof(color), this);

                // The comparison only skips a redundant write, because the setter has no other
                // effect; assigning an equal value changes nothing.
                if (this._color != value)
                    this._color = value;

            }
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        [Validator(typeof(_NumberOrNullValidator), false, 0d, 1d, true)]
        public double? opacity
        {
            get { return this._opacity; }
            set
            {
                // The bounds 0 and 1 passed here match those in the Validator attribute above, and
                // whatever validate returns, including null, is what gets stored.
                value = new _NumberOrNullValidator(true, 0d, 1d).validate(value, nameof(opacity), this);

                if (this._opacity != value)
                    this._opacity = value;

            }
        }

        [_JsonDeserializerConverter(typeof(_FontSizeConverter), true)]
        [Validator(typeof(_FontSizeValidator), false)]
        public string? fontSize
        {
            get { return this._fontSize; }
            set
            {
                // Font size is kept as a string, so the validator receives the raw text, and its
                // result, not a parsed number, is stored.
                value = new _FontSizeValidator(true).validate(value, nameof(fontSize), this);

                if (this._fontSize != value)
                    this._fontSize = value;

            }
        }

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string? fontFamily
        {
            get { return this._fontFamily; }
            set
            {
                // Unlike color or fontWeight, no validator runs here, so any string the caller
                // assigns is stored as given.
                if (this._fontFamily != value)
                    this._fontFamily = value;

            }
        }

        [_JsonDeserializerConverter(typeof(_FontWeightConverter), true)]
        [Validator(typeof(_FontWeightValidator), true)]
        public string? fontWeight
        {
            get { return this._fontWeight; }
            set
            {
                value = new _FontWeightValidator(true).validate(value, nameof(fontWeight), this);

                if (this._fontWeight != value)
                    this._fontWeight = value;

            }
        }

        /// <summary>
        /// Font style
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(FontStyle))]
        public FontStyle? fontStyle
        {
            get { return this._fontStyle; }
            set
            {
                if (this._fontStyle != value)
                    this._fontStyle = value;

            }
        }

        [_JsonDeserializerConverter(typeof(_TextDecorationOptionConverter), false)]
        public ITextDecorationOption? textDecoration
        {
            get { return this._textDecoration; }
            set
            {
                // This is a reference comparison, so assigning a different decoration object with
                // equal settings still overwrites the field.
                if (this._textDecoration != value)
                    this._textDecoration = value;
            }
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(TextOverflow))]
        public TextOverflow? overflow
        {
            get { return this._overflow; }
            set
            {
                if (this._overflow != value)
                    this._overflow = value;

            }
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(TextWritingMode))]
        public TextWritingMode? writingMode
        {
            get { return this._writingMode; }
            set
            {
                if (this._writingMode != value)
                    this._writingMode = value;

            }
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(HAlign))]
        public HAlign? alignment
        {
            get { return this._alignment; }
            set
            {
                if (this._alignment != value)
                    this._alignment = value;
            }
        }


        #endregion

        #region interal
        /// <summary>
        /// These accessors touch the backing fields directly, so _setColor, _setOpacity,
        /// _setFontSize and _setFontWeight skip the validators that the matching property setters
        /// apply.
        /// </summary>
        public string? _getColor()
        {
            return this._color;
        }

        public void _setColor(string? value)
        {
            this._color = value;
        }

        public double? _getOpacity()
        {
            return this._opacity;
        }

        public void _setOpacity(double? value)
        {
            this._opacity = value;
        }

        public string? _getFontSize()
        {
            return this._fontSize;
        }

        public void _setFontSize(string? value)
        {
            this._fontSize = value;
        }

        public string? _getFontFamily()
        {
            return this._fontFamily;
        }

        public void _setFontFamily(string? value)
        {
            this._fontFamily = value;
        }

        public string? _getFontWeight()
        {
            return this._fontWeight;
        }

        public void _setFontWeight(string? value)
        {
            this._fontWeight = value;
        }

        public FontStyle? _getFontStyle()
        {
            return this._fontStyle;
        }

        public void _setFontStyle(FontStyle? value)
        {
            this._fontStyle = value;
        }

        public ITextDecorationOption? _getTextDecoration()
        {
            return this._textDecoration;
        }

        public void _setTextDecoration(ITextDecorationOption? value)
        {
            this._textDecoration = value;
        }

        public TextOverflow? _getOverflow()
        {
            return this._overflow;
        }

        public void _setOverflow(TextOverflow? value)
        {
            this._overflow = value;
        }

        public TextWritingMode? _getWritingMode()
        {
            return this._writingMode;
        }

        public void _setWritingMode(TextWritingMode? value)
        {
            this._writingMode = value;
        }

        public HAlign? _getAlignment()
        {
            return this._alignment;
        }

        public void _setAlignment(HAlign? value)
        {
            this._alignment = value;
        }
        #endregion

        /// <summary>
        /// The base receives null instead of option, and FromJson runs only at the end, after every
        /// field has its default, so values read from JSON are not overwritten by the assignments
        /// below.
        /// </summary>
        public _TextStyleOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this._color = null;
            this._opacity = null;
            this._fontSize = null;
            this._fontFamily = null;
            this._fontWeight = null;
            this._fontStyle = null;
            // Text decoration starts as a default-constructed _TextDecorationOption rather than
            // null, so a style built without JSON already has a decoration object to read or fill.
            this._textDecoration = new _TextDecorationOption();
            this._overflow = null;
            this._writingMode = null;
            this._alignment = null;

            // Without an element the object keeps these defaults; strictMode is passed both to the
            // base constructor and to FromJson.
            if (option != null)
                this.FromJson(option.Value, strictMode);
        }
    }
    #endregion ITextStyleOption
}
