/*
 * Holds a horizontal and a vertical border radius, each an IBorderRadiusValueOption, and keeps
 * both non-null through its own code. The constructor creates empty _BorderRadiusValueOption
 * instances, and the setters substitute a fresh one when they are given null. A JSON element
 * passed to the constructor is deserialized only after those defaults exist.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options
{
    public partial class _BorderRadiusOption : _Option, IBorderRadiusOption, IOption
    {
        private IBorderRadiusValueOption _horizontalRadius;
        private IBorderRadiusValueOption _verticalRadius;

        [_JsonDeserializerConverter(typeof(_BorderRadiusValueOptionConverter), false)]
        public IBorderRadiusValueOption horizontalRadius
        {
            get { return _horizontalRadius; }
            set
            {
                if (!object.ReferenceEquals(_horizontalRadius, value))
                {
                    if (value != null)
                    {
                        _horizontalRadius = value;
                    }
                    else
                    {
                        // Null resets the radius to a new default instance rather than clearing
                        // it, so this setter never leaves the field null; the old object is
                        // dropped, not modified.
                        _horizontalRadius = new _BorderRadiusValueOption();
                    }
                }
            }
        }
        [_JsonDeserializerConverter(typeof(_BorderRadiusValueOptionConverter), false)]
        public IBorderRadiusValueOption verticalRadius
        {
            get { return _verticalRadius; }
            set
            {
                if (!object.ReferenceEquals(_verticalRadius, value))
                {
                    if (value != null)
                    {
                        _verticalRadius = value;
                    }
                    else
                    {
                        // Same reset-to-default rule as horizontalRadius, applied to the vertical
                        // radius.
                        _verticalRadius = new _BorderRadiusValueOption();
                    }
                }
            }
        }

        public _BorderRadiusOption(JsonElement? option = default(JsonElement?), bool? strictMode = default(bool?)) : base(null, strictMode)
        {
            // The defaults are objects rather than null, unlike the nullable fields of the other
            // option classes, so both radii can be read without a null check right after
            // construction.
            _horizontalRadius = new _BorderRadiusValueOption();
            _verticalRadius = new _BorderRadiusValueOption();

            if (option != null)
            {
                _JsonDeserializer.deserialize(this, option, strictMode);
            }
        }
    }
}
