namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    using GrapeCity.Drawing;
    using System;

    /// <summary>
    /// Represents a GradientStops.
    /// </summary>
    internal sealed class GradientStopsImpl : IGradientStops
    {
        #region Fileds and Constructors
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
        /// Initializes a new object that represents the specific GradientStops.
        /// </summary>
        /// <param name="shapes">The specified shapes in gradient stops interface.</param>
        /// <param name="isText">Text or shape effect flag.</param>
        public GradientStopsImpl(Shape[] shapes, bool isText, bool isFill, bool isForeColor)
        {
            this._shapes = shapes;
            _isText = isText;
            _isFill = isFill;
            _isForeColor = isForeColor;
        }
        #endregion

        #region Implements IGradientStops
        /// <summary>
        /// Gets the specified GradientStop.
        /// </summary>
        /// <param name="index">The specified gradient index.</param>
        /// <returns>An IGradientStop instance for the specified gradient stop.</returns>
        public IGradientStop this[int index]
        {
            get
            {
                // Creates a new view on each call; the index is checked only when the stop is read
                // or written.
                return new GradientStopImpl(this._shapes, index, _isText, _isFill, _isForeColor);
            }
        }

        /// <summary>
        /// Gets a value that represents the number of gradient stops in the gradient definition.
        /// </summary>
        public int Count
        {
            get
            {
                // Counts only when the brush is a gradient; any other brush, or none, gives zero.
                Brush brush = ColorFormatImpl.GetBrush(this._shapes[0], _isText, _isFill, true);
                if (brush is GradientBrush)
                    return ((GradientBrush)brush).Stops.Length;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Deletes a specified gradient stop from the gradient definition.
        /// </summary>
        /// <param name="index">Specify which stop will be deleted.</param>
        public void Delete(int index = -1)
        {
            // The default index of -1 is passed unchanged to the shared update routine.
            GradientColorFormatImpl.SetGradientColorInfor(this._shapes, index, GradientColorFormatImpl.UpdateColorInfor.Delete, _isText, _isFill, _isForeColor, null);
        }

        /// <summary>
        /// Inserts a new gradient stop into the gradient.
        /// </summary>
        /// <param name="rgb">The specified color value ,e.g. Red value is 0xFF0000.</param>
        /// <param name="position">The location of the new gradient stop relative to other gradient stops.</param>
        /// <param name="transparency">The transparency of gradient.</param>
        /// <param name="index">Specify which stop will be inserted, "-1" means insert at the end.</param>
        /// <param name="brightness">The specified brightness.</param>
        public void Insert(int rgb, double position, double transparency = 0, int index = -1, double brightness = 0)
        {
            // Reads _shapes[0] before the null check below, so the array must hold at least one
            // shape.
            Shape shape = this._shapes[0];
            int l = _shapes == null ? 0 : _shapes.Length;
            int i = 0;

            do
            {
                shape.NotifyUI(false, true, true);
                Insert(shape, rgb, position, transparency, index, brightness);
                shape.WorksheetDrawing.ClearCachePaintingLayout(shape, true, true);
                shape.NotifyUI(true, true, true);

                if (++i >= l)
                {
                    break;
                }

                shape = _shapes[i];
            }
            while (true);
        }

        private void Insert(Shape shape, int rgb, double position, double transparency = 0, int index = -1, double brightness = 0)
        {
            if (shape == null)
                return;

            var has = ColorFormatImpl.GetBrush(shape, _isText, _isFill, false);

            GradientBrush brush;
            // A shape whose brush is not a gradient is skipped; no gradient is created for it.
            if (has is GradientBrush == false)
                return;
            else
                brush = has as GradientBrush;

            int gradientsLength = brush.Stops.Length + 1;
            var color = System.Drawing.Color.FromArgb(rgb);

            // An index of -1 or past the end appends the stop. With 3 stops and index 5, the stop
            // goes into slot 3 of a 4-slot array.
            if (index == -1 || index > brush.Stops.Length)
            {
                index = brush.Stops.Length;
                Array.Resize(ref brush.Stops, gradientsLength);
            }
            else
            {
                // For a middle index, the stops before it are copied across and the rest shift up
                // one. With 3 stops and index 1, old slots 1 and 2 move to slots 2 and 3.
                var newGradients = new GrapeCity.Drawing.SchemeGradientStop[gradientsLength];
                Array.Copy(brush.Stops, newGradients, index);
                Array.Copy(brush.Stops, index, newGradients, index + 1, gradientsLength - index - 1);

                brush.GradientStops = newGradients;
            }

            // The color is forced fully opaque, so any alpha byte in rgb is ignored; transparency
            // is set apart from it.
            GrapeCity.Core.SchemeColor c = GrapeCity.Core.SchemeColor.CreateArgbColor(color.R, color.G, color.B, 0xFF);
            if (transparency != 0)
                c.Transparency = transparency;

            brush.Stops[index] = new SchemeGradientStop(c, position);

            // Brightness is applied through the shared routine to this shape only, once per
            // inserted shape.
            if (brightness != 0)
                GradientColorFormatImpl.SetGradientColorInfor(new Shape[] { shape }, index, GradientColorFormatImpl.UpdateColorInfor.Brightness, _isText, _isFill, _isForeColor, brightness);
        }
        #endregion
    }
}
