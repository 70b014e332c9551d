/*
 * Registers the report designer's commands with the host's IMenuCommandService. Each MenuCommand
 * is wired to the single callback passed in, which receives the CommandID of the command that was
 * invoked. The inherited list records every command added, so the base class can later refresh
 * their state in one pass or remove them. After registration the starting enabled and checked
 * states are set, with the grid, snap and dimension-line toggles taken from global settings. In
 * end-user designer mode the fore and back colour dialog commands are left out.
 */
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	#region MenuCommandDispatcher
	internal sealed class MenuCommandDispatcher : MenuCommandDispatcherBase
	{
		/// <summary>
		/// Set once at construction; it only decides whether the two colour dialog commands are
		/// registered.
		/// </summary>
		private readonly bool _isEndUserDesigner;

		public MenuCommandDispatcher(IMenuCommandService mcs, bool isEndUserDesigner) : base(mcs)
		{
			_isEndUserDesigner = isEndUserDesigner;
		}

		/// <summary>
		/// Can be called more than once: each call first withdraws the commands from the previous
		/// call and then rebuilds the list with the new callback.
		/// </summary>
		public override void InitializeMenuCommandService(System.Action<CommandID> action)
		{
			// Without a service nothing is registered, and the command list stays as
			// RemoveCommands would leave it.
			if (MenuCommandService == null)
				return;

			// Removing first keeps a repeated call from registering the same CommandIDs twice and
			// from leaving older commands bound to an earlier callback.
			RemoveCommands();
			// Z-order commands; both are enabled explicitly once registration is done.
			_menuCommands.Add(CreateMenuCommand(StandardCommands.BringToFront, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.SendToBack, action));

			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.EditOle, action));

			// Clipboard and delete, followed by the keyboard nudge, move and size commands that
			// act on the current selection.
			_menuCommands.Add(CreateMenuCommand(StandardCommands.Cut, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.Copy, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.Paste, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.Delete, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeyNudgeLeft, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeyNudgeRight, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeyNudgeUp, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeyNudgeDown, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeyMoveLeft, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeyMoveRight, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeyMoveUp, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeyMoveDown, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeySizeWidthDecrease, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeySizeWidthIncrease, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeySizeHeightIncrease, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeySizeHeightDecrease, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeyNudgeWidthDecrease, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeyNudgeWidthIncrease, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeyNudgeHeightIncrease, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeyNudgeHeightDecrease, action));
			// Select-all, the three Insert...HF commands, border formatting and the grid alignment
			// commands.
			_menuCommands.Add(CreateMenuCommand(StandardCommands.SelectAll, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.InsertReportHF, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.InsertGroupHF, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.InsertPageHF, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.FormatBorder, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.AlignToGrid, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.SizeToGrid, action));
			// Text style and justification commands, and group reordering.
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.Bold, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.Italic, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.Underline, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.LeftJustify, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.RightJustify, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.CenterJustify, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.FullJustify, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ReorderGroups, action));
			// Undo and redo go through the same callback as every other command.
			_menuCommands.Add(CreateMenuCommand(StandardCommands.Undo, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.Redo, action));
			// End-user designers get no foreground or background colour dialog commands; every
			// other command is registered in both modes.
			if (!_isEndUserDesigner)
			{
				_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ForeColorDlg, action));
				_menuCommands.Add(CreateMenuCommand(ARMenuCommands.BackColorDlg, action));
			}
			// Layout save and load, data source, settings and wizard commands for the report as a
			// whole.
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ReportSaveLayout, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ReportLoadLayout, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ReportEditDataSource, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ReportEditSettings, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ReportWizard, action));
			// Zoom and field insertion; the zoom pair gets explicit starting states below.
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ZoomOut, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ZoomIn, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.InsertField, action));
			// Standard alignment, sizing and spacing commands for multi-control selections.
			_menuCommands.Add(CreateMenuCommand(StandardCommands.AlignLeft, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.AlignRight, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.AlignTop, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.AlignBottom, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.AlignHorizontalCenters, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.AlignVerticalCenters, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.SizeToControlWidth, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.SizeToControlHeight, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.SizeToControl, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.HorizSpaceMakeEqual, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.HorizSpaceIncrease, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.HorizSpaceDecrease, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.HorizSpaceConcatenate, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.VertSpaceMakeEqual, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.VertSpaceIncrease, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.VertSpaceDecrease, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.VertSpaceConcatenate, action));
			// Bullet and indent commands for text, then locking and the view and snap toggles.
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.Bullets, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.Indent, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.Outdent, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.LockControls, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.GridMode, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ToggleViewGrid, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ToggleSnapToLines, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ToggleSnapToGrid, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.ToggleDimensionLines, action));
			// Selection cycling, centring within the section, and the select or pan mouse modes.
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeySelectNext, action));
			_menuCommands.Add(CreateMenuCommand(MenuCommands.KeySelectPrevious, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.CenterHorizontally, action));
			_menuCommands.Add(CreateMenuCommand(StandardCommands.CenterVertically, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.MouseModeSelect, action));
			_menuCommands.Add(CreateMenuCommand(ARMenuCommands.MouseModePan, action));

			// Commands reach the service only after the list is complete, in list order.
			foreach (var menuCommand in _menuCommands)
			{
				MenuCommandService.AddCommand(menuCommand);
			}
			// The state setters look commands up through FindCommand, so they must run after
			// AddCommand or they silently do nothing. Zoom out starts disabled and zoom in
			// enabled.
			SetCommandEnabled(ARMenuCommands.ZoomOut, false);
			SetCommandEnabled(ARMenuCommands.ZoomIn, true);
			SetCommandEnabled(ARMenuCommands.ToggleViewGrid, true);
			// Checked marks copy the global settings as they are at this call; nothing here
			// updates them when those settings change later.
			SetCommandChecked(ARMenuCommands.ToggleViewGrid, DataDynamics.Globalization.Globals.DrawGrid);
			SetCommandEnabled(ARMenuCommands.GridMode, true);
			SetCommandEnabled(ARMenuCommands.ToggleDimensionLines, true);
			SetCommandChecked(ARMenuCommands.ToggleDimensionLines, DataDynamics.Globalization.Globals.ShowDimensionLines);
			SetCommandEnabled(ARMenuCommands.ToggleSnapToGrid, true);
			SetCommandChecked(ARMenuCommands.ToggleSnapToGrid, DataDynamics.Globalization.Globals.SnapGrid);
			SetCommandEnabled(ARMenuCommands.ToggleSnapToLines, true);
			SetCommandChecked(ARMenuCommands.ToggleSnapToLines, DataDynamics.Globalization.Globals.SnapLines);
			SetCommandEnabled(StandardCommands.BringToFront, true);
			SetCommandEnabled(StandardCommands.SendToBack, true);
		}
	}
	#endregion
}
