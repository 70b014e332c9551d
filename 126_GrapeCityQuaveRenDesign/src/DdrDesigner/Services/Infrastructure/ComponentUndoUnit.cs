/*
 * Records the addition or removal of a single report component as one undo step. The constructor
 * gets the UndoService from the component's site and wraps the change in a
 * TransactedAddRemoveComponentChange. Undoing swaps that change, and closing disposes it before
 * the base close runs.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal sealed class ComponentUndoUnit : UndoService.UndoUnit
    {
        readonly TransactedAddRemoveComponentChange addRemoveChange;

        /// <summary>
        /// Treats the component as newly created, so undoing this unit reverses an add.
        /// </summary>
        public ComponentUndoUnit(PageReportModel.ReportComponent reportComponent)
            : this(reportComponent, true)
        { }

        public ComponentUndoUnit(PageReportModel.ReportComponent reportComponent, bool componentCreated)
            : base(reportComponent.Site.GetService(typeof(UndoService)) as UndoService, reportComponent.Site.Name)
        {
            addRemoveChange = new TransactedAddRemoveComponentChange(UndoService, reportComponent, componentCreated);
        }

        protected override void UndoCore()
        {
            addRemoveChange.Swap();
        }

        public override void Close()
        {
            // Disposes the change before the base close, so the transaction ends before the unit
            // is closed.
            addRemoveChange.Dispose();
            base.Close();
        }

        public override string DisplayName => addRemoveChange.ActionName;
    }
}
