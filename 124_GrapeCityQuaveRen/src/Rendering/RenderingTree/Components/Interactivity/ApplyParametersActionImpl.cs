/*
 * Action that carries an array of parameter values; through IAction it exposes no bookmark,
 * hyperlink or drillthrough target, and it counts as empty when the array has no entries.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.Interactivity
{
    internal sealed class ApplyParametersActionImpl : ApplyParametersAction, IAction
    {
        public ApplyParametersActionImpl(ApplyParametersActionValue[] slicers)
        {
            this.Parameters = slicers;
        }

        public override ApplyParametersActionValue[] Parameters { get; }

        string IAction.BookmarkLink => null;

        string IAction.HyperLink => null;

        IDrillthrough IAction.Drillthrough => null;

        ActionType IAction.ActionType => ActionType.Slice;
        /// <summary>
        /// Reads Length directly, so the constructor expects a non-null array.
        /// </summary>
        internal override bool IsEmpty => Parameters.Length == 0;
    }
}
