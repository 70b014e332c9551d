using System;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Defines chart 3D properties.
    /// </summary>
    [Serializable]
    public sealed class ThreeDProperties
    {
        /// <summary>
        /// Initializes a new instance of the <b>ThreeDProperties</b> class.
        /// </summary>
        public ThreeDProperties()
        {
        }

        #region Properties
        private bool _enabled;

        /// <summary>
        /// Defines whether 3D effects should be used on chart.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        private ThreeDPropertiesProjectionMode _projectionMode;

        /// <summary>
        /// Defines view mode.
        /// </summary>
        public ThreeDPropertiesProjectionMode ProjectionMode
        {
            get { return _projectionMode; }
            set
            {
                Validator2.ValidateEnum(value, typeof(ThreeDPropertiesProjectionMode));
                _projectionMode = value;
            }
        }

        /// <summary>
        /// The nullable angles use null for not set. Rotation and Inclination both accept -90 to 90
        /// inclusive.
        /// </summary>
        private int? _rotation;

        /// <summary>
        /// Defines how much chart is rotated around vertical axis, value in degrees.
        /// </summary>
        public int? Rotation
        {
            get { return _rotation; }
            set
            {
                Validator2.ValidateInteger(value, -90, 90);
                _rotation = value;
            }
        }

        private int? _inclination;

        /// <summary>
        /// Defines how much chart is rotated around horizontal axis, value in degrees.
        /// </summary>
        public int? Inclination
        {
            get { return _inclination; }
            set
            {
                Validator2.ValidateInteger(value, -90, 90);
                _inclination = value;
            }
        }

        private int? _perspective;

        /// <summary>
        /// Defines what value of perspective to use for chart.
        /// </summary>
        public int? Perspective
        {
            get { return _perspective; }
            set
            {
                // Only integer validity is checked here, with no range, unlike the rotation
                // angles.
                Validator2.ValidateInteger(value);
                _perspective = value;
            }
        }

        private ThreeDPropertiesShading _shading;

        /// <summary>
        /// Defines how illumination of 3D chart should be calculated.
        /// </summary>
        public ThreeDPropertiesShading Shading
        {
            get { return _shading; }
            set
            {
                Validator2.ValidateEnum(value, typeof(ThreeDPropertiesShading));
                _shading = value;
            }
        }

        private int? _wallThickness;
        /// <summary>
        /// The wall thickness of the charting element in percentage of the largest charting element's depth.
        /// Only applies to bar, column, pie, and any derivatives of those charting types.
        /// </summary>
        public int? WallThickness
        {
            get { return _wallThickness; }
            set
            {
                // Read as a percentage of the deepest element, but the setter applies no 0 to 100
                // bound itself.
                Validator2.ValidateInteger(value);
                _wallThickness = value;
            }
        }

        private ThreeDPropertiesDrawingStyle _drawingStyle;
        /// <summary>
        /// The drawing style of the chart.
        /// </summary>
        public ThreeDPropertiesDrawingStyle DrawingStyle
        {
            get { return _drawingStyle; }
            set
            {
                Validator2.ValidateEnum(value, typeof(ThreeDPropertiesDrawingStyle));
                _drawingStyle = value;
            }
        }

        /// <summary>
        /// Defaults to false, as with every field here. This class has no Validate, so its settings
        /// are checked only in their setters.
        /// </summary>
        private bool _clustered;

        /// <summary>
        /// Indicates whether bars with the same category should appear inside of each other.
        /// Specify where multiple rows exist within a category.
        /// Only applies to bar charts, and does not apply to exploded/stacked bar charts.
        /// The default value is false.
        /// </summary>
        public bool Clustered
        {
            get { return _clustered; }
            set { _clustered = value; }
        }
        #endregion
    }
}
