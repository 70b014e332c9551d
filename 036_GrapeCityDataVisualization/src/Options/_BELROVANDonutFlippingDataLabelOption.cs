/*
 * Holds the settings for a donut flipping data label as plain properties, each backed by a private
 * field and tagged with a converter attribute that pairs it with a JSON reader. The constructor
 * first assigns defaults through the property setters. Only then, when a JsonElement is supplied,
 * does it hand the instance to _KnockoutHelper.JsonToModel with the same strictMode, so values
 * read from JSON land after the defaults. Without an option the object keeps its defaults: Auto
 * placement, Outside position, and null for everything else.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _BELROVANDonutFlippingDataLabelOption : _DataLabelOption, IGCESDonutFlippingDataLabelOption
    {
        private string _offset;
        private Placement _placement;
        private DataLabelShapeType? _shape;
        private double? _relativeAngle;
        private double? _angle;
        private AnnotationPosition _position;
        private IStyleOption _connectingLineStyle;

        /// <summary>
        /// The last attribute argument, AnnotationPosition.Outside, is the same value the
        /// constructor assigns as the default; placement below pairs Placement.Auto the same way.
        /// </summary>
        [_JsonDeserializerConverterAttribute(typeof(_EnumConverter), new object[] { true, typeof(AnnotationPosition), AnnotationPosition.Outside })]
        public AnnotationPosition position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), new object[] { true })]
        public double? relativeAngle
        {
            get { return _relativeAngle; }
            set
            {
                // Comparison on double? is lifted: null against 30 counts as different and 30 is
                // stored, while null against null counts as equal and skips the assignment.
                if (_relativeAngle != value)
                {
                    _relativeAngle = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_NumberConverter), new object[] { true })]
        public double? angle
        {
            get { return _angle; }
            set
            {
                if (_angle != value)
                {
                    _angle = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_EnumConverter), new object[] { true, typeof(DataLabelShapeType) })]
        public DataLabelShapeType? shape
        {
            get { return _shape; }
            set
            {
                if (_shape != value)
                {
                    _shape = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_EnumConverter), new object[] { true, typeof(Placement), Placement.Auto })]
        public Placement placement
        {
            get { return _placement; }
            set
            {
                if (_placement != value)
                {
                    _placement = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_StringConverter), new object[] { false })]
        public string offset
        {
            get { return _offset; }
            set
            {
                if (_offset != value)
                {
                    _offset = value;
                }
            }
        }

        [_JsonDeserializerConverterAttribute(typeof(_LineStyleOptionConverter), new object[] { true })]
        public IStyleOption connectingLineStyle
        {
            get { return _connectingLineStyle; }
            set
            {
                // Casting both sides to object makes this a reference comparison, so any
                // overloaded != on the style type is not used, and a different instance with
                // identical settings still replaces the stored one.
                if ((object)_connectingLineStyle != (object)value)
                {
                    _connectingLineStyle = value;
                }
            }
        }

        /// <summary>
        /// The base constructor receives null instead of option, so the only JSON step here is the
        /// JsonToModel call below, which runs after this class's defaults are in place.
        /// </summary>
        public _BELROVANDonutFlippingDataLabelOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {

            offset = null;
            placement = Placement.Auto;
            shape = null;
            relativeAngle = null;
            angle = null;
            position = AnnotationPosition.Outside;
            connectingLineStyle = null;

            if (option.HasValue)
            {
                _KnockoutHelper.JsonToModel(this, option, strictMode);
            }

        }
    }
}
