using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;


namespace C1.WPF.SpreadSheet
{
	/// <summary>
	/// Represents an individual page in a <see cref="C1TabControl"/>.
	/// </summary>
	[TemplatePart(Name = HeaderPresenterElementName, Type = typeof(ContentPresenter))]
	[TemplatePart(Name = PinButtonElementName, Type = typeof(Button))]
	[TemplatePart(Name = CloseButtonElementName, Type = typeof(Button))]
	[TemplatePart(Name = UnpinButtonElementName, Type = typeof(Button))]
	[TemplatePart(Name = StackPanelPinButtonsElementName, Type = typeof(FrameworkElement))]
	[TemplateVisualState(Name = "Selected", GroupName = "SelectionStates")]
	[TemplateVisualState(Name = "Unselected", GroupName = "SelectionStates")]
	[TemplateVisualState(Name = "TopTabStripPlacement", GroupName = "TabStripPlacementStates")]
	[TemplateVisualState(Name = "LeftTabStripPlacement", GroupName = "TabStripPlacementStates")]
	[TemplateVisualState(Name = "RightTabStripPlacement", GroupName = "TabStripPlacementStates")]
	[TemplateVisualState(Name = "BottomTabStripPlacement", GroupName = "TabStripPlacementStates")]
	[TemplateVisualState(Name = "Pinned", GroupName = "PinModeStates")]
	[TemplateVisualState(Name = "Unpinned", GroupName = "PinModeStates")]
	[TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
	[TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
	public class C1TabItem : ContentControl
	{
		/// <summary>
		/// Identifies the <see cref="CloseButtonElementName"/> name part.
		/// </summary>
		internal const string CloseButtonElementName = "CloseButton";

		/// <summary>
		/// Identifies the <see cref="HeaderPresenterElementName"/> name part.
		/// </summary>
		internal const string HeaderPresenterElementName = "HeaderPresenter";

		/// <summary>
		/// Identifies the <see cref="PinButtonElementName"/> name part.
		/// </summary>
		internal const string PinButtonElementName = "PinButton";

		/// <summary>
		/// Identifies the <see cref="UnpinButtonElementName"/> name part.
		/// </summary>
		internal const string UnpinButtonElementName = "UnpinButton";

		/// <summary>
		/// Identifies the <see cref="StackPanelPinButtonsElementName"/> name part.
		/// </summary>
		internal const string StackPanelPinButtonsElementName = "StackPanelPinButtons";

		/// <summary>
		/// This is used by the <see cref="C1TabControl"/> to avoid overwritting the C1TabItem's Style 
		/// property when the user is changing the Style property before the TabItem has been added to the Items collection and then, 
		/// setting the Style property on the TabControl.
		/// </summary>
		internal bool IsStyleSetByTabControl;

		private FrameworkElement _rootElement;
		private bool _rootIsVisible = true;

		internal C1TabControl _tabControlParent;
		private bool _updatePinModeVisaul = true;
		internal bool _isLoaded;
		internal Button _elementCloseButton;
		internal ContentPresenter _elementHeaderPresenter;
		internal Button _elementPinButton;
		internal Button _elementUnpinButton;
		internal FrameworkElement _elementStackPanelPinButtons;

		private EventHandler<PropertyChangedEventArgs<bool>> _isMouseOverChanged;
		private bool _throwIsMouseOverChanged = true;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="C1TabItem"/> class.
		/// </summary>
		public C1TabItem()
		{
			DefaultStyleKey = typeof(C1TabItem);

			// Pin and common states are set again on load, because state changes made before the
			// template existed are lost.
			Loaded += (s, e) =>
			{
				ChangeVisualStatePinMode(false);
				ChangeVisualStateCommon(false);
			};

			IsEnabledChanged += (s, e) =>
			{
				ChangeVisualStateCommon(true);
			};

			SetCustomDefaultValues();
		}

		#endregion

		#region Template

		/// <summary>
		/// Builds the visual tree for the <see cref="C1TabItem"/> when a new template is applied.
		/// </summary>
		public override void OnApplyTemplate()
		{
			OnBeforeApplyTemplate();

			string errors = string.Empty;
			base.OnApplyTemplate();
			_isLoaded = true;

			_elementCloseButton = GetTemplateChild<Button>(CloseButtonElementName, false, ref errors);

			_elementHeaderPresenter = GetTemplateChild<ContentPresenter>(HeaderPresenterElementName, false, ref errors);
			if (_elementHeaderPresenter != null)
				InitializeHeaderPresenterPart();

			_elementPinButton = GetTemplateChild<Button>(PinButtonElementName, false, ref errors);
			if (_elementPinButton != null)
				InitializePinButtonPart();

			_elementUnpinButton = GetTemplateChild<Button>(UnpinButtonElementName, false, ref errors);
			if (_elementUnpinButton != null)
				InitializeUnpinButtonPart();

			_elementStackPanelPinButtons = GetTemplateChild<FrameworkElement>(StackPanelPinButtonsElementName, false, ref errors);
			if (_elementStackPanelPinButtons != null)
				InitializeStackPanelPinButtonsPart();

			if (!string.IsNullOrEmpty(errors))
			{
				// Template parts are all optional, so errors arise only from parts of the wrong
				// type. A missing template is tolerated, the designer is tolerated, and otherwise
				// the error is thrown.
				_isLoaded = false;
				if (Template == null)
					return;

				if (!PlatformIndependent.IsInDesignMode(this))
				{
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
						"Template cannot be applied to C1TabItem.\nDetails: {0}", errors));
				}
			}
			else
			{
				ChangeVisualStatePinMode(false);
				ChangeVisualStateCommon(false);
				OnAfterApplyTemplate();
			}
		}

		/// <summary>
		/// A missing or wrongly typed part yields null. Whether it is added to the errors text
		/// depends on the required flag.
		/// </summary>
		private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
		{
			DependencyObject child = base.GetTemplateChild(childName);
			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
			return child as T;
		}

		private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
		{
			object resource = root.Resources[resourceName];
			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
			return resource as T;
		}

		private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
		{
			return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
		}

		#endregion

		#region Overrided

		/// <summary>
		/// Called when the value of the <see cref="ContentControl.Content"/> property changes.
		/// </summary>
		/// <param name="oldContent">The old <see cref="ContentControl.Content"/> value.</param>
		/// <param name="newContent">The new <see cref="ContentControl.Content"/> value.</param>
		protected override void OnContentChanged(object oldContent, object newContent)
		{
			base.OnContentChanged(oldContent, newContent);

			if (TabControlParent != null)
				TabControlParent.UpdateSelectedContent();
		}

		/// <summary>
		/// Raises the IsMouseOverChanged notification when the mouse-over state changes.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (e.Property == UIElement.IsMouseOverProperty)
				OnIsMouseOverPropertyChanged(this, e);
		}

