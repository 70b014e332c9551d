/*
 * Wires keyboard shortcuts on a WPF element to the viewer's toolbar commands. Each gesture gets
 * its own new RoutedCommand and a CommandBinding on the element. The binding's execute handler
 * forwards to a toolbar command. Its can-execute handler also requires the toolbar's IsUIEnabled
 * to be true. Plain commands receive a null parameter, view-type shortcuts pass a prepared
 * parameter object, and Ctrl+F flips the search pane flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    internal static class ViewerShortcutBinder
    {
        /// <summary>
        /// The toolbar's command objects are read once, when the arrays are built, while
        /// IsUIEnabled is read again on every can-execute query.
        /// </summary>
        public static void BindShortcuts(this UIElement uiElement, ViewerViewModel viewModel)
        {
            var commands = viewModel.Toolbar;
            // Zoom shortcuts appear twice, once for the main keyboard key and once for the numeric
            // keypad key, and each entry becomes a separate binding.
            var commandMapping = new[]
            {
                new { key = new KeyGesture(Key.P, ModifierKeys.Control),        cmd = commands.Print },
                new { key = new KeyGesture(Key.Prior),                          cmd = commands.GoPreviousPage },
                new { key = new KeyGesture(Key.Next),                           cmd = commands.GoNextPage },
                new { key = new KeyGesture(Key.T, ModifierKeys.Control),        cmd = commands.ToggleTOC },
                new { key = new KeyGesture(Key.Home, ModifierKeys.Control),     cmd = commands.GoFirstPage },
                new { key = new KeyGesture(Key.End, ModifierKeys.Control),      cmd = commands.GoLastPage },
                new { key = new KeyGesture(Key.Right, ModifierKeys.Control),    cmd = commands.GoHistoryNext },
                new { key = new KeyGesture(Key.Left, ModifierKeys.Control),     cmd = commands.GoHistoryBack },
                new { key = new KeyGesture(Key.Add, ModifierKeys.Control),      cmd = commands.ZoomIn },
                new { key = new KeyGesture(Key.OemPlus, ModifierKeys.Control),  cmd = commands.ZoomIn },
                new { key = new KeyGesture(Key.Subtract, ModifierKeys.Control), cmd = commands.ZoomOut },
                new { key = new KeyGesture(Key.OemMinus, ModifierKeys.Control), cmd = commands.ZoomOut },
                new { key = new KeyGesture(Key.D0, ModifierKeys.Control),       cmd = commands.ZoomReset },
                new { key = new KeyGesture(Key.NumPad0, ModifierKeys.Control),  cmd = commands.ZoomReset },
                new { key = new KeyGesture(Key.F5),                             cmd = commands.RefreshReport },
                new { key = new KeyGesture(Key.G, ModifierKeys.Control),        cmd = commands.FocusOnPageNumber }
            };
            foreach (var map in commandMapping)
            {
                // A fresh RoutedCommand per entry ties the gesture only to this binding, which WPF
                // finds when the routed command passes through this element.
                var inputCmd = new RoutedCommand();
                inputCmd.InputGestures.Add(map.key);
                // The lambdas capture this local, so each binding calls its own entry's command.
                var commandData = map.cmd;
                uiElement.CommandBindings.Add(new CommandBinding(inputCmd,
                    (s, p) => commandData.Execute(null),
                    (s, p) => p.CanExecute = commandData.CanExecute(null) && commands.IsUIEnabled));
            }

            var viewTypeMapping = new[]
            {
                new { key = new KeyGesture(Key.M, ModifierKeys.Control), val = new KeyValuePair<IDelegateCommand, object>(commands.SetViewType, new ViewTypeParameters(ViewType.Paged)) },
                new { key = new KeyGesture(Key.S, ModifierKeys.Control), val = new KeyValuePair<IDelegateCommand, object>(commands.SetViewType, new ViewTypeParameters(ViewType.Single)) },
                new { key = new KeyGesture(Key.I, ModifierKeys.Control), val = new KeyValuePair<IDelegateCommand, object>(commands.SetViewType, new ViewTypeParameters(ViewType.MultiColumns, 2, 2)) }
            };
            foreach (var map in viewTypeMapping)
            {
                var inputCmd = new RoutedCommand();
                inputCmd.InputGestures.Add(map.key);
                var commandData = map.val;
                // The same parameter goes to both CanExecute and Execute, so availability can
                // depend on the requested view type.
                uiElement.CommandBindings.Add(new CommandBinding(inputCmd,
                    (s, p) => commandData.Key.Execute(commandData.Value),
                    (s, p) => p.CanExecute = commandData.Key.CanExecute(commandData.Value) && commands.IsUIEnabled));
            }

            var searchCmd = new RoutedCommand();
            searchCmd.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control));

            // Pressing Ctrl+F while the search pane is active turns it off. The toolbar's own
            // commands are not consulted, only IsUIEnabled.
            uiElement.CommandBindings.Add(new CommandBinding(searchCmd,
                (s, p) => commands.SidebarSearchPaneActive = !commands.SidebarSearchPaneActive,
                (s, p) => p.CanExecute = commands.IsUIEnabled));
        }
    }
}
