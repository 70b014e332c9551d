/*
 * Registers the viewer's keyboard shortcuts on a UI element as routed commands bound to toolbar
 * commands of a ViewerViewModel. Each gesture gets its own RoutedCommand and CommandBinding.
 * Executing the binding calls the toolbar command, and it can execute only when that command
 * allows it and toolbar.IsUIEnabled is true. Ctrl+F is bound separately and toggles the sidebar
 * search pane.
 */
using System.Windows;
using System.Windows.Input;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
	internal static class Shortcuts
	{
		public static void BindShortcuts(this UIElement uiElement, ViewerViewModel viewModel)
		{
			var toolbar = viewModel.Toolbar;
			// Some commands have two gestures, such as main-keyboard and numeric-keypad keys for
			// zooming, and each gesture gets a separate binding.
			var shortcuts = new[]
			{
				new {KeyGesture = new KeyGesture(Key.P, ModifierKeys.Control), CommandData = toolbar.Print},
				new {KeyGesture = new KeyGesture(Key.Prior), CommandData = toolbar.GoPreviousPage},
				new {KeyGesture = new KeyGesture(Key.Next), CommandData = toolbar.GoNextPage},
				new {KeyGesture = new KeyGesture(Key.T, ModifierKeys.Control), CommandData = toolbar.ToggleTOC},
				new {KeyGesture = new KeyGesture(Key.Home, ModifierKeys.Control), CommandData = toolbar.GoFirstPage},
				new {KeyGesture = new KeyGesture(Key.End, ModifierKeys.Control), CommandData = toolbar.GoLastPage},
				new {KeyGesture = new KeyGesture(Key.Right, ModifierKeys.Control), CommandData = toolbar.GoHistoryNext},
				new {KeyGesture = new KeyGesture(Key.Left, ModifierKeys.Control), CommandData = toolbar.GoHistoryBack},
				new {KeyGesture = new KeyGesture(Key.Add, ModifierKeys.Control), CommandData = toolbar.ZoomIn},
				new {KeyGesture = new KeyGesture(Key.OemPlus, ModifierKeys.Control), CommandData = toolbar.ZoomIn},
				new {KeyGesture = new KeyGesture(Key.Subtract, ModifierKeys.Control), CommandData = toolbar.ZoomOut},
				new {KeyGesture = new KeyGesture(Key.OemMinus, ModifierKeys.Control), CommandData = toolbar.ZoomOut},
				new {KeyGesture = new KeyGesture(Key.D0, ModifierKeys.Control), CommandData = toolbar.ZoomReset},
				new {KeyGesture = new KeyGesture(Key.NumPad0, ModifierKeys.Control), CommandData = toolbar.ZoomReset},
				new {KeyGesture = new KeyGesture(Key.F5), CommandData = toolbar.RefreshReport},
				new {KeyGesture = new KeyGesture(Key.G, ModifierKeys.Control), CommandData = toolbar.FocusOnPageNumber}
			};
			foreach(var keyValuePair in shortcuts)
			{
				// A fresh RoutedCommand for each gesture ties that gesture only to its own
				// binding.
				var routedCommand = new RoutedCommand();
				routedCommand.InputGestures.Add(keyValuePair.KeyGesture);
				// Copied into a local so each lambda captures this entry's command.
				var commandData = keyValuePair.CommandData;
				// Both the command's own state and IsUIEnabled must allow it, so these shortcuts
				// do nothing while the toolbar UI is disabled.
				uiElement.CommandBindings.Add(new CommandBinding(routedCommand, (s, p) => commandData.Execute(null),
				                                                 (s, p) =>
				                                                 p.CanExecute = commandData.CanExecute(null) && toolbar.IsUIEnabled));
			}
			{
				// Ctrl+F has no toolbar command. It flips SidebarSearchPaneActive, so a second
				// press sets it back.
				var findCommand = new RoutedCommand();
				findCommand.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control));
				uiElement.CommandBindings.Add(new CommandBinding(findCommand,
				                                                 (s, p) => toolbar.SidebarSearchPaneActive = !toolbar.SidebarSearchPaneActive,
				                                                 (s, p) => p.CanExecute = toolbar.IsUIEnabled));
			}
		}
	}
}
