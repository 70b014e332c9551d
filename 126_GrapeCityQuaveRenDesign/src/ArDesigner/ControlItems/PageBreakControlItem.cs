using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ControlItems
{
	/// <summary>
	/// Page break marker that spans the full print width and can be moved only vertically.
	/// </summary>
	internal sealed class PageBreakControlItem : ArControlItem, IPageBreakControlItem
	{
		public PageBreakControlItem(ISectionItem sectionItem, SectionReportModel.ARControl arControl)
			: base(sectionItem, arControl)
		{
		}

		/// <summary>
		/// Override getter to render page break caption top in y axis only.
		/// </summary>
		public override RectangleF EffectiveBoundsWithinSection
		{
			get
			{
				// Width, height and X are zero so that only the top edge positions the caption.
				return new RectangleF(0, ReportItem.Top, 0, 0);
			}
		}

		/// <summary>
		/// Overridable. Gets the real bounds of the report control in x, y, width, height.
		/// </summary>
		public override RectangleF Bounds
		{
			get
			{
				var rect = base.Bounds;
				// A fixed height of 0.01 keeps the marker a thin horizontal band from X=0 across
				// PrintWidth.
				return new RectangleF(0f, rect.Top, Section.Report.PrintWidth, 0.01f);
			}
		}

		public override RectangleF AdjustNewBounds(HitTestPoints hitTestPoints, SizeF delta)
		{
			var rc = Bounds;
			// The horizontal part of the delta is ignored, so dragging changes only the break
			// position.
			rc.Y += delta.Height;
			return rc;
		}
		
		/// <summary>
		/// Vertical offset of the break within its section, taken from the top of Bounds.
		/// </summary>
		public float Position => Bounds.Top;
	}
}
