/*
 * Lets the user drag the bottom edge of an expanded section on the design surface to change its
 * height, and double-click that edge to size the section to fit. IsOverHotArea finds the section
 * whose bottom edge is under the pointer and stores it in _sectionSurface. PerformResize,
 * UpdateDecoration and OnDoubleClick then act on that stored section, so the hit test must run
 * before them. Drag deltas go from screen to designer to report units before being added to the
 * height.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
    internal sealed class SectionHeightBehavior : PaperWidthBehavior
    {
        /// <summary>
        /// The pointer is on an edge when its designer Y is from 3 above to 1 below a section's
        /// bottom; with bottom 100, Y 97 to 101 match.
        /// </summary>
        private const int ResizeMarginTop = -3;
        private const int ResizeMarginBottom = 1;
        private readonly DesignSurfaceView _designSurfaceView;
        private SectionSurface _sectionSurface;

        public SectionHeightBehavior(DesignSurfaceView surfaceView, BehaviorsGroup group)
            : base(surfaceView, group)
        {
            if (surfaceView == null) throw new ArgumentNullException("surfaceView");
            _designSurfaceView = surfaceView;
        }

        protected override Rectangle GetDragBox(Point location)
        {
            // Gives a box 1200 wide and 4 tall, centred on the location.
            return Rectangle.Inflate(new Rectangle(location, Size.Empty), 600, 2);
        }

        private ISectionItem Section
        {
            get
            {
                return _sectionSurface;
            }
        }

        protected override bool IsOverHotArea(Point point)
        {
            var report = _designSurfaceView.Report;
            if (report == null)
                return false;
            // The report's print width, in designer X, is the right limit of the hot area.
            var max = _designSurfaceView.ReportToDesignerX(_designSurfaceView.Report.PrintWidth);
            if (_designSurfaceView.ScreenToDesigner(point).X > max)
                return false;

            // The first match in Items order wins; disabled or collapsed sections are skipped so a
            // neighbouring edge can still match.
            foreach (var section in _designSurfaceView.Items)
            {
                var difference = _designSurfaceView.ScreenToDesigner(point).Y - section.Bounds.Bottom;
                if (difference < ResizeMarginTop || difference > ResizeMarginBottom)
                    continue;

                var sectionSurface = section as SectionSurface;
                if (sectionSurface == null || sectionSurface.IsDisabled
                    || !_designSurfaceView.IsSectionExpanded(sectionSurface))
                    continue;
                _sectionSurface = sectionSurface;
                return true;
            }
            return false;
        }

        protected override void PerformResize(Size delta)
        {
            var reportDelta = _designSurfaceView.DesignerToReport(_designSurfaceView.ScreenToDesigner(delta));
            // A drag with no height change in report units leaves the section untouched.
            if (reportDelta.Height == 0f)
                return;
            Section.UpdateHeight(Section.Height + reportDelta.Height);
        }

        protected override void UpdateCursor()
        {
            _designSurfaceView.Cursor = Cursors.SizeNS;
        }

        protected override void UpdateDecoration(Point p)
        {
            if (_decorationLayer == null)
            {
                _decorationLayer = _designSurfaceView.CreateDecorationLayer();
            }
            // Keeps the guide from going above the section top: with top 50 and pointer Y 30, Y
            // becomes 50.
            var heigth = Math.Max(_designSurfaceView.ScreenToDesigner(p).Y, _sectionSurface.Bounds.Top);
            UpdateDecorationItems(new Point(_sectionSurface.Bounds.Right, heigth));
        }

        public override void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
        {
            if (e.Handled)
                return;

            if (_mouseDownPoint.IsEmpty)
                return;

            // Hit-testing the mouse-down point also refreshes _sectionSurface before it is sized.
            if (IsOverHotArea(_mouseDownPoint))
            {
                _sectionSurface.Section.SizeToFit(true);
                e.Handled = true;
            }
        }
    }
}
