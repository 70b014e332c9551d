namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	using System;

	/// <summary>
	/// Describes what lies under a point: the surface, a control and its view, and the specific hit
	/// point.
	/// </summary>
	internal struct HitTestInfo
	{
		///<summary>
		///	Represents an unable to make hit test
		///</summary>
		public static HitTestInfo Empty = new HitTestInfo(null, null, null, HitTestPoints.HitNull);

		/// <summary>
		/// Contains sections hit info
		/// </summary>
		public readonly IDesignSurfaceItem Surface;

		/// <summary>
		/// Control object hit
		/// </summary>
		public readonly IControlItem ControlItem;

		/// <summary>
		/// Control view hit
		/// </summary>
		public readonly IControlItemView ControlItemView;

		/// <summary>
		/// Specific hit type
		/// </summary>
		public readonly HitTestPoints HitPoint;

		/// <summary>
		/// Checks if this is empty
		/// </summary>
		public bool IsEmpty
		{
			// Empty only when HitPoint is HitNull and all three references are null. ForSurface
			// results also use HitNull but are not empty, because Surface is set.
			get
			{
				var p = HitPoint;
				switch (p)
				{
					case HitTestPoints.HitNull:
						break;
					default:
						return false;
				}
				if (Surface != null || ControlItem != null)
					return false;
				if (ControlItemView == null)
				{
					return true;
				}
				return false;
			}
		}

		internal HitTestInfo(IDesignSurfaceItem surface, IControlItem controlItem, IControlItemView controlItemView, HitTestPoints hitPoint)
		{
			Surface = surface;
			ControlItem = controlItem;
			ControlItemView = controlItemView;
			HitPoint = hitPoint;
		}

		/// <summary>
		/// Hit on a surface with no control. Throws on null, because a null surface would be the
		/// Empty value.
		/// </summary>
		public static HitTestInfo ForSurface(IDesignSurfaceItem surface)
		{
			if (surface == null)
			{
				throw new ArgumentNullException("surface");
			}
			return new HitTestInfo(surface, null, null, HitTestPoints.HitNull);
		}
	}
}
