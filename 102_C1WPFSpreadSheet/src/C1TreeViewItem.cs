/*
 * Implements a tree node control that shows a header, an expand button, connector lines and a
 * panel of child nodes, and sends its events and selection through the owning C1TreeView.
 * OnApplyTemplate finds the named template parts. If any are reported missing it stops; otherwise
 * it wires the header, the expand button and tap handling. Changes to IsExpanded and IsSelected
 * reach the tree view only after the template has loaded, so values set earlier are replayed from
 * OnAfterApplyTemplate or MeasureOverride. Child containers copy the parent's fonts, brushes and
 * line settings through bindings and get a Position that picks which connector line shape is
 * drawn. Keyboard navigation uses the pre-order walkers GetNextNode and GetPrevNode, and in-place
 * header editing runs from StartEditing to FinishEditing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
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
using System.Windows.Shapes;
using System.Xml.Linq;


namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Defines the TreeViewItem control which represents an item in the <see cref="C1TreeView"/> control.
    /// </summary>
    [TemplateVisualState(GroupName = "SelectionStates", Name = "Selected")]
    [TemplateVisualState(GroupName = "SelectionStates", Name = "Unselected")]
    [TemplateVisualState(GroupName = "ExpandedStatesStates", Name = "Expanded")]
    [TemplateVisualState(GroupName = "ExpandedStatesStates", Name = "Collapsed")]
    [TemplatePart(Name = HeaderPanelElementName, Type = typeof(Grid))]
    [TemplatePart(Name = HeaderElementName, Type = typeof(ContentControl))]
    [TemplatePart(Name = ExpandButtonElementName, Type = typeof(ToggleButton))]
    [TemplatePart(Name = ChildrenPanelElementName, Type = typeof(ItemsPresenter))]
    [TemplatePart(Name = HeaderPanelContainerElementName, Type = typeof(Grid))]
    [TemplatePart(Name = HeaderEditorElementName, Type = typeof(ContentControl))]
    public class C1TreeViewItem : C1HierarchicalPresenter
    {
        /// <summary>
        /// Names of the template parts looked up in OnApplyTemplate; each must match an element
        /// name in the control template, or the part is reported as missing.
        /// </summary>
        internal const string HeaderPanelElementName = "HeaderPanel";
        internal const string HeaderElementName = "Header";
        internal const string ExpandButtonElementName = "ExpandButton";
        internal const string ChildrenPanelElementName = "ChildrenPanel";
        internal const string HeaderPanelContainerElementName = "HeaderPanelContainer";
        internal const string HeaderEditorElementName = "HeaderEditor";

        /// <summary>
        /// Set by EnsureVisible when it is called before the template has loaded;
        /// OnAfterApplyTemplate then scrolls to the item and clears the flag.
        /// </summary>
        private bool _ensureVisible;
        /// <summary>
        /// True between StartEditing and FinishEditing; FinishEditing does nothing to the edit
        /// state unless this is set.
        /// </summary>
        private bool _isEditing;
        /// <summary>
        /// Created in OnAfterApplyTemplate on the header panel; its Tapped event drives selection,
        /// Click and the optional expand toggle.
        /// </summary>
        private C1TapHelper _tapHelper;

        /// <summary>
        /// Becomes true during OnApplyTemplate and goes back to false if template parts are
        /// missing; expand, select, scroll and bounds logic all check it first.
        /// </summary>
        internal bool _isLoaded;
        /// <summary>
        /// True only after every template part was found without error; OnAfterApplyTemplate wires
        /// tap handling only when it is set.
        /// </summary>
        internal bool _templateLoadedProperly;
        internal Grid _elementHeaderPanel;
        internal ContentControl _elementHeader;
        internal ToggleButton _elementExpandButton;
        internal ItemsPresenter _elementChildrenPanel;
        internal Grid _elementHeaderPanelContainer;
        internal ContentControl _elementHeaderEditor;
        
        /// <summary>
        /// Internal flag that the parent passes to its children by binding; its change callback
        /// switches between the ShowLines and HideLines visual states.
        /// </summary>
        internal static readonly DependencyProperty ShowLinesProperty =
            DependencyProperty.Register("ShowLines", typeof(bool), typeof(C1TreeViewItem),
            new PropertyMetadata(false, ShowLinesChanged));

        /// <summary>
        /// Tells where the item sits among its siblings, which picks the connector line shape; its
        /// change callback switches the item line visual state.
        /// </summary>
        internal static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(ItemPosition), typeof(C1TreeViewItem),
            new PropertyMetadata(ItemPosition.Normal, IsLastItemChanged));


        /// <summary>
        /// Identifies the <see cref="TextAlignment"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty =
            DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(C1TreeViewItem),
            null);

        /// <summary>
        /// Identifies the <see cref="TextDecorations"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TextDecorationsProperty =
            DependencyProperty.Register("TextDecorations", typeof(TextDecorationCollection), typeof(C1TreeViewItem),
            null);

        /// <summary>
        /// Identifies the <see cref="TextWrapping"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(C1TreeViewItem),
            null);

        /// <summary>
        /// Identifies the <see cref="IsSelected"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(C1TreeViewItem),
            new PropertyMetadata(OnIsSelectedPropertyChanged));

        /// <summary>
        /// Identifies the <see cref="IsExpanded"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(C1TreeViewItem),
            new PropertyMetadata(OnIsExpandedPropertyChanged));

        /// <summary>
        /// Identifies the <see cref="EditTemplate"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EditTemplateProperty =
             DependencyProperty.Register("EditTemplate", typeof(DataTemplate), typeof(C1TreeViewItem),
             null);

        /// <summary>
        /// Identifies the <see cref="LineThickness"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LineThicknessProperty =
            DependencyProperty.Register("LineThickness", typeof(double), typeof(C1TreeViewItem),
            null);

        /// <summary>
        /// Identifies the <see cref="LineStroke"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LineStrokeProperty =
            DependencyProperty.Register("LineStroke", typeof(Brush), typeof(C1TreeViewItem),
            new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        /// <summary>
        /// Identifies the <see cref="LineDashArray"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LineDashArrayProperty =
            DependencyProperty.Register("LineDashArray", typeof(DoubleCollection), typeof(C1TreeViewItem),
            new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="MouseOverBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MouseOverBrushProperty =
            DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1TreeViewItem),
            null);

        /// <summary>
        /// Identifies the <see cref="SelectedBackground"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundProperty =
            DependencyProperty.Register("SelectedBackground", typeof(Brush), typeof(C1TreeViewItem),
            null);

        /// <summary>
        /// The old value is not used; selection changes go straight to the tree view through
        /// HandleIsSelectedPropertyChanged.
        /// </summary>
        private void OnIsSelectedChanged(bool oldValue)
            => HandleIsSelectedPropertyChanged();

        

        /// <summary>
        /// Raises the legacy IsExpandedChanged event with both values before the newer
        /// Expanding/Expanded or Collapsing/Collapsed events that HandleIsExpandedPropertyChanged
        /// raises.
        /// </summary>
        private void OnIsExpandedChanged(bool oldValue)
        {
            if (IsExpandedChanged != null)
            {
                IsExpandedChanged(this, new PropertyChangedEventArgs<bool>()
                {
                    OldValue = oldValue,
                    NewValue = this.IsExpanded
                });
            }

            HandleIsExpandedPropertyChanged();
        }

        /// <summary>
        /// Gets a reference to the owner C1TreeView.
        /// </summary>
        public C1TreeView TreeView
        {
            get
            {
                // RootPresenter is null until the item has been put into a hierarchy, so reading
                // this before then throws instead of returning null.
                if(RootPresenter != null)
                {
                    if(RootPresenter is C1TreeView)
                    {
                        return ((C1TreeView)RootPresenter);
                    }
                    else
                    {
                        throw new InvalidOperationException("C1TreeViewItem must be descendant of a C1TreeView control");
                    }
                }
                else
                {
                    throw new InvalidOperationException("C1TreeViewItem must be initialized in order to perform this action");
                }
            }
        }

        /// <summary>
        /// Gets a reference to the parent C1TreeViewItem.
        /// </summary>
        public C1TreeViewItem ParentItem
        {
            get
            {
                // For an item at the top level the parent presenter is the tree view itself, so
                // the "as" cast returns null there, while an item with no parent presenter at all
                // throws.
                if(ParentPresenter != null)
                {
                    return (ParentPresenter as C1TreeViewItem);
                }
                else
                {
                    throw new InvalidOperationException("C1TreeViewItem must be initialized in order to perform this action");
                }
            }
        }

        /// <summary>
        /// Gets a reference to the parent C1TreeViewItem.
        /// </summary>
        [Obsolete("The Parent property overload is obsolete, use the ParentItem property instead.")]
        public C1TreeViewItem Parent
        {
            get
            {
                return ParentItem;
            }
        }

        /// <summary>
        /// Occurs when the value of the IsExpanded property has changed.
        /// </summary>
        [Obsolete("Use Expanding/Expanded and Collapsing/Collapsed events instead")]
        public event EventHandler<PropertyChangedEventArgs<bool>> IsExpandedChanged;

        /// <summary>
        /// Occurs before the C1TreeViewItem object expands its children.
        /// </summary>
        public event EventHandler<SourcedEventArgs> Expanding;

        /// <summary>
        /// Occurs when the C1TreeViewItem object expands its children.
        /// </summary>
        public event EventHandler<SourcedEventArgs> Expanded;

        /// <summary>
        /// Occurs before the C1TreeViewItem object collapses its children.
        /// </summary>
        public event EventHandler<SourcedEventArgs> Collapsing;

        /// <summary>
        /// Occurs when the C1TreeViewItem object collapses its children.
        /// </summary>
        public event EventHandler<SourcedEventArgs> Collapsed;

        /// <summary>
        /// Occurs when a C1TreeViewItem is clicked.
        /// </summary>
        public event EventHandler<SourcedEventArgs> Click;

        /// <summary>
        /// Raises the <see cref="Expanding"/> event. 
        /// This method is invoked whenever the C1TreeViewItem is expanding (IsExpanded is true).
        /// In simple terms, this means the method is invoked whenever the item is about to show its children.
        /// </summary>
        protected virtual void OnExpanding(SourcedEventArgs e)
        {
            // Handlers on the item run first, and then the owning tree view gets the same args so
            // tree-level listeners see events from every node.
            if (Expanding != null) Expanding(this, e);
            TreeView.OnItemExpanding(e);

        }

        /// <summary>
        /// Raises the <see cref="Expanded"/> event. 
        /// This method is invoked whenever the C1TreeViewItem is expanded (IsExpanded is true).
        /// In simple terms, this means the method is invoked whenever the item has expanded to show its children.
        /// </summary>
        protected virtual void OnExpanded(SourcedEventArgs e)
        {
            if (Expanded != null) Expanded(this, e);
            TreeView.OnItemExpanded(e);
        }

        /// <summary>
        /// Raises the <see cref="Collapsing"/> event. 
        /// This method is invoked whenever the C1TreeViewItem is collapsing (IsExpanded is false).
        /// In simple terms, this means the method is invoked whenever the item is about to hide its children.
        /// </summary>
        protected virtual void OnCollapsing(SourcedEventArgs e)
        {
            if (Collapsing != null) Collapsing(this, e);
            TreeView.OnItemCollapsing(e);
        }

        /// <summary>
        /// Raises the <see cref="Collapsed"/> event. 
        /// This method is invoked whenever the C1TreeViewItem is collapsed (IsExpanded is false).
        /// In simple terms, this means the method is invoked whenever the item has collapsed to hide its children.
        /// </summary>
        protected virtual void OnCollapsed(SourcedEventArgs e)
        {
            if (Collapsed != null) Collapsed(this, e);
            TreeView.OnItemCollapsed(e);
        }

        /// <summary>
        /// Raises the <see cref="Click"/> event. 
        /// This method is invoked whenever the C1TreeviewItem is clicked.
        /// </summary>
        protected virtual void OnClick(SourcedEventArgs e)
        {
            if(Click != null) Click(this, e);
            TreeView.OnItemClick(e);
        }

        /// <summary>
        /// Provides notification that an <see cref="C1TreeViewItem"/> is being cleared.
        /// </summary>
        protected internal override void OnItemCleared(ItemPreparedEventArgs e)
        {
            // After the base handling, the tree view is told as well so that tree-level listeners
            // see containers being cleared at any depth.
            base.OnItemCleared(e);
            TreeView.OnItemCleared(e);
        }

        /// <summary>
        /// Provides notification that a <see cref="C1TreeViewItem"/> is being prepared.
        /// </summary>
        protected internal override void OnItemPrepared(ItemPreparedEventArgs e)
        {
            base.OnItemPrepared(e);
            TreeView.OnItemPrepared(e);
        }
        
        /// <summary>
        /// Called from the constructor. Keys are forwarded to the tree view, and a size change
        /// redraws the connector lines. Marking RequestBringIntoView as handled stops WPF's
        /// built-in scrolling so that only ScrollIntoView moves the view.
        /// </summary>
        private void SetCustomDefaultValues()
        {
            this.KeyDown += new KeyEventHandler(OnKeyDown);
            this.SizeChanged += new SizeChangedEventHandler(TreeViewItem_SizeChanged);
            this.RequestBringIntoView += new RequestBringIntoViewEventHandler((s, e) => e.Handled = true);
            this.IsTabStop = true;
        }

        /// <summary>
        /// Handles the SizeChanged event of the TreeViewItem control.
        /// This method invokes LineAdjustment method.
        /// </summary>
        private void TreeViewItem_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            LineAdjustment();
        }

        /// <summary>
        /// Picks the line part for the current Position and sizes its Path to the header's desired
        /// height, using at least 20. For a 30 px header the Normal case draws a vertical line from
        /// y 0 to 30, Last stops it at 15, Root runs it from 30 up to 15, and Exclusive has a
        /// zero-length vertical part. Each case adds a horizontal stub at y 15.
        /// </summary>
        private void LineAdjustment()
        {
            string errors = string.Empty;
            C1TreeViewLine _elementSegmentLine = new C1TreeViewLine();
            Path _elementLine;

            double minPathHeight = 20;

            switch (this.Position)
            {
                case ItemPosition.Exclusive:
                    // If the template has no part with this name the method returns without
                    // drawing. ApplyTemplate is called so that the line's inner Path element
                    // exists before it is read.
                    _elementSegmentLine = GetTemplateChild<C1TreeViewLine>("ExclusiveItemLine", true, ref errors);                    
                    if (_elementSegmentLine == null)
                        return;

                    _elementSegmentLine.ApplyTemplate();
                    _elementLine = _elementSegmentLine._elementLine as Path;

                    if (_elementLine != null)
                    {
                        // The header's desired height sets the line height, so the connector spans
                        // the whole header row. The 20 px floor keeps short or empty headers from
                        // producing a tiny line.
                        _elementLine.Height = _elementSegmentLine.Height = _elementHeader.DesiredSize.Height > minPathHeight ? _elementHeader.DesiredSize.Height : minPathHeight;
                        _elementLine.Data = LineData(0, 0, (_elementLine.Height / 2), (_elementLine.Height / 2));
                    }
                    break;
                case ItemPosition.Root:
                    _elementSegmentLine = GetTemplateChild<C1TreeViewLine>("RootItemLine", true, ref errors);
                    if (_elementSegmentLine == null)
                        return;

                    _elementSegmentLine.ApplyTemplate();
                    _elementLine = _elementSegmentLine._elementLine as Path;

                    if (_elementLine != null)
                    {
                        _elementLine.Height = _elementSegmentLine.Height = _elementHeader.DesiredSize.Height > minPathHeight ? _elementHeader.DesiredSize.Height : minPathHeight;
                        _elementLine.Data = LineData(_elementLine.Height, (_elementLine.Height / 2), (_elementLine.Height / 2), (_elementLine.Height / 2));
                    }
                    break;
                case ItemPosition.Last:
                    _elementSegmentLine = GetTemplateChild<C1TreeViewLine>("LastItemLine", true, ref errors);
                    if (_elementSegmentLine == null)
                        return;

                    _elementSegmentLine.ApplyTemplate();
                    _elementLine = _elementSegmentLine._elementLine as Path;

                    if (_elementLine != null)
                    {
                        _elementLine.Height = _elementSegmentLine.Height = _elementHeader.DesiredSize.Height > minPathHeight ? _elementHeader.DesiredSize.Height : minPathHeight;
                        _elementLine.Data = LineData(0, _elementLine.Height / 2, (_elementLine.Height / 2), (_elementLine.Height / 2));
                    }
                    break;
                default:
                    _elementSegmentLine = GetTemplateChild<C1TreeViewLine>("NormalItemLine", true, ref errors);                    
                    if (_elementSegmentLine == null)
                        return;

                    _elementSegmentLine.ApplyTemplate();
                    _elementLine = _elementSegmentLine._elementLine as Path;

                    if (_elementLine != null)
                    {
                        _elementLine.Height = _elementSegmentLine.Height = _elementHeader.DesiredSize.Height > minPathHeight ? _elementHeader.DesiredSize.Height : minPathHeight;
                        _elementLine.Data = LineData(0, _elementLine.Height, (_elementLine.Height / 2), (_elementLine.Height / 2));
                    }
                    break;
            }

        }

        /// <summary>
        /// Builds up and returns PathGeometry used by the VisualStates.
        /// </summary>
        /// <param name="m1">First coordinate of height in first figure</param>
        /// <param name="p1">Second coordinate of height in first figure</param>
        /// <param name="m2">First coordinate of height in second figure</param>
        /// <param name="p2">Second coordinate of height in second figure</param>
        /// <returns>PathGeometry used by Visual States</returns>
        private PathGeometry LineData(double m1, double p1, double m2, double p2)
        {
            // Builds two open figures in a fixed 15 px wide box. The first is a vertical line at x
            // 6.5 from y m1 to y p1. The second runs from (6.5, m2) to (15, p2), which is
            // horizontal when m2 equals p2, as in every call from LineAdjustment.
            double p1x, m2x, p2x;
            p1x = m2x = 6.5;
            p2x = 15;

            return new PathGeometry()
            {
                Figures = new PathFigureCollection()
                {
                    new PathFigure()
                    {
                        StartPoint = new Point(p1x, m1),
                        Segments = new PathSegmentCollection()                            
                            {
                                new PolyLineSegment()
                                {
                                    Points = new PointCollection(){ new Point(p1x, p1) }
                                }
                            }
                    },
                    new PathFigure()
                    {
                        StartPoint = new Point(m2x, m2),
                        Segments = new PathSegmentCollection()
                        {    
                            new PolyLineSegment()
                            {
                                Points = new PointCollection(){ new Point(p2x, p2) }
                            }
                        }
                    }
                }   
            };
        }

        #region Initializations

        /// <summary>
        /// Runs before the base template is applied. It clears the old header host's content so
        /// that a header that is itself a UI element is free to be placed in the new template's
        /// header part.
        /// </summary>
        private void OnBeforeApplyTemplate()
        {
            if (_elementHeaderPresenter == null && _elementHeader != null)
            {
                _elementHeader.Content = null;
            }
        }

        /// <summary>
        /// Called when the 'Header' property has changed.
        /// </summary>
        /// <param name="oldValue">The old value of the property.</param>
        protected override void OnHeaderChanged(object oldValue)
        {
            base.OnHeaderChanged(oldValue);

            // When there is no header presenter, the header part shows Header directly, so it must
            // be updated by hand here whenever Header changes.
            if (_elementHeaderPresenter == null && _elementHeader != null)
            {
                _elementHeader.Content = Header;
            }
        }

        void InitializeHeaderPart()
        {
            _elementHeader.IsTabStop = false;

            if (_elementHeaderPresenter == null)
            {
                // Assigning a UI element that still belongs to another parent throws
                // InvalidOperationException; the catch detaches it from that parent and assigns it
                // again.
                try
                {
                    _elementHeader.Content = Header;
                }
                catch(InvalidOperationException)
                {
                    FrameworkElement fe = Header as FrameworkElement;
                    if(fe != null)
                    {
                        fe.RemoveFromParent();
                        _elementHeader.Content = Header;
                    }
                }
            }
        }

        /// <summary>
        /// Both toggle states go to OnExpandButtonClick, which reads IsChecked to decide between
        /// Expand and Collapse.
        /// </summary>
        void InitializeExpandButtonPart()
        {
            _elementExpandButton.Checked += (s, e) => { OnExpandButtonClick(); };
            _elementExpandButton.Unchecked += (s, e) => { OnExpandButtonClick(); };
        }

        #endregion

        /// <summary>
        /// Measures the size of the C1TreeViewItem in preparation for arranging its children.
        /// </summary>
        /// <param name="constraint">An upper limit <see cref="Size"/> that should not be exceeded.</param>
        /// <returns>The desired <see cref="Size"/> of the C1TreeViewItem element.</returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // In design mode the deferred IsExpanded/IsSelected handling is replayed on every
            // measure pass, because OnAfterApplyTemplate skips it there.
            if (PlatformIndependent.IsInDesignMode(this))
            {
                InvokeDeferredProperties();
            }

            return base.MeasureOverride(constraint);
        }

        #region Ensure Visible

        /// <summary>
        /// Runs only after OnApplyTemplate has found all parts. It replays state that was set
        /// before loading, shows or hides the expand button, performs a pending EnsureVisible, and
        /// hooks tap and mouse-over on the header container, falling back to the header panel when
        /// the optional container part is absent.
        /// </summary>
        private void OnAfterApplyTemplate()
        {
            if (_templateLoadedProperly)
            {
                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    InvokeDeferredProperties();
                }

                ResetExpandButton();

                if (_ensureVisible)
                {
                    EnsureVisible();
                    _ensureVisible = false;
                }

                var hpc = _elementHeaderPanelContainer ?? _elementHeaderPanel;

                _tapHelper = new C1TapHelper(hpc, false);
                _tapHelper.Tapped += OnTapped;

                // ForceMouseOver follows the pointer over the header area only, not over the child
                // panel, so hovering over child rows does not highlight this item.
                hpc.MouseEnter += (s, e) => { ForceMouseOver =  true; };
                hpc.MouseLeave += (s, e) => { ForceMouseOver = false; };
            }

            // Line states are applied without transitions so that the first display shows the
            // final look at once.
            ChangeVisualStateShowLines(false);
            ChangeVisualStateItemLine(false);

            // Only the custom expand button class has a ShowLines property, so the binding is made
            // only when the template supplies one.
            if(_elementExpandButton != null && _elementExpandButton is C1TreeViewExpandButton)
            {
                C1TreeViewExpandButton TreeViewExpandButton = _elementExpandButton as C1TreeViewExpandButton;
                TreeViewExpandButton.SetBinding(C1TreeViewExpandButton.ShowLinesProperty, this, x => x.ShowLines);
            }
        }
        
        /// <summary>
        /// IsExpanded and IsSelected changes made before the template loaded were ignored by their
        /// handlers because _isLoaded was false. Calling the handlers again here sends the current
        /// true values on to the tree view; false values need no replay.
        /// </summary>
        private void InvokeDeferredProperties()
        {
            if (this.IsExpanded) 
                HandleIsExpandedPropertyChanged();
            
            if (this.IsSelected) 
                HandleIsSelectedPropertyChanged();
            
        }

        /// <summary>
        /// Items that are already C1TreeViewItem objects act as their own containers; any other
        /// data item gets a new C1TreeViewItem from GetContainerForItemOverride.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is C1TreeViewItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new C1TreeViewItem();
        }

        /// <summary>
        /// A removed container must stop being a drag source and must leave the tree view's
        /// selection, so that neither keeps a reference to it.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            TreeView.UnregisterDragSource(element as C1TreeViewItem);
            TreeView.ClearSelection(element);
        }

        /// <summary>
        /// Each child container gets bindings to this item's font, brush and edit template values,
        /// so changing them on a parent flows down level by level. Line settings are bound only
        /// when the container is a tree item.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            C1TreeViewItem itemWrapper = element as C1TreeViewItem;
            TreeView.RegisterDragSource(itemWrapper);

            FrameworkElement fel = element as FrameworkElement;
            if(fel != null)
            {
                fel.SetBinding(C1TreeViewItem.FontFamilyProperty, this, tvi => tvi.FontFamily);
                fel.SetBinding(C1TreeViewItem.FontSizeProperty, this, tvi => tvi.FontSize);
                fel.SetBinding(C1TreeViewItem.FontStretchProperty, this, tvi => tvi.FontStretch);
                fel.SetBinding(C1TreeViewItem.FontStyleProperty, this, tvi => tvi.FontStyle);
                fel.SetBinding(C1TreeViewItem.FontWeightProperty, this, tvi => tvi.FontWeight);
                fel.SetBinding(C1TreeViewItem.ForegroundProperty, this, tvi => tvi.Foreground);
                fel.SetBinding(C1TreeViewItem.SelectedBackgroundProperty, this, tvi => tvi.SelectedBackground);
                fel.SetBinding(C1TreeViewItem.MouseOverBrushProperty, this, tvi => tvi.MouseOverBrush);

                fel.SetBinding(C1TreeViewItem.EditTemplateProperty, this, tv => tv.EditTemplate);

                C1TreeViewItem treeViewItem = (fel as C1TreeViewItem);
                if (treeViewItem != null)
                {
                    treeViewItem.SetBinding(C1TreeViewItem.ShowLinesProperty, this, x => x.ShowLines);

                    treeViewItem.SetBinding(C1TreeViewItem.LineStrokeProperty, this, x => x.LineStroke);
                    treeViewItem.SetBinding(C1TreeViewItem.LineThicknessProperty, this, x => x.LineThickness);
                    treeViewItem.SetBinding(C1TreeViewItem.LineDashArrayProperty, this, x => x.LineDashArray);
                    
                    // The prepared item becomes Last when it is the final entry in Items. The
                    // entry before it is set back to Normal; for example, with Items A, B, C,
                    // preparing C makes C Last and B Normal.
                    treeViewItem.Position = (Items[Items.Count - 1] == item ? ItemPosition.Last : ItemPosition.Normal);
                    if(treeViewItem.Position == ItemPosition.Last && Items.Count > 1)
                    {
                        TreeViewItemFromIndex(Items.Count - 2).Position = ItemPosition.Normal;
                    }
                }
            }
        }
        #endregion



        #region Events
        /// <summary>
        /// Called from both the Checked and Unchecked handlers. Setting IsExpanded to the value it
        /// already has raises no property change, so this does not loop when the button is synced
        /// from HandleIsExpandedPropertyChanged.
        /// </summary>
        protected virtual void OnExpandButtonClick()
        {
            if (_elementExpandButton.IsChecked == true)
                Expand();
            else
                Collapse();
        }
        /// <summary>
        /// Selection is updated through the tree view before Click is raised, so Click handlers
        /// already see the new selection. Expansion toggles only when the tree view's ExpandOnClick
        /// is set.
        /// </summary>
        protected internal virtual void OnTapped(object sender, C1TappedEventArgs e)
        {
            this.TryCaptureMouse();
            TreeView.HandleSelectionChange(this);

            SourcedEventArgs args = new SourcedEventArgs();
            args.Source = this;
            OnClick(args);

            if (this.TreeView.ExpandOnClick)
            {
                IsExpanded = !IsExpanded;
            }
        }

        /// <summary>
        /// Key handling lives in the tree view; the raw event is wrapped in C1KeyEventArgs and
        /// passed on.
        /// </summary>
        protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            TreeView.OnKeyDown(new C1KeyEventArgs(e));
        }

        #endregion Events

        /// <summary>
        /// Attached only while editing. The edit is committed, never cancelled, when the newly
        /// focused element is neither this item nor inside it. If no element has focus, editing
        /// goes on.
        /// </summary>
        private void C1TreeViewItem_LostFocus(object sender, RoutedEventArgs e)
        {
            // Finds the focused element of the active window; with no active window
            // focus has left the application, so the edit is finished.
            var activeWindow = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
            if (activeWindow == null)
            {
                FinishEditing(false);
                return;
            }
            var focusedElement = activeWindow.GetValue(FocusManager.FocusedElementProperty) as FrameworkElement;

            // GetAllParents is used so that focus moving to a control inside the editor, which is
            // a descendant of this item, does not end the edit.
            if (focusedElement != null && focusedElement != (FrameworkElement)this && !(focusedElement).GetAllParents().Contains((FrameworkElement)this))
            {
                FinishEditing(false);
            }
        }

        #region Collection Handling


        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {                                    
            
            // After a removal the last remaining child may have changed, so every child's Position
            // is worked out again. For example, with A, B, C and C removed, B becomes Last and A
            // stays Normal.
            if(e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                for(int i = 0; i < (this as C1HierarchicalPresenter).Items.Count; i++)
                {
                    C1TreeViewItem item = this.TreeViewItemFromIndex(i);

                    if(item != null)
                    {
                        item.Position = (i == (this as C1HierarchicalPresenter).Items.Count - 1 ? ItemPosition.Last : ItemPosition.Normal);
                    }
                }
            }
            
            base.OnItemsChanged(e);

            // The expand button is shown only while there are children, so every change to the
            // collection has to recheck it.
            ResetExpandButton();

            // Added items that are presenters are joined to this item as their parent, so that
            // ParentPresenter and the TreeView lookup work for them.
            if (e.NewItems != null)
            {
                foreach(var item in e.NewItems)
                {                    
                    var presenter = item as C1HierarchicalPresenter;
                    if (presenter != null)
                    {
                        presenter.InitializePresenter(null, this);
                    }
                }
            }

            // A Reset replaces the whole collection, so any selection that pointed at the old
            // children is cleared. This only happens once the template has loaded.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset && _isLoaded)
                TreeView.ClearSelection();
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Ensures the item is currently visible in the treeview or, if it is not visible, scrolls the treeview to make it visible.
        /// </summary>
        public void EnsureVisible()
        {
            // Before loading there are no bounds to scroll to, so the request is stored and
            // OnAfterApplyTemplate runs it.
            if (_isLoaded)
            {
                ScrollIntoView(TreeView.ScrollViewer, Bounds);
                // Focus is set after the dispatcher has handled the work already queued. The
                // header part gets it first, and the item itself gets it if the header cannot take
                // focus.
                PlatformIndependent.BeginInvoke(this.Dispatcher, () =>
                    {

                        if (!_elementHeader.Focus())
                            this.Focus();

                    });
                
            }
            else
            {
                _ensureVisible = true;
            }
        }

        /// <summary>
        /// Scrolls the least distance that brings rectangle r into view. For example, with
        /// VerticalOffset 0, ViewportHeight 100 and r from 150 to 170, the offset becomes 70 so the
        /// item's bottom meets the viewport bottom. Horizontal scrolling happens only in
        /// AutoScrollMode.Both.
        /// </summary>
        private void ScrollIntoView(ScrollViewer sv, Rect r)
        {
            if(TreeView.AutoScrollMode == AutoScrollMode.Both)
            {
                if (sv.HorizontalOffset > r.Left)
                {
                    sv.ScrollToHorizontalOffset(r.Left);
                }
                else if (sv.HorizontalOffset < r.Right - sv.ViewportWidth)
                {
                    // Right-edge alignment is used only when the item is narrower than the
                    // viewport; a wider item would otherwise lose its left edge.
                    if(sv.ViewportWidth > r.Width)
                        sv.ScrollToHorizontalOffset(r.Right - sv.ViewportWidth);
                }
            }

            if (TreeView.AutoScrollMode == AutoScrollMode.Both || TreeView.AutoScrollMode == AutoScrollMode.Vertical)
            {
                if (sv.VerticalOffset > r.Top)
                {
                    sv.ScrollToVerticalOffset(r.Top);
                }
                else if (sv.VerticalOffset < r.Bottom - sv.ViewportHeight)
                {
                    sv.ScrollToVerticalOffset(r.Bottom - sv.ViewportHeight);
                }
            }
        }

        /// <summary>
        /// Collapses this node.
        /// </summary>
        public void Collapse()
        {
            IsExpanded = false;
        }

        /// <summary>
        /// Expands this node.
        /// </summary>
        public void Expand()
        {
            IsExpanded = true;
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Does nothing until the template has loaded; InvokeDeferredProperties calls it again
        /// later. The order is: raise Expanding or Collapsing, sync the toggle button, move
        /// selection up if needed, register the state with the tree view, then raise Expanded or
        /// Collapsed.
        /// </summary>
        private void HandleIsExpandedPropertyChanged()
        {
            if (_isLoaded)
            {
                SourcedEventArgs args = new SourcedEventArgs();
                args.Source = this;

                if (this.IsExpanded)
                    OnExpanding(args);
                else
                    OnCollapsing(args);

                C1TreeView tv = TreeView;
                // The toggle's IsChecked is synced here because IsExpanded can change in code, not
                // only by clicking the button.
                _elementExpandButton.IsChecked = IsExpanded;

                if (!IsExpanded)
                {
                    // When collapsing hides the selected item, the selection moves to this item,
                    // so a hidden node never stays selected.
                    if (tv.SelectedItem != null && IsAncestorOf(tv.SelectedItem))
                    {
                        this.IsSelected = true;
                    }
                }

                if (this.IsExpanded)
                {
                    tv.RegisterExpandedItem(this);
                    OnExpanded(args);
                }
                else
                {
                    tv.UnRegisterExpandedItem(this);
                    OnCollapsed(args);
                }
            }
        }

        
        /// <summary>
        /// Like the expand handler, this is skipped before loading and replayed by
        /// InvokeDeferredProperties; the tree view then decides how the rest of the selection
        /// changes.
        /// </summary>
        private void HandleIsSelectedPropertyChanged()
        {
            if (_isLoaded)
            {
                TreeView.HandleSelectionChange(this, this.IsSelected);
            }
        }

        /// <summary>
        /// Position and size of this item's header panel, taken relative to the container of the
        /// tree view's first top-level item, so all items are measured from the same origin. Before
        /// loading it returns an empty rectangle.
        /// </summary>
        internal Rect Bounds
        {
            get
            {
                if (_isLoaded)
                {
                    FrameworkElement c = TreeView.GetContainer(TreeView.Items[0]);
                    Point p = _elementHeaderPanel.C1TransformToVisual(c).Transform(new Point(0, 0));
                    Rect r = new Rect(p.X, p.Y, _elementHeaderPanel.ActualWidth, _elementHeaderPanel.ActualHeight);
                    return r;
                }
                else
                {
                    return new Rect();
                }
            }
        }

        /// <summary>
        /// Hides the expand button when there are no children, so leaf nodes show no toggle.
        /// </summary>
        private void ResetExpandButton()
        {
            if (_elementExpandButton != null)
            {
                bool hasItems = Items != null && Items.Count > 0;
                _elementExpandButton.Visibility = hasItems ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Swaps the header for the editor part, with the same header object as its content. The
        /// edit begins on the parent's editable collection view unless that view is already editing
        /// this header; otherwise it begins on the header itself when it is an IEditableObject.
        /// Does nothing when the template has no editor part.
        /// </summary>
        internal void StartEditing()
        {
            if (_elementHeaderEditor != null)
            {
                object header = Header;

                _elementHeaderEditor.Content = header;
                _elementHeaderEditor.Visibility = Visibility.Visible;
                _elementHeader.Visibility = Visibility.Collapsed;

                var pi = ParentPresenter.ItemsSource as IEditableCollectionView;
                var ie = header as IEditableObject;

                if (pi != null && pi.CurrentEditItem != header)
                    pi.EditItem(header);
                else if (ie != null)
                    ie.BeginEdit();

                LostFocus += C1TreeViewItem_LostFocus;
                // The editor's controls are focused through the dispatcher, after the work already
                // queued, so that its content has a chance to be built first.
                PlatformIndependent.BeginInvoke(Dispatcher, ActivateEditor);

                _isEditing = true;
            }
        }

        /// <summary>
        /// The LostFocus handler is always detached first, so that focus leaving after the edit
        /// does not call this again. Cancel rolls back through the collection view only when it is
        /// editing this header and allows cancelling; otherwise it falls back to IEditableObject.
        /// Commit follows the same order.
        /// </summary>
        internal void FinishEditing(bool cancel)
        {
            LostFocus -= C1TreeViewItem_LostFocus;

            if (_elementHeaderEditor != null && _isEditing)
            {
                object header = Header;

                var pi = ParentPresenter.ItemsSource as IEditableCollectionView;
                var ie = header as IEditableObject;

                if (cancel)
                {
                    if (pi != null && pi.CurrentEditItem == header && pi.CanCancelEdit)
                        pi.CancelEdit();
                    else if (ie != null)
                        ie.CancelEdit();
                }
                else
                {
                    if (pi != null && pi.CurrentEditItem == header)
                        pi.CommitEdit();
                    else if (ie != null)
                        ie.EndEdit();
                }

                _elementHeader.Visibility = Visibility.Visible;
                _elementHeaderEditor.Visibility = Visibility.Collapsed;
                _isEditing = false;
            }
        }

        /// <summary>
        /// Focuses the first Control in the editor's visual tree and selects all text in the first
        /// TextBox, so typing replaces the old header text.
        /// </summary>
        private void ActivateEditor()
        {
            if (_elementHeaderEditor != null)
            {
                Control control = GetChildrenOfType<Control>(_elementHeaderEditor).FirstOrDefault();
                if (control != null)
                {
                    control.Focus();
                  
                    var tb = GetChildrenOfType<TextBox>(_elementHeaderEditor).FirstOrDefault();
                    if (tb != null)
                    {
                        tb.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// Walks the visual tree lazily, depth-first, each node before its descendants, and yields
        /// every match under e but not e itself. A null e yields nothing.
        /// </summary>
        private IEnumerable<T> GetChildrenOfType<T>(DependencyObject e) where T : DependencyObject
        {
            if (e == null)
                yield break;

            int count = VisualTreeHelper.GetChildrenCount(e);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(e, i);
                if (child != null && child is T)
                {
                    yield return (T)child;
                }

                foreach (var ch in GetChildrenOfType<T>(child))
                {
                    yield return ch;
                }
            }
        }

        #endregion Private Members

        #region Public properties

        /// <summary>
        /// Gets the index of the current C1TreeViewItem (relative to the immediate parent C1TreeViewItem).
        /// </summary>
        public int Index
        {
            get
            {
                // The position of this item in the list returned by GetParentContainers;
                // GetNextNode and GetPrevNode use it to find siblings.
                return GetParentContainers<C1TreeViewItem>().IndexOf(this);
            }
        }
        
        /// <summary>
        /// Returns the next item in pre-order. It first tries the first child: always when visible
        /// is false, and only when expanded when visible is true. Then it tries the next sibling,
        /// and then the next sibling of the nearest ancestor that has one. It returns null after
        /// the last item.
        /// </summary>
        private C1TreeViewItem GetNextNode(bool visible)
        {
            C1TreeViewItem NextNode = null;
            
            //If this item has expanded child items, return the first of them
            if (!visible || IsExpanded)
            {
                if (Items.Count > 0)
                {
                    NextNode = (C1TreeViewItem)GetContainer(Items[0]);
                    // A disabled candidate is always skipped; an enabled but hidden one is skipped
                    // only when visible is true. A skipped candidate is replaced by its own next
                    // node, found by recursion.
                    return !(NextNode != null && (!NextNode.IsEnabled || NextNode.Visibility != Visibility.Visible) && (!NextNode.IsEnabled || visible)) ? NextNode : NextNode.GetNextNode(visible);
                }
            }

            //If this item has no expanded child items, return the next sibling
            IList parentCol = ParentCollection;
            int index = Index + 1;
            if (index < parentCol.Count)
            {
                NextNode = (C1TreeViewItem)ParentPresenter.GetContainer(parentCol[index]);
                return !(NextNode != null && (!NextNode.IsEnabled || NextNode.Visibility != Visibility.Visible) && (!NextNode.IsEnabled || visible)) ? NextNode : NextNode.GetNextNode(visible);
            }

            //Walk up and find the next parent
            for (C1TreeViewItem nextParent = ParentItem; nextParent != null; nextParent = nextParent.ParentItem)
            {
                parentCol = nextParent.ParentCollection;
                index = nextParent.Index + 1;
                if (index < parentCol.Count)
                {
                    NextNode = (C1TreeViewItem)nextParent.ParentPresenter.GetContainer(parentCol[index]);
                    return !(NextNode != null && (!NextNode.IsEnabled || NextNode.Visibility != Visibility.Visible) && (!NextNode.IsEnabled || visible)) ? NextNode : NextNode.GetNextNode(visible);
                }
            }

            //Nothing found, we're done
            return null;
        }
        
        /// <summary>
        /// Returns the previous item in pre-order: the parent for a first child, or else the
        /// deepest last descendant of the previous sibling. In visible mode that descent only goes
        /// through expanded items. At the first top-level item this gives null.
        /// </summary>
        private C1TreeViewItem GetPrevNode(bool visible)
        {
            C1TreeViewItem PrevNode = null;
            int index = Index;
            
            //If item is the first in line, return the parent
            if (!(index > 0))
            {
                PrevNode = ParentItem;
                // Uses the same skip rule as GetNextNode: disabled items are always passed over,
                // and hidden ones only in visible mode, by stepping back again from them.
                return !(PrevNode != null && (!PrevNode.IsEnabled || PrevNode.Visibility != Visibility.Visible) && (!PrevNode.IsEnabled || visible)) ? PrevNode : PrevNode.GetPrevNode(visible);
            }

            //Find the previous item than this in the treeview (pre-order)
            PrevNode = (C1TreeViewItem)ParentPresenter.GetContainer(ParentCollection[index - 1]);
            if (!visible || PrevNode.IsExpanded)
            {
                if (PrevNode.Items.Count > 0)
                {
                    // Walks forward from the previous sibling's first child until it reaches this
                    // item; the last node visited before this one is the deepest last descendant.
                    // For example, with children X, Y and Y's child Z, the walk visits X, Y and Z
                    // and stops at Z.
                    for (C1TreeViewItem c2 = (C1TreeViewItem)PrevNode.GetContainer(PrevNode.Items[0]); c2 != this; c2 = c2.GetNextNode(visible))
                    {
                        PrevNode = c2;
                        if (PrevNode == null)
                        {
                            break;
                        }
                    }
                }
            }
            return !(PrevNode != null && (!PrevNode.IsEnabled || PrevNode.Visibility != Visibility.Visible) && (!PrevNode.IsEnabled || visible)) ? PrevNode : PrevNode.GetPrevNode(visible);            
        }

        /// <summary>
        /// Gets the next node in the TreeView (only if it's at same hierarchical level, or its visible parents).
        /// </summary>
        public C1TreeViewItem NextNode
        {
            get
            {
                return GetNextNode(false);
            }
        }

        /// <summary>
        /// Gets the next visible node in the TreeView (only if it's at same hierarchical level, or its visible parents).
        /// </summary>
        public C1TreeViewItem NextVisibleNode
        {
            get
            {
                return GetNextNode(true);
            }
        }

        /// <summary>
        /// Gets the previous node in the TreeView (only if it's at same hierarchical level, or its visible parents).
        /// </summary>
        public C1TreeViewItem PrevNode
        {
            get
            {
                return GetPrevNode(false);
            }
        }

        /// <summary>
        /// Gets the previous visible node in the TreeView (only if it's at same hierarchical level, or its visible parents).
        /// </summary>
        public C1TreeViewItem PrevVisibleNode
        {
            get
            {
                return GetPrevNode(true);
            }
        }

        /// <summary>
        /// Gets the first child C1TreeViewItem.
        /// </summary>
        public C1TreeViewItem FirstNode
        {
            get
            {
                // Returns null when there are no children; a child whose container has not been
                // generated also yields null.
                return Items.Count > 0 ? (C1TreeViewItem)GetContainer(Items[0]) : null;
            }
        }

        /// <summary>
        /// Gets the last child C1TreeViewItem .
        /// </summary>
        public C1TreeViewItem LastNode
        {
            get
            {
                return Items.Count > 0 ? (C1TreeViewItem)GetContainer(Items[Items.Count - 1]) : null;
            }
        }

        /// <summary>
        /// An item that is already a container is returned as is; a data item is mapped to its
        /// generated container, which may be null if none has been created.
        /// </summary>
        private C1TreeViewItem TreeViewItemFromItem(object item)
        {
            C1TreeViewItem tvi = item as C1TreeViewItem;
            if (tvi != null)
                return tvi;

            return (C1TreeViewItem)ItemContainerGenerator.ContainerFromItem(item);
        }

        /// <summary>
        /// Out-of-range indexes give null instead of throwing, so callers such as the Position
        /// updates can probe neighbours freely.
        /// </summary>
        private C1TreeViewItem TreeViewItemFromIndex(int index)
        {
            if (index >= Items.Count || index < 0)
                return null;

            return TreeViewItemFromItem(Items[index]);
        }

        /// <summary>
        /// Looks for the container among Items first, for items that are their own containers, and
        /// then asks the generator for data-bound items; it gives -1 for null.
        /// </summary>
        private int IndexFromTreeViewItem(C1TreeViewItem item)
        {
            if (item == null)
                return -1;

            int index = Items.IndexOf(item);

            if (index != -1)
                return index;

            return ItemContainerGenerator.IndexFromContainer(item);
        }        
        #endregion

        #region Properties

        internal bool ShowLines
        {
            get { return (bool)GetValue(ShowLinesProperty); }
            set { SetValue(ShowLinesProperty, value); }            
        }

        /// <summary>
        /// The registered change callbacks are static, so they cast the sender and forward to the
        /// instance visual state methods, using transitions.
        /// </summary>
        static void ShowLinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            C1TreeViewItem tvi = d as C1TreeViewItem;
            tvi.ChangeVisualStateShowLines(true);
        }

        internal ItemPosition Position
        {
            get { return (ItemPosition)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        static void IsLastItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            C1TreeViewItem tvi = d as C1TreeViewItem;
            tvi.ChangeVisualStateItemLine(true);
        }

        /// <summary>
        /// Changes VisualStates of C1TreeViewItem.
        /// </summary>
        protected void ChangeVisualStateShowLines(bool useTransitions)
        {
            if (ShowLines)
            {
                VisualStateHelper.GoToState(this, "ShowLines", useTransitions);
            }
            else
            {
                VisualStateHelper.GoToState(this, "HideLines", useTransitions);
            }
        }

        /// <summary>
        /// Changes VisualStates of C1TreeViewItem.
        /// </summary>
        protected void ChangeVisualStateItemLine(bool useTransitions)
        {
            // Each Position maps to one visual state; any other value, including Normal, uses
            // ShowNormalItemLine. The template's states show the matching line element that
            // LineAdjustment sizes.
            switch (Position)
            {
                case ItemPosition.Exclusive:
                    VisualStateHelper.GoToState(this, "ShowExclusiveItemLine", useTransitions);
                    break;

                case ItemPosition.Root:
                    VisualStateHelper.GoToState(this, "ShowRootItemLine", useTransitions);
                    break;

                case ItemPosition.Last:
                    VisualStateHelper.GoToState(this, "ShowLastItemLine", useTransitions);
                    break;

                default:
                    VisualStateHelper.GoToState(this, "ShowNormalItemLine", useTransitions);
                    break;
            }
        }

        /// <summary>
        /// Changes VisualStates of C1TreeViewItem.
        /// </summary>
        protected void ChangeVisualStateExpandedStates(bool useTransitions)
        {
            // The two checks are exclusive, so exactly one of Collapsed or Expanded is entered.
            if (!IsExpanded)
            {
                VisualStateHelper.GoToState(this, "Collapsed", useTransitions);
            }
            if (IsExpanded)
            {
                VisualStateHelper.GoToState(this, "Expanded", useTransitions);
            }
        }

        /// <summary>
        /// Changes VisualStates of C1TreeViewItem.
        /// </summary>
        protected void ChangeVisualStateSelection(bool useTransitions)
        {
            if (!IsSelected)
            {
                VisualStateHelper.GoToState(this, "Unselected", useTransitions);
            }
            if (IsSelected)
            {
                VisualStateHelper.GoToState(this, "Selected", useTransitions);
            }
        }

        #endregion Properties

        #region Public properties

        /// <summary>
        /// Gets or sets the text alignment of the C1TreeViewItem.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text decorations for the C1TreeViewItem.
        /// </summary>
        public TextDecorationCollection TextDecorations
        {
            get { return (TextDecorationCollection)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text wrapping for the C1TreeViewItem.
        /// </summary>
        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the C1TreeViewItem is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Handles selection first and then updates the Selected/Unselected visual state with
        /// transitions.
        /// </summary>
        static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeViewItem = d as C1TreeViewItem;
            Debug.Assert(treeViewItem != null);

            bool oldValue = (bool)e.OldValue;
            treeViewItem.OnIsSelectedChanged(oldValue);
            treeViewItem.ChangeVisualStateSelection(true);
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the C1TreeViewItem is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// Events and tree view bookkeeping run before the Expanded/Collapsed visual state is
        /// entered.
        /// </summary>
        static void OnIsExpandedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeViewItem = d as C1TreeViewItem;
            Debug.Assert(treeViewItem != null);

            bool oldValue = (bool)e.OldValue;
            treeViewItem.OnIsExpandedChanged(oldValue);
            treeViewItem.ChangeVisualStateExpandedStates(true);
        }

        /// <summary>
        /// Gets or sets the DataTemplate used to display the content of the edit box.
        /// </summary>
        public DataTemplate EditTemplate
        {
            get { return (DataTemplate)GetValue(EditTemplateProperty); }
            set { SetValue(EditTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the line thickness.
        /// </summary>
        public double LineThickness
        {
            get { return (double)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the line stroke.
        /// </summary>
        public Brush LineStroke
        {
            get { return (Brush)GetValue(LineStrokeProperty); }
            set { SetValue(LineStrokeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the line dash array.
        /// </summary>
        public DoubleCollection LineDashArray
        {
            get { return (DoubleCollection)GetValue(LineDashArrayProperty); }
            set { SetValue(LineDashArrayProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Brush for the row when mouse is over it and it is NOT selected.
        /// </summary>
        public Brush MouseOverBrush
        {
            get { return (Brush)GetValue(MouseOverBrushProperty); }
            set { SetValue(MouseOverBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Brush for the selected row.
        /// </summary>
        public Brush SelectedBackground
        {
            get { return (Brush)GetValue(SelectedBackgroundProperty); }
            set { SetValue(SelectedBackgroundProperty, value); }
        }
        #endregion

        #region TreeViewItem Class
        
        /// <summary>
        /// Initializes a new instance of the <see cref="C1TreeViewItem"/> class.
        /// </summary>
        public C1TreeViewItem()
        {
            // Stays false until OnApplyTemplate finds every part.
            _templateLoadedProperly = false;

            this.DefaultStyleKey = typeof(C1TreeViewItem);

            // Visual states are applied again on Loaded without transitions, so an item that was
            // expanded or selected before loading shows that state at once.
            this.Loaded += (param0, param1) =>
                    {
                        ChangeVisualStateExpandedStates(false);
                        ChangeVisualStateSelection(false);
                    };

            this.SetCustomDefaultValues();
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call ApplyTemplate. In simplest terms, this means the method is called just before a UI element displays in an application.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Must run before base.OnApplyTemplate so that the old header host lets go of the
            // header before the new template tries to place it.
            this.OnBeforeApplyTemplate();

            string errors = string.Empty;

            base.OnApplyTemplate();

            // Set before the parts are read and reset below if any are missing.
            _isLoaded = true;

            _elementHeaderPanel = GetTemplateChild<Grid>(HeaderPanelElementName, true, ref errors);
            _elementHeader = GetTemplateChild<ContentControl>(HeaderElementName, true, ref errors);                        
            if (_elementHeader != null) InitializeHeaderPart();

            _elementExpandButton = GetTemplateChild<ToggleButton>(ExpandButtonElementName, true, ref errors);            
            if (_elementExpandButton != null) InitializeExpandButtonPart();

            _elementChildrenPanel = GetTemplateChild<ItemsPresenter>(ChildrenPanelElementName, true, ref errors);

            // HeaderPanelContainer and HeaderEditor are optional: without the container, tap and
            // hover use the header panel, and without the editor, StartEditing does nothing.
            _elementHeaderPanelContainer = GetTemplateChild<Grid>(HeaderPanelContainerElementName, false, ref errors);
            _elementHeaderEditor = GetTemplateChild<ContentControl>(HeaderEditorElementName, false, ref errors);

            // Any error text means the template is unusable. Both flags are reset so that no other
            // logic runs; outside design mode a non-null template with missing parts throws. In
            // design mode the method just returns so the designer keeps working.
            if (!string.IsNullOrEmpty(errors))
            {
                _templateLoadedProperly = false;
                _isLoaded = false;


                if (this.Template != null)
                {
                    if (!PlatformIndependent.IsInDesignMode(this))
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1TreeViewItem.\nDetails: {0}", errors));
                    }
                }

                return;
            }



            // The expand and selection states are set without transitions before
            // OnAfterApplyTemplate replays any deferred handlers.
            _templateLoadedProperly = true;
            ChangeVisualStateExpandedStates(false);
            ChangeVisualStateSelection(false);

            this.OnAfterApplyTemplate();
        }

        #region TryGetTemplatePart

        /// <summary>
        /// Fetches a named part and passes it to ApplyTemplateHelper.VerifyTemplateChild with the
        /// expected type and whether it is required. Errors build up in errors, and the result is
        /// null when the part is missing or of the wrong type.
        /// </summary>
        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            DependencyObject obj = base.GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, obj, required, ref errors);
            return obj as T;
        }

        /// <summary>
        /// Same check as GetTemplateChild but for an entry in root's resource dictionary, labelled
        /// as a resource in any error text.
        /// </summary>
        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            var obj = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, obj, required, ref errors);
            return obj as T;
        }

        /// <summary>
        /// Shortcut for the generic resource lookup with Storyboard as the expected type.
        /// </summary>
        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }

        #endregion

        #endregion TreeViewItem Class
    }
}
