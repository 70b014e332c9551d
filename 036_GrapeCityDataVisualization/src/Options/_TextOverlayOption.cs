/*
 * Base text overlay option that adds text, width, angle and a text style to the annotation overlay
 * settings. Defaults are set before the option loader runs, so JSON values override them through
 * the setters. _copy pulls the text and annotation properties from another overlay through those
 * same setters, so each setter's own rules, such as the null handling of textStyle, still apply.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _TextOverlayOption : _AnnotationOverlayOption, ITextOverlayOption
    {
        private double? _width;
        private double? _angle;
        private ITextStyleOption _textStyle;
        private string _text;

        public _TextOverlayOption(JsonElement? option = default, bool? strictMode = default) : base(null, strictMode)
        {
            _width = null;
            _angle = null;
            _textStyle = new _TextStyleOption();
            _text = null;
            if (option.HasValue)
            {
                _OptionLoader.load<_TextOverlayOption>(this, option, strictMode);
            }
        }

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string text
        {
            set
            {
                if (_text != value)
                {
                    _text = value;
                }
            }
            get => _text;
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? width
        {
            set
            {
                if (_width != value)
                {
                    _width = value;
                }
            }
            get => _width;
        }

        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? angle
        {
            set
            {
                if (_angle != value)
                {
                    _angle = value;
                }
            }
            get => _angle;
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextStyleOption")]
        public ITextStyleOption textStyle
        {
            set
            {
                // A null style is ignored and the current one is kept; together with the getter,
                // this keeps textStyle from reading as null.
                if(value != null)
                {
                    if (_textStyle != value)
                    {
                        value = value ?? new _TextStyleOption();
                        _textStyle = value;
                    }
                }
            }
            get
            {
                // Recreates a default style if the field is ever null, so readers always get an
                // object.
                _textStyle = _textStyle ?? new _TextStyleOption();
                return _textStyle;
            }
        }

        /// <summary>
        /// Copies from another overlay, and a null source leaves this object unchanged. The text
        /// style is assigned by reference, so both overlays then share one style object; if the
        /// source's style is null, the current style stays.
        /// </summary>
        public void _copy(ITextOverlayOption option)
        {
            if (option == null)
            {
                return;
            }
            angle = option.angle;
            text = option.text;
            textStyle = option.textStyle;
            width = option.width;
            // type is virtual, so on a _TextGroupOverlayOption this assignment has no effect.
            type = option.type;
            display = option.display;
            label = option.label;
            offset = option.offset;
            placement = option.placement;
            pointPath = option.pointPath;
            position = option.position;
            rules = option.rules;
            style = option.style;
        }
    }
}
