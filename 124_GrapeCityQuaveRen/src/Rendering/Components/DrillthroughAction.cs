/*
 * Wraps a drillthrough target as an IAction of type DrillThrough, with empty bookmark and
 * hyperlink strings.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class DrillthroughAction : IAction
    {
        public DrillthroughAction(IDrillthrough drillthrough)
        {
            // Unlike the bookmark and hyperlink wrappers, null is rejected, so Drillthrough is
            // never null after construction.
            if (drillthrough == null)
                throw new ArgumentNullException(nameof(drillthrough));
            this.Drillthrough = drillthrough;
        }

        public string BookmarkLink => string.Empty;

        public string HyperLink => string.Empty;

        public IDrillthrough Drillthrough { get; private set; }

        public ActionType ActionType => ActionType.DrillThrough;
    }
}
