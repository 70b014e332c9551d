/*
 * Declares hit testing that returns the interactive areas of rendered content lying under a given
 * point.
 */
using GrapeCity.QuaveRen.Viewer.Common.Rdlx;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    internal interface IInteractivity
    {
        IEnumerable<GrapeCity.QuaveRen.Rendering.Components.InteractiveArea> HitTest(PointF point);
    }
}
