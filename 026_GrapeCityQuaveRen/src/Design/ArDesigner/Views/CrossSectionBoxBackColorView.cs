/*
 * Draws only the background fill of a cross-section box. It passes no view part to the base view
 * and turns off all interaction: there are no adornments, decorations or snap points, hit tests
 * return HitNull, and the cursor stays the default. The fill is a rounded rectangle whose corner
 * radii come from the box's settings and are converted to pixels. Drawing is skipped when the back
 * color is empty or transparent.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Views
{
    /// <summary>
    /// Partial view type which represents the background color 
    /// of <see cref="CrossSectionBox" /> control item
    /// </summary>
    internal sealed class CrossSectionBoxBackColorView : CrossSectionBoxView
    {
        /// <summary>
        /// CrossControlViewPart.None is passed because this view stands for the fill, not for any
        /// part of the outline.
        /// </summary>
        public CrossSectionBoxBackColorView(SectionSurface surface, IControlItem controlItem) :
            base(surface, controlItem, CrossControlViewPart.None)
        {
        }

        #region not/partially implemented overrides
        /// <summary>
        /// With no adornments, this view draws no handles and has no handle hit areas.
        /// </summary>
        protected override IEnumerable<Adornment> GetAdornments()
        {
            return new Adornment[0];
        }

        public override Cursor GetCursor(HitTestPoints hitTestPoint)
        {
            return Cursors.Default;
        }

        public override IEnumerable<DecorationItem> GetDecorations(HitTestPoints hitTestPoints, SizeF delta, DecorationViewOptions options)
        {
            return new DecorationItem[0];
        }

        public override IEnumerable<DecorationItem> GetDecorations(PointF start, PointF end)
        {
            return new DecorationItem[0];
        }

        /// <summary>
        /// Returning HitNull means a click never selects or drags the box through this view.
        /// </summary>
        public override HitTestPoints HitTest(Point p)
        {
            return HitTestPoints.HitNull;
        }

        public override HitTestPoints AdornmentHitTest(Point p)
        {
            return HitTestPoints.HitNull;
        }

        public override IEnumerable<SnapPoint> GetFixedPoints()
        {
            return new SnapPoint[0];
        }

        public override IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
        {
            return new SnapPoint[0];
        }
        #endregion

        /// <summary>
        /// A corner whose own radius is null falls back to r.Default. All four radii are converted
        /// using the horizontal DPI.
        /// </summary>
        protected override void Draw(IRenderContext context, Rectangle rect, CornersRadius r)
        {
            Color color;
            if (!TryGetBackColor(out color))
                return;

            using (Brush brush = new SolidBrush(color))
            {
                context.Graphics.FillRound(rect, brush, 
                    ToPixels(r.TopLeft ?? r.Default, context.Graphics.DpiX), 
                    ToPixels(r.TopRight ?? r.Default, context.Graphics.DpiX), 
                    ToPixels(r.BottomRight ?? r.Default, context.Graphics.DpiX), 
                    ToPixels(r.BottomLeft ?? r.Default, context.Graphics.DpiX));
            }
        }

        private bool TryGetBackColor(out Color color)
        {
            // The cast requires the report item to be a CrossSectionBox and throws an invalid cast
            // for any other item type.
            CrossSectionBox csb = (CrossSectionBox)ControlItem.ReportItem;
            color = csb.BackColor;
            // Colors are compared by ARGB value, so any color whose ARGB equals that of Empty or
            // Transparent counts as no fill, whatever its name.
            return (color.ToArgb() != Color.Empty.ToArgb()) && (color.ToArgb() != Color.Transparent.ToArgb());
        }
    }
}
