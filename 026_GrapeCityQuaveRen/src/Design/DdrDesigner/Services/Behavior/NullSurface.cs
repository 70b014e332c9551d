/*
 * Singleton IDesignSurface that does nothing: moves pass through unchanged, with no snapping,
 * painting or state.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior
{
	internal sealed class NullSurface : IDesignSurface
	{
		/// <summary>
		/// The one shared instance; the private constructor prevents any others.
		/// </summary>
		private static readonly IDesignSurface Surface = new NullSurface();

		private NullSurface()
		{
		}

		public static IDesignSurface Instance
		{
			get
			{
				return Surface;
			}
		}

		public void BeginMove(IList<ISnapPointProvider> controlViews, HitTestPoints hitTestPoints)
		{
		}

		public void EndMove()
		{
		}

		public void PaintDecoration(SizeF delta, MoveControlsOptions options)
		{
		}

		public SizeF MoveControls(SizeF delta, MoveControlsOptions options)
		{
			return delta;
		}

		/// <summary>
		/// Returns the direction as given, unscaled, so a step is just the raw direction vector.
		/// </summary>
		public SizeF MoveByStep(SizeF direction, MoveControlsOptions options, SnapLineType restrictedTypes)
		{
			return direction;
		}
	}
}
