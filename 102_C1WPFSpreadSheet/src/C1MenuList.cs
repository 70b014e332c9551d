namespace C1.WPF.SpreadSheet
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Automation.Peers;


    /// <summary>
    /// Represents a context menu that is attached to visual elements other than C1MenuItem. It uses for self-subitems rendering specific C1MenuItemBehavior.
    /// </summary>
    public class C1MenuList : C1Menu
    {
        /// <summary>
        /// Initializes a new instance of the C1MenuList class.
        /// </summary>
        public C1MenuList()
        {
            this.DefaultStyleKey = typeof(C1MenuList);
        }

        /// <summary>
        /// Every container in this list gets the context-menu behavior, whatever its nesting level.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            var menuItem = element as C1MenuItem;
            if (menuItem != null)
            {
                menuItem.MenuBehavior = new C1ContextMenuItemBehavior(menuItem);
            }
        }
        /// <summary>
        /// When hosted in a C1DropDownButton, closing the menu also closes the drop-down so the two
        /// stay in sync.
        /// </summary>
        internal override void CloseMenu()
        {
            base.CloseMenu();
            C1DropDownButton ddButton = Parent as C1DropDownButton;
            if (ddButton != null)
            {
                ddButton.IsDropDownOpen = false;
            }
        }
    }
}
