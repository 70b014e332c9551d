/*
 * Immutable result of a hit test on the design surface, holding the surface, control item and
 * control view hit plus the kind of hit point; Empty has all nulls and HitNull, and ForSurface
 * marks a hit on the surface with no control.
 */
using System;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	internal struct HitTestInfo
	{
		public static HitTestInfo Empty = new HitTestInfo(null, null, null, HitTestPoints.HitNull);

		public readonly IDesignSurfaceItem Surface;

		public readonly IControlItem ControlItem;

		public readonly IControlItemView ControlItemView;

		public readonly HitTestPoints HitPoint;

		public bool IsEmpty
		{
			get
			{
				// All four parts must match Empty, so a ForSurface result is not empty although
				// its HitPoint is HitNull.
				return HitPoint == HitTestPoints.HitNull
				   && Surface == null
				   && ControlItem == null
				   && ControlItemView == null;
			}
		}

		internal HitTestInfo(IDesignSurfaceItem surface, IControlItem controlItem,
			IControlItemView controlItemView, HitTestPoints hitPoint)
		{
			Surface = surface;
			ControlItem = controlItem;
			ControlItemView = controlItemView;
			HitPoint = hitPoint;
		}

		public static HitTestInfo ForSurface(IDesignSurfaceItem surface)
		{
			if (surface == null)
				throw new ArgumentNullException("surface");

			return new HitTestInfo(surface, null, null, HitTestPoints.HitNull);
		}
	}
}
