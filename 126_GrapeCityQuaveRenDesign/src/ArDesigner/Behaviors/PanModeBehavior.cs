/*
 * Scrolls a ScrollableView by dragging. A left-button drag pans while the pan-mode callback
 * returns true, and a middle-button drag pans while it returns false. Mouse down records the start
 * point, shows the grab cursor and captures the group. Each move shifts the scroll position by the
 * pointer delta. Mouse up restores the cursor and releases capture. In pan mode every handled
 * event is marked handled.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal sealed class PanModeBehavior : BehaviorBase
	{
		#region Fields

		private readonly BehaviorsGroup _group;
		private readonly Func<bool> _isPanMode;
		private readonly ScrollableView _view;
		/// <summary>
		/// True from a capturing mouse down until the next mouse up, so a second drag cannot start
		/// meanwhile.
		/// </summary>
		private bool _isActive;
		private Point _startPoint = Point.Empty;
		private Cursor _hand1Cursor;
		private Cursor _hand2Cursor;

		#endregion

		#region Constructors

		public PanModeBehavior(Func<bool> isPanMode, ScrollableView view, BehaviorsGroup group)
			: base(group)
		{
			if (view == null)
				throw new ArgumentNullException("view");
			if (group == null)
				throw new ArgumentNullException("group");

			_group = group;
			_isPanMode = isPanMode;
			_view = view;
		}

		#endregion

		#region Public Methods

		public override void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
		{
			if (_isPanMode())
				e.Handled = true;
		}

		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (e.Handled || _isActive)
				return;
			switch (e.Button)
			{
				// Other buttons, and these buttons in the opposite mode, fall through without
				// starting a drag.
				case MouseButtons.Left when _isPanMode():
				case MouseButtons.Middle when !_isPanMode():
					_startPoint = new Point(e.X, e.Y);
					_view.Cursor = ClickCursor;
					_group.Capture(this, true);
					e.Handled = _isActive = true;
					break;
			}
			// In pan mode the press is consumed even when no drag starts.
			if (_isPanMode())
				e.Handled = true;
		}

		public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (_isPanMode())
			{
				_view.Cursor = _isActive ? ClickCursor : DefaultCursor;
			}
			if (_isActive)
			{
				var p = _view.ScrollPosition;
				// Example: start (10,10), pointer (15,12) and scroll (100,50) give scroll
				// (105,52). The start point then moves, so the next move adds only new motion.
				var x = p.X + (e.X - _startPoint.X);
				var y = p.Y + (e.Y - _startPoint.Y);
				_startPoint = new Point(e.X, e.Y);
				_view.ScrollPosition = new Point(x, y);
				e.Handled = true;
			}
			if (_isPanMode())
				e.Handled = true;
		}

		/// <summary>
		/// Built once from the Hand1 resource, then cached.
		/// </summary>
		private Cursor DefaultCursor
		{
			get =>
				_hand1Cursor ??=
					new Cursor(new MemoryStream(CommonResources.Hand1));
		}

		private Cursor ClickCursor
		{
			get =>
				_hand2Cursor ??=
					new Cursor(new MemoryStream(CommonResources.Hand2));
		}

		public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
			// Only a drag this behavior started releases its capture.
			if (_isActive)
			{
				_view.Cursor = DefaultCursor;
				_isActive = false;
				_group.Release(this);
				e.Handled = true;
			}
			if (_isPanMode())
				e.Handled = true;
		}

		#endregion
	}
}
