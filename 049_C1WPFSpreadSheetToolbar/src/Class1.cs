/*
 * Supplies the visuals for the toolbar's tabs, groups and buttons. A strip item moves its single
 * content presenter between a horizontal and a vertical template border and clips it to that
 * border's rounded corners. A tab item keeps an observable collection of groups, rebuilds a panel
 * from it and binds each group's fonts and brushes to itself. A tab control collapses and expands
 * the selected content through a template toggle button. A toggle button acts as a radio button
 * through a static, weakly held registry keyed by group name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace C1.WPF.SpreadSheet.Toolbar
{
	/// <summary>
	/// For internal use only.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ToolbarStripItem : ContentControl
	{
		/// <summary>
		/// Set only by SetOrientation and read in both layout overrides, so the measure pass picks
		/// the template root and the arrange pass picks the border used for clipping.
		/// </summary>
		bool isVertical = false;

		Border hbdr; // horizontal Border
		Border vbdr; // vertical Border
		ContentPresenter cp;
		/// <summary>
		/// Backing store for InitialState; null or empty means no visual state is forced during
		/// measure.
		/// </summary>
		string state;
		Grid verticalRoot;
		Grid horizontalRoot;

		/// <summary>
		/// For internal use only.
		/// </summary>
		public C1ToolbarStripItem()
		{
			DefaultStyleKey = typeof(C1ToolbarStripItem);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// Any part may come back null if the template lacks it; both layout overrides check
			// hbdr, vbdr and both roots before using them.
			hbdr = GetTemplateChild("hbdr") as Border;
			vbdr = GetTemplateChild("vbdr") as Border;
			cp = GetTemplateChild("cp") as ContentPresenter;
			horizontalRoot = GetTemplateChild("HorizontalRoot") as Grid;
			verticalRoot = GetTemplateChild("VerticalRoot") as Grid;
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			Size sz = finalSize;
			// Picks the border that currently hosts the presenter, so the clip follows the same
			// corner radii the user sees.
			var bdr = isVertical ? vbdr : hbdr;
			if (this.horizontalRoot != null && this.verticalRoot != null && this.hbdr != null && this.vbdr != null)
			{
				// Sizes of 1 or less in either direction are skipped and keep whatever clip was
				// set before.
				if (sz.Width > 1 && sz.Height > 1)
				{
					// Only toolbar controls get clipped, and only when the active border has at
					// least one rounded corner; otherwise the clip is removed below.
					if (cp.Content is IC1ToolbarControl && !Utils.IsEmpty(bdr.CornerRadius))
					{
						cp.Clip = Utils.ClipBorder(sz, bdr);
					}
					else
					{
						this.cp.Clip = null;
					}
				}
			}
			return base.ArrangeOverride(finalSize);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			if (this.horizontalRoot != null && this.verticalRoot != null && this.hbdr != null && this.vbdr != null)
			{
				// The presenter is detached from one border before it is attached to the other
				// because a visual can have only one parent; setting the new Child first would
				// fail while the old border still holds it.
				if (isVertical)
				{
					this.horizontalRoot.Visibility = Visibility.Collapsed;
					this.hbdr.Child = null;
					this.vbdr.Child = cp;
					this.verticalRoot.Visibility = Visibility.Visible;
				}
				else
				{
					this.verticalRoot.Visibility = Visibility.Collapsed;
					this.vbdr.Child = null;
					this.hbdr.Child = cp;
					this.horizontalRoot.Visibility = Visibility.Visible;
				}
			}
			// The state is applied without transitions on every measure pass, not just once, so it
			// is re-asserted whenever layout runs.
			if (string.IsNullOrEmpty(InitialState) == false)
			{
				VisualStateManager.GoToState(this, InitialState, false);
			}
			return base.MeasureOverride(availableSize);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		internal string InitialState
		{
			get { return state; }
			set { state = value; }
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		internal void SetOrientation(Orientation orientation)
		{
			// Only stores the flag and does not invalidate layout; the switch between roots
			// happens on the next measure pass.
			isVertical = orientation == Orientation.Vertical;
		}

		#region MouseOverBrushProperty

		/// <summary>
		/// For internal use only.
		/// </summary>
		public static readonly DependencyProperty MouseOverBrushProperty =
			DependencyProperty.Register(
			"MouseOverBrush",
			typeof(Brush),
			typeof(C1ToolbarStripItem),
			null);

		/// <summary>
		/// For internal use only.
		/// </summary>
		public Brush MouseOverBrush
		{
			get { return (Brush)this.GetValue(C1ToolbarStripItem.MouseOverBrushProperty); }
			set { this.SetValue(C1ToolbarStripItem.MouseOverBrushProperty, value); }
		}
		#endregion MouseOverBrushProperty

		#region PressedBrushProperty

		/// <summary>
		/// For internal use only.
		/// </summary>
		public static readonly DependencyProperty PressedBrushProperty =
			DependencyProperty.Register(
			"PressedBrush",
			typeof(Brush),
			typeof(C1ToolbarStripItem),
			null);

		/// <summary>
		/// For internal use only.
		/// </summary>
		public Brush PressedBrush
		{
			get { return (Brush)this.GetValue(C1ToolbarStripItem.PressedBrushProperty); }
			set { this.SetValue(C1ToolbarStripItem.PressedBrushProperty, value); }
		}
		#endregion PressedBrushProperty

		#region FocusBrushProperty

		/// <summary>
		/// For internal use only.
		/// </summary>
		public static readonly DependencyProperty FocusBrushProperty =
			DependencyProperty.Register(
			"FocusBrush",
			typeof(Brush),
			typeof(C1ToolbarStripItem),
			null);

		/// <summary>
		/// For internal use only.
		/// </summary>
		public Brush FocusBrush
		{
			get { return (Brush)this.GetValue(C1ToolbarStripItem.FocusBrushProperty); }
			set { this.SetValue(C1ToolbarStripItem.FocusBrushProperty, value); }
		}
		#endregion FocusBrushProperty
	}

	/// <summary>
	/// Represents the content of <see cref="C1TabItem"/> that is used in the <see cref="C1ToolbarTabControl"/>'s <see cref="C1TabControl.SelectedContent"/>.
	/// </summary>
	[ContentProperty("Groups")]
	public class C1ToolbarTabItem : C1TabItem
	{
		/// <summary>
		/// Gets the collection of <see cref="C1ToolbarGroup"/>s.
		/// </summary>
		public C1ToolbarGroupCollection Groups
		{
			// Read-only; the collection is created once in the constructor and never replaced.
			get { return (C1ToolbarGroupCollection)GetValue(GroupsProperty); }
		}

		/// <summary>
		/// Gets or sets the items source which will be used in the Groups collection.
		/// </summary>
		public IEnumerable GroupItemsSource
		{
			get { return (IEnumerable)GetValue(GroupItemsSourceProperty); }
			set { SetValue(GroupItemsSourceProperty, value); }
		}

		#region Dependency properties

		/// <summary>
		/// For internal use only.
		/// </summary>
		public static readonly DependencyProperty GroupsProperty =
			DependencyProperty.Register("Groups", typeof(C1ToolbarGroupCollection), typeof(C1TabItem), new PropertyMetadata(null));

		/// <summary>
		/// Identifies the <see cref="GroupItemsSource" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty GroupItemsSourceProperty =
			DependencyProperty.Register("GroupItemsSource", typeof(IEnumerable), typeof(C1ToolbarTabItem), new PropertyMetadata(null, OnGroupsSourcePropertyChanged));

		#endregion Dependency properties

		#region Ctor

		/// <summary>
		/// For internal use only.
		/// </summary>
		public C1ToolbarTabItem()
		{
			DefaultStyleKey = typeof(C1ToolbarTabItem);
			// The collection is stored before the handler is attached, and the handler rebuilds
			// the panel on every change.
			SetValue(GroupsProperty, new C1ToolbarGroupCollection());
			Groups.CollectionChanged += Groups_CollectionChanged;
			// The panel field initializer runs before this constructor body, so the panel exists
			// here and becomes the tab's content.
			Content = pnl;
		}

		#endregion Ctor

		#region Private stuff

		C1ToolbarPanel pnl = new C1ToolbarPanel();
		private void Groups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Any change, even one added group, clears and refills the whole panel and re-creates
			// every binding.
			pnl.Children.Clear();
			foreach (C1ToolbarGroup g in Groups)
			{
				// Fonts, background, border and pressed and mouse-over brushes follow this tab
				// item; only the focus brush comes from the enclosing toolbar.
				Extensions.SetBinding(g, Control.FontFamilyProperty, this, tb => tb.FontFamily);
				Extensions.SetBinding(g, Control.FontSizeProperty, this, tb => tb.FontSize);
				Extensions.SetBinding(g, Control.FontStretchProperty, this, tb => tb.FontStretch);
				Extensions.SetBinding(g, Control.FontStyleProperty, this, tb => tb.FontStyle);
				Extensions.SetBinding(g, Control.FontWeightProperty, this, tb => tb.FontWeight);
				Extensions.SetBinding(g, Control.BackgroundProperty, this, tb => tb.Background);
				Extensions.SetBinding(g, Control.BorderBrushProperty, this, tb => tb.BorderBrush);
				Extensions.SetBinding(g, C1ToolbarGroup.PressedBrushProperty, this, tb => tb.PressedBrush);
				Extensions.SetBinding(g, C1ToolbarGroup.MouseOverBrushProperty, this, tb => tb.MouseOverBrush);
				// The toolbar is looked up at the moment of the change; if it is not found then,
				// the group gets no focus brush binding until the collection changes again.
				var t = Extensions.FindParent<C1Toolbar>(this);
				if (t != null)
					Extensions.SetBinding(g, C1ToolbarGroup.FocusBrushProperty, t, tb => tb.FocusBrush);
				pnl.Children.Add(g);
			}
		}

		private static void OnGroupsSourcePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			C1ToolbarTabItem d = (C1ToolbarTabItem)obj;

			// Setting the source to null leaves the current groups in place; only a non-null
			// source replaces them.
			if (d.GroupItemsSource != null)
			{
				d.Groups.Clear();
				foreach (object child in d.GroupItemsSource)
				{
					// Each source item becomes the DataContext of a new group; each Add raises
					// CollectionChanged, so three items cause the clear plus three full panel
					// rebuilds.
					C1ToolbarGroup item = new C1ToolbarGroup{DataContext = child};
					d.Groups.Add(item);
				}
			}
		}

		#endregion Private stuff
	}

	/// <summary>
	/// Represents the collection of <see cref="C1ToolbarGroup"/>s that is used in C1ToolbarTabItem.
	/// </summary>
	public class C1ToolbarGroupCollection : System.Collections.ObjectModel.ObservableCollection<C1ToolbarGroup>
	{
		/// <summary>
		/// The internal constructor lets only this assembly create the collection, as the tab item
		/// does.
		/// </summary>
		internal C1ToolbarGroupCollection()
		{
		}
	}

	/// <summary>
	/// Represents a tab Control that hosts <see cref="C1ToolbarGroup"/>s in its hierarchy.
	/// </summary>
	[TemplatePart(Name = HelpButtonElementName, Type = typeof(System.Windows.Controls.Button))]
	[TemplatePart(Name = CollapseButtonElementName, Type = typeof(System.Windows.Controls.Primitives.ToggleButton))]
	public class C1ToolbarTabControl : C1TabControl
	{
		#region Constants

		// these constants describe the names of various elements we work with
		internal const string HelpButtonElementName = "HelpButton";
		internal const string CollapseButtonElementName = "CollapseButton";

		#endregion Constants

		#region Ctor

		/// <summary>
		/// For internal use only.
		/// </summary>
		public C1ToolbarTabControl()
		{
			DefaultStyleKey = typeof(C1ToolbarTabControl);
			SetCustomDefaultValues();
		}

		#endregion Ctor

		#region ** fields

		/// <summary>
		/// True once a template has been applied with both parts present; reset to false when any
		/// part fails verification.
		/// </summary>
		internal bool _isLoaded;
		internal Button _elementHelpButton;
		internal ToggleButton _elementCollapseButton;
		#endregion ** fields

		#region ** attached properties
		/// <summary>
		/// Backing field for Toolbar; the help and collapse button setup reads it when the template
		/// is applied.
		/// </summary>
		C1Toolbar tb;
		internal C1Toolbar Toolbar
		{
			get { return tb; }
			set { tb = value; }
		}

		#endregion ** attached properties

		#region ** overrides

		/// <summary>
		/// For internal use only.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// Collects verification messages from each template part lookup; a non-empty string
			// after both lookups marks the template as invalid.
			string errors = string.Empty;

			// let the parent do its work first
			base.OnApplyTemplate();

			// mark template as loaded
			_isLoaded = true;

			// extract template parts, make sure they are of the right type 
			_elementHelpButton = GetTemplateChild<Button>(HelpButtonElementName, true, ref errors);
			// Each part is set up only when found with the right type; a missing part still leaves
			// its message in errors.
			if (_elementHelpButton != null) InitializeHelpButtonPart();

			_elementCollapseButton = GetTemplateChild<System.Windows.Controls.Primitives.ToggleButton>(CollapseButtonElementName, true, ref errors);
			if (_elementCollapseButton != null) InitializeCollapseButtonPart();

			if (!string.IsNullOrEmpty(errors))
			{
				// template is invalid
				_isLoaded = false;

				// Throws only when a template exists and the control is not in the designer, so
				// design-time previews do not fail.
				if (this.Template != null)
				{
					if (!PlatformIndependent.IsInDesignMode(this))
						throw new InvalidOperationException(
							string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1ToolbarTabControl.\nDetails: {0}", errors));
				}
			}
		}
		#endregion ** overrides

		#region ** implementation

		private void SetCustomDefaultValues()
		{
			// One handler decides how selection changes interact with the collapsed state.
			SelectionChanged += (s, e) =>
			{
				// Collapse and Expand raise SelectionChanged through their own SelectedItem and
				// SelectedIndex writes; the flag makes the handler ignore those.
				if (StopAll) return;
				// A selection made while the pointer is over an enabled control expands the
				// content; Expand also unchecks the button, so the next check does not clear the
				// new selection.
				if (IsEnabled && IsMouseOver)
					Expand();
				// When still collapsed, for example after a selection change without the pointer
				// over the control, the selection is cleared again.
				if (_elementCollapseButton?.IsChecked == true)
					SelectedItem = null;
			};
		}

		/// <summary>
		/// Perform actions specific to a HelpButton template part.
		/// </summary>
		private void InitializeHelpButtonPart()
		{
			// The button's visibility follows the toolbar setting only if Toolbar is set when the
			// template is applied; later changes are not picked up here.
			if (Toolbar != null)
				_elementHelpButton.Visibility = Toolbar.ShowHelpButton ? Visibility.Visible : Visibility.Collapsed;

			// hook: click
			_elementHelpButton.Click += (s, e) =>
			{
				// Without an assigned Toolbar, the click goes to the logical parent, but only if
				// that parent is a C1Toolbar; otherwise it does nothing.
				if (Toolbar != null)
					Toolbar.OnHelpClick();
				else
				{
					var parentToolbar = Parent as C1Toolbar;
					if (parentToolbar != null)
						parentToolbar.OnHelpClick();
				}
			};
		}

		/// <summary>
		/// Returns null when the part is missing or of the wrong type; the helper records that in
		/// errors because every call here passes required as true.
		/// </summary>
		private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
		{
			DependencyObject child = GetTemplateChild(childName);
			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
			return child as T;
		}

		/// <summary>
		/// Same check for an entry in an element's resource dictionary instead of a template part.
		/// </summary>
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

		/// <summary>
		/// Perform actions specific to a CollapseButton template part.
		/// </summary>
		private void InitializeCollapseButtonPart()
		{
			// Visibility is read from the toolbar once, as for the help button.
			if (Toolbar != null)
				_elementCollapseButton.Visibility = Toolbar.ShowCollapseButton ? Visibility.Visible : Visibility.Collapsed;

			// hook: click
			_elementCollapseButton.Click += (s, e) =>
			{
				// The handler runs after the toggle button has flipped IsChecked, so a checked
				// button means the user asked to collapse.
				if (_elementCollapseButton.IsChecked == true)
					Collapse();
				else
					Expand();
			};
		}

		/// <summary>
		/// Guard shared by Collapse, Expand and the SelectionChanged handler; true only while
		/// Collapse or Expand is running.
		/// </summary>
		bool StopAll = false;
		private void Collapse()
		{
			StopAll = true;
			// Clearing the selection empties the content area; the content border is also hidden
			// in case the template still shows it.
			SelectedItem = null;
			var contentBorder = this.GetTemplateChild("SelectedItemContentBorder") as Border;
			if (contentBorder != null) contentBorder.Visibility = Visibility.Collapsed;
			if (_elementCollapseButton != null) _elementCollapseButton.IsChecked = true;
			StopAll = false;
		}
		private void Expand()
		{
			StopAll = true;
			// Expanding with nothing selected selects the first tab so the content area is not
			// shown empty.
			if (SelectedItem == null)
				SelectedIndex = 0;
			var contentBorder = this.GetTemplateChild("SelectedItemContentBorder") as Border;
			if (contentBorder != null) contentBorder.Visibility = Visibility.Visible;
			if (_elementCollapseButton != null) _elementCollapseButton.IsChecked = false;
			StopAll = false;
		}

		#endregion ** implementation
	}

	/// <summary>
	/// Represents a kind of toolbar toggle button.
	/// </summary>
	[System.ComponentModel.LicenseProvider]
	public class C1ToolbarToggleButton : ToggleButton, IC1ToolbarControl
	{
		/// <summary>
		/// Holds the template parts and image sizing logic used by measure and template setup.
		/// </summary>
		ButtonHelper _helper = new ButtonHelper();

		#region Public

		/// <summary>
		/// Gets or sets the label of the button.
		/// </summary>
		public string LabelTitle
		{
			get { return (string)GetValue(LabelTitleProperty); }
			set { SetValue(LabelTitleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the small icon of the button.
		/// </summary>
		public ImageSource SmallImageSource
		{
			get { return (ImageSource)GetValue(SmallImageSourceProperty); }
			set { SetValue(SmallImageSourceProperty, value); }
		}

		/// <summary>
		/// Gets or sets the large icon of the button.
		/// </summary>
		public ImageSource LargeImageSource
		{
			get { return (ImageSource)GetValue(LargeImageSourceProperty); }
			set { SetValue(LargeImageSourceProperty, value); }
		}

		/// <summary>
		/// Specifies the name of the group of buttons. Only one button can be selected in the group at a time.
		/// </summary>
		public string GroupName
		{
			get { return (string)GetValue(GroupNameProperty); }
			set { SetValue(GroupNameProperty, value); }
		}

		#endregion Public

		#region ctor

		/// <summary>
		/// Creates a new instance of the c1ToolbarToggleButton class.
		/// </summary>
		public C1ToolbarToggleButton()
		{
			DefaultStyleKey = typeof(C1ToolbarToggleButton);
			SetCustomDefaultValues();
		}

		#endregion ctor

		/// <summary>
		/// For internal use only.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			// A state set through ChangeState wins; otherwise a default state is derived from the
			// images and label.
			var state = _state ?? ButtonHelper.GetDefaultState(LargeImageSource, SmallImageSource, LabelTitle);
			Size size = _helper.Measure(state, availableSize);
			// Padding is added around the helper's size, so a 32x20 result with Padding 2 on each
			// side measures 36x24.
			return new Size(size.Width + Padding.Left + Padding.Right, size.Height + Padding.Top + Padding.Bottom);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		protected override void OnToggle()
		{
			// Grouped siblings are unchecked before the toggle is decided.
			UpdateRadioButtonGroup();

			// A checked button in a group stays checked when clicked again, as a radio button
			// does; ungrouped buttons toggle normally.
			if (IsChecked == true && string.IsNullOrEmpty(GroupName) == false)
				return;

			base.OnToggle();
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		protected override void OnChecked(RoutedEventArgs e)
		{
			// Also covers IsChecked set from code, so siblings are unchecked even without a click.
			UpdateRadioButtonGroup();
			base.OnChecked(e);
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Each of the three image parts is passed to the helper; missing parts arrive as null.
			foreach (var elementName in new[] { "img1", "img2", "img3" })
				_helper.UpdateImage(GetTemplateChild(elementName) as Image);

			// Hands the helper the three layout panels, the two text blocks and the content
			// presenter it switches between for each state.
			_helper.InitParts(GetTemplateChild("LargeView") as Panel, GetTemplateChild("MediumView") as Panel, GetTemplateChild("SmallView") as Panel,
				GetTemplateChild("LargeText") as TextBlock, GetTemplateChild("MediumText") as TextBlock, GetTemplateChild("contentPresenter") as ContentPresenter);
		}

		#region Private stuff

		private void SetCustomDefaultValues()
		{
			// With an empty name Register adds nothing; the call only ensures the shared registry
			// exists before UpdateRadioButtonGroup indexes it.
			Register("", this);
			C1Toolbar.LicenseHelper(typeof(C1ToolbarToggleButton), this);
		}

		private static void OnButtonChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			FrameworkElement fe = (FrameworkElement)obj;
			// Label and image changes feed the measured size, so they force a new measure pass.
			fe.InvalidateMeasure();
		}

		private static void OnGroupNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			C1ToolbarToggleButton element = sender as C1ToolbarToggleButton;
			string oldGroupName = (string)args.OldValue;
			// Moves the button from its old group list to the new one; a null or empty old name
			// finds no list, because empty names are never registered.
			Unregister(oldGroupName, element);

			string newGroupName = (string)args.NewValue;
			Register(newGroupName, element);
		}

		/// <summary>
		/// Set only by ChangeState; null until then, and then MeasureOverride uses the default
		/// state.
		/// </summary>
		string _state;

		#endregion Private stuff

		#region IC1ToolbarControl Members

		void IC1ToolbarControl.FireClick()
		{
			// Lets toolbar code raise the protected OnClick through the interface.
			OnClick();
		}

		void IC1ToolbarControl.ChangeState(string state)
		{
			// Translates the requested state with the button's current images and label, then
			// remeasures so the new layout takes effect.
			_state = ButtonHelper.GetState(state, LargeImageSource, SmallImageSource, LabelTitle);
			InvalidateMeasure();
		}

		#endregion IC1ToolbarControl Members

		/// <summary>
		/// Shared by all toggle buttons and created lazily; weak references let buttons be
		/// collected while still listed, and dead entries are pruned on register, unregister and
		/// group updates.
		/// </summary>
		private static Dictionary<string, List<WeakReference>> _groupNameToElements;

		private static void Register(string groupName, C1ToolbarToggleButton button)
		{
			if (_groupNameToElements == null)
			{
				_groupNameToElements = new Dictionary<string, List<WeakReference>>(1);
			}

			// if group name is null or empty, don't add it to the dictionary
			if (string.IsNullOrEmpty(groupName)) return;

			List<WeakReference> elements = null;

			// A missing key or a null list both get a fresh list; an existing list is pruned of
			// collected buttons before this one is added.
			if (!_groupNameToElements.TryGetValue(groupName, out elements) || (elements == null))
			{
				elements = new List<WeakReference>(1);
				_groupNameToElements[groupName] = elements;
			}
			else
			{
				PurgeExpiredReferences(elements, null);
			}
			elements.Add(new WeakReference(button));
		}
		private static void Unregister(string groupName, C1ToolbarToggleButton button)
		{
			// Null is mapped to the empty key, which never exists in the registry, so the lookup
			// simply fails.
			if (groupName == null)
			{
				groupName = string.Empty;
			}

			List<WeakReference> elements;
			if (_groupNameToElements != null && _groupNameToElements.TryGetValue(groupName, out elements) && (elements != null))
			{
				PurgeExpiredReferences(elements, button);
				// A group whose last live button is gone is removed from the registry.
				if (elements.Count == 0)
				{
					_groupNameToElements.Remove(groupName);
				}
			}
		}
		private static void PurgeExpiredReferences(List<WeakReference> elements, object elementToRemove)
		{
			// The index advances only when an entry is kept, so after a removal the next element
			// is checked at the same index; for [dead, A, dead] the result is [A].
			int index = 0;
			while (index < elements.Count)
			{
				object target = elements[index].Target;
				// A null elementToRemove removes only collected entries; otherwise that button is
				// removed too.
				if ((target == null) || ((elementToRemove != null) && (target == elementToRemove)))
				{
					elements.RemoveAt(index);
				}
				else
				{
					index++;
				}
			}
		}

		private static DependencyObject GetParent(DependencyObject obj)
		{
			DependencyObject parent = null;
			// Walks logical parents to the topmost one; returns null, not the element itself, when
			// the element has no logical parent.
			while (true)
			{
				FrameworkElement element = obj as FrameworkElement;
				if ((element != null) && (element.Parent != null))
				{
					parent = element.Parent;
					obj = parent;
				}
				else
				{
					break;
				}
			}
			return parent;
		}

		private void UpdateRadioButtonGroup()
		{
			string groupName = GroupName;
			if (!string.IsNullOrEmpty(groupName))
			{
				DependencyObject parent = GetParent(this);
				// The indexer does not handle a missing key; the group name must already have been
				// registered through OnGroupNameChanged.
				var list = _groupNameToElements[groupName];
				for (int i = 0; i < list.Count; )
				{
					C1ToolbarToggleButton button = list[i].Target as C1ToolbarToggleButton;
					if (button == null)
					{
						list.RemoveAt(i);
					}
					else
					{
						// Siblings are buttons with the same group name and the same logical root;
						// two buttons that both have no parent get null and so count as siblings.
						if ((button != this) && (button.IsChecked == true) && (parent == GetParent(button)))
						{
							button.IsChecked = false;
						}
						i++;
					}
				}
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		public static readonly DependencyProperty LabelTitleProperty =
			DependencyProperty.Register("LabelTitle", typeof(string), typeof(C1ToolbarToggleButton), new PropertyMetadata("", OnButtonChanged));

		/// <summary>
		/// For internal use only.
		/// </summary>
		public static readonly DependencyProperty SmallImageSourceProperty =
			DependencyProperty.Register("SmallImageSource", typeof(ImageSource), typeof(C1ToolbarToggleButton), new PropertyMetadata(null, OnButtonChanged));

		/// <summary>
		/// For internal use only.
		/// </summary>
		public static readonly DependencyProperty LargeImageSourceProperty =
			DependencyProperty.Register("LargeImageSource", typeof(ImageSource), typeof(C1ToolbarToggleButton), new PropertyMetadata(null, OnButtonChanged));

		/// <summary>
		/// For internal use only.
		/// </summary>
		public static readonly DependencyProperty GroupNameProperty =
			DependencyProperty.Register("GroupName", typeof(string), typeof(C1ToolbarToggleButton), new PropertyMetadata(null, OnGroupNameChanged));

		/// <summary>
		/// For internal use only.
		/// </summary>
		public static readonly DependencyProperty MouseOverBrushProperty =
			DependencyProperty.Register(
			"MouseOverBrush",
			typeof(Brush),
			typeof(C1ToolbarToggleButton),
			null);

		/// <summary>
		/// For internal use only.
		/// </summary>
		public Brush MouseOverBrush
		{
			get { return (Brush)this.GetValue(C1ToolbarToggleButton.MouseOverBrushProperty); }
			set { this.SetValue(C1ToolbarToggleButton.MouseOverBrushProperty, value); }
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		public static readonly DependencyProperty PressedBrushProperty =
			DependencyProperty.Register(
			"PressedBrush",
			typeof(Brush),
			typeof(C1ToolbarToggleButton),
			null);

		/// <summary>
		/// For internal use only.
		/// </summary>
		public Brush PressedBrush
		{
			get { return (Brush)this.GetValue(C1ToolbarToggleButton.PressedBrushProperty); }
			set { this.SetValue(C1ToolbarToggleButton.PressedBrushProperty, value); }
		}
	}

	/// <summary>
	/// Utils class.
	/// </summary>
	internal static class Utils
	{
		public static bool IsEmpty(this CornerRadius cr)
		{
			// Empty only when all four corners are exactly zero, so any single rounded corner
			// enables clipping.
			return cr.BottomLeft == 0 && cr.BottomRight == 0 && cr.TopLeft == 0 && cr.TopRight == 0;
		}

		public static Geometry ClipBorder(Size sz, Border bdr)
		{
			// The path runs clockwise from the left edge just below the top-left corner; each
			// corner's radius sets both its arc's endpoints and its arc size.
			var radius = bdr.CornerRadius;
			var borderThickness = bdr.BorderThickness;
			PathGeometry g = new PathGeometry();
			PathFigure pf = new PathFigure();
			double halfBT, top, left, right, bottom;

			halfBT = radius.TopLeft;
			left = 0;
			top = 0;
			// The left and top edges stay at zero; only the right and bottom edges are moved
			// inward by the border thickness.
			pf.StartPoint = new Point(left, halfBT + top);
			if (radius.TopLeft > 0)
				pf.Segments.Add(new ArcSegment() { Point = new Point(halfBT + left, top), Size = new Size(halfBT, halfBT), SweepDirection = SweepDirection.Clockwise });
			halfBT = radius.TopRight;
			// The right edge is moved in by the sum of left and right thickness; with width 100,
			// all radii 4 and thickness 1, the top line ends at x 94 and the arc at (98, 4).
			right = borderThickness.Right + borderThickness.Left;
			top = 0;
			pf.Segments.Add(new LineSegment() { Point = new Point((sz.Width - halfBT - right), top) });
			if (radius.TopRight > 0)
				pf.Segments.Add(new ArcSegment() { Point = new Point(sz.Width - right, halfBT + top), Size = new Size(halfBT, halfBT), SweepDirection = SweepDirection.Clockwise });
			halfBT = radius.BottomRight;
			right = borderThickness.Right + borderThickness.Left;
			// The bottom edge is moved up by the sum of top and bottom thickness; with height 40
			// in the same example, the right line ends at y 34 and the arc at (94, 38).
			bottom = borderThickness.Bottom + borderThickness.Top;
			pf.Segments.Add(new LineSegment() { Point = new Point((sz.Width - right), sz.Height - halfBT - bottom) });
			if (radius.BottomRight > 0)
				pf.Segments.Add(new ArcSegment() { Point = new Point(sz.Width - halfBT - right, sz.Height - bottom), Size = new Size(halfBT, halfBT), SweepDirection = SweepDirection.Clockwise });
			halfBT = radius.BottomLeft;
			left = 0;
			bottom = borderThickness.Bottom + borderThickness.Top;
			// In the same example the bottom line runs to (4, 38) and the last arc ends at (0,
			// 34).
			pf.Segments.Add(new LineSegment() { Point = new Point(halfBT - left, (sz.Height - bottom)) });
			if (radius.BottomLeft > 0)
				pf.Segments.Add(new ArcSegment() { Point = new Point(left, sz.Height - halfBT - bottom), Size = new Size(halfBT, halfBT), SweepDirection = SweepDirection.Clockwise });
			// Closing the figure adds the left edge back to the start point, (0, 4) in the
			// example.
			pf.IsClosed = true;
			g.Figures.Add(pf);
			return g;
		}
	}
}
