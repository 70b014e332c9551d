/*
 * A minimal menu command service for the designer host. Adding and removing commands or verbs does
 * nothing, FindCommand always returns null, and GlobalInvoke always returns false. The constructor
 * attaches an empty ComponentRemoving handler, and Dispose detaches it, ignoring any exception.
 */
using System;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	class MenuCommandService : IMenuCommandService, IDisposable
	{
		private readonly IDesignerHost _host;

		public MenuCommandService(IDesignerHost host)
		{
			_host = host;
			// The host must already offer IComponentChangeService when this is constructed,
			// because the result is used without a null check.
			var changeService = _host.GetService(typeof (IComponentChangeService)) as IComponentChangeService;
			changeService.ComponentRemoving += componentChangeService_ComponentRemoving;
		}

		public void Dispose()
		{
			try
			{
				// The service is looked up again rather than kept, and a null result is tolerated,
				// so Dispose works after the service is gone.
				var changeService = _host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeService != null)
				{
					changeService.ComponentRemoving -= componentChangeService_ComponentRemoving;
				}
			}
			catch (Exception)
			{
			}
		}

		#region IMenuCommandService implementation

		void IMenuCommandService.AddCommand(MenuCommand command) { }
		void IMenuCommandService.RemoveVerb(DesignerVerb verb) {}
		void IMenuCommandService.RemoveCommand(MenuCommand command) { }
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
		/// Each read returns a new collection, so nothing a caller adds to it is kept.
		/// </summary>
		DesignerVerbCollection IMenuCommandService.Verbs
		{
			get { return new DesignerVerbCollection(); }    // Must return empty collection instead of null
		}
		#endregion


		private void componentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
		{
		}

	}
}
