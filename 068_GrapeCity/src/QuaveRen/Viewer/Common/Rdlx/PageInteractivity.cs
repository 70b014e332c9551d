/*
 * Collects interactive areas grouped under bounding rectangles and hit-tests a point against them,
 * first by each group's rectangle and then by each area's region, returning the areas that contain
 * the point.
 */
using GrapeCity.QuaveRen.Rendering.Components;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	internal class PageInteractivity : IPageInteractivity
	{
		private readonly List<ActionInfo> _actions = new List<ActionInfo>();

		public void AddAction(ActionInfo actionInfo) => _actions.Add(actionInfo);

		/// <summary>
		/// Evaluated lazily, so each enumeration runs the test again.
		/// </summary>
		public IEnumerable<InteractiveArea> HitTest(PointF point) =>
			_actions.Where(x => x.Rect.Contains(point))
				.SelectMany(x => x.Actions)
				.Where(x => x.Region.IsVisible(point));
	}

	internal class ActionInfo
    {
		public IReadOnlyList<InteractiveArea> Actions { get; }
		public RectangleF Rect { get; }

		public ActionInfo(IList<InteractiveArea> layoutAreaInteractivityAreas, RectangleF rect)
		{
			// Copies the list, so later changes to the caller's list do not affect this instance.
			Actions = new List<InteractiveArea>(layoutAreaInteractivityAreas).AsReadOnly();
			Rect = rect;
		}
	}
}
