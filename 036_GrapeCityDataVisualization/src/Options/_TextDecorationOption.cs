/*
 * Holds three optional text decorations, overline, line-through and underline, as nullable
 * booleans. Each starts null, meaning not set rather than false. The constructor sets those
 * defaults first and then leaves any JSON to the option loader, which writes through these
 * setters.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _TextDecorationOption : _Option, ITextDecorationOption
    {
        private bool? _overline;
        private bool? _lineThrough;
        private bool? _underline;

        public _TextDecorationOption(JsonElement? option = default, bool? strictMode = default) : base(null, strictMode)
        {
            _overline = null;
            _lineThrough = null;
            _underline = null;
            if (option.HasValue)
            {
                _OptionLoader.load<_TextDecorationOption>(this, option, strictMode);
            }
        }

        /// <summary>
        /// Null and false are different states here: null leaves the decoration unset, while false
        /// turns it off explicitly, and the nullable comparison in each setter treats them as
        /// different values.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_BooleanConverter), true)]
        public bool? overline
        {
            set
            {
                if (_overline != value)
                {
                    _overline = value;
                }
            }
            get => _overline;
        }

        [_JsonDeserializerConverter(typeof(_BooleanConverter), true)]
        public bool? lineThrough
        {
            set
            {
                if (_lineThrough != value)
                {
                    _lineThrough = value;
                }
            }
            get => _lineThrough;
        }

        [_JsonDeserializerConverter(typeof(_BooleanConverter), true)]
        public bool? underline
        {
            set
            {
                if (_underline != value)
                {
                    _underline = value;
                }
            }
            get => _underline;
        }
    }
}
