/*
 * Keeps the list box's selection as item indices in a range selection manager. It mirrors that
 * selection into the SelectedItem and SelectedItems dependency properties, the containers'
 * IsSelected flags and the SelectionChanged event. Selection changes come from three places: the
 * two dependency properties, touch cross-slide drags and right clicks on the panel. Item
 * collection changes also shift or shrink the stored indices. Every path ends in
 * SyncSelectedItems, which rebuilds the item list from the indices and writes the properties back.
 * The flags _updatingSelectionDP and _updatingSelectionManager stop the property callbacks and the
 * manager's handler from re-entering each other during those writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections;
using System.Windows.Media;
using System.Linq.Expressions;
using System.Collections.Specialized;

namespace C1.WPF.SpreadSheet
{
  /// <summary>
  /// Represents a <see cref="ListBox"/> control with selection management 
  /// and swipe-reveal capabilities.
  /// </summary>
  [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(C1ListBoxItem))]
  [System.ComponentModel.LicenseProvider]
  public class C1ListBox : C1ListViewer
  {
    #region Constants
    /// <summary>
    /// Minimum pointer movement handed to the drag helper before a drag counts as started.
    /// </summary>
    internal const double GESTURE_THRESHOLD = 10d;
    /// <summary>
    /// Cross-axis distance at which a touch drag flips the item's selection; C1ListBoxItem.Hinting
    /// also clamps the hint offset to this value.
    /// </summary>
    internal const double HINTING_THRESHOLD = 20d;
    #endregion

    #region Private Fields

    /// <summary>
    /// Holds the selection as indices into Items; _selectedItems and both selection properties are
    /// derived from it.
    /// </summary>
    private C1RangeSelectionManager _selectionManager;
    /// <summary>
    /// The items at the manager's indices, rebuilt by SyncSelectedItems and compared with their
    /// previous contents to decide whether anything is published.
    /// </summary>
    private List<object> _selectedItems;
    /// <summary>
    /// Direction recorded at the start of every touch drag; IsCrossSlide reads it on each later
    /// DragDelta.
    /// </summary>
    private C1DragDirection _dragDirection;
    /// <summary>
    /// Item under the drag origin, captured in OnDragStarted; null when a cross-slide drag began
    /// outside any item, and OnDragDelta then does nothing.
    /// </summary>
    private C1ListBoxItem _draggedItem;
    private int _draggedItemIndex;

    #endregion

    #region Constructors

    /// <summary>
    /// Creates a new instance of the <see cref="C1ListBox"/> class.
    /// </summary>
    public C1ListBox()
    {
      DefaultStyleKey = typeof(C1ListBox);
      SetCustomDefaultValues();
    }

    #endregion

    #region Initialization

    private void SetCustomDefaultValues()
    {
      _selectedItems = new List<object>();
      // Multiple matches the default of SelectionModeProperty, so the manager agrees with the
      // property before any mode change callback runs.
      _selectionManager = new C1RangeSelectionManager();
      _selectionManager.SelectionMode = C1SelectionMode.Multiple;
      // Subscribes the index-based handler overload, not the public virtual OnSelectionChanged.
      _selectionManager.SelectionChanged += OnSelectionChanged;
    }

    protected override void InitializePanel()
    {
      base.InitializePanel();

      // Each new panel gets its own drag helper; the previous helper finishes its drag before the
      // handlers are attached to the new panel.
      if (_dragHelper != null)
      {
        _dragHelper.FinalizeDrag();
      }

      _dragHelper = new C1DragHelper(Panel, C1DragHelperMode.All, GESTURE_THRESHOLD, true, true, true, false);
      _dragHelper.DragStarted += OnDragStarted;
      _dragHelper.DragDelta += OnDragDelta;
      _dragHelper.DragCompleted += OnDragCompleted;

      var mouseHelper = new C1MouseHelper(Panel);
      // A context-menu gesture on the panel toggles the selection of the item under the pointer.
      mouseHelper.ContextMenuInvoked += (s, e) => OnRightClick(s, e as MouseButtonEventArgs);

      UpdatePanelInteraction();
    }

    #endregion

    #region Public API

    /// <summary>
    /// Fires when the <see cref="SelectedItems"/> collection changes.
    /// </summary>
    public event EventHandler SelectionChanged;

    /// <summary>
    /// Raises the <see cref="SelectionChanged"/> event.
    /// </summary>
    protected virtual void OnSelectionChanged(object sender, EventArgs e)
    {
      // Called from SyncSelectedItems only when the list of selected items actually differs from
      // the previous one, or SelectedItems was still null.
      if (SelectionChanged != null)
      {
        SelectionChanged(this, e);
      }
    }

    #endregion

    #region Overrides

    protected override bool IsItemItsOwnContainerOverride(object item)
    {
      return item is C1ListBoxItem;
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
      var container = new C1ListBoxItem();
      // The container's style follows ItemStyle on this list box, so changing ItemStyle restyles
      // every generated container.
      container.SetBinding(
        C1ListBoxItem.StyleProperty,
        new Binding().From(this, x => x.ItemStyle));
      return container;
    }

    protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
    {
      base.PrepareContainerForItemOverride(element, item);

      var listBoxItem  = element as C1ListBoxItem;
      // Containers are created on demand, and OnSelectionChanged updates only those that already
      // exist, so a new container reads its selected state from the manager by index.
      int index        = ItemContainerGenerator.IndexFromContainer(element);
      listBoxItem.IsSelected = _selectionManager.Contains(index);

      listBoxItem.SetBinding(
        C1ListBoxItem.MouseOverBrushProperty,
        this, x => x.MouseOverBrush);
      listBoxItem.SetBinding(
        C1ListBoxItem.SelectedBackgroundProperty,
        this, x => x.SelectedBackground);
    }

    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
      base.OnItemsChanged(e);

      // Insertions and removals move the indices of later items, so the manager is told where the
      // change began; Reset drops the whole selection.
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          _selectionManager.Shift(e.NewStartingIndex);
          break;
        case NotifyCollectionChangedAction.Remove:
          _selectionManager.Shrink(e.OldStartingIndex);
          break;
        case NotifyCollectionChangedAction.Replace:
          // SelectedItems gets updated anyways
          break;
        case NotifyCollectionChangedAction.Reset:
          _selectionManager.ClearSelection();
          break;
      }

      // Runs for every action, so a Replace at a selected index publishes the new object found at
      // that same index.
      SyncSelectedItems();
    }

    #endregion

    #region Interaction

    void OnDragStarted(object sender, C1DragStartedEventArgs e)
    {
      // Only touch drags with cross-slide enabled are handled; mouse drags fall through untouched.
      if (e.PointerDeviceType == C1PointerDeviceType.Touch && CrossSlideEnabled)
      {
        _dragDirection = e.Direction;

        // A drag along the list's own axis is left unhandled so it can scroll; only a
        // perpendicular drag claims the item.
        if (IsCrossSlide)
        {
          _draggedItem = Panel.HitTest(e.Origin)
            .FirstOrDefault(elem => elem is C1ListBoxItem) as C1ListBoxItem;

          if (_draggedItem != null)
          {
            _draggedItemIndex     = ItemContainerGenerator.IndexFromContainer(_draggedItem);
            // The toggle target is always the opposite of this starting state, so dragging back
            // under the threshold restores the original selection.
            _draggedItemIsSelected = _selectionManager.Contains(_draggedItemIndex);
          }

          e.Handled = true;
        }
      }
    }

    void OnDragDelta(object sender, C1DragDeltaEventArgs e)
    {
      if (e.PointerDeviceType == C1PointerDeviceType.Touch && CrossSlideEnabled)
      {
        if (IsCrossSlide && _draggedItem != null)
        {
          // inertia
          bool willBeSelected = _draggedItemIsSelected;
          // An inertial delta means the finger has left the screen. The drag ends at once and
          // commits the flip regardless of how far the item moved.
          if (e.IsInertial)
          {
            e.Complete();
            willBeSelected = !_draggedItemIsSelected;
            if (_draggedItem.IsSelected != willBeSelected)
              _selectionManager.HandleSelectionChange(_draggedItemIndex, willBeSelected);
          }
          else
          {
            // bring in front
            BringToFront(_draggedItem);

            // hinting
            var offset = Orientation == Orientation.Vertical
              ? e.CumulativeTranslation.X
              : e.CumulativeTranslation.Y;

            // For a vertical list the offset is the X translation. With the item unselected at the
            // start, 25 px gives |25| >= 20, so willBeSelected becomes true and the item is
            // selected. Moving back to 15 px makes it false again and deselects it. Hinting
            // receives 15.
            if (Math.Abs(offset) >= HINTING_THRESHOLD)
            {
              willBeSelected = !_draggedItemIsSelected;
            }

            // The hint moves perpendicular to the list, and the manager is only called when the
            // container's state differs, avoiding a change notification on every delta.
            _draggedItem.Hinting(
              Orientation == Orientation.Vertical ? Orientation.Horizontal : Orientation.Vertical,
              offset);

            // selection
            if (_draggedItem.IsSelected != willBeSelected)
              _selectionManager.HandleSelectionChange(_draggedItemIndex, willBeSelected);
          }

          e.Handled = true;
        }
      }
    }

    /// <summary>
    /// True when the drag axis is perpendicular to the list's orientation.
    /// </summary>
    bool IsCrossSlide
    {
      get
      {
        return
            (Orientation == Orientation.Vertical   && _dragDirection == C1DragDirection.Horizontal) ||
            (Orientation == Orientation.Horizontal && _dragDirection == C1DragDirection.Vertical);
      }
    }

    void OnDragCompleted(object sender, C1DragCompletedEventArgs e)
    {
      if (e.PointerDeviceType == C1PointerDeviceType.Touch && CrossSlideEnabled)
      {
        if (_draggedItem != null)
        {
          // Returns the hint element to zero offset and hides the check mark.
          _draggedItem.StopHinting();
        }
      }
    }

    void OnRightClick(object sender, MouseButtonEventArgs e)
    {
      // ignore if handled by parent viewer
      if (!e.Handled && Panel != null)
      {
        // Hit-tests at the click position and takes the first C1ListBoxItem among the results.
        var listBoxItem = Panel.HitTest(e.GetPosition(null))
          .FirstOrDefault(elem => elem is C1ListBoxItem) as C1ListBoxItem;

        if (listBoxItem != null)
        {
          int index = ItemContainerGenerator.IndexFromContainer(listBoxItem);
          // Toggles against the container's current IsSelected, so repeated right clicks alternate
          // between select and deselect.
          _selectionManager.HandleSelectionChange(index, !listBoxItem.IsSelected);
          e.Handled = true;
        }
      }
    }

    /// <summary>
    /// Gives the dragged item Z-index 1 and every other child 0, which also resets an item raised
    /// by an earlier drag, so the shifted item draws over its neighbours.
    /// </summary>
    private void BringToFront(C1ListBoxItem listBoxItem)
    {
      foreach (UIElement item in Panel.Children)
      {
        System.Windows.Controls.Panel.SetZIndex(item, item == listBoxItem ? 1 : 0);
      }
    }
    #endregion

    #region Properties

    #region Selection

    #region SelectionMode

    /// <summary>
    /// Identifies the <see cref="SelectionMode"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectionModeProperty =
      DependencyProperty.Register(
      "SelectionMode",
      typeof(C1SelectionMode),
      typeof(C1ListBox),
      new PropertyMetadata(
      C1SelectionMode.Multiple,
      new PropertyChangedCallback(OnSelectionModePropertyChanged)));

    /// <summary>
    /// Gets or sets a value indicating whether <see cref="Items"/> can be selected.
    /// </summary>
    public C1SelectionMode SelectionMode 
    {
      get { return (C1SelectionMode)GetValue(SelectionModeProperty); }
      set { SetValue(SelectionModeProperty, value); }
    }

    private static void OnSelectionModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1ListBox;
      Debug.Assert(control != null);
      var oldValue = (C1SelectionMode)e.OldValue;
      control.OnSelectionModeChanged(oldValue);
    }

    private void OnSelectionModeChanged(C1SelectionMode oldValue)
    {
      UpdatePanelInteraction();
      // The manager's mode follows the property.
      _selectionManager.SelectionMode = SelectionMode;
    }

    private void UpdatePanelInteraction()
    { }

    private bool CrossSlideEnabled
    {
      // Cross-slide selection needs swiping enabled and a selection mode other than None.
      get { return IsSwipeEnabled && SelectionMode != C1SelectionMode.None; }
    }

    #endregion

    #region SelectedItem

    /// <summary>
    /// Identifies the <see cref="SelectedItem"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectedItemProperty =
      DependencyProperty.Register("SelectedItem", typeof(object), typeof(C1ListBox),
        new PropertyMetadata(new PropertyChangedCallback(OnSelectedItemPropertyChanged)));

    /// <summary>
    /// Gets or sets the currently selected item.
    /// </summary>
    public object SelectedItem
    {
      get { return GetValue(SelectedItemProperty); }
      set { SetValue(SelectedItemProperty, value); }
    }

    private static void OnSelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1ListBox;
      Debug.Assert(control != null);
      var oldValue = e.OldValue;
      control.OnSelectedItemChanged(oldValue);
    }

    /// <summary>
    /// Set while SyncSelectedItems writes SelectedItem and SelectedItems, so their change callbacks
    /// do not feed the published values back into the manager.
    /// </summary>
    bool _updatingSelectionDP = false;

    private void OnSelectedItemChanged(object oldValue)
    {
      // An outside assignment to SelectedItem replaces the whole selection with that single item's
      // index.
      if (!_updatingSelectionDP)
      {

        // Suppresses the manager handler's own sync so that the clear and the select produce one
        // SyncSelectedItems call afterwards.
        _updatingSelectionManager = true;
        _selectionManager.ClearSelection();
        _selectionManager.HandleSelectionChange(Items.IndexOf(SelectedItem), true);
        _updatingSelectionManager = false;

        SyncSelectedItems();
      }
    }

    #endregion

    #region SelectedItems

    /// <summary>
    /// Identifies the <see cref="SelectedItems"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectedItemsProperty =
      DependencyProperty.Register("SelectedItems", typeof(IEnumerable), typeof(C1ListBox),
        new PropertyMetadata(new PropertyChangedCallback(OnSelectedItemsPropertyChanged)));

    /// <summary>
    /// Gets or sets the currently selected items.
    /// </summary>
    public IEnumerable SelectedItems
    {
      get { return (IEnumerable)GetValue(SelectedItemsProperty); }
      set { SetValue(SelectedItemsProperty, value); }
    }

    private static void OnSelectedItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as C1ListBox;
      Debug.Assert(control != null);
      var oldValue = (IEnumerable)e.OldValue;
      control.OnSelectedItemsChanged(oldValue);
    }

    private void OnSelectedItemsChanged(IEnumerable oldValue)
    {
      if (!_updatingSelectionDP)
      {
        // Copies the new collection into a list, treating null as empty; items not found in Items
        // get index -1 and are skipped below.
        var newSelectedItems = SelectedItems != null
          ? new List<object>(SelectedItems.Cast<object>())
          : new List<object>();

        _updatingSelectionManager = true;
        _selectionManager.ClearSelection();

        foreach (var item in newSelectedItems)
        {
          int index = Items.IndexOf(item);
          if (index != -1)
            _selectionManager.HandleSelectionChange(index, true);
        }
        _updatingSelectionManager = false;

        SyncSelectedItems();
      }
    }

    #endregion

    /// <summary>
    /// Clears the selection.
    /// </summary>
    public void ClearSelection()
    {
      // Same batching as the property callbacks: one sync after the clear instead of one per
      // removed index.
      _updatingSelectionManager = true;
      _selectionManager.ClearSelection();
      _updatingSelectionManager = false;
      SyncSelectedItems();
    }

    void OnSelectionChanged(object sender, SelectionChangedEventArgs<int> e)
    {
      int index;
      C1ListBoxItem item;

      // Only realized containers are updated here; others read their state in
      // PrepareContainerForItemOverride when generated.
      foreach (int removedIndex in e.RemovedItems)
      {
        index = removedIndex;
        item = ItemContainerGenerator.ContainerFromIndex(index) as C1ListBoxItem;
        if (item != null)
          item.IsSelected = false;
      }

      foreach (int addedIndex in e.AddedItems)
      {
        index = addedIndex;
        item  = ItemContainerGenerator.ContainerFromIndex(index) as C1ListBoxItem;
        if (item != null)
          item.IsSelected = true;
      }

      // During a batch the caller runs SyncSelectedItems once after the batch ends.
      if (!_updatingSelectionManager)
      {
        SyncSelectedItems();
      }
    }

    private bool _updatingSelectionManager = false;

    private void SyncSelectedItems()
    {
      // update selections
      var oldValue = _selectedItems.ToArray();

      _selectedItems.Clear();
      foreach (var index in _selectionManager.SelectedItems)
      {
        // The order follows the manager's SelectedItems, and SelectedItem becomes the first entry,
        // or null when nothing is selected.
        _selectedItems.Add(Items[index]);
      }

      // The null check makes the first sync publish even an empty selection, so SelectedItems
      // holds an empty array instead of null afterwards.
      if (SelectedItems == null ||
          !_selectedItems.SequenceEqual(oldValue))
      {
        _updatingSelectionDP = true;
        SelectedItem  = _selectedItems.FirstOrDefault();
        // Publishes a fresh array, so consumers of SelectedItems never hold the internal list.
        SelectedItems = _selectedItems.ToArray();

        // The event fires while _updatingSelectionDP is still true, so a handler that assigns
        // SelectedItem or SelectedItems here does not reach the manager.
        OnSelectionChanged(this, new EventArgs());
        _updatingSelectionDP = false;
      }
    }

    #endregion

    #region Appearance

    #region SelectedBackground

    /// <summary>
    /// Identifies the <see cref="SelectedBackground"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SelectedBackgroundProperty =
      DependencyProperty.Register("SelectedBackground", typeof(Brush), typeof(C1ListBox), null);

    /// <summary>
    /// Gets or sets the background brush used when the item is selected.
    /// </summary>
    public Brush SelectedBackground
    {
      get { return (Brush)GetValue(SelectedBackgroundProperty); }
      set { SetValue(SelectedBackgroundProperty, value); }
    }

    #endregion

    #region MouseOverBrush

    /// <summary>
    /// Identifies the <see cref="MouseOverBrush"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MouseOverBrushProperty =
      DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1ListBox), null);

    /// <summary>
    /// Gets or sets the brush used when the mouse is over the item.
    /// </summary>
    public Brush MouseOverBrush
    {
      get { return (Brush)GetValue(MouseOverBrushProperty); }
      set { SetValue(MouseOverBrushProperty, value); }
    }

    #endregion

    #endregion

    #endregion

    /// <summary>
    /// Selection state of the dragged item when the current drag began.
    /// </summary>
    private bool _draggedItemIsSelected = false;
    /// <summary>
    /// Replaced whenever InitializePanel attaches a new panel.
    /// </summary>
    private C1DragHelper _dragHelper = null;
    internal bool _isLoaded;
  }
}
