/*
 * Shows a page break as a thin horizontal band across the report's print width at the control's
 * Top, which can only be moved up or down.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

#nullable disable

namespace GrapeCity.QuaveRen.Design.ArDesigner.ControlItems
{
	internal sealed class PageBreakControlItem : ArControlItem, IPageBreakControlItem
	{
		public PageBreakControlItem(ISectionItem sectionItem, ARControl arControl)
			: base(sectionItem, arControl)
		{
		}

		/// <inheritdoc />
		public override RectangleF EffectiveBoundsWithinSection
		{
			get
			{
				return new RectangleF(0, this.ReportItem.Top, 0, 0);
			}
		}

		public override RectangleF Bounds
		{
			get
			{
				var bounds = base.Bounds;
				// Always starts at X 0 and spans PrintWidth, with a 0.01 height so the band is not
				// empty.
				return new RectangleF(0, bounds.Top, this.Section.Report.PrintWidth, 0.01F);
			}
		}

		/// <summary>
		/// delta.Width and the handle are ignored; e.g. Top 2 with delta height 0.5 moves the band
		/// to 2.5.
		/// </summary>
		public override RectangleF AdjustNewBounds(HitTestPoints hitTestPoints, SizeF delta)
		{
			var newBounds = this.Bounds;
			newBounds.Y += delta.Height;

			return newBounds;
		}

		/// <summary>
		/// gets the PageBreak Line position (not boundary).
		/// </summary>
		public float Position
		{
			get { return Bounds.Top; }
		}
	}
}
