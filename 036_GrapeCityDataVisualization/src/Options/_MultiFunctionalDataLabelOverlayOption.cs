/*
 * Carries the settings of a multi-functional data label on top of what _DataLabelOption provides:
 * shape, two angles, placement, position, offset and connecting-line style. The constructor passes
 * null to the base, so the base reads no JSON. It then reads the given element once, with this
 * class as the type argument, so the properties declared here can be filled. Each property is a
 * backing-field wrapper whose setter assigns only when the new value differs. Each carries a
 * _JsonDeserializerConverter attribute that names the converter for its JSON form.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Represents the options of multi-functional data label.
    /// </summary>
    public class _MultiFunctionalDataLabelOverlayOption : _DataLabelOption, IMultiFunctionalDataLabelOption
    {
        /// <summary>
        /// Initializes a new instance of the _MultiFunctionalDataLabelOverlayOption class.
        /// </summary>
        public _MultiFunctionalDataLabelOverlayOption(JsonElement? option = null, bool? strictMode = null)
            : base(null, strictMode)
        {
            // A null element skips reading and leaves every field at its initial value: shape,
            // both angles, offset and line style null, position Outside, placement at its enum's
            // default value.
            if (option != null)
            {
                _OptionJsonReader._readJsonObject<_MultiFunctionalDataLabelOverlayOption>(this, option, strictMode);
            }
        }

        #region #shape:DataLabelShapeType(null)
        /// <summary>
        /// Nullable enum, so null means no shape has been set; the lifted != treats null and null
        /// as equal, so setting null again changes nothing.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(DataLabelShapeType))]
        public DataLabelShapeType? shape
        {
            get
            {
                return this.shapeField;
            }
            set
            {
                if (this.shapeField != value)
                {
                    this.shapeField = value;
                }
            }
        }

        private DataLabelShapeType? shapeField;
        #endregion

        #region #relativeAngle:number(null)
        /// <summary>
        /// relativeAngle and angle are separate nullable numbers with no range check here; any
        /// double, or null, is stored as given.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? relativeAngle
        {
            get
            {
                return this.relativeAngleField;
            }
            set
            {
                if (this.relativeAngleField != value)
                {
                    this.relativeAngleField = value;
                }
            }
        }

        private double? relativeAngleField;
        #endregion

        #region #angle:number(null)
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? angle
        {
            get
            {
                return this.angleField;
            }
            set
            {
                if (this.angleField != value)
                {
                    this.angleField = value;
                }
            }
        }

        private double? angleField;
        #endregion

        #region #placement:Placement(Placement.Auto)
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(Placement), Placement.Auto)]
        public Placement placement
        {
            get
            {
                return this.placementField;
            }
            set
            {
                if (this.placementField != value)
                {
                    this.placementField = value;
                }
            }
        }

        private Placement placementField;
        #endregion

        #region #position:AnnotationPosition(AnnotationPosition.Outside)
        /// <summary>
        /// The field initializer makes Outside the starting value, the same value the attribute
        /// carries, so an instance built without JSON already reports Outside.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(AnnotationPosition), AnnotationPosition.Outside)]
        public AnnotationPosition position
        {
            get
            {
                return this.positionField;
            }
            set
            {
                if (this.positionField != value)
                {
                    this.positionField = value;
                }
            }
        }

        private AnnotationPosition positionField = AnnotationPosition.Outside;
        #endregion

        #region #offset:string(null)
        /// <summary>
        /// offset is a free-form string that is not parsed here; != on strings compares content, so
        /// an equal string held in a different object does not replace the stored one.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_StringConverter), false)]
        public string offset
        {
            get
            {
                return this.offsetField;
            }
            set
            {
                if (this.offsetField != value)
                {
                    this.offsetField = value;
                }
            }
        }

        private string offsetField;
        #endregion

        #region #connectingLineStyle:Chart.LineStyleOption(null)
        /// <summary>
        /// Typed as the IStyleOption interface, so any implementation can be assigned; != between
        /// interface-typed values compares references, so a distinct but equal style object still
        /// replaces the stored one.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_LineStyleOptionConverter), true)]
        public IStyleOption connectingLineStyle
        {
            get
            {
                return this.connectingLineStyleField;
            }
            set
            {
                if (this.connectingLineStyleField != value)
                {
                    this.connectingLineStyleField = value;
                }
            }
        }

        private IStyleOption connectingLineStyleField = default;
        #endregion
    }
}
