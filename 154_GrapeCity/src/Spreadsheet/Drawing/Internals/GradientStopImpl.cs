namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    using GrapeCity.Drawing;

    /// <summary>
    /// Represents a GradientStop.
    /// </summary>
    internal sealed class GradientStopImpl : IGradientStop
    {
        #region Fileds and Constructors
        /// <summary>
        /// Current gradient stop index.
        /// </summary>
        private int _colorStopIndex;

        /// <summary>
        /// Current shape.
        /// </summary>
        private Shape[] _shapes;

        /// <summary>
        /// Is shape or text, True: Text Effect Format, false: Shape Effect Format.
        /// </summary>
        private bool _isText;

        /// <summary>
        /// Fill color of gradient if true, otherwise it's shape outline color.
        /// </summary>
        private bool _isFill;

        /// <summary>
        /// Fore color of gradient if true, otherwise it's background color.
        /// </summary>
        private bool _isForeColor;

        /// <summary>
        /// Initializes a new object that represents the specific GradientStop.
        /// </summary>
        /// <param name="shapes">The specified shapes in GradientStop interface.</param>
        /// <param name="colorStopIndex">The specified color stop index in GradientStop interface.</param>
        /// <param name="isText">Text or shape format flag.</param>
        public GradientStopImpl(Shape[] shapes, int colorStopIndex, bool isText, bool isFill, bool isForeColor)
        {
            _colorStopIndex = colorStopIndex;
            _shapes = shapes;
            _isText = isText;
            _isFill = isFill;
            _isForeColor = isForeColor;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets a value that represents the IColorFormat instance.
        /// </summary>
        public IColorFormat Color
        {
            get
            {
                return new GradientColorFormatImpl(this._shapes, this._colorStopIndex, this._isText, _isFill, _isForeColor);
            }
        }

        /// <summary>
        /// Gets or sets a value that represents the position of the gradient stop.
        /// </summary>
        public double Position
        {
            get
            {
                // Reads only the first shape, so with several shapes this reports that shape's
                // stop.
                var gradients = GradientColorFormatImpl.GetGradientStops(this._shapes[0], _isText, _isFill, true);
                if (gradients == null)
                {
                    return 0;
                }
                else
                {
                    // The stop index is not range-checked here; an index past the stop count will
                    // throw.
                    return gradients[_colorStopIndex].Position;
                }
            }

            set
            {
                // Values outside 0 to 1, or NaN, leave the position unchanged.
                if (!(value >= 0 && value <= 1))
                    return;

                GradientColorFormatImpl.SetGradientColorInfor(this._shapes, _colorStopIndex, GradientColorFormatImpl.UpdateColorInfor.Position, _isText, _isFill, _isForeColor, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that represents the transparency of the gradient stop.
        /// </summary>
        public double Transparency
        {
            get
            {
                var gradients = GradientColorFormatImpl.GetGradientStops(this._shapes[0], _isText, _isFill, true);
                if (gradients == null)
                {
                    return 0;
                }
                else
                {
                    // Converts stored alpha to transparency, so alpha 0.6 reads as 0.4.
                    return 1 - gradients[_colorStopIndex].Color.GetColorTransformValue(GrapeCity.Core.ColorTransformType.Alpha, 1d);
                }
            }

            set
            {
                // Values outside 0 to 1, or NaN, are ignored.
                if (!(value >= 0 && value <= 1))
                    return;
                GradientColorFormatImpl.SetGradientColorInfor(this._shapes, _colorStopIndex, GradientColorFormatImpl.UpdateColorInfor.Transparency, _isText, _isFill, _isForeColor, value);
            }
        }
        #endregion
    }
}
