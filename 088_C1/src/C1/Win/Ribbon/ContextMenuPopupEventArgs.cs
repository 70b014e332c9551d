using System.ComponentModel;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Provides data for context menu popup events.
    /// </summary>
    public class ContextMenuPopupEventArgs: CancelEventArgs
    {
        /// <summary>
        /// The component may be null when the menu is for the form itself; cancellation comes from
        /// CancelEventArgs and starts false.
        /// </summary>
        public ContextMenuPopupEventArgs(Component component, Point location, bool isCustomMenu)
        {
            Component = component;
            Location = location;
            // Read-only flag fixed by the source; UseCustomMenu is the separate choice a handler
            // makes, and it starts false.
            IsCustomMenu = isCustomMenu;
        }

        /// <summary>
        /// Gets the Component the shortcut menu is associated with.
        /// If context menu is being poped up for the RibbonForm, this property is Null.
        /// </summary>
        public Component Component { get; private set; }

        /// <summary>
        /// Gets the location of the shortcut menu.
        /// </summary>
        public Point Location { get; private set; }

        /// <summary>
        /// Gets a value indicating whether Ribbon must provide default context menu.
        /// </summary>
        public bool IsCustomMenu { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether shortcut menu must be shown.
        /// Default value is False.
        /// </summary>
        public bool UseCustomMenu { get; set; }
    }
}
