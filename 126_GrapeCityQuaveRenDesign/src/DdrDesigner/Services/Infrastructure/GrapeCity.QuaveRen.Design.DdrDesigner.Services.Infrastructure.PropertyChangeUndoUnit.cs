/*
 * Wraps a single property change on a designer component as an undo unit. It registers with the
 * UndoService found through the component's site, and keeps the old and new values in a transacted
 * change whose Swap carries out the undo.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal sealed class PropertyChangeUndoUnit : UndoService.UndoUnit
    {
        private readonly TransactedPropertyChange transactedChange;
        /// <summary>
        /// The component must have a site, or reading Site.GetService throws. The member name goes
        /// to the base unit, while DisplayName is taken from the transacted change.
        /// </summary>
        public PropertyChangeUndoUnit(IComponent component, MemberDescriptor memberDescriptor, object oldValue, object newValue)
            : base(component.Site.GetService(typeof(UndoService)) as UndoService, memberDescriptor.Name)
        {
            transactedChange = new TransactedPropertyChange(UndoService, component, memberDescriptor, oldValue, newValue);
        }
        protected override void UndoCore()
        {
            transactedChange.Swap();
        }
        public override string DisplayName => transactedChange.ActionName;
        internal string ComponentName => transactedChange.ComponentName;
    }
}
