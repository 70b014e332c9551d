/*
 * Lays out, styles and sizes a ribbon drop-down menu item whose visible parts are a check button
 * holding an icon, a main label, a second label and a drop-down arrow. ApplyStyleRecursive picks a
 * layout from where the item is hosted (group panel, toolbar, QAT, status bar, menu or item list).
 * It rebuilds the element tree through one of the SetupHosted methods when needed, then assigns
 * styles, heights and the icon size; inside a group it hands over to ApplySizing, which chooses a
 * compact, vertical, large or small presentation. The full label is kept in _text, and when a
 * two-line layout is chosen IsPressedState is set as a pending flag, so the next Layout or Render
 * splits the label across the two text elements. UpdateStyle supplies state-dependent colors,
 * brushes and arrow glyphs for the style names used here, and lets UpdatingItemStyle handlers
 * adjust the text colors.
 */
using C1.Framework;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a menu item.
    /// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
    internal class XRibbonMenu : XRibbonDropDownBase
    {
        /// <summary>
        /// Main panel on the menu.
        /// </summary>
        protected DockPanel _dockPanel;
        /// <summary>
        /// Image panel on the group. The row panel to contain the image element.
        /// </summary>
        protected RowPanel _imageCell;
        /// <summary>
        /// Text panel on the group. The row panel to contain the 'text' element.
        /// </summary>
        protected RowPanel _textCell;
        /// <summary>
        /// Description panel on the button. The row panel to contain the description element.
        /// </summary>
        protected RowPanel _descriptionCell;
        /// <summary>
        /// The paragraph element to display item's description.
        /// </summary>
        protected ParagraphElement _descriptionElement;
        /// <summary>
        /// Arrow panel on the group. The row panel to contain the group arrow.
        /// </summary>
        protected RowPanel _arrowCell;
		/// <summary>
		/// The one icon element shared by every layout; the setup methods move it between
		/// CheckButton and _imageCell, and ResetLayout, NotifyPressedChanged and NotifyOpened set
		/// its size.
		/// </summary>
		private IconElementWithStates _iconElement;
        /// <summary>
        /// Label element. The text element contains the item's text.
        /// </summary>
        protected RibbonTextElement _textElement;
        /// <summary>
        /// Second label element. Contains second line of the large label.
        /// </summary>
        protected TextElement _text2Element;
        /// <summary>
        /// Arrow element. The image element which will display the arrow.
        /// </summary>
        protected ImageElement _arrowElement;
        /// <summary>
        /// Botton panel on the group. Contains the _text2Element.
        /// </summary>
        protected RowPanel _bottomCell;
#pragma warning disable 1591

        /// <summary>
        /// Assigned by CreatePane and read by AddItems, so it is null until CreatePane has run.
        /// </summary>
        protected StackDropDownPane _pane;
#pragma warning restore 1591

		/// <summary>
		/// Last description text added to _descriptionElement; ApplyStyleRecursive compares against
		/// it to avoid rebuilding the paragraph when the text is unchanged.
		/// </summary>
		private string _appliedDescription = string.Empty;
        /// <summary>
        /// The whole label; after a split, _textElement and _text2Element may each hold only part
        /// of it, so this field is the source used to restore or re-split.
        /// </summary>
        private string _text = string.Empty;
        private TextImageRelation _textImageRelation;
        /// <summary>
        /// Backing flag for IsTextOnly, the vertical two-line mode used by the large group layout.
        /// </summary>
        private bool _isTextOnly;
        private ItemSize _itemSizing;
        private int _minimumWidth;
        private int _maximumWidth;

        /// <summary>
        /// Initializes a new instance of the <see cref="XRibbonMenu"/> class.
        /// </summary>
        /// <param name="item">Parent item.</param>
        internal XRibbonMenu(IRibbonItem item) : base(item)
        {
            // Every menu item allows its drop-down to open; the pane it shows is made by
            // CreatePane.
            IsDropDownAllowed = true;
            SetSuppressed(true, false);
        }

        /// <summary>
        /// Initializes element.
        /// </summary>
        protected override void Initialize()
        {
            // The base class provides CheckButton, so base.Initialize must run before children are
            // added to it. The tree built here is the same one SetupHostedInCG rebuilds: icon,
            // main label, and a bottom row holding the second label and the arrow, with the icon
            // hidden until UpdateIconElementVisibility or a setup method shows it.
            base.Initialize();

			_iconElement = new IconElementWithStates(RibbonItem);
			_iconElement.Visible = false;

            _textElement = new RibbonTextElement(null);
            _arrowElement = new ImageElement();

            _text2Element = new TextElement();
            _bottomCell = new RowPanel();

			CheckButton.Children.Add(_iconElement);
            CheckButton.Children.Add(_textElement);
            CheckButton.Children.Add(_bottomCell);
            Children.Add(CheckButton);

            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(_arrowElement);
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
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reports a split layout whenever one of the dock-panel trees is in place: IsImageHidden,
        /// IsSizeLocked and IsTextWrapped are set as markers by SetupHostedInMenuExMenu,
        /// SetupHostedInMenu and SetupHostedInDescriptionHost, and ClearAllChildren resets them.
        /// The flat group tree and the status-bar tree leave all three false.
        /// </summary>
        internal override bool IsSplit
        {
            get
            {
                return IsImageHidden || IsSizeLocked || IsTextWrapped;
            }
        }

        public override bool SupportsImageProperty()
        {
            return true;
        }

        /// <summary>
        /// Returns a constant true for this item type, without checking whether a drop-down form is
        /// currently shown.
        /// </summary>
        internal override bool IsPopupOpen()
        {
            return true;
        }

        internal override bool IsMeasureOnly()
        {
            return true;
        }

        /// <summary>
        /// Reads the pane's Items list, so CreatePane must have run first; before that _pane is
        /// null.
        /// </summary>
        internal override void AddItems(System.Collections.Generic.List<IPopupLocator> items)
        {
            RibbonHelpers.CollectVisibleItems(items, _pane.GetItemList(ItemListType.Items));
        }

        protected override string AccName
        {
            get
            {
                string name = Text;
                // The accessible name is the label with keyboard accelerators removed; an empty
                // label falls back to the base name. The backing field starts as string.Empty, so
                // a never-set label takes the fallback.
                name = name.Length > 0 ? DisplayHelpers.RemoveAccelerators(name) : base.AccName;
                return name;
            }
        }

        internal string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                // Unless the second label alone shows the text, it is emptied and a re-split
                // requested, because its old content came from splitting the previous text.
                if (this._text != value)
                {
                    // _textElement first receives the whole string; when the item is in text-only
                    // mode, RewrapText then schedules the split into the two labels.
                    this._text = value;
                    _textElement.Text = value;
                    _text2Element.Text = (!_textElement.Visible && _text2Element.Visible) ? value : string.Empty;

                    // RewrapText only sets the pending-split flag; the actual split happens in the
                    // next Layout or Render, where a Graphics is available for measuring.
                    RewrapText();
                    RefreshIfVisible();
                }
            }
        }

        internal bool HasCustomImage
        {
            // True once the icon element holds something other than its default image; this drives
            // icon visibility and chooses between several ApplySizing branches.
            get { return !_iconElement.IsDefaultImage; }
        }

        /// <summary>
        /// Updates the visibility of the element hosting the image.
        /// </summary>
        private void UpdateIconElementVisibility()
        {
            // The icon is shown when there is a custom image, and also in extra-owner and
            // item-list hosts even with only the default image. Example: a group item with only
            // the default image keeps the icon hidden.
            _iconElement.Visible = HasCustomImage || this.IsInExtraOwner || this.IsInItemList;
        }

        /// <summary>
        /// Returns the image panel on the group. The row panel to contain the image element.
        /// </summary>
        internal RowPanel ImageCell
        {
            // Null until one of the dock-panel setups (SetupHostedInMenu,
            // SetupHostedInDescriptionHost or SetupHostedInMenuExMenu) creates the cell.
            get { return _imageCell; }
        }

        internal override TextImageRelation TextImageRelation
        {
            get
            {
                return this._textImageRelation;
            }
            set
            {
                // A change re-runs sizing through TryApplySizing only when the item is hosted in a
                // panel; in this class only the group sizing in ApplySizing reads the relation, so
                // other hosts just store the new value.
                if (this._textImageRelation != value)
                {
                    this._textImageRelation = value;
                    if (this.IsInPanel)
                    {
                        TryApplySizing(GroupSizingMode);
                        RefreshIfVisible();
                    }
                }
            }
        }

        internal override bool IsTextOnly
        {
            get
            {
                return this._isTextOnly;
            }
            set
            {
                // Turning the mode off calls UnwrapText before _isTextOnly is cleared, because
                // UnwrapText checks IsTextOnly to decide whether to put the whole label back into
                // _textElement and empty _text2Element.
                if (this.IsTextOnly != value)
                {
                    if (value == false)
                    {
                        UnwrapText();
                        this.CheckButton.Orientation = Orientation.Horizontal;
                        this._isTextOnly = false;
                        return;
                    }

                    // Turning the mode on is ignored while the ribbon item is initializing or when
                    // it is not in a panel, which leaves the flag false. When accepted,
                    // IsPressedState is set so the next Layout or Render splits _text across the
                    // two labels of the now vertical button.
                    if (this.RibbonItem.Initializing == false && this.IsInPanel)
                    {
                        this.IsPressedState = true;
                        this.CheckButton.Orientation = Orientation.Vertical;
                        this._isTextOnly = true;
                    }
                }
            }
        }

        internal bool ArrowVisible
        {
            get
            {
                return _arrowElement.Visible;
            }
            set
            {
                // Only the arrow element's visibility changes; no layout or refresh is requested
                // here.
                _arrowElement.Visible = value;
            }
        }

        /// <summary>
        /// Begin to wrap (enable element content wordwrapping).
        /// </summary>
        public void RewrapText()
        {
            // Sets the pending-split flag that Layout and Render consume; outside text-only mode
            // nothing is scheduled and the labels keep their current content.
            if (this.IsTextOnly)
            {
                this.IsPressedState = true;
            }
        }

        /// <summary>
        /// End to wrap (disable element content wordwrapping).
        /// </summary>
        public void UnwrapText()
        {
            // When a split is still pending, only the flag is cleared and the early return leaves
            // both text elements as they are. Otherwise, in text-only mode the full label goes
            // back to _textElement and _text2Element is emptied, undoing an earlier split.
            if (this.IsPressedState)
            {
                this.IsPressedState = false;
                return;
            }

            if (this.IsTextOnly)
            {
                _textElement.Text = this._text;
                _text2Element.Text = string.Empty;
            }
        }

        internal ItemSize ItemSizing
        {
            get
            {
                return this._itemSizing;
            }
            set
            {
                this._itemSizing = value;
            }
        }

        internal int MinimumWidth
        {
            get
            {
                return this._minimumWidth;
            }
            set
            {
                this._minimumWidth = value;
            }
        }

        internal int MaximumWidth
        {
            get
            {
                return this._maximumWidth;
            }
            set
            {
                this._maximumWidth = value;
            }
        }

        internal override Image GetImage2()
        {
            // Builds an image from the icon element's current content on each call.
            return _iconElement.CreateImage();
        }

        internal override string GetAccessibleTextInternal()
        {
            // Unlike AccName, this returns the raw label with its accelerator markers still in it.
            return Text;
        }

        internal override XRibbonDropDownPane CreatePane()
        {
            // Keeps the pane in _pane so AddItems can read its item list later.
            _pane = new StackDropDownPane(this);
            return _pane;
        }

        internal override RibbonDropDownForm CreateForm()
        {
            RibbonDropDownForm form;
            // Items in an item list get an ApplicationMenuLayout form; every other host gets a
            // DropDownPanel.
            if (this.IsInItemList)
            {
                form = new ApplicationMenuLayout(this);
            }
            else
            {
                form = new DropDownPanel(this);
            }

            return form;
        }

        internal override void ResetLayout()
        {            
			// Sets the icon to the small size, 16 logical units converted to device units for the
			// ribbon item's DPI, then recomputes icon visibility. NotifyPressedChanged and
			// NotifyOpened do the same with 20 and 32 units, so whichever of the three ran last
			// decides the icon size.
			int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);

			_iconElement.UpdateSize(new Size(size, size));
            UpdateIconElementVisibility();
        }

        internal void NotifyPressedChanged()
        {
            // Medium icon size of 20 logical units, used by the compact-menu branch of
            // ApplySizing.
            int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(20);
            _iconElement.UpdateSize(new Size(size, size));
            UpdateIconElementVisibility();
        }

        internal void NotifyOpened()
        {
            // Large icon size of 32 logical units, used by the vertical, large and description
            // layouts.
            int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
            _iconElement.UpdateSize(new Size(size, size));
            UpdateIconElementVisibility();
        }

        internal override bool ApplySizing(GroupSizing sizing, XStyleSet styleSet)
        {
            // Chooses one of four presentations for an item inside a group and always returns
            // true. mediumSupported comes from the MediumToCG bit of the requested sizing and is
            // forced false for LargeImageOnly items.
            bool mediumSupported = ((sizing & GroupSizing.MediumToCG) != 0);
            bool large = false;

            // If we are LargeImageOnly then we have to start at Large and see if that works.
            if (this.SupportedSizing == SupportedGroupSizing.LargeImageOnly)
            {
                mediumSupported = false;

                // See if the image is at least LargeImageSize.
				Size maxImageSize = _iconElement.GetMaxSize(IconVisualState.Normal);

                Size imageSize = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(RibbonConst.Ribbon_LargeImageSize);
                // Example: if the largest normal-state image is 32x32 and the large image size
                // converts to 32x32 device units, large becomes true; a 32x16 image fails the
                // height test and large is decided by HasLargeImage below instead.
                large = (maxImageSize.Width >= imageSize.Width && maxImageSize.Height >= imageSize.Height);
            }

            // IsDropTarget marks a tooltip this class generated from the label, in the image-only
            // small layout below and in the QAT host. It is cleared on every sizing pass, so a
            // generated tooltip does not outlive the layout that needed it; the small branch makes
            // a new one when it applies again.
            if (this.IsDropTarget)
            {
                ToolTip = string.Empty;
                this.IsDropTarget = false;
            }

            RibbonThemeStyle sizingInfo = styleSet.RibbonStyle;

            // When the LargeImageOnly size test fails or does not apply, a large image registered
            // for the normal state is enough to allow the large layout.
            if (large == false)
            {
				large = _iconElement.HasLargeImage(IconVisualState.Normal);
            }

            bool smallImage = _iconElement.HasSmallImage(IconVisualState.Normal);

            // A compact menu takes priority over every other branch: a horizontal medium button as
            // tall as the style set's content area, only the main label shown, and a 20-unit icon.
            if (this.ShowsCompactMenu)
            {
                IsTextOnly = false;
                Height = styleSet.contentAreaHeight;
                this.CheckButton.Style = styleSet[XElementStyles.MediumButton];
                this.CheckButton.Orientation = Orientation.Horizontal;
                _textElement.Style = styleSet[XCommonStyles.CenteredText];
                _textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
                _text2Element.Style = styleSet[XCommonStyles.CenteredText];
                _text2Element.Height = _text2Element.Style.InflateHeight(styleSet.textHeight);
                _textElement.Visible = true;
                _text2Element.Visible = false;
				_iconElement.Style = styleSet[this.IsBorderDrawn ? XCommonStyles.MenuImage : XCommonStyles.Image];
                this.NotifyPressedChanged();
            }

            else if (this.TextImageRelation != TextImageRelation.Overlay && this.HasCustomImage
                && (smallImage == false || ((sizing & GroupSizing.SmallToCG) == 0) || this.SupportedSizing != SupportedGroupSizing.AnySize))
            {
                // Reached when the relation is not Overlay, a custom image exists, and either
                // there is no small image, the SmallToCG size was not requested, or the item is
                // not AnySize. Height follows content through AutoHeight, and the label is shown
                // only in _text2Element, which the Text setter then keeps filled with the whole
                // label.
                IsTextOnly = false;
                SetFlags(ElementFlags.AutoHeight, true, false);
                SetDirty(true, true);

                // ImageBeforeText gives a horizontal small-button style; every other relation,
                // such as ImageAboveText, gives a vertical button.
                if (this.TextImageRelation == TextImageRelation.ImageBeforeText)
                {
                    CheckButton.Orientation = Orientation.Horizontal;
                    CheckButton.Style = styleSet[XElementStyles.SmallButton];
                }
                else
                {
                    CheckButton.Orientation = Orientation.Vertical;
                    CheckButton.Style = styleSet[XElementStyles.VerticalButton];
                }

                // Setup _text2Element and hide new _textElement.
                _text2Element.Text = this._text;
                _text2Element.Style = styleSet[XCommonStyles.NormalText];
                _text2Element.Height = _text2Element.Style.InflateHeight(styleSet.textHeight);
                _text2Element.Visible = true;
                _textElement.Visible = false;
				_iconElement.Style = styleSet[this.IsBorderDrawn ? XCommonStyles.MenuJumboImage : XCommonStyles.JumboImage];

                if (this.HasCustomImage || !mediumSupported)
                {
                    this.NotifyOpened();
                }
                else
                {
                    this.ResetLayout();
                }
            }

            else if (large && (smallImage == false || !mediumSupported))
            {
                // Large layout, reached when a large image is available and either there is no
                // small image or no medium size is allowed. Setting IsTextOnly makes the button
                // vertical and schedules splitting the label over _textElement and _text2Element,
                // both shown as centered text at the large item height, subject to the
                // initializing and panel conditions in the IsTextOnly setter.
                IsTextOnly = true;
                Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(sizingInfo.ConstSet[StyleConst.LargeItemHeight]);
                CheckButton.Style = styleSet[XElementStyles.LargeButton];
                _textElement.Style = styleSet[XCommonStyles.CenteredText];
                _textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
                _text2Element.Style = styleSet[XCommonStyles.CenteredText];
                _text2Element.Height = _text2Element.Style.InflateHeight(styleSet.textHeight);
                _textElement.Visible = true;
                _text2Element.Visible = true;
				_iconElement.Style = styleSet[this.IsBorderDrawn ? XCommonStyles.MenuImage : XCommonStyles.Image];
                this.NotifyOpened();
            }

            else
            {
                // Fallback small layout: horizontal button, small item height, and a 16-unit icon
                // through ResetLayout.
                IsTextOnly = false;
                Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(sizingInfo.ConstSet[StyleConst.SmallItemHeight]);
                CheckButton.Style = styleSet[XElementStyles.SmallButton];
                CheckButton.Orientation = Orientation.Horizontal;

                // With SmallToCG requested, a custom image and AnySize sizing, the item shows its
                // image only. The label is hidden, and if no tooltip is set one is generated from
                // the label without accelerators and marked with IsDropTarget so the next sizing
                // pass can remove it.
                if ((sizing & GroupSizing.SmallToCG) != 0 && this.HasCustomImage && this.SupportedSizing == SupportedGroupSizing.AnySize)
                {
                    _textElement.Visible = false;

                    if (this.ToolTip.Length == 0)
                    {
                        this.ToolTip = DisplayHelpers.RemoveAccelerators(this.Text);
                        this.IsDropTarget = true;
                    }
                }
                else
                {
                    _textElement.Style = styleSet[XCommonStyles.NormalText];
                    _textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
                    _textElement.Visible = true;
                }

                _text2Element.Visible = false;
				_iconElement.Style = styleSet[this.IsBorderDrawn ? XCommonStyles.MenuImage : XCommonStyles.Image];

                ResetLayout();
            }

            // Font events are raised only for labels that ended up visible and styled, so one pass
            // notifies for at most two elements.
            if (_textElement.Visible && _textElement.Style != null)
            {
                RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInGroup = true });
            }

            if (_text2Element.Visible && _text2Element.Style != null)
            {
                RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _text2Element) { IsHostedInGroup = true });
            }

            return true;
        }

        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            // Maps a dynamic style name to colors, brushes or glyphs for the current enabled, hot
            // and dropped-down state and returns true; names not listed return false and leave ds
            // unchanged. ea is built up front, but only the text cases use it: they choose a
            // color, pass it through RaiseUpdatingItemStyle so handlers can replace ea.ForeColor,
            // and then apply the result to ds.
            UpdatingItemStyleEventArgs ea = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem2) { IsEnabled = IsEnabled, IsHot = IsHot, IsDroppedDown = IsDroppedDown };
            RibbonThemeStyle c = ((XStyleSet)ds.Owner).RibbonStyle;
            StyleColorSet cs = c.ColorSet;

            switch (ds.Name)
            {
                case "ButtonImage":
                case "ButtonImageFlip":
					case "InnerButtonImage":
					case "InnerButtonImageFlip":
                {
	                // Image tint precedence is group state first, then the title-bar color below
	                // the QAT, then the plain text color.
	                if (this.IsInGroupState)
	                {
		                ds.ForeColor = cs[StyleColor.DropDownText];
	                }
	                else if (IsBelowRibbonQat)
	                {
		                ds.ForeColor = cs[StyleColor.FormActiveTitleText];
	                }
	                else
	                {
		                ds.ForeColor = cs[StyleColor.Text];
	                }
					return true;
	            }
				case "MenuButtonImage":
                case "MenuButtonImageFlip":
                {
	                // Items in a container list use the application-menu text color; all others
	                // use the drop-down text color.
	                if (IsInContainerList)
	                {
		                ds.ForeColor = cs[StyleColor.AppMenuItemText];
	                }
	                else
	                {
		                ds.ForeColor = cs[StyleColor.DropDownText];
	                }
	                return true;
                }
                case "AppSubButtonImage":
                case "AppSubButtonImageFlip":
	                ds.ForeColor = cs[StyleColor.MenuBoldText];
	                return true;
	            
                case "ConfigButtonImage":
                case "ConfigButtonImageFlip":
                {
	                if (IsBelowRibbonQat)
	                {
		                ds.ForeColor = cs[StyleColor.FormActiveTitleText];
	                }
	                else
	                {
		                ds.ForeColor = cs[StyleColor.ToolBarText];
	                }
					return true;
	            }
                case "QatButtonImage":
                case "QatButtonImageFlip":
                {
	                if (this.IsInGroupState)
	                {
		                ds.ForeColor = cs[StyleColor.DropDownText];
	                }
	                else if (IsBelowRibbonQat)
	                {
		                ds.ForeColor = cs[StyleColor.FormActiveTitleText];
	                }
	                else
	                {
		                ds.ForeColor = cs[StyleColor.FormItemText];
	                }
					return true;
	            }
                case "OuterButtonImage":
                case "OuterButtonImageFlip":
	                ds.ForeColor = cs[StyleColor.StatusBarText];
	                return true;

                case "LargeButton":
                case "SmallButton":
                case "VerticalButton":
                case "MediumButton":
                {
                    // In group state only the pressed or hot drop-down brushes apply; below the
                    // QAT and in the plain ribbon, the dropped-down state also adds a DPI-scaled
                    // border. With neither state set, the background stays as the style defines
                    // it. Example: a hot, not dropped item below the QAT while the designer is
                    // enabled uses the DropDownHotItem brush instead of FormHotButton.
                    if (this.IsInGroupState)
                    {
                        if (IsDroppedDown)
                            ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
                        else if (IsHot)
                            ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
                    }
                    else if (IsBelowRibbonQat)
                    {
                        if (IsDroppedDown)
                        {
                            ds.Border = ScaleToDeviceDPI(c.ConstSet[StyleConst.ElementBorder]);
                            ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarToggledBorder);
                            ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                        }
                        else if (IsHot)
                            ds.BackBrushProvider = c.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.DropDownHotItem : StyleBrush.FormHotButton);
                    }
                    else
                    {
                        if (IsDroppedDown)
                        {
                            ds.Border = ScaleToDeviceDPI(c.ConstSet[StyleConst.ElementBorder]);
                            ds.BorderBrush = cs.GetBrush(StyleColor.ToggledBorder);
                            ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                        }
                        else if (IsHot)
                            ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.Hot);
                    }
                   return true;
                } 
                case "ToolBarButton":
                    if (IsDroppedDown)
                    {
                        ds.Border = ScaleToDeviceDPI(c.ConstSet[StyleConst.ElementBorder]);
                        ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarToggledBorder);
                        ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
                    }
                    else if (IsHot)
                        ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
                   return true;

                case "ConfigToolBarButton":
                    // The border and tab background are set first as the resting look, then
                    // replaced by the pressed or hot toolbar look when one of those states
                    // applies.
                    ds.Border = ScaleToDeviceDPI(c.ConstSet[StyleConst.ElementBorder]);
                    ds.BorderBrush = cs.GetBrush(StyleColor.ConfigToolBarElementBorder);

                    ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.TabBackground2);

                    if (IsDroppedDown)
                    {
                        ds.Border = ScaleToDeviceDPI(c.ConstSet[StyleConst.ElementBorder]);
                        ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarToggledBorder);
                        ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
                    }
                    else if (IsHot)
                        ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
                   return true;

                case "MenuItem":
                    if (IsDroppedDown)
                        ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
                    else if (IsHot)
                        ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
                   
                   return true;
                case "SubmenuArrowElement":
                {
	                StyleColor c2;

	                // The submenu arrow glyph is recolored by state and mirrored through
	                // ds.RightToLeft; disabled wins over dropped-down, which wins over hot.
	                if (IsEnabled == false)
	                {
		                c2 = StyleColor.DisabledSubmenuArrow;
	                }
	                else if (IsDroppedDown)
	                {
		                c2 = StyleColor.PressedSubmenuArrow;
	                }
	                else if (IsHot)
	                {
		                c2 = StyleColor.HotSubmenuArrow;
	                }
	                else
	                {
		                c2 = StyleColor.SubmenuArrow;
	                }
						ds.BackImage = c.GlyphSet.GetColored(StyleGlyph.SubmenuArrow, cs[c2], ds.RightToLeft);
					return true;
				   }
                   
                case "StatusButton":
                    if (IsDroppedDown)
                        ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.StatusBarPressedItem);
                    else if (IsHot)
                        ds.BackBrushProvider = c.BrushSet.GetBrushProvider(StyleBrush.StatusBarHotItem);
                   
                   return true;

                case "BoldText":
                    // Text color precedence here and in the following text cases is disabled, then
                    // dropped-down, then hot, then normal; an enabled item that is both hot and
                    // dropped down gets the pressed color.
                    if (IsEnabled == false)
                    {
                        ea.ForeColor = cs[StyleColor.DropDownDisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        ea.ForeColor = cs[StyleColor.DropDownPressedText];
                    }
                    else if (IsHot)
                    {
                        ea.ForeColor = cs[StyleColor.DropDownHotText];
                    }
                    else
                    {
                        ea.ForeColor = cs[StyleColor.MenuBoldText];
                    }

                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ea);
                    ds.ForeColor = ea.ForeColor;
                    return true;

                case "DescriptionElement":
                case "LabelText":
                    // Description and label text use the drop-down palette with that same
                    // precedence, while BoldText above differs only in its resting color.
                    if (IsEnabled == false)
                    {
                        ea.ForeColor = cs[StyleColor.DropDownDisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        ea.ForeColor = cs[StyleColor.DropDownPressedText];
                    }
                    else if (IsHot)
                    {
                        ea.ForeColor = cs[StyleColor.DropDownHotText];
                    }
                    else
                    {
                        ea.ForeColor = cs[StyleColor.DropDownText];
                    }

                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ea);
                    ds.ForeColor = ea.ForeColor;
                    return true;

                case "CenteredText":
                case "NormalText":
                    if (IsEnabled == false)
                    {
                        ea.ForeColor = cs[StyleColor.DisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        ea.ForeColor = cs[StyleColor.PressedText];
                    }
                    else if (IsHot)
                    {
                        ea.ForeColor = cs[StyleColor.HotText];
                    }
                    else
                    {
                        ea.ForeColor = cs[StyleColor.Text];
                    }

                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ea);
                    ds.ForeColor = ea.ForeColor;
                   return true;

                case "ConfigText":
                     // Below the QAT the title-bar colors win over hot and pressed states,
                     // choosing only between active and inactive by IsEnabled.
                     if (IsBelowRibbonQat)
                    {
                        ea.ForeColor = cs[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormInactiveTitleText];
                    }
                    else if (IsEnabled == false)
                    {
                        ea.ForeColor = cs[StyleColor.ToolBarDisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        ea.ForeColor = cs[StyleColor.ToolBarPressedText];
                    }
                    else if (IsHot)
                    {
                        ea.ForeColor = cs[StyleColor.ToolBarHotText];
                    }
                    else
                    {
                        ea.ForeColor = cs[StyleColor.ToolBarText];
                    }

                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ea);
                    ds.ForeColor = ea.ForeColor;
                   return true;

                case "QatText":
                    // QAT text checks group state first and then uses the drop-down palette, then
                    // the title colors below the QAT, then the form-item palette.
                    if (this.IsInGroupState)
                    {
                        if (IsEnabled == false)
                        {
                            ea.ForeColor = cs[StyleColor.DropDownDisabledText];
                        }
                        else if (IsDroppedDown)
                        {
                            ea.ForeColor = cs[StyleColor.DropDownPressedText];
                        }
                        else if (IsHot)
                        {
                            ea.ForeColor = cs[StyleColor.DropDownHotText];
                        }
                        else
                        {
                            ea.ForeColor = cs[StyleColor.DropDownText];
                        }
                    }
                    else if (IsBelowRibbonQat)
                    {
                        ea.ForeColor = cs[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormInactiveTitleText];
                    }
                    else if (IsEnabled == false)
                    {
                        ea.ForeColor = cs[StyleColor.FormItemDisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        ea.ForeColor = cs[StyleColor.PressedText];
                    }
                    else if (IsHot)
                    {
                        ea.ForeColor = cs[StyleColor.HotText];
                    }
                    else
                    {
                        ea.ForeColor = cs[StyleColor.FormItemText];
                    }

                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ea);
                    ds.ForeColor = ea.ForeColor;
                    return true;

                case "OuterTextWithHotKey":
                case "OuterText":
                    if (IsEnabled == false)
                    {
                        ea.ForeColor = cs[StyleColor.StatusBarDisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        ea.ForeColor = cs[StyleColor.StatusBarPressedText];
                    }
                    else if (IsHot)
                    {
                        ea.ForeColor = cs[StyleColor.StatusBarHotText];
                    }
                    else
                    {
                        ea.ForeColor = cs[StyleColor.StatusBarText];
                    }

                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ea);
                    ds.ForeColor = ea.ForeColor;
                   return true;

                case "DropDownArrow":
                {
	                StyleColor c4;

	                // The title-bar arrow color applies below the QAT only outside group state;
	                // otherwise dropped-down and hot come first, and the resting color depends on
	                // whether the item is in group state.
	                if (IsBelowRibbonQat && !IsInGroupState)
	                {
		                c4 = IsEnabled ? StyleColor.FormTitleArrow : StyleColor.FormTitleArrowDisabled;
	                }
	                else if (IsDroppedDown)
	                {
		                c4 = StyleColor.DropDownArrowPressed;
	                }
	                else if (IsHot)
	                {
		                c4 = StyleColor.DropDownArrowHot;
	                }
	                else if (IsInGroupState)
	                {
		                c4 = IsEnabled ? StyleColor.DropDownArrow : StyleColor.DropDownArrowDisabled;
	                }
	                else
	                {
		                c4 = IsEnabled ? StyleColor.FormItemArrow : StyleColor.FormItemArrowDisabled;
	                }
					ds.BackImage = c.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[c4], false);
                   return true;
                }
                case "ToolBarArrow":
                    // Below the QAT an enabled arrow uses the title glyph color and a disabled one
                    // the inactive title text color; elsewhere the order is dropped-down, hot,
                    // then enabled or disabled.
                    if (IsBelowRibbonQat)
                    {
                        ds.BackImage = c.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[IsEnabled ? StyleColor.FormActiveTitleGlyph : StyleColor.FormInactiveTitleText], false);
                    }
                    else
                    {
                        StyleColor sc;

                        if (IsDroppedDown)
                        {
                            sc = StyleColor.ToolBarArrowPressed;
                        }
                        else if (IsHot)
                        {
                            sc = StyleColor.ToolBarArrowHot;
                        }
                        else
                        {
                            sc = IsEnabled ? StyleColor.ToolBarArrow : StyleColor.ToolBarArrowDisabled;
                        }

                        ds.BackImage = c.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[sc], false);
                    }
                   return true;
                case "OuterDropDownArrow":
                {
	                StyleColor c5;

	                if (IsEnabled == false)
	                {
		                c5 = StyleColor.StatusDropDownArrowDisabled;
	                }
	                else if (IsDroppedDown)
	                {
		                c5 = StyleColor.StatusDropDownArrowPressed;
	                }
	                else if (IsHot)
	                {
		                c5 = StyleColor.StatusDropDownArrowHot;
	                }
	                else
	                {
		                c5 = StyleColor.StatusDropDownArrow;
	                }
					ds.BackImage = c.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[c5], false);
				   return true;
				}
				// Any style name not handled above is reported back as unhandled.
				default:
                   return false;
            }
        }

		private void SetEmiImageAndColors(RibbonThemeStyle elementColors, StyleImagePalette imagePaletteToUse = StyleImagePalette.RibbonItem)
		{
			// In the QAT the icon is always monochrome and its style fore color is left as it is.
			// Elsewhere the fore color is reset to transparent, then replaced by the palette's
			// recolor value only when that value's alpha is non-zero, and monochrome is set to
			// Auto. Example: a null elementColors, or a recolor with alpha 0, leaves the fore
			// color transparent.
			if (this.IsHostedInQAT)
			{
				_iconElement.ShowAsMonochrome = ShowAsMonochrome.Always;
			}
			else
			{
				Color styleForeColor = Color.Transparent;
				_iconElement.Style.ForeColor = styleForeColor;

				if (elementColors != null)
				{
					styleForeColor = elementColors.GetImageRecolor(imagePaletteToUse);
				}

				if (styleForeColor.A != 0)//ignore if color is not set
				{
					_iconElement.Style.ForeColor = styleForeColor;
				}

				_iconElement.ShowAsMonochrome = ShowAsMonochrome.Auto;
			}

			// A non-null icon set from GetIconSet becomes the normal-state icons, and visibility
			// is recomputed afterwards because it depends on HasCustomImage.
			IconSet iconSet = GetIconSet();

			if (iconSet != null)
			{
				_iconElement.SetIconSet(IconVisualState.Normal, iconSet);
				this.UpdateIconElementVisibility();
			}

			// Image scaling on the icon follows IsHitTestEnabled.
			_iconElement.AllowImageScaling = this.IsHitTestEnabled;
		}

        /// <summary>
        /// Called when the style sheet is set.
        /// </summary>
		internal override void ApplyStyleRecursive(XStyleSet ss)
		{
			// Dispatches on the host, checking compact menu, status bar and panel first and then
			// the remaining hosts in a fixed order; the first match wins, so an item that passes
			// several host tests takes the earliest branch. Each branch rebuilds the element tree
			// when the current one does not fit, then sets styles, sizes and the icon size.
			RibbonThemeStyle c = ss.RibbonStyle;
			_arrowElement.Image = null;
			this.Style = ss[XCommonStyles.SpreadContents];

			AutoWidth = true;

			// A compact, unsuppressed menu only restores the flat tree if needed and sets Width to
			// 0 with AutoWidth on; its look comes from the compact branch of ApplySizing.
			if (this.ShowsCompactMenu && !this.IsSuppressed)
			{
				// IsImageHidden means the ex-menu dock tree is currently built, so the flat group
				// tree is restored here.
				if (this.IsImageHidden)
				{
					this.SetupHostedInCG();
				}
				Width = 0;
			}

			else if (this.IsInStatusBar)
			{
				// Inside the status bar the item is laid out as an ex-menu row with image cell,
				// label and submenu arrow, built only if IsImageHidden shows that tree is not
				// already in place.
				if (!IsImageHidden)
				{
					this.SetupHostedInMenuExMenu();
				}

				SetEmiImageAndColors(c, StyleImagePalette.DropDown);

				ResetLayout();

				this.CheckButton.Style = ss[XMenuStyles.MenuItem];
				_dockPanel.Style = ss[XCommonStyles.SpreadContents];
				// Example: if MoreMenuItemHeight converts to 22 device units and the
				// SpreadContents style adds 2 of padding height and 2 of margin height, Height
				// ends at 26.
				this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(c.ConstSet[StyleConst.MoreMenuItemHeight]);

				// Need to add the margins and padding or else the height is not correct
				this.Height += (this.Style.Padding.Height + this.Style.Margins.Height);

				_imageCell.Style = ss[XMenuStyles.MenuImageCell];
				int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
				// The image cell is 16 device-scaled units square plus its style's inflation, and
				// the icon gets the same base size inflated by its own style.
				_imageCell.Size = _imageCell.Style.Inflate(size, size);

				_iconElement.Style = ss[this.IsBorderDrawn ? XMenuStyles.MenuImage : XMenuStyles.AutoMenuImage];
				_iconElement.Size = _iconElement.Style.Inflate(size, size);

				_textCell.Style = ss[XMenuStyles.MenuLabelCell];
				_textElement.Style = ss[XMenuStyles.LabelText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInGroup = true });
				_textElement.Height = _textElement.Style.InflateHeight(ss.textHeight);
				_text2Element.Visible = false;

				_arrowCell.Style = ss[XMenuStyles.SubmenuArrowCell];
				_arrowElement.Style = ss[XMenuStyles.SubmenuArrowElement];
				_arrowElement.Size = c.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
			}

			else if (this.IsInPanel)
			{
				// In a group panel the flat tree is restored if needed and the arrow's style and
				// width are prepared before ApplySizing picks the presentation.
				if (this.IsImageHidden)
				{
					this.SetupHostedInCG();
				}

				SetEmiImageAndColors(c, StyleImagePalette.RibbonItem);

				this._bottomCell.Style = ss[XElementStyles.Text2ArrowCell];
				_arrowElement.Style = ss[XCommonStyles.DropDownArrow];
				_arrowElement.Width = _arrowElement.Style.InflateWidth(c.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);

				this.ApplySizing(GroupSizingMode, ss);

				// The arrow's height is matched to whichever label ApplySizing left visible, so
				// this must run after ApplySizing.
				if (_text2Element.Visible)
				{
					_arrowElement.Height = _text2Element.Height;
				}
				else
				{
					_arrowElement.Height = _textElement.Height;
				}
			}

			else
			{
				// Every host handled below shows a single label line, so the second label is
				// hidden up front.
				_text2Element.Visible = false;

				if (this.IsInMenuOwner)
				{
					if (this.IsImageHidden)
					{
						this.SetupHostedInCG();
					}

					SetEmiImageAndColors(c, StyleImagePalette.FormItem);

					this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(c.ConstSet[StyleConst.QatItemHeight]);

					// Inline layout uses toolbar styles; otherwise the item takes the QAT
					// small-button look.
					if (this.ShowsInlineLayout)
					{
						this.CheckButton.Style = ss[XElementStyles.ToolBarButton];
						this._textElement.Style = ss[XCommonStyles.ConfigText];
						_arrowElement.Style = ss[XCommonStyles.ToolBarArrow];
						_iconElement.Style = ss[this.IsBorderDrawn ? XCommonStyles.MenuMoreImage : XCommonStyles.MoreImage];
					}
					else
					{
						this.CheckButton.Style = ss[XElementStyles.SmallButton];
						this._textElement.Style = ss[XQatStyles.QatText];
						_arrowElement.Style = ss[XCommonStyles.DropDownArrow];
						_iconElement.Style = ss[this.IsBorderDrawn ? XQatStyles.QatMenuImage : XQatStyles.QatImage];
					}

					RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInToolBar = true });

					_bottomCell.Style = ss[XElementStyles.Text2ArrowCell];
					_textElement.Height = _textElement.Style.InflateHeight(ss.textHeight);
					_arrowElement.Width = _arrowElement.Style.InflateWidth(c.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
					_arrowElement.Height = _textElement.Height;

					ResetLayout();
				}
				else if (this.IsInDropDownOwner)
				{
					if (this.IsImageHidden)
					{
						this.SetupHostedInCG();
					}

					// Inside a panel wrapper the config-toolbar look and form-item palette are
					// used; otherwise the regular small button with the ribbon palette.
					if (IsInPanelWrapper)
					{
						SetEmiImageAndColors(c, StyleImagePalette.FormItem);

						this._textElement.Style = ss[XCommonStyles.ConfigText];
						this.CheckButton.Style = ss[XElementStyles.ConfigToolBarButton];
						_arrowElement.Style = ss[XCommonStyles.ToolBarArrow];
					}
					else
					{
						SetEmiImageAndColors(c, StyleImagePalette.RibbonItem);

						this._textElement.Style = ss[XCommonStyles.NormalText];
						this.CheckButton.Style = ss[XElementStyles.SmallButton];
						_arrowElement.Style = ss[XCommonStyles.DropDownArrow];
					}

					RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInToolBar = true });

					this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(c.ConstSet[StyleConst.SmallItemHeight]);
					_iconElement.Style = ss[this.IsBorderDrawn ? XCommonStyles.MenuImage : XCommonStyles.Image];

					_bottomCell.Style = ss[XElementStyles.Text2ArrowCell];
					_textElement.Height = _textElement.Style.InflateHeight(ss.textHeight);
					_arrowElement.Width = _arrowElement.Style.InflateWidth(c.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
					_arrowElement.Height = _textElement.Height;

					ResetLayout();
				}
				else if (this.IsInItemList)
				{
					// IsSizeLocked marks the tree built by SetupHostedInMenu, so it is built once
					// and reused on later style passes.
					if (!this.IsSizeLocked)
					{
						this.SetupHostedInMenu();
					}

					SetEmiImageAndColors(c, StyleImagePalette.DropDown);

					// The icon is flagged to size from content, while its Size is still assigned
					// below from the 32-unit cell size.
					_iconElement.SetFlags(ElementFlags.AutoWidth, true, false);
					_iconElement.SetFlags(ElementFlags.AutoHeight, true, false);

					this.CheckButton.Style = ss[XMenuStyles.MenuItem];
					_dockPanel.Style = ss[XCommonStyles.SpreadContents];

					_imageCell.Style = ss[XMenuStyles.MenuImageCell];
					// Item-list rows use a 32-unit image cell, twice the 16 units used by
					// status-bar and extra-owner rows.
					int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
					_imageCell.Size = _imageCell.Style.Inflate(size, size);

					_iconElement.Style = ss[this.IsBorderDrawn ? XMenuStyles.MenuImage : XMenuStyles.AutoMenuImage];
					_iconElement.Size = _iconElement.Style.Inflate(size, size);

					_textCell.Style = ss[XMenuStyles.MenuLabelCell];
					_textElement.Style = ss[XMenuStyles.LabelText];
					_textElement.Height = _textElement.Style.InflateHeight(ss.textHeight);

					_arrowCell.Style = ss[XMenuStyles.SubmenuArrowCell];
					_arrowElement.Style = ss[XMenuStyles.SubmenuArrowElement];
					_arrowElement.Size = c.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
				}
				else if (this.IsLargeInDropDown)
				{
					if (!this.IsTextWrapped)
					{
						// IsTextWrapped marks the description tree built by
						// SetupHostedInDescriptionHost, so it is built only when missing.
						this.SetupHostedInDescriptionHost();
					}

					SetEmiImageAndColors(c, StyleImagePalette.DropDown);

					_iconElement.SetFlags(ElementFlags.AutoWidth, true, false);
					_iconElement.SetFlags(ElementFlags.AutoHeight, true, false);

					// IsFocusable2 supplies the description text here; the paragraph is rebuilt
					// only when that text differs from _appliedDescription, which
					// SetupHostedInDescriptionHost resets so that a fresh, empty paragraph gets
					// filled.
					if (this.IsFocusable2 != this._appliedDescription)
					{
						_descriptionElement.Children.Clear();
						_descriptionElement.AddText(this.IsFocusable2);
						this._appliedDescription = this.IsFocusable2;
					}

					// With no description the label fills the whole row; otherwise it docks to the
					// top and the description fills the space below.
					_dockPanel.SetDock(_textCell, string.IsNullOrEmpty(this.IsFocusable2) ? DockStyle.Fill : DockStyle.Top);

					this.CheckButton.Style = ss[XMenuStyles.MenuItem];

					RibbonMenuItem owner = RibbonItem.Owner as RibbonMenuItem;
					// A parent ColumnPanel's width is applied to the button unless the owning menu
					// item's LargeItemDropDownWidth is under 100 logical units. Example: if 100
					// units convert to 100 device units and the owner's width is 80, the drop-down
					// counts as narrow and the button keeps its own width.
					bool narrowDropDown = owner != null && owner.LargeItemDropDownWidth < ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(100);
					if (Parent is ColumnPanel && !narrowDropDown)
					{
						this.CheckButton.Width = Parent.Width;
					}

					_dockPanel.Style = ss[XCommonStyles.SpreadContents];

					_imageCell.Style = ss[XMenuStyles.MenuImageCell];
					int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
					_imageCell.Size = _imageCell.Style.Inflate(size, size);

					_iconElement.Style = ss[this.IsBorderDrawn ? XMenuStyles.LargeMenuImage : XMenuStyles.AutoLargeMenuImage];
					_iconElement.Size = _iconElement.Style.Inflate(size, size);

					_textCell.Style = ss[XMenuStyles.LargeLabelCell];
					_textElement.Style = ss[XMenuStyles.BoldText];
					// The bold label height starts from menuBoldHeight converted to device units,
					// unlike the other branches, which inflate ss.textHeight directly.
					_textElement.Height = _textElement.Style.InflateHeight(((ISupportDpi)RibbonItem).LogicalToDeviceUnits(ss.menuBoldHeight));

					_descriptionCell.Style = ss[XMenuStyles.DescriptionCell];
					_descriptionElement.Style = ss[XMenuStyles.DescriptionElement];

					_arrowCell.Style = ss[XMenuStyles.SubmenuArrowCell];
					_arrowElement.Style = ss[XMenuStyles.SubmenuArrowElement];
					_arrowElement.Size = c.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);

					this.NotifyOpened();
				}
				else if (this.IsInExtraOwner)
				{
					// The ex-menu tree is built only if IsImageHidden shows it is not already
					// present.
					if (!this.IsImageHidden)
					{
						this.SetupHostedInMenuExMenu();
					}

					SetEmiImageAndColors(c, StyleImagePalette.DropDown);

					ResetLayout();

					this.CheckButton.Style = ss[XMenuStyles.MenuItem];
					_dockPanel.Style = ss[XCommonStyles.SpreadContents];

					_imageCell.Style = ss[XMenuStyles.MenuImageCell];
					int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
					_imageCell.Size = _imageCell.Style.Inflate(size, size);

					_iconElement.Style = ss[this.IsBorderDrawn ? XMenuStyles.MenuImage : XMenuStyles.AutoMenuImage];
					_iconElement.Size = _iconElement.Style.Inflate(size, size);

					_textCell.Style = ss[XMenuStyles.MenuLabelCell];
					_textElement.Style = ss[XMenuStyles.LabelText];
					RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInMenu = true });
					_textElement.Height = _textElement.Style.InflateHeight(ss.textHeight);

					_arrowCell.Style = ss[XMenuStyles.SubmenuArrowCell];
					_arrowElement.Style = ss[XMenuStyles.SubmenuArrowElement];
					_arrowElement.Size = c.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
				}

				else if (this.IsHostedInQAT)
				{
					if (this.IsImageHidden)
					{
						this.SetupHostedInCG();
					}

					SetEmiImageAndColors(c, StyleImagePalette.FormItem);

					Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(c.ConstSet[StyleConst.QatItemHeight]);

					this.CheckButton.Style = ss[XElementStyles.SmallButton];

					_iconElement.Style = ss[this.IsBorderDrawn ? XQatStyles.QatMenuImage : XQatStyles.QatImage];
					_bottomCell.Style = ss[XElementStyles.Text2ArrowCell];
					ResetLayout();

					_textElement.Style = ss[XQatStyles.QatText];
					_textElement.Height = _textElement.Style.InflateHeight(ss.textHeight);
					// A QAT item with a custom image shows only the image; the label appears only
					// when there is none.
					_textElement.Visible = !this.HasCustomImage;
					_arrowElement.Style = ss[XCommonStyles.DropDownArrow];
					_arrowElement.Width = _arrowElement.Style.InflateWidth(c.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
					_arrowElement.Height = _textElement.Height;

					// The tooltip is regenerated from the current label when it was generated
					// earlier (IsDropTarget) or is empty, so a tooltip set elsewhere is kept while
					// a generated one follows label changes.
					if (this.IsDropTarget || this.ToolTip.Length == 0)
					{
						this.ToolTip = DisplayHelpers.RemoveAccelerators(this.Text);
						this.IsDropTarget = true;
					}
				}

				else if (this.IsFirstInStatusBar)
				{
					// IsLabelHidden is the marker SetupHostedInStatusBar sets, so the status-bar
					// tree is built only when missing.
					if (!IsLabelHidden)
					{
						this.SetupHostedInStatusBar();
					}

					SetEmiImageAndColors(c, StyleImagePalette.StatusBar);

					this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(c.ConstSet[StyleConst.StatusBarHeight]);
					this.CheckButton.Style = ss[XStatusBarStyles.StatusButton];
					_iconElement.Style = ss[this.IsBorderDrawn ? XCommonStyles.MenuAutoImage : XCommonStyles.AutoImage];
					_textCell.Style = ss[XCommonStyles.SpreadContents];
					_bottomCell.Style = ss[XCommonStyles.SpreadContents];

					// When the status bar shows key tips, the label uses the hot-key text style.
					if (RibbonItem.RibbonControl is StatusBarControl p && p.KeyTipsVisible)
					{
						_textElement.Style = ss[XCommonStyles.OuterTextWithHotKey];
					}
					else
					{
						_textElement.Style = ss[XCommonStyles.OuterText];
					}

					// Raised without any host flag, unlike the group, toolbar and menu branches.
					RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement));
					_textElement.Height = _textElement.Style.InflateHeight(ss.textHeight);
					_arrowElement.Style = ss[XCommonStyles.OuterDropDownArrow];
					_arrowElement.Width = _arrowElement.Style.InflateWidth(c.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
					_arrowElement.Height = _textElement.Height;

					this.ResetLayout();
				}
			}
		}

        public override void Layout(Graphics g)
        {
            // A pending split from IsTextOnly or RewrapText is carried out here with a Graphics
            // for measuring; Render does the same, so whichever runs first performs it and clears
            // the flag.
            if (this.IsPressedState)
            {
                this.IsPressedState = false;
                DisplayHelpers.SplitTextElements(g, this._text, _textElement, _text2Element);
            }

            // We need to redraw the wordwrapped description
            if (!IsTextWrapped)
            {
                base.Layout(g);
            }
            else
            {
                // In the description layout the paragraph width is recorded before layout; if
                // base.Layout changes a previously non-zero width, the paragraph is marked dirty
                // so its wrapping is recomputed. A width of 0 before layout does not trigger the
                // mark.
                int originalWidth = _descriptionElement.Width;
                base.Layout(g);
                if (originalWidth != 0 && originalWidth != _descriptionElement.Width)
                    _descriptionElement.SetDirty();
            }
        }

        /// <summary>
        /// Renders content of element.
        /// </summary>
        /// <param name="g">The Graphics used to paint.</param>
        /// <param name="r">The rectangle that represents the bounds of the client area of the control.</param>
        public override void Render(Graphics g, Rectangle r)
        {
            // Same pending-split check as Layout, covering a render that comes with no layout pass
            // since the flag was set.
            if (this.IsPressedState)
            {
                this.IsPressedState = false;
                DisplayHelpers.SplitTextElements(g, this._text, _textElement, _text2Element);
            }

            base.Render(g, r);
        }

        /// <summary>
        /// Returns the logical bounds of the text used by element.
        /// </summary>
        public override Rectangle GetTextRect(XView xView)
        {
            // Empty when the main label is hidden, as in the image-only small layout or the
            // vertical layout that shows only _text2Element.
            Rectangle textRect = Rectangle.Empty;

            if (_textElement.Visible)
            {
                textRect = xView.GetBounds(_textElement);
            }

            return textRect;
        }

        /// <summary>
        /// Returns the logical bounds of the drop-down 'spot'.
        /// </summary>
        public override Element GetDropDownSpot()
        {
            // The arrow element is the drop-down spot in every layout, since each setup method
            // places it in the tree.
            return this._arrowElement;
        }

        protected override void ProcessHotChanged()
        {
            // The image cell mirrors the hot state only in the ex-menu tree, where IsImageHidden
            // is set and _imageCell exists.
            if (this.IsImageHidden)
            {
                _imageCell.IsHot = this.IsHot;
            }
        }

        protected override void ProcessPressedChanged()
        {
            // The pressed state is mirrored to the image cell under the same ex-menu condition as
            // the hot state.
            if (this.IsImageHidden)
            {
                _imageCell.IsPressed = IsPressed;
            }
        }

        internal override void EndClose()
        {
            base.EndClose();
            GetDaysLeft();
        }

        /// <summary>
        /// Clears all child elements
        /// </summary>
        private void ClearAllChildren()
        {
            // Empties every container so a setup method can rebuild the tree, and resets all four
            // layout markers. The cell fields are null until a dock tree has been built, hence the
            // checks; CheckButton and _bottomCell exist from Initialize onward.
            CheckButton.Children.Clear();
            _bottomCell.Children.Clear();
            if (_textCell != null)
                _textCell.Children.Clear();
            if (_dockPanel != null)
                _dockPanel.Children.Clear();
            if (_imageCell != null)
                _imageCell.Children.Clear();
            if (_textCell != null)
                _textCell.Children.Clear();
            if (_descriptionCell != null)
                _descriptionCell.Children.Clear();
            if (_arrowCell != null)
                _arrowCell.Children.Clear();
            IsLabelHidden = false;
            IsSizeLocked = false;
            IsTextWrapped = false;
            IsImageHidden = false;
        }

        /// <summary>
        /// Setup this item to host in a group or cg.
        /// </summary>
        private void SetupHostedInCG()
        {
            // Restores the flat tree made in Initialize and leaves every layout marker false.
            this.ClearAllChildren();

			CheckButton.Children.Add(_iconElement);
            CheckButton.Children.Add(_textElement);
            CheckButton.Children.Add(_bottomCell);

            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(_arrowElement);
        }

        /// <summary>
        /// Setup this item to host inside a status bar.
        /// </summary>
        private void SetupHostedInStatusBar()
        {
            this.ClearAllChildren();

            // A new text cell wraps the label, the icon is hidden, and IsLabelHidden records that
            // this tree is built.
            _textCell = new RowPanel();
			CheckButton.Children.Add(_iconElement);
            CheckButton.Children.Add(_textCell);
            CheckButton.Children.Add(_bottomCell);

            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(_arrowElement);

            _textCell.Children.Add(_textElement);

			_iconElement.Visible = false;
            IsLabelHidden = true;
        }

        /// <summary>
        /// Setup this item to host inside a menu.
        /// </summary>
        private void SetupHostedInMenu()
        {
            // Creates a new dock panel and cells on each call, dropping the earlier ones. The
            // image docks left, the arrow right and the label fills the middle; IsSizeLocked
            // records the tree.
            this.ClearAllChildren();

            _dockPanel = new DockPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _arrowCell = new RowPanel();

            CheckButton.Children.Add(_dockPanel);

			_imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _arrowCell.Children.Add(_arrowElement);

            _dockPanel.AddChild(_imageCell, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            _dockPanel.AddChild(_textCell, DockStyle.Fill);

			_iconElement.Visible = true;
            IsSizeLocked = true;
        }

        /// <summary>
        /// Setup this item to host inside a menu.
        /// </summary>
        private void SetupHostedInDescriptionHost()
        {
            this.ClearAllChildren();

            _dockPanel = new DockPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _arrowCell = new RowPanel();
            _descriptionCell = new RowPanel();
            _descriptionElement = new ParagraphElement();
            // The new paragraph starts empty, so _appliedDescription is reset to make
            // ApplyStyleRecursive add the description text again.
            _appliedDescription = string.Empty;
            CheckButton.Children.Add(_dockPanel);

			_imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _descriptionCell.Children.Add(_descriptionElement);
            _arrowCell.Children.Add(_arrowElement);

            _dockPanel.AddChild(_imageCell, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            // The label docks to the top and the description fills the space under it, between the
            // image and the arrow.
            _dockPanel.AddChild(_textCell, DockStyle.Top);
            _dockPanel.AddChild(_descriptionCell, DockStyle.Fill);

			_iconElement.Visible = true;
            IsTextWrapped = true;
        }

        /// <summary>
        /// Setup this item to host inside a menu.
        /// </summary>
        private void SetupHostedInMenuExMenu()
        {
            // Same dock arrangement as SetupHostedInMenu but marked with IsImageHidden, which
            // IsSplit, ProcessHotChanged, ProcessPressedChanged and ApplyStyleRecursive read.
            this.ClearAllChildren();

            _dockPanel = new DockPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _arrowCell = new RowPanel();

            CheckButton.Children.Add(_dockPanel);

			_imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _arrowCell.Children.Add(_arrowElement);

            _dockPanel.AddChild(_imageCell, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            _dockPanel.AddChild(_textCell, DockStyle.Fill);

			_iconElement.Visible = true;
            IsImageHidden = true;
        }
    }
}
