/*
 * Describes a line annotation overlay by a start and an end coordinate string, each checked by a
 * coordinate validator before it is stored. The type discriminator is fixed: the constructor sets
 * the inherited __type to "line", and the overriding type property returns it while ignoring
 * writes. Construction resets both endpoints to null and then fills them from an optional JSON
 * element.
 */
using GrapeCity.DataVisualization.Chart;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Options
{
    public partial class _LineOverlayOption : _AnnotationOverlayOption, ILineOverlayOption
    {
        #region properties

        /// <summary>
        /// Writes are discarded, so neither JSON nor callers can relabel this object as another
        /// overlay kind. The getter reports the value the constructor placed in __type.
        /// </summary>
        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        public override string type
        {
            get
            {
                return __type;
            }

            set
            {
                // noop
            }
        }

        private string _start;

        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        [Validator(typeof(_CoordinateValueValidator), false)]
        public string start
        {
            get { return _start; }
            set
            {
                var propName = "start";
                // The validated result replaces the incoming value, so start holds whatever the
                // validator returns.
                value = (new _CoordinateValueValidator(0 == 1)).validate(value, propName, this);

                if (_start != value)
                {
                    _start = value;
                }
            }
        }

        private string _end;

        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), true)]
        [Validator(typeof(_CoordinateValueValidator), false)]
        public string end
        {
            get { return _end; }
            set
            {
                var propName = "end";
                // The end value goes through the same validator configuration as start.
                value = (new _CoordinateValueValidator(0 == 1)).validate(value, propName, this);

                if (_end != value)
                {
                    _end = value;
                }
            }
        }

        #endregion

        // constructor and serializer
        public _LineOverlayOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // __type is set before FromJsonTo runs, so the discriminator is already in place while
            // the JSON is applied.
            __type = "line";
            _start = null;
            _end = null;

            if (option != null)
            {
                _Serializer.FromJsonTo(this, option, strictMode);
            }
        }
    }
}
