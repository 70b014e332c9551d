/*
 * Collects the interactive regions recorded for a page and finds those under a point; AddAction
 * appends and Reset empties the list for reuse.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
  internal class PageInteractivity : IPageInteractivity
  {
    private readonly List<ActionInfo> _actions = new List<ActionInfo>();

    public void AddAction(ActionInfo actionInfo)
    {
      _actions.Add(actionInfo);
    }

    public IEnumerable<InteractiveArea> HitTest(PointF point)
    {
      // The rectangle test filters cheaply before each region's exact shape is checked. The query
      // is lazy, so it sees the list as it stands when enumerated.
      return _actions
        .Where(x => x.Rect.Contains(point))
        .SelectMany(x => x.Actions)
        .Where(x => x.Region.IsVisible(point));
    }

    public void Reset()
    {
      _actions.Clear();
    }
  }

  internal class ActionInfo
  {
    public IReadOnlyList<InteractiveArea> Actions { get; }

    public RectangleF Rect { get; }

    public ActionInfo(IList<InteractiveArea> layoutAreaInteractivityAreas, RectangleF rect)
    {
      // Copies the list so later changes to the caller's list do not reach this entry.
      Actions = new List<InteractiveArea>(layoutAreaInteractivityAreas).AsReadOnly();
      Rect = rect;
    }
  }
}
