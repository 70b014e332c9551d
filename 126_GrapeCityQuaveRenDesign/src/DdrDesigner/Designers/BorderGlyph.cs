/*
 * Draws the outline of a rectangle with a separately rounded corner on each side, as a glyph on
 * the designer's adorner layer. The constructor subscribes to the controller's
 * RoundingUpdatedInternal event. Each time it fires, the glyph re-reads its bounds from the
 * behavior service and caches one radius per corner, using zero for corners whose rounding is
 * disabled. CreateBorderPath turns the cached bounds and radii into a closed GraphicsPath, which
 * derived classes stroke in Paint.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TextBox = GrapeCity.QuaveRen.SectionReportModel.TextBox;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    #region Class BorderGlyph
    internal abstract class BorderGlyph : Glyph
    {
        #region Fields
        protected readonly SmartPanelBehaviorService _behaviorService;
        protected readonly RectangleRoundingsController _roundingsController;
        /// <summary>
        /// Cached rectangle that Bounds returns. It stays an empty rectangle until the first
        /// RoundingUpdatedInternal event reaches SetBounds.
        /// </summary>
        private Rectangle _bounds;
        protected int _topLeftRadius;
        protected int _topRightRadius;
        protected int _bottomLeftRadius;
        protected int _bottomRightRadius;
        #endregion Fields

        #region Constructors

        protected BorderGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController)
            : base(new TransparentBehavior())
        {
            if (behaviorService != null)
                _behaviorService = behaviorService;

            if (roundingsController != null)
            {
                _roundingsController = roundingsController;
            }

            // Bounds and radii are only filled in by this event handler, so a glyph painted before
            // the controller first raises it draws from an empty rectangle with zero radii.
            _roundingsController.RoundingUpdatedInternal += RoundingUpdatedInternal;
        }
        #endregion Constructors

        #region Properties
        public SmartPanelBehaviorService BehaviorService
        {
            get { return _behaviorService; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Leaves the previous bounds in place when there is no behavior service or it has no
        /// adorner window control yet.
        /// </summary>
        private void SetBounds()
        {
            if (BehaviorService != null)
            {
                if (BehaviorService.AdornerWindowControl != null)
                {
                    _bounds = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(BehaviorService);
                }
            }
        }


        private void RoundingUpdatedInternal(RoundingChangedEventArgs args)
        {
            if (args != null)
            {
                SetBounds();
                SetRoundings(args.RectangleRoundings);
            }
        }

        /// <summary>
        /// A disabled corner gets radius zero, so CreateBorderPath draws it square. For example,
        /// roundings of 10 on every corner with only TopLeft enabled give radii 10, 0, 0, 0.
        /// </summary>
        protected void SetRoundings(RectangleRoundings roundings)
        {
            _topLeftRadius = _roundingsController.IsEnabledRounding(CornerType.TopLeft) ? roundings.GetRounding(CornerType.TopLeft) : 0;
            _topRightRadius = _roundingsController.IsEnabledRounding(CornerType.TopRight) ? roundings.GetRounding(CornerType.TopRight) : 0;
            _bottomLeftRadius = _roundingsController.IsEnabledRounding(CornerType.BottomLeft) ? roundings.GetRounding(CornerType.BottomLeft) : 0;
            _bottomRightRadius = _roundingsController.IsEnabledRounding(CornerType.BottomRight) ? roundings.GetRounding(CornerType.BottomRight) : 0;
        }
        #endregion Methods
        public override Rectangle Bounds
        {
            get
            {
                return _bounds;
            }
        }

        /// <summary>
        /// Traces the outline clockwise: top-left arc, top edge, top-right arc, right edge,
        /// bottom-right arc, bottom edge, bottom-left arc, left edge. Example: bounds (0,0,100,50)
        /// with only top-left radius 10 gives an arc in the 20x20 box at (0,0) from 180° sweeping
        /// 90°, then lines (10,0)-(100,0), (100,0)-(100,50), (100,50)-(0,50), (0,50)-(0,10), and
        /// the figure is closed.
        /// </summary>
        protected GraphicsPath CreateBorderPath()
        {
            GraphicsPath path = new GraphicsPath();

            Rectangle rect = this.Bounds;

            int x1 = rect.X + _topLeftRadius;
            int y1 = rect.Y + _topLeftRadius;
            int x2 = rect.X + rect.Width - _topRightRadius;
            int y2 = rect.Y + _topRightRadius;
            int x3 = rect.X + _bottomLeftRadius;
            int y3 = rect.Y + rect.Height - _bottomLeftRadius;
            int x4 = rect.X + rect.Width - _bottomRightRadius;
            int y4 = rect.Y + rect.Height - _bottomRightRadius;

            // AddArc takes the size of the ellipse's bounding box, so each arc box is twice the
            // corner radius.
            int xs1 = _topLeftRadius * 2;
            int xs2 = _topRightRadius * 2;
            int xs3 = _bottomLeftRadius * 2;
            int xs4 = _bottomRightRadius * 2;

            path.StartFigure();

            // With a zero radius no arc is added, and the two neighbouring lines meet at the
            // corner point itself.
            if (xs1 != 0)
            {
                path.AddArc(Bounds.X, Bounds.Y, xs1, xs1, 180, 90);
            }

            path.AddLine(x1, Bounds.Y, x2, Bounds.Y);

            if (xs2 != 0)
            {
                path.AddArc(x2 - _topRightRadius, Bounds.Y, xs2, xs2, 270, 90);
            }

            // x2 + _topRightRadius is rect.X + rect.Width, so this is the right edge running from
            // the end of the top-right arc down to the start of the bottom-right arc.
            path.AddLine(x2 + _topRightRadius, y2, x2 + _topRightRadius, y4);

            if (xs4 != 0)
            {
                path.AddArc(x4 - _bottomRightRadius, y4 - _bottomRightRadius, xs4, xs4, 0, 90);
            }

            // y4 + _bottomRightRadius is the bottom edge of the bounds, drawn right to left toward
            // the bottom-left arc.
            path.AddLine(x4, y4 + _bottomRightRadius, x3, y4 + _bottomRightRadius);

            if (xs3 != 0)
            {
                path.AddArc(Bounds.X, y3 - _bottomLeftRadius, xs3, xs3, 90, 90);
            }

            path.AddLine(Bounds.X, y3, Bounds.X, y1);

            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Supplies no cursor for any point.
        /// </summary>
        public override Cursor GetHitTest(Point point)
        {
            return null;
        }

        public override Control ComponentDesigner
        {
            get { return null; }
        }

    }
    #endregion Class BorderGlyph


}
