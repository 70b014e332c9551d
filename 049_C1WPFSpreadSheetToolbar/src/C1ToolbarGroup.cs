/*
 * Implements a toolbar group control and the panel that lays out its controls. C1ToolbarGroup
 * first measures its items in the normal layout. If they do not fit the available width, it moves
 * the items presenter into the collapsed layout, where the items sit behind a drop-down button.
 * Either of its two dialog-launcher buttons raises one shared event. C1ToolbarGroupPanel takes the
 * size definitions of the enclosing group, tries them in order until one fits, and then stacks the
 * resized controls into columns. When every child is a toolbar strip, it switches to a simple
 * one-row-per-child layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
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
	/// The C1ToolbarGroup is used to group toolbar controls in a logical group.
	/// </summary>
	[TemplatePart(Name = C1ToolbarGroup.NormalElementName, Type = typeof(Grid))]
	[TemplatePart(Name = C1ToolbarGroup.NormalGridElementName, Type = typeof(Grid))]
	[TemplatePart(Name = C1ToolbarGroup.CollapsedElementName, Type = typeof(Grid))]
	[TemplatePart(Name = C1ToolbarGroup.CollapsedGridElementName, Type = typeof(Grid))]
	[TemplatePart(Name = C1ToolbarGroup.ItemsElementName, Type = typeof(ItemsPresenter))]
	[TemplatePart(Name = C1ToolbarGroup.DropDownElementName, Type = typeof(C1DropDownButton))]
	[TemplatePart(Name = C1ToolbarGroup.DialogLauncherElementName, Type = typeof(Button))]
	[TemplatePart(Name = C1ToolbarGroup.DialogLauncherCollapsedElementName, Type = typeof(Button))]
	[LicenseProvider]
	public class C1ToolbarGroup : ItemsControl
	{
		#region ** fields

		/// <summary>
		/// Names of the template parts that OnApplyTemplate looks up; a custom template must use
		/// these names for the control to find its parts.
		/// </summary>
		internal const string NormalElementName = "Normal";
		internal const string NormalGridElementName = "NormalGrid";
		internal const string CollapsedElementName = "Collapsed";
		internal const string CollapsedGridElementName = "CollapsedGrid";
		internal const string ItemsElementName = "Items";
		internal const string DropDownElementName = "DropDown";
		internal const string DialogLauncherElementName = "DialogLauncher";
		internal const string DialogLauncherCollapsedElementName = "DialogLauncherCollapsed";

		/// <summary>
		/// Set when OnAfterApplyTemplate copies the parent toolbar's style onto this group; the
		/// Loaded handler then re-measures once and clears it.
		/// </summary>
		private bool invalidate;

		/// <summary>
		/// True after OnApplyTemplate has fetched the parts with no errors; set back to false when
		/// any part check reported an error.
		/// </summary>
		internal bool _isLoaded;

		/// <summary>
		/// Template parts filled by OnApplyTemplate; MeasureOverride and btn_Click use the layout
		/// grids, items presenter and drop-down without null checks, so they need a successfully
		/// applied template.
		/// </summary>
		internal Grid _elementNormal;
		internal Grid _elementNormalGrid;
		internal Grid _elementCollapsed;
		internal Grid _elementCollapsedGrid;
		internal ItemsPresenter _elementItems;
		internal C1DropDownButton _elementDropDown;
		internal Button _elementDialogLauncher;
		internal Button _elementDialogLauncherCollapsed;

		#endregion

		#region ** ctor

		/// <summary>
		/// Called from the constructor, so every group starts with its own empty size-definition
		/// collection rather than a shared default, and has its Loaded handler hooked before it
		/// joins a tree.
		/// </summary>
		private void SetCustomDefaultValues()
		{
			GroupSizeDefinitions = new Collection<C1ToolbarGroupSizeDefinition>();
			C1Toolbar.LicenseHelper(typeof(C1ToolbarGroup), this);
			Loaded += C1ToolbarGroup_Loaded;
		}

		/// <summary>
		/// Runs the deferred re-measure requested when the inherited toolbar style was applied; the
		/// flag is cleared first, so this happens at most once per style assignment.
		/// </summary>
		private void C1ToolbarGroup_Loaded(object sender, RoutedEventArgs e)
		{
			if (invalidate)
			{
				invalidate = false;
				InvalidateMeasure();
			}
		}

		/// <summary>
		/// Runs only after all template parts were found. It looks up the nearest C1Toolbar and
		/// adopts its ToolbarGroupStyle, but only when no Style was set directly on this group, so
		/// an explicit local style always wins.
		/// </summary>
		private void OnAfterApplyTemplate()
		{
			// set the style from parent toolbar to the children, if the style has not been set locally.
			if (ReadLocalValue(FrameworkElement.StyleProperty) == DependencyProperty.UnsetValue)
			{
				var p = this.FindParent<C1Toolbar>();

				if (p != null && p.ToolbarGroupStyle != null)
				{
					this.Style = p.ToolbarGroupStyle;
					// Defers a layout pass to the Loaded event, because the group's measure was
					// taken before the new style took effect.
					invalidate = true;
				}
			}
		}

		#endregion

		#region ** dependency properties

		public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header",
			typeof(object),
			typeof(C1ToolbarGroup),
			new PropertyMetadata((PropertyChangedCallback)null));

		public object Header
		{
			get
			{
				return (object)this.GetValue(HeaderProperty);
			}
			set
			{
				this.SetValue(HeaderProperty, value);
			}
		}

		/// <summary>
		/// Ordered list of layout variants for C1ToolbarGroupPanel; each definition lists one
		/// C1ToolbarControlSize per child, in child order.
		/// </summary>
		public static readonly DependencyProperty GroupSizeDefinitionsProperty = DependencyProperty.Register("GroupSizeDefinitions",
			typeof(Collection<C1ToolbarGroupSizeDefinition>),
			typeof(C1ToolbarGroup),
			new PropertyMetadata((PropertyChangedCallback)null));

		public Collection<C1ToolbarGroupSizeDefinition> GroupSizeDefinitions
		{
			get
			{
				return (Collection<C1ToolbarGroupSizeDefinition>)this.GetValue(GroupSizeDefinitionsProperty);
			}
			set
			{
				this.SetValue(GroupSizeDefinitionsProperty, value);
			}
		}

		public static readonly DependencyProperty ShowDialogLauncherProperty = DependencyProperty.Register("ShowDialogLauncher",
			typeof(bool),
			typeof(C1ToolbarGroup),
			new PropertyMetadata(false, OnShowDialogLauncherChanged));

		public bool ShowDialogLauncher
		{
			get
			{
				return (bool)this.GetValue(ShowDialogLauncherProperty);
			}
			set
			{
				this.SetValue(ShowDialogLauncherProperty, value);
			}
		}

		/// <summary>
		/// Keeps both launcher buttons in step with the property. Before the template is applied,
		/// the fields are still null, and the Initialize methods apply the current value later
		/// instead.
		/// </summary>
		private static void OnShowDialogLauncherChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			C1ToolbarGroup group = (C1ToolbarGroup)obj;

			if (group._elementDialogLauncher != null) group._elementDialogLauncher.Visibility = group.ShowDialogLauncher ? Visibility.Visible : Visibility.Collapsed;
			if (group._elementDialogLauncherCollapsed != null) group._elementDialogLauncherCollapsed.Visibility = group.ShowDialogLauncher ? Visibility.Visible : Visibility.Collapsed;
		}

		#endregion

		#region ** event

		/// <summary>
		/// Raised with EventArgs.Empty by a click on either the normal or the collapsed
		/// dialog-launcher button.
		/// </summary>
		public event EventHandler DialogLauncherClick;

		#endregion

		#region ** object model

		/// <summary>
		/// Hooks Click on every button-based item as it is added, and unhooks it when the item is
		/// removed. In the collapsed state, pressing any item therefore closes the drop-down that
		/// shows it.
		/// </summary>
		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnItemsChanged(e);
			if (e.NewItems != null)
			{
				foreach (object obj in e.NewItems)
				{
					ButtonBase btn = obj as ButtonBase;
					if (btn != null)
					{
						btn.Click += new RoutedEventHandler(btn_Click);
					}
				}
			}
			if (e.OldItems != null)
			{
				foreach (object obj in e.OldItems)
				{
					ButtonBase btn = obj as ButtonBase;
					if (btn != null)
					{
						btn.Click -= new RoutedEventHandler(btn_Click);
					}
				}
			}
		}

		/// <summary>
		/// Closes the collapsed-state drop-down after an item is clicked; it reads the drop-down
		/// part directly, so it relies on the template having been applied.
		/// </summary>
		void btn_Click(object sender, RoutedEventArgs e)
		{
			if (this._elementDropDown.IsDropDownOpen)
				this._elementDropDown.IsDropDownOpen = false;
		}

		#endregion

		#region WIJMO METHODS

		/// <summary>
		/// Wires the normal launcher button to DialogLauncherClick and sets its initial visibility
		/// from ShowDialogLauncher.
		/// </summary>
		private void InitializeDialogLauncherPart()
		{
			_elementDialogLauncher.Click += (s, e) =>
			{
				if (this.DialogLauncherClick != null)
					this.DialogLauncherClick(this, EventArgs.Empty);
			};

			_elementDialogLauncher.Visibility = ShowDialogLauncher ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Same wiring for the launcher shown in the collapsed layout, so the event fires whichever
		/// layout is active.
		/// </summary>
		private void InitializeDialogLauncherCollapsedPart()
		{
			_elementDialogLauncherCollapsed.Click += (s, e) =>
			{
				if (this.DialogLauncherClick != null)
					this.DialogLauncherClick(this, EventArgs.Empty);
			};

			_elementDialogLauncherCollapsed.Visibility = ShowDialogLauncher ? Visibility.Visible : Visibility.Collapsed;
		}

		#endregion

		#region ** measure

		/// <summary>
		/// Two-pass measure that decides between the normal and collapsed layouts. The items
		/// presenter must live in exactly one grid at a time, so it is removed from the collapsed
		/// grid before it is added to the normal one.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			_elementDropDown.IsDropDownOpen = false; // when size of the window is dropping we need to hide the Dropdown list

			// Resets to the normal layout on every pass, so a group that collapsed earlier can
			// expand again once more width is available.
			if (_elementCollapsedGrid.Children.Contains(_elementItems))
				_elementCollapsedGrid.Children.Remove(_elementItems);

			// Try with the first measure, the large controls and so.
			if (!_elementNormalGrid.Children.Contains(_elementItems))
				_elementNormalGrid.Children.Add(_elementItems);

			_elementCollapsed.Visibility = Visibility.Collapsed;
			_elementNormal.Visibility = Visibility.Visible;

			Size desiredSize = base.MeasureOverride(availableSize);

			// If can't fit, we try with the collapsed state
			if (desiredSize.Width >= availableSize.Width)
			{
				// Reached when the normal layout needs at least the whole available width; equal
				// width also collapses. For example, a desired width of 200 in 200 available
				// switches to the collapsed grid, which is then measured again.
				_elementNormalGrid.Children.Remove(_elementItems);
				_elementCollapsedGrid.Children.Add(_elementItems);

				_elementCollapsed.Visibility = Visibility.Visible;
				_elementNormal.Visibility = Visibility.Collapsed;

				desiredSize = base.MeasureOverride(availableSize);
			}

			return desiredSize;
		}

		#endregion

		#region ** prepare container

		/// <summary>
		/// Applies ItemTemplateSelector to plain ContentPresenter containers. It then clears the
		/// background of the known toolbar control types and binds their brushes to this group's
		/// properties, so setting a brush on the group restyles every contained control.
		/// </summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);

			// Only ContentPresenter containers receive the selected template; other container
			// types keep their own templates.
			if (this.ItemTemplateSelector != null)
			{
				var genericItem = element as ContentPresenter;
				if (genericItem != null) genericItem.ContentTemplate = this.ItemTemplateSelector.SelectTemplate(item, element);
			}

			// A strip takes the group's Background and Foreground as its button colours, along
			// with the border, hover, pressed and focus brushes.
			var tbs = element as C1ToolbarStrip;
			if (tbs != null)
			{
				tbs.Background = new SolidColorBrush(Colors.Transparent);
				tbs.SetBinding<C1ToolbarGroup>(C1ToolbarStrip.ButtonBackgroundProperty, this, tg => tg.Background);
				tbs.SetBinding<C1ToolbarGroup>(C1ToolbarStrip.ButtonForegroundProperty, this, tg => tg.Foreground);
				tbs.SetBinding<C1ToolbarGroup>(C1ToolbarStrip.BorderBrushProperty, this, tg => tg.BorderBrush);
				tbs.SetBinding<C1ToolbarGroup>(C1ToolbarStrip.MouseOverBrushProperty, this, tg => tg.MouseOverBrush);
				tbs.SetBinding<C1ToolbarGroup>(C1ToolbarStrip.PressedBrushProperty, this, tg => tg.PressedBrush);
				tbs.SetBinding<C1ToolbarGroup>(C1ToolbarStrip.FocusBrushProperty, this, tg => tg.FocusBrush);
			}

			var btn = element as C1ToolbarButton;
			if (btn != null)
			{
				btn.Background = new SolidColorBrush(Colors.Transparent);
				btn.SetBinding<C1ToolbarGroup>(C1ToolbarButton.MouseOverBrushProperty, this, tg => tg.MouseOverBrush);
				btn.SetBinding<C1ToolbarGroup>(C1ToolbarButton.PressedBrushProperty, this, tg => tg.PressedBrush);
			}

			var tbtn = element as C1ToolbarToggleButton;
			if (tbtn != null)
			{
				tbtn.Background = new SolidColorBrush(Colors.Transparent);
				tbtn.SetBinding<C1ToolbarGroup>(C1ToolbarToggleButton.MouseOverBrushProperty, this, tg => tg.MouseOverBrush);
				tbtn.SetBinding<C1ToolbarGroup>(C1ToolbarToggleButton.PressedBrushProperty, this, tg => tg.PressedBrush);
			}

			var sddbtn = element as C1ToolbarDropDown;
			if (sddbtn != null)
			{
				sddbtn.Background = new SolidColorBrush(Colors.Transparent);
				sddbtn.SetBinding<C1ToolbarGroup>(C1ToolbarDropDown.ContentBackgroundProperty, this, tg => tg.Background);
				sddbtn.SetBinding<C1ToolbarGroup>(C1ToolbarDropDown.MouseOverBrushProperty, this, tg => tg.MouseOverBrush);
				sddbtn.SetBinding<C1ToolbarGroup>(C1ToolbarDropDown.PressedBrushProperty, this, tg => tg.PressedBrush);
			}
		}

		#endregion

		/// <summary>
		/// Brushes passed down through the bindings made in PrepareContainerForItemOverride;
		/// registered without metadata, so each defaults to null.
		/// </summary>
		public static readonly DependencyProperty MouseOverBrushProperty = DependencyProperty.Register("MouseOverBrush",
			typeof(Brush),
			typeof(C1ToolbarGroup),
			null);

		public Brush MouseOverBrush
		{
			get { return (Brush)this.GetValue(MouseOverBrushProperty); }
			set { this.SetValue(MouseOverBrushProperty, value); }
		}

		public static readonly DependencyProperty PressedBrushProperty = DependencyProperty.Register("PressedBrush",
			typeof(Brush),
			typeof(C1ToolbarGroup),
			null);

		public Brush PressedBrush
		{
			get { return (Brush)this.GetValue(PressedBrushProperty); }
			set { this.SetValue(PressedBrushProperty, value); }
		}

		public static readonly DependencyProperty FocusBrushProperty = DependencyProperty.Register("FocusBrush",
			typeof(Brush),
			typeof(C1ToolbarGroup),
			null);

		public Brush FocusBrush
		{
			get { return (Brush)this.GetValue(FocusBrushProperty); }
			set { this.SetValue(FocusBrushProperty, value); }
		}

		public C1ToolbarGroup()
		{
			// Ensure that derived classes use the default style of the base class C1ToolbarGroup
			DefaultStyleKey = typeof(C1ToolbarGroup);

			// Set default public values
			SetCustomDefaultValues();
		}

		/// <summary>
		/// Fetches every part as required. Missing parts are collected into one error text rather
		/// than failing on the first one. With errors, it throws, except when there is no template
		/// at all or the control is in design mode. Otherwise, it adopts the parent toolbar style.
		/// </summary>
		public override void OnApplyTemplate()
		{
			string errors = string.Empty; // errors when applying template

			base.OnApplyTemplate();
			_isLoaded = true;

			_elementNormal = this.GetTemplateChild<Grid>(NormalElementName, true, ref errors);
			_elementNormalGrid = this.GetTemplateChild<Grid>(NormalGridElementName, true, ref errors);
			_elementCollapsed = this.GetTemplateChild<Grid>(CollapsedElementName, true, ref errors);
			_elementCollapsedGrid = this.GetTemplateChild<Grid>(CollapsedGridElementName, true, ref errors);
			_elementItems = this.GetTemplateChild<ItemsPresenter>(ItemsElementName, true, ref errors);
			_elementDropDown = this.GetTemplateChild<C1DropDownButton>(DropDownElementName, true, ref errors);

			_elementDialogLauncher = this.GetTemplateChild<Button>(DialogLauncherElementName, true, ref errors);
			if (_elementDialogLauncher != null) InitializeDialogLauncherPart();

			_elementDialogLauncherCollapsed = this.GetTemplateChild<Button>(DialogLauncherCollapsedElementName, true, ref errors);
			if (_elementDialogLauncherCollapsed != null) InitializeDialogLauncherCollapsedPart();

			// apply template error check
			if (!string.IsNullOrEmpty(errors))
			{
				_isLoaded = false;

				// do not break when shipping bad shipping style.
				if (this.Template == null) return;

				// do not break at design-time
				if (!PlatformIndependent.IsInDesignMode(this))
				{
					throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Template cannot be applied to C1ToolbarGroup.\nDetails: {0}", errors));
				}
			}
			else
			{
				OnAfterApplyTemplate();
			}
		}


		#region ** GetTemplateChild

		/// <summary>
		/// Looks up a named part and passes it to ApplyTemplateHelper.VerifyTemplateChild together
		/// with the shared error text. The result is cast with as, so a part of the wrong type
		/// comes back as null.
		/// </summary>
		private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
		{
			DependencyObject child = base.GetTemplateChild(childName);
			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
			return child as T;
		}

		/// <summary>
		/// Same check for an entry in a root element's Resources dictionary, reported under the
		/// kind "resource".
		/// </summary>
		private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
		{
			// get the resource specified
			object res = root.Resources[resourceName];

			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, res, required, ref errors);

			// return the typed resource
			return res as T;
		}

		/// <summary>
		/// Convenience overload that fetches a resource typed as a Storyboard.
		/// </summary>
		private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
		{
			return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
		}

		#endregion
	}

	/// <summary>
	/// One layout variant for a group. Because ControlSizes is the content property, sizes written
	/// as XAML children of a definition fill this list.
	/// </summary>
	[ContentProperty("ControlSizes")]
	public class C1ToolbarGroupSizeDefinition
	{
		public C1ToolbarGroupSizeDefinition()
		{
			ControlSizes = new Collection<C1ToolbarControlSize>();
		}

		Collection<C1ToolbarControlSize> _controlSizes;
		public Collection<C1ToolbarControlSize> ControlSizes { get => _controlSizes; set => _controlSizes = value; }
	}

	/// <summary>
	/// Lays out a group's controls as columns of up to three small or medium controls, each large
	/// control taking a column of its own, or as stacked strips when all children are toolbar
	/// strips.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1ToolbarGroupPanel : Panel
	{
		bool _isCollapsed;

		internal bool IsCollapsed { get => _isCollapsed; private set => _isCollapsed = value; }

		/// <summary>
		/// Columns computed by the last Measure call and reused unchanged by ArrangeOverride.
		/// </summary>
		private List<CtrlGroup> _groups = new List<CtrlGroup>();
		/// <summary>
		/// Chosen by CheckLayout on each measure pass; ArrangeOverride follows whatever the last
		/// measure pass decided.
		/// </summary>
		private bool useOldLayout = false;
		/// <summary>
		/// Row count for the strip layout; OldMeasure sets it to the child count, and OldArrange
		/// divides the height by it.
		/// </summary>
		private int nrows = 3;

		public C1ToolbarGroupPanel()
		{
		}

		/// <summary>
		/// Walks up the visual tree one parent at a time, and returns the nearest ancestor of type
		/// T or null at the root.
		/// </summary>
		private static T FindParent<T>(DependencyObject child) where T : DependencyObject
		{
			//get parent item
			DependencyObject parentObject = VisualTreeHelper.GetParent(child);

			//we've reached the end of the tree
			if (parentObject == null) return null;

			//check if the parent matches the type we're looking for
			T parent = parentObject as T;
			if (parent != null)
			{
				return parent;
			}
			else
			{
				//use recursion to proceed with next level
				return FindParent<T>(parentObject);
			}
		}

		/// <summary>
		/// Finds the size definitions first on the nearest visual C1ToolbarGroup ancestor. Failing
		/// that, it uses the logical parent of the first child, which covers the panel when it is
		/// not yet under the group in the visual tree. It returns null when neither is a group.
		/// </summary>
		private Collection<C1ToolbarGroupSizeDefinition> GetControlSizes()
		{
			var parentGroup = FindParent<C1ToolbarGroup>(this);

			if (parentGroup != null)
				return parentGroup.GroupSizeDefinitions;

			// check if we are in a group
			if (Children.Count > 0)
			{
				var fe = Children[0] as FrameworkElement;
				if (fe != null)
				{
					var group = fe.Parent as C1ToolbarGroup;
					if (group != null)
					{
						return group.GroupSizeDefinitions;
					}
				}
			}

			// otherwise return null
			return null;
		}

		/// <summary>
		/// With definitions, each variant is measured in turn until one fits the available width.
		/// If none fits, the result of the last variant measured is kept. Without definitions,
		/// medium sizes are tried first and small sizes second.
		/// </summary>
		protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
		{
			CheckLayout();
			if (useOldLayout)
				return OldMeasure(availableSize);
			Size finalSize = new Size();

			// if we have the sizes defined on the group
			var controlSizes = GetControlSizes();
			if (controlSizes != null && controlSizes.Count > 0)
			{
				foreach (var controlSizeDefinition in controlSizes)
				{
					if (controlSizeDefinition.ControlSizes != null)
					{
						finalSize = Measure(true, controlSizeDefinition.ControlSizes.ToArray());
						if (finalSize.Width <= availableSize.Width)
						{
							break;
						}
					}
				}
			}
			else
			{
				// The params array holds two entries. Child 0 gets the enum's default value, and
				// child 1 and every later child inherit Medium, because Measure carries the last
				// given size forward.
				finalSize = Measure(false, default(C1ToolbarControlSize), C1ToolbarControlSize.Medium);
				if (finalSize.Width > availableSize.Width)
				{
					finalSize = Measure(false, default(C1ToolbarControlSize), C1ToolbarControlSize.Small);
				}
			}

			// Records whether even the chosen variant overflows the available width.
			IsCollapsed = finalSize.Width > availableSize.Width;
			return finalSize;
		}

		/// <summary>
		/// Sets each child's size state and measures it with unlimited space, then packs the
		/// children into columns. The result is the sum of the column widths by the height of the
		/// tallest column.
		/// </summary>
		private Size Measure(bool hasSizes, params C1ToolbarControlSize[] states)
		{
			Size finalSize = new Size();
			int count = Children.Count;
			_groups.Clear();

			if (count > 0)
			{
				CtrlGroup currentGroup = new CtrlGroup();
				C1ToolbarControlSize prevPortion = C1ToolbarControlSize.Small;

				for (int i = 0; i < count; i++)
				{
					UIElement element = Children[i];

					// Children beyond the end of the states array reuse the previous child's size;
					// before any entry is read, that size is Small.
					C1ToolbarControlSize size = prevPortion;
					if (states != null && i < states.Length)
						size = prevPortion = states[i];

					// Without definitions, a drop-down chooses its own size instead of the
					// inherited one.
					if (element is C1ToolbarDropDown && !hasSizes)
					{
						C1ToolbarDropDown dropDown = (C1ToolbarDropDown)element;
						size = dropDown.GetDefaultControlSize();
					}

					// The size reaches the control as the enum name string.
					if (element is IC1ToolbarControl)
						((IC1ToolbarControl)element).ChangeState(size.ToString());

					element.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

					// check if the control is in a wrapping control (tbb in a sddb ..)
					if (!(element is IC1ToolbarControl))
						if (VisualTreeHelper.GetChildrenCount(element) > 0)
						{
							// A child that is not a toolbar control itself may wrap one as its
							// first visual child; that inner control gets the state instead, and
							// the wrapper is measured again to pick up the change.
							var child1 = VisualTreeHelper.GetChild(element, 0);
							if (child1 is IC1ToolbarControl)
							{
								((IC1ToolbarControl)child1).ChangeState(size.ToString());
								element.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
							}
						}

					// A large control flushes any partly filled column and then occupies a column
					// alone.
					if (size == C1ToolbarControlSize.Large)
					{
						if (currentGroup.Controls.Count > 0)
						{
							_groups.Add(currentGroup);
							currentGroup = new CtrlGroup();
						}
						currentGroup.Size = element.DesiredSize;
						currentGroup.Controls.Add(element);
						currentGroup.Sizes.Add(size);
						_groups.Add(currentGroup);
						currentGroup = new CtrlGroup();
						continue;
					}

					// Small and medium controls stack vertically. For example, widths 30, 20 and
					// 25, each 22 high, form a column 30 wide and 66 high, which closes at three
					// controls.
					double width = Math.Max(currentGroup.Size.Width, element.DesiredSize.Width);
					double height = currentGroup.Size.Height + element.DesiredSize.Height;
					currentGroup.Size = new Size(width, height);

					// Group should be complete
					currentGroup.Controls.Add(element);
					currentGroup.Sizes.Add(size);
					if (currentGroup.Controls.Count >= 3)
					{
						_groups.Add(currentGroup);
						currentGroup = new CtrlGroup();
					}
				}
				if (currentGroup.Controls.Count > 0)
					_groups.Add(currentGroup);

				// Totals the columns. A 40x66 large column, a 30x66 column and a 20x22 column give
				// 90x66, and every column is then stretched to a height of 66.
				for (int j = 0; j < _groups.Count; j++)
				{
					finalSize.Height = Math.Max(finalSize.Height, _groups[j].Size.Height);
					finalSize.Width += _groups[j].Size.Width;
				}

				// Align the height of all the groups
				for (int j = 0; j < _groups.Count; j++)
					_groups[j].Size = new Size(_groups[j].Size.Width, finalSize.Height);
			}
			return finalSize;
		}

		/// <summary>
		/// Places the columns left to right, using the widths from Measure. Within a column, each
		/// control spans the column width at its own desired height, stacked from the top.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			if (useOldLayout)
				return OldArrange(finalSize);
			double currentWidth = 0;
			foreach (var g in _groups)
			{
				double currentHeight = 0;
				for (int i = 0; i < g.Controls.Count; i++)
				{
					double height = Math.Max(finalSize.Height, g.Size.Height);
					UIElement element = g.Controls[i];

					// A lone control, such as a large one, fills the full height, which is the
					// larger of the final height and the column height.
					if (g.Controls.Count == 1)
						element.Arrange(new Rect(currentWidth, currentHeight, g.Size.Width, height));
					else
						element.Arrange(new Rect(currentWidth, currentHeight, g.Size.Width, element.DesiredSize.Height));

					currentHeight += element.DesiredSize.Height;
				}
				currentWidth += g.Size.Width;
			}
			return finalSize;
		}

		/// <summary>
		/// One layout column: its measured size, its controls in top-to-bottom order, and the size
		/// state given to each control.
		/// </summary>
		private class CtrlGroup
		{
			Size _Size;
			public Size Size { get => _Size; set => _Size = value; }

			public List<UIElement> Controls
			{
				get { return _ctrls; }
			}
			public List<C1ToolbarControlSize> Sizes
			{
				get { return _sizes; }
			}
			List<UIElement> _ctrls = new List<UIElement>();
			List<C1ToolbarControlSize> _sizes = new List<C1ToolbarControlSize>();
		}

		/// <summary>
		/// Selects the strip layout only when no child is anything other than a C1ToolbarStrip; a
		/// panel with no children also counts as such.
		/// </summary>
		private void CheckLayout()
		{
			useOldLayout = true;
			foreach (var p in Children)
				if (!(p is C1ToolbarStrip))
				{
					useOldLayout = false;
					break;
				}
		}

		/// <summary>
		/// Measures each strip in an equal share of the height, and re-measures it at the available
		/// width if it is wider. The result is as wide as the widest strip and as tall as the
		/// tallest strip times the row count.
		/// </summary>
		private Size OldMeasure(Size availableSize)
		{
			int count = Children.Count;
			Size size = new Size();

			if (count > 0)
			{
				// One row per strip. For example, 3 strips in 90 of height are each measured 30
				// high, and if the tallest is 24, the panel asks for 72.
				nrows = count;
				double avHeight = availableSize.Height;
				avHeight /= nrows;
				double realMaxWidth = 0;
				double realMaxWidth2 = 0;
				foreach (UIElement item in Children)
				{
					item.Measure(new Size(double.PositiveInfinity, avHeight));
					// scale if needed
					if (!double.IsInfinity(availableSize.Width))
					{
						double avWidth2 = availableSize.Width;
						if (item.DesiredSize.Width > avWidth2)
							item.Measure(new Size(avWidth2, avHeight));
						// keep track of max available width
						realMaxWidth2 = Math.Max(realMaxWidth2, item.DesiredSize.Width);
					}

					// keep track of max desired width
					realMaxWidth = Math.Max(realMaxWidth, item.DesiredSize.Width);

					// our desired size
					size.Width += item.DesiredSize.Width;
					size.Height = Math.Max(size.Height, item.DesiredSize.Height);
				}
				// Horiz scale if needed
				size.Width = realMaxWidth2;
				// Widths compare the capped and uncapped measures, so a strip wider than the
				// available space still reports its full width.
				size.Width = Math.Max(size.Width, realMaxWidth);

				size.Height *= nrows;
			}
			return size;
		}

		/// <summary>
		/// Gives every strip the full width, and starts row i at i times the row height derived
		/// from the count of the last OldMeasure pass. For example, 72 of height and 3 rows put the
		/// rows at 0, 24 and 48.
		/// </summary>
		private Size OldArrange(Size finalSize)
		{
			double totalWidth = 0;
			double totalHeight = 0;
			int count = Children.Count;
			double heigh = finalSize.Height;
			heigh /= nrows;

			// We use a fixed number of rows - nrows
			for (int i = 0; i < count; i++)
			{
				var element = Children[i];
				var desiredSize = element.DesiredSize;
				// Each strip keeps its desired height even when its row is taller.
				element.Arrange(new Rect(totalWidth, totalHeight, finalSize.Width, desiredSize.Height));
				totalHeight += heigh;
			}
			return finalSize;
		}
	}
}
