using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using C1.Util.Licensing;
using System.Windows.Threading;
using System.Reflection;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents a control that contains multiple items that share the same space on the screen.
    /// </summary>
    [TemplatePart(Name = TabPanelElementName, Type = typeof(C1TabPanel))]
    [TemplatePart(Name = CloseButtonElementName, Type = typeof(Button))]
    [TemplatePart(Name = SelectedItemContentElementName, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = PreviousButtonElementName, Type = typeof(ButtonBase))]
    [TemplatePart(Name = NextButtonElementName, Type = typeof(ButtonBase))]
    [TemplatePart(Name = MenuElementName, Type = typeof(C1Menu))]
    [TemplatePart(Name = TabStripDropDownElementName, Type = typeof(C1DropDownButton))]
    [TemplateVisualState(Name = "LeftTabStripPlacement", GroupName = "TabStripPlacementStates")]
    [TemplateVisualState(Name = "TopTabStripPlacement", GroupName = "TabStripPlacementStates")]
    [TemplateVisualState(Name = "RightTabStripPlacement", GroupName = "TabStripPlacementStates")]
    [TemplateVisualState(Name = "BottomTabStripPlacement", GroupName = "TabStripPlacementStates")]
    [TemplateVisualState(Name = "Rectangle", GroupName = "ShapeStates")]
    [TemplateVisualState(Name = "Rounded", GroupName = "ShapeStates")]
    [TemplateVisualState(Name = "Sloped", GroupName = "ShapeStates")]
    [TemplateVisualState(Name = "Ribbon", GroupName = "ShapeStates")]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [LicenseProvider()]
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(C1TabItem))]
    public class C1TabControl : ItemsControl
    {
        #region Template elements

        internal const string TabPanelElementName = "TabPanel";
        internal const string CloseButtonElementName = "CloseButton";
        internal const string SelectedItemContentElementName = "SelectedItemContent";
        internal const string PreviousButtonElementName = "PreviousButton";
        internal const string NextButtonElementName = "NextButton";
        internal const string MenuElementName = "Menu";
        internal const string TabStripDropDownElementName = "TabStripDropDown";

        internal bool _isLoaded;
        internal C1TabPanel _elementTabPanel;
        internal Button _elementCloseButton;
        internal ContentPresenter _elementSelectedItemContent;
        internal ButtonBase _elementPreviousButton;
        internal ButtonBase _elementNextButton;
        internal C1Menu _elementMenu;
        internal C1DropDownButton _elementTabStripDropDown;

        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="C1TabControl"/> class.
        /// </summary>
        public C1TabControl()
        {
            _visibleItems = null;
            IsPinnedChanging = false;
            Ranking = new Ranking();
            PinnedItemsCount = 0;
            IndexToRecapture = -1;
            tempItem = null;
            _desiredIndex = -1;
            _updating = 0;
            SelectedRank = -1;
            InternalMouseLeftButtonUp = delegate { };

            _throwIsMouseOverChanged = true;

            DefaultStyleKey = typeof(C1TabControl);

            if (!licCheck.HasValue)
            {
                try
                {
                    Assembly asm = Assembly.GetCallingAssembly();
                    String data = asm.FullName;
                    if (data.ToLower().StartsWith("c1.wpf.spreadsheet.toolbar.4") &&
                        data.EndsWith("PublicKeyToken=2aa4ec5576d6c3ce"))
                        licCheck = false;
                }
                catch
                {}
            }

            Loaded += delegate { ChangeVisualStateShape(false); ChangeVisualStateCommon(false); };
            IsEnabledChanged += (s, a) => { ChangeVisualStateCommon(true); };


            SetCustomDefaultValues();
        }
        #endregion

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsMouseOverProperty)
                OnIsMouseOverPropertyChanged(this, e);
        }

        #region VisibleItems

        public event EventHandler VisibleItemsChanged;

        private static bool? licCheck;

        /// <summary>
        /// Gets the items that are visible on the strip.
        /// </summary>
        /// <value>A list of items.</value>
        /// <remarks>Null if all items are visible.</remarks>
        public ReadOnlyCollection<object> VisibleItems { get { return _visibleItems; } }
        private ReadOnlyCollection<object> _visibleItems;

        internal void ChangeVisibleItems(List<object> visualItems)
        {
            if (!CompareList(_visibleItems, visualItems))
            {
                _visibleItems = visualItems == null ? null : visualItems.AsReadOnly();
                _elementTabPanel.OnVisibleItemsChanged();
                RaiseVisibleItemsChange();
                UpdateCloseButtons();
            }
        }

        private bool CompareList(IList<object> list1, IList<object> list2)
        {
            bool result = true;
            if ((list1 == null || list1.Count == 0) && (list2 == null || list2.Count == 0))
            {
                // Both null or one is null and the other have a count == 0
                result = true;
            }
            else if ((list1 == null || list2 == null))
            {
                // One list is null
                result = false;
            }
            else if (list1.Count != list2.Count)
            {
                // Two valid collections that do not have the same count
                result = false;
            }
            else
            {
                for (int i = 0; i < list1.Count; i++)
                {
                    if (list1[i] != list2[i])
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        private void RaiseVisibleItemsChange()
        {
            if (VisibleItemsChanged != null)
                VisibleItemsChanged(this, new EventArgs());
        }
        #endregion

        #region Internal Methods

        internal bool IsPinnedChanging;

        internal Ranking Ranking;

        internal int PinnedItemsCount;

        internal int IndexToRecapture;

        /// <summary>
        /// Gets the C1TabItem that underlies the specified item.
        /// </summary>
        /// <param name="item">The item that the desired C1TabItem is bound to.</param>
        /// <returns>
        /// The C1TabItem that underlies the item; null if item does not
        /// belong to this TabControl.
        /// </returns>
        internal C1TabItem TabItemFromItem(object item)
        {
            C1TabItem isTabItem = item as C1TabItem;
            return isTabItem != null ? isTabItem : (C1TabItem)ItemContainerGenerator.ContainerFromItem(item);
        }

        /// <summary>
        /// Gets the C1TabItem that underlies the specified index.
        /// </summary>
        /// <param name="index">The index of the item that the desired TabItem is bound to.</param>
        /// <returns>
        /// The C1TabItem that underlies the item; null if item does not
        /// belong this TabControl.
        /// </returns>
        internal C1TabItem TabItemFromIndex(int index)
        {
            C1TabItem isTabItem = GetItemAtIndex(index) as C1TabItem;
            return isTabItem != null ? isTabItem : (C1TabItem)ItemContainerGenerator.ContainerFromIndex(index);
        }

        /// <summary>
        /// Get the index of a specified C1TabItem.
        /// </summary>
        /// <param name="item">A C1TabItem to find within the TabControl.</param>
        /// <returns>
        /// The index of the item.
        /// </returns>
        internal int IndexFromTabItem(C1TabItem item)
        {
            if (item == null)
                return -1;
            int index = Items.IndexOf(item);
            if (index != -1)
                return index;
            return ItemContainerGenerator.IndexFromContainer(item);
        }

        #endregion

        #region Notify summaries
        /// <summary>
        /// Processes shape change.
        /// </summary>
        /// <param name="oldValue">The old shape.</param>
        private void OnTabItemShapeChanged(C1TabItemShape oldValue)
        {
        }
        #endregion


        #region Template template parts initialization
        /// <summary>
        /// Initialize the SelectedItemContent elements.
        /// </summary>
        private void InitializeSelectedItemContentPart()
        {
            UpdateSelectedContent();
        }

        /// <summary>
        /// Overrides applying template to close certain template part elements.
        /// </summary>
        private void OnBeforeApplyTemplate()
        {
            if (_elementTabStripDropDown != null)
            {
                _elementTabStripDropDown.KeyDown -= new KeyEventHandler(_elementTabStripDropDown_KeyDown);
            }
            if (_elementMenu != null)
            {
                _elementMenu.ItemClick -= new EventHandler<SourcedEventArgs>(OnMenuItemClicked);
                _elementMenu.Items.Clear();
            }
            if (_elementCloseButton != null)
            {
                _elementCloseButton.Click -= new RoutedEventHandler(OnSelectedTabClosed);
            }
            if (_elementNextButton != null)
            {
                _elementNextButton.Click -= new RoutedEventHandler(OnNextClicked);
            }
            if (_elementPreviousButton != null)
            {
                _elementPreviousButton.Click -= new RoutedEventHandler(OnNextClicked);
            }
            if (_elementTabPanel != null)
            {
                _elementTabPanel.Children.Clear();
                _elementTabPanel.VisibleItemsChanged -= new EventHandler(UpdateTabPanelScrollButtons);
            }
            if (_elementSelectedItemContent != null)
            {
                _elementSelectedItemContent.Content = null;
            }
        }

        /// <summary>
        /// Create or identify the element used to display the close button.
        /// </summary>
        private void InitializeCloseButtonPart()
        {
            // Attach to the events.
            _elementCloseButton.Click += new RoutedEventHandler(OnSelectedTabClosed);
        }

        /// <summary>
        /// Create or identify the element used to display the next button.
        /// </summary>
        private void InitializeNextButtonPart()
        {
            _elementNextButton.Click += new RoutedEventHandler(OnNextClicked);
        }

        /// <summary>
        /// Create or identify the element used to display the previous button.
        /// </summary>
        private void InitializePreviousButtonPart()
        {
            _elementPreviousButton.Click += new RoutedEventHandler(OnPreviousClicked);
        }

        /// <summary>
        /// Description for InitializeTabPanelPart.
        /// </summary>
        private void InitializeTabPanelPart()
        {
            // The TabPanel will manage the container for the item. Therefore the TabPanel should always be the items host.
            if (!_elementTabPanel.IsItemsHost)
                _elementTabPanel.IsItemsHost = true;

            _elementTabPanel.TabControl = this;
            _elementTabPanel.VisibleItemsChanged += new EventHandler(UpdateTabPanelScrollButtons);
            _elementTabPanel.SetBinding(C1TabPanel.OverlapDirectionProperty, new Binding().From(this, x => x.TabStripOverlapDirection));
            _elementTabPanel.SetBinding(C1TabPanel.OverlapProperty, new Binding().From(this, x => x.TabStripOverlap));
        }

        /// <summary>
        /// Create or identify the element used to display the menu.
        /// </summary>
        private void InitializeMenuPart()
        {
            _elementMenu.ItemClick += new EventHandler<SourcedEventArgs>(OnMenuItemClicked);

            UpdateMenuItems();
        }

        private void OnTabStripMenuVisibilityChanged(Visibility old)
        {
            UpdateMenuItems();
        }

        internal void UpdateMenuItems()
        {
            if (_elementMenu == null) return;
            _elementMenu.Items.Clear();
            if (TabStripMenuVisibility == Visibility.Collapsed) return;

            for (int i = 0; i < Ranking.RankedCount; i++)
            {
                int index = Ranking.IndexFromRank(i);
                C1MenuItem menuItem = new C1MenuItem();
                menuItem.FontWeight = index == SelectedIndex ? FontWeights.Bold : FontWeights.Normal;
                ContentPresenter presenter = new ContentPresenter();
                menuItem.Header = presenter;
                _elementMenu.Items.Add(menuItem);

                C1TabItem tab = TabItemFromIndex(index);
                if (tab == null)
                {
                    presenter.Content = Items[index];
                    presenter.SetBinding(ContentPresenter.ContentTemplateProperty, new Binding().From(this, x => x.ItemTemplate));
                }
                else
                {
                    menuItem.Visibility = tab.IsReallySelectable.ToVisibility();
                    if (tab.Header is TextBlock)
                    {
                        TextBlock tb = tab.Header as TextBlock;
                        presenter.SetBinding(ContentPresenter.ContentProperty, new Binding().From(tb, x => x.Text));
                    }
                    else
                    {
                        presenter.SetBinding(ContentPresenter.ContentProperty, new Binding().From(tab, x => x.Header));

                        presenter.SetBinding(ContentPresenter.ContentTemplateProperty, new Binding().From(tab, x => x.HeaderTemplate));
                    }
                }
            }
        }

        /// <summary>
        /// Called to insert an item into the TabPanel.
        /// </summary>
        /// <param name="index">The index that the item was inserted in.</param>
        private void InsertIntoTabPanel(int index)
        {
        }

        /// <summary>
        /// Called to remove an item from the TabPanel.
        /// </summary>
        /// <param name="index">The index that the item was removed from.</param>
        private void RemoveFromTabPanel(int index)
        {
        }

        /// <summary>
        /// Called to clear all items from the TabPanel.
        /// </summary>
        private void ClearTabPanel()
        {
        }
        #endregion


        #region Advanced Hierarchy methods
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is C1TabItem);
        }

        /// <summary>
        /// Gets an override for the container to be created for the item.
        /// </summary>
        /// <returns>A new container for an item.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new C1TabItem();
        }

        private DataTemplate GetItemHeaderDataTemplate(C1TabItem tabItem, object item)
        {
            object data = tabItem == item ? tabItem.Header : item;

            DataTemplate dataTemplate = null;

            if (ItemTemplateSelector != null)
                dataTemplate = ItemTemplateSelector.SelectTemplate(data, tabItem);
            if (ItemTemplate != null)
                dataTemplate = ItemTemplate;

            if (tabItem == item)
            {
                if (tabItem.HeaderTemplateSelector != null)
                    dataTemplate = tabItem.HeaderTemplateSelector.SelectTemplate(data, tabItem);
                if (tabItem.HeaderTemplate != null)
                    dataTemplate = tabItem.HeaderTemplate;
            }

            return dataTemplate;
        }

        private DataTemplate GetItemContentDataTemplate(C1TabItem tabItem, object item)
        {
            object data = tabItem == item ? tabItem.Content : item;

            DataTemplate dataTemplate = null;

            if (ContentTemplateSelector != null)
                dataTemplate = ContentTemplateSelector.SelectTemplate(data, tabItem);
            if (ContentTemplate != null)
                dataTemplate = ContentTemplate;

            if (tabItem == item)
            {
                if (tabItem.ContentTemplateSelector != null)
                    dataTemplate = tabItem.ContentTemplateSelector.SelectTemplate(data, tabItem);
                if (tabItem.ContentTemplate != null)
                    dataTemplate = tabItem.ContentTemplate;
            }

            return dataTemplate;
        }

        /// <summary>
        /// Populates a C1TabItem with control state.
        /// </summary>
        /// <param name="element">The newly created container.</param>
        /// <param name="item">The model item.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            C1TabItem tabItem = (C1TabItem)element;
            SetItemStyle(tabItem);
            // If the Content property was bound when we come here, it was binded to the item.
            // If we set the DataContext property, the content will change. We should restore the 
            // binding on Content property.
            Binding contentBinding = null;
            if (tabItem.ReadLocalValue(ContentControl.ContentProperty) is BindingExpressionBase)
            {
                contentBinding = ((BindingExpression)tabItem.ReadLocalValue(ContentControl.ContentProperty)).ParentBinding;
            }

            base.PrepareContainerForItemOverride(element, item);

            // Restore binding on Content property.
            if (contentBinding != null)
            {
                tabItem.SetBinding(ContentControl.ContentProperty, contentBinding);
                contentBinding = null;
            }

            int index = IndexFromTabItem(tabItem);


            // If the item is its own container then the item can be used as the container
            tabItem._tabControlParent = this;

            BindInheritedProperties(tabItem);

            tabItem.UpdateVisualState();
            tabItem.UpdateCloseButton();

            if (item != tabItem)
            {
                //If the header is null when we prepare then animated showtabs will not work.
                if (tabItem.Header == null)
                {
                    //This sets the header while preserving the regular animation for the tabheader.
                    //The choice of throwing the mouseoverevent twice resulted from
                    //bug with animation of the tabheader if you move the mouse off the tabitem and then back
                    //on before the actual loaded event - which is what prepare method uses.
                    tabItem.Header = item;
                }
            }

            // now we need to set the headerTemplate and contentTemplate of the items.

            tabItem.HeaderTemplate = GetItemHeaderDataTemplate(tabItem, item);

            tabItem.ContentTemplate = GetItemContentDataTemplate(tabItem, item);

            
            UpdateSelectedContent();


            if (SelectedIndex != -1)
            {
                tabItem.IsSelected = index == Items.CurrentPosition;
            }
            else
            {
                tabItem.IsSelected = index == SelectedIndex;
            }

            if (_elementMenu != null)
            {
                int rank = Ranking.RankFromIndex(index);
                if (rank != -1 && rank < _elementMenu.Items.Count)
                    (_elementMenu.Items[rank] as C1MenuItem).FontWeight = index == SelectedIndex ? FontWeights.Bold : FontWeights.Normal;
            }

            // Item was being dragged - recapture the mouse and start the dragging again.
            if (index == IndexToRecapture)
            {
                ReleaseMouseCapture();
                if (tabItem.TryCaptureMouse())
                {
                    tabItem.MouseMove += tabItem.C1TabItem_MouseMove;
                    tabItem.LostMouseCapture += tabItem.C1TabItem_LostMouseCapture;
                    tabItem.MouseLeftButtonUp += tabItem.C1TabItem_MouseLeftButtonUp;
                }
            }
            IndexToRecapture = -1;
        }


        /// <summary>
        /// Removes the association between the C1TabItem container and its item.
        /// Clears values and hanlers attached to data context.
        /// </summary>
        /// <param name="element">The container.</param>
        /// <param name="item">The model item.</param>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            C1TabItem tabItem = (C1TabItem)element;
            tabItem._tabControlParent = null;
        }

        #endregion

        #region Selection properties
        /// <summary>
        /// Gets or sets the selected object in a TabControl.
        /// </summary>
        /// <value>
        /// The selected object in the TabControl, or null if there is no selected object.
        /// </value>
        public object SelectedItem
        {
            get { return (object)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(C1TabControl), new PropertyMetadata(OnSelectedItemChanged));
        #endregion

        #region Selection methods
        /// <summary>
        /// Allows us to temporarily remember a C1TabItem object to handle cases in which items aren't TabItem objects
        /// </summary>
        private object tempItem = null;

        internal bool reordering;

        private int _desiredIndex;

        private int SelectedRank;

        internal Action InternalMouseLeftButtonUp;

        /// <summary>
        /// Called when the SelectedItem is changed.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabControl tabControl = (C1TabControl)d;

            if (e.NewValue != null)
            {
                //If our ItemsSource is the Items list, then use MoveCurrentTo to keep SelectedItem and Items.CurrentItem synched
                if (tabControl.SourceList() != null)
                {
                    tabControl.Items.MoveCurrentTo(e.NewValue);
                }
            }

            //Get C1TabItem that newValue corresponds to - if exists
            //First, check if tempItem has a value; if so set TabItem to tempItem and reset tempItem to null
            //This allows us to handle when the items aren't TabItems (such as custom edited TabItems)
            C1TabItem tabItem;
            if (tabControl.tempItem != null)
            {
                tabItem = tabControl.tempItem as C1TabItem;
                tabControl.tempItem = null;
            }
            else
            {
                tabItem = tabControl.TabItemFromItem(e.NewValue);
            }

            // Unfortunately, when ItemSource is DataSource, items are not containers.

            int index = e.NewValue == null ? -1
                : tabItem == null ? tabControl.Items.IndexOf(e.NewValue)
                : tabControl.IndexFromTabItem(tabItem);

            if (e.NewValue != null && (index == -1 ||
                (tabItem != null && !tabItem.IsReallySelectable)))
            {
                // Do not change the selection if SelectedItem can not be changes.
                // This happens when the item can not be converted to a TabItem.
                // Or the tabitem.IsReallySelectable is set to false.
                tabControl.SelectedItem = e.OldValue;
            }
            else
            {
                tabControl.SelectedIndex = index;
                tabControl.UpdateSelectedContent();
                tabControl.UpdateIsSelected();
                if (!tabControl.IsPinnedChanging)
                    tabControl.OnSelectionChanged(e.OldValue);
                if (tabControl._elementTabPanel != null)
                {
                    tabControl._elementTabPanel.InvalidateArrange();
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected item in C1TabControl.
        /// </summary>
        /// <value>The index of the selected item. If no item is selected, the value is -1.</value>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(C1TabControl),
            new PropertyMetadata(-1, OnSelectedIndexChanged));

        /// <summary>
        /// Occurs when the selected item of a TabControl changes.
        /// </summary>
        /// <remarks>Identical to the TabControl.SelectionChanged Event Raised.</remarks>
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Called when <see cref="SelectedIndex"/> is changed.
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabControl control = (C1TabControl)d;
            int oldIndex = (int)e.OldValue;

            control.TabItemContentLostFocus(oldIndex);

            control.SelectedRank = control.Ranking.RankFromIndex(control.SelectedIndex);

            if (control.SelectedIndex == -1)
            {
                // No selection
                control.SelectedItem = null;
                control._desiredIndex = -1;
            }
            else if (control.SelectedIndex < -1)
            {
                // Out of range
                control.SelectedIndex = -1;
            }
            else if (control.SelectedIndex >= control.Items.Count)
            {
                // Not generated yet
                var val = control.SelectedIndex;
                control.SelectedIndex = -1;
                Debug.Assert(control._desiredIndex == -1);
                control._desiredIndex = val;
            }
            else
            {
                if (control.IndexFromTabItem(control.TabItemFromItem(control.Items[control.SelectedIndex]))
                    != control.SelectedIndex)
                {
                    control.tempItem = control.TabItemFromIndex(control.SelectedIndex);
                }
                control.SelectedItem = control.Items[control.SelectedIndex];
                control._desiredIndex = -1;
            }

            C1TabItem newTabItem = control.TabItemFromItem(control.SelectedItem);
            if (newTabItem == null || newTabItem.IsReallySelectable)
                control.ScrollIntoView(control.SelectedItem);
            else
                control.SelectedIndex = oldIndex;
        }

        private void TabItemContentLostFocus(int index)
        {
            if (!PlatformIndependent.IsInDesignMode(this)
                && index > -1 && index < Items.Count)
            {
                C1TabItem tabItem = TabItemFromIndex(index);
                for (DependencyObject focus = FocusManager.GetFocusedElement(this) as DependencyObject; focus != null; focus = focus.GetVisualOrLogicalParent())
                {
                    if (tabItem != null &&
                        (focus == tabItem.Content || focus == tabItem || focus == this))
                        tabItem.Focus();
                }
            }
        }

        public void ScrollIntoView(object item)
        {
            if (_elementTabPanel == null)
                return;
            int index = Items.IndexOf(item);

            if (index == -1)
                return;

            int rank = Ranking.RankFromIndex(index);

            if (rank < _elementTabPanel.StartRank || _elementTabPanel.StartRank + _elementTabPanel.VisibleItemsCount <= rank)
            {
                _elementTabPanel.StartRank = rank;
            }
        }

        /// <summary>
        /// Raises the SelectionChanged event.
        /// </summary>
        internal void OnSelectionChanged(object oldItem)
        {
            if (SelectionChanged != null && !reordering)
            {
                object[] oldStuff = oldItem != null ? new object[] { oldItem } : new object[] { };
                object[] newStuff = SelectedItem != null ? new object[] { SelectedItem } : new object[] { };
                SelectionChangedEventArgs e = new SelectionChangedEventArgs(
                    Selector.SelectionChangedEvent,
                    oldStuff,
                    newStuff);

                SelectionChanged(this, e);
            }
        }

        /// <summary>
        /// Update the SelectedItem (IsSelected) property of each TabItem
        /// </summary>
        private void UpdateIsSelected()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                C1TabItem item = TabItemFromIndex(i);
                if (item == null)
                    continue;
                item.IsSelected = i == SelectedIndex;

                if (_elementMenu != null)
                {
                    int rank = Ranking.RankFromIndex(i);
                    if (rank != -1 && rank < _elementMenu.Items.Count)
                        (_elementMenu.Items[rank] as C1MenuItem).FontWeight =
                            i == SelectedIndex ? FontWeights.Bold : FontWeights.Normal;
                }
            }
        }
        #endregion

        #region Content methods
        /// <summary>
        /// Gets the content of the selection.
        /// </summary>
        /// <value>The content of the selection in a <see cref="TabControl"/>; or null if there is no content selected.</value>
        public object SelectedContent
        {
            get
            {
                return (object)GetValue(SelectedContentProperty);
            }
            internal set
            {
                SetValue(SelectedContentProperty, value);
            }
        }

        public static readonly DependencyProperty SelectedContentProperty =
            DependencyProperty.Register("SelectedContent", typeof(object), typeof(C1TabControl), null);

        private object GetItemAtIndex(int index)
        {
            if (index < 0 || index >= Items.Count)
            {
                return null;
            }
            else
            {
                return Items[index];
            }
        }

        internal void UpdateSelectedContent()
        {
           
                object content = null;
                DataTemplate contentTemplate = null;

                if (SelectedIndex == -1)
                {
                    content = null;
                    contentTemplate = null;
                }
                else
                {
                    C1TabItem tabItem = SelectedItem as C1TabItem;
                    if (tabItem == null)
                    {
                        tabItem = TabItemFromItem(SelectedItem);
                    }

                    if (tabItem != null)
                    {
                        content = tabItem.Content;
                        contentTemplate = tabItem.ContentTemplate;
                    }
                }

                SelectedContent = content;

                if (_elementSelectedItemContent != null)
                {
                   switch (UnselectedContentMode)
                   {
                        case UnselectedContentMode.OutsideVisualTree:
                            _elementSelectedItemContent.Content = content;
                            _elementSelectedItemContent.ContentTemplate = contentTemplate;
                            break;
                        case UnselectedContentMode.Collapsed:
                            ContentGrid grid = _elementSelectedItemContent.Content as ContentGrid;
                            if (grid == null)
                            {
                                grid = new ContentGrid();
                                _elementSelectedItemContent.Content = grid;
                            }

                            bool isSelectedItemFound = false;
                            for (int i = 0; i < grid.Children.Count; )
                            {
                                ItemPresenter pres = (ItemPresenter)grid.Children[i];
                                if (!Items.Contains(pres.Item))
                                {
                                    pres.Content = null;
                                    grid.Children.RemoveAt(i);
                                }
                                else if (pres.Item == SelectedItem)
                                {
                                    pres.Visibility = Visibility.Visible;
                                    pres.Content = content;
                                    pres.ContentTemplate = contentTemplate;
                                    isSelectedItemFound = true;
                                    i++;
                                }
                                else
                                {
                                    pres.Visibility = Visibility.Collapsed;
                                    i++;
                                }
                            }
                            if (!isSelectedItemFound && SelectedItem != null)
                            {
                                ItemPresenter pres =new ItemPresenter();
                                pres.Item = SelectedItem;
                                pres.Content = content;
                                pres.ContentTemplate = contentTemplate;
                                grid.Children.Add(pres);
                            }
                            
                            break;
                    }
                }
            
        }
        #endregion

        #region Items contents methods
        public event EventHandler<NotifyCollectionChangedEventArgs> ItemsChanged;

        private int _updating;

        public void BeginUpdate()
        {
            _updating++;
        }
        public void EndUpdate()
        {
                _updating--;
                if (_updating <= 0)
                {
                    _updating = 0;
                    OnItemsChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
           
        }
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (_updating > 0)
                return;

            var itemsChanged = ItemsChanged;
            if (itemsChanged != null)
            {
                itemsChanged(this, e);
            }

            UpdateCloseButtons();
            int startPosition = -1;

            IList items = null;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    Ranking.OnReset(Items.Count);
                    ClearTabPanel();
                    items = Items;
                    break;
                case NotifyCollectionChangedAction.Add:
                    Ranking.OnAdded(e.NewStartingIndex, e.NewItems.Count, Items.Count);
                    items = e.NewItems;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        // Synchronizes measure start rank
                        if (_elementTabPanel != null)
                            _elementTabPanel.SyncMeasureStartRank();

                        Ranking.OnRemoved(e.OldStartingIndex, e.OldItems.Count);
                        for (int i = 0; i < e.OldItems.Count; i++)
                        {
                            RemoveFromTabPanel(e.OldStartingIndex + i);
                        }
                        break;
                    }
            }

            if (items != null)
            {
                bool threw = false;

                foreach (var item in items)
                {
                    object momo = item;
                    C1TabItem temp = TabItemFromItem(momo);
                    int index = Items.IndexOf(momo);

                    InsertIntoTabPanel(index);

                    if (threw)
                    {
                        continue;
                    }
                    if (temp != null && temp.IsSelected)
                    {
                        startPosition = index;
                        threw = true;
                    }
                    else if (SelectedItem != GetItemAtIndex(SelectedIndex))
                    {
                        startPosition = Items.IndexOf(SelectedItem);
                    }
                    else if (_desiredIndex < Items.Count && _desiredIndex >= 0)
                    {
                        startPosition = _desiredIndex;
                        _desiredIndex = -1;
                    }
                }

                // Find out new selected tab if no selection what so ever
                bool hasSelectedTab = false;
                if (startPosition == -1)
                {
                    foreach (var item in Items)
                    {
                        object momo = item;
                        C1TabItem temp = TabItemFromItem(momo);
                        if (temp != null && temp.IsSelected)
                        {
                            hasSelectedTab = true;
                            break;
                        }
                    }
                }

                if (!hasSelectedTab)
                {
                    if (startPosition == -1)
                    {
                        startPosition = Items.IndexOf(SelectedItem);
                    }
                    if (startPosition == -1)
                    {
                        startPosition = 0;
                    }

                    int temp_index = _desiredIndex;
                    SelectedItem = GetItemAtIndex(startPosition);
                    SelectedIndex = startPosition;
                    _desiredIndex = temp_index;
                }
            }
            
            UpdatePinnedItemsCount();
            UpdateSelection();

            SelectedRank = Ranking.RankFromIndex(SelectedIndex);

            UpdateShowTabs();
            UpdateMenuItems();
            UpdateTabPanelScrollButtons(null, EventArgs.Empty);
            IndexToRecapture = -1;
        }
        #endregion

        #region ShowTabs
        internal bool ShowTabs
        {
            get { return (bool)GetValue(ShowTabsProperty); }
            set { SetValue(ShowTabsProperty, value); }
        }

        internal static readonly DependencyProperty ShowTabsProperty =
            DependencyProperty.Register("ShowTabs", typeof(bool), typeof(C1TabControl), new PropertyMetadata(true));

        private void OnShowSingleTabChanged(bool oldValue)
        {
            UpdateShowTabs();
        }

        private void UpdateShowTabs()
        {
            ShowTabs = ShowSingleTab || Items.Count > 1;
        }
        #endregion

        #region FontApply module
        internal void SetItemStyle(C1TabItem tabItem)
        {
            if (tabItem.ReadLocalValue(FrameworkElement.StyleProperty) == DependencyProperty.UnsetValue ||
                tabItem.IsStyleSetByTabControl)
            {
                if (tabItem.Style != ItemContainerStyle)
                {
                    if (ItemContainerStyle == null)
                    {
                        tabItem.ClearValue(FrameworkElement.StyleProperty);
                    }
                    else
                    {
                        tabItem.Style = ItemContainerStyle;
                    }
                }
                tabItem.IsStyleSetByTabControl = true;
            }
        }

        internal void BindInheritedProperties(C1TabItem tabItem)
        {

            tabItem.SetBinding(Control.BackgroundProperty, this, tc => tc.TabStripBackground);
            tabItem.SetBinding(Control.ForegroundProperty, this, tc => tc.TabStripForeground);
            tabItem.SetBinding(Control.BorderBrushProperty, this, tc => tc.BorderBrush);
            tabItem.SetBinding(Control.BorderThicknessProperty, this, tc => tc.BorderThickness);
            tabItem.SetBinding(C1TabItem.TabShapeProperty, this, tc => tc.TabItemShape);
            tabItem.SetBinding(C1TabItem.MouseOverBrushProperty, this, tc => tc.MouseOverBrush);
            tabItem.SetBinding(C1TabItem.PressedBrushProperty, this, tc => tc.PressedBrush);
            tabItem.SetBinding(C1TabItem.SelectedBackgroundProperty, this, tc => tc.SelectedBackground);

        }
        #endregion

        #region Virtual Move
        /// <summary>
        /// Make the related virtual move without any update
        /// </summary>
        internal void VirtualMove(int oldIndex, int newIndex)
        {
            Ranking.VirtualMove(oldIndex, newIndex);
            SelectedRank = Ranking.RankFromIndex(SelectedIndex);
        }

        internal void VirtualRemove(int index)
        {
            Ranking.VirtualRemove(index);
            int rank = Ranking.RankFromIndex(SelectedIndex);
            if (rank != -1)
            {
                SelectedRank = rank;
            }
            UpdateSelection();
            UpdatePinnedItemsCount();
            if (_elementTabPanel != null)
                _elementTabPanel.SyncMeasureStartRank();
        }
        #endregion

        #region UpdateSelection
        /// <summary>
        /// Resync the selected index and updates all TabItem IsSelected states to be correct.
        /// </summary>
        internal void UpdateSelection()
        {
            int temp_index = _desiredIndex;
            try
            {
                // Check equality first
                int index = IndexFromTabItem(TabItemFromItem(SelectedItem));
                if (index != -1)
                {
                    // this means the actually selected item is the target item.
                    if (Ranking.RankFromIndex(index) != -1)
                    {
                        if (TabItemFromIndex(index) == null || TabItemFromIndex(index).IsReallySelectable)
                        {
                            SelectedIndex = index;
                            return;
                        }
                    }
                }
                // Do not compare using the TabItem.IsSelected here; it causes problem
                // when multiple items are selected and one is removed.
                else
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        C1TabItem item = Items[i] as C1TabItem;
                        if (item != null && item.IsSelected)
                        {
                            SelectedIndex = i;
                            SelectedItem = item;
                            return;
                        }
                    }
                }

                SelectedRank = Math.Max(0, Math.Min(Ranking.RankedCount - 1, SelectedRank));

                for (int rank = SelectedRank; rank < Ranking.RankedCount; rank++)
                {
                    index = Ranking.IndexFromRank(rank);
                    C1TabItem temp = TabItemFromIndex(index);
                    if (temp == null || temp.IsReallySelectable)
                    {
                        SelectedIndex = index;
                        SelectedItem = Items[index];
                        return;
                    }
                }
                for (int rank = SelectedRank; rank > 0; rank--)
                {
                    index = Ranking.IndexFromRank(rank - 1);
                    C1TabItem temp = TabItemFromIndex(index);
                    if (temp == null || temp.IsReallySelectable)
                    {
                        SelectedIndex = index;
                        SelectedItem = Items[index];
                        return;
                    }
                }
                SelectedIndex = -1;
            }
            finally
            {
                _desiredIndex = temp_index;
            }
        }
        #endregion

        #region Template methods
        private void InitializeTabStripDropDownPart()
        {
            _elementTabStripDropDown.KeyDown += new KeyEventHandler(_elementTabStripDropDown_KeyDown);
        }

        private void OnAfterApplyTemplate()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                InsertIntoTabPanel(i);
                
             }
           
            if (SelectedIndex != -1)
            {
                _elementTabPanel.StartRank = Ranking.RankFromIndex(SelectedIndex);
            }

           
            UpdateSelection();
            UpdateSelectedContent();
            UpdateMenuItems();
            UpdateCloseButtons();
            UpdateVisualState();
            UpdateTabPanelScrollButtons();

            
        }
        private void _elementTabStripDropDown_KeyDown(object sender, KeyEventArgs e)
        {
            TabItemFromItem(SelectedItem).KeyBoardNavigate(e);
        }

        void _elementSelectedItemContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_elementSelectedItemContent != null)
            {
                FrameworkElement container = _elementSelectedItemContent.Parent as FrameworkElement;
                if (container != null)
                {
                    container.Clip = new RectangleGeometry() { Rect = new Rect(0, 0, container.ActualWidth, container.ActualHeight) };
                }
            }
        }
        #endregion

        #region Close methods
        /// <summary>
        /// OnTabItemClosingChanged
        /// </summary>
        private void OnTabItemCloseChanged(C1TabItemCloseOptions oldValue)
        {
            UpdateCloseButtons();
        }

        private void UpdateCloseButtons()
        {
            // OnApplyTemplate refreshes all that is here.
            if (_isLoaded)
            {
                _elementCloseButton.Visibility = ((TabItemClose == C1TabItemCloseOptions.GlobalClose) &&
                    (VisibleItems != null ? VisibleItems.Count : Items.Count) > 0).ToVisibility();
                for (int i = 0; i < Items.Count; i++)
                {
                    C1TabItem item = TabItemFromIndex(i);
                    if (item == null)
                        continue;
                    item.UpdateCloseButton();
                }
            }
        }

        /// <summary>
        /// method to close the selected tab.
        /// </summary>
        private void OnSelectedTabClosed(object sender, RoutedEventArgs e)
        {
            if (SelectedIndex != -1)
            {
                OnTabItemClosing(SelectedIndex);
            }
        }
        #endregion

        #region Drop-down methods
        /// <summary>
        /// On menu item clicked handler.
        /// Called when menu item clicked.
        /// Set proper tab item as selected.
        /// </summary>
        private void OnMenuItemClicked(object sender, SourcedEventArgs e)
        {
            C1MenuItem sender_item = (C1MenuItem)e.Source;
            SelectedIndex = Ranking.IndexFromRank(sender_item.Index);
            UpdateTabPanelScrollButtons(null, EventArgs.Empty);
            ScrollIntoView(SelectedItem);
        }
        #endregion

        #region Scroll methods

        /// <summary>
        /// OnNextClicked method is called when the scrollRightButton clicked.
        /// </summary>
        private void OnNextClicked(object sender, RoutedEventArgs e)
        {
            _elementTabPanel.StartRank += 1;
            UpdateTabPanelScrollButtons(null, EventArgs.Empty);
            _elementTabPanel.InvalidateMeasure();
        }

        /// <summary>
        /// OnPreviousClicked method is called when the scrollLeftButton clicked.
        /// </summary>		
        private void OnPreviousClicked(object sender, RoutedEventArgs e)
        {
            _elementTabPanel.StartRank -= 1;
            UpdateTabPanelScrollButtons(null, EventArgs.Empty);
            _elementTabPanel.InvalidateMeasure();
        }

        /// <summary>
        /// Event handler for VisibleItemsChanged (C1TabPanel event).
        /// Just updates the state of scroll buttons.
        /// </summary>
        private void UpdateTabPanelScrollButtons(object sender, EventArgs e)
        {
            UpdateTabPanelScrollButtons();
        }

        private void UpdateTabPanelScrollButtons()
        {
            if (_elementTabPanel == null)
            {
                return;
            }
            // Sets WhetherScrollButtonVisible property.
            if (_elementTabPanel.VisibleItemsCount < Ranking.RankedCount)
            {
                if (_elementTabPanel.StartRank > 0)
                {
                    _elementPreviousButton.Visibility = Visibility.Visible;
                    _elementPreviousButton.IsEnabled = true;
                }
                else
                {
                    _elementPreviousButton.Visibility = Visibility.Collapsed;
                    _elementPreviousButton.IsEnabled = false;
                }
                if (_elementTabPanel.StartRank + _elementTabPanel.VisibleItemsCount < Ranking.RankedCount)
                {
                    _elementNextButton.Visibility = Visibility.Visible;
                    _elementNextButton.IsEnabled = true;
                }
                else
                {
                    _elementNextButton.Visibility = Visibility.Collapsed;
                    _elementNextButton.IsEnabled = false;
                }
            }
            else
            {
                _elementPreviousButton.Visibility = Visibility.Collapsed;
                _elementNextButton.Visibility = Visibility.Collapsed;
                _elementPreviousButton.IsEnabled = false;
                _elementNextButton.IsEnabled = false;
            }
        #endregion
        }

        /// <summary>
        /// Updates the count for pinned items.
        /// </summary>
        internal void UpdatePinnedItemsCount()
        {
            PinnedItemsCount = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                if (Ranking.RankFromIndex(i) == -1)
                    continue;

                C1TabItem item = null;
                if (Items[i] is C1TabItem)
                    item = Items[i] as C1TabItem;
                else
                    item = TabItemFromIndex(i);
                if (item != null && item.ActualPinMode == PinMode.Pinned)
                {
                    PinnedItemsCount++;
                }
            }
        }

        #region EventsForTabItems

        public event EventHandler<SourcedEventArgs> TabItemClosed;

        public event EventHandler<CancelSourceEventArgs> TabItemClosing;

        #endregion

        /// <summary>
        /// Determines if the ItemsSource collection can be updated, and returns the IList corresponding
        /// to the ItemsSource collection.  If updating is not allowed, returns null.
        /// </summary>
        internal IList SourceList()
        {
            if (!UpdateSourceCollection)
                return null;
            if (ItemsSource == null)     //if uses Items collection - it can be updated: don't do anything special
                return Items;
            IList IsSourceList = ItemsSource as IList;
            if (IsSourceList == null)
                return null;
            if (!(IsSourceList is INotifyCollectionChanged))
                return null;
            if (IsSourceList.IsFixedSize)
                return null;
            if (IsSourceList.IsReadOnly)
                return null;
            return IsSourceList;
        }
        

        internal virtual void OnTabItemClosing(int index)
        {
            //Don't close the TabItem if it is not even in the visual tree
            if (Ranking.RankFromIndex(index) == -1)
                return;

            C1TabItem tabItem = TabItemFromIndex(index);
            if (tabItem != null && !tabItem.CanUserClose)
                return;

            if (index == Items.Count - 1 && index > 0 && tabItem != null && tabItem.IsSelected)
            {
                C1TabItem previousItem = TabItemFromIndex(index - 1);
                if (previousItem != null)
                    previousItem.Focus();
            }
            UpdateCloseButtons();


            CancelSourceEventArgs e = new CancelSourceEventArgs()
            {
                Cancel = false,
                Source = tabItem
            };

            if (TabItemClosing != null)
            {
                TabItemClosing(this, e);
            }
            if (!e.Cancel)
            {
                IList IsSourceList = SourceList();
                //If our ItemsSource isn't the Items list, then we must remove the item from the ItemsSource list
                if (IsSourceList != null)
                {
                    IsSourceList.RemoveAt(index);
                }
                else
                {
                    VirtualRemove(index);
                    UpdateMenuItems();
                    _elementTabPanel.InvalidateMeasure();
                }

                if (TabItemClosed != null)
                {
                    TabItemClosed(this, new SourcedEventArgs() { Source = tabItem });
                    _elementTabPanel.InvalidateMeasure();
                }
            }
        }
        /// <summary>
        /// Gets or sets a template-selection object that provides context to select a template for data items in a content area.
        /// </summary>
        /// <value>A template-selection object that provides context to select a template for data items in a content area.</value>
        public DataTemplateSelector ContentTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(ContentTemplateSelectorProperty); }
            set { SetValue(ContentTemplateSelectorProperty, value); }
        }

        public static readonly DependencyProperty ContentTemplateSelectorProperty =
            DependencyProperty.Register("ContentTemplateSelector", typeof(DataTemplateSelector), typeof(C1TabControl), new UIPropertyMetadata(null));

        private void SetCustomDefaultValues()
        {
            if (!licCheck.HasValue || licCheck.Value)
                LicenseHelper.License(typeof(C1TabControl), this);
            IsTabStop = false;
            MouseLeftButtonUp += new MouseButtonEventHandler((param0, param1) =>
            {
                InternalMouseLeftButtonUp();
                ReleaseMouseCapture();
                IndexToRecapture = -1;
            });
            LayoutUpdated += new EventHandler(C1TabControl_LayoutUpdated);
            Items.CurrentChanged += new EventHandler(Items_CurrentChanged);
        }

        void Items_CurrentChanged(object sender, EventArgs e)
        {
            C1TabItem tabitem = TabItemFromItem(Items.CurrentItem);
            if (tabitem == null)
                SelectedIndex = -1;
            else
                tabitem.IsSelected = true;
        }

        void C1TabControl_LayoutUpdated(object sender, System.EventArgs e)
        {
            if (IsLoaded && _elementSelectedItemContent != null && _elementSelectedItemContent.IsLoaded)
            {
                // Make sure the content is loaded
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    FrameworkElement content = SelectedContent as FrameworkElement;
                    if (content != null && !content.IsLoaded)
                    {
                        C1TabItem tabitem = SelectedItem as C1TabItem;
                        if (tabitem != null && tabitem.IsLoaded)
                        {
                            tabitem.Content = null;
                            tabitem.Content = content;
                        }
                    }
                }));
            }
        }

        internal object FindNextItem(int startRank, int direction)
        {
            Debug.Assert(direction != 0, "The direction should not be zero!");
            int nextRank = startRank;
            for (int i = 0; i < Ranking.RankedCount; i++)
            {
                nextRank += direction;
                if (nextRank >= Ranking.RankedCount)
                {
                    nextRank = 0;
                }
                else if (nextRank < 0)
                {
                    nextRank = Ranking.RankedCount - 1;
                }
                C1TabItem temp = TabItemFromIndex(Ranking.IndexFromRank(nextRank));
                if (temp == null || temp.IsReallySelectable)
                {
                    return temp;
                }
            }
            return null;
        }

        #region TabStripPlacement

        private void OnTabStripPlacementChanged(Dock oldValue)
        {
            UpdateVisualState();
        }

        /// <summary>
        /// Gets the actual tab strip placement. This property should be used for template
        /// designing.
        /// </summary>
        /// <value>One of the Dock values including Left, Top, Right, Bottom.</value>
        internal virtual Dock ActualTabStripPlacement
        {
            get
            {
                return TabStripPlacement;
            }
        }

        internal virtual void UpdateVisualState()
        {
            VisualStateHelper.GoToState(this, ActualTabStripPlacement + "TabStripPlacement", true);
            if (_elementTabPanel == null)
                return;
            foreach (object item in _elementTabPanel.Children)
            {
                C1TabItem temp_tabitem = item as C1TabItem;
                if (temp_tabitem != null)
                {
                    temp_tabitem.UpdateVisualState();
                }
            }
        }

        #endregion

        #region ItemContainerStyle
        private void OnItemContainerStyleChanged(Style oldValue)
        {
            if (_elementTabPanel == null)
                return;
            foreach (object item in _elementTabPanel.Children)
            {
                C1TabItem temp_tabitem = (C1TabItem)item;
                SetItemStyle(temp_tabitem);
            }
        }
        #endregion

        #region VisualStateManager
        /// <summary>
        /// Updates the tab item's current state.
        /// </summary>
        protected void ChangeVisualStateShape(bool useTransitions)
        {
                if (TabItemShape == C1TabItemShape.Sloped)
                {
                    VisualStateHelper.GoToState(this, "Sloped", useTransitions);
                }
                if (TabItemShape == C1TabItemShape.Ribbon)
                {
                    VisualStateHelper.GoToState(this, "Ribbon", useTransitions);
                }
                if (TabItemShape == C1TabItemShape.Rectangle)
                {
                    VisualStateHelper.GoToState(this, "Rectangle", useTransitions);
                }
                if (TabItemShape == C1TabItemShape.Rounded)
                {
                    VisualStateHelper.GoToState(this, "Rounded", useTransitions);
                }
        }
        protected void ChangeVisualStateCommon(bool useTransitions)
        {
            if (!IsEnabled)
            {
                VisualStateHelper.GoToState(this, "Disabled", useTransitions);
            }
            if (IsEnabled)
            {
                VisualStateHelper.GoToState(this, "MouseOver", useTransitions);
            }
            if (IsEnabled && !IsMouseOver && !ForceMouseOver)
            {
                VisualStateHelper.GoToState(this, "Normal", useTransitions);
            }
        }
        #endregion

        #region DependencyProperties

        #region ShowSingleTab

        /// <summary>
        /// Gets or sets a value indicating whether a single tab strip header is displayed 
        /// in a tab control.
        /// </summary>
        /// <value>True/false for Yes/No.</value>
        public bool ShowSingleTab
        {
            get { return (bool)GetValue(ShowSingleTabProperty); }
            set { SetValue(ShowSingleTabProperty, value); }
        }

        public static readonly DependencyProperty ShowSingleTabProperty =
            DependencyProperty.Register("ShowSingleTab", typeof(bool), typeof(C1TabControl), new PropertyMetadata(true, OnShowSingleTabPropertyChanged));

        private static void OnShowSingleTabPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabControl c1tc = d as C1TabControl;
            Debug.Assert(c1tc != null);
            bool OldValue = (bool)e.OldValue;
            c1tc.OnShowSingleTabChanged(OldValue);
        }

        #endregion

        #region TabStripPlacement

        /// <summary>
        /// Gets or sets a value that indicates the position at which to align tab strip based on the container.
        /// </summary>
        /// <value>One of the Dock values, such as 'Left' or 'Bottom'.</value>
        public Dock TabStripPlacement
        {
            get { return (Dock)GetValue(TabStripPlacementProperty); }
            set { SetValue(TabStripPlacementProperty, value); }
        }

        public static readonly DependencyProperty TabStripPlacementProperty =
            DependencyProperty.Register("TabStripPlacement", typeof(Dock), typeof(C1TabControl), new PropertyMetadata(Dock.Bottom, OnTabStripPlacementPropertyChanged));

        private static void OnTabStripPlacementPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabControl control = d as C1TabControl;
            Debug.Assert(control != null);
            Dock OldValue = (Dock)e.OldValue;
            control.OnTabStripPlacementChanged(OldValue);
        }

        #endregion

        #region TabStripOverlap

        /// <summary>
        /// Gets or sets a value that indicates overlap distance between tab items. This is a dependency 
        /// property.
        /// </summary>
        /// <value>A nonnegative number. The default is 2.</value>
        public int TabStripOverlap
        {
            get { return (int)GetValue(TabStripOverlapProperty); }
            set { SetValue(TabStripOverlapProperty, value); }
        }

        public static readonly DependencyProperty TabStripOverlapProperty =
            DependencyProperty.Register("TabStripOverlap", typeof(int), typeof(C1TabControl), new PropertyMetadata(2));

        #endregion

        #region TabStripOverlapDirection

        /// <summary>
        /// Gets or sets the direction in which the tab items are z-order overlapping.
        /// </summary>
        /// <value>One of the following values. Right indicates to overlap toward right. Left indicates to overlap toward left.</value>
        public C1TabPanelOverlapDirection TabStripOverlapDirection
        {
            get { return (C1TabPanelOverlapDirection)GetValue(TabStripOverlapDirectionProperty); }
            set { SetValue(TabStripOverlapDirectionProperty, value); }
        }

        public static readonly DependencyProperty TabStripOverlapDirectionProperty =
            DependencyProperty.Register("TabStripOverlapDirection", typeof(C1TabPanelOverlapDirection), typeof(C1TabControl), new PropertyMetadata(C1TabPanelOverlapDirection.Right));

        #endregion

        #region TabItemShape
        /// <summary>
        /// Gets or sets the shape of the tab items.
        /// </summary>
        /// <value>One of the C1TabItemShape values. The default is Rectangle.</value>
        public C1TabItemShape TabItemShape
        {
            get { return (C1TabItemShape)GetValue(TabItemShapeProperty); }
            set { SetValue(TabItemShapeProperty, value); }
        }

        public static readonly DependencyProperty TabItemShapeProperty =
            DependencyProperty.Register("TabItemShape", typeof(C1TabItemShape), typeof(C1TabControl), new PropertyMetadata(C1TabItemShape.Rectangle, OnTabItemShapePropertyChanged));

        private static void OnTabItemShapePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabControl control = d as C1TabControl;
            Debug.Assert(control != null);
            C1TabItemShape OldValue = (C1TabItemShape)e.OldValue;
            control.OnTabItemShapeChanged(OldValue);
            control.ChangeVisualStateShape(true);
        }
        #endregion

        #region TabItemClose
        /// <summary>
        /// Gets or sets the type of close button displayed for TabItem.
        /// </summary>
        /// <value>One of the C1TabItemCloseOptions values.</value>
        public C1TabItemCloseOptions TabItemClose
        {
            get { return (C1TabItemCloseOptions)GetValue(TabItemCloseProperty); }
            set { SetValue(TabItemCloseProperty, value); }
        }

        public static readonly DependencyProperty TabItemCloseProperty =
            DependencyProperty.Register("TabItemClose", typeof(C1TabItemCloseOptions), typeof(C1TabControl), new PropertyMetadata(C1TabItemCloseOptions.None, OnTabItemClosePropertyChanged));

        private static void OnTabItemClosePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabControl control = d as C1TabControl;
            Debug.Assert(control != null);
            C1TabItemCloseOptions OldValue = (C1TabItemCloseOptions)e.OldValue;
            control.OnTabItemCloseChanged(OldValue);
        }
        #endregion

        #region ItemContainerStyle
        public Style ItemContainerStyle
        {
            get { return (Style)GetValue(ItemContainerStyleProperty); }
            set { SetValue(ItemContainerStyleProperty, value); }
        }

        public static readonly DependencyProperty ItemContainerStyleProperty =
            DependencyProperty.Register("ItemContainerStyle", typeof(Style), typeof(C1TabControl),
            new PropertyMetadata(OnItemContainerStylePropertyChanged));

        private static void OnItemContainerStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabControl control = d as C1TabControl;
            Debug.Assert(control != null);
            Style newItemContainerStyle = (Style)e.OldValue;
            control.OnItemContainerStyleChanged(newItemContainerStyle);
        }
        #endregion

        #region TabStripMenuVisibility
        /// <summary>
        /// Gets or sets the visibility of a tab strip menu.
        /// </summary>
        /// <value>One of the Visibility values, including Collapsed and Visibile.</value>
        public Visibility TabStripMenuVisibility
        {
            get { return (Visibility)GetValue(TabStripMenuVisibilityProperty); }
            set { SetValue(TabStripMenuVisibilityProperty, value); }
        }

        public static readonly DependencyProperty TabStripMenuVisibilityProperty =
            DependencyProperty.Register("TabStripMenuVisibility", typeof(Visibility), typeof(C1TabControl),
            new PropertyMetadata(Visibility.Collapsed, OnTabStripMenuVisibilityPropertyChanged));

        private static void OnTabStripMenuVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabControl control = d as C1TabControl;
            Debug.Assert(control != null);
            Visibility OldValue = (Visibility)e.OldValue;
            control.OnTabStripMenuVisibilityChanged(OldValue);
        }
        #endregion

        #region CanUserReorder
        public bool CanUserReorder
        {
            get { return (bool)GetValue(CanUserReorderProperty); }

            set { SetValue(CanUserReorderProperty, value); }
        }

        public static readonly DependencyProperty CanUserReorderProperty =
            DependencyProperty.Register("CanUserReorder", typeof(bool), typeof(C1TabControl),
            new PropertyMetadata(true));
        #endregion

        #region UpdateSourceCollection
        /// <summary>
        /// Gets or sets a value that indicates whether the associated ItemsSource collection can be updated when the user interacts with controls.
        /// </summary>
        /// <value>True if the associated ItemSource collection can be updated; otherwise, False. The default is True.</value>
        public bool UpdateSourceCollection
        {
            get { return (bool)GetValue(UpdateSourceCollectionProperty); }
            set { SetValue(UpdateSourceCollectionProperty, value); }
        }

        public static readonly DependencyProperty UpdateSourceCollectionProperty =
            DependencyProperty.Register("UpdateSourceCollection", typeof(bool), typeof(C1TabControl),
            new PropertyMetadata(true));
        #endregion

        #region TabStripHorizontalAlignment
        /// <summary>
        /// Gets or sets the horizontal alignment characteristics that are applied to the tab strip
        /// when it is displayed in a TabControl.
        /// </summary>
        /// <value>One of the HorizontalAlignment values.</value>
        public HorizontalAlignment TabStripHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(TabStripHorizontalAlignmentProperty); }
            set { SetValue(TabStripHorizontalAlignmentProperty, value); }
        }

        public static readonly DependencyProperty TabStripHorizontalAlignmentProperty =
            DependencyProperty.Register("TabStripHorizontalAlignment", typeof(HorizontalAlignment), typeof(C1TabControl),
            new PropertyMetadata(HorizontalAlignment.Left));
        #endregion

        #region TabStripVerticalAlignment
        /// <summary>
        /// Gets or sets the vertical alignment characteristics that are applied to the tab strip
        /// when it is displayed in a TabControl.
        /// </summary>
        /// <value>One of the VerticalAlignment values.</value>
        public VerticalAlignment TabStripVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(TabStripVerticalAlignmentProperty); }
            set { SetValue(TabStripVerticalAlignmentProperty, value); }
        }

        public static readonly DependencyProperty TabStripVerticalAlignmentProperty =
            DependencyProperty.Register("TabStripVerticalAlignment", typeof(VerticalAlignment), typeof(C1TabControl),
            new PropertyMetadata(VerticalAlignment.Top));
        #endregion

        #region ContentTemplate

        /// <summary>
        /// Gets or sets a template that applies to all items contained in the TabControl.
        /// </summary>
        /// <value>The default value is default(DataTemplate).</value>
        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(C1TabControl), null);
        #endregion

        #region UnselectedContentMode
        /// <summary>
        /// Gets or sets a value that determines how to handle content of TabItems that are not selected.
        /// </summary>
        /// <value>One of the UnselectedContentMode values.</value>
        public UnselectedContentMode UnselectedContentMode
        {
            get
            {
                return (UnselectedContentMode)GetValue(UnselectedContentModeProperty);
            }
            set
            {
                SetValue(UnselectedContentModeProperty, value);
            }
        }

        public static readonly DependencyProperty UnselectedContentModeProperty =
            DependencyProperty.Register("UnselectedContentMode", typeof(UnselectedContentMode), typeof(C1TabControl), new PropertyMetadata(UnselectedContentMode.OutsideVisualTree));
        #endregion

        #region IsMouseOverChanged

        private bool _throwIsMouseOverChanged;

        public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged;

        private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
           
            C1TabControl ctrl = d as C1TabControl;
            Debug.Assert(ctrl != null);
            if (ctrl.IsMouseOverChanged != null && ctrl._throwIsMouseOverChanged)
            {
                ctrl.IsMouseOverChanged(ctrl, new PropertyChangedEventArgs<bool>()
                {
                    OldValue = (bool)e.OldValue,
                    NewValue = (bool)e.NewValue
                });
            }
            ctrl.ChangeVisualStateCommon(true);
        }

        #endregion

        #region ForceMouseOver
        internal bool ForceMouseOver
        {
            get { return (bool)GetValue(ForceMouseOverProperty); }
            set { SetValue(ForceMouseOverProperty, value); }
        }

        internal static readonly DependencyProperty ForceMouseOverProperty =
            DependencyProperty.Register("ForceMouseOver", typeof(bool), typeof(C1TabControl),
            new PropertyMetadata(OnForceMouseOverPropertyChanged));

        private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabControl ctrl = d as C1TabControl;
            Debug.Assert(ctrl != null);
            ctrl.ChangeVisualStateCommon(true);
        }
        #endregion

        #region MouseOverBrush
        public Brush MouseOverBrush
        {
            get { return (Brush)GetValue(MouseOverBrushProperty); }
            set { SetValue(MouseOverBrushProperty, value); }
        }

        public static readonly DependencyProperty MouseOverBrushProperty =
            DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1TabControl), null);
        #endregion

        #region PressedBrush
        public Brush PressedBrush
        {
            get { return (Brush)GetValue(PressedBrushProperty); }
            set { SetValue(PressedBrushProperty, value); }
        }

        public static readonly DependencyProperty PressedBrushProperty =
            DependencyProperty.Register("PressedBrush", typeof(Brush), typeof(C1TabControl), null);
        #endregion

        #region SelectedBackground
        public Brush SelectedBackground
        {
            get { return (Brush)GetValue(SelectedBackgroundProperty); }
            set { SetValue(SelectedBackgroundProperty, value); }
        }

        public static readonly DependencyProperty SelectedBackgroundProperty =
            DependencyProperty.Register("SelectedBackground", typeof(Brush), typeof(C1TabControl), null);
        #endregion

        #region TabStripBackground
        public Brush TabStripBackground
        {
            get { return (Brush)GetValue(TabStripBackgroundProperty); }
            set { SetValue(TabStripBackgroundProperty, value); }
        }

        public static readonly DependencyProperty TabStripBackgroundProperty =
            DependencyProperty.Register("TabStripBackground", typeof(Brush), typeof(C1TabControl), null);
        #endregion

        #region TabStripForeground
        public Brush TabStripForeground
        {
            get { return (Brush)GetValue(TabStripForegroundProperty); }
            set { SetValue(TabStripForegroundProperty, value); }
        }

        public static readonly DependencyProperty TabStripForegroundProperty =
            DependencyProperty.Register("TabStripForeground", typeof(Brush), typeof(C1TabControl), null);
        #endregion
        #endregion

        #region Template autoupdate

        public override void OnApplyTemplate()
        {
            OnBeforeApplyTemplate();

            string errors = string.Empty;

            base.OnApplyTemplate();

            _isLoaded = true;

            _elementTabPanel = GetTemplateChild<C1TabPanel>(TabPanelElementName, true, ref errors);
            if (_elementTabPanel != null)
                InitializeTabPanelPart();

            _elementCloseButton = GetTemplateChild<Button>(CloseButtonElementName, true, ref errors);
            if (_elementCloseButton != null)
                InitializeCloseButtonPart();

            _elementSelectedItemContent = GetTemplateChild<ContentPresenter>(SelectedItemContentElementName, true, ref errors);
            if (_elementSelectedItemContent != null)
                InitializeSelectedItemContentPart();

            _elementPreviousButton = GetTemplateChild<ButtonBase>(PreviousButtonElementName, true, ref errors);
            if (_elementPreviousButton != null)
                InitializePreviousButtonPart();

            _elementNextButton = GetTemplateChild<ButtonBase>(NextButtonElementName, true, ref errors);
            if (_elementNextButton != null)
                InitializeNextButtonPart();

            _elementMenu = GetTemplateChild<C1Menu>(MenuElementName, false, ref errors);
            if (_elementMenu != null)
                InitializeMenuPart();

            _elementTabStripDropDown = GetTemplateChild<C1DropDownButton>(TabStripDropDownElementName, false, ref errors);
            if (_elementTabStripDropDown != null)
                InitializeTabStripDropDownPart();

            if (!string.IsNullOrEmpty(errors))
            {
                _isLoaded = false;
                // there is nothing to do if template isn't defined
                if (Template == null)
                    return;
                if (PlatformIndependent.IsInDesignMode(this))
                    return;
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1TabControl.\nDetails: {0}", errors));
            }

            ChangeVisualStateShape(false);
            ChangeVisualStateCommon(false);


            OnAfterApplyTemplate();
        }

        private T GetTemplateChild<T>(string childName, bool required, ref string errors)
            where T : class
        {
            DependencyObject obj = GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, obj, required, ref errors);
            return obj as T;
        }

        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors)
            where T : class
        {
            object obj = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, obj, required, ref errors);
            return (obj as T);
        }

        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }

        #endregion

        private class ContentGrid : Grid
        {
        }

        private class ItemPresenter : ContentPresenter
        {
            public object Item;
        }
    }
}
