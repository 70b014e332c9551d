namespace GrapeCity.DataVisualization.Chart
{
    public class _BELROVANPointAttachmenInfo : PointAttachInfo
    {
        bool _swapped;
        double _xposition;
        double _yposition;
        double _radialAngle;
        /// <summary>
        /// Whether axes are swapped.
        /// </summary>
        public bool swapped { get => this._swapped; set => this._swapped = value; }
        /// <summary>
        /// The x Position.
        /// </summary>
        public double xposition { get => this._xposition; set => this._xposition = value; }
        /// <summary>
        /// The y position.
        /// </summary>
        public double yposition { get => this._yposition; set => this._yposition = value; }
        /// <summary>
        /// The radian.
        /// </summary>
        public double radialAngle { get => this._radialAngle; set => this._radialAngle = value; }
        /// <summary>
        /// constructor
        /// </summary>
        public _BELROVANPointAttachmenInfo(IPoint point, Vector xDir, Vector yDir, Vector xOffsetDir, Vector yOffsetDir) : base(point, xDir, yDir, xOffsetDir, yOffsetDir) {
        }
    }
}
