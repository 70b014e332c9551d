using System;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Defines the three-dimensional view properties that Chart should use to render itself.
    /// </summary>
    [Serializable]
    public sealed class ThreeDProperties
    {
        /// <summary>
        /// This class has no Validate. Its values are checked only by the setters at the moment
        /// they are assigned.
        /// </summary>
        private bool _enabled;
        private ThreeDPropertiesProjectionMode _projectionMode;
        /// <summary>
        /// The nullable ints tell "not set" (null) apart from an explicit 0.
        /// </summary>
        private int? _rotation;
        private int? _inclination;
        private int? _perspective;
        private ThreeDPropertiesShading _shading;
        private int? _wallThickness;
        private ThreeDPropertiesDrawingStyle _drawingStyle;
        private bool _clustered;

        #region Constructor
        /// <summary>
		/// Constructs a ThreeDProperties object.
		/// </summary>
        public ThreeDProperties()
        {
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Specifies whether to enable the view.
        /// </summary>
        public bool Enabled
        {
            get { return this._enabled; }
            set { this._enabled = value; }
        }

        /// <summary>
        /// Specifies whether to use Perspective or Oblique projection mode when rendering the view, as defined in the ThreeDPropertiesProjectionMode enumeration.
        /// </summary>
        public ThreeDPropertiesProjectionMode ProjectionMode
        {
            get { return this._projectionMode; }
            set
            {
                Validator2.ValidateEnum(value, typeof(ThreeDPropertiesProjectionMode));
                this._projectionMode = value;
            }
        }

        /// <summary>
        /// Specifies the clockwise angle (in degrees) to rotate a 3D view around the vertical axis.
        /// </summary>
        public int? Rotation
        {
            get { return this._rotation; }
            set
            {
                // Rotation and Inclination are both limited to -90 through 90 degrees.
                Validator2.ValidateInteger(value, -90, 90);
                this._rotation = value;
            }
        }

        /// <summary>
        /// A value (in degrees) representing how much the X and Y axes can be inclined relative to the screen. Valid values range from -90 to 90, with 0 specifying that the screen and the tilted X and Y axes all lie in the same plane.
        /// </summary>
        public int? Inclination
        {
            get { return this._inclination; }
            set
            {
                Validator2.ValidateInteger(value, -90, 90);
                this._inclination = value;
            }
        }

        /// <summary>
        /// A percentage value representing the distortion to apply when Client should display a 3D view in Perspective projection mode. Valid values range from 0 to 100, with 0 specifying minimum distortion and 100 specifying maximum distortion.
        /// </summary>
        public int? Perspective
        {
            get { return this._perspective; }
            set
            {
                // This check gets no range, so the 0 to 100 described above is not enforced here.
                Validator2.ValidateInteger(value);
                this._perspective = value;
            }
        }

        /// <summary>
        ///Specifies whether to draw a shadow for Line charts using the Real shading method.
        /// </summary>
        public ThreeDPropertiesShading Shading
        {
            get { return this._shading; }
            set
            {
                Validator2.ValidateEnum(value, typeof(ThreeDPropertiesShading));
                this._shading = value;
            }
        }

        /// <summary>
        /// A value representing, as a percentage of the graph area, the width of the axis walls behind a 3D chart area.
        /// </summary>
        public int? WallThickness
        {
            get { return this._wallThickness; }
            set
            {
                // WallThickness is checked without bounds, the same as Perspective.
                Validator2.ValidateInteger(value);
                this._wallThickness = value;
            }
        }

        /// <summary>
        /// Specifies the 3D drawing style to use for items such as pie and column charts.
        /// </summary>
        public ThreeDPropertiesDrawingStyle DrawingStyle
        {
            get { return this._drawingStyle; }
            set
            {
                Validator2.ValidateEnum(value, typeof(ThreeDPropertiesDrawingStyle));
                this._drawingStyle = value;
            }
        }

        /// <summary>
        /// Specifies whether to display marks for each column in the chart when drawing chart columns in a three-dimensional plot area.
        /// </summary>
        public bool Clustered
        {
            get { return this._clustered; }
            set { this._clustered = value; }
        }
        #endregion Properties
    }
}
