/*
 * Records one property edit on a component as an undo step named after the edited member. The old
 * and new values go into a TransactedPropertyChange. Undoing swaps that change, and it also
 * supplies the display name and the component name.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal sealed class PropertyChangeUndoUnit : UndoService.UndoUnit
    {
        #region Fields
        private readonly TransactedPropertyChange transactedChange;
        #endregion

        #region Constructors
        public PropertyChangeUndoUnit(IComponent component, MemberDescriptor memberDescriptor, object oldValue, object newValue)
            :
            base(component.Site.GetService(typeof(UndoService)) as UndoService,memberDescriptor.Name)
        {
            transactedChange=new TransactedPropertyChange(UndoService,component,memberDescriptor,oldValue,newValue);
        }
        #endregion

        #region Methods

        protected override void UndoCore()
        {
            transactedChange.Swap();
        }

        #endregion


        public override string DisplayName
        {
            get
            {
                return transactedChange.ActionName;
            }
        }
        
        internal string ComponentName
		{
			get
			{
				return transactedChange.ComponentName;
			}
		}
    }
}
