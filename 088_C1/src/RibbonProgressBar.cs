/*
 * Defines a ribbon progress bar, radio button and separator, which restyle themselves from the
 * ribbon style set according to where they are hosted, plus the button part of a split button.
 * ApplyStyleRecursive picks a placement branch, assigns named styles and device-unit sizes, and
 * sets state such as IsLabelHidden. UpdateStyle, called per named style, then fills brushes and
 * colors from that state and returns true only for the style names it handles. Sizes come from
 * logical constants converted through the item's ISupportDpi, and the progress bar keeps its
 * logical size so a DPI change can apply it again. SplitButtonElement tracks a left-button press
 * across mouse moves and capture loss, mirrors its hot and pressed state onto the owning split
 * button, and clears hot state on sibling elements.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// Ribbon item that hosts one ProgressBarElement child and forwards range, value and size to it.
/// </summary>
internal class RibbonProgressBar : XRibbonElement {
    /// <summary>
    /// Created in Initialize, not in the constructor, so members that run earlier must allow it to
    /// be null.
    /// </summary>
    private ProgressBarElement progressBar;
    /// <summary>
    /// Last logical width set through LogicalWidth; -1 means never set, and RescaleConstantsForDpi
    /// then leaves the bar's width alone.
    /// </summary>
    private int logicalWidth = -1;
    /// <summary>
    /// Last logical height set through LogicalHeight; -1 means never set, so a DPI change does not
    /// touch the bar's height.
    /// </summary>
    private int logicalHeight = -1;
    
    internal RibbonProgressBar (IRibbonItem item) : base(item) {
        // Starts suppressed; ApplyStyleRecursive later checks IsSuppressed before collapsing the
        // width in the compact-menu case.
        this.SetSuppressed(true, false);
    }
    
    protected override void Initialize() {
        base.Initialize();
        // The inner bar is hit-testable, so mouse input can land on it and not only on this outer
        // element.
        this.progressBar = new ProgressBarElement();
        this.progressBar.HitTestable = true;
        Children.Add(this.progressBar);
    }
    
    /// <summary>
    /// Reads and writes the inner bar's Minimum directly; no range check is done here.
    /// </summary>
    public int Clicked {
        get {
            return this.progressBar.Minimum;
        }
        set {
            this.progressBar.Minimum = value;
        }
    }
    
    /// <summary>
    /// Reads and writes the inner bar's Maximum directly.
    /// </summary>
    public int HotStateChanged {
        get {
            return this.progressBar.Maximum;
        }
        set {
            this.progressBar.Maximum = value;
        }
    }
    
    /// <summary>
    /// Reads and writes the inner bar's Value directly.
    /// </summary>
    public int Value2 {
        get {
            return this.progressBar.Value;
        }
        set {
            this.progressBar.Value = value;
        }
    }
    
    /// <summary>
    /// Setting converts the logical value to device units for the bar and keeps the logical value
    /// for later DPI rescaling.
    /// </summary>
    internal int LogicalHeight {
        get {
            return this.logicalHeight;
        }
        set {
            this.progressBar.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(value);
            this.logicalHeight = value;
        }
    }
    
    /// <summary>
    /// Same scheme as LogicalHeight, for the bar's width.
    /// </summary>
    internal int LogicalWidth {
        get {
            return this.logicalWidth;
        }
        set {
            this.progressBar.Width = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(value);
            this.logicalWidth = value;
        }
    }
    
    /// <summary>
    /// Chooses the status bar palette when IsLabelHidden is set (first item in the status bar) and
    /// the ribbon palette otherwise, each with a disabled variant. Returns false for any other
    /// style name so it is left unchanged here.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle style, Element element) {
        var styleSet = ((XStyleSet)style.Owner).RibbonStyle;
        var colorSet = styleSet.ColorSet;
        switch (style.Name) {
            case "ProgressBarInner":
                // The border is one logical unit, converted to device units for the current DPI.
                style.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
                // In the status bar palette only the border brush is set; the back brush keeps
                // whatever the style already had.
                if (this.IsLabelHidden) {
                    if (!this.IsEnabled) {
                        style.BorderBrush = colorSet.GetBrush(StyleColor.StatusProgressDisabledBorder);
                    }
                    else {
                        style.BorderBrush = colorSet.GetBrush(StyleColor.StatusProgressBorder);
                    }
                }
                else {
                    if (!this.IsEnabled) {
                        style.BorderBrush = colorSet.GetBrush(StyleColor.RibbonProgressDisabledBorder);
                        style.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.BoxDisabledBackground);
                    }
                    else {
                        style.BorderBrush = colorSet.GetBrush(StyleColor.RibbonProgressBorder);
                        style.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.BoxBackground);
                    }
                }
                return true;
            // Fill of the progress part; picks a brush from the brush set rather than the color
            // set.
            case "ProgressBarProgress":
                if (this.IsLabelHidden) {
                    if (!this.IsEnabled) {
                        style.BackBrushProvider = styleSet.BrushSet.GetBrushProvider(StyleBrush.StatusDisabledProgress);
                    }
                    else {
                        style.BackBrushProvider = styleSet.BrushSet.GetBrushProvider(StyleBrush.StatusProgress);
                    }
                }
                else {
                    if (!this.IsEnabled) {
                        style.BackBrushProvider = styleSet.BrushSet.GetBrushProvider(StyleBrush.RibbonDisabledProgress);
                    }
                    else {
                        style.BackBrushProvider = styleSet.BrushSet.GetBrushProvider(StyleBrush.RibbonProgress);
                    }
                }
                return true;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// Sets height, label mode and styles from the placement; IsLabelHidden must be set here before
    /// UpdateStyle runs, because UpdateStyle reads it to choose colors.
    /// </summary>
    internal override void ApplyStyleRecursive(XStyleSet styles) {
        var styleSet = styles.RibbonStyle;
        this.AutoWidth = true;
        // In a compact menu the item collapses to zero width and no styles are assigned, unless it
        // is suppressed.
        if (this.ShowsCompactMenu && !this.IsSuppressed) {
            this.Width = 0;
            return;
        }
        // First item in the status bar uses the status bar height and hides its label; everywhere
        // else it uses the QAT item height inside a menu owner, or the bar item height.
        if (this.IsFirstInStatusBar) {
            this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.StatusBarHeight]);
            this.IsLabelHidden = true;
        }
        else {
            this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[this.IsInMenuOwner ? StyleConst.QatItemHeight : StyleConst.BarItemHeight]);
            this.IsLabelHidden = false;
        }
        // Checked separately from IsFirstInStatusBar, so a status bar item can take both branches.
        if (this.IsInStatusBar) {
            // Works on a clone of the shared SpreadContents style before changing its vertical
            // alignment.
            this.Style = styles[XCommonStyles.SpreadContents].Clone();
            this.Style.VerticalAlignment = Alignment.Center;
            // Height grows by the style's padding and margins; for example a height of 22 device
            // units with padding height 2 and margins height 2 becomes 26.
            this.Height += this.Style.Padding.Height + this.Style.Margins.Height;
        }
        else {
            this.Style = styles[XElementStyles.ProgressBarOuter];
        }
        // The inner bar gets its own border style and a separate style for the filled progress
        // part.
        this.progressBar.Style = styles[XElementStyles.ProgressBarInner];
        this.progressBar.ProgressStyle = styles[XElementStyles.ProgressBarProgress];
    }
    
    /// <summary>
    /// The null check skips state changes that arrive before Initialize has created the bar.
    /// </summary>
    protected override void OnStateChanged(Element.ElementFlags changedFlags) {
        base.OnStateChanged(changedFlags);
        if (this.progressBar is not null) {
            // The == binds before the ^, so UpdateHotState runs when exactly one of IsHot and the
            // Hot bit of changedFlags is set.
            if (this.IsHot ^ (changedFlags & Element.ElementFlags.Hot) == Element.ElementFlags.Hot) {
                this.UpdateHotState();
            }
        }
    }
    
    /// <summary>
    /// Reapplies the stored logical sizes at the new DPI; sizes never set (still -1) are skipped.
    /// </summary>
    protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew) {
        base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
        if (this.logicalHeight > -1) {
            this.progressBar.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(this.logicalHeight);
        }
        if (this.logicalWidth > -1) {
            this.progressBar.Width = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(this.logicalWidth);
        }
    }
}

/// <summary>
/// Toggle button that paints a radio circle: a bordered panel holding an inner mark element, placed
/// before the other content of CheckButton.
/// </summary>
internal class RibbonRadioButton2 : XRibbonToggleButton {
    /// <summary>
    /// Outer circle, styled as RadioButtonImage and sized from the check box size constant.
    /// </summary>
    private RowPanel radioPanel;
    
    // Element used to paint radio button mark.
    private Element radioMark;
    
    internal RibbonRadioButton2 (IRibbonItem item) : base(item) {
        
        // Add check border to RadioPanel
        this.radioPanel = new RowPanel();
        
        // Add inner element to radio button.
        this.radioMark = new Element();
        this.radioPanel.Children.Add(this.radioMark);
        // Inserted at index 0 so the radio circle comes first among CheckButton's children.
        this.CheckButton.Children.Insert(0, this.radioPanel);
    }
    
    /// <summary>
    /// A radio button never reports an open popup.
    /// </summary>
    internal override bool IsPopupOpen() {
        return false;
    }
    
    internal override bool IsContextMenuHost {
        get {
            return true;
        }
    }
    
    /// <summary>
    /// Decides whether the text is shown for the given group sizing; always returns true.
    /// IsDropTarget is used here as a marker that the current tooltip was filled in by this method,
    /// so the next call clears it before deciding again.
    /// </summary>
    internal override bool ApplySizing(GroupSizing sizing, XStyleSet styles) {
        if (this.IsDropTarget) {
            this.ToolTip = string.Empty;
            this.IsDropTarget = false;
        }
        // Text stays visible unless the sizing includes SmallToCG, the item has a custom image and
        // SupportedSizing is Default; only then is the image shown alone.
        if (((sizing & GroupSizing.SmallToCG) == 0) || (!this.HasCustomImage || (this.SupportedSizing != SupportedGroupSizing.Default))) {
            this._textElement.Visible = true;
        }
        else {
            this._textElement.Visible = false;
            // A tooltip set by the user (non-empty) is kept; only an empty one is filled from the
            // text with accelerators removed.
            if (this.ToolTip.Length == 0) {
                this.ToolTip = DisplayHelpers.RemoveAccelerators(this.Text);
                this.IsDropTarget = true;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Text styles put a default color into the event args, raise UpdatingItemStyle so handlers may
    /// replace e.ForeColor, then apply whatever color comes back. Returns false for names it does
    /// not handle.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle style, Element element) {
        UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(this.RibbonItem as RibbonItem2);
        e.IsEnabled = this.IsEnabled;
        var styleSet = ((XStyleSet)style.Owner).RibbonStyle;
        StyleColorSet colorSet = styleSet.ColorSet;
        switch (style.Name) {
            // Paint images with color defined in color set.
            case "ButtonImage":
            case "ButtonImageFlip":
            case "InnerButtonImage":
            case "InnerButtonImageFlip":
                // All plain button image variants take the normal text color.
                style.ForeColor = colorSet[StyleColor.Text];
                return true;
            // The inner mark gets a brush only while checked; when unchecked the brush is not
            // changed here. It follows CheckButton's state, with disabled taking precedence over
            // pressed, then hot.
            case "RadioInnerImage":
                if (this.CheckButton.Checked) {
                    if (!this.CheckButton.IsEnabled) {
                        style.BackBrushProvider = styleSet.BrushSet.GetBrushProvider(StyleBrush.RadioMarkDisabled);
                    }
                    else if (this.CheckButton.IsPressed) {
                        style.BackBrushProvider = styleSet.BrushSet.GetBrushProvider(StyleBrush.RadioMarkPressed);
                    }
                    else if (this.CheckButton.IsHot) {
                        style.BackBrushProvider = styleSet.BrushSet.GetBrushProvider(StyleBrush.RadioMarkHot);
                    }
                    else {
                        style.BackBrushProvider = styleSet.BrushSet.GetBrushProvider(StyleBrush.RadioMark);
                    }
                }
                return true;
            case "QatButtonImage":
            case "QatButtonImageFlip":
                // Below-ribbon QAT uses the title text color; otherwise the group state decides
                // between the dark QAT text and the menu text color.
                if (this.IsBelowRibbonQat) {
                    style.ForeColor = colorSet[StyleColor.FormActiveTitleText];
                }
                else {
                    style.ForeColor = colorSet[this.IsInGroupState ? StyleColor.RibbonQatButtonDarkText : StyleColor.BarDropDownMenuText];
                }
                return true;
            case "RadioButtonImage":
                
                // Updated radio button border colors.
                style.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
                // Outer circle follows this element's own state, unlike the inner mark which
                // follows CheckButton; pressed and hot share the hot border color but differ in
                // fill.
                if (!this.IsEnabled) {
                    style.BorderBrush = colorSet.GetBrush(StyleColor.CheckBoxDisabledBorder);
                    style.BackBrushProvider = styleSet.BrushSet.GetBrushProvider(StyleBrush.CheckBoxDisabled);
                }
                else if (this.IsPressed) {
                    style.BorderBrush = colorSet.GetBrush(StyleColor.CheckBoxHotBorder);
                    style.BackBrushProvider = styleSet.BrushSet.GetBrushProvider(StyleBrush.CheckBoxPressed);
                }
                else if (this.IsHot) {
                    style.BorderBrush = colorSet.GetBrush(StyleColor.CheckBoxHotBorder);
                    style.BackBrushProvider = styleSet.BrushSet.GetBrushProvider(StyleBrush.CheckBoxHot);
                }
                else {
                    style.BorderBrush = colorSet.GetBrush(StyleColor.CheckBoxBorder);
                    style.BackBrushProvider = styleSet.BrushSet.GetBrushProvider(StyleBrush.CheckBox);
                }
                return true;
            // Claimed as handled so it is not passed on, but nothing is changed.
            case "SmallButton":
                return true;
            case "NormalText":
                if (!this.IsEnabled) {
                    e.ForeColor = colorSet[StyleColor.DisabledText];
                }
                else {
                    e.ForeColor = colorSet[StyleColor.Text];
                }
                this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                style.ForeColor = e.ForeColor;
                return true;
            case "ConfigText":
                // Enabled uses the active category text color and disabled the plain category text
                // color.
                e.ForeColor = colorSet[this.IsEnabled ? StyleColor.RibbonCategoryActiveText : StyleColor.RibbonCategoryText];
                this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                style.ForeColor = e.ForeColor;
                return true;
            case "QatText":
                // In group state the dark QAT colors apply; otherwise the below-ribbon QAT uses
                // title colors and any other location uses menu colors.
                if (this.IsInGroupState) {
                    e.ForeColor = colorSet[this.IsEnabled ? StyleColor.RibbonQatButtonDarkText : StyleColor.RibbonQatButtonDarkDisabledText];
                }
                else {
                    if (this.IsBelowRibbonQat) {
                        e.ForeColor = colorSet[this.IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormActiveTitleDisabledText];
                    }
                    else {
                        e.ForeColor = colorSet[this.IsEnabled ? StyleColor.BarDropDownMenuText : StyleColor.BarDropDownMenuDisabledText];
                    }
                }
                this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                style.ForeColor = e.ForeColor;
                return true;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// Branches are tested in order and only the first match applies: compact menu, menu owner,
    /// status bar, panel or drop-down owner, then QAT. A placement matching none gets only the
    /// common part set at the top.
    /// </summary>
    internal override void ApplyStyleRecursive(XStyleSet styles) {
        var styleSet = styles.RibbonStyle;
        
        this.Style = styles[XCommonStyles.SpreadContents];
        
        // Clears any pressed state left over from before restyling.
        this._button.IsPressed = false;
        // Radio panel style and size.
        this.radioPanel.Style = styles[XElementStyles.RadioButtonImage];
        // Size is the converted check box constant plus the style's margins; for example 16 device
        // units with margins width 2 gives a width of 18.
        this.radioPanel.Width = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.CheckBoxSize]) + this.radioPanel.Style.Margins.Width;
        this.radioPanel.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.CheckBoxSize]) + this.radioPanel.Style.Margins.Height;
        
        // Inner element style and size.
        this.radioMark.Style = styles[XElementStyles.RadioInnerImage];
        // The inner mark is sized the same way from the radio mark constant.
        this.radioMark.Width = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.RadioMarkSize]) + this.radioMark.Style.Margins.Width;
        this.radioMark.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.RadioMarkSize]) + this.radioMark.Style.Margins.Height;
        this.AutoWidth = true;
        // Collapses to zero width in a compact menu unless suppressed; the radio panel has already
        // been sized above.
        if (this.ShowsCompactMenu && !this.IsSuppressed) {
            this.Width = 0;
        }
        else if (this.IsInMenuOwner) {
            this.UpdateImages(styleSet, StyleImagePalette.FormItem);
            this._iconElement.Style = styles[this.IsBorderDrawn ? XQatStyles.QatButtonImage : XQatStyles.QatButtonImageFlip];
            this._textElement.Style = styles[XQatStyles.QatText];
            // Raises the font event so a handler can change the text element's font before its
            // height is computed.
            this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(this.RibbonItem as RibbonItem2, this._textElement) { IsHostedInToolBar = true });
            // Text height is the style set's text height inflated by the text style.
            this._textElement.Height = this._textElement.Style.InflateHeight(styles.textHeight);
            this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.QatItemHeight]);
            this.Button.Style = styles[XElementStyles.SmallButton];
            this.ResetLayout();
        }
        else if (this.IsInStatusBar) {
            this.UpdateImages(styleSet, StyleImagePalette.RibbonItem);
            this._textElement.Style = styles[XCommonStyles.NormalText];
            this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(this.RibbonItem as RibbonItem2, this._textElement) { IsHostedInGroup = true });
            this._iconElement.Style = styles[this.IsBorderDrawn ? XCommonStyles.SmallButtonImage : XCommonStyles.SmallButtonImageFlip];
            this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.SmallItemHeight]);
            this._textElement.Height = this._textElement.Style.InflateHeight(styles.textHeight);
            this.Button.Style = styles[XElementStyles.SmallButton];
            this.ResetLayout();
        }
        else if (this.IsInPanel || this.IsInDropDownOwner) {
            // Compact layout inside a panel that is not a panel wrapper: height comes from the
            // content area and medium icon sizing replaces ResetLayout.
            if (!this.IsInPanelWrapper && this.ShowsCompactMenu) {
                this.UpdateImages(styleSet, StyleImagePalette.RibbonItem);
                this._textElement.Style = styles[XCommonStyles.NormalText];
                this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(this.RibbonItem as RibbonItem2, this._textElement) { IsHostedInGroup = this.IsInPanel, IsHostedInToolBar = this.IsInDropDownOwner });
                this._iconElement.Style = styles[this.IsBorderDrawn ? XCommonStyles.SmallButtonImage : XCommonStyles.SmallButtonImageFlip];
                this.Height = styles.contentAreaHeight;
                this._textElement.Height = this._textElement.Style.InflateHeight(styles.textHeight);
                this.Button.Style = styles[XElementStyles.SmallButton];
                this.ApplyMediumIconSize();
            }
            else {
                // A panel wrapper uses the form item image palette with config text; a normal
                // panel or drop-down uses the ribbon palette with normal text.
                if (this.IsInPanelWrapper) {
                    this.UpdateImages(styleSet, StyleImagePalette.FormItem);
                    this._textElement.Style = styles[XCommonStyles.ConfigText];
                }
                else {
                    this.UpdateImages(styleSet, StyleImagePalette.RibbonItem);
                    this._textElement.Style = styles[XCommonStyles.NormalText];
                }
                this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(this.RibbonItem as RibbonItem2, this._textElement) { IsHostedInToolBar = this.IsInDropDownOwner, IsHostedInGroup = this.IsInPanel });
                this._iconElement.Style = styles[this.IsBorderDrawn ? XCommonStyles.SmallButtonImage : XCommonStyles.SmallButtonImageFlip];
                this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.SmallItemHeight]);
                this._textElement.Height = this._textElement.Style.InflateHeight(styles.textHeight);
                this.Button.Style = styles[XElementStyles.SmallButton];
                this.ResetLayout();
            }
        }
        else if (this.IsHostedInQAT) {
            // In the QAT only the text is shown; the icon is hidden and no images are updated.
            this._iconElement.Visible = false;
            this._textElement.Style = styles[XQatStyles.QatText];
            this._textElement.Height = this._textElement.Style.InflateHeight(styles.textHeight);
            this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.QatItemHeight]);
            this.Button.Style = styles[XElementStyles.SmallButton];
        }
    }
}

/// <summary>
/// Separator item whose style and size depend on its host; it is not hit-testable by default and
/// only some placements turn that on.
/// </summary>
internal class RibbonSeparator2 : XRibbonElement {
    /// <summary>
    /// When true, separators that honor it collapse to zero width, or switch to the hidden style in
    /// a panel.
    /// </summary>
    private bool suppressWidth;
    
    internal RibbonSeparator2 (IRibbonItem item) : base(item) {
        this.HitTestable = false;
    }
    
    public override bool CanBeAddedToQat {
        get {
            return true;
        }
    }
    
    protected override AccessibleRole AccRole {
        get {
            return AccessibleRole.Separator;
        }
    }
    
    /// <summary>
    /// Refreshes style only on an actual change, so repeated calls with the same value cost
    /// nothing.
    /// </summary>
    internal void SetSuppressWidth(bool value) {
        if (this.suppressWidth != value) {
            this.suppressWidth = value;
            this.RefreshStyle();
        }
    }
    
    internal override void ApplyStyleRecursive(XStyleSet styles) {
        // In design mode the separator is always hit-testable.
        if (this.IsInDesignMode()) {
            this.HitTestable = true;
        }
        var styleSet = styles.RibbonStyle;
        Style s;
        // Starts as 0 by 0; each branch that assigns Size fills only the parts it needs.
        System.Drawing.Size itemSize = new System.Drawing.Size();
        // Branch order matters: IsInStatusBar is tested before IsFirstInStatusBar, so an item for
        // which both hold takes this branch. A placement matching no branch keeps its previous
        // style and size.
        if (this.IsInStatusBar) {
            if (this.IsImageHidden) {
                // Removes children when IsImageHidden is set, then clears the flag so this happens
                // only once.
                this.Children.Clear();
                this.IsImageHidden = false;
            }
            this.Style = styles[XGroupStyles.HiddenItemSeparator];
            this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
        }
        else if (this.IsInPanel) {
            RibbonGroup2 group = this.RibbonItem.Owner as RibbonGroup2;
            // Height follows the owning group's body height; if the owner is not a RibbonGroup2 it
            // falls back to the large item height.
            itemSize.Height = group is not null ? group.XRibbonGroup.BodyHeight : ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.LargeItemHeight]);
            // Change to hidden style to invisible.
            if (!this.suppressWidth && !this.ShowsCompactMenu) {
                s = styles[XGroupStyles.GroupItemSeparator];
                itemSize.Width = s.InflateWidth(((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.ItemSeparatorWidth]));
            }
            else {
                s = styles[XGroupStyles.HiddenItemSeparator];
                // Hidden separators keep a width of one logical unit rather than zero.
                itemSize.Width = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
            }
            this.Style = s;
            this.Size = itemSize;
            this.HitTestable = true;
        }
        else if (this.IsInGroupOwner) {
            this.Style = styles[XAppMenuStyles.ListItemSeparator];
            // Height is one logical unit inflated by the list separator style.
            this.Height = this.Style.InflateHeight(((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1));
        }
        else if (this.IsHostedInQAT || this.IsInMenuOwner) {
            s = styles[XQatStyles.Separator];
            this.Style = s;
            // Suppressed width gives 0; otherwise the separator width constant inflated by the
            // style.
            itemSize.Width = this.suppressWidth ? 0 : s.InflateWidth(((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.ItemSeparatorWidth]));
            itemSize.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.QatItemHeight]);
            this.Size = itemSize;
            this.HitTestable = true;
        }
        else if (this.IsInDropDownOwner) {
            s = styles[XCommonStyles.ToolBarSeparator];
            this.Style = s;
            itemSize.Width = this.suppressWidth ? 0 : s.InflateWidth(((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.ItemSeparatorWidth]));
            itemSize.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.SmallItemHeight]);
            this.Size = itemSize;
            this.HitTestable = true;
        }
        else if (this.IsFirstInStatusBar) {
            s = styles[XStatusBarStyles.ItemSeparator];
            this.Style = s;
            // Uses the status bar separator width and height constants; unlike the QAT and
            // drop-down branches it does not set HitTestable.
            itemSize.Width = this.suppressWidth ? 0 : s.InflateWidth(((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.StatusBarSeparatorWidth]));
            itemSize.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleSet.ConstSet[StyleConst.StatusBarHeight]);
            this.Size = itemSize;
        }
        else if (this.IsInItemList) {
            this.Style = styles[XAppMenuStyles.AppMenuItemSeparator];
            this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
        }
        else if (this.IsInContainerList) {
            this.Style = styles[XBackStageViewStyles.ItemSeparator];
            this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
        }
        else if (this.IsLargeInDropDown) {
            this.Style = styles[XMenuStyles.LargeItemSeparator];
            // Large drop-down and extra owner separators are three logical units tall.
            this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(3);
        }
        else if (this.IsInExtraOwner) {
            if (this.IsImageHidden) {
                this.Children.Clear();
                this.IsImageHidden = false;
            }
            // Next to another separator the panel separator style is used instead of the menu item
            // separator.
            if (this.HasAdjacentSeparator) {
                s = styles[XDropDownStyles.PanelSeparator];
            }
            else {
                s = styles[XMenuStyles.ItemSeparator];
            }
            this.Style = s;
            this.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(3);
        }
    }
    
    protected override void OnStateChanged(Element.ElementFlags changedFlags) {
        base.OnStateChanged(changedFlags);
        // The == binds before the ^, so UpdateHotState runs when exactly one of IsHot and the Hot
        // bit of changedFlags is set.
        if (this.IsHot ^ (changedFlags & Element.ElementFlags.Hot) == Element.ElementFlags.Hot) {
            this.UpdateHotState();
        }
    }
    
    public override void OnMouseDown(MouseEventArgs e) {
        // Base handling only runs when enabled and hot; a right button press is passed to
        // BeginMouseDown in every case.
        if (this.IsEnabled && this.IsHot) {
            base.OnMouseDown(e);
        }
        if (e.Button == MouseButtons.Right) {
            this.BeginMouseDown(e);
        }
    }
    
    public override void OnMouseUp(MouseEventArgs e) {
        // A disabled separator gives hot state to its nearest enabled parent, if any; an enabled
        // one that is not yet hot only becomes hot and skips base handling on this release.
        if (!this.IsEnabled) {
            Element parent = RibbonHelpers.GetEnabledParent(this);
            if (parent is not null) {
                parent.IsHot = true;
            }
        }
        else if (!this.IsHot) {
            this.IsHot = true;
        }
        else {
            base.OnMouseUp(e);
        }
        // Right button release is always passed to HandleMouseUp, whichever branch ran above.
        if (e.Button == MouseButtons.Right) {
            this.HandleMouseUp(e);
        }
    }
}

/// <summary>
/// Button part of an XRibbonSplitButton: it forwards clicks, accessibility data and hot and pressed
/// state to the owner.
/// </summary>
internal class SplitButtonElement : ButtonElement, IAccessibleElement2 {
    private XRibbonSplitButton splitButton;
    private ElementAccessibleObject2 accessibleObject;
    /// <summary>
    /// Set when a left press starts on this element while enabled and hot; a click is produced only
    /// if it is still set at release.
    /// </summary>
    private bool leftButtonDown;
    /// <summary>
    /// Kept here for the owner to read; changing it invalidates the owning split button.
    /// </summary>
    private bool arrowPressed;
    
    internal SplitButtonElement (XRibbonSplitButton splitButton) {
        this.splitButton = splitButton;
    }
    
    Element IAccessibleElement2.Element {
        get {
            return this;
        }
    }
    
    AccessibleObject IAccessibleElement2.AccessibilityObject {
        get {
            // The accessible object is created on first request and reused afterwards.
            if (this.accessibleObject is null) {
                this.accessibleObject = new ElementAccessibleObject2(this);
            }
            return this.accessibleObject;
        }
    }
    
    AccessibleRole IAccessibleElement2.AccessibilityRole {
        get {
            return AccessibleRole.SplitButton;
        }
    }
    
    /// <summary>
    /// Name and states come from the owning split button, so both parts report the same values.
    /// </summary>
    string IAccessibleElement2.Name {
        get {
            return ((IAccessibleElement2)this.splitButton).Name;
        }
    }
    
    string IAccessibleElement2.Value {
        get {
            return string.Empty;
        }
        // Writes are ignored; the value is always empty.
        set {
        }
    }
    
    AccessibleStates IAccessibleElement2.AccessibilityStates {
        get {
            return ((IAccessibleElement2)this.splitButton).AccessibilityStates;
        }
    }
    
    System.Collections.ArrayList IAccessibleElement2.AccessibleChildren {
        get {
            return null;
        }
    }
    
    /// <summary>
    /// Returns this fixed text for every instance.
    /// </summary>
    string IAccessibleElement2.KeyboardShortcut {
        get {
            return "Press";
        }
    }
    
    void IAccessibleElement2.DoDefaultAction() {
        // Does nothing while disabled or hidden.
        if (this.IsEnabled && this.IsVisible) {
            this.PerformClick();
        }
    }
    
    void IAccessibleElement2.SetFocusToElement() {
    }
    
    internal bool LeftButtonDown {
        get {
            return this.leftButtonDown;
        }
    }
    
    internal bool ArrowPressed {
        get {
            return this.arrowPressed;
        }
        set {
            // Invalidates only on a real change, avoiding repaints when the same value is set
            // again.
            if (value != this.arrowPressed) {
                this.arrowPressed = value;
                this.splitButton.Invalidate();
            }
        }
    }
    
    /// <summary>
    /// Click handling belongs to the owner.
    /// </summary>
    protected override void OnClick() {
        this.splitButton.OnClickInternal();
    }
    
    protected override void OnStateChanged(Element.ElementFlags changedFlags) {
        base.OnStateChanged(changedFlags);
        // Skipped while detached. A hot change is handled first; the pressed check is an else
        // branch, so it is examined only when the hot test is false.
        if (this.Parent is not null) {
            // Hot state changed, apply or clear in group.
            if (this.IsHot ^ (changedFlags & Element.ElementFlags.Hot) == Element.ElementFlags.Hot) {
                // Becoming hot makes the owner hot; losing hot clears the owner only when its
                // CheckButton (the other part) is not hot either.
                if (this.IsHot) {
                    this.splitButton.IsHot = true;
                }
                else if (!this.splitButton.CheckButton.IsHot) {
                    this.splitButton.IsHot = false;
                }
                this.splitButton.UpdateHotState();
                // Only one item in the parent may look hot, so every sibling button, other
                // drop-down's check button, other split button's button part and each toggle
                // button inside a collapsible group is cleared.
                if (this.IsHot) {
                    // clear hot state for other children
                    foreach (Element child in this.splitButton.Parent.Children) {
                        if (child is XRibbonButton) {
                            ((XRibbonButton)child).Button.IsHot = false;
                        }
                        else if (child is XRibbonDropDownBase) {
                            if (child != this.splitButton) {
                                ((XRibbonDropDownBase)child).CheckButton.IsHot = false;
                                if (child is XRibbonSplitButton) {
                                    ((XRibbonSplitButton)child).ButtonElement.IsHot = false;
                                }
                            }
                        }
                        else if (child is CollapsibleGroupElement) {
                            foreach (object o in ((CollapsibleGroupElement)child).Children) {
                                ((XRibbonToggleButton)o).Button.IsHot = false;
                            }
                        }
                    }
                }
            }
            else if (this.IsPressed ^ (changedFlags & Element.ElementFlags.Pressed) == Element.ElementFlags.Pressed) {
                // Mirrors pressed state to the owner and notifies it.
                this.splitButton.IsPressed = this.IsPressed;
                this.splitButton.NotifyPressedChanged();
            }
        }
    }
    
    public override void OnMouseDown(MouseEventArgs e) {
        if (this.IsEnabled && this.IsHot) {
            // Only a left press sets leftButtonDown, after calling the owner's
            // GetForegroundWindow.
            if (e.Button == MouseButtons.Left) {
                this.splitButton.GetForegroundWindow();
                this.leftButtonDown = true;
            }
            base.OnMouseDown(e);
        }
        // Right presses go to the owner's BeginMouseDown even when disabled or not hot.
        if (e.Button == MouseButtons.Right) {
            this.splitButton.BeginMouseDown(e);
        }
    }
    
    public override void OnMouseUp(MouseEventArgs e) {
        // Disabled: hot state passes to the nearest enabled parent instead of producing a click.
        if (!this.IsEnabled) {
            Element parent = RibbonHelpers.GetEnabledParent(this);
            if (parent is not null) {
                parent.IsHot = true;
            }
        }
        else if (this.IsHot && this.IsPressed && (e.Button == MouseButtons.Left) && this.leftButtonDown) {
            if (RibbonHelpers.IsMouseOver(this)) {
                // Generate ButtonClick for ItemClick.
                this.OnClick();
            }
            this.IsPressed = false;
        }
        // Clear prepared state when mouse button up.
        if (e.Button == MouseButtons.Left) {
            this.leftButtonDown = false;
        }
        else if (e.Button == MouseButtons.Right) {
            this.splitButton.HandleMouseUp(e);
        }
    }
    
    /// <summary>
    /// Losing capture ends the press; pressed state is cleared only if it came from this press.
    /// </summary>
    public override void OnMouseLostCapture(MouseEventArgs e) {
        // Clear pressed state if get mouse capture back for painting.
        if (this.IsPressed && this.leftButtonDown) {
            this.IsPressed = false;
        }
        this.leftButtonDown = false;
    }
    
    public override void OnMouseMove(MouseEventArgs e) {
        base.OnMouseMove(e);
        // Restore pressed state if cursor back after moving out.
        if (this.leftButtonDown) {
            bool over = RibbonHelpers.IsMouseOver(this);
            this.IsHot = this.IsPressed = over;
        }
    }
    
    /// <summary>
    /// Leaving after hover drops pressed state.
    /// </summary>
    public override void OnMouseLeaveHover(EventArgs e) {
        this.IsPressed = false;
    }
    
    public override void OnLostFocus(EventArgs e) {
        // The event is raised before hot state is cleared.
        this.RaiseLostFocus(e);
        this.IsHot = false;
    }
    
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override string UiaName {
        // Falls back to the owner's RibbonItem2 Name when the base name is null or empty.
        get {
            if (string.IsNullOrEmpty(base.UiaName)) {
                return ((RibbonItem2)this.splitButton.RibbonItem).Name;
            }
            return base.UiaName;
        }
    }
}
