/*
 * Turns a bar's bounds and style settings into a render item by choosing an optional stroke line
 * and an optional fill backdrop fitted to the bounds. It then builds a SpikeShape for the Simple,
 * Pyramid and Custom styles and a BoxBarShape for all other styles. GetHeightFactor supplies the
 * height coefficient for both shape kinds, and Elevation/100 supplies the width coefficient.
 */
using System;
using System.Drawing;

using Axh = GrapeCity.QuaveRen.Chart.Core.Objects.BarStyle;


namespace GrapeCity.QuaveRen.Chart.Rendering
{
    class BarShapeRenderer : BarShapeFactory
    {
        public BarShapeRenderer( SeriesLayer layer )
            : base( layer, false )
        {
        }

        protected BarShapeRenderer( SeriesLayer layer, bool variant )
            : base( layer, variant )
        {
        }

        protected override RenderItem CreateShape( ChartRendererBase renderer, RectangleF bounds, LineStyle3 style )
        {
            BarSettings settings = style as BarSettings;
            // A stroke is kept only for bars at least 4 units wide and 4 units tall in either
            // direction, so a 3-by-20 bar is drawn without one.
            GrapeCity.QuaveRen.Chart.Graphics.Line line =
                Math.Abs( bounds.Height ) >= 4 && bounds.Width >= 4 &&
                settings != null && settings.StrokeLine != null ? settings.StrokeLine : null;

            GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop = null;
            // Bars with nonzero height (positive or negative) are filled; zero height gets no backdrop.
            if( settings != null && settings.Fill != null && bounds.Height != 0 )
            {
                backdrop = settings.Fill.Backdrop;
                backdrop.ede = true;
                backdrop.FitToRectangle( bounds );
            }

            // Null means there is nothing to draw. Past this check, settings is non-null, because
            // both line and backdrop require it.
            if( backdrop == null && line == null )
                return null;

            RenderItem shape;

            if( settings.Style == Axh.Simple || settings.Style == Axh.Pyramid || settings.Style == Axh.Custom )
            {
                int sides;
                float angle;
                if( settings.Style == Axh.Custom )
                {
                    sides = settings.Segments;
                    angle = settings.Spacing;
                }
                else
                {
                    sides = 4;	// sides
                    angle = 45;	// degrees
                }
                var spike = new SpikeShape( line, backdrop, bounds );
                spike.SpikeLength = GetHeightFactor( settings );	// pyramid height coeff
                spike.Scale = settings.Elevation / 100f;	// width coeff
                spike.SpikeCount = sides;
                // Converts degrees to radians, so the default 45 becomes about 0.785.
                spike.StartAngle = (float)Math.PI * angle / 180;
                shape = spike;
            }
            else
            {
                // Other styles, such as Cone, get a box shape that takes the same height and width
                // coefficients.
                shape = new BoxBarShape( line, backdrop, bounds ) { efq = GetHeightFactor( settings ), efr = settings.Elevation / 100f };
            }
            return shape;
        }

        /// <summary>
        /// Maps the style to a fraction: Pyramid gives 0, Cone and Custom give Opacity/100 (50
        /// gives 0.5), and every other style gives 1.
        /// </summary>
        private float GetHeightFactor( BarSettings settings )
        {
            int pyramidHeight = 0;
            switch( settings.Style )
            {
                case Axh.Pyramid:
                    pyramidHeight = 0;
                    break;
                case Axh.Cone:
                case Axh.Custom:
                    pyramidHeight = settings.Opacity;
                    break;
                default:
                    pyramidHeight = 100;
                    break;
            }
            return pyramidHeight / 100f;
        }
    }
}
