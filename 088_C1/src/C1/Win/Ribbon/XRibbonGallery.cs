using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// IsGalleryMode records which of the two arrangements is currently built into Children, and
	/// most sizing, scrolling and layout code branches on it first.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	internal class XRibbonGallery : XRibbonDropDownBase
	{
		/// <summary>
		/// Root of the strip arrangement: the buttons column is docked on the right and
		/// _scrollPanel fills the rest.
		/// </summary>
		private DockPanel _panel;
		private ColumnPanel _scrollPanel;
		/// <summary>
		/// In strip mode this column stacks _vertScroll above CheckButton, which then acts as the
		/// drop-down button.
		/// </summary>
		private ColumnPanel _buttonsPanel;
		private ScrollBarElement _vertScroll;
		/// <summary>
		/// Viewport for _innards while the popup is closed; its ScrollPosition.Y is zero or
		/// negative and is kept equal to -_vertScroll.Value.
		/// </summary>
		private ScrollablePanel _innerScroll;
		/// <summary>
		/// Backing field of IsFocusable2; ApplySizing keeps the compact button when this is
		/// positive and the sizing includes MediumToCG.
		/// </summary>
		private int _columnsSpecified;

		/// <summary>
		/// The _full* panels are created by SetFullMode, SetFullExtMode or SetStatusMode and stay
		/// null until one of them has run, so code that styles them only runs on the host branches
		/// that built them first.
		/// </summary>
		private DockPanel _fullPanel;
		private RowPanel _fullLabelPanel;
		private RowPanel _fullDescRowPanel;
		private ParagraphElement _fullDescElement;
		private RowPanel _fullArrowPanel;
		private IconElementWithStates _icon;
		private RibbonTextElement _textButton;
		private TextElement _label;
		private ImageElement _arrow;
		/// <summary>
		/// Holds _label and _arrow; it is the third child of CheckButton in the compact
		/// arrangement.
		/// </summary>
		private RowPanel _smallArrowPanel;

		private TextImageRelation _textImgRelation;
		private bool _wrapText;
		private GalleryDropDownPane _pane;
		/// <summary>
		/// Current selection; it is shown as toggled only while its parent is _innards.
		/// </summary>
		private XRibbonGalleryItem _selectedItem;
		/// <summary>
		/// Last item reported through RaiseHighlightedItemChanged, kept so the same item is not
		/// reported twice in a row.
		/// </summary>
		private GalleryItemModel _hoveredItem;
		/// <summary>
		/// Saved by HookupDropDown together with _savedScrollPosition; OnItemAdded and
		/// OnItemRemoved use them to put the strip back where it was.
		/// </summary>
		private XRibbonGalleryItem _savedSelectedItem;
		private GalleryItemsPanel _innards;
		private bool _isHighlighted;
		private RibbonControlHost2 _galleryControl;
		/// <summary>
		/// Set by EndClose and cleared by the next Render, which then tries to give focus back to
		/// FocusedObject.
		/// </summary>
		private bool _restoreFocus;
		private bool _keepsPosition;
		private bool _filtersByGroup;
		private object _focusedObject;
		private RowPanel _fullIconPanel;
		/// <summary>
		/// Item size and spacing are held in logical units and scaled with LogicalToDeviceUnits
		/// wherever they are applied.
		/// </summary>
		private Size _itemSize = RibbonConst.DefaultItemSize;
		private Size _itemSpacing = RibbonConst.EmptyImageSize;
		/// <summary>
		/// _bounceColumns is the column count requested through DefaultVisibleItems; _innerColumns
		/// is the count currently applied, which NotifyOpened resets to the requested one.
		/// </summary>
		private int _bounceColumns = 3;
		private int _innerColumns = 3;
		/// <summary>
		/// Last description text put into _fullDescElement, so the paragraph is only rebuilt when
		/// the text changes.
		/// </summary>
		private string _fullDescCache = string.Empty;
		private string _plainText = string.Empty;
		private Point _savedScrollPosition = Point.Empty;
		private bool _showExpanded = true;
		private string _selectedGroupName = string.Empty;
		/// <summary>
		/// Hosted control size recorded by BeginOpen and restored by EndClose; stays empty when no
		/// hosted panel exists.
		/// </summary>
		private Size _priorPanelSize = Size.Empty;
		private int _maxPopupHeight = 420;
		private bool _isGalleryMode = true;
		/// <summary>
		/// Starts true so the first strip-mode Layout rebuilds the items and scrolls the selection
		/// into view.
		/// </summary>
		private bool _needsRelayout = true;

		/// <summary>
		/// Creates the zoom popup for this gallery and marks the element as allowed to drop down.
		/// </summary>
		internal XRibbonGallery( IRibbonItem ribbonItem )
			: base( ribbonItem )
		{
			ZoomForm = new ZoomGalleryItemPopup( this );
			IsDropDownAllowed = true;
			SetSuppressed( true, false );
		}

		/// <summary>
		/// _innards is created before base.Initialize and before anything else, since IsDisplayed,
		/// NotifyReleased and the style and layout code all dereference it.
		/// </summary>
		protected override void Initialize()
		{
			_innards = new GalleryItemsPanel( this );

			base.Initialize();

			( ( IToolTipHost )CheckButton ).ToolTipShowing2 += OnElementToolTipShowing;

			_panel = new DockPanel();
			_buttonsPanel = new ColumnPanel();

			// The strip's scroll bar; its value is the downward scroll offset in device pixels,
			// with Minimum and Maximum set by UpdateScrollProps.
			_vertScroll = new ScrollBarElement();
			_vertScroll.Orientation = Orientation.Vertical;
			ToolTipLineButton lineUp = new ToolTipLineButton();
			lineUp.ToolTipShowing2 += OnElementToolTipShowing;
			// Puts buttons that forward tooltip requests to OnElementToolTipShowing into the
			// scroll bar's children at index 0 and index 4, for the up and down ends.
			_vertScroll.Children[0] = lineUp;
			ToolTipLineButton lineDown = new ToolTipLineButton();
			lineDown.ToolTipShowing2 += OnElementToolTipShowing;
			_vertScroll.Children[4] = lineDown;
			// With the thumb and page buttons hidden, the bar is only two line buttons; each click
			// moves by SmallChange, which UpdateScrollProps sets to one row of items.
			_vertScroll.Thumb.Visible = false;
			_vertScroll.PageDownButton.Visible = false;
			_vertScroll.PageUpButton.Visible = false;
			// 21 is in logical pixels; RescaleConstantsForDpi recomputes it with
			// LogicalToDeviceUnits when the DPI changes.
			_vertScroll.ButtonSize = 21;
			_vertScroll.ValueChanged += OnVertScrollValueChanged;

			_panel.AddChild( _buttonsPanel, DockStyle.Right );

			// The wheel is switched off for the strip, so in the ribbon it scrolls only through
			// the line buttons.
			_innerScroll = new NoWheelScrollablePanel();
			_innerScroll.ContentElement = _innards;
			_innerScroll.SmoothScrolling = true;

			_scrollPanel = new ColumnPanel();
			_scrollPanel.Style = new Style();
			// Padding set here is not DPI-scaled; RescaleConstantsForDpi replaces it with a scaled
			// copy.
			_scrollPanel.Style.Padding = new Thickness( 2, 2, 1, 0 );
			_scrollPanel.Children.Add( _innerScroll );
			_panel.AddChild( _scrollPanel, DockStyle.Fill );

			// Icon starts hidden; UpdateIconVisibility shows it only for a custom image or when
			// the element sits in an extra owner.
			_icon = new IconElementWithStates( RibbonItem );
			_icon.Visible = false;
			_textButton = new RibbonTextElement( null );
			_arrow = new ImageElement();
			_label = new TextElement();

			_smallArrowPanel = new RowPanel();
			_smallArrowPanel.Children.Add( _label );
			_smallArrowPanel.Children.Add( _arrow );

			// Starts in the compact arrangement; because _isGalleryMode starts true, this call
			// sets it false, and ApplySizing later compares it against its own choice to decide
			// whether to rebuild.
			ConfigureLayout( false );
		}

		public ZoomGalleryItemPopup ZoomForm
		{
			get;
		}

		internal override void Dispose()
		{
			base.Dispose();
		}

		public override bool CanBeAddedToQat
		{
			get { return true; }
		}

		internal override bool IsContextMenuHost
		{
			get { return true; }
		}

		/// <summary>
		/// IsImageHidden is set by SetFullExtMode and IsTextWrapped by SetFullMode, so this is true
		/// in either of the menu-style arrangements.
		/// </summary>
		internal override bool IsSplit
		{
			get { return IsImageHidden || IsTextWrapped; }
		}

		public override bool SupportsImageProperty()
		{
			return true;
		}

		internal override bool IsPopupOpen()
		{
			return true;
		}

		internal override bool IsMeasureOnly()
		{
			return true;
		}

		/// <summary>
		/// In strip mode the popup opens 8 pixels right of the host's left edge with its vertical
		/// midpoint on the host's bottom edge; for example a host with bottom 166 and a
		/// 300-pixel-high drop-down gives y = 166 - 150 = 16. Other modes use the base placement.
		/// </summary>
		internal override Point ComputeAnchorPoint( Size dropDownSize, Rectangle hostBounds )
		{
			if ( !IsGalleryMode )
			{
				return base.ComputeAnchorPoint( dropDownSize, hostBounds );
			}

			int x = hostBounds.X + 8;
			int y = hostBounds.Bottom - dropDownSize.Height / 2;

			return new Point( x, y );
		}

		/// <summary>
		/// Collects the visible entries of the pane's extra items list; needs CreatePane to have
		/// run, as do GetItemList and the drop-down hooks.
		/// </summary>
		internal override void AddItems( List<IPopupLocator> itemList )
		{
			RibbonHelpers.CollectVisibleItems( itemList, _pane.GetItemList( ItemListType.ExtraItems ) );
		}

		/// <summary>
		/// Stored for callers; the popup height cap in BeginOpen is computed separately.
		/// </summary>
		internal int MaxPopupHeight
		{
			get { return _maxPopupHeight; }
			set { _maxPopupHeight = value; }
		}

		internal bool KeepsPosition
		{
			get { return _keepsPosition; }
			set { _keepsPosition = value; }
		}

		internal bool FiltersByGroup
		{
			get { return _filtersByGroup; }
			set { _filtersByGroup = value; }
		}

		internal bool IsGalleryMode
		{
			get { return _isGalleryMode; }
			private set { _isGalleryMode = value; }
		}

		/// <summary>
		/// Invalidates only on a real change, so repeated sets with the same value cost nothing.
		/// </summary>
		internal bool IsHighlighted
		{
			get { return _isHighlighted; }
			set
			{
				if ( _isHighlighted != value )
				{
					_isHighlighted = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// ApplySizing requires this to be true before it will build the strip arrangement; setting
		/// it false forces the compact button on the next sizing pass.
		/// </summary>
		internal bool ShowsText2
		{
			get { return _showExpanded; }
			set
			{
				if ( _showExpanded != value )
				{
					_showExpanded = value;
					RefreshIfVisible();
				}
			}
		}

		/// <summary>
		/// The full text goes into _textButton and the second line is cleared; RewrapText then
		/// flags a re-split that Layout or Render performs, dividing the text between _textButton
		/// and _label.
		/// </summary>
		internal string Text
		{
			get { return _plainText; }
			set
			{
				if ( _plainText != value )
				{
					_plainText = value;
					_textButton.Text = value;
					_label.Text = string.Empty;
					RewrapText();

					// In strip mode the text is not shown, so only the compact arrangement needs a
					// refresh.
					if ( !IsGalleryMode )
					{
						RefreshIfVisible();
					}
				}
			}
		}

		internal bool HasCustomImage
		{
			get { return !_icon.IsDefaultImage; }
		}

		/// <summary>
		/// Disposes the previous hosted control and its host, then keeps a clone of the given host
		/// rather than the passed instance; null just clears it. The clone is attached to this
		/// ribbon item as owner.
		/// </summary>
		internal RibbonControlHost2 GalleryControl
		{
			get { return _galleryControl; }
			set
			{
				_galleryControl?.Control?.Dispose();
				_galleryControl?.Dispose();
				_galleryControl = value?.Clone() as RibbonControlHost2;
				_galleryControl?.SetOwner( RibbonItem, null );
			}
		}

		/// <summary>
		/// Direct cast that throws when the hosted control is not an IGalleryItemsPanel; the
		/// callers in this class check HasGalleryPanel first.
		/// </summary>
		internal IGalleryItemsPanel ItemsPanel
		{
			get { return ( IGalleryItemsPanel )GalleryControl.Control; }
		}

		internal bool HasGalleryPanel
		{
			get { return GalleryControl != null && GalleryControl.Control is IGalleryItemsPanel; }
		}

		internal object FocusedObject
		{
			get { return _focusedObject; }
			set { _focusedObject = value; }
		}

		private void UpdateIconVisibility()
		{
			_icon.Visible = HasCustomImage || IsInExtraOwner;
		}

		/// <summary>
		/// The image cell of the menu-style arrangements; it is null until SetFullMode or
		/// SetFullExtMode has created it.
		/// </summary>
		internal RowPanel MenuImageRow
		{
			get { return _fullIconPanel; }
			private set { _fullIconPanel = value; }
		}

		/// <summary>
		/// Changing the relation in the compact arrangement inside a panel re-runs sizing at once,
		/// since ApplySizing reads it to choose between the small, large and vertical button
		/// layouts.
		/// </summary>
		internal override TextImageRelation TextImageRelation
		{
			get { return _textImgRelation; }
			set
			{
				if ( _textImgRelation != value )
				{
					_textImgRelation = value;
					if ( !IsGalleryMode && IsInPanel )
					{
						TryApplySizing( GroupSizingMode );
						RefreshIfVisible();
					}
				}
			}
		}

		/// <summary>
		/// Turning wrapping off always applies immediately and restores horizontal orientation;
		/// turning it on only happens after initialization and while in a panel, otherwise
		/// _wrapText stays false. IsPressedState is used here as the "text needs re-splitting" flag
		/// that Layout and Render consume.
		/// </summary>
		internal override bool IsTextOnly
		{
			get { return _wrapText; }
			set
			{
				if ( IsTextOnly != value )
				{
					if ( value == false )
					{
						UnwrapText();

						if ( !IsGalleryMode )
						{
							CheckButton.Orientation = Orientation.Horizontal;
						}
						_wrapText = false;
						return;
					}

					if ( !RibbonItem.Initializing && IsInPanel )
					{
						IsPressedState = true;

						if ( !IsGalleryMode )
						{
							CheckButton.Orientation = Orientation.Vertical;
						}

						_wrapText = true;
					}
				}
			}
		}

		/// <summary>
		/// There is no equality check, so every set recomputes the scroll range and scrolls the
		/// selection back into view when in strip mode.
		/// </summary>
		internal Size ItemSize
		{
			get { return _itemSize; }
			set
			{
				_itemSize = value;
				if ( IsGalleryMode )
				{
					UpdateScrollProps();
					IsInDesignMode();
					RefreshIfVisible();
				}
			}
		}

		internal Size ItemSpacing
		{
			get { return _itemSpacing; }
			set
			{
				if ( _itemSpacing != value )
				{
					_itemSpacing = value;
					if ( IsGalleryMode )
					{
						RefreshStyle();
					}
				}
			}
		}

		/// <summary>
		/// Returns one column step in device pixels, item width plus horizontal spacing; for
		/// example a 72-pixel item with 4-pixel spacing gives 76 at 96 DPI and 114 at 144 DPI. A
		/// hosted panel supplies its own item width instead.
		/// </summary>
		internal new int NotifyPressedChanged()
		{
			int w = ScaleToDeviceDPI( ItemSize.Width + ItemSpacing.Width );
			if ( HasGalleryPanel )
			{
				w = ItemsPanel.GetItemWidth();
			}
			return w;
		}

		/// <summary>
		/// The getter returns the count currently applied, which can differ from the last value set
		/// once SetVisibleItemCount has been called directly.
		/// </summary>
		internal int DefaultVisibleItems
		{
			get { return _innerColumns; }
			set
			{
				_bounceColumns = value;
				SetVisibleItemCount( value, true );
			}
		}

		internal new int IsFocusable2
		{
			get { return _columnsSpecified; }
			set { _columnsSpecified = value; }
		}

		/// <summary>
		/// Brings the applied column count back to the one requested through DefaultVisibleItems,
		/// without forcing a refresh.
		/// </summary>
		internal new void NotifyOpened()
		{
			SetVisibleItemCount( _bounceColumns, false );
		}

		/// <summary>
		/// Does nothing when the count is unchanged. In strip mode it passes the count to a hosted
		/// panel, recomputes the scroll range, and scrolls the selection into view; only an
		/// explicit change refreshes the display at once.
		/// </summary>
		internal void SetVisibleItemCount( int value, bool explicitly = false )
		{
			if ( _innerColumns != value )
			{
				_innerColumns = value;

				if ( IsGalleryMode )
				{
					if ( HasGalleryPanel )
					{
						ItemsPanel.SetVisibleItems( value );
					}
					UpdateScrollProps();
					IsInDesignMode();

					if ( explicitly )
					{
						RefreshIfVisible();
					}
				}
			}
		}

		/// <summary>
		/// Moving the selection untoggles the old item and toggles the new one, but only for items
		/// whose parent is _innards; an item placed elsewhere keeps its toggle state.
		/// </summary>
		internal new XRibbonGalleryItem UserData
		{
			get { return _selectedItem; }
			set
			{
				if ( _selectedItem != value )
				{
					if ( _selectedItem != null &&
						_selectedItem.Parent == _innards )
					{
						_selectedItem.SetToggled( false );
					}
					_selectedItem = value;
					if ( _selectedItem != null &&
						_selectedItem.Parent == _innards )
					{
						_selectedItem.SetToggled( true );
					}
				}
			}
		}

		/// <summary>
		/// -1 clears the selection; any other index outside IsDisplayed throws. An entry that is
		/// not an XRibbonGalleryItem selects null. In strip mode the scroll happens now if the host
		/// control is visible, otherwise it is deferred to the next Layout through NeedsRelayout.
		/// </summary>
		internal void SelectItemAt( int index )
		{
			if ( index == -1 )
			{
				UserData = null;
			}
			else
			{
				if ( index < 0 || index >= IsDisplayed.Count )
				{
					throw new ArgumentOutOfRangeException();
				}
				UserData = IsDisplayed[index] as XRibbonGalleryItem;
			}

			if ( IsGalleryMode )
			{
				Control host = HostControl;
				if ( host != null && host.Visible )
				{
					IsInDesignMode();
					return;
				}
				NeedsRelayout = true;
			}
		}

		/// <summary>
		/// The full item list held by the panel, including items that RebuildItems or layout leave
		/// hidden.
		/// </summary>
		internal new ElementList IsDisplayed
		{
			get { return _innards.Items; }
		}

		internal new int IsSuppressed
		{
			get { return _innards.Height; }
		}

		internal int ItemsWidth
		{
			get { return _innards.Width; }
		}

		internal ElementList GetItemList( ItemListType type )
		{
			return _pane.GetItemList( type );
		}

		/// <summary>
		/// While dropped down, the popup pane is reset to the top and scrolled to the bounds. In
		/// the strip, the bounds are shifted by the current scroll position to test whether they
		/// are already fully visible; only if not is the strip reset, scrolled without smoothing,
		/// and the scroll bar synced to the negated position.
		/// </summary>
		internal void ScrollItemIntoView( Rectangle bounds )
		{
			if ( IsDroppedDown )
			{
				_pane.ScrollContent.ScrollPosition = Point.Empty;
				_pane.ScrollContent.ScrollIntoView( bounds );
				return;
			}

			Rectangle displayArea = bounds;
			displayArea.Offset( _innerScroll.ScrollPosition );

			if ( _innerScroll.ContentBounds.Contains( displayArea ) )
			{
				return;
			}

			_innerScroll.SmoothScrolling = false;
			_innerScroll.ScrollPosition = Point.Empty;
			_innerScroll.ScrollIntoView( bounds );
			_vertScroll.Value = -_innerScroll.ScrollPosition.Y;
			_innerScroll.SmoothScrolling = true;

			ScrollUpdated();
		}

		/// <summary>
		/// Scrolls the strip so the selected item is visible, or to the top when nothing is
		/// selected, then syncs the scroll bar and its buttons. If the selection has not been laid
		/// out yet its bounds cannot be trusted, so the work is deferred to Layout through
		/// NeedsRelayout.
		/// </summary>
		internal new void IsInDesignMode()
		{
			if ( _selectedItem != null && _selectedItem.IsDirty )
			{
				NeedsRelayout = true;
				return;
			}

			// Smooth scrolling is turned off around the jump so the position set here is in effect
			// when _vertScroll reads it, then turned back on.
			_innerScroll.SmoothScrolling = false;
			if ( _selectedItem != null )
			{
				_innerScroll.ScrollIntoView( _selectedItem );
			}
			else
			{
				_innerScroll.ScrollPosition = Point.Empty;
			}
			_vertScroll.Value = -_innerScroll.ScrollPosition.Y;
			_innerScroll.SmoothScrolling = true;

			ScrollUpdated();
		}

		internal bool NeedsRelayout
		{
			get { return _needsRelayout; }
			set { _needsRelayout = value; }
		}

		/// <summary>
		/// Also forwarded to the owning RibbonGallery2; GalleryItemsPanel uses it as the group
		/// filter when FiltersByGroup is set.
		/// </summary>
		internal string SelectedGroupName
		{
			get { return _selectedGroupName; }
			set
			{
				if ( _selectedGroupName != value )
				{
					_selectedGroupName = value;
					( RibbonItem as RibbonGallery2 ).SelectedGroupName = value;
				}
			}
		}

		internal void UpdateControlBounds()
		{
			if ( HasGalleryPanel )
			{
				GalleryControl.HostElement.HostElement.UpdateControlBounds();
			}
		}

		/// <summary>
		/// Passes the element's style name as ElementName, which is how a handler can tell the
		/// line-up, line-down and drop-down buttons apart.
		/// </summary>
		private void OnElementToolTipShowing( object sender, ElementToolTipEventArgs e )
		{
			Element el = sender as Element;
			if ( el != null )
			{
				RibbonGallery2 gallery = RibbonItem as RibbonGallery2;
				if ( gallery != null )
				{
					e.ElementName = el.Style?.Name;
					gallery.RaiseElementToolTipShowing( e );
				}
			}
		}

		/// <summary>
		/// When the item is no longer hot, the highlight is only cleared if the pointer is not over
		/// another item of this same gallery; this keeps a null event from firing between two items
		/// while the pointer moves across them. A newly hot item is reported once.
		/// </summary>
		internal void UpdateHotTarget( GalleryItemModel item )
		{
			RibbonGallery2 gallery = RibbonItem as RibbonGallery2;
			if ( gallery != null )
			{
				if ( !item.RibbonGalleryItemElement.IsHot )
				{
					bool isChild = false;
					XView view = HostControl as XView;
					if ( view != null )
					{
						if ( view.HoveredElement is XRibbonGalleryItem || view.HoveredElement is XRibbonGalleryItem.GalleryItemContent )
						{
							if ( view.HoveredElement.GetParentOfType( typeof( XRibbonGallery ) ) == this )
							{
								isChild = true;
							}
						}
					}

					if ( !isChild )
					{
						_hoveredItem = null;
						gallery.RaiseHighlightedItemChanged( null );
					}
				}
				else if ( _hoveredItem != item )
				{
					_hoveredItem = item;
					gallery.RaiseHighlightedItemChanged( item );
				}
			}
		}

		/// <summary>
		/// The drop-down only counts as empty when the base finds no content and there is no hosted
		/// control either.
		/// </summary>
		public override bool DropDownIsEmpty
		{
			get
			{
				if ( base.DropDownIsEmpty )
				{
					return GalleryControl?.Control == null;
				}
				return false;
			}
		}

		internal override Image GetImage2()
		{
			return _icon.CreateImage();
		}

		internal override string GetAccessibleTextInternal()
		{
			return Text;
		}

		internal override XRibbonDropDownPane CreatePane()
		{
			// Keeps the pane; _pane is dereferenced by AddItems, GetItemList, ScrollItemIntoView
			// and the drop-down hooks, so those require this to have run.
			_pane = new GalleryDropDownPane( this );
			return _pane;
		}

		/// <summary>
		/// Moves the shared items panel out of the strip and into the popup's scroll panel. The
		/// strip scroll position and the selection are saved first so OnItemAdded and OnItemRemoved
		/// can restore them; the popup then either selects the saved item or is shown plainly.
		/// </summary>
		protected override void HookupDropDown()
		{
			_pane.ItemStyler.ActiveElement = DropDownForm;
			_innerScroll.Children.Clear();

			_pane.ScrollPanel.ContentElement = _innards;

			_savedScrollPosition = _innerScroll.ScrollPosition;
			_savedSelectedItem = UserData;

			GalleryPopupBehavior popup = ( GalleryPopupBehavior )DropDownForm;

			if ( _savedSelectedItem != null )
			{
				popup.SelectedElement = _savedSelectedItem;
			}
			else
			{
				popup.ShowPopup();
			}

			base.HookupDropDown();
		}

		/// <summary>
		/// Reverses HookupDropDown after the base close: the popup's scroll panel is emptied and
		/// the items go back into the strip, whose scroll range is recomputed and which is laid out
		/// again when it has a host control.
		/// </summary>
		protected override void UnhookDropDown()
		{
			base.UnhookDropDown();
			_pane.ItemStyler.ActiveElement = null;
			_pane.ScrollPanel.ScrollablePanel.Children.Clear();

			_innerScroll.ContentElement = _innards;

			if ( IsGalleryMode )
			{
				UpdateScrollProps();

				if ( HostControl != null )
				{
					_innerScroll.Layout();
				}
			}
		}

		internal override RibbonDropDownForm CreateForm()
		{
			return new GalleryPopupBehavior( this );
		}

		/// <summary>
		/// Sets a 16-logical-pixel icon, which is 24 device pixels at 144 DPI, and re-evaluates
		/// icon visibility; SetMediumIconSize and SetLargeIconSize do the same at 20 and 32.
		/// </summary>
		internal override void ResetLayout()
		{
			int s = ( ( ISupportDpi )RibbonItem ).LogicalToDeviceUnits( 16 );
			_icon.UpdateSize( new Size( s, s ) );
			UpdateIconVisibility();
		}

		internal void SetMediumIconSize()
		{
			int s = ( ( ISupportDpi )RibbonItem ).LogicalToDeviceUnits( 20 );
			_icon.UpdateSize( new Size( s, s ) );
			UpdateIconVisibility();
		}

		internal void SetLargeIconSize()
		{
			int s = ( ( ISupportDpi )RibbonItem ).LogicalToDeviceUnits( 32 );
			_icon.UpdateSize( new Size( s, s ) );
			UpdateIconVisibility();
		}

		/// <summary>
		/// Rebuilds Children for one arrangement: false puts icon, text and the arrow panel into a
		/// horizontal CheckButton; true puts the strip panel in and stacks scroll bar and a
		/// vertical CheckButton in the buttons column. Both clear the old children first and mark
		/// the items for relayout.
		/// </summary>
		internal void ConfigureLayout( bool full )
		{
			NeedsRelayout = true;
			if ( !full )
			{
				IsGalleryMode = false;

				Children.Clear();
				_buttonsPanel.Children.Clear();
				CheckButton.Children.Clear();
				CheckButton.Children.Add( _icon );
				CheckButton.Children.Add( _textButton );
				CheckButton.Children.Add( _smallArrowPanel );
				CheckButton.Orientation = Orientation.Horizontal;
				Children.Add( CheckButton );

				SetFlags( ElementFlags.AutoHeight, true );
				return;
			}

			IsGalleryMode = true;
			Children.Clear();
			_buttonsPanel.Children.Clear();
			CheckButton.Children.Clear();

			_buttonsPanel.Children.Add( _vertScroll );
			_buttonsPanel.Children.Add( CheckButton );
			CheckButton.Orientation = Orientation.Vertical;
			Children.Add( _panel );
		}

		/// <summary>
		/// Chooses and sizes the panel arrangement for a group sizing. It first decides strip
		/// versus compact button, rebuilds only if that choice changed, then fills in heights and
		/// styles for the chosen branch and finally lets handlers adjust the fonts of visible text
		/// elements. It always returns true.
		/// </summary>
		internal override bool ApplySizing( GroupSizing sizing, XStyleSet style )
		{
			ISupportDpi dpi = ( ISupportDpi )RibbonItem;
			bool mediumToCg = ( sizing & GroupSizing.MediumToCG ) != 0;
			bool bigOnly = false;

			// With LargeImageOnly, medium-to-collapsed is ignored, and bigOnly is set when the
			// normal image is at least the large image size in both width and height.
			if ( SupportedSizing == SupportedGroupSizing.LargeImageOnly )
			{
				mediumToCg = false;
				Size image = _icon.GetMaxSize( IconVisualState.Normal );
				Size needed = dpi.LogicalToDeviceUnits( RibbonConst.Ribbon_LargeImageSize );
				bigOnly =
					image.Width >= needed.Width && !( image.Height < needed.Height );
			}

			// IsDropTarget marks a tooltip that was filled in automatically from the text; it is
			// cleared here so the branch below can recompute it for the new sizing.
			if ( IsDropTarget )
			{
				ToolTip = string.Empty;
				IsDropTarget = false;
			}

			RibbonThemeStyle info = style.RibbonStyle;

			// The strip is used only when text is shown, the sizing is not one of the
			// collapsed-gallery modes, the element is not in the status bar, and MediumToCG is not
			// set together with a positive IsFocusable2.
			bool full =
				ShowsText2 &&
				sizing != GroupSizing.CollapsedGalleries &&
				sizing != GroupSizing.ExtendedCollapsedGallery &&
				!IsInStatusBar &&
				( ( sizing & GroupSizing.MediumToCG ) == 0 ||
				  !( IsFocusable2 > 0 ) );

			if ( full != IsGalleryMode )
			{
				ConfigureLayout( full );
				IconSet iconSet = GetIconSet();
				if ( iconSet != null )
				{
					_icon.SetIconSet( IconVisualState.Normal, iconSet );
					UpdateIconVisibility();
				}
			}

			_label.Visible = false;

			if ( IsGalleryMode )
			{
				// Compact-menu strip: a 32-logical-pixel viewport, outer height from
				// ExpandedMediumGalleryHeight, and a single drop-down button that is that height
				// minus twice the padding, with no scroll buttons.
				if ( ShowsCompactMenu )
				{
					_innerScroll.Height = dpi.LogicalToDeviceUnits( 32 );
					StyleConstSet constSet = style.RibbonStyle.ConstSet;
					int height = dpi.LogicalToDeviceUnits( constSet[StyleConst.ExpandedMediumGalleryHeight] );
					Height = height;
					height -= dpi.LogicalToDeviceUnits( constSet[StyleConst.ExpandedGalleryPadding] ) * 2;

					Style = style[XGalleryStyles.OuterPanel];

					int bwidth = dpi.LogicalToDeviceUnits( info.ConstSet[StyleConst.GalleryButtonWidth] );

					CheckButton.Style = style[XGalleryStyles.DropDownButton];
					CheckButton.Width = bwidth;
					CheckButton.Height = height;

					_textButton.Style = style[XCommonStyles.NormalText];
					_textButton.Height = _textButton.Style.InflateHeight( style.textHeight );

					_vertScroll.Visible = false;
					_buttonsPanel.Height = height;
				}
				else
				{
					// Normal strip: outer height is the gallery height plus padding on both sides.
					// The button column splits the gallery height into thirds; for 65 pixels each
					// line button gets 21 and the drop-down button gets 65 - 42 = 23, so the
					// remainder of the division always goes to the drop-down button.
					_innerScroll.Height = dpi.LogicalToDeviceUnits( 60 );
					StyleConstSet constSet = style.RibbonStyle.ConstSet;
					int height = dpi.LogicalToDeviceUnits( constSet[StyleConst.ExpandedGalleryHeight] );
					Height = height + dpi.LogicalToDeviceUnits( constSet[StyleConst.ExpandedGalleryPadding] ) * 2;
					Style = style[XGalleryStyles.OuterPanel];

					int bwidth = dpi.LogicalToDeviceUnits( info.ConstSet[StyleConst.GalleryButtonWidth] );
					int totalHeight = dpi.LogicalToDeviceUnits( info.ConstSet[StyleConst.ExpandedGalleryHeight] );
					int vSize = totalHeight / 3;

					_vertScroll.Visible = true;
					_vertScroll.LineUpButton.Style = style[XGalleryStyles.UpScrollButton];
					_vertScroll.LineUpButton.Width = bwidth;
					_vertScroll.LineUpButton.Height = vSize;
					_vertScroll.LineDownButton.Style = style[XGalleryStyles.DownScrollButton];
					_vertScroll.LineDownButton.Width = bwidth;
					_vertScroll.LineDownButton.Height = vSize;
					_vertScroll.Height = vSize + vSize;
					_vertScroll.Width = bwidth;
					CheckButton.Style = style[XGalleryStyles.DropDownButton];
					CheckButton.Width = bwidth;
					CheckButton.Height = totalHeight - vSize - vSize;

					_textButton.Style = style[XCommonStyles.NormalText];
					_textButton.Height = _textButton.Style.InflateHeight( style.textHeight );

					_buttonsPanel.Height = totalHeight;
				}

				// Scroll range and button states depend on the sizes just set, so they are
				// recomputed last.
				UpdateScrollProps();
				ScrollUpdated();
			}
			else
			{
				Style = style[XCommonStyles.SpreadContents];

				CheckButton.SetFlags( ElementFlags.AutoWidth, true );
				CheckButton.SetFlags( ElementFlags.AutoHeight, true );

				// A large image in the icon also enables the large layout, on top of the
				// LargeImageOnly test above.
				if ( !bigOnly )
				{
					bigOnly = _icon.HasLargeImage( IconVisualState.Normal );
				}
				bool imageAvail = _icon.HasSmallImage( IconVisualState.Normal );

				// Compact-menu button: medium icon, centred text on two lines and a horizontal
				// button at the content-area height.
				if ( ShowsCompactMenu )
				{
					IsTextOnly = false;
					Height = style.contentAreaHeight;
					CheckButton.Style = style[XElementStyles.MediumButton];
					CheckButton.Orientation = Orientation.Horizontal;
					_textButton.Style = style[XCommonStyles.CenteredText];
					_textButton.Height = _textButton.Style.InflateHeight( style.textHeight );
					_label.Style = style[XCommonStyles.CenteredText];
					_label.Height = _label.Style.InflateHeight( style.textHeight );
					_textButton.Visible = true;
					_label.Visible = true;
					_icon.Style = style[IsBorderDrawn ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
					SetMediumIconSize();
				}
				else if ( TextImageRelation != TextImageRelation.Automatic && HasCustomImage &&
						  ( !imageAvail || ( sizing & GroupSizing.SmallToCG ) == 0 || SupportedSizing != SupportedGroupSizing.Default ) )
				{
					IsTextOnly = false;
					SetFlags( ElementFlags.AutoHeight, true, false );
					SetDirty( true, true );

					if ( TextImageRelation == TextImageRelation.ImageBeforeText )
					{
						CheckButton.Orientation = Orientation.Horizontal;
						CheckButton.Style = style[XElementStyles.SmallButton];
					}
					else
					{
						CheckButton.Orientation = Orientation.Vertical;
						CheckButton.Style = style[XElementStyles.VerticalButton];
					}

					_label.Text = _plainText;
					_label.Style = style[XCommonStyles.NormalText];
					_label.Height = _label.Style.InflateHeight( style.textHeight );
					_label.Visible = true;
					_textButton.Visible = false;

					_icon.Style = style[IsBorderDrawn ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];

					// A custom image or a sizing without MediumToCG gets the 32-pixel icon;
					// otherwise the 16-pixel one.
					if ( HasCustomImage || !mediumToCg )
					{
						SetLargeIconSize();
					}
					else
					{
						ResetLayout();
					}
				}
				else if ( bigOnly && ( !imageAvail || !mediumToCg ) )
				{
					IsTextOnly = true;
					Height = dpi.LogicalToDeviceUnits( info.ConstSet[StyleConst.LargeItemHeight] );
					CheckButton.Orientation = Orientation.Vertical;
					CheckButton.Style = style[XElementStyles.LargeButton];
					_textButton.Style = style[XCommonStyles.CenteredText];
					_textButton.Height = _textButton.Style.InflateHeight( style.textHeight );
					_label.Style = style[XCommonStyles.CenteredText];
					_label.Height = _label.Style.InflateHeight( style.textHeight );
					_textButton.Visible = true;
					_label.Visible = true;
					_icon.Style = style[IsBorderDrawn ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
					SetLargeIconSize();
				}
				else
				{
					IsTextOnly = false;
					Height = dpi.LogicalToDeviceUnits( info.ConstSet[StyleConst.SmallItemHeight] );
					CheckButton.Style = style[XElementStyles.SmallButton];

					_textButton.Style = style[XCommonStyles.NormalText];
					_textButton.Height = _textButton.Style.InflateHeight( style.textHeight );

					if ( ( sizing & GroupSizing.SmallToCG ) == 0 ||
						!HasCustomImage ||
						SupportedSizing != SupportedGroupSizing.Default )
					{
						_textButton.Visible = true;
					}
					else
					{
						_textButton.Visible = false;
						if ( ToolTip.Length == 0 )
						{
							ToolTip = DisplayHelpers.RemoveAccelerators( Text );
							IsDropTarget = true;
						}
					}

					_label.Visible = false;
					_icon.Style = style[IsBorderDrawn ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
					ResetLayout();
				}
			}

			// Handlers of RaiseUpdatingItemFont may change the font of each visible, styled text
			// element; the arrangement's heights were computed before this runs.
			if ( _textButton.Visible && _textButton.Style != null )
			{
				RibbonItem.RibbonControl.RaiseUpdatingItemFont( new UpdatingItemFontEventArgs( RibbonItem as RibbonItem2, _textButton ) { IsHostedInGroup = true } );
			}
			if ( _label.Visible && _label.Style != null )
			{
				RibbonItem.RibbonControl.RaiseUpdatingItemFont( new UpdatingItemFontEventArgs( RibbonItem as RibbonItem2, _label ) { IsHostedInGroup = true } );
			}
			return true;
		}

		/// <summary>
		/// Resolves the dynamic styles of this element by style name, picking colours and glyphs
		/// from the theme according to where the element is hosted and whether it is enabled,
		/// dropped down or hot. Names it does not handle return false.
		/// </summary>
		protected override bool UpdateStyle( DynamicStyle ds, Element te )
		{
			UpdatingItemStyleEventArgs even = new UpdatingItemStyleEventArgs( RibbonItem as RibbonItem2 );
			even.IsEnabled = IsEnabled;
			even.IsHot = IsHot;
			even.IsDroppedDown = IsDroppedDown;

			RibbonThemeStyle info = ( ( XStyleSet )ds.Owner ).RibbonStyle;

			StyleColorSet set = info.ColorSet;

			switch ( ds.Name )
			{
				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					// Inside a group state the icon takes the drop-down text colour, below the QAT
					// the active title colour, otherwise plain text colour.
					if ( IsInGroupState )
					{
						ds.ForeColor = set[StyleColor.DropDownText];
					}
					else if ( IsBelowRibbonQat )
					{
						ds.ForeColor = set[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = set[StyleColor.Text];
					}
					return true;

				case "MenuButtonImage":
				case "MenuButtonImageFlip":
					if ( IsInContainerList )
					{
						ds.ForeColor = set[StyleColor.AppMenuItemText];
					}
					else
					{
						ds.ForeColor = set[StyleColor.DropDownText];
					}
					return true;

				case "AppSubButtonImage":
				case "AppSubButtonImageFlip":
					ds.ForeColor = set[StyleColor.MenuBoldText];
					return true;

				case "ConfigButtonImage":
				case "ConfigButtonImageFlip":
					if ( IsBelowRibbonQat )
					{
						ds.ForeColor = set[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = set[StyleColor.ToolBarText];
					}
					return true;

				case "QatButtonImage":
				case "QatButtonImageFlip":
					if ( IsInGroupState )
					{
						ds.ForeColor = set[StyleColor.DropDownText];
					}
					else if ( IsBelowRibbonQat )
					{
						ds.ForeColor = set[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = set[StyleColor.FormItemText];
					}
					return true;

				case "OuterButtonImage":
				case "OuterButtonImageFlip":
					ds.ForeColor = set[StyleColor.StatusBarText];
					return true;

				// Scroll-button states are tested in the order disabled, pressed, hot, normal, so
				// a disabled button never shows pressed or hot; only pressed and hot set a
				// background.
				case "UpScrollButton":
					ds.Border = ( ( ISupportDpi )RibbonItem ).LogicalToDeviceUnits( 1, 0, 0, 0 );
					StyleColor clr;
					if ( !te.IsEnabled )
					{
						ds.BorderBrush = info.ColorSet.GetBrush( StyleColor.BoxDisabledBorder );
						clr = StyleColor.DropDownArrowDisabled;
					}
					else if ( te.IsPressed )
					{
						ds.BorderBrush = set.GetBrush( StyleColor.BoxHotBorder );
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.Pressed );
						clr = StyleColor.DropDownArrowPressed;
					}
					else if ( te.IsHot )
					{
						ds.BorderBrush = info.ColorSet.GetBrush( StyleColor.BoxHotBorder );
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.Hot );
						clr = StyleColor.DropDownArrowHot;
					}
					else
					{
						ds.BorderBrush = info.ColorSet.GetBrush( StyleColor.BoxBorder );
						clr = StyleColor.DropDownArrow;
					}

					ds.BackImage = info.GlyphSet.GetColored( StyleGlyph.SmallArrowUp, set[clr], ds.RightToLeft );
					return true;

				case "DownScrollButton":
					ds.Border = ( ( ISupportDpi )RibbonItem ).LogicalToDeviceUnits( 1, 1, 0, 0 );
					StyleColor clr2;
					if ( !te.IsEnabled )
					{
						ds.BorderBrush = info.ColorSet.GetBrush( StyleColor.BoxDisabledBorder );
						clr2 = StyleColor.DropDownArrowDisabled;
					}
					else if ( te.IsPressed )
					{
						ds.BorderBrush = set.GetBrush( StyleColor.BoxHotBorder );
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.Pressed );
						clr2 = StyleColor.DropDownArrowPressed;
					}
					else if ( te.IsHot )
					{
						ds.BorderBrush = info.ColorSet.GetBrush( StyleColor.BoxHotBorder );
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.Hot );
						clr2 = StyleColor.DropDownArrowHot;
					}
					else
					{
						ds.BorderBrush = info.ColorSet.GetBrush( StyleColor.BoxBorder );
						clr2 = StyleColor.DropDownArrow;
					}

					ds.BackImage = info.GlyphSet.GetColored( StyleGlyph.SmallArrowDown, set[clr2], ds.RightToLeft );
					return true;

				// Unlike the line buttons, the drop-down button has no pressed look; it goes
				// straight from hot to normal.
				case "DropDownButton":
					ds.Border = ( ( ISupportDpi )RibbonItem ).LogicalToDeviceUnits( 1, 1, 0, 0 );
					StyleColor clr3;
					if ( !te.IsEnabled )
					{
						ds.BorderBrush = info.ColorSet.GetBrush( StyleColor.BoxDisabledBorder );
						clr3 = StyleColor.DropDownArrowDisabled;
					}
					else if ( te.IsHot )
					{
						ds.BorderBrush = info.ColorSet.GetBrush( StyleColor.BoxHotBorder );
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.Hot );
						clr3 = StyleColor.DropDownArrowHot;
					}
					else
					{
						ds.BorderBrush = info.ColorSet.GetBrush( StyleColor.BoxBorder );
						clr3 = StyleColor.DropDownArrow;
					}

					ds.BackImage = info.GlyphSet.GetColored( StyleGlyph.GalleryDropDownArrow, set[clr3], ds.RightToLeft );
					return true;

				case "LargeButton":
				case "SmallButton":
				case "VerticalButton":
				case "MediumButton":
					// Below the QAT and outside a group state the form button brushes are used;
					// the designer check switches the hot brush to the QAT solid variant.
					if ( IsBelowRibbonQat && !IsInGroupState )
					{
						if ( IsDroppedDown )
						{
							ds.Border = ( Thickness )ScaleToDeviceDPI( info.ConstSet[StyleConst.ElementBorder] );
							ds.BorderBrush = set.GetBrush( StyleColor.ToolBarToggledBorder );

							ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.FormPressedButton );
						}
						else if ( IsHot )
						{
							ds.BackBrushProvider = info.BrushSet.GetBrushProvider( IsDesignerEnabled ? StyleBrush.QATSolidHot : StyleBrush.FormHotButton );
						}
					}
					else
					{
						if ( IsDroppedDown )
						{
							ds.Border = ( Thickness )ScaleToDeviceDPI( info.ConstSet[StyleConst.ElementBorder] );
							ds.BorderBrush = set.GetBrush( StyleColor.ToggledBorder );
							ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.Pressed );
						}
						else if ( IsHot )
						{
							ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.Hot );
						}
					}

					return true;

				case "ToolBarButton":
					if ( IsDroppedDown )
					{
						ds.Border = ( Thickness )ScaleToDeviceDPI( info.ConstSet[StyleConst.ElementBorder] );
						ds.BorderBrush = set.GetBrush( StyleColor.ToolBarToggledBorder );
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.ToolBarPressed );
					}
					else if ( IsHot )
					{
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.ToolBarHot );
					}

					return true;

				// The border and background are set unconditionally first, and the dropped-down or
				// hot states then override them.
				case "ConfigToolBarButton":
					ds.Border = ( Thickness )ScaleToDeviceDPI( info.ConstSet[StyleConst.ElementBorder] );
					ds.BorderBrush = set.GetBrush( StyleColor.ConfigToolBarElementBorder );
					ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.TabBackground2 );

					if ( IsDroppedDown )
					{
						ds.Border = ( Thickness )ScaleToDeviceDPI( info.ConstSet[StyleConst.ElementBorder] );
						ds.BorderBrush = set.GetBrush( StyleColor.ToolBarToggledBorder );
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.ToolBarPressed );
					}
					else if ( IsHot )
					{
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.ToolBarHot );
					}

					return true;

				case "MenuItem":
					if ( IsDroppedDown )
					{
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.DropDownPressedItem );
					}
					else if ( IsHot )
					{
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.DropDownHotItem );
					}

					return true;

				case "SubmenuArrowElement":
					StyleColor clr4;
					if ( !IsEnabled )
					{
						clr4 = StyleColor.DisabledSubmenuArrow;
					}
					else if ( IsDroppedDown )
					{
						clr4 = StyleColor.PressedSubmenuArrow;
					}
					else if ( IsHot )
					{
						clr4 = StyleColor.HotSubmenuArrow;
					}
					else
					{
						clr4 = StyleColor.SubmenuArrow;
					}

					ds.BackImage = info.GlyphSet.GetColored( StyleGlyph.SubmenuArrow, set[clr4], ds.RightToLeft );
					return true;

				case "StatusButton":
					if ( IsDroppedDown )
					{
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.StatusBarPressedItem );
					}
					else if ( IsHot )
					{
						ds.BackBrushProvider = info.BrushSet.GetBrushProvider( StyleBrush.StatusBarHotItem );
					}

					return true;

				// Text styles build the colour into the event arguments and raise
				// RaiseUpdatingItemStyle before copying it to the style, so a handler can replace
				// the chosen colour.
				case "BoldText":
					if ( !IsEnabled )
					{
						even.ForeColor = set[StyleColor.DropDownDisabledText];
					}
					else if ( IsDroppedDown )
					{
						even.ForeColor = set[StyleColor.DropDownPressedText];
					}
					else if ( IsHot )
					{
						even.ForeColor = set[StyleColor.DropDownHotText];
					}
					else
					{
						even.ForeColor = set[StyleColor.MenuBoldText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle( even );
					ds.ForeColor = even.ForeColor;
					return true;

				case "DescriptionElement":
				case "LabelText":
					if ( !IsEnabled )
					{
						even.ForeColor = set[StyleColor.DropDownDisabledText];
					}
					else if ( IsDroppedDown )
					{
						even.ForeColor = set[StyleColor.DropDownPressedText];
					}
					else if ( IsHot )
					{
						even.ForeColor = set[StyleColor.DropDownHotText];
					}
					else
					{
						even.ForeColor = set[StyleColor.DropDownText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle( even );
					ds.ForeColor = even.ForeColor;
					return true;

				case "CenteredText":
				case "NormalText":
					if ( !IsEnabled )
					{
						even.ForeColor = set[StyleColor.DisabledText];
					}
					else if ( IsDroppedDown )
					{
						even.ForeColor = set[StyleColor.PressedText];
					}
					else if ( IsHot )
					{
						even.ForeColor = set[StyleColor.HotText];
					}
					else
					{
						even.ForeColor = set[StyleColor.Text];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle( even );
					ds.ForeColor = even.ForeColor;
					return true;

				case "ConfigText":
					if ( IsBelowRibbonQat )
					{
						even.ForeColor = set[IsEnabled ? StyleColor.FormActiveEnabledText : StyleColor.FormActiveDisabledText];
					}
					else if ( !IsEnabled )
					{
						even.ForeColor = set[StyleColor.ToolBarDisabledText];
					}
					else if ( IsDroppedDown )
					{
						even.ForeColor = set[StyleColor.ToolBarPressedText];
					}
					else if ( IsHot )
					{
						even.ForeColor = set[StyleColor.ToolBarHotText];
					}
					else
					{
						even.ForeColor = set[StyleColor.ToolBarText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle( even );
					ds.ForeColor = even.ForeColor;
					return true;

				// In a group state the disabled colour comes from the drop-down set while pressed
				// and hot use the general text colours; outside it the form item colours apply.
				case "QatText":
					if ( IsInGroupState )
					{
						if ( !IsEnabled )
						{
							even.ForeColor = set[StyleColor.DropDownDisabledText];
						}
						else if ( IsDroppedDown )
						{
							even.ForeColor = set[StyleColor.PressedText];
						}
						else if ( IsHot )
						{
							even.ForeColor = set[StyleColor.HotText];
						}
						else
						{
							even.ForeColor = set[StyleColor.DropDownText];
						}
					}
					else if ( IsBelowRibbonQat )
					{
						even.ForeColor = set[IsEnabled ? StyleColor.FormActiveEnabledText : StyleColor.FormActiveDisabledText];
					}
					else if ( !IsEnabled )
					{
						even.ForeColor = set[StyleColor.FormItemDisabledText];
					}
					else if ( IsDroppedDown )
					{
						even.ForeColor = set[StyleColor.PressedText];
					}
					else if ( IsHot )
					{
						even.ForeColor = set[StyleColor.HotText];
					}
					else
					{
						even.ForeColor = set[StyleColor.FormItemText];
					}

					RibbonItem.RibbonControl.RaiseUpdatingItemStyle( even );
					ds.ForeColor = even.ForeColor;
					return true;

				case "OuterTextWithHotKey":
				case "OuterText":
					if ( !IsEnabled )
					{
						even.ForeColor = set[StyleColor.StatusBarDisabledText];
					}
					else if ( IsDroppedDown )
					{
						even.ForeColor = set[StyleColor.StatusBarPressedText];
					}
					else if ( IsHot )
					{
						even.ForeColor = set[StyleColor.StatusBarHotText];
					}
					else
					{
						even.ForeColor = set[StyleColor.StatusBarText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle( even );
					ds.ForeColor = even.ForeColor;
					return true;

				// Arrow colour takes precedence in the order group state, below QAT, dropped down,
				// hot, then enabled or disabled; the first two ignore hot and pressed.
				case "DropDownArrow":
					StyleColor clr5;
					if ( IsInGroupState )
					{
						clr5 = IsEnabled
							? StyleColor.QATDropDownArrow
							: StyleColor.QATDropDownArrowDisabled;
					}
					else if ( IsBelowRibbonQat )
					{
						clr5 = IsEnabled
							? StyleColor.FormActiveEnabledDropDownArrow
							: StyleColor.FormActiveDisabledDropDownArrow;
					}
					else if ( IsDroppedDown )
					{
						clr5 = StyleColor.DropDownArrowPressed;
					}
					else if ( IsHot )
					{
						clr5 = StyleColor.DropDownArrowHot;
					}
					else
					{
						clr5 = IsEnabled ? StyleColor.DropDownArrow : StyleColor.DropDownArrowDisabled;
					}

					ds.BackImage = info.GlyphSet.GetColored( StyleGlyph.SmallArrowDown, set[clr5], false );
					return true;

				case "ToolBarArrow":
					if ( IsBelowRibbonQat )
					{
						ds.BackImage = info.GlyphSet.GetColored( StyleGlyph.SmallArrowDown,
						  set[IsEnabled ? StyleColor.FormActiveEnabledArrow : StyleColor.FormActiveDisabledText],
						  false );
					}
					else
					{
						StyleColor clr1;
						if ( IsDroppedDown )
						{
							clr1 = StyleColor.ToolBarArrowPressed;
						}
						else if ( IsHot )
						{
							clr1 = StyleColor.ToolBarArrowHot;
						}
						else
						{
							clr1 = IsEnabled ? StyleColor.ToolBarArrowEnabled : StyleColor.ToolBarArrowDisabled;
						}

						ds.BackImage = info.GlyphSet.GetColored( StyleGlyph.SmallArrowDown, set[clr1], false );
					}
					return true;

				case "OuterDropDownArrow":
					StyleColor clr6;
					if ( !IsEnabled )
					{
						clr6 = StyleColor.StatusDropDownArrowDisabled;
					}
					else if ( IsDroppedDown )
					{
						clr6 = StyleColor.StatusDropDownArrowPressed;
					}
					else if ( IsHot )
					{
						clr6 = StyleColor.StatusDropDownArrowHot;
					}
					else
					{
						clr6 = StyleColor.StatusDropDownArrow;
					}
					ds.BackImage = info.GlyphSet.GetColored( StyleGlyph.SmallArrowDown, set[clr6], false );
					return true;
			}
			return false;
		}

		/// <summary>
		/// On the QAT the icon is always monochrome. Elsewhere the recolour is reset to transparent
		/// and only replaced by the theme's colour for the palette when that colour has a non-zero
		/// alpha, so a theme without a recolour leaves the icon's own colours.
		/// </summary>
		private void ApplyIconStyle( RibbonThemeStyle theme, StyleImagePalette palette = StyleImagePalette.RibbonItem )
		{
			if ( IsHostedInQAT )
			{
				_icon.ShowAsMonochrome = ShowAsMonochrome.Always;
			}
			else
			{
				Color c = Color.Transparent;
				_icon.Style.ForeColor = c;
				if ( theme != null )
				{
					c = theme.GetImageRecolor( palette );
				}
				if ( c.A != 0 )
				{
					_icon.Style.ForeColor = c;
				}

				_icon.ShowAsMonochrome = ShowAsMonochrome.Auto;
			}

			IconSet i = GetIconSet();
			if ( i != null )
			{
				_icon.SetIconSet( IconVisualState.Normal, i );
				UpdateIconVisibility();
			}
			// Image scaling on the icon follows IsHitTestEnabled.
			_icon.AllowImageScaling = IsHitTestEnabled;
		}

		/// <summary>
		/// Styles the items, group headers and zoom popup item, then picks one host arrangement by
		/// testing compact menu, status bar, panel, menu owner, drop-down owner,
		/// large-in-drop-down, extra owner, QAT and first-in-status-bar in that order. The first
		/// match wins and returns, so a reordering changes which layout an element sitting in
		/// several hosts gets.
		/// </summary>
		internal override void ApplyStyleRecursive( XStyleSet style )
		{
			ISupportDpi dpi = ( ISupportDpi )RibbonItem;
			RibbonThemeStyle info = style.RibbonStyle;

			// The gallery style is cloned before its ChildSpacing is changed, so the spacing of
			// this gallery does not leak into the shared style entry.
			_innards.Style = style[XGalleryStyles.Gallery].Clone();
			_innards.Style.ChildSpacing = dpi.LogicalToDeviceUnits( _itemSpacing );
			_innards.Orientation = Orientation.Horizontal;

			_arrow.Image = null;
			foreach ( object o in IsDisplayed )
			{
				XRibbonElement item = o as XRibbonElement;
				if ( item != null )
				{
					item.ApplyStyleRecursive( style );
				}
			}

			foreach ( MenuHeaderElement col in _innards.ItemPanels )
			{
				col.ApplyStyleRecursive( style );
			}

			if ( ZoomForm.InnerItem != null )
			{
				ZoomForm.InnerItem.ApplyStyleRecursive( style );
			}

			AutoWidth = true;

			// In compact-menu mode outside suppression the element auto-sizes from zero width and
			// skips all host styling below.
			if ( ShowsCompactMenu && !base.IsSuppressed )
			{
				if ( IsImageHidden )
				{
					SetCompactMode();
				}
				Width = 0;
				return;
			}

			if ( IsInStatusBar )
			{
				Style = style[XCommonStyles.SpreadContents];
				_label.Visible = false;
				if ( !IsImageHidden )
				{
					SetFullExtMode();
				}

				ApplyIconStyle( info, StyleImagePalette.DropDown );
				ResetLayout();

				CheckButton.Style = style[XMenuStyles.MenuItem];
				_fullPanel.Style = style[XCommonStyles.SpreadContents];

				// Height is the menu item height plus the style's padding and margins.
				Height = dpi.LogicalToDeviceUnits( info.ConstSet[StyleConst.MoreMenuItemHeight] );
				Height = Height + ( Style.Padding.Height + Style.Margins.Height );

				MenuImageRow.Style = style[XMenuStyles.MenuImageCell];
				int size = dpi.LogicalToDeviceUnits( 16 );
				MenuImageRow.Size = MenuImageRow.Style.Inflate( size, size );

				_icon.Style = style[IsBorderDrawn ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage];
				_icon.Size = _icon.Style.Inflate( size, size );

				_fullLabelPanel.Style = style[XMenuStyles.MenuLabelCell];
				_textButton.Style = style[XMenuStyles.LabelText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont( new UpdatingItemFontEventArgs( RibbonItem as RibbonItem2, _textButton ) { IsHostedInGroup = true } );
				_textButton.Height = _textButton.Style.InflateHeight( style.textHeight );

				_fullArrowPanel.Style = style[XMenuStyles.SubmenuArrowCell];
				_arrow.Style = style[XMenuStyles.SubmenuArrowElement];
				_arrow.Size = info.GlyphSet.GetSize( StyleGlyph.SubmenuArrow );

				return;
			}

			// In a ribbon panel the arrow is sized after ApplySizing, because its height matches
			// whichever text element ApplySizing left visible.
			if ( IsInPanel )
			{
				if ( IsImageHidden )
				{
					SetCompactMode();
				}

				ApplyIconStyle( info, StyleImagePalette.RibbonItem );
				_smallArrowPanel.Style = style[XElementStyles.Text2ArrowCell];
				_arrow.Style = style[XCommonStyles.DropDownArrow];
				_arrow.Width = _arrow.Style.InflateWidth( info.GlyphSet.GetSize( StyleGlyph.SmallArrowDown ).Width );
				ApplySizing( GroupSizingMode, style );

				if ( _label.Visible )
				{
					_arrow.Height = _label.Height;
					return;
				}
				_arrow.Height = _textButton.Height;
				return;
			}

			Style = style[XCommonStyles.SpreadContents];
			_label.Visible = false;

			// Menu owners use the QAT item height, with the toolbar look for inline layout and the
			// QAT look otherwise.
			if ( IsInMenuOwner )
			{
				if ( IsImageHidden )
				{
					SetCompactMode();
				}

				ApplyIconStyle( info, StyleImagePalette.FormItem );
				Height = dpi.LogicalToDeviceUnits( info.ConstSet[StyleConst.QatItemHeight] );

				if ( ShowsInlineLayout )
				{
					_textButton.Style = style[XCommonStyles.ConfigText];
					CheckButton.Style = style[XElementStyles.ToolBarButton];
					_arrow.Style = style[XCommonStyles.ToolBarArrow];
					_icon.Style = style[IsBorderDrawn ? XCommonStyles.ConfigButtonImageFlip : XCommonStyles.ConfigButtonImage];
				}
				else
				{
					_textButton.Style = style[XQatStyles.QatText];
					CheckButton.Style = style[XElementStyles.SmallButton];
					_arrow.Style = style[XCommonStyles.DropDownArrow];
					_icon.Style = style[IsBorderDrawn ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage];
				}

				RibbonItem.RibbonControl.RaiseUpdatingItemFont( new UpdatingItemFontEventArgs( RibbonItem as RibbonItem2, _textButton ) { IsHostedInToolBar = true } );
				_smallArrowPanel.Style = style[XElementStyles.Text2ArrowCell];
				_textButton.Height = _textButton.Style.InflateHeight( style.textHeight );
				_arrow.Width = _arrow.Style.InflateWidth( info.GlyphSet.GetSize( StyleGlyph.SmallArrowDown ).Width );
				_arrow.Height = _textButton.Height;

				ResetLayout();
				return;
			}

			if ( IsInDropDownOwner )
			{
				if ( IsImageHidden )
				{
					SetCompactMode();
				}

				if ( IsInPanelWrapper )
				{
					ApplyIconStyle( info, StyleImagePalette.FormItem );
					_textButton.Style = style[XCommonStyles.ConfigText];
					CheckButton.Style = style[XElementStyles.ConfigToolBarButton];
					_arrow.Style = style[XCommonStyles.ToolBarArrow];
				}
				else
				{
					ApplyIconStyle( info, StyleImagePalette.RibbonItem );
					_textButton.Style = style[XCommonStyles.NormalText];
					CheckButton.Style = style[XElementStyles.SmallButton];
					_arrow.Style = style[XCommonStyles.DropDownArrow];
				}

				RibbonItem.RibbonControl.RaiseUpdatingItemFont( new UpdatingItemFontEventArgs( RibbonItem as RibbonItem2, _textButton ) { IsHostedInToolBar = true } );
				Height = dpi.LogicalToDeviceUnits( info.ConstSet[StyleConst.SmallItemHeight] );
				_icon.Style = style[IsBorderDrawn ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
				_smallArrowPanel.Style = style[XElementStyles.Text2ArrowCell];
				_textButton.Height = _textButton.Style.InflateHeight( style.textHeight );
				_arrow.Width = _arrow.Style.InflateWidth( info.GlyphSet.GetSize( StyleGlyph.SmallArrowDown ).Width );
				_arrow.Height = _textButton.Height;

				ResetLayout();
				return;
			}

			// Large menu item: SetFullMode builds the icon, bold title, description and submenu
			// arrow once, and later passes reuse it while IsTextWrapped stays set.
			if ( IsLargeInDropDown )
			{
				if ( !IsTextWrapped )
				{
					SetFullMode();
				}

				ApplyIconStyle( info, StyleImagePalette.DropDown );

				_icon.SetFlags( ElementFlags.AutoWidth, true, false );
				_icon.SetFlags( ElementFlags.AutoHeight, true, false );

				// The description is only re-added when its text differs from the cached copy,
				// which avoids rebuilding the paragraph on every style pass.
				if ( base.IsFocusable2 != _fullDescCache )
				{
					_fullDescElement.Children.Clear();
					_fullDescElement.AddText( base.IsFocusable2 );
					_fullDescCache = base.IsFocusable2;
				}

				// With no description the title fills the whole item; otherwise it docks at the
				// top and the description fills below it.
				_fullPanel.SetDock( _fullLabelPanel,
					string.IsNullOrEmpty( base.IsFocusable2 ) ? DockStyle.Fill : DockStyle.Top );

				CheckButton.Style = style[XMenuStyles.MenuItem];

				RibbonMenuItem group = RibbonItem.Owner as RibbonMenuItem;
				// The button is stretched to the parent column's width only when the owning menu
				// item's large drop-down width is at least 100 logical pixels.
				bool smallWidth = group != null && group.LargeItemDropDownWidth < dpi.LogicalToDeviceUnits( 100 );

				if ( Parent is ColumnPanel && !smallWidth )
				{
					CheckButton.Width = Parent.Width;
				}

				_fullPanel.Style = style[XCommonStyles.SpreadContents];

				MenuImageRow.Style = style[XMenuStyles.MenuImageCell];
				int size = dpi.LogicalToDeviceUnits( 32 );
				MenuImageRow.Size = MenuImageRow.Style.Inflate( size, size );

				_icon.Style = style[IsBorderDrawn ? XMenuStyles.AppSubButtonImageFlip : XMenuStyles.AppSubButtonImage];
				_icon.Size = _icon.Style.Inflate( size, size );

				_fullLabelPanel.Style = style[XMenuStyles.LargeLabelCell];

				_textButton.Style = style[XMenuStyles.BoldText];
				_textButton.Height = _textButton.Style.InflateHeight( style.menuBoldHeight );

				_fullDescRowPanel.Style = style[XMenuStyles.DescriptionCell];
				_fullDescElement.Style = style[XMenuStyles.DescriptionElement];

				_fullArrowPanel.Style = style[XMenuStyles.SubmenuArrowCell];
				_arrow.Style = style[XMenuStyles.SubmenuArrowElement];
				_arrow.Size = info.GlyphSet.GetSize( StyleGlyph.SubmenuArrow );

				SetLargeIconSize();
				return;
			}

			if ( IsInExtraOwner )
			{
				if ( !IsImageHidden )
				{
					SetFullExtMode();
				}

				ApplyIconStyle( info, StyleImagePalette.DropDown );
				ResetLayout();

				CheckButton.Style = style[XMenuStyles.MenuItem];
				_fullPanel.Style = style[XCommonStyles.SpreadContents];

				MenuImageRow.Style = style[XMenuStyles.MenuImageCell];
				int size = dpi.LogicalToDeviceUnits( 16 );
				MenuImageRow.Size = MenuImageRow.Style.Inflate( size, size );

				_icon.Style = style[IsBorderDrawn ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage];
				_icon.Size = _icon.Style.Inflate( size, size );

				_fullLabelPanel.Style = style[XMenuStyles.MenuLabelCell];
				_textButton.Style = style[XMenuStyles.LabelText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont( new UpdatingItemFontEventArgs( RibbonItem as RibbonItem2, _textButton ) { IsHostedInMenu = true } );
				_textButton.Height = _textButton.Style.InflateHeight( style.textHeight );

				_fullArrowPanel.Style = style[XMenuStyles.SubmenuArrowCell];
				_arrow.Style = style[XMenuStyles.SubmenuArrowElement];
				_arrow.Size = info.GlyphSet.GetSize( StyleGlyph.SubmenuArrow );

				return;
			}

			if ( IsHostedInQAT )
			{
				if ( IsImageHidden )
				{
					SetCompactMode();
				}

				ApplyIconStyle( info, StyleImagePalette.FormItem );
				Height = dpi.LogicalToDeviceUnits( info.ConstSet[StyleConst.QatItemHeight] );

				CheckButton.Style = style[XElementStyles.SmallButton];
				_icon.Style = style[IsBorderDrawn ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage];
				_smallArrowPanel.Style = style[XElementStyles.Text2ArrowCell];
				ResetLayout();

				_textButton.Style = style[XQatStyles.QatText];
				_textButton.Height = _textButton.Style.InflateHeight( style.textHeight );
				_textButton.Visible = !HasCustomImage;

				_arrow.Style = style[XCommonStyles.DropDownArrow];
				_arrow.Width = _arrow.Style.InflateWidth( info.GlyphSet.GetSize( StyleGlyph.SmallArrowDown ).Width );
				_arrow.Height = _textButton.Height;

				// On the QAT an unset or auto-filled tooltip is replaced with the text minus
				// accelerators and marked as auto-filled, since the text may be hidden when a
				// custom image exists.
				if ( IsDropTarget || ToolTip.Length == 0 )
				{
					ToolTip = DisplayHelpers.RemoveAccelerators( Text );
					IsDropTarget = true;
				}
				return;
			}

			// The status mode panels are only built when IsLabelHidden is not already set, so
			// repeated style passes keep the same panels.
			if ( IsFirstInStatusBar )
			{
				if ( !IsLabelHidden )
				{
					SetStatusMode();
				}

				ApplyIconStyle( info, StyleImagePalette.StatusBar );
				Height = dpi.LogicalToDeviceUnits( info.ConstSet[StyleConst.StatusBarHeight] );

				CheckButton.Style = style[XStatusBarStyles.StatusButton];
				_icon.Style = style[IsBorderDrawn ? XCommonStyles.OuterButtonImageFlip : XCommonStyles.OuterButtonImage];

				_fullLabelPanel.Style = style[XCommonStyles.SpreadContents];
				_smallArrowPanel.Style = style[XCommonStyles.SpreadContents];

				StatusBarControl statusBar = RibbonItem.RibbonControl as StatusBarControl;
				if ( statusBar != null && statusBar.KeyTipsVisible )
				{
					_textButton.Style = style[XCommonStyles.OuterTextWithHotKey];
				}
				else
				{
					_textButton.Style = style[XCommonStyles.OuterText];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemFont( new UpdatingItemFontEventArgs( RibbonItem as RibbonItem2, _textButton ) );
				_textButton.Height = _textButton.Style.InflateHeight( style.textHeight );
				_arrow.Style = style[XCommonStyles.OuterDropDownArrow];
				_arrow.Width = _arrow.Style.InflateWidth( info.GlyphSet.GetSize( StyleGlyph.SmallArrowDown ).Width );
				_arrow.Height = _textButton.Height;

				ResetLayout();
			}
		}

		protected override void OnStateChanged( ElementFlags oldFlags )
		{
			base.OnStateChanged( oldFlags );

			// The XOR detects a change of the hot flag between the old and the current state, so
			// the hot look is only updated on entering or leaving.
			if ( IsGalleryMode && ( IsHot ^ ( oldFlags & ElementFlags.Hot ) == ElementFlags.Hot ) )
			{
				UpdateHotState();
			}
		}

		/// <summary>
		/// With a hosted panel, its size is remembered and the strip content is sized to its width
		/// and to its height capped at 420 logical pixels; a 600-pixel panel at 96 DPI gives 420.
		/// The items are rebuilt after the base opens so group headers can be added.
		/// </summary>
		internal override void BeginOpen()
		{
			if ( HasGalleryPanel )
			{
				_priorPanelSize = GalleryControl.Control.Size;
				ItemsPanel.OpeningGallery();
				int max = ScaleToDeviceDPI( 420 );
				_innerScroll.ContentElement.Width = GalleryControl.Control.Width;
				_innerScroll.ContentElement.Height = Math.Min( GalleryControl.Control.Height, max );
			}
			base.BeginOpen();

			_innards.RebuildItems();
			_pane.RefreshStyle();
		}

		/// <summary>
		/// Restores the hosted control's size, updates the hot look in strip mode, and rebuilds the
		/// items for the strip; _restoreFocus makes the next Render hand focus back.
		/// </summary>
		internal override void EndClose()
		{
			_restoreFocus = true;
			if ( HasGalleryPanel && !_priorPanelSize.IsEmpty )
			{
				ItemsPanel.ClosingGallery();
				GalleryControl.Control.Size = _priorPanelSize;
			}

			if ( IsGalleryMode )
			{
				UpdateHotState();
			}

			base.EndClose();
			base.GetDaysLeft();
			_innards.RebuildItems();
		}

		/// <summary>
		/// While items are moved back into the strip, the saved scroll position is restored when a
		/// non-item element or the saved selection arrives.
		/// </summary>
		internal override void OnItemAdded( Element element )
		{
			XRibbonGalleryItem item = element as XRibbonGalleryItem;
			if ( IsGalleryMode )
			{
				if ( item == null || item == _savedSelectedItem )
				{
					_innerScroll.SmoothScrolling = false;
					_innerScroll.ScrollPosition = _savedScrollPosition;
					_innerScroll.SmoothScrolling = true;

					ScrollUpdated();
				}
			}

			base.OnItemAdded( element );
		}

		internal override void OnItemRemoved()
		{
			if ( IsGalleryMode )
			{
				_innerScroll.SmoothScrolling = false;
				_innerScroll.ScrollPosition = _savedScrollPosition;
				_innerScroll.SmoothScrolling = true;

				ScrollUpdated();
			}
			base.OnItemRemoved();
		}

		/// <summary>
		/// In strip mode a pending relayout lays out once, rebuilds the items and lays out again,
		/// then scrolls the selection into view. In compact mode a pending text re-split is done
		/// with the current Graphics, and in the large menu layout a change in description width
		/// marks the paragraph dirty so it wraps again.
		/// </summary>
		public override void Layout( Graphics g )
		{
			if ( IsGalleryMode )
			{
				base.Layout( g );
				if ( NeedsRelayout )
				{
					NeedsRelayout = false;
					NotifyReleased();
					base.Layout( g );

					IsInDesignMode();
				}

				return;
			}

			if ( IsPressedState )
			{
				IsPressedState = false;
				DisplayHelpers.SplitTextElements( g, _plainText, _textButton, _label );
			}

			if ( !IsTextWrapped )
			{
				base.Layout( g );
				return;
			}

			int oldWidth = _fullDescElement.Width;
			base.Layout( g );

			// An old width of zero means the first layout, where the paragraph has nothing to
			// rewrap.
			if ( oldWidth != 0 && oldWidth != _fullDescElement.Width )
			{
				_fullDescElement.SetDirty();
			}
		}

		public override void Render( Graphics g, Rectangle r )
		{
			// The text split can also happen here, in case Render runs before a Layout that would
			// consume the flag.
			if ( !IsGalleryMode && IsPressedState )
			{
				IsPressedState = false;
				DisplayHelpers.SplitTextElements( g, _plainText, _textButton, _label );
			}

			base.Render( g, r );

			// After the popup closes, focus goes to the hosted panel's matching item when
			// possible; failing that, FocusedObject is focused directly if it is a Control.
			if ( _restoreFocus )
			{
				_restoreFocus = false;

				if ( HasGalleryPanel && FocusedObject != null && !ItemsPanel.FocusItem( FocusedObject ) )
				{
					Control c = FocusedObject as Control;
					if ( c != null )
					{
						c.Focus();
					}
				}
			}
		}

		/// <summary>
		/// Empty rectangle in strip mode or when the text button is hidden.
		/// </summary>
		public override Rectangle GetTextRect( XView xView )
		{
			Rectangle r = Rectangle.Empty;
			if ( !IsGalleryMode && _textButton.Visible )
			{
				r = xView.GetBounds( _textButton );
			}
			return r;
		}

		/// <summary>
		/// Only the compact arrangement has a separate arrow to treat as the drop-down spot.
		/// </summary>
		public override Element GetDropDownSpot()
		{
			if ( !IsGalleryMode )
			{
				return _arrow;
			}
			return null;
		}

		/// <summary>
		/// Hot and pressed are passed on to the image cell only in the full-extended layout, where
		/// MenuImageRow exists.
		/// </summary>
		protected override void ProcessHotChanged()
		{
			if ( IsImageHidden )
			{
				MenuImageRow.IsHot = IsHot;
			}
		}

		protected override void ProcessPressedChanged()
		{
			if ( IsImageHidden )
			{
				MenuImageRow.IsPressed = IsPressed;
			}
		}

		/// <summary>
		/// Recomputes the two DPI-scaled constants set in Initialize.
		/// </summary>
		protected override void RescaleConstantsForDpi( int deviceDpiOld, int deviceDpiNew )
		{
			base.RescaleConstantsForDpi( deviceDpiOld, deviceDpiNew );

			_vertScroll.ButtonSize = ( ( ISupportDpi )RibbonItem ).LogicalToDeviceUnits( 21 );
			_scrollPanel.Style.Padding = ( ( ISupportDpi )RibbonItem ).LogicalToDeviceUnits( 2, 2, 1, 0 );
		}

		internal new void NotifyReleased()
		{
			_innards?.RebuildItems();
		}

		/// <summary>
		/// Lays out the items and sets the scroll bar range in device pixels. Without a hosted
		/// panel the maximum is rounded down to whole rows: with items 60 high, spacing 5, item
		/// area 200 and viewport 60, (200 + 5) / 65 = 3 rows, 3 * 65 - 5 - 60 = 130. SmallChange is
		/// one row, 65, so this example allows two clicks down.
		/// </summary>
		private void UpdateScrollProps()
		{
			Control host = HostControl;
			if ( host != null )
			{
				// Item sizes and widths are recomputed here only while closed; the popup decides
				// its own width while dropped down.
				if ( !IsDroppedDown )
				{
					GetForegroundWindow();
				}

				using ( Graphics g = host.CreateGraphics() )
				{
					_innards.Layout( g );
				}

				_vertScroll.Minimum = 0;

				ISupportDpi dpi = ( ISupportDpi )RibbonItem;
				int vSpacing = dpi.LogicalToDeviceUnits( _itemSpacing.Height );
				int vItemSize = dpi.LogicalToDeviceUnits( _itemSize.Height );

				int maximum;
				if ( HasGalleryPanel )
				{
					// With a hosted panel the range is simply the panel height beyond the
					// viewport.
					maximum = GalleryControl.Control.Height - _innerScroll.Height;
				}
				else
				{
					maximum = ( _innards.Height + vSpacing ) / ( vItemSize + vSpacing ) * ( vItemSize + vSpacing )
						- vSpacing - _innerScroll.Height;
				}
				_vertScroll.Maximum = maximum;

				_vertScroll.SmallChange = vItemSize + vSpacing;
			}
		}

		/// <summary>
		/// Sets the strip and items width. A hosted panel supplies width and height directly;
		/// otherwise each item is sized and the width is columns times item width plus the gaps
		/// between them, for example 3 * 72 + 2 * 4 = 224 at 96 DPI. While dropped down, any group
		/// header wider than that widens the panel.
		/// </summary>
		internal new void GetForegroundWindow()
		{
			int width;
			if ( HasGalleryPanel )
			{
				width = GalleryControl.Control.Width;
				_innards.Height = GalleryControl.Control.Height;
			}
			else
			{
				ISupportDpi dpi = ( ISupportDpi )RibbonItem;
				foreach ( object o in IsDisplayed )
				{
					XRibbonGalleryItem item = o as XRibbonGalleryItem;
					if ( item != null )
					{
						item.Size = dpi.LogicalToDeviceUnits( _itemSize );
					}
				}

				int cols = _innerColumns;
				width = dpi.LogicalToDeviceUnits( _itemSize.Width ) * cols + dpi.LogicalToDeviceUnits( _itemSpacing.Width ) * ( cols - 1 );

				IEnumerable<MenuHeaderElement> headers = _innards.Children.OfType<MenuHeaderElement>();
				if ( IsDroppedDown && headers.Any() )
				{
					using ( Graphics g = HostControl.CreateGraphics() )
					{
						foreach ( MenuHeaderElement col in headers )
						{
							col.Layout( g );
							width = Math.Max( col.Width, width );
						}
					}
				}
			}

			_innerScroll.Width = width;
			_innards.Width = width;
		}

		/// <summary>
		/// The scroll bar counts down in positive values while the scroll position moves negative,
		/// hence the negation.
		/// </summary>
		private void OnVertScrollValueChanged( object sender, EventArgs e )
		{
			_innerScroll.ScrollPosition = new Point( 0, -_vertScroll.Value );
			ScrollUpdated();
		}

		/// <summary>
		/// Up is enabled while the strip is scrolled at all, down while it has not reached
		/// -Maximum; with Maximum 130, a position of -130 disables the down button.
		/// </summary>
		private void ScrollUpdated()
		{
			int pos = _innerScroll.ScrollPosition.Y;
			_vertScroll.LineUpButton.Enabled = ( pos < 0 );
			_vertScroll.LineDownButton.Enabled = ( pos > -_vertScroll.Maximum );
		}

		/// <summary>
		/// Only flags the split; the work happens on the next Layout or Render, where a Graphics is
		/// available for measuring.
		/// </summary>
		public void RewrapText()
		{
			if ( IsTextOnly )
			{
				IsPressedState = true;
			}
		}

		/// <summary>
		/// A pending split is cancelled and nothing else changes; otherwise, in text-only mode, the
		/// whole text returns to _textButton and _label is emptied.
		/// </summary>
		public void UnwrapText()
		{
			if ( IsPressedState )
			{
				IsPressedState = false;
				return;
			}

			if ( IsTextOnly )
			{
				_textButton.Text = _plainText;
				_label.Text = string.Empty;
			}
		}

		/// <summary>
		/// Empties every arrangement panel and resets the three mode flags, so exactly one Set*Mode
		/// can set its own flag afterwards.
		/// </summary>
		private void CleanRenderPanels()
		{
			CheckButton.Children.Clear();
			_smallArrowPanel.Children.Clear();
			if ( _fullLabelPanel != null )
				_fullLabelPanel.Children.Clear();
			if ( _fullPanel != null )
				_fullPanel.Children.Clear();
			if ( MenuImageRow != null )
				MenuImageRow.Children.Clear();
			if ( _fullLabelPanel != null )
				_fullLabelPanel.Children.Clear();
			if ( _fullDescRowPanel != null )
				_fullDescRowPanel.Children.Clear();
			if ( _fullArrowPanel != null )
				_fullArrowPanel.Children.Clear();

			IsLabelHidden = false;
			IsTextWrapped = false;
			IsImageHidden = false;
		}

		/// <summary>
		/// Restores the compact button arrangement with the label and arrow back in the arrow
		/// panel.
		/// </summary>
		private void SetCompactMode()
		{
			CleanRenderPanels();
			_smallArrowPanel.Children.Add( _label );
			_smallArrowPanel.Children.Add( _arrow );
			ConfigureLayout( false );
		}

		/// <summary>
		/// Icon hidden, text centred in its own row panel, then label and arrow; IsLabelHidden
		/// marks this mode as built.
		/// </summary>
		private void SetStatusMode()
		{
			CleanRenderPanels();

			_fullLabelPanel = new RowPanel(); // text centering

			CheckButton.Children.Add( _icon );
			CheckButton.Children.Add( _fullLabelPanel );
			CheckButton.Children.Add( _smallArrowPanel );

			_fullLabelPanel.Children.Add( _textButton );

			_smallArrowPanel.Children.Add( _label );
			_smallArrowPanel.Children.Add( _arrow );

			_icon.Visible = false;

			IsLabelHidden = true;
		}

		/// <summary>
		/// Builds new panels each time it runs: the image on the left, arrow on the right, title on
		/// top and the description filling the rest. IsTextWrapped marks this mode as built.
		/// </summary>
		private void SetFullMode()
		{
			CleanRenderPanels();

			_fullPanel = new DockPanel();
			MenuImageRow = new RowPanel();
			_fullLabelPanel = new RowPanel();
			_fullArrowPanel = new RowPanel();
			_fullDescRowPanel = new RowPanel();
			_fullDescElement = new ParagraphElement();
			CheckButton.Children.Add( _fullPanel );
			MenuImageRow.Children.Add( _icon );
			_fullLabelPanel.Children.Add( _textButton );
			_fullDescRowPanel.Children.Add( _fullDescElement );
			_fullArrowPanel.Children.Add( _arrow );

			_fullPanel.AddChild( MenuImageRow, DockStyle.Left );
			_fullPanel.AddChild( _fullArrowPanel, DockStyle.Right );
			_fullPanel.AddChild( _fullLabelPanel, DockStyle.Top );
			_fullPanel.AddChild( _fullDescRowPanel, DockStyle.Fill );

			_icon.Visible = true;
			IsTextWrapped = true;
		}

		/// <summary>
		/// Like SetFullMode without the description row, so the title fills the middle;
		/// IsImageHidden marks this mode as built.
		/// </summary>
		private void SetFullExtMode()
		{
			CleanRenderPanels();

			_fullPanel = new DockPanel();
			MenuImageRow = new RowPanel();
			_fullLabelPanel = new RowPanel();
			_fullArrowPanel = new RowPanel();
			CheckButton.Children.Add( _fullPanel );
			MenuImageRow.Children.Add( _icon );
			_fullLabelPanel.Children.Add( _textButton );
			_fullArrowPanel.Children.Add( _arrow );

			_fullPanel.AddChild( MenuImageRow, DockStyle.Left );
			_fullPanel.AddChild( _fullArrowPanel, DockStyle.Right );
			_fullPanel.AddChild( _fullLabelPanel, DockStyle.Fill );

			_icon.Visible = true;
			IsImageHidden = true;
		}

		/// <summary>
		/// Returning false leaves the wheel event unhandled by this panel.
		/// </summary>
		private class NoWheelScrollablePanel : ScrollablePanel
		{
			internal NoWheelScrollablePanel()
				: base( new Style() )
			{
			}

			public override bool OnMouseWheel( MouseEventArgs e )
			{
				return false;
			}
		}

		/// <summary>
		/// Keeps the logical item list in Items apart from Children; RebuildItems derives Children
		/// from Items, and LayoutChildren flows the children left to right and wraps them into
		/// rows.
		/// </summary>
		private class GalleryItemsPanel : FlowPanel
		{
			private XRibbonGallery _owner;
			private readonly ElementList _items;

			internal GalleryItemsPanel( XRibbonGallery gall )
			{
				_owner = gall;
				_items = new ElementList( this );
				HitTestable = true;
			}

			public ElementList Items
			{
				get { return _items; }
			}

			public IEnumerable<MenuHeaderElement> ItemPanels
			{
				get { return Children.OfType<MenuHeaderElement>(); }
			}

			/// <summary>
			/// A hosted panel replaces all items. Otherwise items without a key come first, in list
			/// order, and each group follows with a header, with groups ordered by the first
			/// appearance of their key. Grouped items whose ribbon item is hidden are left out, and
			/// a group with no visible items gets no header.
			/// </summary>
			public void RebuildItems()
			{
				Children.Clear();

				if ( _owner.HasGalleryPanel )
				{
					Children.Add( _owner.GalleryControl.XRibbonElement );
					return;
				}

				IEnumerable<XRibbonGalleryItem> items = Items.Cast<XRibbonGalleryItem>();
				IEnumerable<IGrouping<string, XRibbonGalleryItem>> groups = items
					.Where( x => x.RibbonItem.Visible && !string.IsNullOrEmpty( x.ItemKey ) )
					.GroupBy( x => x.ItemKey );

				foreach ( XRibbonGalleryItem ungrouped in items.Where( x => string.IsNullOrEmpty( x.ItemKey ) ) )
				{
					Children.Add( ungrouped );
				}

				foreach ( IGrouping<string, XRibbonGalleryItem> grp in groups )
				{
					MenuHeaderElement header = new MenuHeaderElement( _owner.RibbonItem );
					header.Text = grp.Key;
					Children.Add( header );

					// A new header only gets its style here when style settings exist; otherwise
					// it is styled by the next ApplyStyleRecursive.
					if ( _owner.StyleSettings != null )
						header.ApplyStyleRecursive( _owner.StyleSettings.StyleSet );

					foreach ( XRibbonGalleryItem item in grp )
					{
						Children.Add( item );
					}
				}
			}

			/// <summary>
			/// Only runs when the panel is dirty. Each visible child is placed at the running
			/// point; one that would overflow the line starts a new row below the tallest child of
			/// the current row, unless it is the first on its line.
			/// </summary>
			protected override void LayoutChildren( Graphics g )
			{
				if ( IsDirty )
				{
					Rectangle bounds = ContentBounds;
					Point runner = bounds.Location;
					Style s = RenderStyle;
					int hSpacing = s.ChildSpacing.Width;
					int vSpacing = s.ChildSpacing.Height;
					bool rightToLeft = RightToLeft;
					int lineHeight = 0;
					bool newLine = true;

					// adjust runner for start
					if ( rightToLeft )
					{
						runner.X += bounds.Width;
					}

					foreach ( Element jk in Children )
					{
						string labelFilter = _owner.FiltersByGroup ? _owner.SelectedGroupName : string.Empty;

						// show hide group headers in scrollviews
						MenuHeaderElement col = jk as MenuHeaderElement;
						if ( col != null )
						{
							// Group headers show only in the popup, and with a group filter only
							// the header whose text matches it stays visible.
							jk.Visible = _owner.IsDroppedDown;

							if ( jk.Visible && _owner.FiltersByGroup && !string.IsNullOrEmpty( labelFilter ) && labelFilter != col.Text )
							{
								jk.Visible = false;
							}
						}

						XRibbonGalleryItem item = jk as XRibbonGalleryItem;
						if ( item != null && item.RibbonItem.Visible )
						{
							item.Visible = true;
						}

						// apply filters
						if ( _owner.IsDroppedDown && item != null && !string.IsNullOrEmpty( labelFilter ) && labelFilter != item.ItemKey )
						{
							item.Visible = false;
						}

						if ( jk.Visible )
						{
							if ( jk.IsDirty )
							{
								// if a hosted control then stretch it out
								ControlHostRibbonElement host = jk as ControlHostRibbonElement;
								// A hosted control is stretched to fill the panel's content area.
								if ( host != null )
								{
									host.HostElement.Width = bounds.Width;
									host.HostElement.Height = bounds.Height;
								}

								// Headers take the full content width, so each one sits alone on
								// its row and pushes the following items to the next row.
								if ( jk is MenuHeaderElement )
								{
									jk.Width = bounds.Width;
									jk.Height = -1;
								}

								jk.Layout( g );
							}

							if ( !rightToLeft )
							{
								// move down line if we are entering new column
								if ( !newLine && runner.X + jk.Width > bounds.Right )
								{
									newLine = true;
									runner.Y += lineHeight + vSpacing;
									runner.X = bounds.X;
									lineHeight = 0;
								}

								jk.Location = runner;

								// A zero-width child is placed but does not advance the running
								// point or end a new line.
								if ( jk.Width > 0 )
								{
									newLine = false;
									lineHeight = Math.Max( lineHeight, jk.Height );
									runner.X += jk.Width + hSpacing;
								}
							}
							else
							{
								// Right-to-left mirrors the same rule, running from the right edge
								// and placing each child to the left of the running point.
								if ( !newLine && runner.X - jk.Width < bounds.X )
								{
									newLine = true;
									runner.Y += lineHeight + vSpacing;
									runner.X = bounds.Right;
									lineHeight = 0;
								}

								jk.Location = new Point( runner.X - jk.Width, runner.Y );

								if ( jk.Width > 0 )
								{
									newLine = false;
									lineHeight = Math.Max( lineHeight, jk.Height );
									runner.X -= jk.Width + hSpacing;
								}
							}
						}
					} // end for loop
				}
			}
		}

		/// <summary>
		/// Each read of ToolTipText raises ToolTipShowing2 with the base text and returns whatever
		/// text the handlers leave in the arguments.
		/// </summary>
		internal class ToolTipLineButton : ScrollBarElement.ScrollBarLineButton, IToolTipHost, IToolTipElement
		{
			public override string ToolTipText
			{
				get
				{
					ElementToolTipEventArgs einfo = new ElementToolTipEventArgs( base.ToolTipText );
					ToolTipShowing2?.Invoke( this, einfo );
					return einfo.Text;
				}
				set
				{
					base.ToolTipText = value;
				}
			}

			public event EventHandler<ElementToolTipEventArgs> ToolTipShowing2;
		}
	}
}
