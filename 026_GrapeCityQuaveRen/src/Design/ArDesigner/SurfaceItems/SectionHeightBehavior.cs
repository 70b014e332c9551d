using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	internal sealed class SectionHeightBehavior : PaperWidthBehavior
	{
		// Hot area for resizing
		private const int ResizeMarginTop = -3;
		private const int ResizeMarginBottom = 1;

		private readonly DesignSurfaceView _designSurfaceView;
		private SectionSurface _sectionSurface;

		public SectionHeightBehavior(DesignSurfaceView surfaceView, BehaviorsGroup group)
			: base(surfaceView, group)
		{
			if (surfaceView == null)
				throw new ArgumentNullException("surfaceView");

			_designSurfaceView = surfaceView;
		}

		protected override Rectangle GetDragBox(Point location)
		{
			// A wide, flat drag box: horizontal jitter up to 600 pixels does not start a drag,
			// vertical movement past 2 pixels does.
			return Rectangle.Inflate(new Rectangle(location, Size.Empty), 600, 2);
		}

		private ISectionItem Section
		{
			get { return _sectionSurface; }
		}

		// Only the part of the section within the print width is a hot area.
		protected override bool IsOverHotArea(Point point)
		{
			if (_designSurfaceView.Report == null)
				return false;

			var maxX = _designSurfaceView.ReportToDesignerX(_designSurfaceView.Report.PrintWidth);
			var p = _designSurfaceView.ScreenToDesigner(point);
			if (p.X > maxX)
				return false;
			foreach (IDesignSurfaceItem item in _designSurfaceView.Items)
			{
				// Example: a bottom at 100 makes Y from 97 to 101 a hit.
				int distance = p.Y - item.Bounds.Bottom;
				if (distance >= ResizeMarginTop && distance <= ResizeMarginBottom)
				{
					var surfaceItem = item as SectionSurface;
					if (surfaceItem != null && !surfaceItem.IsDisabled && _designSurfaceView.IsSectionExpanded(surfaceItem))
					{
						// The matching section is stored here and used by later resize, decoration
						// and double click calls.
						_sectionSurface = surfaceItem;
						return true;
					}
				}
			}

			return false;
		}

		protected override void PerformResize(Size delta)
		{
			// Screen delta goes through designer units into report units before being added to the
			// height; a zero height change is skipped.
			SizeF sizeF = _designSurfaceView.DesignerToReport(_designSurfaceView.ScreenToDesigner(delta));
			if (sizeF.Height != 0)
				Section.UpdateHeight(Section.Height + sizeF.Height);
		}

		protected override void UpdateCursor()
		{
			_designSurfaceView.Cursor = System.Windows.Forms.Cursors.SizeNS;
		}

		protected override void UpdateDecoration(Point p)
		{
			if (_decorationLayer == null)
				_decorationLayer = _designSurfaceView.CreateDecorationLayer();
			// The guide line never goes above the section's top, so it cannot suggest a negative
			// height.
			int y = Math.Max(_designSurfaceView.ScreenToDesigner(p).Y, _sectionSurface.Bounds.Top);
			UpdateDecorationItems(new Point(_sectionSurface.Bounds.Right, y));
		}

		public override void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
		{
			// DEVNOTE: The double left clicking event started to dispatch twice
			// because of adding subscribing on the glyph double clicking event.
			// Controlling of the 'Handled' property prevents calling of the base event.
			// The '_mouseDownPoint' condition ensures the double click happened over the hot area.

			if (e.Handled)
				return;

			// Re-tests the press point so the fit happens only when the double click landed on a
			// resize edge, and selects that edge's section.
			if (!_mouseDownPoint.IsEmpty && IsOverHotArea(_mouseDownPoint))
			{
				_sectionSurface.Section.SizeToFit(true);
				e.Handled = true;
			}
		}
	}
}