		#endregion

		#region Header

		/// <summary>
		/// Gets or sets an object to be used as the tab header.
		/// </summary>
		/// <remarks>This property is a dependency property.</remarks>
		public object Header
		{
			get { return GetValue(HeaderProperty); }
			set { SetValue(HeaderProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="Header"/> dependency property.
		/// </summary>
		/// <remarks>This dependency property supports XAML binding.</remarks>
		public static readonly DependencyProperty HeaderProperty =
			DependencyProperty.Register("Header", typeof(object), typeof(C1TabItem),
				new PropertyMetadata((s, e) =>
				{
					var item = (C1TabItem)s;

					if (item._elementHeaderPresenter != null)
						item._elementHeaderPresenter.Content = item.Header;

					// The header object is made a logical child so it shares inherited properties
					// and resources with this item.
					item.RemoveLogicalChild(e.OldValue);
					item.AddLogicalChild(e.NewValue);
				}));

		#endregion

		#region HeaderTemplateSelector

		/// <summary>
		/// Gets or sets custom logic for choosing a template used to display the
		/// <see cref="Header"/> content.
		/// </summary>
		/// <remarks>This property is a dependency property.</remarks>
		public DataTemplateSelector HeaderTemplateSelector
		{
			get { return (DataTemplateSelector)GetValue(HeaderTemplateSelectorProperty); }
			set { SetValue(HeaderTemplateSelectorProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="HeaderTemplateSelector"/> dependency property.
		/// </summary>
		/// <remarks>This dependency property supports XAML binding.</remarks>
		public static readonly DependencyProperty HeaderTemplateSelectorProperty =
			DependencyProperty.Register("HeaderTemplateSelector", typeof(DataTemplateSelector), typeof(C1TabItem),
				new UIPropertyMetadata(null));

		#endregion // HeaderTemplateSelector Branch.

		#region HeaderTemplate

		private void InitializeHeaderPresenterPart()
		{
			_elementHeaderPresenter.Content = Header;
		}

		/// <summary>
		/// Gets or sets the template applied to the <see cref="Header"/> to control its
		/// appearance.
		/// </summary>
		/// <remarks>This property is a dependency property.</remarks>
		public DataTemplate HeaderTemplate
		{
			get { return GetValue(HeaderTemplateProperty) as DataTemplate; }
			set { SetValue(HeaderTemplateProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="HeaderTemplate"/> dependency property.
		/// </summary>
		/// <remarks>This dependency property supports XAML binding.</remarks>
		public static readonly DependencyProperty HeaderTemplateProperty =
			DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(C1TabItem),
				new PropertyMetadata((s, e) =>
				{
					var item = (C1TabItem)s;

					item.OnHeaderTemplatePropertyChanged();
				}));

		internal virtual void OnHeaderTemplatePropertyChanged()
		{
		}

		#endregion

		#region Layout

		private void OnBeforeApplyTemplate()
		{
			// If the style is still bound to the ItemStyle property of the TabControl while it is being removed,
			// the header presenter of the previous template is still referenced here and must be reset.
			if (_elementHeaderPresenter != null)
				// reset the content of the ContentPresenter.
				_elementHeaderPresenter.Content = null;

			// The root of the previous template is looked up before the base applies the new one.
			// It keeps the visibility last requested through RootIsVisible.
			_rootElement = VisualTreeHelper.GetChild(this, 0) as FrameworkElement;
			// Update the vsiibility status.
			if (_rootElement != null)
				_rootElement.Visibility = _rootIsVisible ? Visibility.Visible : Visibility.Collapsed;
		}

		#endregion

		#region RootIsVisible Branch

		internal bool RootIsVisible
		{
			// When no template is applied, this reports true, not the pending value.
			get
			{
				// Default value.
				Boolean isVisibility = true;
				if (_rootElement != null)
				{
					isVisibility = (_rootElement.Visibility == Visibility.Visible);
				}

				return isVisibility;
			}
			set
			{
				_rootIsVisible = value;
				// Update the element of visibility in runtime.
				if (_rootElement != null)
				{
					_rootElement.Visibility = _rootIsVisible ? Visibility.Visible : Visibility.Collapsed;
				}
			}
		}

		#endregion // RootIsVisible Branch.

		#region Visual States

		internal virtual void UpdateVisualState()
		{
			if (IsSelected)
				VisualStateManager.GoToState(this, "Selected", false);
			else
				VisualStateManager.GoToState(this, "Unselected", false);

			// State names are built by appending a suffix to the enum value, for example "Top"
			// gives "TopTabStripPlacement". The template state names must follow the same pattern.
			VisualStateManager.GoToState(this, ActualTabStripPlacement + "TabStripPlacement", false);
			VisualStateManager.GoToState(this, ActualPinMode + "PinMode", false);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the <see cref="C1TabControl"/> that contains this <see cref="C1TabItem"/>.
		/// </summary>
		/// <value>
		/// The <see cref="C1TabControl"/> that contains this <see cref="C1TabItem"/>.
		/// The default is null.
		/// </value>
		internal C1TabControl TabControlParent
		{
			// The logical parent is preferred. The stored reference covers items generated for
			// data, whose parent is not the tab control.
			get { return (Parent is C1TabControl) ? Parent as C1TabControl : (_tabControlParent == null) ? null : _tabControlParent; }
		}

		#endregion

		#region Selection Handling Area

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="C1TabItem"/> is selected in its parent 
		/// <see cref="C1TabControl"/>.
		/// </summary>
		/// <value>
		/// <c>true</c> if this <see cref="C1TabItem"/> is selected in its parent <see cref="C1TabControl"/>;
		/// otherwise, <c>false</c>.
		/// </value>
		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="IsSelected"/> dependency property.
		/// </summary>
		/// <remarks>This dependency property supports XAML binding.</remarks>
		public static readonly DependencyProperty IsSelectedProperty =
			DependencyProperty.Register(
				"IsSelected",
				typeof(bool),
				typeof(C1TabItem),
				new PropertyMetadata(OnIsSelectedChanged));

		private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var item = (C1TabItem)d;

			System.Diagnostics.Debug.Assert(item != null, "TabItem should not be null!");

			// Selection state has changed.
			var isSelected = (bool)e.NewValue;

			// Fire the item selected/unselected event.
			var eventArgs = new RoutedEventArgs();
			if (isSelected)
			{
				item.OnSelected(eventArgs);
			}
			else
			{
				item.OnUnselected(eventArgs);
			}

			item.IsTabStop = isSelected;

			item.UpdateVisualState();
		}

		/// <summary>
		/// Provides class handling for the <see cref="E:System.Windows.UIElement.MouseLeftButtonDown"/> routed event that occurs when the left mouse button is pressed while the mouse pointer is over this control.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			if (!IsReallySelectable)
				return;

			// not in a tab control.
			if (TabControlParent == null)
				return;

			// If something else has handled the event, stop.
			if (e.Handled)
				return;

			// Select this item in the tab control.
			IsSelected = true;
			// Only the selected tab is a tab stop, so Tab moves focus into the strip at the
			// selected tab and arrow keys move between tabs.
			this.IsTabStop = true;

			// When the mouse is down, memory the capture and handle the event.
			e.Handled = Focus();
			if (!TabControlParent.CanUserReorder)
				return;

			// Drag handlers are attached only when capture succeeds. They detach themselves when
			// capture is lost, which also happens on mouse-up after the capture is released.
			if (!Extensions.TryCaptureMouse(this))
				return;

			MouseMove += C1TabItem_MouseMove;
			LostMouseCapture += C1TabItem_LostMouseCapture;
			MouseLeftButtonUp += C1TabItem_MouseLeftButtonUp;
		}

		/// <summary>
		/// Called before the <see cref="E:Selected"/> event occurs.
		/// </summary>
		/// <param name="e">Event data for the event.</param>
		protected virtual void OnSelected(RoutedEventArgs e)
		{
			if (!IsReallySelectable)
			{
				// Selection of an unselectable item is reverted at once. This re-enters the
				// changed callback with false, which clears the tab control's selection if it
				// pointed here.
				IsSelected = false;
				return;
			}
			// remember which item is selected in indexable list
			if (TabControlParent != null)
				TabControlParent.SelectedIndex = TabControlParent.IndexFromTabItem(this);
		}

		internal Boolean IsReallySelectable
		{
			get
			{
				if (!IsSelectable)
					return false;
				if (!(this.Visibility == Visibility.Visible))
					return false;
				if (TabControlParent == null)
					return true;
				var enabled = IsEnabled;
				// A disabled value that is only coerced, for example when it is inherited from a
				// disabled ancestor, still counts as selectable while the tab control itself is
				// enabled. Only an explicitly disabled item is rejected.
				if (TabControlParent.IsEnabled && !enabled)
					enabled = DependencyPropertyHelper.GetValueSource(this, UIElement.IsEnabledProperty).IsCoerced;
				if (TabControlParent.IsEnabled && !enabled)
					return false;

				return true;
			}
		}

		/// <summary>
		/// Called before the <see cref="E:Unselected"/> event occurs.
		/// </summary>
		/// <param name="e">Event data for the event.</param>
		protected virtual void OnUnselected(RoutedEventArgs e)
		{
			if (TabControlParent != null && TabControlParent.SelectedItem == this)
			{
				TabControlParent.SelectedIndex = -1;
			}
		}

		/// <summary>
		/// Called before the <see cref="E:System.Windows.UIElement.KeyDown"/> event occurs.
		/// </summary>
		/// <param name="e">The data for the event.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			if (e.Handled || TabControlParent == null || !IsFocused)
				return;

			KeyBoardNavigate(e);
		}

		internal void KeyBoardNavigate(System.Windows.Input.KeyEventArgs e)
		{
			object nextItem = null;
			int delta = 0;
			// In: Item, Out: Rank.
			int indexRank = TabControlParent.Ranking.RankFromIndex
				(TabControlParent.IndexFromTabItem(this));

			switch (e.Key)
			{
				case Key.Right:
				case Key.Down:
					delta = +1;
					break;

				case Key.Left:
				case Key.Up:
					delta = -1;
					break;

				case Key.Home:
					delta = +1;
					indexRank = -1;
					break;

				case Key.End:
					delta = -1;
					indexRank = TabControlParent.Ranking.RankedCount;
					break;
				default:
					return;
			}
			nextItem = TabControlParent.FindNextItem(indexRank, delta);
			// the next item was found and is different from SelectedItem.
			if (nextItem != null && nextItem != TabControlParent.SelectedItem)
			{
				// avoid repeated selection (see ComboBox.OnKeyDown)
				e.Handled = true;
				int indexModel = TabControlParent.IndexFromTabItem(nextItem as C1TabItem);

				// The index is range-checked because FindNextItem may return an item that no
				// longer maps to a model index.
				if ((indexModel >= 0) && (indexModel < (TabControlParent.Items.Count)))
				{
					TabControlParent.SelectedItem = TabControlParent.Items[indexModel];

					var foundItem = TabControlParent.TabItemFromItem(nextItem);
					if (foundItem != null)
						foundItem.Focus();
				}
			}
		}

		private void OnIsReallySelectableChanged()
		{
			C1TabControl tabControl = TabControlParent;
			if (tabControl != null)
			{
				// refresh the selection.
				tabControl.UpdateSelection();
				// update the menu only if it's available.
				if (tabControl._elementMenu != null)
				{
					var indexRank = tabControl.Ranking.RankFromIndex(tabControl.IndexFromTabItem(this));
					// Menu entries are indexed by rank, so the entry is looked up by rank and
					// bounds-checked against the menu's item count.
					if (indexRank != -1 && indexRank < tabControl._elementMenu.Items.Count)
						(tabControl._elementMenu.Items[indexRank] as C1MenuItem).Visibility = IsReallySelectable.ToVisibility();
				}
			}
		}

		#endregion

		#region Shadow properties

		/// <summary>
		/// Bindings of these properties onto private shadow properties give change callbacks for
		/// inherited properties whose metadata can't be overridden here.
		/// </summary>
		private void SetCustomDefaultValues()
		{
			SetBinding(StyleShadowProperty, new Binding().From(this, x => x.Style));
			SetBinding(ContentTemplateShadowProperty, new Binding().From(this, x => x.ContentTemplate));
			SetBinding(IsEnabledShadowProperty, new Binding().From(this, x => x.IsEnabled));
			SetBinding(VisibilityShadowProperty, new Binding().From(this, x => x.Visibility));
		}

		private static readonly DependencyProperty StyleShadowProperty =
			DependencyProperty.Register("StyleShadow", typeof(Style), typeof(C1TabItem),
				new PropertyMetadata((s, e) =>
				{
					var item = (C1TabItem)s;
					// Any style change, including one pushed by the tab control, clears this flag
					// before the tab control reapplies its item style.
					item.IsStyleSetByTabControl = false;

					var tabControl = item.TabControlParent;
					if (tabControl == null)
						return;

					tabControl.SetItemStyle(item);
					tabControl.BindInheritedProperties(item);
				}));

		private static readonly DependencyProperty ContentTemplateShadowProperty =
			DependencyProperty.Register("ContentTemplateShadow", typeof(DataTemplate), typeof(C1TabItem),
				new PropertyMetadata((s, e) =>
				{
					var item = (C1TabItem)s;

					if (item.TabControlParent != null)
						item.TabControlParent.UpdateSelectedContent();
				}));

		private static readonly DependencyProperty IsEnabledShadowProperty =
			DependencyProperty.Register("IsEnabledShadow", typeof(bool), typeof(C1TabItem),
				new PropertyMetadata((s, e) =>
				{
					var item = (C1TabItem)s;

					item.OnIsReallySelectableChanged();
				}));

		private static readonly DependencyProperty VisibilityShadowProperty =
			DependencyProperty.Register("VisibilityShadow", typeof(Visibility), typeof(C1TabItem),
				new PropertyMetadata((s, e) =>
				{
					var item = (C1TabItem)s;

					item.OnIsReallySelectableChanged();
				}));

		#endregion

		#region OnAfterApplyTemplate

		private void OnAfterApplyTemplate()
		{
			// Call the VisualStates methods
			UpdateVisualState();
			// Update close button (after template apply)
			UpdateCloseButton();

			// register an event to close the C1TabItem
			if (this._elementCloseButton != null)
				_elementCloseButton.Click += (s, a) =>
				{
					var tabControlParent = TabControlParent;
					if (tabControlParent != null)
					{
						tabControlParent.OnTabItemClosing(tabControlParent.IndexFromTabItem(this));
						// Focus goes to the tab control because the closed tab's own button leaves
						// the visual tree.
						if (!DesignerProperties.GetIsInDesignMode(this))
							tabControlParent.Focus();
					}
				};
		}

		#endregion //OnAfterApplyTemplate

		#region Drag & drop tabitem area

		internal void Reorder(UIElement element, MouseEventArgs e)
		{
			var draggedOn = element as C1TabItem;
			var tabControl = TabControlParent;

			if (tabControl == null)
				return;

			if (draggedOn == null)
				return;

			if (draggedOn == this)
				return;

			// take the next item on mousemove event.
			if (draggedOn.TabControlParent != tabControl)
				return;

			// Pinned tabs are never used as drop targets, so dragging can't move an unpinned tab
			// into the pinned block.
			if (draggedOn.ActualPinMode == PinMode.Pinned)
				return;

			var sourceList = tabControl.SourceList();
			Orientation perpendicularOrientation = tabControl.ActualTabStripPlacement.GetOrientation().Opposite();
			// Retrieve the coordinate.
			var position = e.GetPosition(draggedOn);

			// Retrieve the sizes.
			var currentSize = this.ActualSize();
			var draggedItemSize = draggedOn.ActualSize();

			// -- NOTE:

			// IN TOP MODE, the ActualHeight can be 0 if the user maximizes the window
			// or moves the window in a really fast way.

			// -- Workaround:
			// If the current element (CurrentSize) is 0,
			// we'll cancel the process without touching anything.
			if (currentSize.Width == 0 && currentSize.Height == 0)
				return;

			// Indexes from tabitems.
			int currentIndex = tabControl.IndexFromTabItem(this);
			// Item at the current index.
			object currentItem = tabControl.Items[currentIndex];

			// Get the dragged controls.
			int destinationIndex = tabControl.IndexFromTabItem(draggedOn);

			double currentItemLenght = currentSize.Width;
			double draggedItemLenght = draggedItemSize.Width;
			double perpendicularPosition = position.X;
			if (perpendicularOrientation == Orientation.Vertical)
			{
				currentItemLenght = currentSize.Height;
				draggedItemLenght = draggedItemSize.Height;
				perpendicularPosition = position.Y;
			}
			// Despite its name, perpendicularOrientation holds the orientation along which the
			// tabs are laid out. Its Width or Height and its X or Y are used as the length and
			// position along the strip.
			int itemIndex = destinationIndex;
			// Swap.
			if (currentIndex < destinationIndex)
			{
				// Moving forward: the target index moves one back unless the pointer is near the
				// far edge of the hovered tab. The condition holds while the distance from the
				// pointer to that far edge is greater than this tab's length. For example, with a
				// hovered length of 100, a current length of 40 and the pointer at 50, 40 < 50
				// holds, so the index becomes destination - 1.
				if (currentItemLenght < draggedItemLenght - perpendicularPosition)
				{
					itemIndex = destinationIndex - 1;
				}
			}
			else
			{
				// Moving backward: the target is placed after the hovered tab when the pointer
				// lies at least this tab's length into it. This hysteresis stops two tabs of
				// unequal width from swapping back and forth.
				if (currentItemLenght <= perpendicularPosition)
				{
					itemIndex = destinationIndex + 1;
				}
			}

			// Without a source list, the items are reordered virtually through the ranking, and
			// the tab panel must be remeasured to show the new order.
			if (sourceList == null)
			{
				// items layer
				tabControl.VirtualMove(currentIndex, itemIndex);
				// panel layer
				tabControl._elementTabPanel.InvalidateMeasure();
				tabControl.UpdateMenuItems();
			}
			else
			{
				// for performance optimizations
				if (currentItem != this)
				{
					// When the items are data and not tab items, removing the item regenerates its
					// container, so capture is moved to the tab control. The index to recapture
					// lets the new container take the capture back.
					ReleaseMouseCapture();
					Extensions.TryCaptureMouse(tabControl);
				}

				// This flag is kept set around the remove and insert pair so the tab control can
				// tell a reorder apart from a real removal and insertion.
				tabControl.reordering = true;
				// Start the reordering operation.
				sourceList.Remove(currentItem);

				// Recapture the mouse when another element is moved to a new index.
				if (currentItem != this)
					tabControl.IndexToRecapture = itemIndex;

				sourceList.Insert(itemIndex, currentItem);
				// Force to select this after fire the TabOrderChanged event.
				tabControl.SelectedIndex = itemIndex;
				tabControl.reordering = false;
			}
		}

		internal void C1TabItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			ReleaseMouseCapture();
		}

		internal void C1TabItem_MouseMove(object sender, MouseEventArgs e)
		{
			var position = e.GetPosition(null);

			var tabControl = TabControlParent;

			if (tabControl == null
				|| ActualPinMode == PinMode.Pinned)
				return;

			foreach (var draggedOn in tabControl.HitTestProjectionWorkaround(position))
			{
				Reorder(draggedOn, e);
			}
		}

		internal void C1TabItem_LostMouseCapture(object sender, MouseEventArgs e)
		{
			MouseMove -= C1TabItem_MouseMove;
			LostMouseCapture -= C1TabItem_LostMouseCapture;
			MouseLeftButtonUp -= C1TabItem_MouseLeftButtonUp;
		}

		#endregion // Drag & drop tabitem area.

		#region ActualTabStripPlacement

		private Dock ActualTabStripPlacement
		{
			// Without a tab control, placement defaults to Left.
			get { return (TabControlParent == null) ? Dock.Left : TabControlParent.ActualTabStripPlacement; }
		}

		#endregion //ActualTabStripPlacement Branch.

		#region CanUserClose Area

		/// <summary>
		/// Gets or sets the shape of the tab.
		/// </summary>
		public C1TabItemShape TabShape
		{
			get { return (C1TabItemShape)GetValue(TabShapeProperty); }
			set { SetValue(TabShapeProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="TabShape"/> dependency property.
		/// </summary>
		/// <remarks>This dependency property supports XAML binding.</remarks>
		public static readonly DependencyProperty TabShapeProperty =
			DependencyProperty.Register(
				"TabShape",
				typeof(C1TabItemShape),
				typeof(C1TabItem),
				null);

		/// <summary>
		/// Gets or sets a value indicating whether a <see cref="C1TabItem"/> displays a close button.
		/// </summary>
		/// <value><c>true</c> if the header button used to close this tab is visible; otherwise, <c>false</c>.
		/// The default is <c>true</c>.</value>
		public bool CanUserClose
		{
			get { return (bool)GetValue(CanUserCloseProperty); }
			set { SetValue(CanUserCloseProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="CanUserClose"/> dependency property.
		/// </summary>
		/// <remarks>This dependency property supports XAML binding.</remarks>
		public static readonly DependencyProperty CanUserCloseProperty =
			DependencyProperty.Register(
				"CanUserClose",
				typeof(bool),
				typeof(C1TabItem),
				new PropertyMetadata(true, OnCanUserClosePropertyChanged));

		private static void OnCanUserClosePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var item = d as C1TabItem;
			System.Diagnostics.Debug.Assert(item != null);//not handle if is not a tabitem!
			var value = (bool)e.OldValue;

			item.OnCanUserCloseChanged(value);
		}

		private void OnCanUserCloseChanged(bool oldValue)
		{
			// The close button is only visible when the tab control shows it in each tab;
			// otherwise "canuserclose" has no effect.

			// Update close button.
			UpdateCloseButton();
		}

		internal void UpdateCloseButton()
		{
			if (TabControlParent == null)
				return;

			if (_elementCloseButton != null)
			{
				//if the user select "eachtab" mode and the item canuserclose, show the close button.
				if (TabControlParent.TabItemClose == C1TabItemCloseOptions.InEachTab
					&& CanUserClose)
					_elementCloseButton.Visibility = Visibility.Visible;
				else
					_elementCloseButton.Visibility = Visibility.Collapsed;
			}
		}

		#endregion

		#region Collection-Helper

		private static void Orphan(FrameworkElement element)
		{
			// This walks up nested items controls, removing the element from each host. It stops
			// at a host that still has items or has a name, and otherwise removes the now-empty
			// host from its own parent.
			while (true)
			{
				var host = element.Parent as ItemsControl;

				if (host == null)
					return;

				host.Items.Remove(element);

				if (host.Items.Count > 0
					|| host.Name.Length > 0)
					return;

				element = host; // next in circle.
			}
		}

		#endregion //Colletion-Helper.

		#region CanUserPin Area

		private void InitializePinButtonPart()
		{
			_elementPinButton.Click += (sender, e) =>
			{
				ActualPinMode = PinMode.Pinned;
			};
		}

		private void InitializeUnpinButtonPart()
		{
			_elementUnpinButton.Click += (sender, e) =>
			{
				ActualPinMode = PinMode.Unpinned;
			};
		}

		/// <summary>
		/// Gets or sets the current pin mode of the <see cref="C1TabItem"/>.
		/// </summary>
		internal PinMode ActualPinMode
		{
			get { return (PinMode)GetValue(ActualPinModeProperty); }
			set { SetValue(ActualPinModeProperty, value); }
		}

		internal static readonly DependencyProperty ActualPinModeProperty =
			DependencyProperty.Register(
				"ActualPinMode",
				typeof(PinMode),
				typeof(C1TabItem),
				new PropertyMetadata(PinMode.Unpinned, OnActualPinModePropertyChanged));

		private static void OnActualPinModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var item = d as C1TabItem;
			System.Diagnostics.Debug.Assert(item != null);//not handle if is not a tabitem!
			var value = (PinMode)e.OldValue;

			item.OnActualPinModeChanged(value);
			item.ChangeVisualStatePinMode(true);
		}

		private void OnActualPinModeChanged(PinMode oldValue)
		{
			if (!_updatePinModeVisaul)
			{
				_updatePinModeVisaul = true;
				return;
			}

			// Call the method to update the visual state
			UpdateVisualState();

			// Get the tabcontrol.
			var tbc = TabControlParent;
			// The tab control is dereferenced without a null check, so this path assumes the item
			// is hosted whenever its pin mode changes.
			tbc.IsPinnedChanging = true;

			var currentIndex = tbc.IndexFromTabItem(this);
			var selectedIndex = tbc.SelectedIndex;

			int destinationIndex = -1;

			// call moveitem method between tabitems.
			if (ActualPinMode == PinMode.Pinned)
				destinationIndex = tbc.PinnedItemsCount;
			else
				destinationIndex = tbc.PinnedItemsCount - 1;

			// A pin-mode change moves this tab across the pinned boundary: pinning puts it at
			// index PinnedItemsCount, the first slot after the pinned block, and unpinning puts it
			// at PinnedItemsCount - 1, the last slot of that block. For example, with 3 pinned
			// tabs, pinning targets index 3 and unpinning targets index 2.
			bool aynchLayer = false;
			var currentItem = tbc.Items[currentIndex];

			// Get the source list.
			var sourceList = tbc.SourceList();

			var collectionView = CollectionViewSource.GetDefaultView(sourceList);

			//we refuse work with custom sort
			if (collectionView != null)
			{
				if (collectionView.SortDescriptions != null)
				{
					if (collectionView.SortDescriptions.Count > 0)
					{
						// The order is fixed by a sort here, so the move is refused by reverting
						// to Unpinned. This setter re-enters the property-changed callback, which
						// runs this method again for the reverted value.
						ActualPinMode = PinMode.Unpinned;
						return;
					}
				}
			}

			// When there is no source list and the items are not the tab items themselves, only a
			// virtual reorder is done. In that case the destination is a rank, so it is converted
			// back to a model index before it is compared or moved.
			aynchLayer = sourceList == null && currentItem != this;
			// Update the model order.
			if (aynchLayer)
				destinationIndex = tbc.Ranking.IndexFromRank(destinationIndex);

			if (currentIndex != destinationIndex)
			{
				if (aynchLayer)
				{
					// items layer
					tbc.VirtualMove(currentIndex, destinationIndex);
					// panel layer
					tbc._elementTabPanel.InvalidateMeasure();
					tbc.UpdateMenuItems();
				}
				else
				{
					if (currentItem == this)
					{
						tbc.Items.Remove(this); // removes the Content
						tbc.Items.Insert(destinationIndex, this);
					}
					else
					{
						var item = sourceList[currentIndex];
						sourceList.RemoveAt(currentIndex);
						sourceList.Insert(destinationIndex, item);

						// update manually
						var director = tbc.TabItemFromIndex(destinationIndex);
						if (director.ActualPinMode != this.ActualPinMode)
						{
							// The displaced item's pin mode is set to match this one. The flag
							// makes that item's change handler skip its own move, which would
							// otherwise move tabs again recursively. The handler resets the flag
							// on that run.
							director._updatePinModeVisaul = false;
							director.ActualPinMode = this.ActualPinMode;
						}
					}
				}
			}
			tbc.UpdatePinnedItemsCount();
			// Selection is fixed up only when the real collection was reordered; a virtual move
			// keeps model indexes.
			if (!aynchLayer)
			{
				// Select index.
				int selectionChanged = selectedIndex;
				// when tab move and the moved tab is selected
				if (currentIndex == selectedIndex)
				{
					selectionChanged = destinationIndex;
				}
				// when other tab move before current and the current isn't last selected.
				else if (destinationIndex > currentIndex)
				{
					// With current 1, destination 4 and selected 3, removing index 1 shifts the
					// selected tab down to 2, which is selectedIndex - 1.
					if (selectedIndex > currentIndex
						&& selectedIndex <= destinationIndex)
						selectionChanged = selectedIndex - 1;
				}
				// when other tab moves after current and the current index in dragInfo is <= than the destinationIndex.
				else if (currentIndex > destinationIndex)
				{
					// With current 4, destination 1 and selected 2, inserting at 1 shifts the
					// selected tab up to 3, which is selectedIndex + 1.
					if (selectedIndex >= destinationIndex
						&& selectedIndex <= currentIndex)
						selectionChanged = selectedIndex + 1;
				}

				// Set the selected index of cells based in the casuistry.
				tbc.SelectedIndex = selectionChanged;

				if (tbc.SelectedItem != null)
				{
					C1TabItem itemToFocus = null;
					if (tbc.SelectedItem is C1TabItem)
						itemToFocus = tbc.SelectedItem as C1TabItem;
					else
						itemToFocus = tbc.TabItemFromItem(tbc.SelectedItem);
					itemToFocus.Focus();
				}

				// The flag is cleared before the selection event is raised, so handlers of that
				// event see a finished pin change. On the virtual path it stays set.
				tbc.IsPinnedChanging = false;

				if (selectionChanged != selectedIndex)
				{
					tbc.OnSelectionChanged(currentIndex);
				}
			}
		}

		private void InitializeStackPanelPinButtonsPart()
		{
			UpdateStackPanelPinButtonsVisibility();
		}

		internal void UpdateStackPanelPinButtonsVisibility()
		{
			if (TabControlParent == null)
				return;

			if (_elementStackPanelPinButtons != null)
			{
				if (CanUserPin)
					_elementStackPanelPinButtons.Visibility = Visibility.Visible;
				else
					_elementStackPanelPinButtons.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Identifies the <see cref="IsSelectable"/> dependency property.
		/// </summary>
		/// <remarks>This dependency property supports XAML binding.</remarks>
		public static readonly DependencyProperty IsSelectableProperty =
			DependencyProperty.Register(
				"IsSelectable",
				typeof(bool),
				typeof(C1TabItem),
				new PropertyMetadata(true));

		/// <summary>
		/// Gets or sets a value indicating whether the tab can be selected.
		/// </summary>
		public bool IsSelectable
		{
			get { return (bool)GetValue(IsSelectableProperty); }
			set { SetValue(IsSelectableProperty, value); }
		}

		private void OnCanUserPinChanged(bool oldValue)
		{
			UpdateStackPanelPinButtonsVisibility();
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can pin this <see cref="C1TabItem"/>.
		/// </summary>
		public bool CanUserPin
		{
			get { return (bool)GetValue(CanUserPinProperty); }
			set { SetValue(CanUserPinProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="CanUserPin"/> dependency property.
		/// </summary>
		/// <remarks>This dependency property supports XAML binding.</remarks>
		public static readonly DependencyProperty CanUserPinProperty =
			DependencyProperty.Register(
				"CanUserPin",
				typeof(bool),
				typeof(C1TabItem),
				new PropertyMetadata(false, OnCanUserPinPropertyChanged));

		private static void OnCanUserPinPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var item = d as C1TabItem;
			System.Diagnostics.Debug.Assert(item != null);//not handle if is not a tabitem!
			var value = (bool)e.OldValue;

			item.OnCanUserPinChanged(value);
		}

		/// <summary>
		/// Declare an event that must used to set the tooltip's C1TabItems.
		/// </summary>
		public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged
		{
			add
			{
				_isMouseOverChanged = (EventHandler<PropertyChangedEventArgs<bool>>)
					Delegate.Combine(_isMouseOverChanged, value);
			}

			remove
			{
				_isMouseOverChanged = (EventHandler<PropertyChangedEventArgs<bool>>)
					Delegate.Remove(_isMouseOverChanged, value);
			}
		}

		private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var item = d as C1TabItem;
			System.Diagnostics.Debug.Assert(item != null);//not handle if is not a tabitem!

			// The notification can be muted through the flag, but the visual state is updated
			// anyway.
			if ((item._isMouseOverChanged != null)
				&& (item._throwIsMouseOverChanged))
			{
				item._isMouseOverChanged
					(item, new PropertyChangedEventArgs<bool> { OldValue = (bool)e.OldValue, NewValue = (bool)e.NewValue });
			}

			item.ChangeVisualStateCommon(true);
		}

		/// <summary>
		/// Identifies the <see cref="ForceMouseOver"/> dependency property.
		/// </summary>
		/// <remarks>This dependency property supports XAML binding.</remarks>
		internal static readonly DependencyProperty ForceMouseOverProperty =
			DependencyProperty.Register(
				"ForceMouseOver",
				typeof(bool),
				typeof(C1TabItem),
				new PropertyMetadata(OnForceMouseOverPropertyChanged));

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="C1TabItem"/> keeps the mouse-over look.
		/// </summary>
		/// <value><c>true</c> if the mouse-over look is forced; otherwise, <c>false</c>.</value>
		internal bool ForceMouseOver
		{
			get { return (bool)GetValue(ForceMouseOverProperty); }
			set { SetValue(ForceMouseOverProperty, value); }
		}

		private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var item = d as C1TabItem;
			System.Diagnostics.Debug.Assert(item != null);//not handle if is not a tabitem!

			item.ChangeVisualStateCommon(true);
		}

		#endregion //CanUserPin Branch.

		#region VisualStates (Helper)

		/// <summary>
		/// Identifies the <see cref="MouseOverBrushProperty"/> dependency property.
		/// </summary>
		/// <remarks>This dependency property supports XAML binding.</remarks>
		public static readonly DependencyProperty MouseOverBrushProperty =
			DependencyProperty.Register(
				"MouseOverBrush",
				typeof(System.Windows.Media.Brush),
				typeof(C1TabItem),
				null);

		/// <summary>
		/// Gets or sets the background in the tabitem when mouse over this.
		/// </summary>
		public System.Windows.Media.Brush MouseOverBrush
		{
			get { return (System.Windows.Media.Brush)GetValue(MouseOverBrushProperty); }
			set { SetValue(MouseOverBrushProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="PressedBrushProperty"/> dependency property.
		/// </summary>
		/// <remarks>This dependency property supports XAML binding.</remarks>
		public static readonly DependencyProperty PressedBrushProperty =
			DependencyProperty.Register(
				"PressedBrush",
				typeof(System.Windows.Media.Brush),
				typeof(C1TabItem),
				null);

		/// <summary>
		/// Gets or sets the background in the tabitem when pressed.
		/// </summary>
		public System.Windows.Media.Brush PressedBrush
		{
			get { return (System.Windows.Media.Brush)GetValue(PressedBrushProperty); }
			set { SetValue(PressedBrushProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="SelectedBackgroundProperty"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedBackgroundProperty =
			DependencyProperty.Register(
				"SelectedBackground",
				typeof(System.Windows.Media.Brush),
				typeof(C1TabItem),
				null);

		/// <summary>
		/// Gets or sets the background in the tabitem when selected.
		/// </summary>
		public System.Windows.Media.Brush SelectedBackground
		{
			get { return (System.Windows.Media.Brush)GetValue(SelectedBackgroundProperty); }
			set { SetValue(SelectedBackgroundProperty, value); }
		}

		protected void ChangeVisualStatePinMode(bool useTransitions)
		{
			if (ActualPinMode == PinMode.Unpinned)
			{
				VisualStateHelper.GoToState(this, "Unpinned", useTransitions);
			}
			if (ActualPinMode == PinMode.Pinned)
			{
				VisualStateHelper.GoToState(this, "Pinned", useTransitions);
			}
		}

		protected void ChangeVisualStateCommon(bool useTransitions)
		{
			// check the IsEnable property
			if (!IsEnabled)
			{
				VisualStateHelper.GoToState(this, "Disabled", useTransitions);
			}
			
			// MouseOver is entered whenever the item is enabled and is then replaced by Normal
			// unless the mouse is over the item or the look is forced. The order matters because
			// both states belong to one group.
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
	}
}
