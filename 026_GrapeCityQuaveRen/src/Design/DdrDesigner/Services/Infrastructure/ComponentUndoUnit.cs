/*
 * Turns the addition or removal of one report item into an undo step named after that item. The
 * undo service comes from the item's site. A TransactedAddRemoveComponentChange holds the actual
 * change: undoing swaps it, and closing disposes it before the base unit closes.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal sealed class ComponentUndoUnit : UndoService.UndoUnit
    {
        #region Fieds
		private readonly TransactedAddRemoveComponentChange addRemoveChange;
        #endregion

        #region Constructors

        public ComponentUndoUnit(ReportItem reportItem)
             : this(reportItem, true)
        {
        }

        public ComponentUndoUnit(ReportItem reportItem, bool componentCreated)
            : base(reportItem.Site.GetService(typeof(UndoService)) as UndoService, reportItem.Name)
        {
            addRemoveChange = new TransactedAddRemoveComponentChange(this.UndoService,reportItem,componentCreated);
        }
        #endregion

        #region Overrides
        protected override void UndoCore()
        {
            addRemoveChange.Swap();
        }

	    public override void Close()
	    {
		    addRemoveChange.Dispose();
		    base.Close();
	    }

	    public override string DisplayName
        {
            get
            {
                return addRemoveChange.ActionName;
            }
        }
        #endregion
    }
}
