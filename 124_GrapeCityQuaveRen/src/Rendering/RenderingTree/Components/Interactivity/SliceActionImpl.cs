/*
 * Action holding an array of slicer values; through IAction it reports the Slice action type and
 * no bookmark, hyperlink or drillthrough, and it is empty exactly when the array has zero
 * elements.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.Interactivity
{
    internal sealed class SliceActionImpl : SliceAction, IAction
    {
        public SliceActionImpl(SlicerActionValue[] slicers)
        {
            this.Slicers = slicers;
        }

        public override SlicerActionValue[] Slicers { get; }

        string IAction.BookmarkLink => null;

        string IAction.HyperLink => null;

        IDrillthrough IAction.Drillthrough => null;

        ActionType IAction.ActionType => ActionType.Slice;
        internal override bool IsEmpty => Slicers.Length == 0;
    }
}
