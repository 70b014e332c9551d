/*
 * Shared base for command dispatchers. It keeps the host's IMenuCommandService and the MenuCommand
 * objects a subclass registered, so their state can be refreshed in one pass and they can be
 * withdrawn again. Each command's state comes from a converter supplied by the caller. Dispose
 * removes only those commands that the service still holds as this instance's objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	#region MenuCommandDispatcher
	internal abstract class MenuCommandDispatcherBase : IDisposable
	{
		protected readonly IMenuCommandService MenuCommandService;
		protected readonly IList<MenuCommand> _menuCommands;

		protected MenuCommandDispatcherBase(IMenuCommandService mcs)
		{
			MenuCommandService = mcs;
			_menuCommands = new List<MenuCommand>();
		}

		public abstract void InitializeMenuCommandService(Action<CommandID> action);

		/// <summary>
		/// Commands unknown to the service are skipped. A null state makes the command disabled,
		/// hidden and unchecked instead of keeping its old values.
		/// </summary>
		public void UpdateCommandState(CommandID command, Converter<CommandID, CommandState> action)
		{
			var menuCommand = MenuCommandService.FindCommand(command);
			if (menuCommand == null)
				return;

			var commandState = action.Invoke(menuCommand.CommandID);
			menuCommand.Enabled = commandState != null && commandState.Enabled;
			menuCommand.Visible = commandState != null && commandState.Visible;
			try
			{
				// A Color value never counts as checked; other values go through
				// Convert.ToBoolean. A value it cannot convert throws InvalidCastException, which
				// leaves the command unchecked.
				menuCommand.Checked = commandState != null && !(commandState.Value is System.Drawing.Color) && Convert.ToBoolean(commandState.Value);
			}
			catch (System.InvalidCastException)
			{
				menuCommand.Checked = false;
			}
		}

		public void UpdateCommandState(Converter<CommandID, CommandState> action)
		{
			foreach (var menuCommand in _menuCommands)
			{
				UpdateCommandState(menuCommand.CommandID, action);
			}
		}

		public void Dispose()
		{
			RemoveCommands();
		}

		protected static MenuCommand CreateMenuCommand(CommandID commandId, System.Action<CommandID> actionHandler)
		{
			// The lambda captures commandId, so one shared callback can tell which command fired.
			return new MenuCommand((object sender, EventArgs e) => actionHandler.Invoke(commandId), commandId);
		}

		protected void RemoveCommands()
		{
			foreach (var menuCommand in _menuCommands)
			{
				var item = MenuCommandService.FindCommand(menuCommand.CommandID);
				// Removal happens only when the service still holds this exact instance, so a
				// command that other code registered later under the same ID stays in place.
				if (item != null && item == menuCommand)
					MenuCommandService.RemoveCommand(menuCommand);
			}
			// Clearing the list lets a later InitializeMenuCommandService call start from an empty
			// list.
			_menuCommands.Clear();
		}

		protected void SetCommandEnabled(CommandID command, bool enabled)
		{
			MenuCommand menuCommand = MenuCommandService.FindCommand(command);
			if (menuCommand != null)
				menuCommand.Enabled = enabled;
		}

		protected void SetCommandChecked(CommandID command, bool check)
		{
			MenuCommand menuCommand = MenuCommandService.FindCommand(command);
			if (menuCommand != null)
				menuCommand.Checked = check;
		}
	}
	#endregion
}
