/*
 * Combines a snap-line surface and a grid surface into one design surface. BeginMove, EndMove and
 * PaintDecoration forward to the grid surface first, then to the lines surface. MoveControls asks
 * the lines surface first. If the lines surface leaves the delta unchanged, the grid result is
 * returned. Otherwise the adjusted delta that lies closer to the requested one is returned, and
 * IsSnappingToLine records whether the snap-line result won.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior
{
	internal sealed class SnapGridLinesSurface : IDesignSurface
	{
		private readonly IDesignSurface _snapLinesSurface;
		private readonly IDesignSurface _snapGridSurface;

		internal SnapGridLinesSurface(Glyph designSurface, IServiceProvider serviceProvider)
		{
			_snapLinesSurface = new SnapLines.SnapLineSurface(designSurface);
			_snapGridSurface = new GridSurface(serviceProvider);
		}

		/// <summary>
		/// Takes both surfaces as given, so either one can be supplied from outside instead of
		/// being built from a glyph and service provider.
		/// </summary>
		internal SnapGridLinesSurface(IDesignSurface snapGridSurface, IDesignSurface snapLinesSurface)
		{
			_snapGridSurface = snapGridSurface;
			_snapLinesSurface = snapLinesSurface;
		}

		internal void SetIsSnappingToLine_FOR_TEST_ONLY(bool isSnappingToLine)
		{
			IsSnappingToLine = isSnappingToLine;
		}

		/// <summary>
		/// Returns s2 minus s1 on each axis; for example, s1 (10,5) and s2 (12,4) give (2,-1).
		/// </summary>
		private static SizeF Diff(SizeF s1, SizeF s2)
		{
			return new SizeF(s2.Width - s1.Width, s2.Height - s1.Height);
		}

		public void BeginMove(IList<ISnapPointProvider> controlViews, HitTestPoints hitTestPoints)
		{
			_snapGridSurface.BeginMove(controlViews, hitTestPoints);
			_snapLinesSurface.BeginMove(controlViews, hitTestPoints);
		}

		public void EndMove()
		{
			_snapGridSurface.EndMove();
			_snapLinesSurface.EndMove();
		}

		public void PaintDecoration(SizeF delta, MoveControlsOptions options)
		{
			_snapGridSurface.PaintDecoration(delta, options);
			_snapLinesSurface.PaintDecoration(delta, options);
		}

		/// <summary>
		/// Reset to false at the start of each MoveControls call, and set to true only when that
		/// call returns the snap-line result.
		/// </summary>
		internal bool IsSnappingToLine { get; private set; }

		public SizeF MoveControls(SizeF delta, MoveControlsOptions options)
		{
			var needToMove = _snapLinesSurface.MoveControls(delta, options);
			IsSnappingToLine = false;

			// The snap lines made no adjustment, so the grid decides alone and IsSnappingToLine
			// stays false.
			if (needToMove.Equals(delta))
			{
				return _snapGridSurface.MoveControls(delta, options);
			}
			var snapLinesOffset = Diff(delta, needToMove);
			// Euclidean length of the snap-line adjustment; an offset of (3,4) gives 5.
			var snapLinesDiag = Math.Sqrt(snapLinesOffset.Height * snapLinesOffset.Height + snapLinesOffset.Width * snapLinesOffset.Width);

			var snapGridResult = _snapGridSurface.MoveControls(delta, options);
			// The grid made no adjustment, so the snap-line result is used.
			if (snapGridResult.Equals(delta))
			{
				IsSnappingToLine = true;
				return needToMove;
			}

			var snapGridOffset = Diff(delta, snapGridResult);
			var snapGridDiag = Math.Sqrt(snapGridOffset.Height * snapGridOffset.Height + snapGridOffset.Width * snapGridOffset.Width);
			// The smaller adjustment wins and a tie goes to the grid; for example, a line offset
			// of 2 against a grid offset of 3 returns the snap-line result.
			if (snapLinesDiag < snapGridDiag)
			{
				IsSnappingToLine = true;
				return needToMove;
			}
			return snapGridResult;
		}

		public SizeF MoveByStep(SizeF direction, MoveControlsOptions options, SnapLineType restrictedTypes)
		{
			return SizeF.Empty;
		}
	}
}
