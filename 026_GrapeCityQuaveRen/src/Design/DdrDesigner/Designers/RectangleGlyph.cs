/*
 * Draws a dashed outline, with optionally rounded corners, as a designer adorner glyph over a
 * rectangle being edited. BorderGlyph subscribes to the roundings controller's
 * RoundingUpdatedInternal event. On that event it recomputes its bounds from the behavior service
 * and copies the four corner radii, using 0 for any corner whose rounding is disabled.
 * CreateBorderPath turns those bounds and radii into a closed GraphicsPath.
 * RectangleDashedBorderGlyph also handles RoundingChanging: it updates only the radii and
 * invalidates the behavior service, so Paint redraws the outline while the rounding is being
 * edited.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal abstract class BorderGlyph : Glyph
	{
		protected readonly SmartPanelBehaviorService _behaviorService;
		protected readonly RectangleRoundingsController _roundingsController;
		private Rectangle _bounds;
		protected int _topLeftRadius;
		protected int _topRightRadius;
		protected int _bottomLeftRadius;
		protected int _bottomRightRadius;

		#region Constructors

		protected BorderGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController)
			: base(new TransparentBehavior())
		{
			_behaviorService = behaviorService;
			_roundingsController = roundingsController;
			// Bounds are computed only in this handler, so until the controller raises
			// RoundingUpdatedInternal, Bounds stays the default empty Rectangle.
			_roundingsController.RoundingUpdatedInternal += RoundingUpdatedInternal;
		}

		#endregion

		public SmartPanelBehaviorService BehaviorService
		{
			get { return _behaviorService; }
		}

		#region Private methods

		private void SetBounds()
		{
			// Without an adorner window the previous bounds are kept unchanged.
			if (BehaviorService != null && BehaviorService.AdornerWindowControl != null)
			{
				_bounds = RectangleRoundingsEditorUtils.GetRectangleGlyphBounds(BehaviorService);
			}
		}

		private void RoundingUpdatedInternal(RoundingChangedEventArgs args)
		{
			SetBounds();
			if (args != null)
			{
				SetRoundings(args.RectangleRoundings);
			}
		}

		protected void SetRoundings(RectangleRoundings roundings)
		{
			// A disabled corner gets radius 0, so CreateBorderPath leaves that corner square even
			// if the roundings object holds a value for it.
			_topLeftRadius = _roundingsController.IsEnabledRounding(CornerType.TopLeft) ? roundings.GetRounding(CornerType.TopLeft) : 0;
			_topRightRadius = _roundingsController.IsEnabledRounding(CornerType.TopRight) ? roundings.GetRounding(CornerType.TopRight) : 0;
			_bottomLeftRadius = _roundingsController.IsEnabledRounding(CornerType.BottomLeft) ? roundings.GetRounding(CornerType.BottomLeft) : 0;
			_bottomRightRadius = _roundingsController.IsEnabledRounding(CornerType.BottomRight) ? roundings.GetRounding(CornerType.BottomRight) : 0;
		}

		#endregion

		public override Rectangle Bounds
		{
			get
			{
				return _bounds;
			}
		}

		/// <summary>
		/// Path order is top-left arc, top edge, top-right arc, right edge, bottom-right arc,
		/// bottom edge, bottom-left arc, left edge. For example, with Bounds (0,0,100,50), a
		/// top-left radius of 10 and the other radii 0, the path gets an arc in the box (0,0,20,20)
		/// from 180° sweeping 90°. It then gets a top line (10,0)-(100,0), a right line
		/// (100,0)-(100,50), a bottom line (100,50)-(0,50) and a left line (0,50)-(0,10). The
		/// caller receives the new path.
		/// </summary>
		protected GraphicsPath CreateBorderPath()
		{
			var path = new GraphicsPath();
			var topLeftX = Bounds.X + _topLeftRadius;
			var topLeftY = Bounds.Y + _topLeftRadius;
			var topRightX = (Bounds.X + Bounds.Width) - _topRightRadius;
			var topRightY = Bounds.Y + _topRightRadius;
			var bottomLeftX = Bounds.X + _bottomLeftRadius;
			var bottomLeftY = (Bounds.Y + Bounds.Height) - _bottomLeftRadius;
			var bottomRightX = (Bounds.X + Bounds.Width) - _bottomRightRadius;
			var bottomRightY = (Bounds.Y + Bounds.Height) - _bottomRightRadius;
			var diameterTopLeft = _topLeftRadius * 2;
			var diameterTopRight = _topRightRadius * 2;
			var diameterBottomLeft = _bottomLeftRadius * 2;
			var diameterBottomRight = _bottomRightRadius * 2;

			path.StartFigure();

			// A zero radius adds no arc, so the two straight edges meet at the rectangle's corner.
			if (diameterTopLeft != 0)
				path.AddArc(Bounds.X, Bounds.Y, diameterTopLeft, diameterTopLeft, 180, 90);

			path.AddLine(topLeftX, Bounds.Y, topRightX, Bounds.Y);

			if (diameterTopRight != 0)
				path.AddArc(topRightX - _topRightRadius, Bounds.Y, diameterTopRight, diameterTopRight, 270, 90);

			// topRightX + _topRightRadius is always the right edge, whatever the radius.
			path.AddLine(topRightX + _topRightRadius, topRightY, topRightX + _topRightRadius, bottomRightY);

			if (diameterBottomRight != 0)
				path.AddArc(bottomRightX - _bottomRightRadius, bottomRightY - _bottomRightRadius, diameterBottomRight, diameterBottomRight, 0, 90);

			path.AddLine(bottomRightX, bottomRightY + _bottomRightRadius, bottomLeftX, bottomRightY + _bottomRightRadius);

			if (diameterBottomLeft != 0)
				path.AddArc(Bounds.X, bottomLeftY - _bottomLeftRadius, diameterBottomLeft, diameterBottomLeft, 90, 90);

			path.AddLine(Bounds.X, bottomLeftY, Bounds.X, topLeftY);

			path.CloseFigure();

			return path;
		}

		/// <summary>
		/// A null cursor means the glyph never reports a hit, so mouse input passes through to
		/// whatever lies beneath it.
		/// </summary>
		public override Cursor GetHitTest(Point point)
		{
			return null;
		}

		public override Control ComponentDesigner
		{
			get
			{
				return null;
			}
		}
	}

	internal sealed class RectangleDashedBorderGlyph : BorderGlyph
	{
		public RectangleDashedBorderGlyph(SmartPanelBehaviorService behaviorService, RectangleRoundingsController roundingsController)
			: base(behaviorService, roundingsController)
		{
			roundingsController.RoundingChanging += RoundingChanging;
		}

		/// <summary>
		/// Unlike RoundingUpdatedInternal, this handler leaves the bounds as they are and
		/// invalidates, so the outline follows the radii while the user edits them.
		/// </summary>
		private void RoundingChanging(RoundingChangedEventArgs args)
		{
			if (args != null)
			{
				SetRoundings(args.RectangleRoundings);
			}
			BehaviorService.Invalidate();
		}

		public override void Paint(PaintEventArgs pe)
		{
			GraphicsPath path = CreateBorderPath();
			using (Pen pen = new Pen(Color.Black))
			{
				pen.DashStyle = DashStyle.Dash;
				// The pattern is in units of the 1-pixel pen width, giving 5-pixel dashes
				// separated by 5-pixel gaps.
				pen.DashPattern = new float[] { 5.0F, 5.0F };
				pe.Graphics.DrawPath(pen, path);
			}
		}
	}
}
