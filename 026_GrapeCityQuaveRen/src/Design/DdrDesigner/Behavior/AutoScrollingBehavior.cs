/*
 * Scrolls the report designer surface while a glyph is dragged, either by the mouse or by drag and
 * drop, and the pointer leaves the visible area. Mouse down or drag enter records the glyph and
 * finds its outermost parent designer, turning off section auto-scrolling along the way.
 * Drag-over, drag-leave and mouse-move events then start a timer once the left button is held, the
 * pointer is outside the visible bounds and capture has been flagged. Each tick scrolls toward the
 * pointer and reports the step to the callback. StopTimer ends the scrolling and turns section
 * auto-scrolling back on.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	/// <summary>
	/// This behavior provides AutoScrolling in hosting designer and also do the same in parent item designers
	/// in case if designer be nested. Say, when glyph is contained in the TableCell.
	///</summary>
	internal sealed class AutoScrollingBehavior : Behavior
	{
		#region Fields

		private bool _active;
		private Timer _scrollTimer;
		/// <summary>
		/// Required by IsAllowed; set by drag-over, drag-leave and size capture, and cleared by
		/// mouse up, drop and lose capture.
		/// </summary>
		private bool _captured;
		private readonly ReportDefinitionDesigner _hostSurface;
		private Glyph _glyph;
		/// <summary>
		/// Outermost designer found by ProcessParents, or the host surface on drag enter; while
		/// null, every handler stops the timer instead of scrolling.
		/// </summary>
		private Control _parentDesigner;
		private readonly Action<Size> _onDelta;

		#endregion Fields

		#region Fields

		/// <summary>
		/// Delay before the first tick; after the first tick that scrolls, the interval drops to 40
		/// ms.
		/// </summary>
		internal const int Interval = 200;
		/// <summary>
		/// Shrinks the pointer's overshoot into a per-tick step, e.g. 23 px past the right edge
		/// gives 23 / 5 = 4 px, and -23 gives -4.
		/// </summary>
		private const int Divisor = 5;

		#endregion

		#region Constructors (1)

		/// <summary>
		/// Constructs <see cref="AutoScrollingBehavior"/>.
		/// </summary>
		/// <param name="surface">Current report definition designer.</param>
		/// <param name="onDelta">Action that should be performed when mouse pointer is out of the report definition.</param>
		public AutoScrollingBehavior(ReportDefinitionDesigner surface, Action<Size> onDelta)
		{
			_hostSurface = surface;
			_onDelta = onDelta;
		}
		#endregion Constructors

		#region Methods

		public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
		{
			_glyph = glyph;
			// Also sets IsAutoScrollingEnabled to false on each section designer in the chain, so
			// sections do not scroll on their own during this drag.
			_parentDesigner = GetParentDesigner(glyph);
			return false;
		}

		public override bool OnMouseUp(Glyph glyph, MouseButtons button)
		{
			_captured = false;
			_parentDesigner = null;
			StopTimer();
			return false;
		}

		public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLocation)
		{
			if (_hostSurface.IsDisposed || _parentDesigner == null)
			{
				StopTimer();
				return false;
			}
			// Mouse moves start scrolling only after size capture has set _captured.
			return StartDragDrop();
		}

		public override void OnDragEnter(Glyph glyph, DragEventArgs eventArgs)
		{
			_glyph = glyph;
			Control parentDesigner = GetParentDesigner(glyph);
			// Without a parent designer, the host surface bounds the visible area, so drag and
			// drop still scrolls.
			_parentDesigner = parentDesigner ?? _hostSurface;
		}

		public override void OnDragDrop(Glyph glyph, DragEventArgs eventArgs)
		{
			_captured = false;
			StopTimer();
		}

		public override void OnDragOver(Glyph glyph, DragEventArgs e)
		{
			if (_hostSurface.IsDisposed || _parentDesigner == null)
			{
				StopTimer();
				return;
			}
			_captured = true;
			StartDragDrop();
		}

		public override void OnDragLeave(Glyph glyph, EventArgs eventArgs)
		{
			if (_hostSurface.IsDisposed || _parentDesigner == null)
			{
				StopTimer();
				return;
			}
			_captured = true;
			StartDragDrop();
		}

		internal override void OnMouseSizeCapture(Glyph glyph, MouseSizeCaptureEventArgs eventArgs)
		{
			_captured = true;
		}

		public override void OnLoseCapture(Glyph glyph, EventArgs eventArgs)
		{
			_captured = false;
		}

		GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportComponentDesigner GetParentDesigner(Glyph glyph)
		{
			return ProcessParents(glyph, false);
		}
		/// <summary>
		/// Starts from the report item's parent designer, else the designer's Parent, else the
		/// glyph's own designer. It applies enableParents to section designers from there up to the
		/// root and returns the root.
		/// </summary>
		private GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportComponentDesigner ProcessParents(Glyph glyph, bool enableParents)
		{
			var reportItem = glyph.Component as ReportItem;
			var designerHost = _hostSurface.DesignerHost;
			ReportComponentDesigner parent = null;
			if (reportItem != null)
				parent = designerHost.GetDesigner(reportItem.Parent) as ReportComponentDesigner;
			parent = parent ?? glyph.ComponentDesigner.Parent as ReportComponentDesigner ?? glyph.ComponentDesigner as ReportComponentDesigner;
			if (parent == null) return null;
			if (parent != glyph.ComponentDesigner)
			{
				EnableAutoScrolling(parent, enableParents);
			}
			while (parent.Parent != null)
			{
				parent = parent.Parent;
				EnableAutoScrolling(parent, enableParents);
			}
			return parent;
		}

		private static void EnableAutoScrolling(ReportComponentDesigner designer, bool enable)
		{
			var section = designer as SectionDesigner;
			if (section != null) section.IsAutoScrollingEnabled = enable;
		}

		private void EnableParentsAutoScrolling(Glyph glyph)
		{
			ProcessParents(glyph, true);
		}

		private bool StartDragDrop()
		{
			if (IsAllowed)
			{
				if (!IsActive)
					StartTimer();
				return true;
			}

			StopTimer();
			return false;
		}

		Rectangle GetHostBounds()
		{
			// Both rectangles are converted to screen coordinates so they compare directly with
			// Cursor.Position.
			var viewBounds = _hostSurface.RectangleToScreen(_hostSurface.DisplayRectangleWithoutScrollBars);
			var parentBounds = _parentDesigner.RectangleToScreen(_parentDesigner.DisplayRectangle);
			return Rectangle.Intersect(viewBounds, parentBounds);
		}

		private static Point MouseLocation
		{
			get { return Cursor.Position; }
		}

		private bool IsActive
		{
			get { return _scrollTimer != null; }
		}

		private bool IsAllowed
		{
			get
			{
				var viewBounds = GetHostBounds();
				var location = MouseLocation;
				return _captured && (Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left && !viewBounds.Contains(location);
			}
		}

		private void StartTimer()
		{
			// Any earlier timer is disposed first, so at most one timer ticks.
			StopTimer();
			_scrollTimer = new Timer();
			_scrollTimer.Interval = Interval;
			_scrollTimer.Tick += ScrollTimerTick;
			_scrollTimer.Start();
		}

		private void StopTimer()
		{
			if (_scrollTimer == null) return;

			_scrollTimer.Stop();
			_scrollTimer.Tick -= ScrollTimerTick;
			_scrollTimer.Dispose();
			_scrollTimer = null;
			// Undoes the disabling done by GetParentDesigner, which is why every stop passes
			// through here.
			if (_glyph != null)
				EnableParentsAutoScrolling(_glyph);
		}

		private void ScrollTimerTick(object sender, EventArgs e)
		{
			if (_hostSurface.IsDisposed ||
				_parentDesigner == null)
			{
				StopTimer();
				return;
			}

			var viewBounds = GetHostBounds();

			if (IsAllowed)
			{
				var delta = Size.Empty;
				// Each axis is handled separately, so a pointer past a corner scrolls diagonally.
				if (viewBounds.Right < MouseLocation.X)
				{
					delta.Width = (MouseLocation.X - viewBounds.Right) / Divisor;
				}
				else if (viewBounds.Left > MouseLocation.X)
				{
					delta.Width = (MouseLocation.X - viewBounds.Left) / Divisor;
				}

				if (viewBounds.Bottom < MouseLocation.Y)
				{
					delta.Height = (MouseLocation.Y - viewBounds.Bottom) / Divisor;
				}
				else if (viewBounds.Top > MouseLocation.Y)
				{
					delta.Height = (MouseLocation.Y - viewBounds.Top) / Divisor;
				}

				// Within 4 px of an edge, the division truncates to zero, so this tick does
				// nothing but the timer keeps running.
				if (delta == Size.Empty) return;

				if (_onDelta != null) _onDelta(delta);
				_hostSurface.ScrollPosition += delta;

				// Only the first scrolling tick switches to the faster interval; later ticks leave
				// it at 40.
				if (_scrollTimer.Interval == Interval)
					_scrollTimer.Interval = 40;
			}
			else
			{
				StopTimer();
			}
		}

		#endregion Methods
	}
}
