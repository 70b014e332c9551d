/*
 * Describes a header block: title text, size limits, padding, alignment, and box and text styling.
 * The width, height and maxHeight setters pass each incoming value through a newly built validator
 * and store whatever the validator returns, which need not be the argument. The style and
 * textStyle setters never store null; they store a new default instance in its place. The
 * constructor seeds every field and then lets the option deserializer overwrite those fields from
 * JSON.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _HeaderOption : _Option, IHeaderOption
    {
        private string __title;
        private IValueOption __height;
        private IValueOption __maxHeight;
        private IPaddingOption __padding;
        private HAlign __hAlign;
        private VAlign __vAlign;
        private IStyleOption __style;
        private ITextStyleOption __textStyle;
        private IValueOption __width;
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageAutoOrNullConverter), false, 0d, 1d, true, false)]
		[Validator(typeof(_ValueOptionWithPixelPercentageAutoValidator), false)]
        public IValueOption width
        {
            set
            {
                // The validator's result replaces the argument, so callers should read the
                // property back rather than assume the value they passed was kept.
                value = new _ValueOptionWithPixelPercentageAutoValidator(false).validate(value, "width", this);
                if (__width != value) {
                    __width = value;
                }
            }
            get { return __width; }
        }
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string title
        {
            set
            {
                if (__title != value) {
                    __title = value;
                }
            }
            get { return __title; }
        }
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0d, 1d, true, false)]
		[Validator(typeof(_ValueOptionWithPixelPercentageValidator), false, 0d, 1)]
        public IValueOption height
        {
            set
            {
                // height and maxHeight are built with identical validator arguments and differ
                // only in the property name each passes in.
                value = new _ValueOptionWithPixelPercentageValidator(false, 0, 1, false, false).validate(value, "height", this);
                if (__height != value) {
                    __height = value;
                }
            }
            get { return __height; }
        }
        [_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0d, 1d, true, false)]
		[Validator(typeof(_ValueOptionWithPixelPercentageValidator), false, 0d, 1)]
        public IValueOption maxHeight
        {
            set
            {
                value = new _ValueOptionWithPixelPercentageValidator(false, 0, 1, false, false).validate(value, "maxHeight", this);
                if (__maxHeight != value) {
                    __maxHeight = value;
                }
            }
            get { return __maxHeight; }
        }
        [_JsonDeserializerConverter(typeof(_PaddingOptionConverter), false)]
        public IPaddingOption padding
        {
            set
            {
                if (__padding != value) {
                    __padding = value;
                }
            }
            get { return __padding; }
        }
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(HAlign), HAlign.Center)]
        public HAlign hAlign
        {
            set
            {
                if (__hAlign != value) {
                    __hAlign = value;
                }
            }
            get { return __hAlign; }
        }
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(VAlign), VAlign.Middle)]
        public VAlign vAlign
        {
            set
            {
                if (__vAlign != value) {
                    __vAlign = value;
                }
            }
            get { return __vAlign; }
        }
        /// <summary>
        /// The attribute ties this property to ErrorCode.StyleRequired, while the setter itself
        /// puts a default style in place of null.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), true, "_StyleOption", false, false, ErrorCode.StyleRequired)]
        public IStyleOption style
        {
            set
            {
                if (__style != value) {
                    // A null here becomes an empty _StyleOption, so style is never null. Because
                    // the stored field is never null, assigning null always counts as a change and
                    // reaches this branch.
                    if(value == null) {
                        value = new _StyleOption();
                    }
                    __style = value;
                }
            }
            get { return __style; }
        }
        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption textStyle
        {
            set
            {
                if (__textStyle != value) {
                    // Same null handling as style, using a new _TextStyleOption.
                    if(value == null) {
                        value = new _TextStyleOption();
                    }
                    __textStyle = value;
                }
            }
            get { return __textStyle; }
        }
        public _HeaderOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // width, height, maxHeight and padding start as null. style and textStyle start as
            // fresh instances, so they are non-null even before any setter runs.
            __title = null;
            __width = null;
            __height = null;
            __maxHeight = null;
            __padding = null;
            __hAlign = HAlign.Center;
            __vAlign = VAlign.Middle;
            __style = new _StyleOption();
            __textStyle = new _TextStyleOption();
            if(option != null) {
                _OptionDeserializer.deserialize(this, option, strictMode);
            }
        }
    }
}
