/*
 * Pairs a read-only copy of a group of interactive areas with one bounding rectangle for coarse
 * hit tests, so later changes to the caller's list do not affect it.
 */
namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    using GrapeCity.QuaveRen.Rendering.Components;
    using System.Collections.Generic;
    using System.Drawing;

    internal class InteractiveActionInfo
    {
        public IReadOnlyList<InteractiveArea> Actions { get; }
        public RectangleF Rect { get; }

        public InteractiveActionInfo(IList<InteractiveArea> layoutAreaInteractivityAreas, RectangleF rect)
        {
            Actions = new List<InteractiveArea>(layoutAreaInteractivityAreas).AsReadOnly();
            Rect = rect;
        }
    }
}
