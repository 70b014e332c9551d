/*
 * Converts a layout area's edges into Boundary positions, each rounded with
 * Utils.RoundPointsToMultiple against TwipsPerPixelX or TwipsPerPixelY.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine
{
	internal static class BoundaryResolver
	{
		private static readonly float TwipsPerPixelX = Utils.TwipsPerInch / 96f;
		private static readonly float TwipsPerPixelY = Utils.TwipsPerInch / 96f;

		public static Boundary GetLeft(ILayoutArea layoutArea)
		{
			return new Boundary(Utils.RoundPointsToMultiple(layoutArea.Left, TwipsPerPixelX));
		}

		/// <summary>
		/// Mirrored edges are measured from the page's right side for right-to-left output: page
		/// width 100, left 10 and width 30 give mirror left 60 and mirror right 90 before rounding.
		/// </summary>
		public static Boundary GetMirrorLeft(ILayoutArea layoutArea)
		{
			return new Boundary(Utils.RoundPointsToMultiple(layoutArea.Page.Width - layoutArea.Left - layoutArea.Width, TwipsPerPixelX));
		}

		public static Boundary GetRight(ILayoutArea layoutArea)
		{
			return new Boundary(Utils.RoundPointsToMultiple(layoutArea.Left + layoutArea.Width, TwipsPerPixelX));
		}

		public static Boundary GetMirrorRight(ILayoutArea layoutArea)
		{
			return new Boundary(Utils.RoundPointsToMultiple(layoutArea.Page.Width - layoutArea.Left, TwipsPerPixelX));
		}

		public static Boundary GetTop(ILayoutArea layoutArea)
		{
			return new Boundary(Utils.RoundPointsToMultiple(layoutArea.Top, TwipsPerPixelY));
		}

		/// <summary>
		/// A bottom edge under one step is forced to TwipsPerPixelY, so an area touching the top
		/// never ends below that first step.
		/// </summary>
		public static Boundary GetBottom(ILayoutArea layoutArea)
		{
			// Truncate height to TwipsInPixelY
			return layoutArea.Top + layoutArea.Height < TwipsPerPixelY
				? new Boundary(TwipsPerPixelY)
				: new Boundary(Utils.RoundPointsToMultiple(layoutArea.Top + layoutArea.Height, TwipsPerPixelY));
		}

		public static Boundary GetVerticalBoundary(float value)
		{
			return new Boundary(Utils.RoundPointsToMultiple(value, TwipsPerPixelY));
		}
	}
}
