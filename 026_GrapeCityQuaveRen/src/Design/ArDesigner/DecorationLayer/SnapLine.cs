/*
 * Draws a guide line between two points, with its colour and width chosen by snap-line type, and
 * invalidates the rectangle spanned by the endpoints. For bounds lines, the colour contrasts with
 * the back colour of the section whose surface contains the start point.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    internal sealed class SnapLine : DecorationItem
    {
        private readonly Point _start;
        private readonly Point _end;
        private readonly SnapLineType _type;
        /// <summary>
        /// This view may be null; then no section is searched and the default bounds colour is
        /// used.
        /// </summary>
        private readonly DesignSurfaceView _designSurfaceView;

        public SnapLine(SnapLineType type, Point start, Point end, DesignSurfaceView designSurfaceView)
        {
            _type = type;
            _start = start;
            _end = end;
            _designSurfaceView = designSurfaceView;
        }
        
        public override void PaintImpl(Graphics graphics)
        {
            using (Pen LinePen = CreateSnapLinePen(_type))
            {
                graphics.DrawLine(LinePen, this._start, this._end);
            }
        }

        public override void UpdateScreenArea(IInvalidAreaContainer path)
        {
            var start = this._start;
            int deltaX = this._start.X - this._end.X;
            int deltaY = this._start.Y - this._end.Y;

            // Start is moved to the smaller coordinate so the rectangle is normalised. For
            // example, start (50,10) and end (20,10) give deltaX 30, start.X 20 and a size of
            // 30×0.
            if (deltaX > 0)
            {
                start.X -= deltaX;
            }

            if (deltaY > 0)
            {
                start.Y -= deltaY;
            }

            path.AddRectangle(new Rectangle(start, new Size(Math.Abs(deltaX), Math.Abs(deltaY))));
        }

        /// <summary>
        /// Control lines use the decoration colour at width 2; every other type gets a 1-wide pen
        /// in its own colour.
        /// </summary>
        Pen CreateSnapLinePen(SnapLineType type)
        {
            Color weight;

            switch (type)
            {
                case SnapLineType.Control:
                    return new Pen(Defaults.DecorationColor, 2);
                case SnapLineType.Baseline:
                    weight = Defaults.BaseLineColor;
                    break;
                case SnapLineType.SizeBorder:
                    weight = Defaults.SizeBorderColor;
                    break;
                default:
                    // get the containing section color
                    var section = LocateSection(_designSurfaceView);
                    // The section's back colour decides the contrast; with no section, the empty
                    // colour keeps plain blue.
                    weight = Defaults.GetBoundsSnapLineColor(section != null? section.Section.BackColor : Color.Empty);

                    break;
            }

            return new Pen(weight);
        }

        private SectionSurface LocateSection(DesignSurfaceView designSurfaceView)
        {
            if (designSurfaceView == null) return null;

            // Section bounds are grown by 2 on each side, so a start point on or just outside a
            // section edge still finds that section. The first match in Items order wins.
            return designSurfaceView.Items.OfType<SectionSurface>().Select(surfaceItem =>
                new { surfaceItem, bounds = Rectangle.Inflate(surfaceItem.Bounds, 2, 2) })
                                    .Where(b => b.bounds.Contains(_start))
                                    .Select(b => b.surfaceItem).FirstOrDefault();

        }
    }
}
