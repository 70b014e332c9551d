/*
 * Supplies the designer host with a menu command service that keeps nothing. Adds and removes are
 * ignored, lookups find nothing, and the verb list is always empty. The constructor subscribes to
 * component-removal notifications, and Dispose unsubscribes.
 */
using System;
using System.ComponentModel.Design;
namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	internal class MenuCommandService:IMenuCommandService,IDisposable
	{
		private readonly IDesignerHost _host;

		public MenuCommandService(IDesignerHost host)
		{
			this._host = host;
            // The host must supply an IComponentChangeService here. Unlike Dispose, this code does
            // no null check before subscribing.
            IComponentChangeService service2 = this._host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            service2.ComponentRemoving += new ComponentEventHandler(this.componentChangeService_ComponentRemoving);
		}

		#region IMenuCommandService Members

        void IMenuCommandService.AddCommand(MenuCommand command)
        {
        }

        void IMenuCommandService.RemoveVerb(DesignerVerb verb)
        {
        }

        void IMenuCommandService.RemoveCommand(MenuCommand command)
        {
        }

		MenuCommand IMenuCommandService.FindCommand(CommandID commandID)
		{
			return null;
		}

		bool IMenuCommandService.GlobalInvoke(CommandID commandID)
		{
			return false;
		}

		void IMenuCommandService.ShowContextMenu(CommandID menuID, int x, int y)
		{
		}

		void IMenuCommandService.AddVerb(DesignerVerb verb)
		{
		}

		/// <summary>
		/// Each read builds a new empty collection, so callers cannot add verbs that last.
		/// </summary>
		DesignerVerbCollection IMenuCommandService.Verbs 
		{ 
			get { return new DesignerVerbCollection(); } 
		}
		
		#endregion

        private void componentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
        {

        }

        public void Dispose()
        {
            try
            {
                // A newly built delegate still detaches the earlier handler, because delegate
                // equality compares the target and the method. Any failure while getting the
                // service or unsubscribing is swallowed, so Dispose never throws.
                IComponentChangeService service2 = this._host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (service2 != null)
                {
                    service2.ComponentRemoving -= new ComponentEventHandler(this.componentChangeService_ComponentRemoving);
                }
            }
            catch (Exception)
            {
            }
        }
	}
}
