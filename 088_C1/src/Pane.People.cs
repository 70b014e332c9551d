/*
 * Supplies the drop-down parts built around scroll stacks. A resize grip lets the user drag a
 * drop-down's height, moving the form, its host view and the owner's scroll stack together from
 * values captured on mouse-down. Vertical and horizontal panes wrap their items in a scroll stack
 * whose arrow buttons get their own glyph sub-elements, restyled by ApplyStyles and colored by
 * UpdateStyle, and scrolling leaves key-tip mode. The horizontal stack corrects its scroll offset
 * when its arrows first appear and re-marks an arrow as hot if the cursor is still on it. A tab
 * popup pane holds a header panel with an arrow panel docked right.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// Vertical resize grip for a StackDropDownPane; all sizes during a drag are computed from the
/// start values, not from the previous move.
/// </summary>
internal class DropDownResizeGrip : RowPanel
{
	private StackDropDownPane _owner;
	private Point _startPoint;
	private int _ownerButtonPrevTop;
	private int _ownerButtonPrevHeight;
	private int _peopleFamilyListStartHeight;
	private int _ownerDialogStartHeight;
	private bool _isDragging;

	internal DropDownResizeGrip(StackDropDownPane owner)
	{
		_owner = owner;
		this.HitTestable = true;
	}

	public override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);
		if (e.Button == MouseButtons.Left)
		{
			RibbonDropDownForm dd = this._owner.OwnerDropDown.DropDownForm;
			XView host = this._owner.HostControl as XView;
			if (dd != null && host != null)
			{
				// The region is cleared for the drag and rebuilt by UpdateRegion on release;
				// IsRepositioning stays true in between.
				dd.Region = null;
				// Stored in screen coordinates so moving the form during the drag does not shift
				// the reference point.
				this._startPoint = host.PointToScreen(e.Location);
				this._ownerButtonPrevTop = dd.Top;
				this._ownerButtonPrevHeight = dd.Height;
				this._peopleFamilyListStartHeight = host.Height;
				this._ownerDialogStartHeight = _owner.ScrollStack.Height;
				dd.IsRepositioning = true;
				_isDragging = true;
			}
		}
	}

	public override void OnMouseUp(MouseEventArgs e)
	{
		base.OnMouseUp(e);
		if (e.Button == MouseButtons.Left)
		{
			RibbonDropDownForm dd = this._owner.OwnerDropDown.DropDownForm;
			if (dd != null)
			{
				dd.IsRepositioning = false;
				dd.UpdateRegion();
			}
			_isDragging = false;
		}
	}

	public override void OnMouseLostCapture(MouseEventArgs e)
	{
		// Ends the drag through OnMouseUp, which acts only when the arguments report the left
		// button.
		OnMouseUp(e);
	}

	public override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		if (_isDragging)
		{
			RibbonDropDownForm dd = this._owner.OwnerDropDown.DropDownForm;
			XView host = this._owner.HostControl as XView;
			if (dd != null && host != null)
			{
				Point pt = host.PointToScreen(e.Location);
				int yDiff = pt.Y - this._startPoint.Y;
				// Grip on top: dragging up (negative yDiff) moves the form's top up and grows
				// form, host and scroll stack by the same amount.
				if (this._owner.ComboGripOnTop)
				{
					// Clamp keeps host height at least StackMinWidth. Example: start 200, minimum
					// 80, drag down 150: 200-150 = 50 < 80, so yDiff becomes 120, the host becomes
					// 80, and the form's top moves down 120 while its height drops 120.
					if ((this._peopleFamilyListStartHeight - yDiff) < this._owner.StackMinWidth)
						yDiff = this._peopleFamilyListStartHeight - _owner.StackMinWidth;
					dd.SetBounds(0, (this._ownerButtonPrevTop + yDiff), 0, (this._ownerButtonPrevHeight - yDiff), BoundsSpecified.Y | BoundsSpecified.Height);
					host.Height = this._peopleFamilyListStartHeight - yDiff;
					_owner.ScrollStack.Height = this._ownerDialogStartHeight - yDiff;
				}
				else
				{
					// Grip at bottom: the top stays put. Dragging up 150 from 200 with minimum 80
					// clamps yDiff to -120, leaving the host at 80.
					if ((this._peopleFamilyListStartHeight + yDiff) < this._owner.StackMinWidth)
						yDiff = this._owner.StackMinWidth - this._peopleFamilyListStartHeight;
					dd.Height = (this._ownerButtonPrevHeight + yDiff);
					host.Height = (this._peopleFamilyListStartHeight + yDiff);
					_owner.ScrollStack.Height = this._ownerDialogStartHeight + yDiff;
				}
			}
		}
	}

}

/// <summary>
/// DropDown.Pane（縦方向バージョン）
/// </summary>
internal class VerticalScrollDropDownPane : XRibbonDropDownPane
{
	private RowPanel _previousScrollButtonSubElement;
	private RowPanel _nextScrollButtonSubElement;
	private int _minimumPaneSize;
	private int _maximumPaneSize;
	private readonly ScrollStackPanel _scrollable;
	private readonly ColumnPanel _contentElement;
	private long _openTicks;

	/// <summary>
	/// Vertical scrolling pane with a step of 5 and 200/50 ms delay and repeat timings.
	/// </summary>
	internal VerticalScrollDropDownPane(XRibbonDropDownBase context)
		: base(context)
	{
		_scrollable = new ScrollStackPanel(context)
		{
			ForceScrollButtons = false,
			ScrollStep = 5,
			ScrollDelay = 200,
			ScrollInterval = 50,
			ScrollDelayHover = 200,
		};
		this._scrollable.ScrollablePanel.ScrollPositionChanged += new EventHandler(_scrollable_ScrollPositionChanged);
		this._contentElement = new ColumnPanel();
		this._previousScrollButtonSubElement = new RowPanel();
		this._nextScrollButtonSubElement = new RowPanel();
		// Default button content is replaced by plain panels so ApplyStyles can give them the up
		// and down arrow glyph styles.
		this._scrollable.ButtonPrevious.Children.Clear();
		this._scrollable.ButtonPrevious.Children.Add(_previousScrollButtonSubElement);
		this._scrollable.ButtonNext.Children.Clear();
		this._scrollable.ButtonNext.Children.Add(_nextScrollButtonSubElement);

		Children.Add(_scrollable);
		_scrollable.ContentElement = _contentElement;
	}

	/// <summary>
	/// スクロールパーに含まれる Items
	/// </summary>
	internal ElementList ContentItems
	{
		get { return _contentElement.Children; }
	}

	/// <summary>
	/// MinimumPaneSize, MaximumPaneSize and OpenTicks are only stored and returned by this class.
	/// </summary>
	internal int MinimumPaneSize
	{
		get { return _minimumPaneSize; }
		set { _minimumPaneSize = value; }
	}

	internal int MaximumPaneSize
	{
		get { return _maximumPaneSize; }
		set { _maximumPaneSize = value; }
	}

	internal ScrollStackPanel ScrollNavigator
	{
		get { return _scrollable; }
	}

	internal ScrollablePanel ScrollViewport
	{
		get { return _scrollable.ScrollablePanel; }
	}

	internal ColumnPanel ContentColumn
	{
		get { return _contentElement; }
	}

	internal long OpenTicks
	{
		get { return _openTicks; }
		set { _openTicks = value; }
	}

	internal override ElementList GetItemList(ItemListType type)
	{
		switch (type)
		{
			case ItemListType.Items:
				return ContentItems;
			default:
				// Only the main item list exists here; every other list type yields null.
				return null;
		}
	}

	protected override bool UpdateStyle(DynamicStyle target, Element e)
	{
		RibbonThemeStyle s = ((XStyleSet)target.Owner).RibbonStyle;
		StyleColorSet set = s.ColorSet;
		switch (target.Name)
		{
			case "StackScrollButton":
				target.Border = new Thickness(1);
				// Hot buttons get both a hot border and a hot background; the non-hot branch sets
				// only the border and leaves the background provider untouched.
				if (e.IsHot)
				{
					target.BorderBrush = set.GetBrush(StyleColor.ButtonBoxHotBorder);
					target.BackBrushProvider = s.BrushSet.GetBrushProvider(StyleBrush.Hot);
				}
				else
				{
					target.BorderBrush = set.GetBrush(StyleColor.ButtonBoxBorder);
				}
				return true;
			case "StackScrollArrowVPrev":
				// The arrow's color follows the hot state of the scroll button, not of the arrow
				// element being styled.
				target.BackImage = s.GlyphSet.GetColored(StyleGlyph.SmallArrowUp, set[_scrollable.ButtonPrevious.IsHot ? StyleColor.ToolStripGlyphHot : StyleColor.ToolStripGlyphNormal], false);
				return true;
			case "StackScrollArrowVNext":
				target.BackImage = s.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, set[_scrollable.ButtonNext.IsHot ? StyleColor.ToolStripGlyphHot : StyleColor.ToolStripGlyphNormal], false);
				return true;
		}
		return false;
	}

	internal override void ApplyStyles(XStyleSet r)
	{
		RibbonThemeStyle s = r.RibbonStyle;
		this.Style = r[XDropDownStyles.Panel];
		this._scrollable.Style = r[XMenuStyles.ScrollableStack];
		this._contentElement.Style = r[XDropDownStyles.Panel];

		// アイテムの更新
		foreach (Element item in ContentItems)
		{
			XRibbonElement element = item as XRibbonElement;
			if (element != null)
				element.ApplyStyleRecursive(r);
		}

		var partsStyle = r[XMenuStyles.StackScrollButton];

		this._scrollable.ButtonPrevious.Style = partsStyle;
		this._scrollable.ButtonNext.Style = partsStyle;
		this._scrollable.ButtonSize = ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(s.ConstSet[StyleConst.StackScrollButtonHeight]);

		this._previousScrollButtonSubElement.Style = r[XMenuStyles.StackScrollArrowVPrev];
		// Each arrow element is sized to its glyph grown by its style's Inflate, so glyph size
		// changes with the theme carry through.
		this._previousScrollButtonSubElement.Size = this._previousScrollButtonSubElement.Style.Inflate(s.GlyphSet.GetSize(StyleGlyph.SmallArrowUp));
		this._nextScrollButtonSubElement.Style = r[XMenuStyles.StackScrollArrowVNext];
		this._nextScrollButtonSubElement.Size = this._nextScrollButtonSubElement.Style.Inflate(s.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));
	}

	private void _scrollable_ScrollPositionChanged(object sender, EventArgs e)
	{
		// Any scroll leaves key-tip mode when the ribbon control implements IProductRegistration.
		IProductRegistration ribbon = OwnerDropDown.RibbonItem.RibbonControl as IProductRegistration;
		if (ribbon != null)
		{
			ribbon.KeyTips.ExitKeyTipMode(true, false);
		}
	}
}

/// <summary>
/// DropDown.Pane（横方向バージョン）
/// </summary>
internal class HorizontalScrollDropDownPane : XRibbonDropDownPane
{
	private HotTrackScrollStack _scrollable;
	private RowPanel _previousScrollButtonSubElement;
	private RowPanel _nextScrollButtonSubElement;
	private RowPanel _contentElement;
	private RowPanel _rightPane;

	/// <summary>
	/// Horizontal pane: a step of 25 and the same timings as the vertical pane, with a right pane
	/// added after the scroll stack.
	/// </summary>
	internal HorizontalScrollDropDownPane(XRibbonDropDownBase context)
		: base(context)
	{
		Orientation = Orientation.Horizontal;
		this._scrollable = new HotTrackScrollStack(context);
		this._scrollable.ForceScrollButtons = false;
		this._scrollable.ScrollStep = 25;
		this._scrollable.ScrollDelay = 200;
		this._scrollable.ScrollInterval = 50;
		this._scrollable.ScrollDelayHover = 200;
		this._scrollable.ScrollablePanel.ScrollPositionChanged += new EventHandler(_scrollable_ScrollPositionChanged);
		this._contentElement = new RowPanel();
		this._rightPane = new RowPanel();
		this._previousScrollButtonSubElement = new RowPanel();
		this._nextScrollButtonSubElement = new RowPanel();
		this._scrollable.ButtonPrevious.Children.Clear();
		this._scrollable.ButtonPrevious.Children.Add(_previousScrollButtonSubElement);
		this._scrollable.ButtonNext.Children.Clear();
		this._scrollable.ButtonNext.Children.Add(_nextScrollButtonSubElement);
		Children.Add(_scrollable);
		this._scrollable.ContentElement = _contentElement;
		Children.Add(_rightPane);
	}

	private void _scrollable_ScrollPositionChanged(object sender, EventArgs e)
	{
		IProductRegistration ribbon = OwnerDropDown.RibbonItem.RibbonControl as IProductRegistration;
		if (ribbon != null)
		{
			ribbon.KeyTips.ExitKeyTipMode(true, false);
		}
	}

	internal override ArrayList GetChildren()
	{
		ArrayList list = new ArrayList();
		RibbonHelpers.CollectVisibleElements(list, ContentItems);
		// Only the first right-pane child is checked, and only if it is a visible AppMenuToolBar.
		if (this._rightPane.HasChildren)
		{
			AppMenuToolBar toolBar = this._rightPane.Children[0] as AppMenuToolBar;
			if (toolBar != null && toolBar.Visible)
			{
				list.Add(toolBar);
			}
		}
		return list;
	}

	internal HotTrackScrollStack ScrollStack
	{
		get { return _scrollable; }
	}

	internal ScrollablePanel ScrollViewport
	{
		get { return _scrollable.ScrollablePanel; }
	}

	/// <summary>
	/// スクロールパーに含まれる Items
	/// </summary>
	internal ElementList ContentItems
	{
		get { return _contentElement.Children; }
	}

	internal RowPanel RightPane
	{
		get { return _rightPane; }
	}

	internal override ElementList GetItemList(ItemListType type)
	{
		switch (type)
		{
			case ItemListType.Items:
				return ContentItems;
			case ItemListType.RightPaneItems:
				return _rightPane.Children;
			default:
				return null;
		}
	}

	protected override bool UpdateStyle(DynamicStyle target, Element e)
	{
		RibbonThemeStyle s = ((XStyleSet)target.Owner).RibbonStyle;
		StyleColorSet set = s.ColorSet;
		switch (target.Name)
		{
			case "StackScrollButton":
				target.Border = new Thickness(1);
				if (e.IsHot)
				{
					target.BorderBrush = set.GetBrush(StyleColor.ButtonBoxHotBorder);
					target.BackBrushProvider = s.BrushSet.GetBrushProvider(StyleBrush.Hot);
				}
				else
				{
					target.BorderBrush = set.GetBrush(StyleColor.ButtonBoxBorder);
				}
				return true;
			case "StackScrollArrowHPrev":
				target.BackImage = s.GlyphSet.GetColored(StyleGlyph.SmallArrowLeft, set[_scrollable.ButtonPrevious.IsHot ? StyleColor.ToolStripGlyphHot : StyleColor.ToolStripGlyphNormal], false);
				return true;
			case "StackScrollArrowHNext":
				target.BackImage = s.GlyphSet.GetColored(StyleGlyph.SmallArrowRight, set[_scrollable.ButtonNext.IsHot ? StyleColor.ToolStripGlyphHot : StyleColor.ToolStripGlyphNormal], false);
				return true;
		}
		return false;
	}

	internal override void ApplyStyles(XStyleSet r)
	{
		RibbonThemeStyle s = r.RibbonStyle;
		this.Style = r[XQatStyles.ShevronPane];
		this._scrollable.Style = r[XQatStyles.ShevronScrollableStack];

		// Content, stack and viewport all get the QAT item height in device units so the row lines
		// up.
		int h = ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(s.ConstSet[StyleConst.QatItemHeight]);
		this._contentElement.Height = h;
		this._scrollable.Height = h;
		this._scrollable.ScrollablePanel.Height = h;

		this._contentElement.Style = r[XQatStyles.QatOuter];
		this._rightPane.Style = r[XCommonStyles.SpreadContents];

		// アイテムの更新
		if (this._rightPane.HasChildren)
		{
			// The toolbar is restyled even while hidden, unlike GetChildren, which includes it
			// only when visible.
			AppMenuToolBar toolBar = this._rightPane.Children[0] as AppMenuToolBar;
			if (toolBar != null)
				toolBar.ApplyStyleRecursive(r);
		}
		ElementList items = ContentItems;
		for (int i = 0; i < items.Count; i++)
		{
			XRibbonElement element = items[i] as XRibbonElement;
			if (element != null)
				element.ApplyStyleRecursive(r);
		}

		var partsStyle = r[XMenuStyles.StackScrollButton];

		this._scrollable.ButtonPrevious.Style = partsStyle;
		this._scrollable.ButtonNext.Style = partsStyle;
		this._scrollable.ButtonSize = ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(s.ConstSet[StyleConst.StackScrollButtonHeight]);

		this._previousScrollButtonSubElement.Style = r[XMenuStyles.StackScrollArrowHPrev];
		this._previousScrollButtonSubElement.Size = this._previousScrollButtonSubElement.Style.Inflate(s.GlyphSet.GetSize(StyleGlyph.SmallArrowLeft));
		this._nextScrollButtonSubElement.Style = r[XMenuStyles.StackScrollArrowHNext];
		this._nextScrollButtonSubElement.Size = this._nextScrollButtonSubElement.Style.Inflate(s.GlyphSet.GetSize(StyleGlyph.SmallArrowRight));
	}
}

/// <summary>
/// Horizontal scroll stack that corrects the offset when its arrows appear and keeps the arrow hot
/// state in step with the cursor.
/// </summary>
internal class HotTrackScrollStack : ScrollableStackPanel
{
	private XRibbonDropDownBase _owner;
	private Element _pendingElement;

	internal HotTrackScrollStack(XRibbonDropDownBase context)
	{
		this._owner = context;
		this.Orientation = Orientation.Horizontal;
	}

	/// <summary>
	/// The element kept here is read once by the next Layout that has a view, then cleared.
	/// </summary>
	internal void SetPendingElement(Element element)
	{
		this._pendingElement = element;
	}

	public override void Layout(Graphics g)
	{
		XView view = null;
		if (_owner.DropDownForm != null)
		{
			view = _owner.DropDownForm.View;
		}

		// Arrow visibility and hot state are captured before the base layout, which may change
		// both.
		bool beforePrevVisible = ButtonPrevious.Visible;
		bool isHot = ButtonPrevious.IsHot || ButtonNext.IsHot;

		base.Layout(g);

		if (_pendingElement != null && view != null)
		{
			// Applies only when the previous arrow has just appeared and both arrows now show.
			// Example: Width 300, ButtonSize 12 leaves 276; a 100-wide item fits, so scroll X goes
			// from 50 to 38.
			if (!beforePrevVisible && ButtonPrevious.Visible && ButtonNext.Visible)
			{
				int itemWidth = _pendingElement.Width;
				int paneWidth = Width - ButtonSize * 2;
				if (itemWidth <= paneWidth)
				{
					Point scroll = ScrollablePanel.ScrollPosition;
					scroll.X -= ButtonSize;
					ScrollablePanel.ScrollPosition = scroll;
				}
			}
			// Cleared whether or not the shift ran, but kept when no view was available.
			_pendingElement = null;
		}

		// Runs only when an arrow was hot before layout; arrows are marked hot and pressed, never
		// cleared here.
		if (isHot && view != null)
		{
			// 左右に隠された Button に対して、スクロール後に再度マウスが重なったときの状態更新
			Point pt = view.PointToClient(Control.MousePosition);
			UpdateArrowIsHotStatus(view, ButtonPrevious, pt);
			UpdateArrowIsHotStatus(view, ButtonNext, pt);
		}
	}

	/// <summary>
	/// 矢印伸縮時に、再度カーソルが矢印上にとどまった時の、強調状態更新
	/// </summary>
	/// <param name="view"></param>
	/// <param name="arrow"></param>
	/// <param name="pointOnView"></param>
	private static void UpdateArrowIsHotStatus(XView view, RepeatButtonElement arrow, Point pointOnView)
	{
		if (arrow.Visible)
		{
			if (view.GetBounds(arrow).Contains(pointOnView))
			{
				arrow.IsHot = true;
				arrow.IsPressed = true;
			}
		}
	}
}

/// <summary>
/// Popup pane with the header panel filling the space and an arrow panel docked right; the item's
/// RibbonControl must be a RibbonControl2 because the root element is read from it directly.
/// </summary>
internal class TabPopupPane : XRibbonDropDownPane
{
	private TabArrowPanel2 _arrowPanel;
	private RowPanel _headerPanel;

	internal TabPopupPane(DropDownOwner2 context)
		: base(context)
	{
		DockPanel paneBase = new DockPanel();
		this.HeaderPanel = new RowPanel();
		paneBase.AddChild(this.HeaderPanel, DockStyle.Fill);
		Children.Add(paneBase);
		RibbonControl2 ribbon = context.RibbonItem.RibbonControl as RibbonControl2;
		this._arrowPanel = new TabArrowPanel2(ribbon.RootElement);
		paneBase.AddChild(this._arrowPanel, DockStyle.Right);
	}

	public RowPanel HeaderPanel
	{
		get { return _headerPanel; }
		private set { _headerPanel = value; }
	}

	internal override ElementList GetItemList(ItemListType type)
	{
		switch (type)
		{
			case ItemListType.Items:
				return this.HeaderPanel.Children;
			default:
				return null;
		}
	}

	internal override void ApplyStyles(XStyleSet r)
	{
		this.Style = r[XRibbonStyles.TabPopup];
		ElementList items = this.HeaderPanel.Children;
		if (items != null)
		{
			// Group buttons get a recursive restyle, plain groups only ApplyStyle; any other child
			// type is skipped.
			for (int i = 0; i < items.Count; i++)
			{
				XRibbonGroupButton button = items[i] as XRibbonGroupButton;
				if (button != null)
				{
					button.ApplyStyleRecursive(r);
				}
				else
				{
					XRibbonGroup group = items[i] as XRibbonGroup;
					if (group != null)
						group.ApplyStyle(r);
				}
			}
		}
		// A hidden arrow panel is not restyled.
		if (this._arrowPanel.Visible)
		{
			this._arrowPanel.ApplyPanelStyle(r);
		}
	}
}
