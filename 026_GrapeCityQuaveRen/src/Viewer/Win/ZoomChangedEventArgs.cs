namespace GrapeCity.QuaveRen.Viewer.Win
{
    using System;

    /// <summary>
    /// Provides data for the ZoomChanged event.
    /// </summary>
    public sealed class ZoomChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Set once at construction. The parameterless constructor supplies 1, and no range check
        /// is applied, so zero or negative values pass through.
        /// </summary>
        private readonly double zoom;

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoomChangedEventArgs"/> class.
        /// </summary>
        public ZoomChangedEventArgs(double zoom)
        {
            this.zoom = zoom;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoomChangedEventArgs"/> class.
        /// </summary>
        public ZoomChangedEventArgs()
            : this(1)
        {
        }

        /// <summary>
        /// Gets a new zoom value, used for rendering.
        /// </summary>
        public double Zoom
        {
            get { return this.zoom; }
        }
    }
}
