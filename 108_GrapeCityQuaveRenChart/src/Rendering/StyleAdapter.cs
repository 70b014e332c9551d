/*
 * Wraps an IItemLayout. AdjustBounds insets or expands a rectangle by the layout's margins, and
 * DrawContent hands the stored bounds to the layout's Arrange.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class StyleAdapter : RectangleAdjuster
	{
		private StyleAdapter()
		{
		}

		public StyleAdapter(IItemLayout layout)
		{
			this.layout = layout;
		}

		public override void AdjustBounds(ref RectangleF rect, bool shrink)
		{
            Margins fill = layout.GetLayoutInfo();
            // With margins 5, 3, 5, 3 on (0, 0, 100, 50), shrinking gives (5, 3, 90, 44) and
            // growing gives (-5, -3, 110, 56).
            int cMod = shrink ? 1 : -1;
            rect.Offset(fill.Left * cMod, fill.Top * cMod);
            rect.Width -= (fill.Left + fill.Right) * cMod;
            rect.Height -= (fill.Top + fill.Bottom) * cMod;
        }

		protected override void DrawContent(ChartRendererBase renderer)
		{
            layout.Arrange(bounds, renderer);
        }

		private IItemLayout layout;
	}
}
