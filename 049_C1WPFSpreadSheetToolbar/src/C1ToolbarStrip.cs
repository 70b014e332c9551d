/*
 * A toolbar items control that lays its items out in a row or a column and, during each measure
 * pass, moves the items that do not fit into an overflow drop-down taken from the template. That
 * drop-down shows either a panel of the overflowed items or a context menu filled from
 * OverflowMenuItems. OnApplyTemplate finds the template parts "overflow", "menu" and "root" and
 * wires their open and close handlers. MeasureOverride does the real work: it rebuilds the
 * overflow set from scratch, keeps state between passes in overItems and ddsize, and raises
 * OverflowItemAdded or OverflowItemRemoved by comparing this pass with the last. Property-changed
 * callbacks only call InvalidateMeasure, so every layout change flows back through
 * MeasureOverride.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet.Toolbar
{
    /// <summary>
    /// Represents a strip for holding the toolbar controls.
    /// </summary>
    [System.ComponentModel.LicenseProvider]
    public class C1ToolbarStrip : ItemsControl
    {

        /// <summary>
        /// Identifies the <see cref="Overflow"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OverflowProperty =
            DependencyProperty.Register("Overflow", typeof(ToolbarOverflow), typeof(C1ToolbarStrip), new PropertyMetadata(ToolbarOverflow.Panel, OnOverflowChanged));

        /// <summary>
        /// Identifies the <see cref="OverflowPanel"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OverflowPanelProperty =
            DependencyProperty.Register("OverflowPanel", typeof(DataTemplate), typeof(C1ToolbarStrip), new PropertyMetadata(null, OnOverflowPanelChanged));

        /// <summary>
        /// Identifies the <see cref="Orientation"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(C1ToolbarStrip), new PropertyMetadata(Orientation.Horizontal, OnOrientationChanged));

        #region ** dependency properties

        /// <summary>
        /// Identifies the <see cref="MouseOverBrushProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MouseOverBrushProperty =
            DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1ToolbarStrip), null);

        /// <summary>
        /// Identifies the <see cref="PressedBrushProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PressedBrushProperty =
            DependencyProperty.Register("PressedBrush", typeof(Brush), typeof(C1ToolbarStrip), null);

        /// <summary>
        /// Identifies the <see cref="ButtonBackgroundProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ButtonBackgroundProperty =
            DependencyProperty.Register("ButtonBackground", typeof(Brush), typeof(C1ToolbarStrip), null);

        /// <summary>
        /// Identifies the <see cref="ButtonForegroundProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ButtonForegroundProperty =
            DependencyProperty.Register("ButtonForeground", typeof(Brush), typeof(C1ToolbarStrip), null);

        /// <summary>
        /// Identifies the <see cref="FocusBrushProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FocusBrushProperty =
            DependencyProperty.Register("FocusBrush", typeof(Brush), typeof(C1ToolbarStrip), null);

		#endregion

        /// <summary>
        /// Holds the overflowed items in Panel mode. It starts as a horizontal StackPanel and is
        /// replaced, or set to null, whenever the OverflowPanel template changes.
        /// </summary>
        private Panel overflowPanel;
        /// <summary>
        /// Template parts found by name in OnApplyTemplate. Each stays null if the template lacks a
        /// matching part.
        /// </summary>
        private ContextMenu menu;
        private C1ToolbarDropDown overflow;
        private Grid root;
        /// <summary>
        /// Set by the menu's Opened and Closed handlers so that MeasureOverride knows it must close
        /// the menu before rebuilding it.
        /// </summary>
        private bool isMenuOpen = false;

        /// <summary>
        /// The items moved to overflow in the latest measure pass. The next pass compares against
        /// this list to decide which overflow events to raise.
        /// </summary>
        private System.Collections.Generic.List<object> overItems = new System.Collections.Generic.List<object>();
        /// <summary>
        /// Cached size of the overflow button. It is zero until the first measure with a template,
        /// and after that it only grows.
        /// </summary>
        private Size ddsize = new Size();

        /// <summary>
        /// Backing delegates for the two overflow events. They are raised through
        /// FireOverflowItemAdded and FireOverflowItemRemoved.
        /// </summary>
        private EventHandler _overflowIAdded;
        private EventHandler _overflowIRemoved;

        /// <summary>
        /// Initializes a new instance of the <see cref="C1ToolbarStrip"/> class.
        /// </summary>
        public C1ToolbarStrip()
        {
            this.DefaultStyleKey = typeof(C1ToolbarStrip);
            // Creates the default overflow panel before any template or OverflowPanel value
            // exists, so Panel mode works without further setup.
            this.SetCustomDefaultValues();
        }

        #region ** properties

        /// <summary>
        /// Gets or sets the overflow mode.
        /// </summary>
        public ToolbarOverflow Overflow
        {
            get { return (ToolbarOverflow)GetValue(OverflowProperty); }
            set { SetValue(OverflowProperty, value); }
        }

        /// <summary>
        /// Gets or sets the overflow panel.
        /// </summary>
        public DataTemplate OverflowPanel
        {
            get { return (DataTemplate)GetValue(OverflowPanelProperty); }
            set { SetValue(OverflowPanelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the orientation.
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

		/// <summary>
        /// Occurs when an item of the toolbar strip is added to the overflow panel or menu.
        /// </summary>
        public event EventHandler OverflowItemAdded
        {
            add { _overflowIAdded += value; }
            remove { _overflowIAdded -= value; }
        }

        /// <summary>
        /// Occurs when an item from the toolbar strip overflow panel or menu is removed.
        /// </summary>
        public event EventHandler OverflowItemRemoved
        {
            add { _overflowIRemoved += value; }
            remove { _overflowIRemoved -= value; }
        }

        /// <summary>
        /// Created lazily on first access. UpadateMenu copies its entries into the template menu on
        /// every measure pass that leaves at least one item overflowed.
        /// </summary>
        ObservableCollection<object> _menuItems;

        /// <summary>
        /// Gets the collection of overflow menu items.
        /// </summary>
        public ObservableCollection<object> OverflowMenuItems
        {
            get 
            {
                if (_menuItems == null)
                    _menuItems = new ObservableCollection<object>();
                
                return _menuItems; 
            }
        }
        #endregion

        private void SetCustomDefaultValues()
        {
            // The default panel is always horizontal, whatever the Orientation property is set to.
            overflowPanel = new StackPanel() { Orientation = Orientation.Horizontal };

            C1Toolbar.LicenseHelper(typeof(C1ToolbarStrip), this);
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or
        /// internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>.
        /// In simplest terms, this means the method is called just before a UI element displays
        /// in an application.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Template parts are looked up by name. If "overflow" is missing, MeasureOverride
            // returns the available size without laying anything out.
            overflow = GetTemplateChild("overflow") as C1ToolbarDropDown;
            menu = GetTemplateChild("menu") as ContextMenu;
            root = GetTemplateChild("root") as Grid;
            if (menu != null)
            {
                // Closing the menu also closes the drop-down, so the overflow button goes back to
                // its closed state after a menu choice or dismissal.
                menu.Opened += (s, e) => isMenuOpen = true;
                menu.Closed += (s, e) =>
                    {
                        isMenuOpen = false;
                        overflow.IsDropDownOpen = false;
                    };
            }
            if (overflow != null)
            {
                // Runs each time the drop-down opens and reconfigures its popup for the current
                // Overflow mode.
                overflow.IsDropDownOpenChanged += (s, e) =>
                {
                    if (overflow.IsDropDownOpen)
                    {
                        switch (Overflow)
                        {
                            case ToolbarOverflow.Menu:
                                // In Menu mode the popup is made invisible (opacity 0, width 0),
                                // so only the context menu shows, placed below the overflow
                                // button. If the menu has no entries, the drop-down is closed
                                // again at once.
                                if (overflow.popup != null && overflow.popup.Child != null)
                                {
                                    overflow.popup.Child.Opacity = 0;
                                    overflow.popup.Width = 0;
                                }
                                if (menu.Items.Count > 0)
                                {
                                    ContextMenuService.SetPlacementTarget(menu, overflow);
                                    ContextMenuService.SetPlacement(menu, PlacementMode.Bottom);
                                    menu.IsOpen = true;
                                }
                                else
                                    overflow.IsDropDownOpen = false;
                                break;
                            case ToolbarOverflow.Panel:
                                // In Panel mode the popup's opacity and width are restored,
                                // undoing the Menu-mode changes, so the overflow panel shows
                                // normally.
                                if(overflow.popup != null && overflow.popup.Child != null)
                                {
                                    overflow.popup.Child.Opacity = 1;
                                    overflow.popup.ClearValue(FrameworkElement.WidthProperty);                                
                                }
                                break;
                        }
                    }
                };
            }
        }

        #region ** overrides

        /// <summary>
        /// Called to remeasure a control.
        /// </summary>
        /// <param name="availableSize">The maximum size that the method can return.</param>
        /// <returns>The size of the control, up to the maximum specified by <paramref name="availableSize"/>.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Before the template supplies the overflow part, the strip claims the whole available
            // size and does no overflow work.
            if (overflow == null)
                return availableSize;

            // first, hide popup
            overflow.IsDropDownOpen = false;
            // The menu is closed too, because its entries are cleared and refilled later in this
            // pass.
            if (isMenuOpen && menu != null)
                menu.IsOpen = false;

            // The drop-down is measured only once to seed ddsize. After that, ddsize grows to the
            // button's actual size. For example, a desired width of 20 followed by an actual width
            // of 22 gives ddsize.Width 22.
            if (ddsize.Width == 0 && ddsize.Height == 0)
            {
                overflow.Measure(availableSize);
                ddsize = overflow.DesiredSize;
            }

            if (overflow.ActualWidth > ddsize.Width)
                ddsize.Width = overflow.ActualWidth;
            if (overflow.ActualHeight > ddsize.Height)
                ddsize.Height = overflow.ActualHeight;            
            
            // remove items out of the panel
            if (overflowPanel != null)
            {
                // Each overflowed item was wrapped in its own Grid. Clearing those grids detaches
                // the item elements so that they can return to their strip containers in this
                // pass.
                foreach (UIElement child in overflowPanel.Children)
                {
                    var element = child as Grid;
                    if(element != null)
                        element.Children.Clear();
                }

                overflowPanel.Children.Clear();
            }
            
            // Snapshot of the previous overflow set, kept for the event comparison after the loop.
            List<object> oldOverItems = new List<object>();
            oldOverItems.AddRange(overItems);
            overItems.Clear();

            // Finds the StackPanel inside the "ip" ItemsPresenter. It is null before the presenter
            // has generated its panel, or if that panel is not a StackPanel.
            var itemsPanel = GetItemsPanel();
            if (itemsPanel != null)
                itemsPanel.Orientation = Orientation;            

            bool isVertical = Orientation == Orientation.Vertical;
            Size finalSize = availableSize;

            // The base measure gives the extent of the presented items. Its cross-axis size is the
            // minimum for the final result.
            Size extentSize = base.MeasureOverride(availableSize);

            // size is the running length along the main axis, starting from the padding on that
            // axis.
            double size = this.Padding.Left + this.Padding.Right;
            if (isVertical)
                size = this.Padding.Top + this.Padding.Bottom;

            // otherSize tracks the tallest item kept in horizontal mode. otherChildSize tracks the
            // widest item kept in vertical mode, starting from the base extent width.
            double otherSize = 0;
            double otherChildSize = extentSize.Width;

            int count = this.Items.Count;
            for (int i = 0; i < count; i++)
            {
                object obj = this.Items[i];
                // If an item has no generated container, the lookup yields null and the else
                // branch below measures the item directly.
                C1ToolbarStripItem toolbarItem = ItemContainerGenerator.ContainerFromItem(obj) as C1ToolbarStripItem;

                if (toolbarItem != null)
                {
                    toolbarItem.SetOrientation(Orientation);
                    // Every container is made visible first, so items collapsed in an earlier pass
                    // are reconsidered.
                    toolbarItem.Visibility = Visibility.Visible;

                    UIElement element = obj as UIElement;
                    // For element items, container visibility is bound to the item's own
                    // Visibility, replacing the local value set above. Hiding an item therefore
                    // hides its slot.
                    if (element != null)
                        toolbarItem.SetBinding(C1ToolbarStripItem.VisibilityProperty, new Binding("Visibility") { Source = element }); 

                    // The visual state comes from the item's position within a run of adjacent
                    // IC1ToolbarControl items. Given [button A, button B, plain text, button C], A
                    // is First, B is Last and C is Alone. Non-control items get None.
                    string initialValue = "None";
                    if (IsToolStripControl(obj))
                    {
                        bool first = i == 0 || (i > 0 && !IsToolStripControl(this.Items[i - 1]));
                        bool last = i == count - 1 || (i < count - 1 && !IsToolStripControl(this.Items[i + 1]));
                        if (first && last)
                            initialValue = "Alone";
                        else if (first)
                            initialValue = "First";
                        else if (last)
                            initialValue = "Last";
                        else
                            initialValue = "Middle";
                    }
                    VisualStateManager.GoToState(toolbarItem, initialValue, false);

                    if (obj != null && toolbarItem != null)
                    {
                        toolbarItem.SetOrientation(Orientation);
                        // Puts the item back into its container, in case an earlier pass cleared
                        // the content when the item overflowed.
                        if (toolbarItem != obj)
                            toolbarItem.Content = obj;
                        toolbarItem.Measure(availableSize);
                        Size desiredSize = toolbarItem.DesiredSize;

                        if (isVertical)
                            size += desiredSize.Height;
                        else
                            size += desiredSize.Width;

                        // Room for the overflow button is reserved once an item has overflowed in
                        // this pass, or if the button was visible after the last pass.
                        bool hasOverflow = overItems.Count > 0 || overflow.Visibility == Visibility.Visible;

                        // The test uses >=, so an item that would exactly fill the space also
                        // overflows. Example: width 200, padding 4, button width 20, items 60
                        // wide. The running length is 64, then 124, then 184, which fits if the
                        // button is hidden. The next item gives 244, which overflows.
                        bool matchesOverflow = isVertical ?
                            size + (hasOverflow ? ddsize.Height : 0) >= finalSize.Height :
                            size + (hasOverflow ? ddsize.Width : 0) >= finalSize.Width;

                        // With ToolbarOverflow.None nothing overflows, and size may grow past the
                        // available size. Because each overflowed item is subtracted again, a
                        // later narrower item can still stay on the strip.
                        if (Overflow != ToolbarOverflow.None && matchesOverflow)
                        {
                            // Removes the overflowed item's length that was added above, so it
                            // does not count toward the strip's size.
                            if (isVertical)
                                size -= desiredSize.Height;
                            else
                                size -= desiredSize.Width;
                            toolbarItem.Visibility = Visibility.Collapsed;
                            // Clearing the container's content releases the item element so that
                            // it can be placed in the overflow panel.
                            if (toolbarItem != obj)
                                toolbarItem.Content = null;

                            if (overflowPanel != null)
                            {
                                // Each overflowed item goes into a Grid together with a fresh
                                // C1ToolbarStripItem. That strip item is sized like the original
                                // container, except for separators, and gets the same initial
                                // state. Element items are removed from this control's logical
                                // children first. Any exception from adding them is swallowed,
                                // leaving the Grid with only the strip item. Non-element items are
                                // shown through a ContentPresenter.
                                Grid g = new Grid();
                                if (obj is UIElement)
                                {
                                    this.RemoveLogicalChild(obj as DependencyObject);
                                    try
                                    {
                                        g.Children.Add(obj as UIElement);
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                 g.Children.Add(new ContentPresenter() { Content = obj });
                                
                                C1ToolbarStripItem i2 = new C1ToolbarStripItem();
                                if (!(obj is C1Separator))
                                {
                                    i2.Width = desiredSize.Width;
                                    i2.Height = desiredSize.Height;
                                }
                                g.Children.Add(i2);
                                overflowPanel.Children.Add(g);
                                i2.InitialState = initialValue;
                            }
                            // The item is recorded as overflowed even when there is no overflow
                            // panel to hold it.
                            overItems.Add(obj);
                        }
                        else
                        {
                            // make sure we use the full width or height of the biggest button
                            if (isVertical)
                                otherChildSize = Math.Max(otherChildSize, desiredSize.Width);
                            else
                                otherSize = Math.Max(otherSize, desiredSize.Height);
                        }
                    }
                }
                else
                {
                    // Items without a container only add their main-axis length. They never
                    // overflow and do not affect the cross-axis size.
                    UIElement child = obj as UIElement;
                    if (child != null)
                    {
                        child.Measure(availableSize);
                        size += isVertical ? child.DesiredSize.Height : child.DesiredSize.Width;
                    }
                }
            }

            // fire overflow added/removed events
            for (int i = count - 1; i >= 0; i--)
            {
                // Walks the current items from last to first. It raises Removed for items that
                // came back to the strip and Added for newly overflowed ones, passing the item
                // itself as sender. Items no longer in Items raise nothing.
                object obj = Items[i];
                if (oldOverItems.Contains(obj) && !overItems.Contains(obj))
                    FireOverflowItemRemoved(obj, EventArgs.Empty);
                else if (!oldOverItems.Contains(obj) && overItems.Contains(obj))
                    FireOverflowItemAdded(obj, EventArgs.Empty);
            }           
            
            // Panel mode shows the overflow panel inside the drop-down, while Menu mode leaves it
            // empty. The menu is refilled in both modes. The button is hidden only in Menu mode
            // with no menu entries, and it is hidden whenever nothing overflowed.
            if (overItems.Count > 0)
            {
                if (Overflow == ToolbarOverflow.Panel)
                    overflow.Content = overflowPanel;
                else
                    overflow.Content = null;

                if (!UpadateMenu() && this.Overflow == ToolbarOverflow.Menu)
                    overflow.Visibility = Visibility.Collapsed;
                else
                    overflow.Visibility = Visibility.Visible;
            }
            else
                overflow.Visibility = Visibility.Collapsed;

            // determine size only for visible elements
            if (isVertical)
            {
                // The final main-axis size adds the button's length only when the button is
                // visible. The cross-axis size is the larger of the biggest kept item and the base
                // extent.
                if (overflow.Visibility == Visibility.Visible)
                    size += ddsize.Height;
                finalSize.Height = size;
                finalSize.Width = Math.Max(otherChildSize, extentSize.Width);
            }
            else
            {
                if (overflow.Visibility == Visibility.Visible)
                    size += ddsize.Width;
                finalSize.Width = size;
                finalSize.Height = Math.Max(otherSize, extentSize.Height);
            }
            return finalSize;
        }
        #endregion

        /// <summary>
        /// Called to re-arrange and size the content of a System.Windows.Controls.Control
        /// object.
        /// </summary>
        /// <param name="finalSize">The computed size that is used to arrange the content.</param>
        /// <returns>The arranged size of the control.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {        
            // Lets the base class arrange the items, then reports the full size it was given.
            base.ArrangeOverride(finalSize);
            return finalSize;
        }

        /// <summary>
        /// Creates or identifies the element that is used to display the given item.
        /// </summary>
        /// <returns>The element that is used to display the given item.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Containers generated for wrapped items start with the strip's current orientation.
            C1ToolbarStripItem item = new C1ToolbarStripItem();
            item.SetOrientation(Orientation);
            return item;
        }

        /// <summary>
        /// Determines if the specified item is (or is eligible to be) its own container.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <returns>true if the item is (or is eligible to be) its own container; otherwise, false.</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Strip items and separators are used as their own containers. Every other item is
            // wrapped in a new C1ToolbarStripItem.
            return item is C1ToolbarStripItem || item is C1Separator;
        }

        /// <summary>
        /// Prepares the specified element to display the specified item.
        /// </summary>
        /// <param name="element">Element used to display the specified item.</param>
        /// <param name="item">Specified item to display.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            // The container's brushes are bound to this strip's brush properties through the
            // SetBinding helper, which takes a property selector.
            var toolbarItem = element as C1ToolbarStripItem;
            if (toolbarItem != null)
            {
                if (toolbarItem != item)
                    toolbarItem.Content = item;
                toolbarItem.SetBinding(BackgroundProperty, this, ts => ts.ButtonBackground);
                toolbarItem.SetBinding(ForegroundProperty, this, ts => ts.ButtonForeground);
                toolbarItem.SetBinding(BorderBrushProperty, this, ts => ts.BorderBrush);
                toolbarItem.SetBinding(C1ToolbarStripItem.MouseOverBrushProperty, this, ts => ts.MouseOverBrush);
                toolbarItem.SetBinding(C1ToolbarStripItem.PressedBrushProperty, this, ts => ts.PressedBrush);
                toolbarItem.SetBinding(C1ToolbarStripItem.FocusBrushProperty, this, ts => ts.FocusBrush);


                // Button, toggle and drop-down items also get the background, foreground, border,
                // mouse-over and pressed bindings. FocusBrush is bound only on the container.
                var button = item as C1ToolbarButton;
                if (button != null)
                {
                    button.SetBinding(BackgroundProperty, this, ts => ts.ButtonBackground);
                    button.SetBinding(ForegroundProperty, this, ts => ts.ButtonForeground);
                    button.SetBinding(BorderBrushProperty, this, ts => ts.BorderBrush);
                    button.SetBinding(C1ToolbarButton.MouseOverBrushProperty, this, ts => ts.MouseOverBrush);
                    button.SetBinding(C1ToolbarButton.PressedBrushProperty, this, ts => ts.PressedBrush);
                }
                var toggle = item as C1ToolbarToggleButton;
                if (toggle != null)
                {
                    toggle.SetBinding(BackgroundProperty, this, ts => ts.ButtonBackground);
                    toggle.SetBinding(ForegroundProperty, this, ts => ts.ButtonForeground);
                    toggle.SetBinding(BorderBrushProperty, this, ts => ts.BorderBrush);
                    toggle.SetBinding(C1ToolbarToggleButton.MouseOverBrushProperty, this, ts => ts.MouseOverBrush);
                    toggle.SetBinding(C1ToolbarToggleButton.PressedBrushProperty, this, ts => ts.PressedBrush);
                }

                var dropdown = item as C1ToolbarDropDown;
                if (dropdown != null)
                {
                    dropdown.SetBinding(BackgroundProperty, this, ts => ts.ButtonBackground);
                    dropdown.SetBinding(ForegroundProperty, this, ts => ts.ButtonForeground);
                    dropdown.SetBinding(BorderBrushProperty, this, ts => ts.BorderBrush);
                    dropdown.SetBinding(C1ToolbarDropDown.MouseOverBrushProperty, this, ts => ts.MouseOverBrush);
                    dropdown.SetBinding(C1ToolbarDropDown.PressedBrushProperty, this, ts => ts.PressedBrush);
                }
            }

            // A separator is bound to the opposite of the strip's orientation, so a horizontal
            // strip gets vertical separators. Its background follows the strip's Background.
            var sep = element as C1Separator;
            if (sep != null)
            {
                sep.SetBinding(C1Separator.OrientationProperty, new Binding()
                 {
                     Converter = CustomConverter.Create((value, type, parameter, culture) => (Orientation)value == Orientation.Horizontal ? Orientation.Vertical : Orientation.Horizontal)
                 }.From(this, x => x.Orientation));
                sep.SetBinding(BackgroundProperty, this, a => a.Background);
            }
        }

        #region ** API methods

        /// <summary>
        /// Fills the overflow menu with the overflow menu items.
        /// </summary>
        private bool UpadateMenu()
        {
            // Clears the menu and re-adds the OverflowMenuItems entries in order. It returns true
            // only when the menu part exists and ends up with at least one entry.
            if (menu != null)
            {
                menu.Items.Clear();
                for (int i = this.OverflowMenuItems.Count, j = 0; j < i; j++)
                {
                    menu.Items.Add(OverflowMenuItems[j]);
                }
            }

            return menu != null && menu.Items.Count > 0;
        }

        #endregion

        #region ** event handlers

        
        /// <summary>
        /// Takes the target control from the menu item's Tag. IC1ToolbarControl is checked first
        /// and gets FireClick. A plain Button is clicked through its automation peer's Invoke
        /// pattern, and a ToggleButton is flipped through the Toggle pattern.
        /// </summary>
        private void mi_Click(object sender, SourcedEventArgs e)
        {
            C1MenuItem mi = (C1MenuItem)sender;
            sender = mi.Tag;
            var c = sender as IC1ToolbarControl;
            if (c != null)
            {
                c.FireClick();
                return;
            }            
            var c1 = sender as Button;
            if (c1 != null)
            {
                ButtonAutomationPeer p = new ButtonAutomationPeer(c1);
                IInvokeProvider provider = p.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                provider.Invoke();
            }
            else
            {
                var c2 = sender as ToggleButton;
                if (c2 != null)
                {
                    ToggleButtonAutomationPeer p = new ToggleButtonAutomationPeer(c2);
                    IToggleProvider provider = p.GetPattern(PatternInterface.Toggle) as IToggleProvider;
                    provider.Toggle();
                }
            }
        }
        #endregion

        #region ** private methods

        /// <summary>
        /// Returns a new Image that shares the source's Source, with no stretching and centred, or
        /// null for non-Image content.
        /// </summary>
        private Image GetImage(object content)
        {
            var i = content as Image;
            if (i != null)
            {
                i = new Image() { Source = i.Source, Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Center };
            }
            return i;
        }

        /// <summary>
        /// Returns the first visual child of the "ip" presenter if it is a StackPanel. It returns
        /// null before the template is applied or before the presenter has a child.
        /// </summary>
        private StackPanel GetItemsPanel()
        {
            var ip = GetTemplateChild("ip") as ItemsPresenter;
            if (ip != null)
            {
                if (VisualTreeHelper.GetChildrenCount(ip) > 0)
                {
                    return VisualTreeHelper.GetChild(ip, 0) as StackPanel;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the content's ToString text, or null for null content.
        /// </summary>
        private string GetContent(object content)
        {
            if (content != null)
                return content.ToString();

            return null;
        }

        /// <summary>
        /// Only IC1ToolbarControl items take part in the First, Middle, Last and Alone grouping in
        /// MeasureOverride.
        /// </summary>
        private bool IsToolStripControl(object obj)
        {
            return obj is IC1ToolbarControl;
        }

        /// <summary>
        /// Raises the event only when there are subscribers. The overflowed item is passed as
        /// sender.
        /// </summary>
        private void FireOverflowItemAdded(object sender, EventArgs args)
        {
            if (_overflowIAdded != null)
            {
                _overflowIAdded(sender, args);
            }
        }

        private void FireOverflowItemRemoved(object sender, EventArgs args)
        {
            if (_overflowIRemoved != null)
            {
                _overflowIRemoved(sender, args);
            }
        }
        #endregion

        #region ** changed callbacks

        /// <summary>
        /// A mode change only invalidates measure, and the next MeasureOverride redistributes the
        /// items.
        /// </summary>
        private static void OnOverflowChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            C1ToolbarStrip tool = (C1ToolbarStrip)sender;
            tool.InvalidateMeasure();
        }

        /// <summary>
        /// The old panel is emptied, then the template's content becomes the new panel. If the
        /// template is null, or its content is not a Panel, overflowPanel stays null and overflowed
        /// items are tracked but not shown in a panel. The default StackPanel is not restored.
        /// </summary>
        private static void OnOverflowPanelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            C1ToolbarStrip tool = (C1ToolbarStrip)sender;

            if (tool.overflowPanel != null)
                tool.overflowPanel.Children.Clear();
            tool.overflowPanel = null;
            var dt = args.NewValue as DataTemplate;
            if (dt != null)
                tool.overflowPanel = dt.LoadContent() as Panel;

            tool.InvalidateMeasure();
        }

        /// <summary>
        /// Moves the overflow button within the root grid: to row 1, column 0 at the bottom when
        /// vertical, or to row 0, column 1 on the right when horizontal. This takes effect only
        /// when the overflow part exists, and the measure is invalidated in both cases.
        /// </summary>
        private static void OnOrientationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            C1ToolbarStrip tool = (C1ToolbarStrip)sender;

            bool isVertical = tool.Orientation == Orientation.Vertical;

            if (tool.overflow != null)
            {
                if (isVertical)
                {
                    Grid.SetRow(tool.overflow, 1);
                    Grid.SetColumn(tool.overflow, 0);
                    tool.overflow.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                    tool.overflow.ClearValue(FrameworkElement.HorizontalAlignmentProperty);
                }
                else
                {
                    Grid.SetRow(tool.overflow, 0);
                    Grid.SetColumn(tool.overflow, 1);
                    tool.overflow.HorizontalAlignment = HorizontalAlignment.Right;
                    tool.overflow.ClearValue(FrameworkElement.VerticalAlignmentProperty);
                }
            }
            tool.InvalidateMeasure();
        }
        #endregion

        #region ** Properties
        /// <summary>
        /// These brushes reach the item containers and buttons through the bindings set in
        /// PrepareContainerForItemOverride. Their registered metadata gives them no default value.
        /// </summary>
        public Brush MouseOverBrush
        {
            get { return (Brush)GetValue(MouseOverBrushProperty); }
            set { SetValue(MouseOverBrushProperty, value); }
        }

        public Brush PressedBrush
        {
            get { return (Brush)GetValue(PressedBrushProperty); }
            set { SetValue(PressedBrushProperty, value); }
        }

        public Brush ButtonBackground
        {
            get { return (Brush)GetValue(ButtonBackgroundProperty); }
            set { SetValue(ButtonBackgroundProperty, value); }
        }

        public Brush ButtonForeground
        {
            get { return (Brush)GetValue(ButtonForegroundProperty); }
            set { SetValue(ButtonForegroundProperty, value); }
        }

        public Brush FocusBrush
        {
            get { return (Brush)GetValue(FocusBrushProperty); }
            set { SetValue(FocusBrushProperty, value); }
        } 
        #endregion
    }
}
