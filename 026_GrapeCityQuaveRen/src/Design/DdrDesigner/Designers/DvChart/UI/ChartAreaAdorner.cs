/*
 * Draws selection outlines over a chart's plot areas in the designer and lets a click pick one of
 * them. AreaAdorner builds one AreaGlyph per area on a single adorner bound to the designer's
 * behavior service, and marks the glyph whose component equals the selected one. Each glyph maps
 * its stored rectangle into the chart control's on-screen space for hit testing and painting. It
 * draws dashed edges with corner circles only while selected. A click selects the chart component
 * first, and only selects the area once the designer already has a selected item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI
{
    internal class AreaAdorner
    {
        public Adorner Adorner { get; }

        /// <summary>
        /// Equals here is the static object.Equals, so a null selected component matches an area
        /// whose component is also null.
        /// </summary>
        public AreaAdorner(DvChartDesigner designer, IEnumerable<Area> areas, IComponent selected)
        {
            Adorner = new Adorner(designer.BehaviorService);

            foreach (var area in areas)
            {
                var areaGlyph = new AreaGlyph(designer, area.Rectangle, area.Component);
                if (Equals(area.Component, selected))
                {
                    areaGlyph.IsSelected = true;
                }
                Adorner.Glyphs.Add(areaGlyph);
            }
        }
    }

    internal class AreaGlyph : Glyph
    {
        private readonly DvChartDesigner _designer;
        private readonly Rectangle _bounds;
        private readonly IComponent _component;
        private bool _selected;
        /// <summary>
        /// Each corner marker is drawn in a square of 2 * 3 = 6 units centered on the point it
        /// marks.
        /// </summary>
        private const int CornerCircleRadius = 3;

        internal AreaGlyph(DvChartDesigner designer, Rectangle bounds, IComponent component) : base(designer.Behavior)
        {
            _designer = designer;
            _bounds = bounds;
            _component = component;
        }

        public override Rectangle Bounds
        {
            get
            {
                // _bounds is relative to the chart control in unscaled units. The control glyph's
                // origin is unscaled and added as an offset, and the sum is then scaled and
                // rounded; e.g. a control origin of (10, 20) and an area at (5, 5, 40, 30) give
                // (15, 25, 40, 30) before scaling. Clipping to the control glyph keeps an area
                // that reaches past the chart from being drawn or hit outside it.
                Point parentLocation = _designer.ConversionService.ReverseScale(_designer.ControlGlyph.Bounds).Location;
                Rectangle bounds = _bounds;
                bounds.Offset(parentLocation);
                bounds = Rectangle.Round(_designer.ConversionService.Scale(bounds));
                bounds.Intersect(_designer.ControlGlyph.Bounds);
                return bounds;
            }
        }

        public IComponent AreaComponent => _component;

        public override IComponent Component => _designer.Component;

        public override Cursor GetHitTest(Point point)
        {
            // A point outside the clipped bounds gives null, so only points over the visible part
            // of the area get the behavior's cursor.
            if (!Bounds.Contains(point))
                return null;
            
            return Behavior.Cursor;
        }

        internal bool IsSelected
        {
            get => _selected;
            set
            {
                // The designer's area reset runs before this flag is written, so the reset cannot
                // undo the selection being set here; setting false skips the reset.
                if (value)
                    _designer.ResetAreaSelection();

                _selected = value;
            }
        }

        public override void Paint(PaintEventArgs pe)
        {
            if (IsSelected)
            {
                // Graphics state is saved and then restored in finally, so nothing changed while
                // drawing carries over to later painting, even if drawing throws.
                var state = pe.Graphics.Save();
                try
                {
                    DrawSelection(pe, Bounds);
                }
                finally
                {
                    pe.Graphics.Restore(state);
                }
            }
        }

        public override Guid UIContext => Services.Infrastructure.CommandConstants.DvChartUIContext;
        public override Control ComponentDesigner => _designer;

        internal override object GetObjectAtPoint(Point point)
        {
            // With nothing selected in the designer, a click selects the whole chart and leaves
            // this area unselected; the area itself is only picked on a later click.
            if (_designer.SelectedItem == null)
            {
                _designer.SelectedItem = _designer.Component;

                return _designer.Component;
            }

            IsSelected = true;

            _designer.SelectedItem = _component;
            // Repaints the adorner layer so the new selection outline appears.
            _designer.BehaviorService.Invalidate();

            return _component;
        }

        private static void DrawSelection(PaintEventArgs pe, RectangleF bounds)
        {
            // Shifting back by the radius centers each 6-unit circle box on its corner instead of
            // starting it there.
            float left = bounds.X - CornerCircleRadius,
                  top = bounds.Y - CornerCircleRadius;

            using (var brush = new SolidBrush(Color.Black))
            using (var penCircle = new Pen(brush))
            using (var penDash = new Pen(brush) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            {
                // Lines
                pe.Graphics.DrawLine(penDash, bounds.X + CornerCircleRadius, bounds.Y, bounds.X + bounds.Width - CornerCircleRadius, bounds.Y);
                // Like the top edge, this bottom edge stops a radius short of each corner, where a
                // circle covers it; the side edges below do the same vertically.
                pe.Graphics.DrawLine(penDash, bounds.X + CornerCircleRadius, bounds.Y + bounds.Height, bounds.X + bounds.Width - CornerCircleRadius, bounds.Y + bounds.Height);

                pe.Graphics.DrawLine(penDash, bounds.X, bounds.Y + CornerCircleRadius, bounds.X, bounds.Y + bounds.Height - CornerCircleRadius);
                pe.Graphics.DrawLine(penDash, bounds.X + bounds.Width, bounds.Y + CornerCircleRadius, bounds.X + bounds.Width, bounds.Y + bounds.Height - CornerCircleRadius);

                // Circles
                if (bounds.Width < CornerCircleRadius * 2)
                {
                    // An area narrower than a circle (under 6 units) gets only two circles,
                    // centered horizontally on the top and bottom edges; e.g. width 4 centers them
                    // at X + 2.
                    DrawCornerCircle(pe.Graphics, penCircle, left + bounds.Width / 2, top);
                    DrawCornerCircle(pe.Graphics, penCircle, left + bounds.Width / 2, top + bounds.Height);
                }
                else if (bounds.Height < CornerCircleRadius * 2)
                {
                    // A flat area (height under 6) instead gets circles at the middle of its left
                    // and right edges.
                    DrawCornerCircle(pe.Graphics, penCircle, left, top + bounds.Height / 2);
                    DrawCornerCircle(pe.Graphics, penCircle, left + bounds.Width, top + bounds.Height / 2);
                }
                else
                {
                    DrawCornerCircle(pe.Graphics, penCircle, left, top);
                    DrawCornerCircle(pe.Graphics, penCircle, left + bounds.Width, top);
                    DrawCornerCircle(pe.Graphics, penCircle, left, top + bounds.Height);
                    DrawCornerCircle(pe.Graphics, penCircle, left + bounds.Width, top + bounds.Height);
                }
            }
        }

        private static void DrawCornerCircle(Graphics graphics, Pen pen, float x, float y)
        {
            // The white fill goes first and the outline second, so the marker hides the dashed
            // line beneath it.
            graphics.FillEllipse(Brushes.White, x, y, CornerCircleRadius * 2, CornerCircleRadius * 2);
            graphics.DrawEllipse(pen, x, y, CornerCircleRadius * 2, CornerCircleRadius * 2);
        }
    }
}
