/*
 * Decides whether an item takes part in hit testing by walking up to its topmost parent. A root
 * that is not a SharpGraphPropertyHolder gives false; otherwise context customization, design mode
 * or forced hit testing turns it on.
 */
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Styling;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal static class HitTestHelper
	{
		public static bool ShouldHitTest(Item item)
		{
			IGraphItem graphItem = item;
			while (graphItem.Parent != null)
			{
				graphItem = graphItem.Parent;
			}
			SharpGraphPropertyHolder sharpGraphPropertyHolder = graphItem as SharpGraphPropertyHolder;
			if (sharpGraphPropertyHolder == null)
			{
				return false;
			}
			if ((sharpGraphPropertyHolder.UIOptions & UIOptions.ContextCustomize) != 0 || sharpGraphPropertyHolder.kmm.IsDesignMode)
			{
				return true;
			}
			return (sharpGraphPropertyHolder.UIOptions & UIOptions.ForceHitTesting) != 0;
		}
	}
}
