using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace C1.WPF.SpreadSheet
{
    // Here are the various visual states with which a TreeView can be decorated.
    #region Focus states

    /// <summary>
    /// When Unfocused, the TreeView is identified as not containing the focus.
    /// </summary>
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]

    /// <summary>
    /// When Focused, the TreeView is identified as containing the focus.
    /// </summary>
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]

    /// <summary>
    /// The scroll viewer that hosts the items.
    /// </summary>
    [TemplatePart(Name = C1TreeView.ScrollElementName, Type = typeof(ScrollViewer))]

    #endregion Focus states
    #region Validation states

    /// <summary>
    /// When Valid, the TreeView current value is valid.
    /// </summary>
    [TemplateVisualState(Name = "Valid", GroupName = "ValidationStatesStates")]

    /// <summary>
    /// When InvalidUnfocused, the TreeView current value is invalid and 
    /// the TreeView is not focused.
    /// </summary>
    [TemplateVisualState(Name = "InvalidUnfocused", GroupName = "ValidationStatesStates")]

    /// <summary>
    /// When InvalidFocused, the TreeView current value is invalid and the 
    /// TreeView is currently focused.
    /// </summary>
    [TemplateVisualState(Name = "InvalidFocused", GroupName = "ValidationStatesStates")]

    #endregion Validation states
    #region Style support

    /// <summary>
    /// Style applied to the scroll bars of the AutoScrollViewer.
    /// </summary>
    [StyleTypedProperty(Property = "ScrollBarStyle", StyleTargetType = typeof(ScrollBar))]

    /// <summary>
    /// Style applied to the validation decorator around the control.
    /// </summary>
    [StyleTypedProperty(Property = "ValidationDecoratorStyle", StyleTargetType = typeof(C1ValidationDecorator))]

    #endregion Style support

    /// <summary>
    /// C1TreeView uses items that implement C1TreeViewItem class.
    /// </summary>
    [LicenseProvider()]
    public class C1TreeView : C1HierarchicalPresenter

    {
        #region Named Element Parts

        internal const string ScrollElementName = "Scroll";


        #endregion Named Element Parts

        #region Fields

        #region AutoSearch

        private long _lastKeyTicks;
        private string _searchBuffer;

        #endregion AutoSearch

        #region Drag'n'Drop

        private C1DragDropManager _dragDropManager;

        private FrameworkElement _dropArrow;
        private FrameworkElement _dropLine;

        #endregion Drag'n'Drop

        #region Selection


        private C1RangeSelectionManager _selectionManager;
        private IList<C1TreeViewItem> _itemList;
        private bool _isProcessingSelection;

        #endregion Selection

        #region ExpandMode

        private IList<WeakReference> _expandedItems;

        #endregion ExpandMode

        #region Edit

        private C1TreeViewItem _currentEditItem;

        #endregion Edit

        #region Events

        private DragDropEventHandler _dragStart;
        private DragDropEventHandler _dragOver;
        private DragDropEventHandler _dragDrop;
        private SelectionChangedEventHandler _selectionChanged;
        private EventHandler<SourcedEventArgs> _itemClick;
        private EventHandler<SourcedEventArgs> _itemExpanding;
        private EventHandler<SourcedEventArgs> _itemExpanded;
        private EventHandler<SourcedEventArgs> _itemCollapsing;
        private EventHandler<SourcedEventArgs> _itemCollapsed;

        #endregion Events
        #region When
        private bool _isUpdatingExpandedItems;
        #endregion When

        #region Template Part

        private bool _isAppendAction;
        internal bool _isLoaded;

        internal ScrollViewer _elementScroll;


        #endregion Template Part

        private EventHandler<PropertyChangedEventArgs<C1SelectionMode>> _selectionModeChanged;
        private bool _throwSelectionModeChanged;

        #endregion Fields
        #region Properties

        #region Drag'n'Drop

        /// <summary>
        /// Gets the arrow indicator from the visual template.
        /// </summary>
        public FrameworkElement DragDropArrowMarker { get { return _dropArrow; } }
        /// <summary>
        /// Gets the line indicator from the visual template.
        /// </summary>
        public FrameworkElement DragDropLineMarker { get { return _dropLine; } }

        #endregion Drag'n'Drop

        #endregion Properties

        #region Settings


        #region AutoSearchResetDelay
        /// <summary>
        /// Identifies the AutoSearchResetDelay dependency property.
        /// </summary> 
        public static readonly DependencyProperty AutoSearchResetDelayProperty = DependencyProperty.Register("AutoSearchResetDelay", typeof(Int32), typeof(C1TreeView), new PropertyMetadata(400));


        /// <summary>
		/// Gets or sets the time (in ms) for clearing the string buffer used for searching items.
		/// </summary>
		public int AutoSearchResetDelay
        {
            get
            {
                return (int)GetValue(AutoSearchResetDelayProperty);
            }
            set
            {
                SetAutoSearchResetDelayValue(value);
            }
        }

        private void SetAutoSearchResetDelayValue(int value)
        {
            // Negative delays are stored as 0, which makes every keystroke start a new search.
            SetValue(AutoSearchResetDelayProperty, Math.Max(0, value));
        }
        #endregion AutoSearchResetDelay

        #region ScrollViewer

        internal ScrollViewer ScrollViewer
        {
            get { return _elementScroll; }
        }

        #endregion ScrollViewer

        #region Appearance

        #region FocusCues
        #region SelectedItem
        /// <summary>
        /// Identifies the SelectedItem dependency property.
        /// </summary> 
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(C1TreeViewItem), typeof(C1TreeView), null);

        /// <summary>
        /// Gets the selected item.
        /// </summary>
        public C1TreeViewItem SelectedItem
        {
            get { return (C1TreeViewItem)GetValue(SelectedItemProperty); }
            private set { SetValue(SelectedItemProperty, value); }
        }


        #endregion SelectedItem
        #endregion FocusCues

        #endregion Appearance

        #region Behavior

        #region AllowDragDrop
        /// <summary>
        /// Identifies the AllowDragDrop dependency property.
        /// </summary> 
        public static readonly DependencyProperty AllowDragDropProperty = DependencyProperty.Register("AllowDragDrop", typeof(Boolean), typeof(C1TreeView), null);
        /// <summary>
        /// Gets or sets a value indicating whether to allow drag-n-drop items between C1TreeViews.
        /// </summary>
        public bool AllowDragDrop
        {
            get { return (bool)GetValue(AllowDragDropProperty); }
            set { SetValue(AllowDragDropProperty, value); }
        }
        #endregion AllowDragDrop

        #region AutoSearch
        /// <summary>
        /// Identifies the AutoSearch dependency property.
        /// </summary> 
        public static readonly DependencyProperty AutoSearchProperty = DependencyProperty.Register("AutoSearch", typeof(Boolean), typeof(C1TreeView), new PropertyMetadata(true));
        /// <summary>
        /// Gets or sets a value indicating whether to allow searching using keyboard.
        /// </summary>
        public bool AutoSearch
        {
            get { return (bool)GetValue(AutoSearchProperty); }
            set { SetValue(AutoSearchProperty, value); }
        }
        #endregion AutoSearch

        #region KeyboardNavigation
        /// <summary>
        /// Identifies the KeyboardNavigation dependency property.
        /// </summary> 
        public static readonly DependencyProperty KeyboardNavigationProperty = DependencyProperty.Register("KeyboardNavigation", typeof(Boolean), typeof(C1TreeView), new PropertyMetadata(true));
        /// <summary>
        /// Gets or sets a value indicating whether using keyboard arrow keys is allowed to navigate between tree items.
        /// </summary>
        public bool KeyboardNavigation
        {
            get { return (bool)GetValue(KeyboardNavigationProperty); }
            set { SetValue(KeyboardNavigationProperty, value); }
        }
        #endregion KeyboardNavigation

        #region SelectionMode
        /// <summary>
        /// Identifies the SelectionMode dependency property.
        /// </summary> 
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(C1SelectionMode), typeof(C1TreeView), new PropertyMetadata(C1SelectionMode.Single, OnSelectionModePropertyChanged));

        /// <summary>
        /// Gets or sets the selection mode.
        /// </summary>
        public C1SelectionMode SelectionMode
        {
            get { return (C1SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        /// <summary>
		/// Occurs when selected property has been changed.
		/// </summary>
		public event EventHandler<PropertyChangedEventArgs<C1SelectionMode>> SelectionModeChanged
        {
            add { _selectionModeChanged += value; }
            remove { _selectionModeChanged -= value; }
        }

        private static void OnSelectionModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as C1TreeView;
            Debug.Assert(item != null);

            // The event fires only while _throwSelectionModeChanged is set, which the constructor
            // turns on before SetCustomDefaultValues assigns the initial mode.
            if (item._selectionModeChanged != null && item._throwSelectionModeChanged)
            {
                var ea = new PropertyChangedEventArgs<C1SelectionMode>() { OldValue = (C1SelectionMode)e.OldValue, NewValue = (C1SelectionMode)e.NewValue };
                item._selectionModeChanged(item, ea);
            }
        }

        #endregion SelectionMode

        #region SelectedItems
        #region SelectedItems
        /// <summary>
        /// Identifies the SelectedItems dependency property.
        /// </summary> 
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(IList<C1TreeViewItem>), typeof(C1TreeView), null);

        /// <summary>
        /// Gets the collection of selected items.
        /// </summary>
        public IList<C1TreeViewItem> SelectedItems
        {
            get { return (IList<C1TreeViewItem>)GetValue(SelectedItemsProperty); }
            private set { SetValue(SelectedItemsProperty, value); }
        }
        #endregion SelectedItems
        #endregion SelectedItems

        #region ExpandOnClick
        /// <summary>
        /// Identifies the ExpandOnClick dependency property.
        /// </summary> 
        public static readonly DependencyProperty ExpandOnClickProperty = DependencyProperty.Register("ExpandOnClick", typeof(Boolean), typeof(C1TreeView), null);

        /// <summary>
        /// Gets or sets a value indicating whether to allow expanding / collapsing items on item click.
        /// </summary>
        public bool ExpandOnClick
        {
            get { return (bool)GetValue(ExpandOnClickProperty); }
            set { SetValue(ExpandOnClickProperty, value); }
        }
        #endregion ExpandOnClick

        #region ExpandMode
        /// <summary>
        /// Identifies the ExpandMode dependency property.
        /// </summary> 
        public static readonly DependencyProperty ExpandModeProperty = DependencyProperty.Register("ExpandMode", typeof(ExpandMode), typeof(C1TreeView), new PropertyMetadata(ExpandMode.Multiple, OnExpandModePropertyChanged));

        /// <summary>
        /// Gets or sets expand mode.
        /// </summary>
        public ExpandMode ExpandMode
        {
            get { return (ExpandMode)GetValue(ExpandModeProperty); }
            set { SetValue(ExpandModeProperty, value); }
        }

        private static void OnExpandModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as C1TreeView;
            Debug.Assert(item != null);

            ExpandMode oldValue = (ExpandMode)e.OldValue;
            item.OnExpandModeChanged(oldValue);
        }

        #endregion ExpandMode

        #endregion Behavior

        #region ScrollViewer

        #region ScrollBarStyle
        /// <summary>
        /// Identifies the ScrollBarStyle dependency property.
        /// </summary> 
        public static readonly DependencyProperty ScrollBarStyleProperty = DependencyProperty.Register("ScrollBarStyle", typeof(Style), typeof(C1TreeView), null);

        /// <summary>
        /// Gets or sets the scroll bar style.
        /// </summary>
        public Style ScrollBarStyle
        {
            get { return (Style)GetValue(ScrollBarStyleProperty); }
            set { SetValue(ScrollBarStyleProperty, value); }
        }
        #endregion ScrollBarStyle

        #region AutoScrollMode
        /// <summary>
		/// Identifies the AutoScrollMode dependency property.
		/// </summary> 
		public static readonly DependencyProperty AutoScrollModeProperty = DependencyProperty.Register("AutoScrollMode", typeof(AutoScrollMode), typeof(C1TreeView), new PropertyMetadata(AutoScrollMode.Both));


		/// <summary>
		/// Gets or sets AutoScroll Mode.
		/// </summary>
		public AutoScrollMode AutoScrollMode
		{
			get
			{
				return (AutoScrollMode)GetValue(AutoScrollModeProperty);
			}
			set
			{
				SetValue(AutoScrollModeProperty, value);
			}
		}
		#endregion AutoScrollMode



        #endregion ScrollViewer

        #region Behavior

        #region Edit

        #region EditTemplate
        /// <summary>
        /// Identifies the EditTemplate dependency property.
        /// </summary> 
        public static readonly DependencyProperty EditTemplateProperty = DependencyProperty.Register("EditTemplate", typeof(DataTemplate), typeof(C1TreeView), null);

        /// <summary>
        /// Gets or sets the DataTemplate used to provide editing capabilities for the item itself.
        /// </summary>
        public DataTemplate EditTemplate
        {
            get { return (DataTemplate)GetValue(EditTemplateProperty); }
            set { SetValue(EditTemplateProperty, value); }
        }
        #endregion EditTemplate

        #endregion Edit

        #region NodeLines

        #region LineThickness
        /// <summary>
        /// Identifies the LineThickness dependency property.
        /// </summary> 
        public static readonly DependencyProperty LineThicknessProperty = DependencyProperty.Register("LineThickness", typeof(Double), typeof(C1TreeView), new PropertyMetadata(1d));

        /// <summary>
        /// Gets or sets the thickness of node connecting lines.
        /// </summary>
        public double LineThickness
        {
            get { return (double)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }
        #endregion LineThickness

        #region LineStroke
        /// <summary>
        /// Identifies the LineStroke dependency property.
        /// </summary> 
        public static readonly DependencyProperty LineStrokeProperty = DependencyProperty.Register("LineStroke", typeof(Brush), typeof(C1TreeView), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        /// <summary>
        /// Gets or sets the fill of the node connecting lines.
        /// </summary>
        public Brush LineStroke
        {
            get { return (Brush)GetValue(LineStrokeProperty); }
            set { SetValue(LineStrokeProperty, value); }
        }
        #endregion LineStroke

        #region ShowLines
        /// <summary>
        /// Identifies the ShowLines dependency property.
        /// </summary> 
        public static readonly DependencyProperty ShowLinesProperty = DependencyProperty.Register("ShowLines", typeof(Boolean), typeof(C1TreeView), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets a value that determines whether lines between nodes are displayed.
        /// </summary>
        public bool ShowLines
        {
            get { return (bool)GetValue(ShowLinesProperty); }
            set { SetValue(ShowLinesProperty, value); }
        }
        #endregion ShowLines

        #region LineDashArray
        /// <summary>
        /// Identifies the LineDashArray dependency property.
        /// </summary> 
        public static readonly DependencyProperty LineDashArrayProperty = DependencyProperty.Register("LineDashArray", typeof(DoubleCollection), typeof(C1TreeView), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the line style of node connecting lines.
        /// </summary>
        public DoubleCollection LineDashArray
        {
            get { return (DoubleCollection)GetValue(LineDashArrayProperty); }
            set { SetValue(LineDashArrayProperty, value); }
        }
        #endregion LineDashArray

        #endregion NodeLines

        #region Appearance

        #region FocusCues

        #region FocusCuesVisibilityProperty
        /// <summary>
        /// Identifies the FocusCuesVisibility dependency property.
        /// </summary> 
        public static readonly DependencyProperty FocusCuesVisibilityProperty = DependencyProperty.Register("FocusCuesVisibility", typeof(Visibility), typeof(C1TreeView), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Gets or sets a value indicating whether to show items' focus cues.
        /// </summary>
        public Visibility FocusCuesVisibility
        {
            get { return (Visibility)GetValue(FocusCuesVisibilityProperty); }
            set { SetValue(FocusCuesVisibilityProperty, value); }
        }
        #endregion FocusCuesVisibilityProperty

        #region DisabledCuesVisibilityProperty
        /// <summary>
        /// Identifies the DisabledCuesVisibilityProperty.
        /// </summary> 
        public static readonly DependencyProperty DisabledCuesVisibilityProperty = DependencyProperty.Register("DisabledCuesVisibility", typeof(Visibility), typeof(C1TreeView), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Gets or sets a value indicating whether to show disabled cues.
        /// </summary>
        public Visibility DisabledCuesVisibility
        {
            get { return (Visibility)GetValue(DisabledCuesVisibilityProperty); }
            set { SetValue(DisabledCuesVisibilityProperty, value); }
        }
        #endregion DisabledCuesVisibilityProperty

        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as C1TreeView;

            Debug.Assert(item != null);

            item.ChangeVisualStateFocus(true);
        }

        #endregion FocusCues

        #region Validation

        #region ValidationDecoratorStyle
        /// <summary>
        /// Identifies the ValidationDecoratorStyle dependency property.
        /// </summary> 
        public static readonly DependencyProperty ValidationDecoratorStyleProperty = DependencyProperty.Register("ValidationDecoratorStyle", typeof(Style), typeof(C1TreeView), null);

        /// <summary>
        /// Gets or sets the validation decorator style.
        /// </summary>
        public Style ValidationDecoratorStyle
        {
            get { return (Style)GetValue(ValidationDecoratorStyleProperty); }
            set { SetValue(ValidationDecoratorStyleProperty, value); }
        }
        #endregion ValidationDecoratorStyle

        #endregion Validation

        #region MouseOverBrush
        /// <summary>
        /// Identifies the MouseOverBrush dependency property.
        /// </summary> 
        public static readonly DependencyProperty MouseOverBrushProperty = DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1TreeView), null);

        /// <summary>
        /// Gets or sets the brush for item's MouseOver effect.
        /// </summary>
        public Brush MouseOverBrush
        {
            get { return (Brush)GetValue(MouseOverBrushProperty); }
            set { SetValue(MouseOverBrushProperty, value); }
        }
        #endregion MouseOverBrush

        #region SelectedBackground
        /// <summary>
        /// Identifies the SelectedBackground dependency property.
        /// </summary> 
        public static readonly DependencyProperty SelectedBackgroundProperty = DependencyProperty.Register("SelectedBackground", typeof(Brush), typeof(C1TreeView), null);

        /// <summary>
        /// Gets the background of a <see cref="C1TreeViewItem" /> when this item is selected.
        /// </summary>
        public Brush SelectedBackground
        {
            get { return (Brush)GetValue(SelectedBackgroundProperty); }
            set { SetValue(SelectedBackgroundProperty, value); }
        }
        #endregion SelectedBackground

        #endregion Appearance

        #endregion Behavior

        #endregion Settings

        #region Lifetime

        /// <summary>
        /// Initializes a new instance of the <see cref="C1TreeView"/> class.
        /// </summary>
        public C1TreeView()
        {
            _searchBuffer = string.Empty;
            _throwSelectionModeChanged = true;

            DefaultStyleKey = typeof(C1TreeView);
            Loaded += (param0, param1) =>
                {
                    ChangeVisualStateFocus(false);
                };
            SetCustomDefaultValues();
        }

        private void SetCustomDefaultValues()
        {
            C1.Util.Licensing.LicenseHelper.License(typeof(C1TreeView), this);

            IsTabStop = true;
            MouseEnter += (s, e) => ForceMouseOver = true;
            MouseLeave += (s, e) => ForceMouseOver = false;

            // enable drag-n-drop
            _dragDropManager = new C1DragDropManager();
            _dragDropManager.RegisterDropTarget(this, true);
            _dragDropManager.DragStart += OnDragStart;
            _dragDropManager.DragOver += OnDragOver;
            _dragDropManager.DragDrop += OnDragDrop;

            DragOver += HandleDragOver;
            DragDrop += HandleDragDrop;

            SelectedItems = new List<C1TreeViewItem>();

            // Assigned before _selectionManager exists, so the change callback's handler must not
            // run yet. It is only subscribed below, after the manager is created.
            SelectionMode = C1SelectionMode.Single;
            _selectionManager = new C1RangeSelectionManager();
            _selectionManager.SelectionChanged += _selectionManager_SelectionChanged;

            SelectionModeChanged += OnSelectionModeChanged;

            _expandedItems = new List<WeakReference>();

            InitializePresenter(this, null);
        }

        /// <summary>
        /// Keeps the range manager's mode in step with the property. _throwSelectionModeChanged
        /// gates this handler together with any public subscribers.
        /// </summary>
        private void OnSelectionModeChanged(object sender, PropertyChangedEventArgs<C1SelectionMode> e)
        {
            _selectionManager.SelectionMode = SelectionMode;
            FinishEditing(false, false);
        }

        /// <summary>
        /// Rebuilds SelectedItems from the manager's indexes into _itemList. Items already selected
        /// keep their state, newly added items get IsSelected = true, and whatever is left over
        /// from the old set is deselected. The event reports only the real difference.
        /// </summary>
        private void _selectionManager_SelectionChanged(object sender, SelectionChangedEventArgs<int> e)
        {
            // Any selection change cancels an in-progress edit without moving focus.
            FinishEditing(false, false);
            List<C1TreeViewItem> oldItems = new List<C1TreeViewItem>(SelectedItems);

            IList newItems = new List<C1TreeViewItem>();
            SelectedItems.Clear();

            foreach (int index in _selectionManager.SelectedItems)
            {
                // Remove doubles as a membership test. After the loop, oldItems holds only items
                // that are no longer selected.
                if (!oldItems.Remove(_itemList[index]))
                {
                    _itemList[index].IsSelected = true;
                    newItems.Add(_itemList[index]);
                }
                SelectedItems.Add(_itemList[index]);
            }

            foreach (C1TreeViewItem item in oldItems)
            {
                item.IsSelected = false;
            }

            // SelectedItem follows the manager's primary index and is scrolled into view.
            SelectedItem = _selectionManager.SelectedItem.HasValue ? _itemList[_selectionManager.SelectedItem.Value] : null;
            if (SelectedItem != null) SelectedItem.EnsureVisible();

            if (_selectionChanged != null)
                _selectionChanged(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, oldItems, newItems));
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or 
        /// internal processes (such as a rebuilding layout pass) call 
        /// <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>.
        /// </summary>
        public override void OnApplyTemplate()
        {
            string errors = string.Empty;

            base.OnApplyTemplate();
            _isLoaded = true;
            _elementScroll = GetTemplateChild<ScrollViewer>(C1TreeView.ScrollElementName, true, ref errors);


            // A missing required part throws at run time. In the designer, or without any
            // template, the control stays unloaded instead.
            if (!string.IsNullOrEmpty(errors))
            {
                _isLoaded = false;

                if (this.Template == null)
                {
                    // No template available, ignore the problem and avoid crashing the
                    // designer.
                    return;
                }
                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new InvalidOperationException(string.Format(
                    CultureInfo.InvariantCulture,
                    "Template cannot be applied to C1TreeView.\nDetails: {0}", errors));
                }
            }
            else
            {
                ChangeVisualStateFocus(false);
                OnAfterApplyTemplate();
            }
        }

        private void OnAfterApplyTemplate()
        {
            _dropLine = GetTemplateChild("DropLine") as FrameworkElement;
            _dropArrow = GetTemplateChild("DropArrow") as FrameworkElement;

            // The drop markers are moved from the template into the drag manager's canvas so they
            // can be positioned over any item. HandleDragOver expects both markers to exist.
            if (_dropLine != null)
            {
                _dropLine.RemoveFromParent();
                _dragDropManager.Canvas.Children.Add(_dropLine);
            }
            if (_dropArrow != null)
            {
                _dropArrow.RemoveFromParent();
                _dragDropManager.Canvas.Children.Add(_dropArrow);
            }
        }

        #region template utilities
        /// <summary>
        /// Gets child of the control's visual tree.
        /// </summary>
        /// <remarks>
        /// The child can be located by calling <see cref="M:System.Windows.FrameworkElement.FindName(System.String)"/> 
        /// method of the control's visual tree root. A control adds elements into the tree during template application.
        /// </remarks>
        /// <typeparam name="T">
        /// Expected type of the child.
        /// </typeparam>
        /// <param name="childName">
        /// A value that identifies child.
        /// </param>
        /// <param name="required">
        /// Value indicating whether the child is required.
        /// </param>
        /// <param name="errors">
        /// Aggregator list for errors.
        /// </param>
        /// <returns>
        /// A reference to child.
        /// </returns>
        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            DependencyObject dependencyObject = base.GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, dependencyObject, required, ref errors);
            return dependencyObject as T;
        }

        /// <summary>
        /// Gets resource of the control's visual tree.
        /// </summary>
        /// <typeparam name="T">
        /// Expected type of the resource.
        /// </typeparam>
        /// <param name="root">
        /// Visual element that has been processed by the template.
        /// </param>
        /// <param name="resourceName">
        /// A value that identifies resource.
        /// </param>
        /// <param name="required">
        /// Value indicating whether the resource is required.
        /// </param>
        /// <param name="errors">
        /// Aggregator list for errors.
        /// </param>
        /// <returns>
        /// A reference to resource.
        /// </returns>
        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            object resource = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
            return resource as T;
        }

        /// <summary>
        /// Gets storyboard of the control's visual tree.
        /// </summary>
        /// <param name="root">
        /// Visual element that has been processed by the template.
        /// </param>
        /// <param name="resourceName">
        /// A value that identifies storyboard.
        /// </param>
        /// <param name="required">
        /// Value indicating whether the storyboard is required.
        /// </param>
        /// <param name="errors">
        /// Aggregator list for errors.
        /// </param>
        /// <returns>
        /// A reference to storyboard.
        /// </returns>
        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
        #endregion template utilities

        #endregion Lifetime

        #region Methods

        #region Overrides
        #region Container
        /// <summary>
        /// See <see cref="Control.IsItemItsOwnContainerOverride" />.
        /// </summary>
        /// <param name="item">See Control.IsItemItsOwnContainerOverride.</param>
        /// <returns>See Control.IsItemItsOwnContainerOverride.</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is C1TreeViewItem;
        }

        /// <summary>
        /// Overrides <see cref="ItemsControl.GetContainerForItemOverride" />.
        /// </summary>
        /// <returns>A new C1TreeViewItem object.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new C1TreeViewItem();
        }

        /// <summary>
        /// Undoes the affects of the PrepareContainerForItemOverride method.
        /// </summary>
        /// <param name="element">See ItemsControl.ClearContainerForItemOverride.</param>
        /// <param name="item">See ItemsControl.ClearContainerForItemOverride.</param>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            // Containers are registered as drag sources in Prepare. Setting the effect to None
            // here stops a recycled container from starting drags for an item it no longer shows.
            UnregisterDragSource(element as C1TreeViewItem);
            ClearSelection(element);
        }

        /// <summary>
        /// Prepares the specified element to display the specified item.
        /// </summary>
        /// <param name="element">Element that is used to display the given item.</param>
        /// <param name="item">Specified item.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            C1TreeViewItem itemAsC1TreeViewItem = element as C1TreeViewItem;
            RegisterDragSource(itemAsC1TreeViewItem);
            FrameworkElement itemAsControl = element as FrameworkElement;

            if (itemAsControl != null)
            {
                // link appearance
                itemAsControl.SetBinding(Control.FontFamilyProperty, this, hc => hc.FontFamily);
                itemAsControl.SetBinding(Control.FontSizeProperty, this, hc => hc.FontSize);
                itemAsControl.SetBinding(Control.FontStretchProperty, this, hc => hc.FontStretch);
                itemAsControl.SetBinding(Control.FontStyleProperty, this, hc => hc.FontStyle);
                itemAsControl.SetBinding(Control.FontWeightProperty, this, hc => hc.FontWeight);
                itemAsControl.SetBinding(Control.ForegroundProperty, this, hc => hc.Foreground);

                itemAsControl.SetBinding(C1TreeViewItem.SelectedBackgroundProperty, this, hc => hc.SelectedBackground);
                itemAsControl.SetBinding(C1TreeViewItem.MouseOverBrushProperty, this, hc => hc.MouseOverBrush);

                itemAsControl.SetBinding(C1TreeViewItem.EditTemplateProperty, this, tv => tv.EditTemplate);

                if (itemAsControl is C1TreeViewItem)
                {
                    C1TreeViewItem child = itemAsControl as C1TreeViewItem;

                    child.SetBinding(C1TreeViewItem.ShowLinesProperty, this, x => x.ShowLines);
                    child.SetBinding(C1TreeViewItem.LineStrokeProperty, this, x => x.LineStroke);
                    child.SetBinding(C1TreeViewItem.LineThicknessProperty, this, x => x.LineThickness);
                    child.SetBinding(C1TreeViewItem.LineDashArrayProperty, this, x => x.LineDashArray);

                    // tell the item where it is
                    child.Position = GetItemPositionFromItem(item);

                    // check whether the previous last item isn't still marked as ItemPosition.Last
                    if (child.Position == ItemPosition.Last && Items.Count > 1)
                        TreeViewItemFromIndex(Items.Count - 2).Position = GetItemPositionFromIndex(Items.Count - 2);
                }
            }
        }
        #endregion Container
        #endregion Overrides

        #region Drag'n'Drop

        #region DragStart
        /// <summary>
        /// Occurs before the user drags an element and can be used to set up the drag source.
        /// </summary>
        public event DragDropEventHandler DragStart
        {
            add
            {
                _dragStart += value;
            }
            remove
            {
                _dragStart -= value;
            }
        }

        /// <summary>
        /// Fires the <see cref="DragStart"/> event.
        /// </summary>
        protected virtual void OnDragStart(object source, DragDropEventArgs e)
        {
            if (!AllowDragDrop)
            {
                e.Effect = DragDropEffect.None;
                return;
            }

            if (_dragStart != null)
                _dragStart(source, e);
        }
        #endregion DragStart

        #region DragOver
        /// <summary>
        /// Occurs while the user drags an element over the drop target. 
        /// Handle this event to set the drop target to accept or reject the dragged data,
        /// depending on whether it is the right data type or in the right 
        /// state. Handle this event to provide visual feedback while the 
        /// user drags the data.
        /// </summary>
        public event DragDropEventHandler DragOver
        {
            add
            {
                _dragOver += value;
            }
            remove
            {
                _dragOver -= value;
            }
        }

        /// <summary>
        /// Fires the <see cref="DragOver"/> event.
        /// </summary>
        protected virtual void OnDragOver(object source, DragDropEventArgs e)
        {
            if (!AllowDragDrop)
            {
                e.Effect = DragDropEffect.None;
                return;
            }

            if (_dragOver != null)
                _dragOver(source, e);
        }
        #endregion DragOver

        #region DragDrop
        /// <summary>
        /// Occurs when the user releases the target over a drop target.
        /// </summary>
        public event DragDropEventHandler DragDrop
        {
            add
            {
                _dragDrop += value;
            }
            remove
            {
                _dragDrop -= value;
            }
        }

        /// <summary>
        /// Fires the <see cref="DragDrop"/> event.
        /// </summary>
        protected virtual void OnDragDrop(object source, DragDropEventArgs e)
        {
            if (!AllowDragDrop)
            {
                e.Effect = DragDropEffect.None;
                return;
            }

            if (_dragDrop != null)
                _dragDrop(source, e);
        }
        #endregion DragDrop

        #endregion Drag'n'Drop

        #region Selection
        #region SelectionChanged
		/// <summary>
		/// Occurs when the selected items has been changed..
		/// </summary>
		public event SelectionChangedEventHandler SelectionChanged
        {
            add { _selectionChanged += value; }
            remove { _selectionChanged -= value; }
        }
        #endregion SelectionChanged
        #endregion Selection

        #region Events
        #region ItemClick
        /// <summary>
        /// Occurs when user clicks any item.
        /// </summary>
        public event EventHandler<SourcedEventArgs> ItemClick
        {
            add
            {
                _itemClick += value;
            }
            remove
            {
                _itemClick -= value;
            }
        }

        /// <summary>
        /// Fires the <see cref="ItemClick"/> event.
        /// </summary>
        /// <param name="e">The <see cref="SourcedEventArgs" /> object that contains the event data.</param>
        protected internal virtual void OnItemClick(SourcedEventArgs e)
        {
            if (_itemClick != null) _itemClick(this, e);
        }

        #endregion ItemClick

        #region ItemExpanding
        /// <summary>
        /// Occurs when a node is about to be expanded.
        /// </summary>
        public event EventHandler<SourcedEventArgs> ItemExpanding
        {
            add
            {
                _itemExpanding += value;
            }
            remove
            {
                _itemExpanding -= value;
            }
        }

        /// <summary>
        /// Fires the <see cref="ItemExpanding"/> event.
        /// </summary>
        /// <param name="e">The <see cref="SourcedEventArgs" /> object that contains the event data.</param>
        protected internal virtual void OnItemExpanding(SourcedEventArgs e)
        {
            if (_itemExpanding != null) _itemExpanding(this, e);
        }

        #endregion ItemExpanding

        #region ItemExpanded
        /// <summary>
        /// Occurs when a node has been expanded.
        /// </summary>
        public event EventHandler<SourcedEventArgs> ItemExpanded
        {
            add
            {
                _itemExpanded += value;
            }
            remove
            {
                _itemExpanded -= value;
            }
        }

        /// <summary>
        /// Fires the <see cref="ItemExpanded"/> event.
        /// </summary>
        /// <param name="e">The <see cref="SourcedEventArgs" /> object that contains the event data.</param>
        protected internal virtual void OnItemExpanded(SourcedEventArgs e)
        {
            if (_itemExpanded != null) _itemExpanded(this, e);
        }

        #endregion ItemExpanded

        #region ItemCollapsing
        /// <summary>
        /// Occurs when a node is about to be collapsed.
        /// </summary>
        public event EventHandler<SourcedEventArgs> ItemCollapsing
        {
            add
            {
                _itemCollapsing += value;
            }
            remove
            {
                _itemCollapsing -= value;
            }
        }

        /// <summary>
        /// Fires the <see cref="ItemCollapsing"/> event.
        /// </summary>
        /// <param name="e">The <see cref="SourcedEventArgs" /> object that contains the event data.</param>
        protected internal virtual void OnItemCollapsing(SourcedEventArgs e)
        {
            if (_itemCollapsing != null) _itemCollapsing(this, e);
        }

        #endregion ItemCollapsing

        #region ItemCollapsed
        /// <summary>
        /// Occurs when a node has been collapsed.
        /// </summary>
        public event EventHandler<SourcedEventArgs> ItemCollapsed
        {
            add
            {
                _itemCollapsed += value;
            }
            remove
            {
                _itemCollapsed -= value;
            }
        }

        /// <summary>
        /// Fires the <see cref="ItemCollapsed"/> event.
        /// </summary>
        /// <param name="e">The <see cref="SourcedEventArgs" /> object that contains the event data.</param>
        protected internal virtual void OnItemCollapsed(SourcedEventArgs e)
        {
            if (_itemCollapsed != null) _itemCollapsed(this, e);
        }

        #endregion ItemCollapsed
        #endregion Events

        /// <summary>
        /// Occurs when data has been modified.
        /// </summary>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> object that contains the event data.</param>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // After a removal, every remaining root container's position is recomputed, since the
            // first or last item may have changed.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    C1TreeViewItem item = TreeViewItemFromIndex(i);
                    if (item != null)
                        item.Position = GetItemPositionFromIndex(i);
                }
            }

            if (e.NewItems != null)
            {
                C1HierarchicalPresenter prs;
                // Newly added presenters are attached to this tree as both root and parent before
                // they are displayed.
                foreach (object item in e.NewItems)
                {
                    prs = item as C1HierarchicalPresenter;
                    if (prs != null)
                    {
                        prs.InitializePresenter(this, this);
                    }
                }
            }

            // A reset invalidates every index the range manager holds, so the selection is
            // cleared.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                ClearSelection();
            }
        }

        internal void OnKeyDown(C1KeyEventArgs e)
        {
            // Ctrl and Shift combinations are left alone here and not processed by auto-search or
            // navigation.
            if (!(KeyboardUtil.Ctrl || KeyboardUtil.Shift))
            {
                if (AutoSearch && _currentEditItem == null)
                {
                    // DateTime ticks are 100ns units, so the difference converts directly to a
                    // TimeSpan.
                    long ticksNow = DateTime.Now.Ticks;    //ticks count
                    TimeSpan timeSpan = new TimeSpan(ticksNow - _lastKeyTicks);   //time delay
                    _lastKeyTicks = ticksNow;

                    // A pause of at least AutoSearchResetDelay ms (400 by default) starts a new
                    // search string. Faster typing extends the prefix, so typing "a" then "b"
                    // within 400ms searches for "ab".
                    if (timeSpan.TotalMilliseconds >= AutoSearchResetDelay)
                        _searchBuffer = string.Empty;

                    string keyText = KeyboardUtil.GetKeyString(e);
                    // Add and Subtract may produce key text but are reserved for expand/collapse
                    // in HandleKey, so they bypass the search.
                    if (keyText != null && e.Key != Key.Add && e.Key != Key.Subtract)
                    {
                        _searchBuffer += keyText;
                        bool found = PerformAutoSearch(_searchBuffer);

                        // A prefix that matches nothing is dropped, so the next key starts a fresh
                        // search instead of extending a dead prefix.
                        if (!found)
                            _searchBuffer = string.Empty;

                        e.Handled = true;
                        return;
                    }
                }

                HandleKey(e);
            }
        }

        private void HandleKey(C1KeyEventArgs e)
        {
            if (KeyboardNavigation)
            {
                C1TreeViewItem current = SelectedItem;
                bool handled = false;
                if (current != null)
                {
                    // Navigation keys move the selection to a new node. Keys that expand or
                    // collapse set current to null so the selection stays where it is.
                    switch (e.Key)
                    {
                        // Walks previous visible nodes until none remain, which is the first
                        // visible node in the tree.
                        case Key.Home:
                            // select root node
                            C1TreeViewItem nextHome = current.PrevVisibleNode;
                            while (nextHome != null)
                            {
                                current = nextHome;
                                nextHome = nextHome.PrevVisibleNode;
                            }
                            handled = true;
                            break;

                        // Walks next visible nodes to the last visible node in the whole tree, not
                        // just among siblings.
                        case Key.End:
                            // select last sibling node
                            C1TreeViewItem nextEnd = current.NextVisibleNode;
                            while (nextEnd != null)
                            {
                                current = nextEnd;
                                nextEnd = nextEnd.NextVisibleNode;
                            }
                            handled = true;
                            break;

                        case Key.Prior:
                        case Key.Next:
                            // Page Up and Page Down move as many visible nodes as fit in one
                            // viewport height, counting the current node's height. For example,
                            // with 20px items and a 100px viewport, the selection moves 4 nodes.
                            // At least one move is blocked if the next node alone would overflow.
                            double offset = current.Bounds.Height;
                            // Requires the scroll template part, which OnApplyTemplate enforces
                            // outside design mode.
                            double viewportHeight = _elementScroll.ViewportHeight;
                            while (true)
                            {
                                C1TreeViewItem nextPriorNext = e.Key == Key.Prior ? current.PrevVisibleNode : current.NextVisibleNode;
                                if (nextPriorNext == null || offset + nextPriorNext.Bounds.Height > viewportHeight) break;

                                offset += nextPriorNext.Bounds.Height;
                                current = nextPriorNext;
                            }
                            handled = true;
                            break;

                        case Key.Up:
                            current = current.PrevVisibleNode;
                            handled = true;
                            break;

                        case Key.Down:
                            current = current.NextVisibleNode;
                            handled = true;
                            break;

                        case Key.Right:
                            // Right expands a collapsed node that has children, and otherwise
                            // steps to the next visible node.
                            if (!current.IsExpanded && current.Items.Count > 0)
                            {
                                current.Expand();
                                current = null;
                            }
                            else current = current.NextVisibleNode;
                            handled = true;
                            break;

                        case Key.Left:
                            // Left collapses an expanded node, and otherwise jumps to the parent.
                            // At a root, ParentItem leaves current null and the selection
                            // unchanged.
                            if (current.IsExpanded)
                            {
                                current.Collapse();
                                current = null;
                            }
                            else current = current.ParentItem;
                            handled = true;
                            break;

                        case Key.Add:
                            if (!current.IsExpanded && current.Items.Count > 0)
                            {
                                current.Expand();
                                current = null;
                            }
                            handled = true;
                            break;

                        case Key.Subtract:
                            if (current.IsExpanded)
                            {
                                current.Collapse();
                                current = null;
                            }
                            handled = true;
                            break;

                        case Key.Enter:
                            FinishEditing(false, true);
                            handled = true;
                            break;

                        case Key.Escape:
                            FinishEditing(true, true);
                            handled = true;
                            break;

                        case Key.F2:
                            StartEditing(current);
                            handled = true;
                            break;

                        // Unhandled keys return without marking the event handled, so they keep
                        // routing.
                        default:
                            return;
                    }

                    // Selection goes through the item's IsSelected, which routes back into
                    // HandleSelectionChange and the range selection manager.
                    if (current != null)
                    {
                        current.IsSelected = true;
                    }
                    e.Handled = handled;
                }
            }
        }
        #endregion Methods

        #region Editing

        /// <summary>
        /// Initiates an edit operation on current item.
        /// </summary>
        public void StartEditing()
        {
            StartEditing(SelectedItem);
        }

        /// <summary>
        /// Initiates an edit operation on item passed as argument.
        /// </summary>
        /// <param name="item">
        /// <see cref="C1TreeViewItem" /> which will be edited.
        /// </param>
        public void StartEditing(C1TreeViewItem item)
        {
            // Only one item is edited at a time. Any current edit is committed without moving
            // focus before a new one starts.
            FinishEditing(false, false);

            // Editing requires an EditTemplate. Without one, or without an item, this only ends
            // the previous edit.
            if (EditTemplate != null && item != null)
            {
                _currentEditItem = item;
                _currentEditItem.StartEditing();
            }
        }

        /// <summary>
        /// Finishes currently active edit operation if such operation is in progress.
        /// Allows changes made during editing to take effect.
        /// </summary>
        public void FinishEditing()
        {
            FinishEditing(false, true);
        }

        /// <summary>
        /// Finishes currently active edit operation if such operation is in progress.
        /// </summary>
        /// <param name="cancel">
        /// Specifies whether changes made during edit operation should be applied.
        /// </param>
        /// <param name="focusElement">
        /// Gets or sets a value indicating whether element that is being edited should
        /// get focus after edit operation was finished.
        /// </param>
        public void FinishEditing(bool cancel, bool focusElement)
        {
            // Does nothing when no edit is active. The field is cleared afterwards, so calling
            // this twice is harmless.
            if (_currentEditItem != null)
            {
                _currentEditItem.FinishEditing(cancel);
                if (focusElement)
                    _currentEditItem.Focus();
                _currentEditItem = null;
            }
        }

        #endregion Editing

        #region Methods

        #region AutoSearch
        /// <summary>
        /// Searches visible nodes, wrapping from the last to the first, for a header starting with
        /// the given text, ignoring case. Nothing is searched when nothing is selected.
        /// </summary>
        private bool PerformAutoSearch(string search)
        {
            C1TreeViewItem current = SelectedItem;
            C1TreeViewItem item = current;
            if (item != null) //if there's a selected item on the tree
            {
                // A single-character search starts after the current item, so pressing the same
                // letter repeatedly cycles through matches. A longer prefix also tests the current
                // item's position onward, which lets a growing prefix stay on the current match.
                if (search.Length == 1) //start search from the next item if the key pressed once
                {
                    item = item.NextVisibleNode;
                    if (item == null)
                    {
                        item = GetFirstNode(true);
                    }
                }

                // The wrap stops when the walk returns to the starting item, which ends the loop
                // after one full cycle. When a single character is searched, the current item
                // itself is never tested.
                bool testCurrent = search.Length > 1;
                while (item != null && (testCurrent || item != current))
                {
                    testCurrent = false;
                    string header = item.Header != null ? GetHeaderText(item) : "";

                    if (!string.IsNullOrEmpty(header) && header.StartsWith(search, StringComparison.InvariantCultureIgnoreCase))
                    {
                        item.IsSelected = true;
                        return true;
                    }

                    item = item.NextVisibleNode;
                    if (item == null)
                    {
                        item = GetFirstNode(true);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the first enabled node, and also requires it to be visible when asked. Items[0]
        /// is read without a count check, so this expects at least one root item. Returns null if
        /// every node is skipped.
        /// </summary>
        private C1TreeViewItem GetFirstNode(bool visible)
        {
            C1TreeViewItem item = (C1TreeViewItem)GetContainer(Items[0]);
            for (; item != null && (!item.IsEnabled || (visible && item.Visibility != Visibility.Visible)); item = visible ? item.NextVisibleNode : item.NextNode) ;
            return item;
        }

        private string GetHeaderText(C1TreeViewItem item)
        {
            return ItemConverter.ConvertToString(item);
        }

        /// <summary>
        /// Finds an item with a specified text.
        /// </summary>
        /// <param name="text">The specified text.</param>
        /// <returns>The item with the specified text.</returns>
        public C1TreeViewItem FindItem(string text)
        {
            return First(CompareItem, text, this) as C1TreeViewItem;
        }

        private bool CompareItem(C1HierarchicalPresenter item, object text)
        {
            string headerText = ItemConverter == null ? item.ToString() : ItemConverter.ConvertToString(item);
            // Uses CompareTo, which is culture-sensitive ordinal ranking, so equality here follows
            // the current culture's comparison rules.
            return headerText.CompareTo(text) == 0;
        }
        #endregion AutoSearch

        #region Drag'n'Drop

        /// <summary>
        /// Gets the item at the specified mouse position.
        /// </summary>
        /// <param name="position">The specified mouse position.</param>
        /// <returns>The item at the specified mouse position.</returns>
        public C1TreeViewItem GetNode(Point position)
        {
            return GetNode(null, this, position);
        }

        /// <summary>
        /// Walks the visible hierarchy in order and keeps the last item whose top edge lies above
        /// the point, descending into expanded children. The loop stops at the first item starting
        /// below the point, so the deepest item whose top is above the point wins. Returns the
        /// passed-in nearest item when nothing matches.
        /// </summary>
        private C1TreeViewItem GetNode(C1TreeViewItem nearest, C1HierarchicalPresenter currentNode, Point position)
        {
            C1TreeViewItem result = nearest;
            try
            {
                foreach (var item in currentNode.Items)
                {
                    UIElement root = PlatformIndependent.C1GetRootVisual(this);
                    C1TreeViewItem current = (C1TreeViewItem)currentNode.GetContainer(item);
                    // Item and point are compared in root-visual coordinates, and callers pass
                    // positions relative to the root (GetPosition(null)).
                    var itemScreenCoord = current.TransformToVisual(root).Transform(new Point(0, 0));
                    double deltaY = position.Y - itemScreenCoord.Y;

                    if (deltaY > 0)
                    {
                        result = current;
                        if (current.IsExpanded && current.Items.Count > 0) result =
                            GetNode(result, current, position);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        private void HandleDragOver(object source, DragDropEventArgs e)
        {
            // Only the control's own handler subscribes to the public DragOver event in the
            // constructor, so a count of one means no external handler is attached. Any outside
            // subscriber takes over drop feedback completely, and this default marker and effect
            // logic is skipped.
            if (_dragOver.GetInvocationList().Length == 1)
            {
                _dropLine.Visibility = Visibility.Collapsed;
                _dropArrow.Visibility = Visibility.Collapsed;
                e.Effect = DragDropEffect.None;
                // Reset on every drag-over move. HandleDragDrop reads this flag, so it must
                // reflect only the last hover position.
                _isAppendAction = false;

                C1TreeViewItem target = GetNode(e.GetPosition(null));
                if (target != null && IsValidTarget(e.DragSource as C1HierarchicalPresenter, target))
                {
                    var pos = target.TransformToVisual(_dragDropManager.Canvas).Transform(new Point(0, 0));
                    var localPos = e.GetPosition(target);
                    // The target's height is split into quarters. The middle half means "append as
                    // child" (arrow), the top quarter means "insert before", and the bottom
                    // quarter means "insert after" (line). For example, with a 20px item, Y
                    // between 5 and 15 appends, Y below 5 goes above, and Y of 15 or more goes
                    // below.
                    double quarter = target.RenderSize.Height / 4.0; // quarter
                    FrameworkElement dropFeedback = _dropLine;
                    if (localPos.Y > quarter && localPos.Y < quarter * 3.0)
                    {
                        dropFeedback = _dropArrow;
                        pos.Y += quarter * 2.0; // draw the arrow in the center
                        _isAppendAction = true;
                    }
                    else if (localPos.Y >= quarter * 3.0)
                        pos.Y = pos.Y + target.RenderSize.Height;

                    // Shifts the marker up by half its own height so it straddles the computed Y
                    // instead of hanging below it.
                    pos.Y = pos.Y - dropFeedback.RenderSize.Height / 2.0; // center within the item
                    dropFeedback.SetValue(Canvas.LeftProperty, pos.X);
                    dropFeedback.SetValue(Canvas.TopProperty, pos.Y);
                    dropFeedback.Visibility = Visibility.Visible;
                    e.Effect = DragDropEffect.Move;
                }
            }
        }

        private void HandleDragDrop(object source, DragDropEventArgs e)
        {
            // Same rule as HandleDragOver: the built-in move runs only when no external DragDrop
            // handler has been attached besides this one.
            if (_dragDrop.GetInvocationList().Length == 1)
            {
                if (e.Effect != DragDropEffect.None)
                {
                    C1TreeViewItem sourceItem = e.DragSource as C1TreeViewItem;
                    if (sourceItem != null)
                    {
                        C1TreeViewItem targetItem = GetNode(e.GetPosition(null));

                        if (targetItem != null)
                        {
                            int sourceIndex = sourceItem.Index;
                            int targetIndex = targetItem.Index;

                            // source parent
                            IList sourceList = sourceItem.ParentPresenter.Items;
                            if (sourceItem.ParentPresenter.ItemsSource != null)
                                sourceList = sourceItem.ParentPresenter.ItemsSource as IList;

                            // target parent
                            IList targetList = targetItem.ParentPresenter.Items;
                            if (targetItem.ParentPresenter.ItemsSource != null)
                                targetList = targetItem.ParentPresenter.ItemsSource as IList;

                            // adjust if necessary
                            if (_isAppendAction)
                            {
                                targetList = targetItem.Items;
                                if (targetItem.ItemsSource != null)
                                    targetList = targetItem.ItemsSource as IList;
                                targetIndex = 0;
                            }
                            else
                            {
                                // For an insert, the lower half of the target means "after it".
                                // This is a coarser split than the quarter split used for the
                                // marker, so the middle-lower quarter inserts after.
                                if (e.GetPosition(targetItem).Y > targetItem.RenderSize.Height / 2)
                                    targetIndex++;
                                // Within the same list, removing the source first shifts every
                                // later index down by one. For example, when moving index 1 to
                                // before index 4, the item ends up at index 3 after the removal.
                                if (sourceList == targetList &&
                                    sourceIndex < targetIndex)
                                    targetIndex--;
                            }

                            // move data if allowed
                            if (sourceList != null && targetList != null &&
                                !sourceList.IsReadOnly && !targetList.IsReadOnly)
                            {
                                // With data-bound lists the collection holds the data item, not
                                // the container, so the header is removed and inserted instead
                                // when the container itself is not in the list.
                                object dragSource = sourceList.IndexOf(sourceItem) == -1 ?
                                    sourceItem.Header : (object)sourceItem;
                                // Remove must happen before Insert, because the target index was
                                // already adjusted for the removal.
                                sourceList.Remove(dragSource);
                                targetList.Insert(targetIndex, dragSource);
                            }
                        }
                    }
                }
            }
        }

        internal void RegisterDragSource(C1TreeViewItem item)
        {
            if (item != null)
            {
                _dragDropManager.RegisterDragSource(item, DragDropEffect.Move, ModifierKeys.None);
            }
        }

        internal void UnregisterDragSource(C1TreeViewItem item)
        {
            // Re-registering with DragDropEffect.None disables the item as a drag source.
            if (item != null)
            {
                _dragDropManager.RegisterDragSource(item, DragDropEffect.None, ModifierKeys.None);
            }
        }

        private bool IsValidTarget(C1HierarchicalPresenter source, C1HierarchicalPresenter target)
        {
            // A node cannot be dropped onto itself or into its own subtree, which would detach the
            // branch from the tree.
            if (source != null && target != null)
                return !source.IsAncestorOf(target) && source != target; //if drop target isn't a parent of a source and itself
            return false;
        }
        #endregion Drag'n'Drop

        #region Selection

        internal void HandleSelectionChange(C1TreeViewItem item)
        {
            HandleSelectionChange(item, true);
        }

        /// <summary>
        /// Maps the item to its index in the flattened item list and lets the range manager apply
        /// mode rules. The guard stops re-entry when the manager's callback sets IsSelected on
        /// items.
        /// </summary>
        internal void HandleSelectionChange(C1TreeViewItem item, bool isSelected)
        {
            if (!_isProcessingSelection)
            {
                _isProcessingSelection = true;

                // The flattened list is rebuilt on every change, because the range manager works
                // on indexes and the tree shape may have changed since the last call.
                _itemList = this.ToList<C1TreeViewItem>();
                if (_itemList.Count > 0 && _itemList.IndexOf(item) >= 0)
                {
                    _selectionManager.HandleSelectionChange(_itemList.IndexOf(item), isSelected);
                }

                _isProcessingSelection = false;
            }
        }

        /// <summary>
        /// Clears the whole selection only if the given container is currently selected.
        /// ClearContainerForItemOverride uses this so a recycled container does not stay in
        /// SelectedItems.
        /// </summary>
        internal void ClearSelection(object item)
        {
            if (!_isProcessingSelection)
            {
                _isProcessingSelection = true;

                C1TreeViewItem treeViewItem = item as C1TreeViewItem;
                if (treeViewItem != null)
                {
                    if (SelectedItems.Contains(treeViewItem))
                    {
                        _selectionManager.ClearSelection();
                    }
                }

                _isProcessingSelection = false;
            }
        }

        internal void ClearSelection()
        {
            if (!_isProcessingSelection)
            {
                _isProcessingSelection = true;

                _selectionManager.ClearSelection();

                _isProcessingSelection = false;
            }
        }
        #endregion Selection

        #region ExpandMode

        /// <summary>
        /// In Single expand mode, expanding an item collapses every tracked expanded item that is
        /// not its ancestor, so only one path stays open. Weak references let removed items be
        /// collected without explicit unregistration.
        /// </summary>
        internal void RegisterExpandedItem(C1TreeViewItem item)
        {
            if (ExpandMode == ExpandMode.Single)
            {
                CollapseBranches(item);
                _expandedItems.Add(new WeakReference(item));
            }
        }

        internal void UnRegisterExpandedItem(C1TreeViewItem item)
        {
            if (ExpandMode == ExpandMode.Single)
            {
                // Skipped while CollapseBranches is itself collapsing items. Their collapse calls
                // back here, and CollapseBranches already removes those entries from the list it
                // owns.
                if (!_isUpdatingExpandedItems)
                {
                    for (int i = 0; i < _expandedItems.Count; i++)
                    {
                        if (_expandedItems[i].IsAlive && _expandedItems[i].Target == item)
                        {
                            _expandedItems.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        private void CollapseBranches(C1TreeViewItem itemToExpand)
        {
            if (ExpandMode == ExpandMode.Single)
            {
                _isUpdatingExpandedItems = true;

                // Iterates a snapshot, because collapsing items and removing entries changes
                // _expandedItems during the loop.
                var weakReferences = _expandedItems.ToList();
                for (int i = 0; i < weakReferences.Count; i++)
                {
                    if (weakReferences[i].IsAlive)
                    {
                        var item = (C1TreeViewItem)weakReferences[i].Target;
                        if (!item.IsAncestorOf(itemToExpand))
                        {
                            ((C1TreeViewItem)weakReferences[i].Target).IsExpanded = false;
                            _expandedItems.Remove(weakReferences[i]);
                        }
                    }
                }

                _isUpdatingExpandedItems = false;
            }
        }

        private void OnExpandModeChanged(ExpandMode oldValue)
        {
            // Tracking is only meaningful in Single mode. Switching to Multiple discards it, so a
            // later switch back starts with an empty list and does not collapse branches opened in
            // the meantime.
            if (ExpandMode == ExpandMode.Multiple)
            {
                _expandedItems.Clear();
            }
        }


        #endregion ExpandMode

        #endregion Methods

        #region Private Methods

        #region Item position helpers
        private C1TreeViewItem TreeViewItemFromItem(object item)
        {
            C1TreeViewItem result = item as C1TreeViewItem;
            if (result != null) return result;
            return (C1TreeViewItem)ItemContainerGenerator.ContainerFromItem(item);
        }

        private C1TreeViewItem TreeViewItemFromIndex(int index)
        {
            if (index >= Items.Count || index < 0) return null;
            return TreeViewItemFromItem(Items[index]);
        }

        /// <summary>
        /// Position drives how connecting lines are drawn. A sole item is Exclusive, the first of
        /// several is Root, the final one is Last, and all others are Normal. An index of -1 (an
        /// item not found) yields Normal unless the list has one item.
        /// </summary>
        private ItemPosition GetItemPositionFromIndex(int itemIndex)
        {
            ItemPosition position = ItemPosition.Normal;

            if (Items.Count == 1)
            {
                position = ItemPosition.Exclusive;
            }
            else if (itemIndex == 0)
            {
                position = ItemPosition.Root;
            }
            else if (itemIndex == Items.Count - 1)
            {
                position = ItemPosition.Last;
            }

            return position;
        }

        private ItemPosition GetItemPositionFromItem(object item)
        {
            int itemIndex = Items.IndexOf(item);

            return GetItemPositionFromIndex(itemIndex);
        }
        #endregion Item position helpers

        /// <summary>
        /// Called when IsFocused on this element changes.
        /// </summary>
        protected void ChangeVisualStateFocus(bool useTransitions)
        {
            // Picks the focus visual state from IsFocused. Called on load and template application
            // without transitions, and on focus changes with transitions.
            if (!IsFocused)
            {
                VisualStateHelper.GoToState(this, "Unfocused", useTransitions);
            }

            if (IsFocused)
            {
                VisualStateHelper.GoToState(this, "Focused", useTransitions);
            }
        }

        /// <summary>
        /// Called when a new value is applied to a dependency property.
        /// </summary>
        /// <param name="e">
        /// DependencyPropertyChangedEventArgs that contains the old and new values for this 
        /// property.
        /// </param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == UIElement.IsFocusedProperty) OnIsFocusedPropertyChanged(this, e);
        }

        #endregion Private Methods
    }
}
