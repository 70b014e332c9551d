/*
 * Registers the Data Explorer command IDs with the designer's menu command service. Every command
 * routes to the same action, which receives the CommandID.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	partial class DdrExplorerModel
	{
		private sealed class ExplorerMenuCommandDispatcher : MenuCommandDispatcherBase
		{
			public ExplorerMenuCommandDispatcher(IMenuCommandService menuCommandService, System.Action<CommandID> action)
				: base(menuCommandService)
			{
				// This virtual call runs the override below during construction, after the base
				// constructor has set _mcs.
				InitializeMenuCommandService(action);
			}
			public override void InitializeMenuCommandService(System.Action<CommandID> action)
			{
				// When no menu command service was supplied, nothing is registered.
				if (_mcs != null)
				{
					// Clears the previously created commands so that re-initializing does not
					// accumulate duplicates in _menuCommands.
					RemoveCommands();
					_menuCommands.Add(CreateMenuCommand(ReportCommandIds.DataExplorerAddDataSource, action));
					_menuCommands.Add(CreateMenuCommand(ReportCommandIds.DataExplorerAddDataSet, action));
					_menuCommands.Add(CreateMenuCommand(ReportCommandIds.DataExplorerAddParameter, action));
					_menuCommands.Add(CreateMenuCommand(ReportCommandIds.DataExplorerAddSlicer, action));
					_menuCommands.Add(CreateMenuCommand(ReportCommandIds.DataExplorerAddEmbeddedImage, action));
					_menuCommands.Add(CreateMenuCommand(ReportCommandIds.DataExplorerAddEmbeddedStyleSheet, action));
					_menuCommands.Add(CreateMenuCommand(ReportCommandIds.DataExplorerEdit, action));
					_menuCommands.Add(CreateMenuCommand(ReportCommandIds.DataExplorerRemove, action));
					_menuCommands.Add(CreateMenuCommand(ReportCommandIds.DataExplorerShareDataSource, action));
					_menuCommands.Add(CreateMenuCommand(ReportCommandIds.DataExplorerEditSharedDataSource, action));
					_menuCommands.Add(CreateMenuCommand(ReportCommandIds.DataExplorerAddSharedDataSet, action));

					foreach (MenuCommand menuCommand in _menuCommands)
					{
						// Any command already registered under the same ID is removed first,
						// because MenuCommandService.AddCommand throws on a duplicate CommandID.
						MenuCommand foundCommand = _mcs.FindCommand(menuCommand.CommandID);
						if (foundCommand != null)
							_mcs.RemoveCommand(foundCommand);

						_mcs.AddCommand(menuCommand);
					}
				}
			}
		}
	}
}
