using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    /// <summary>
    /// A toolbar button that drops its context menu down below itself while checked. Written from the
    /// viewer's design-time metadata, which names it among the viewer's internal controls; no part holds it.
    /// </summary>
    [DesignTimeVisible(false)]
    public class DropDownButton : ToggleButton
    {
        protected override void OnChecked(System.Windows.RoutedEventArgs e)
        {
            base.OnChecked(e);
            if (ContextMenu == null)
                return;
            ContextMenu.PlacementTarget = this;
            ContextMenu.Placement = PlacementMode.Bottom;
            ContextMenu.Closed -= OnMenuClosed;
            ContextMenu.Closed += OnMenuClosed;
            ContextMenu.IsOpen = true;
        }

        private void OnMenuClosed(object sender, System.Windows.RoutedEventArgs e)
        {
            IsChecked = false;
        }
    }
}
