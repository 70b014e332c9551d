/*
 * Draws a smooth curve through Points using the device's DrawCurve with LineStyle and Tension.
 * Nothing is drawn when Points is null or holds fewer than two points.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	/// <summary>
	/// Smooth curve through a set of points.
	/// </summary>
	internal sealed class Curve : Shape
    {
        /// <summary>
        /// Used as the starting Tension for both constructors.
        /// </summary>
        public const float DEF_TENSION = .5f;

        #region private data
        
        private Line _lineStyle = null;
        private PointF[] _pointData = null;
        private float _tension = DEF_TENSION;

        #endregion
        
        #region public ctors
        /// <summary>
        /// Leaves Points and LineStyle null, so nothing is drawn until Points is set.
        /// </summary>
        public Curve()
        {
        }

        public Curve(Line lineStyle, PointF[] pointData)
        {
            _lineStyle = lineStyle;
            _pointData = pointData;
        }
        #endregion

        #region public interface
        public PointF[] Points
        {
            get {return _pointData;}
            set {_pointData = value;}
        }

        public Line LineStyle
        {
            get { return _lineStyle; }
            set { _lineStyle = value; }
        }

        public float Tension
        {
            get { return _tension; }
            set { _tension = value; }
        }
        #endregion

        protected override void DrawInternal(DrawingDevice d)
        {
            if( _pointData != null &&  _pointData.Length > 1 )
                d.DrawCurve( this.LineStyle, Tension, _pointData);
        }
	}
}
