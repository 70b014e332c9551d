/*
 * Puts a snap-line surface and a grid surface behind one IDesignSurface. Begin, end, paint and
 * dispose calls go to both, grid first. For each move it asks both surfaces and keeps the result
 * that differs least from the requested motion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface
{
	internal sealed class SnapGridLinesSurface : IDesignSurface, IDisposable
	{
		private IDesignSurface _snapLinesSurface;
		private IDesignSurface _snapGridSurface;
		internal SnapGridLinesSurface(DesignSurfaceView designSurfaceView, float sensitivity)
		{
			_snapLinesSurface = new SnapLineSurface(designSurfaceView, sensitivity);
			_snapGridSurface = GridSurface.FromGlobalSettings();
		}

		void IDesignSurface.BeginMove(IList<IControlItemView> controlViews, HitTestPoints hitTestPoints)
		{
			_snapGridSurface.BeginMove(controlViews, hitTestPoints);
			_snapLinesSurface.BeginMove(controlViews, hitTestPoints);
		}

		void IDesignSurface.EndMove()
		{
			_snapGridSurface.EndMove();
			_snapLinesSurface.EndMove();
		}
		
		void IDesignSurface.PaintDecoration(SizeF delta, MoveControlsOptions options)
		{
			_snapGridSurface.PaintDecoration(delta, options);
			_snapLinesSurface.PaintDecoration(delta, options);
		}

		/// <summary>
		/// Snap lines are asked first. If they leave delta unchanged, the grid surface decides
		/// alone. If the grid leaves delta unchanged, the snap-line result stands. Otherwise the
		/// smaller correction wins, and a tie goes to the grid. Example: for delta (10,0), snap
		/// lines give (12,0) and the grid gives (8,0). Both corrections are 2, so (8,0) is
		/// returned.
		/// </summary>
		SizeF IDesignSurface.MoveControls(SizeF delta, MoveControlsOptions options)
		{
			var gridResult = _snapLinesSurface.MoveControls(delta, options);

			if (gridResult.Equals(delta)) return _snapGridSurface.MoveControls(delta, options);

			var gridDiff = Diff(delta, gridResult);

			var normGridDiff = gridDiff;

			var gridLen = Math.Sqrt(normGridDiff.Height * normGridDiff.Height + normGridDiff.Width * normGridDiff.Width);

			var lineResult = _snapGridSurface.MoveControls(delta, options);

			if (lineResult.Equals(delta)) return gridResult;

			var lineDiff = Diff(delta, lineResult);

			var lineLen = Math.Sqrt(lineDiff.Height * lineDiff.Height + lineDiff.Width * lineDiff.Width);

			return gridLen < lineLen ? gridResult : lineResult;
		}

		/// <summary>
		/// This compares the returned steps themselves. A zero step counts as infinite, so any
		/// nonzero step beats one that does not move. The shorter nonzero step wins, and a tie goes
		/// to the grid.
		/// </summary>
		SizeF IDesignSurface.MoveByStep(SizeF direction, MoveControlsOptions options)
		{
			var result = _snapLinesSurface.MoveByStep(direction, options);

			var gridDiff = result;

			var normGridDiff = gridDiff;

			var gridLen = Math.Sqrt(normGridDiff.Height * normGridDiff.Height + normGridDiff.Width * normGridDiff.Width);

			if (gridLen == 0) gridLen = double.PositiveInfinity;

			var lineResult = _snapGridSurface.MoveByStep(direction, options);
			var lineDiff =  lineResult;
			var lineLen = Math.Sqrt(lineDiff.Height * lineDiff.Height + lineDiff.Width * lineDiff.Width);
			if (lineLen == 0) lineLen = double.PositiveInfinity;

			return gridLen < lineLen ? result : lineResult;
		}

		void IDisposable.Dispose()
		{
			_snapGridSurface.Dispose();
			_snapLinesSurface.Dispose();
		}

		/// <summary>
		/// Only the length of this difference is used, so its sign does not matter.
		/// </summary>
		private SizeF Diff(SizeF s1, SizeF s2) => new SizeF(s2.Width - s1.Width, s2.Height - s1.Height);
	}
}
