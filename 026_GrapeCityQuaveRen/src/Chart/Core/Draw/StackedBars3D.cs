/*
 * Replaces the flat stacked-bar rectangle with a 3D pyramid or cone shape and keeps StackedBar's
 * stacking, sorting and drawing. The style's bar type picks the shape and, through GetBarTopRatio,
 * how wide its top is compared with its base.
 */
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using Shape=GrapeCity.QuaveRen.Chart.Graphics.Shape;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal class StackedBar3D : StackedBar
    {
        public StackedBar3D( ChartLayer layer )
            : base( layer, false )
        {
        }

        protected StackedBar3D( ChartLayer layer, bool isStacked100Pct )
            : base( layer, isStacked100Pct )
        {
        }

        protected override Shape getBarShape( Device device, System.Drawing.RectangleF rectBar, SeriesStyle _seriesStyle )
        {
            SeriesStyleBar3D seriesStyle = _seriesStyle as SeriesStyleBar3D;
            // A border is used only when both sides of the bar are at least 4 and the style is a
            // SeriesStyleBar3D.
            GrapeCity.QuaveRen.Chart.Graphics.Line lineBorder =
                ( System.Math.Abs( rectBar.Height ) >= 4 && rectBar.Width >= 4 && seriesStyle != null && seriesStyle.BorderLine != null ) ? seriesStyle.BorderLine : null;
            GrapeCity.QuaveRen.Chart.Graphics.Backdrop backDropFront = null;

            if( seriesStyle != null && seriesStyle.Backdrop != null && rectBar.Height > 0 )
            {
                // The style's backdrop is cloned before being fitted, so fitting one bar does
                // not change the shared style.
                backDropFront = seriesStyle.Backdrop.GraphicsBackdrop.Clone() as GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
                backDropFront.IsInvertedY = true;
                backDropFront.FitToRectangle( rectBar );
            }
            // Both values stay null when the style is not a SeriesStyleBar3D, so this return keeps
            // the seriesStyle reads below from running on a null style.
            if( backDropFront == null && lineBorder == null )
            {
                return null;
            }

            Shape res;
            // Bar, Pyramid and Custom become Pyramid3D shapes; every other bar type becomes a
            // Cone3D.
            if( seriesStyle.BarType == BarStyle.Bar || seriesStyle.BarType == BarStyle.Pyramid || seriesStyle.BarType == BarStyle.Custom )
            {
                Pyramid3D pyr = new Pyramid3D( lineBorder, backDropFront, rectBar );
                int vertCount;
                float angle;
                // Bar and Pyramid use a four-sided base turned 45 degrees; Custom reads its side
                // count and rotation from the style.
                if( seriesStyle.BarType == BarStyle.Custom )
                {
                    vertCount = seriesStyle.VertexNumber;
                    angle = seriesStyle.RotationAngle;
                }
                else
                {
                    vertCount = 4;
                    angle = 45;
                }
                pyr.TopRadiusFactor = GetBarTopRatio( seriesStyle );
                // DepthPct is a percentage, so 50 becomes 0.5.
                pyr.Depth = seriesStyle.DepthPct * 0.01f;
                pyr.VertexCount = vertCount;
                // Converts degrees to radians: 45 becomes about 0.785.
                pyr.RotationAngle = (float)System.Math.PI * angle / 180;
                res = pyr;
            }
            else
            {
                Cone3D con = new Cone3D( lineBorder, backDropFront, rectBar );
                con.TopRadiusFactor = GetBarTopRatio( seriesStyle );
                con.Depth = seriesStyle.DepthPct * 0.01f;
                res = con;
            }
            return res;
        }

        /// <summary>
        /// Pyramid tapers to a point (0), Cone and Custom use the style's BarTopPer, and every
        /// other type keeps a top as wide as its base (1.0). Example: BarTopPer 40 gives 0.4.
        /// </summary>
        private float GetBarTopRatio( SeriesStyleBar3D seriesStyle )
        {
            int percent;
            switch( seriesStyle.BarType )
            {
                case BarStyle.Pyramid:
                    percent = 0;
                    break;
                case BarStyle.Cone:
                case BarStyle.Custom:
                    percent = seriesStyle.BarTopPer;
                    break;
                default:
                    percent = 100;
                    break;
            }
            return percent * 0.01f;
        }
    }

    /// <summary>
    /// drawer for Single-sided cylinder stacked charts
    /// </summary>
    internal sealed class StackedBar3D100Pct : StackedBar3D
    {
        public StackedBar3D100Pct( ChartLayer layer )
            : base( layer, true )
        {

        }
    }
}
