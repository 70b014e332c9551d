/*
 * Extends the text overlay with group settings: a group name, an optional group alignment, a text
 * symbol, and horizontal and vertical alignment. The base constructor gets no JSON, so it only
 * sets its own defaults; this constructor then sets the group defaults and runs the loader once
 * for this type. The type property is fixed, because its setter ignores every value, so neither
 * JSON nor the base class's _copy can change it.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _TextGroupOverlayOption : _TextOverlayOption, ITextGroupOverlayOption
    {
        private AnnotationAlign _hAlign;
        private AnnotationAlign _vAlign;
        private AnnotationAlign? _groupAlign;
        private ITextPlotTextSymbolOption _symbol;
        private string _groupName;

        public _TextGroupOverlayOption(JsonElement? option = default, bool? strictMode = default) : base(null, strictMode)
        {
            // Clearing __type here decides what type reads, since the type setter below discards
            // assignments.
            __type = "";
            _groupAlign = null;
            // symbol starts as a fresh object rather than null, so callers can read and set its
            // members without a null check.
            _symbol = new _TextPlotTextSymbolOption();
            _groupName = null;
            _vAlign = AnnotationAlign.Middle;
            _hAlign = AnnotationAlign.Center;
            if (option.HasValue)
            {
                _OptionLoader.load<_TextGroupOverlayOption>(this, option, strictMode);
            }
        }

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public override string type
        {
            set { }
            get => __type;
        }

        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string groupName
        {
            set
            {
                if (_groupName != value)
                {
                    _groupName = value;
                }
            }
            get => _groupName;
        }

        [_JsonDeserializerConverter(typeof(_OptionConverter), false, "_TextPlotTextSymbolOption")]
        public ITextPlotTextSymbolOption symbol
        {
            set
            {
                if (_symbol != value)
                {
                    // Null is replaced with a new default symbol, so this setter never stores
                    // null; for example, assigning null yields a fresh _TextPlotTextSymbolOption.
                    value = value ?? new _TextPlotTextSymbolOption();
                    _symbol = value;
                }
            }
            get => _symbol;
        }

        /// <summary>
        /// Unlike hAlign and vAlign, groupAlign is nullable and its converter gets no default, so
        /// it stays null until a value is set.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(AnnotationAlign))]
        public AnnotationAlign? groupAlign
        {
            set
            {
                if (_groupAlign != value)
                {
                    _groupAlign = value;
                }
            }
            get => _groupAlign;
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(AnnotationAlign), AnnotationAlign.Center)]
        public AnnotationAlign hAlign
        {
            set
            {
                if (_hAlign != value)
                {
                    _hAlign = value;
                }
            }
            get => _hAlign;
        }

        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(AnnotationAlign), AnnotationAlign.Middle)]
        public AnnotationAlign vAlign
        {
            set
            {
                if (_vAlign != value)
                {
                    _vAlign = value;
                }
            }
            get => _vAlign;
        }
    }
}
