/*
 * Stores groups of interactive areas recorded during drawing and answers which of them lie under a
 * point, while Reset empties the list.
 */
namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    using GrapeCity.QuaveRen.Rendering.Components;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    internal class InteractiveActionCollection : IInteractivity
    {
        private readonly List<InteractiveActionInfo> _actions = new List<InteractiveActionInfo>();

        public void AddAction(InteractiveActionInfo actionInfo)
        {
            _actions.Add(actionInfo);
        }

        public IEnumerable<InteractiveArea> HitTest(PointF point)
        {
            // The cheap rectangle test runs first and the exact region test runs per area. The
            // query is lazy, so later adds or a Reset change what enumeration returns.
            return _actions.Where(x => x.Rect.Contains(point)).SelectMany(x => x.Actions).Where(x => x.Region.IsVisible(point));
        }

        public void Reset()
        {
            _actions.Clear();
        }
    }
}
