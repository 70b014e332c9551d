/*
 * Implements a combo box element that can be editable or list-only, and adapts its layout and
 * styles to where it is hosted. It is built from an icon, a caption label, and a panel that holds
 * either an edit box or a read-only display label plus a drop-down arrow. Items live in a
 * scrollable drop-down pane, and EnsureItems rebuilds a cached list of the visible, enabled
 * buttons on demand. Navigation, prefix search and text matching all work on that list, while
 * every index reported to the owner is a position in the pane's full content list. Two selections
 * are tracked: selectedButton is the committed choice whose text goes into the box, and
 * droppedButton is the highlighted row in the open list. Edits flow from text box events through
 * the owner's handlers into HandleKeyDown and HandleKeyPress, and CommitSelection and EndEdit
 * raise change-committed once per edit and reset the baseline text that Escape restores.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

internal class RibbonComboBoxItem : XRibbonDropDownBase, IFocusableItem
{
    /// <summary>
    /// Holds the icon in its own cell only while the menu layout is active; it is null before the
    /// first SwitchToMenuLayout and after each SwitchToDefaultLayout.
    /// </summary>
    private RowPanel imageCellPanel;
    private LicenseDialog dropDownPanel;
    private LicenseDialog2 textPanel;
    /// <summary>
    /// Caption element; it is visible only when Label is non-empty and ApplySizing allows a label.
    /// </summary>
    private AccessibleProxyElement labelElement;
    private EditBox editBox;
    /// <summary>
    /// Read-only text shown in place of the edit box when the combo is not editable;
    /// SetDisplayedText keeps it in step with the text box.
    /// </summary>
    private AccessibleProxyElement displayLabel;
    private Element dropDownArrow;
    /// <summary>
    /// View on which the text box tooltip is currently registered, remembered so the entry can be
    /// removed when the host view changes or the tooltip is emptied.
    /// </summary>
    private XView tooltipView;
    private System.Windows.Forms.HorizontalAlignment labelAlignment;
    private int labelIndent;
    /// <summary>
    /// Baseline text captured when focus arrives and after each commit; CommitAndClose puts it back
    /// on Escape.
    /// </summary>
    private string textOnFocus;
    private XRibbonButton selectedButton;
    /// <summary>
    /// Row highlighted in the open list; while navigating with the list open it moves ahead of
    /// selectedButton.
    /// </summary>
    private XRibbonButton droppedButton;
    /// <summary>
    /// First and last visible content elements, group headers included, as found by RebuildItems;
    /// they bound the list height measurements.
    /// </summary>
    private Element firstVisibleElement;
    private Element lastVisibleElement;
    /// <summary>
    /// Set while a selection comes from typing, so SelectButton keeps typedPrefix, and set in
    /// editable Append mode so the next TextChanged tries to complete the typed text.
    /// </summary>
    private bool appendPending;
    /// <summary>
    /// True only while a keyboard toggle is opening the list; BeginOpen reads it.
    /// </summary>
    private bool isDroppingDown;
    /// <summary>
    /// Reentrancy guard for EnsureItems while a rebuild is running.
    /// </summary>
    private bool isLoadingItems;
    /// <summary>
    /// Latch that lets CommitSelection write the selected text once per selection change; it is
    /// cleared whenever the selection or the text changes.
    /// </summary>
    private bool textCommitted;
    /// <summary>
    /// Mirrors whether the custom source is currently set on the text box, so UpdateAutoComplete
    /// only touches the text box on a real change.
    /// </summary>
    private bool autoCompleteAttached;
    /// <summary>
    /// True only in Suggest mode between EnableSuggest and DisableSuggest.
    /// </summary>
    private bool suggestEnabled;
    /// <summary>
    /// Set while the drop-down is open so the text box suggestion list stays detached.
    /// </summary>
    private bool autoCompleteSuspended;
    /// <summary>
    /// Reset to false whenever visibility changes, so the next EnsureItems rebuilds the list.
    /// </summary>
    private bool itemsLoaded;
    /// <summary>
    /// True when any visible button in the list has a custom image.
    /// </summary>
    private bool hasFlaggedItem;
    private bool isEditable;
    private ScrollableDropDownPane dropDownPane;
    /// <summary>
    /// Label width in logical pixels; -1 means the width is automatic.
    /// </summary>
    private int fixedWidth = -1;
    /// <summary>
    /// Characters typed in list-only mode, used for incremental prefix search; it is cleared on
    /// most selection and focus changes.
    /// </summary>
    private string typedPrefix = string.Empty;
    /// <summary>
    /// Number of items PageUp and PageDown move; it also sets the visible page height and
    /// multiplies wheel scrolling when Ctrl is held.
    /// </summary>
    private int pageStep = 8;
    private ComboBoxAutoCompleteMode autoCompleteMode = ComboBoxAutoCompleteMode.Append;
    /// <summary>
    /// Texts of the enabled buttons, fed to the text box as its suggestion source in Suggest mode.
    /// </summary>
    private readonly AutoCompleteStringCollection autoCompleteItems = new AutoCompleteStringCollection();
    /// <summary>
    /// Visible, enabled buttons in content order; navigation indexes into this list, not into
    /// ContentItems.
    /// </summary>
    private readonly List<XRibbonButton> buttonList = new List<XRibbonButton>();

    internal RibbonComboBoxItem(IRibbonItem item) : base(item)
    {
    }

    /// <summary>
    /// Builds the element tree: icon, label, then a panel holding the text panel (edit box and
    /// display label) and the drop-down button with its arrow. Text box events are hooked once
    /// here, with Leave and LostFocus sharing one handler.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        // Assigned straight to the field before the child elements exist; SetEditable would
        // dereference editBox, which is still null at this point.
        IsEditable = true;
        labelElement = new AccessibleProxyElement(null);
        editBox = new EditBox(this);
        displayLabel = new AccessibleProxyElement(this);
        dropDownArrow = new Element();
        dropDownPanel = new LicenseDialog(this);
        textPanel = new LicenseDialog2(this);
        Children.Add(IconElement);
        Children.Add(labelElement);
        Children.Add(dropDownPanel);
        dropDownPanel.Children.Add(textPanel);
        dropDownPanel.Children.Add(CheckButton);
        textPanel.Children.Add(editBox);
        textPanel.Children.Add(displayLabel);
        CheckButton.Children.Add(dropDownArrow);
        // The label stays hidden until a non-empty Label is set, and the display label stays
        // hidden until the box is made list-only.
        labelElement.Visible = false;
        displayLabel.Text = string.Empty;
        displayLabel.Width = 80;
        displayLabel.Visible = false;
        System.Windows.Forms.Control textBox = editBox.TextBox;
        textBox.KeyDown += OnTextBoxKeyDown;
        textBox.KeyPress += OnTextBoxKeyPress;
        textBox.KeyUp += OnTextBoxKeyUp;
        textBox.GotFocus += OnTextBoxGotFocus;
        textBox.LostFocus += OnTextBoxLostFocus;
        textBox.Leave += OnTextBoxLostFocus;
        textBox.TextChanged += OnTextBoxTextChanged;
        textBox.MouseWheel += OnTextBoxMouseWheel;
        textBox.MouseDown += OnTextBoxMouseDown;
        textBox.MouseUp += OnTextBoxMouseUp;
        textBox.ParentChanged += OnTextBoxParentChanged;
    }

    public override bool CanBeAddedToQat
    {
        get { return true; }
    }

    internal bool IsCollapsedState
    {
        get { return IsImageHidden; }
    }

    bool IFocusableItem.Focused
    {
        get { return Focused; }
    }

    RibbonItem2 IFocusableItem.RibbonItem
    {
        get { return (RibbonItem2)RibbonItem; }
    }

    /// <summary>
    /// Offers the visible extra (non-content) items of the drop-down pane as popup targets.
    /// </summary>
    internal override void AddItems(List<IPopupLocator> items)
    {
        RibbonHelpers.CollectVisibleItems(items, DropDownPane.GetItemList(ItemListType.ExtraItems));
    }

    internal bool ItemsLoaded
    {
        get { return itemsLoaded; }
        set { itemsLoaded = value; }
    }

    internal bool HasFlaggedItem
    {
        get { return hasFlaggedItem; }
        set { hasFlaggedItem = value; }
    }

    internal bool IsEditable
    {
        get { return isEditable; }
        set { isEditable = value; }
    }

    /// <summary>
    /// Hides the base property with the concrete pane type; CreatePane assigns it, so it is null
    /// before the pane is created.
    /// </summary>
    internal new ScrollableDropDownPane DropDownPane
    {
        get { return dropDownPane; }
        private set { dropDownPane = value; }
    }

    internal ElementList ItemElements
    {
        get { return DropDownPane.ContentItems; }
    }

    internal ElementList SecondaryElements
    {
        get { return DropDownPane.ExtraItems; }
    }

    internal List<XRibbonButton> ButtonList
    {
        get { return buttonList; }
    }

    /// <summary>
    /// DropDownList maps to a non-editable box; any other style makes the box editable.
    /// </summary>
    internal RibbonComboBoxStyle ComboStyle
    {
        get
        {
            if (!IsEditable)
                return RibbonComboBoxStyle.DropDownList;
            return RibbonComboBoxStyle.DropDown;
        }
        set
        {
            SetEditable(value != RibbonComboBoxStyle.DropDownList);
        }
    }

    /// <summary>
    /// Suggest is detached before the mode changes and attached again only if the new mode is
    /// Suggest; Append mode is handled by TryAutoCompleteAppend instead.
    /// </summary>
    internal ComboBoxAutoCompleteMode AutoCompleteMode
    {
        get { return autoCompleteMode; }
        set
        {
            if (autoCompleteMode != value)
            {
                DisableSuggest();
                autoCompleteMode = value;
                EnableSuggest();
            }
        }
    }

    /// <summary>
    /// The index is a position in ContentItems, which also holds headers and hidden or disabled
    /// items, so it can differ from the position in ButtonList. Items are loaded and matched
    /// against the text before reading.
    /// </summary>
    internal int SelectedIndex
    {
        get
        {
            EnsureItems(true);
            if (selectedButton != null)
                return DropDownPane.ContentItems.IndexOf(selectedButton);
            return -1;
        }
    }

    /// <summary>
    /// The index refers to ContentItems, and an index that lands on a non-button element leaves the
    /// selection null. No text is written and no event is raised; a negative index clears the
    /// selection.
    /// </summary>
    internal void SelectButtonAt(int index)
    {
        EnsureItems(false);
        if (index < 0)
        {
            selectedButton = null;
            return;
        }
        selectedButton = DropDownPane.ContentItems[index] as XRibbonButton;
    }

    internal XRibbonButton SelectedButton
    {
        get
        {
            EnsureItems(true);
            return selectedButton;
        }
    }

    internal int DroppedIndex
    {
        get
        {
            EnsureItems(true);
            if (droppedButton != null)
                return DropDownPane.ContentItems.IndexOf(droppedButton);
            return -1;
        }
    }

    /// <summary>
    /// Same rules as SelectButtonAt, applied to the highlighted row: no scrolling, pressed state or
    /// event.
    /// </summary>
    internal void SetDroppedButtonAt(int index)
    {
        EnsureItems(false);
        if (index < 0)
        {
            droppedButton = null;
            return;
        }
        droppedButton = DropDownPane.ContentItems[index] as XRibbonButton;
    }

    internal XRibbonButton DroppedButton
    {
        get
        {
            EnsureItems(true);
            return droppedButton;
        }
        // Unpresses the old row, highlights and scrolls to the new one without its group header,
        // and raises DroppedIndexChanged; selectedButton is left unchanged.
        set
        {
            if (droppedButton != value)
            {
                if (droppedButton != null)
                    droppedButton.SetPressedState(false);
                HighlightButton(value, false);
                OwnerComboBox.RaiseDroppedIndexChanged();
            }
        }
    }

    internal TextBox TextBox
    {
        get { return editBox.TextBox; }
    }

    /// <summary>
    /// When true, every keyboard navigation method and typed selection does nothing.
    /// </summary>
    internal bool IsTextLocked
    {
        get { return editBox.ReadOnly; }
        set { editBox.ReadOnly = value; }
    }

    /// <summary>
    /// The tooltip registration follows the current host view: an entry on a different, older view
    /// is cleared first, and tooltipView is kept only when the new text is non-empty.
    /// </summary>
    internal override string ToolTip
    {
        get { return base.ToolTip; }
        set
        {
            if (base.ToolTip != value)
            {
                base.ToolTip = value;
                XView view = HostControl as XView;
                if (view != tooltipView && tooltipView != null)
                {
                    if (tooltipView.ShowToolTips)
                        tooltipView.EffectiveTooltip.SetToolTipInt(TextBox, (string)null);
                    tooltipView = null;
                }
                if (view != null && view.ShowToolTips)
                {
                    view.EffectiveTooltip.SetToolTipInt(TextBox, value);
                    if (!string.IsNullOrEmpty(value))
                    {
                        tooltipView = view;
                        return;
                    }
                    tooltipView = null;
                }
            }
        }
    }

    internal RowPanel ImageCellPanel
    {
        get { return imageCellPanel; }
    }

    /// <summary>
    /// The label is shown only for non-empty text, and it is restyled at once only in the default
    /// layout.
    /// </summary>
    internal string Label
    {
        get { return labelElement.Text; }
        set
        {
            if (labelElement.Text != value)
            {
                labelElement.Text = value;
                labelElement.Visible = value.Length > 0;
                if (!IsImageHidden)
                    RefreshStyle();
            }
        }
    }

    internal RowPanel GetDropDownPanel()
    {
        return dropDownPanel;
    }

    internal string Text
    {
        get { return TextBox.Text; }
    }

    internal System.Windows.Forms.HorizontalAlignment LabelAlignment
    {
        get { return labelAlignment; }
        set
        {
            if (labelAlignment != value)
            {
                labelAlignment = value;
                RefreshStyle();
            }
        }
    }

    /// <summary>
    /// The getter reports -1 whenever the label is auto-width, whatever is stored. The setter
    /// compares against that getter, keeps the logical value and gives the label the DPI-scaled
    /// width.
    /// </summary>
    internal int FixedWidth
    {
        get
        {
            if (!labelElement.AutoWidth)
                return fixedWidth;
            return -1;
        }
        set
        {
            if (FixedWidth != value)
            {
                fixedWidth = value;
                labelElement.Width = DpiSupport.LogicalToDeviceUnits(value);
                RefreshIfVisible();
            }
        }
    }

    internal int LabelIndent
    {
        get { return labelIndent; }
        set
        {
            if (labelIndent != value)
            {
                labelIndent = value;
                RefreshIfVisible();
            }
        }
    }

    /// <summary>
    /// The edit box receives the value as given, while the display label gets it converted to
    /// device units.
    /// </summary>
    internal int EditWidth
    {
        get { return editBox.EditWidth; }
        set
        {
            if (editBox.EditWidth != value)
            {
                editBox.EditWidth = value;
                displayLabel.Width = DpiSupport.LogicalToDeviceUnits(value);
                RefreshIfVisible();
            }
        }
    }

    internal string EditHint
    {
        get { return editBox.Hint; }
        set { editBox.Hint = value; }
    }

    internal int PageStep
    {
        get { return pageStep; }
        set { pageStep = value; }
    }

    /// <summary>
    /// IsPaintPending is held around the write so OnTextBoxTextChanged ignores it: no TextChanged
    /// event, no resync and no autocompletion. Both the edit box and the display label are written,
    /// so the text shows in either mode.
    /// </summary>
    internal void SetDisplayedText(string text)
    {
        IsPaintPending = true;
        TextBox.Text = text;
        displayLabel.Text = text;
        IsPaintPending = false;
    }

    /// <summary>
    /// Makes button the committed selection; while the list is open the highlight follows and
    /// scrolls into view with its header. The new index goes out through SelectionNotifier, and
    /// textCommitted is reset so CommitSelection writes the button text, or clears it for null.
    /// Re-selecting the same button only rewrites the text if the box differs.
    /// </summary>
    internal void SelectButton(XRibbonButton button, bool commit)
    {
        EnsureItems(false);
        // typedPrefix survives only when the call comes from a prefix search, which sets
        // appendPending around it.
        if (!appendPending)
            ClearTypedPrefix();
        if (selectedButton != button)
        {
            if (droppedButton != button && IsDroppedDown)
            {
                if (droppedButton != null)
                    droppedButton.SetPressedState(false);
                HighlightButton(button, true);
                OwnerComboBox.RaiseDroppedIndexChanged();
            }
            selectedButton = button;
            int index = -1;
            if (button != null)
                index = DropDownPane.ContentItems.IndexOf(button);
            OwnerComboBox.SelectionNotifier.PropagateSelectedIndex(index, this);
            textCommitted = false;
            // With items loaded, the text is written without closing, SelectedIndexChanged fires,
            // and the second CommitSelection call finds the latch set and only closes or selects
            // all. During loading, text and closing happen before the event.
            if (ItemsLoaded)
            {
                CommitSelection(false, false);
                OwnerComboBox.RaiseSelectedIndexChanged();
                CommitSelection(commit, true);
                return;
            }
            CommitSelection(commit, true);
            OwnerComboBox.RaiseSelectedIndexChanged();
            return;
        }
        string text = button != null ? button.Text : string.Empty;
        if (TextBox.Text != text)
        {
            textCommitted = false;
            CommitSelection(commit, true);
            return;
        }
        // Committing the already selected button with unchanged text still ends a pending edit, so
        // ChangeCommitted is raised and the list closes.
        if (commit && IsDragging)
        {
            EndEdit(false);
            FocusParentControl(TextBox);
        }
    }

    /// <summary>
    /// Does nothing when items are loaded or a load is already running, so events raised by
    /// SyncSelectionWithText that read SelectedIndex don't recurse. With syncSelection the
    /// selection is re-derived from the current text. ItemsLoaded stays false without a ribbon
    /// control, so each call rebuilds until the item is attached.
    /// </summary>
    internal void EnsureItems(bool syncSelection)
    {
        if (!ItemsLoaded && !isLoadingItems)
        {
            isLoadingItems = true;
            RebuildItems();
            if (syncSelection)
                SyncSelectionWithText(false);
            isLoadingItems = false;
            ClearTypedPrefix();
        }
    }

    /// <summary>
    /// Recomputes the visible bounds, ButtonList, HasFlaggedItem and the suggestion texts from
    /// ContentItems. Suggest is detached while the collection is cleared and refilled, then
    /// attached again if the mode is Suggest.
    /// </summary>
    internal void RebuildItems()
    {
        firstVisibleElement = null;
        lastVisibleElement = null;
        HasFlaggedItem = false;
        ButtonList.Clear();
        DisableSuggest();
        autoCompleteItems.Clear();
        RibbonThemeStyle theme = null;
        IRibbonControl ribbonControl = RibbonItem.RibbonControl;
        if (ribbonControl != null)
            theme = ribbonControl.XStyleSet.RibbonStyle;
        foreach (Element element in DropDownPane.ContentItems)
        {
            // Hidden elements are skipped entirely; disabled buttons still count for the visible
            // bounds and HasFlaggedItem but stay out of ButtonList and the suggestions.
            if (!element.Visible)
                continue;
            if (firstVisibleElement == null)
                firstVisibleElement = element;
            lastVisibleElement = element;
            XRibbonButton button = element as XRibbonButton;
            if (button == null)
                continue;
            if (ribbonControl != null)
                button.UpdateImages(theme, StyleImagePalette.DropDown);
            button.ResetLayout();
            if (button.HasCustomImage)
                HasFlaggedItem = true;
            if (button.Enabled)
            {
                ButtonList.Add(button);
                autoCompleteItems.Add(button.Text);
            }
        }
        EnableSuggest();
        // Counts as loaded only once a ribbon control exists, so the rebuild repeats until then.
        ItemsLoaded = ribbonControl != null;
    }

    /// <summary>
    /// Height from the top of the first visible element to the bottom of the pageStep-th enabled
    /// button; with pageStep 8 and 20 buttons it measures through ButtonList[7]. When pageStep is
    /// not positive or covers all buttons, the whole list height is used, and 0 is returned before
    /// any visible element is found.
    /// </summary>
    internal int GetVisiblePageHeight()
    {
        XView view = DropDownForm.View;
        if (firstVisibleElement != null && lastVisibleElement != null)
        {
            int top = view.GetBounds(firstVisibleElement).Top;
            int bottom;
            if (pageStep > 0 && pageStep < ButtonList.Count)
                bottom = view.GetBounds((Element)ButtonList[pageStep - 1]).Bottom;
            else
                bottom = view.GetBounds(lastVisibleElement).Bottom;
            return bottom - top;
        }
        return 0;
    }

    /// <summary>
    /// Full list height from the first to the last visible element, or 0 when there is none.
    /// </summary>
    internal int GetListHeight()
    {
        XView view = DropDownForm.View;
        if (firstVisibleElement != null && lastVisibleElement != null)
        {
            int top = view.GetBounds(firstVisibleElement).Top;
            return view.GetBounds(lastVisibleElement).Bottom - top;
        }
        return 0;
    }

    /// <summary>
    /// Clears the highlight, then takes the first enabled button whose text equals the box text
    /// ignoring case; that button becomes both selected and highlighted. For example, text "apple"
    /// matches "Apple", and with duplicate texts the first wins. Empty text leaves no selection.
    /// </summary>
    internal void SyncSelectionWithText(bool notify)
    {
        XRibbonButton previousSelected = selectedButton;
        XRibbonButton previousDropped = droppedButton;
        if (droppedButton != null)
        {
            droppedButton.SetPressedState(false);
            OwnerComboBox.SelectionNotifier.PropagateHighlightedIndex(-1, this);
            droppedButton = null;
        }
        string text = Text;
        selectedButton = null;
        if (!string.IsNullOrEmpty(text))
        {
            foreach (XRibbonButton button in ButtonList)
            {
                if (string.Compare(button.Text, text, true) == 0)
                {
                    HighlightButton(button, true);
                    selectedButton = button;
                    break;
                }
            }
        }
        int index = -1;
        if (selectedButton != null)
            index = DropDownPane.ContentItems.IndexOf(selectedButton);
        OwnerComboBox.SelectionNotifier.PropagateSelectedIndex(index, this);
        // DroppedIndexChanged fires when the highlight moved, while SelectedIndexChanged fires
        // only with notify and a real change.
        if (previousDropped != droppedButton)
            OwnerComboBox.RaiseDroppedIndexChanged();
        if (notify && previousSelected != selectedButton)
            OwnerComboBox.RaiseSelectedIndexChanged();
    }

    /// <summary>
    /// Navigation starts from the highlighted row while the list is open and from the committed
    /// selection otherwise.
    /// </summary>
    private XRibbonButton CurrentButton
    {
        get { return IsDroppedDown ? droppedButton : selectedButton; }
    }

    /// <summary>
    /// Without a current button the first item is chosen. With 5 buttons and the current one at 4,
    /// next is 5, which equals the count, so 4 stays selected. A current button that is not in
    /// ButtonList gives IndexOf -1, so index 0.
    /// </summary>
    internal void SelectNextItem()
    {
        EnsureItems(true);
        if (!IsTextLocked && ButtonList.Count > 0)
        {
            int index = 0;
            XRibbonButton current = CurrentButton;
            if (current != null)
            {
                int next = ButtonList.IndexOf(current) + 1;
                if (next < ButtonList.Count)
                    index = next;
                else if (next == ButtonList.Count)
                    index = ButtonList.Count - 1;
            }
            SelectButton(ButtonList[index], false);
            // Stamps the pane with the current UTC tick count after each keyboard move.
            DropDownPane.StateToken = DateTime.UtcNow.Ticks;
        }
    }

    /// <summary>
    /// Without a current button, or from the first one, the first item is chosen; otherwise the one
    /// before it.
    /// </summary>
    internal void SelectPreviousItem()
    {
        EnsureItems(true);
        if (!IsTextLocked && ButtonList.Count > 0)
        {
            int index = 0;
            XRibbonButton current = CurrentButton;
            if (current != null)
            {
                int previous = ButtonList.IndexOf(current) - 1;
                if (previous >= 0)
                    index = previous;
            }
            SelectButton(ButtonList[index], false);
            DropDownPane.StateToken = DateTime.UtcNow.Ticks;
        }
    }

    /// <summary>
    /// Selects the first enabled button; it does nothing when the text is locked or the list is
    /// empty.
    /// </summary>
    internal void SelectFirstItem()
    {
        EnsureItems(true);
        if (!IsTextLocked && ButtonList.Count > 0)
        {
            SelectButton(ButtonList[0], false);
            DropDownPane.StateToken = DateTime.UtcNow.Ticks;
        }
    }

    /// <summary>
    /// Selects the last enabled button under the same conditions as SelectFirstItem.
    /// </summary>
    internal void SelectLastItem()
    {
        EnsureItems(true);
        if (!IsTextLocked && ButtonList.Count > 0)
        {
            SelectButton(ButtonList[ButtonList.Count - 1], false);
            DropDownPane.StateToken = DateTime.UtcNow.Ticks;
        }
    }

    /// <summary>
    /// Moves pageStep items down, clamped to the last item: with pageStep 8, 10 buttons and the
    /// current one at 5, 13 becomes 9.
    /// </summary>
    internal void SelectPageDown()
    {
        EnsureItems(true);
        if (!IsTextLocked && ButtonList.Count > 0)
        {
            int index = 0;
            XRibbonButton current = CurrentButton;
            if (current != null)
            {
                int next = ButtonList.IndexOf(current) + pageStep;
                if (next < ButtonList.Count)
                    index = next;
                else if (next >= ButtonList.Count)
                    index = ButtonList.Count - 1;
            }
            SelectButton(ButtonList[index], false);
            DropDownPane.StateToken = DateTime.UtcNow.Ticks;
        }
    }

    /// <summary>
    /// Moves pageStep items up, clamped to the first item: from index 5 with pageStep 8, -3 becomes
    /// 0.
    /// </summary>
    internal void SelectPageUp()
    {
        EnsureItems(true);
        if (!IsTextLocked && ButtonList.Count > 0)
        {
            int index = 0;
            XRibbonButton current = CurrentButton;
            if (current != null)
            {
                int previous = ButtonList.IndexOf(current) - pageStep;
                if (previous >= 0)
                    index = previous;
            }
            SelectButton(ButtonList[index], false);
            DropDownPane.StateToken = DateTime.UtcNow.Ticks;
        }
    }

    internal void ClearTypedPrefix()
    {
        typedPrefix = string.Empty;
    }

    /// <summary>
    /// Compares the first prefix.Length characters ignoring case. With fromSelected the scan starts
    /// at the selected button itself, so the current match is kept, and it does not wrap to earlier
    /// items. An empty or null prefix returns null without loading items.
    /// </summary>
    protected XRibbonButton FindButton(string prefix, bool fromSelected)
    {
        if (!string.IsNullOrEmpty(prefix))
        {
            EnsureItems(true);
            int start = 0;
            if (fromSelected && selectedButton != null)
                start = Math.Max(0, ButtonList.IndexOf(selectedButton));
            for (int i = start; i < ButtonList.Count; i++)
            {
                XRibbonButton button = ButtonList[i];
                if (string.Compare(button.Text, 0, prefix, 0, prefix.Length, true) == 0)
                    return button;
            }
        }
        return null;
    }

    /// <summary>
    /// Keys that act fall through to set Handled at the end. Enter, Escape and F4 with modifiers,
    /// and keys not listed, return without marking the event handled.
    /// </summary>
    internal void HandleKeyDown(KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
                if (e.Modifiers != Keys.None)
                    return;
                // Enter commits the selection and closes the list, then raises Click.
                CommitSelection(true, false);
                RaiseClicked();
                break;
            case Keys.Escape:
                if (e.Modifiers != Keys.None)
                    return;
                // Escape restores the focus-time text if it was edited and closes the list, then
                // either hands focus back to the host menu in menu layout or raises Click.
                CommitAndClose();
                IsDroppedDown = false;
                if (IsImageHidden)
                    ReturnFocusToHost();
                else
                    RaiseClicked();
                break;
            case Keys.F4:
                if (e.Modifiers != Keys.None)
                    return;
                ToggleDropDownFromKeyboard();
                break;
            case Keys.Left:
                // Left only acts for a list-only box in menu layout while its list is open: it
                // closes the list and returns focus to the host menu.
                if (IsEditable || !IsImageHidden || !IsDroppedDown)
                    return;
                IsDroppedDown = false;
                ReturnFocusToHost();
                break;
            case Keys.Up:
            case Keys.Down:
                // Alt+Up and Alt+Down toggle the list; plain arrows move one item.
                if ((e.Modifiers & Keys.Alt) == Keys.Alt)
                    ToggleDropDownFromKeyboard();
                else if (e.KeyCode == Keys.Up)
                    SelectPreviousItem();
                else
                    SelectNextItem();
                break;
            case Keys.PageUp:
                SelectPageUp();
                break;
            case Keys.PageDown:
                SelectPageDown();
                break;
            case Keys.Home:
                // Home and End move the selection only in list-only mode; an editable box leaves
                // them to the text box caret.
                if (!IsEditable)
                {
                    SelectFirstItem();
                    e.Handled = true;
                }
                return;
            case Keys.End:
                if (!IsEditable)
                {
                    SelectLastItem();
                    e.Handled = true;
                }
                return;
            default:
                return;
        }
        e.Handled = true;
    }

    internal void HandleKeyPress(KeyPressEventArgs e)
    {
        // That one character is always swallowed, whatever the mode.
        if (e.KeyChar == '\u263B')
            e.Handled = true;
        // In list-only mode Backspace trims the typed prefix: "ab" becomes "a" and is searched
        // again, and an emptied prefix goes back to the first item.
        if (e.KeyChar == '\b')
        {
            if (!IsTextLocked && !IsEditable && typedPrefix.Length > 0)
            {
                typedPrefix = typedPrefix.Substring(0, typedPrefix.Length - 1);
                if (typedPrefix.Length == 0)
                    SelectFirstItem();
                else
                    SelectByPrefix(typedPrefix);
                e.Handled = true;
            }
        }
        else if (!IsTextLocked && e.KeyChar >= ' ')
        {
            // Deletes the current selection, which holds the tail appended by the last completion,
            // without raising TextChanged, before the typed character is inserted. In Append mode
            // it arms completion for the TextChanged that follows.
            if (IsEditable)
            {
                IsPaintPending = true;
                TextBox.SelectedText = string.Empty;
                IsPaintPending = false;
                appendPending = autoCompleteMode == ComboBoxAutoCompleteMode.Append;
                return;
            }
            // In list-only mode each character extends the prefix, so "a" then "p" searches "ap";
            // with no match, the prefix and selection stay as they were.
            SelectByPrefix(typedPrefix + e.KeyChar);
            e.Handled = true;
        }
    }

    protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
    {
        base.RescaleConstantsForDpi(oldDpi, newDpi);
        // The label width is recomputed from the stored logical width for the new DPI.
        if (FixedWidth > -1)
            labelElement.Width = DpiSupport.LogicalToDeviceUnits(FixedWidth);
    }

    internal override string GetAccessibleTextInternal()
    {
        return Label;
    }

    internal override Element SelfElement
    {
        get { return dropDownPanel; }
    }

    internal override XRibbonDropDownPane CreatePane()
    {
        DropDownPane = new ScrollableDropDownPane(this);
        return DropDownPane;
    }

    internal override RibbonDropDownForm CreateForm()
    {
        return new RibbonDropDownLayout(this);
    }

    /// <summary>
    /// Stores no pressed state; it only repaints, and only when invalidate is true.
    /// </summary>
    internal override void SetPressed(bool invalidate)
    {
        if (editBox != null)
        {
            if (invalidate)
                Invalidate();
        }
    }

    /// <summary>
    /// Shows the label unless the sizing includes SmallToCG and SupportedSizing is zero. When the
    /// label is hidden, its text without accelerators becomes the tooltip, and IsDropTarget records
    /// that the tooltip came from the label so it is cleared when the label returns. A tooltip set
    /// some other way is not overwritten.
    /// </summary>
    internal override bool ApplySizing(GroupSizing sizing, XStyleSet styleSet)
    {
        bool showLabel = (sizing & GroupSizing.SmallToCG) == 0 || SupportedSizing != 0;
        labelElement.Visible = showLabel && Label.Length > 0;
        if (showLabel)
        {
            if (IsDropTarget)
            {
                ToolTip = string.Empty;
                IsDropTarget = false;
            }
        }
        else if (IsDropTarget || ToolTip.Length == 0)
        {
            ToolTip = DisplayHelpers.RemoveAccelerators(Label);
            IsDropTarget = true;
        }
        Style panelStyle = dropDownPanel.Style;
        // The left margin is labelIndent only while the label shows, and the panel is marked dirty
        // only when that margin actually changes.
        Thickness margins = showLabel ? new Thickness(DpiSupport.LogicalToDeviceUnits(labelIndent), 0, 0, 0) : Thickness.Empty;
        // This changes the panel style in place, which is why ApplyStyleRecursive gives the panel
        // a cloned style when it is in a panel.
        if (panelStyle != null)
        {
            if (panelStyle.Margins.Left != margins.Left)
            {
                panelStyle.Margins = margins;
                dropDownPanel.SetDirty();
            }
        }
        return true;
    }

    /// <summary>
    /// Picks colours per style name from the theme. Text styles pass their colour through the
    /// ribbon control's UpdatingItemStyle event so handlers can replace it before it is applied.
    /// Unknown names return false.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle style, Element element)
    {
        UpdatingItemStyleEventArgs args = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem2) { IsEnabled = IsEnabled };
        RibbonThemeStyle theme = ((XStyleSet)style.Owner).RibbonStyle;
        StyleColorSet colors = theme.ColorSet;
        switch (style.Name)
        {
            case "ButtonImage":
            case "ButtonImageFlip":
            case "InnerButtonImage":
            case "InnerButtonImageFlip":
                style.ForeColor = colors[StyleColor.Text];
                return true;
            case "QatButtonImage":
            case "QatButtonImageFlip":
                if (IsBelowRibbonQat)
                    style.ForeColor = colors[StyleColor.FormActiveTitleText];
                else
                    style.ForeColor = colors[IsInGroupState ? StyleColor.FormInactiveItemText : StyleColor.FormItemText];
                return true;
            case "OuterButtonImage":
            case "OuterButtonImageFlip":
                style.ForeColor = colors[StyleColor.StatusBarText];
                return true;
            case "OuterText":
            case "OuterTextWithHotKey":
                if (!IsEnabled)
                    args.ForeColor = colors[StyleColor.StatusBarDisabledText];
                else
                    args.ForeColor = colors[StyleColor.StatusBarText];
                RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
                style.ForeColor = args.ForeColor;
                return true;
            case "NormalText":
                if (!IsEnabled)
                    args.ForeColor = colors[StyleColor.DisabledText];
                else
                    args.ForeColor = colors[StyleColor.Text];
                RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
                style.ForeColor = args.ForeColor;
                return true;
            case "ConfigText":
                if (!IsEnabled)
                    args.ForeColor = colors[StyleColor.ToolBarDisabledText];
                else
                    args.ForeColor = colors[StyleColor.ToolBarText];
                RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
                style.ForeColor = args.ForeColor;
                return true;
            case "QatText":
                if (IsBelowRibbonQat)
                    args.ForeColor = colors[IsEnabled ? StyleColor.Text : StyleColor.DisabledText];
                else if (!IsEnabled)
                    args.ForeColor = colors[StyleColor.FormItemDisabledText];
                else
                    args.ForeColor = colors[StyleColor.FormItemText];
                RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
                style.ForeColor = args.ForeColor;
                return true;
            // Border is 1 device pixel. The focused look applies when the list is open, or when an
            // editable box has focus (IsLayoutSuspended is set in GotFocus) and is either in
            // default layout or hovered; the border widens to 2 under the theme's bold-border
            // flag.
            case "ComboPanel":
                style.Border = (Thickness)DpiSupport.LogicalToDeviceUnits(1);
                if (!IsEnabled)
                {
                    style.BorderBrush = colors.GetBrush(StyleColor.BoxDisabledBorder);
                    style.BackBrushProvider = colors.GetBrushProvider(StyleColor.BoxDisabledBackground);
                }
                else if (IsDroppedDown || IsEditable && IsLayoutSuspended && (!IsImageHidden || IsHot))
                {
                    style.Border = (Thickness)DpiSupport.LogicalToDeviceUnits(theme.FlagSet[StyleFlag.BoxBoldBorder] ? 2 : 1);
                    style.BorderBrush = colors.GetBrush(StyleColor.BoxFocusedBorder);
                    style.BackBrushProvider = colors.GetBrushProvider(StyleColor.BoxBackground);
                }
                else if (dropDownPanel.IsHot && !IsLayoutSuspended)
                {
                    style.BorderBrush = colors.GetBrush(StyleColor.BoxHotBorder);
                    style.BackBrushProvider = colors.GetBrushProvider(StyleColor.BoxBackground);
                }
                else
                {
                    style.BorderBrush = colors.GetBrush(StyleColor.BoxBorder);
                    style.BackBrushProvider = colors.GetBrushProvider(StyleColor.BoxBackground);
                }
                return true;
            case "BoxText":
                if (!IsEnabled)
                {
                    args.ForeColorEditor = colors[StyleColor.BoxDisabledText];
                    style.BackBrushProvider = colors.GetBrushProvider(StyleColor.BoxDisabledBackground);
                }
                else
                {
                    args.ForeColorEditor = colors[StyleColor.BoxText];
                    style.BackBrushProvider = colors.GetBrushProvider(StyleColor.BoxBackground);
                }
                RibbonItem.RibbonControl.RaiseUpdatingItemStyle(args);
                style.ForeColor = args.ForeColorEditor;
                return true;
            // The arrow button gets a side border when the list is open or it is hovered with
            // focus, pressed or hot backgrounds to match, and a left border with hot background on
            // plain hover.
            case "ComboDropDown":
                if (IsEnabled)
                {
                    if (IsDroppedDown || CheckButton.IsHot && IsLayoutSuspended)
                    {
                        if (theme.FlagSet[StyleFlag.BoxBoldBorder])
                        {
                            style.Border = DpiSupport.LogicalToDeviceUnits(0, 1, 1, 1);
                            style.BorderLeft = colors.GetBrush(StyleColor.BoxHotBorder);
                            style.BorderTop = colors.GetBrush(StyleColor.BoxFocusedBorder);
                            style.BorderRight = colors.GetBrush(StyleColor.BoxFocusedBorder);
                            style.BorderBottom = colors.GetBrush(StyleColor.BoxFocusedBorder);
                        }
                        else
                        {
                            style.Border = DpiSupport.LogicalToDeviceUnits(1, 0, 0, 0);
                            style.BorderBrush = colors.GetBrush(StyleColor.BoxHotBorder);
                        }
                    }
                    if (IsDroppedDown)
                    {
                        style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                    }
                    else if (CheckButton.IsHot && IsLayoutSuspended)
                    {
                        style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.Hot);
                    }
                    else if (CheckButton.IsHot)
                    {
                        style.Border = DpiSupport.LogicalToDeviceUnits(1, 0, 0, 0);
                        style.BorderBrush = colors.GetBrush(StyleColor.BoxHotBorder);
                        style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.Hot);
                    }
                }
                return true;
            // Arrow colour priority: open list, then disabled, then hovered or focused-editable,
            // then normal.
            case "DropDownArrow":
                StyleColor arrowColor;
                if (IsDroppedDown)
                    arrowColor = StyleColor.BoxArrowPressed;
                else if (!IsEnabled)
                    arrowColor = StyleColor.BoxArrowDisabled;
                else if (CheckButton.IsHot || IsEditable && IsLayoutSuspended)
                    arrowColor = StyleColor.BoxArrowHot;
                else
                    arrowColor = StyleColor.BoxArrow;
                style.BackImage = theme.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, colors[arrowColor], false);
                return true;
            // Menu rows get pressed or hot backgrounds; otherwise the style's own background is
            // kept.
            case "MenuComboBox":
                if (IsDroppedDown)
                    style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
                else if (IsHot)
                    style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Applies the shared edit styles, then picks a layout by host in a fixed order: compact menu,
    /// menu owner, status bar, panel or drop-down owner, first in status bar, QAT, then extra
    /// owner; the first matching branch wins. Status bar and extra-owner hosts use the menu layout
    /// with the icon in its own cell, and the others switch back to the default layout.
    /// </summary>
    internal override void ApplyStyleRecursive(XStyleSet styleSet)
    {
        RibbonThemeStyle theme = styleSet.RibbonStyle;
        Style style = styleSet[XComboEditStyles.BoxText];
        // The style is cloned before its alignment changes so the shared entry in the style set
        // keeps its own alignment.
        if (labelAlignment == System.Windows.Forms.HorizontalAlignment.Center)
        {
            style = style.Clone();
            style.HorizontalAlignment = C1.Framework.Alignment.Center;
        }
        else if (labelAlignment == System.Windows.Forms.HorizontalAlignment.Right)
        {
            style = style.Clone();
            style.HorizontalAlignment = C1.Framework.Alignment.Far;
        }
        editBox.Style = style;
        displayLabel.Style = style;
        displayLabel.Height = displayLabel.Style.InflateHeight(styleSet.textHeight);
        dropDownArrow.Style = styleSet[XCommonStyles.DropDownArrow];
        dropDownArrow.Size = dropDownArrow.Style.Inflate(theme.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));
        textPanel.Style = styleSet[XComboEditStyles.ComboTextPanel];
        CheckButton.Width = -1;
        CheckButton.Style = styleSet[XComboEditStyles.ComboDropDown];
        bool inPanel = IsInPanel;
        AutoWidth = true;
        // A compact menu collapses the element to zero width.
        if (ShowsCompactMenu && !IsSuppressed)
        {
            if (IsImageHidden)
                SwitchToDefaultLayout();
            Width = 0;
            return;
        }
        if (IsInMenuOwner)
        {
            if (IsImageHidden)
                SwitchToDefaultLayout();
            UpdateImages(theme, StyleImagePalette.FormItem);
            Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.QatItemHeight]);
            labelElement.Style = styleSet[XQatStyles.QatText];
            labelElement.Height = labelElement.Style.InflateHeight(styleSet.textHeight);
            Style = styleSet[XComboEditStyles.ComboEdit];
            IconElement.Style = styleSet[IsBorderDrawn ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage];
            dropDownPanel.Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.QatItemHeight]);
            dropDownPanel.Style = styleSet[XComboEditStyles.ComboPanel];
            ResetLayout();
            return;
        }
        if (IsInStatusBar)
        {
            if (!IsImageHidden)
                SwitchToMenuLayout();
            UpdateImages(theme, StyleImagePalette.DropDown);
            Style = styleSet[XComboEditStyles.MorePaneComboBox];
            // Height is the small item height plus this element's own padding and margins.
            Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.SmallItemHeight]) + Style.Padding.Height + Style.Margins.Height;
            labelElement.Style = styleSet[XCommonStyles.NormalText];
            labelElement.Height = labelElement.Style.InflateHeight(styleSet.textHeight);
            imageCellPanel.Visible = true;
            imageCellPanel.Style = styleSet[XMenuStyles.MenuImageCell];
            // A 16 logical-pixel icon, inflated by the cell style's padding.
            int imageSize = DpiSupport.LogicalToDeviceUnits(16);
            imageCellPanel.Size = imageCellPanel.Style.Inflate(imageSize, imageSize);
            IconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
            // Cloned because its left margin is set per element from labelIndent.
            style = styleSet[XComboEditStyles.ComboPanel].Clone();
            Thickness margins = new Thickness(DpiSupport.LogicalToDeviceUnits(labelIndent), 0, 0, 0);
            if (style.Margins.Left != margins.Left)
            {
                style.Margins = margins;
                dropDownPanel.SetDirty();
            }
            dropDownPanel.Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.SmallItemHeight]);
            dropDownPanel.Style = style;
            ResetLayout();
            return;
        }
        if (inPanel || IsInDropDownOwner)
        {
            if (!IsInPanelWrapper && ShowsCompactMenu)
            {
                if (IsImageHidden)
                    SwitchToDefaultLayout();
                UpdateImages(theme, StyleImagePalette.RibbonItem);
                labelElement.Style = styleSet[XCommonStyles.NormalText];
                Height = styleSet.contentAreaHeight;
                dropDownPanel.Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.MediumItemHeight]);
                // Medium item height minus the simplified edit padding on both the top and the
                // bottom.
                dropDownPanel.Height -= 2 * DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.SimplifiedEditPadding]);
                labelElement.Height = labelElement.Style.InflateHeight(styleSet.textHeight);
                Style = styleSet[XComboEditStyles.ComboEdit];
                IconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
                style = styleSet[XComboEditStyles.ComboPanel];
                // Cloned so the margin that ApplySizing sets stays on this element only.
                if (inPanel)
                    style = style.Clone();
                dropDownPanel.Style = style;
                if (inPanel)
                    ApplySizing(GroupSizingMode, styleSet);
                ApplyMediumIconSize();
                return;
            }
            if (IsImageHidden)
                SwitchToDefaultLayout();
            if (IsInPanelWrapper)
            {
                UpdateImages(theme, StyleImagePalette.FormItem);
                labelElement.Style = styleSet[XCommonStyles.ConfigText];
            }
            else
            {
                UpdateImages(theme, StyleImagePalette.RibbonItem);
                labelElement.Style = styleSet[XCommonStyles.NormalText];
            }
            Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.SmallItemHeight]);
            dropDownPanel.Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.SmallItemHeight]);
            labelElement.Height = labelElement.Style.InflateHeight(styleSet.textHeight);
            Style = styleSet[XComboEditStyles.ComboEdit];
            IconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
            style = styleSet[XComboEditStyles.ComboPanel];
            if (inPanel)
                style = style.Clone();
            dropDownPanel.Style = style;
            if (inPanel)
                ApplySizing(GroupSizingMode, styleSet);
            ResetLayout();
            return;
        }
        if (IsFirstInStatusBar)
        {
            if (IsImageHidden)
                SwitchToDefaultLayout();
            UpdateImages(theme, StyleImagePalette.StatusBar);
            Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.StatusBarHeight]);
            StatusBarControl statusBar = RibbonItem.RibbonControl as StatusBarControl;
            if (statusBar != null && statusBar.KeyTipsVisible)
                labelElement.Style = styleSet[XCommonStyles.OuterTextWithHotKey];
            else
                labelElement.Style = styleSet[XCommonStyles.OuterText];
            labelElement.Height = labelElement.Style.InflateHeight(styleSet.textHeight);
            Style = styleSet[XComboEditStyles.ComboEdit];
            IconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.OuterButtonImageFlip : XCommonStyles.OuterButtonImage];
            dropDownPanel.Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.StatusBarHeight]);
            dropDownPanel.Style = styleSet[XComboEditStyles.ComboPanel];
            ResetLayout();
            return;
        }
        if (IsHostedInQAT)
        {
            if (IsImageHidden)
                SwitchToDefaultLayout();
            UpdateImages(theme, StyleImagePalette.FormItem);
            Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.QatItemHeight]);
            Style = styleSet[XComboEditStyles.ComboEdit];
            dropDownPanel.Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.QatItemHeight]);
            dropDownPanel.Style = styleSet[XComboEditStyles.ComboPanel];
            IconElement.Visible = false;
            labelElement.Visible = false;
            // The QAT shows neither icon nor label, so the label text becomes the tooltip,
            // following the same rule as ApplySizing.
            if (IsDropTarget || ToolTip.Length == 0)
            {
                ToolTip = DisplayHelpers.RemoveAccelerators(Label);
                IsDropTarget = true;
            }
            return;
        }
        if (IsInExtraOwner)
        {
            if (!IsImageHidden)
                SwitchToMenuLayout();
            UpdateImages(theme, StyleImagePalette.DropDown);
            Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.SmallItemHeight]);
            Style = styleSet[XComboEditStyles.MenuComboBox];
            labelElement.Style = styleSet[XCommonStyles.NormalText];
            labelElement.Height = labelElement.Style.InflateHeight(styleSet.textHeight);
            // A large entry in a drop-down has no image cell, and its label gets a 6,1
            // logical-pixel margin instead.
            if (IsLargeInDropDown)
            {
                imageCellPanel.Visible = false;
                style = labelElement.Style.Clone();
                style.Margins = DpiSupport.LogicalToDeviceUnits(6, 1, 0, 0);
                labelElement.Style = style;
            }
            else
            {
                imageCellPanel.Visible = true;
                imageCellPanel.Style = styleSet[XMenuStyles.MenuImageCell];
                int imageSize = DpiSupport.LogicalToDeviceUnits(16);
                imageCellPanel.Size = imageCellPanel.Style.Inflate(imageSize, imageSize);
                IconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
            }
            style = styleSet[XComboEditStyles.ComboPanel].Clone();
            Thickness margins = new Thickness(DpiSupport.LogicalToDeviceUnits(labelIndent), 0, 0, 0);
            if (style.Margins.Left != margins.Left)
            {
                style.Margins = margins;
                dropDownPanel.SetDirty();
            }
            dropDownPanel.Height = DpiSupport.LogicalToDeviceUnits(theme.ConstSet[StyleConst.SmallItemHeight]);
            dropDownPanel.Style = style;
            ResetLayout();
        }
    }

    /// <summary>
    /// In menu layout a left press activates the box like a click.
    /// </summary>
    public override void OnMouseDown(MouseEventArgs e)
    {
        if (IsImageHidden && e.Button == MouseButtons.Left)
            OnDragLeave();
    }

    /// <summary>
    /// When enabled, an editable box focuses its edit box and clears IsCompactLayout, while a
    /// list-only box opens its list; when disabled, nothing happens.
    /// </summary>
    internal override void OnDragLeave()
    {
        if (IsEnabled)
        {
            if (IsEditable)
            {
                editBox.Activate();
                IsCompactLayout = false;
                return;
            }
            IsDroppedDown = true;
        }
    }

    /// <summary>
    /// Swaps the edit box and the display label and drops any typed prefix from list-only search.
    /// </summary>
    private void SetEditable(bool editable)
    {
        if (IsEditable != editable)
        {
            IsEditable = editable;
            editBox.Visible = editable;
            displayLabel.Visible = !editable;
            ClearTypedPrefix();
        }
    }

    /// <summary>
    /// Empty rectangle when the label is hidden.
    /// </summary>
    public override System.Drawing.Rectangle GetLabelRect(XView view)
    {
        if (!labelElement.Visible)
            return System.Drawing.Rectangle.Empty;
        return view.GetBounds((Element)labelElement);
    }

    /// <summary>
    /// Empty rectangle for a list-only box.
    /// </summary>
    public override System.Drawing.Rectangle GetTextRect(XView view)
    {
        if (!IsEditable)
            return System.Drawing.Rectangle.Empty;
        return view.GetBounds((Element)editBox);
    }

    /// <summary>
    /// FontComboBox2 gets no drop-down spot; every other item uses the arrow element.
    /// </summary>
    public override Element GetDropDownSpot()
    {
        if (!(RibbonItem is FontComboBox2))
            return dropDownArrow;
        return null;
    }

    protected override void OnStateChanged(Element.ElementFlags oldFlags)
    {
        base.OnStateChanged(oldFlags);
        // A visibility change forces the next EnsureItems to rebuild the list.
        if (Visible != ((oldFlags & Element.ElementFlags.Visible) == Element.ElementFlags.Visible))
            ItemsLoaded = false;
        if (IsHot != ((oldFlags & Element.ElementFlags.Hot) == Element.ElementFlags.Hot))
        {
            UpdateHotState();
            // In menu layout the image cell mirrors the hot state.
            if (IsImageHidden)
                imageCellPanel.IsHot = IsHot;
        }
    }

    internal override void OnClickInternal()
    {
        OnDragLeave();
    }

    /// <summary>
    /// Clicks on elements outside ButtonList, such as headers or disabled items, are ignored; a
    /// valid click commits the selection and closes the list.
    /// </summary>
    internal void OnItemClicked(Element element)
    {
        XRibbonButton button = element as XRibbonButton;
        if (button != null && ButtonList.IndexOf(button) >= 0)
            SelectButton(button, true);
    }

    /// <summary>
    /// If the text was edited since the baseline, puts the baseline text back, raises TextChanged
    /// and reselects by text with events. The latch is set so no later commit overwrites the
    /// restored text, and TextRestored is raised. Focus then moves to the parent control.
    /// </summary>
    internal void CommitAndClose()
    {
        if (IsDragging)
        {
            if (TextBox.Text != textOnFocus)
            {
                SetDisplayedText(textOnFocus);
                OwnerComboBox.RaiseTextChanged();
                SyncSelectionWithText(true);
            }
            IsDragging = false;
            textCommitted = true;
            OwnerComboBox.RaiseTextRestored();
        }
        FocusParentControl(TextBox);
        ClearTypedPrefix();
    }

    /// <summary>
    /// The list is loaded before the drop-down opens. Text is selected unless a keyboard
    /// drop-down is opening or the text is locked.
    /// </summary>
    internal override void BeginOpen()
    {
        base.BeginOpen();
        // Items are loaded here without re-deriving the selection from the text.
        EnsureItems(false);
        if (!isDroppingDown && !IsTextLocked)
            editBox.SelectAll();
    }

    internal override void SuspendTooltip()
    {
        base.SuspendTooltip();
        // Suggest is suspended while the drop-down is open and resumed when it closes.
        SuspendAutoComplete();
        // A list-only box is repainted while its list is open.
        if (!IsEditable)
            SetPressed(true);
    }

    /// <summary>
    /// The box is redrawn pressed after the drop-down closes, as it is when it opens.
    /// </summary>
    internal override void EndClose()
    {
        base.EndClose();
        ResumeAutoComplete();
        SetPressed(true);
    }

    /// <summary>
    /// Only an editable box offers a control to focus.
    /// </summary>
    internal override System.Windows.Forms.Control GetFocusControl()
    {
        if (IsEditable)
            return TextBox;
        return null;
    }

    /// <summary>
    /// Programmatic writes are ignored. If an armed Append completion succeeds, SelectButton has
    /// already rewritten the text and raised TextChanged, so the raise and resync here are skipped.
    /// Otherwise TextChanged is raised, the selection is re-matched exactly, and the text may be
    /// committed again. IsDragging is set in both cases so EndEdit raises ChangeCommitted.
    /// </summary>
    private void OnTextBoxTextChanged(object sender, EventArgs e)
    {
        if (!IsPaintPending)
        {
            bool completed = false;
            if (appendPending)
            {
                appendPending = false;
                completed = TryAutoCompleteAppend();
            }
            if (!completed)
            {
                OwnerComboBox.RaiseTextChanged();
                SyncSelectionWithText(true);
                textCommitted = false;
            }
            IsDragging = true;
        }
    }

    private void OnTextBoxGotFocus(object sender, EventArgs e)
    {
        // IsKeyboardFocusable is held true for the whole handler so nested focus events are
        // ignored; focus that arrives during focus syncing, without a parent, or into a marked
        // drop-down form is also skipped.
        if (IsKeyboardFocusable || IsFocusSyncing || TextBox.Parent == null)
            return;
        if (DropDownForm != null && DropDownForm.IsMarked)
            return;
        IsKeyboardFocusable = true;
        IsLayoutSuspended = true;
        ClearTypedPrefix();
        // Baseline for Escape and for detecting an edit.
        textOnFocus = Text;
        SetPressed(true);
        OwnerComboBox.RaiseGotFocus();
        EnsureItems(true);
        // If IsLeftMouseOver reports true, select-all is deferred by setting IsCompactLayout,
        // which the mouse handlers complete; otherwise all text is selected at once.
        if (IsDroppedDown)
            IsCompactLayout = false;
        else if (!DisplayHelpers.IsLeftMouseOver(TextBox))
            TextBox.SelectAll();
        else
            IsCompactLayout = true;
        IsKeyboardFocusable = false;
    }

    private void OnTextBoxLostFocus(object sender, EventArgs e)
    {
        if (IsKeyboardFocusable)
            return;
        // When focus moves during syncing or into a marked drop-down form, the edit stays pending
        // and only the focused look ends.
        if (IsFocusSyncing || DropDownForm != null && DropDownForm.IsMarked)
        {
            if (IsLayoutSuspended)
            {
                IsLayoutSuspended = false;
                SetPressed(false);
                OwnerComboBox.RaiseLostFocus();
            }
            return;
        }
        // The drop-down stays open when Element.ThreadHasFocus reports true for the text box
        // handle; otherwise the list closes and any edit is committed.
        EndEdit(Element.ThreadHasFocus(TextBox.Handle));
        // Collapses the selection so the box does not keep highlighted text after focus leaves.
        TextBox.Select(0, 0);
        if (IsLayoutSuspended)
        {
            IsLayoutSuspended = false;
            SetPressed(true);
            OwnerComboBox.RaiseLostFocus();
        }
    }

    private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
    {
        // The owner's KeyDown runs first, and marking the event handled there skips all built-in
        // handling.
        OwnerComboBox.RaiseKeyDown(e);
        if (!e.Handled)
        {
            // Delete with no selection and the caret before the end selects the one character at
            // the caret before the key is processed.
            if (IsEditable && e.KeyData == Keys.Delete)
            {
                TextBox textBox = TextBox;
                if (textBox.SelectionLength == 0 && textBox.SelectionStart < textBox.Text.Length)
                    textBox.Select(textBox.SelectionStart, 1);
            }
            HandleKeyDown(e);
        }
    }

    private void OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
    {
        // The owner's KeyPress runs first, and marking the event handled there skips prefix search
        // and completion.
        OwnerComboBox.RaiseKeyPress(e);
        if (!e.Handled)
        {
            HandleKeyPress(e);
            int keyChar = e.KeyChar;
            // Codes 13 and 27 are Enter and Escape, which KeyDown has already acted on, so their
            // key presses are swallowed.
            if (keyChar == 13 || keyChar == 27)
                e.Handled = true;
        }
    }

    private void OnTextBoxKeyUp(object sender, KeyEventArgs e)
    {
        OwnerComboBox.RaiseKeyUp(e);
    }

    /// <summary>
    /// Scrolls the open list by 20 pixels per wheel event, with the sign of Delta choosing the
    /// direction; holding Ctrl multiplies it by pageStep, so 20 × 8 = 160. It never changes the
    /// selection.
    /// </summary>
    private void OnTextBoxMouseWheel(object sender, MouseEventArgs e)
    {
        RibbonDropDownLayout layout = (RibbonDropDownLayout)DropDownForm;
        if (layout != null && layout.Visible && ButtonList.Count > 0)
        {
            int delta = e.Delta < 0 ? -20 : 20;
            if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control)
                delta *= pageStep;
            DropDownPane.ScrollablePanel.ScrollPosition = new System.Drawing.Point(0, DropDownPane.ScrollablePanel.ScrollPosition.Y + delta);
        }
    }

    private void OnTextBoxMouseDown(object sender, MouseEventArgs e)
    {
        // IsCompactLayout, set in GotFocus, keeps all text selected through the focusing press.
        if (e.Button == MouseButtons.Left && IsCompactLayout)
            editBox.SelectAll();
    }

    private void OnTextBoxMouseUp(object sender, MouseEventArgs e)
    {
        // The deferred select-all finishes on mouse up and the flag is cleared, so later clicks
        // place the caret normally.
        if (e.Button == MouseButtons.Left && IsCompactLayout)
        {
            IsCompactLayout = false;
            editBox.SelectAll();
        }
    }

    private void OnTextBoxParentChanged(object sender, EventArgs e)
    {
        // Moves a non-empty tooltip registration from the old view to the new host view.
        if (ToolTip.Length != 0)
        {
            if (tooltipView != null)
            {
                if (tooltipView.ShowToolTips)
                    tooltipView.EffectiveTooltip.SetToolTipInt(TextBox, (string)null);
                tooltipView = null;
            }
            XView view = HostControl as XView;
            if (view != null && view.ShowToolTips)
            {
                view.EffectiveTooltip.SetToolTipInt(TextBox, ToolTip);
                tooltipView = view;
            }
        }
        // Suggestion attach depends on the text box having a parent, so it is re-evaluated here.
        UpdateAutoComplete();
    }

    private ComboBoxCore OwnerComboBox
    {
        get { return (ComboBoxCore)RibbonItem; }
    }

    private ISupportDpi DpiSupport
    {
        get { return (ISupportDpi)RibbonItem; }
    }

    /// <summary>
    /// Attaches the suggestion source only when Suggest is enabled, not suspended and the text box
    /// has a parent. It attaches in the order custom source, source, mode, and detaches in the
    /// reverse order.
    /// </summary>
    private void UpdateAutoComplete()
    {
        TextBox textBox = editBox.TextBox;
        bool attach = suggestEnabled && !autoCompleteSuspended && textBox.Parent != null;
        if (attach != autoCompleteAttached)
        {
            if (attach)
            {
                autoCompleteAttached = true;
                textBox.AutoCompleteCustomSource = autoCompleteItems;
                textBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
                textBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
                return;
            }
            autoCompleteAttached = false;
            textBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            textBox.AutoCompleteSource = AutoCompleteSource.None;
            textBox.AutoCompleteCustomSource = null;
        }
    }

    /// <summary>
    /// Used while the drop-down is open; repeated calls do nothing.
    /// </summary>
    private void SuspendAutoComplete()
    {
        if (!autoCompleteSuspended)
        {
            autoCompleteSuspended = true;
            UpdateAutoComplete();
        }
    }

    private void ResumeAutoComplete()
    {
        if (autoCompleteSuspended)
        {
            autoCompleteSuspended = false;
            UpdateAutoComplete();
        }
    }

    /// <summary>
    /// Only Suggest mode attaches the text box list; Append mode is handled by
    /// TryAutoCompleteAppend.
    /// </summary>
    private void EnableSuggest()
    {
        if (!suggestEnabled && autoCompleteMode == ComboBoxAutoCompleteMode.Suggest)
        {
            suggestEnabled = true;
            UpdateAutoComplete();
        }
    }

    private void DisableSuggest()
    {
        if (suggestEnabled)
        {
            suggestEnabled = false;
            UpdateAutoComplete();
        }
    }

    /// <summary>
    /// Finds a button whose text starts with the typed text, first from the current selection
    /// onward, then from the top. Selecting it rewrites the box, and the appended tail stays
    /// selected: typed "ap" matching "Apple" gives Select(2, 3), highlighting "ple". The next typed
    /// character replaces that tail through HandleKeyPress.
    /// </summary>
    private bool TryAutoCompleteAppend()
    {
        string text = TextBox.Text;
        XRibbonButton button = FindButton(text, true);
        if (button == null)
            button = FindButton(text, false);
        if (button != null)
        {
            int length = text.Length;
            SelectButton(button, false);
            TextBox.Select(length, Text.Length - length);
            return true;
        }
        return false;
    }

    /// <summary>
    /// appendPending is held around SelectButton so typedPrefix survives it; with no match nothing
    /// changes.
    /// </summary>
    private void SelectByPrefix(string prefix)
    {
        XRibbonButton button = FindButton(prefix, false);
        if (button != null)
        {
            typedPrefix = prefix;
            appendPending = true;
            SelectButton(button, false);
            appendPending = false;
            DropDownPane.StateToken = DateTime.UtcNow.Ticks;
        }
    }

    /// <summary>
    /// isDroppingDown marks a keyboard open so BeginOpen leaves the text unselected; closing
    /// returns focus to the host menu in menu layout.
    /// </summary>
    private void ToggleDropDownFromKeyboard()
    {
        if (!IsDroppedDown)
        {
            isDroppingDown = true;
            IsDroppedDown = true;
            isDroppingDown = false;
            return;
        }
        IsDroppedDown = false;
        ReturnFocusToHost();
    }

    /// <summary>
    /// Sets the highlight and propagates its ContentItems index. Only while the list is open does
    /// it scroll the row into view and press it.
    /// </summary>
    private void HighlightButton(XRibbonButton button, bool includePrecedingHeader)
    {
        droppedButton = button;
        int index = -1;
        if (button != null)
            index = DropDownPane.ContentItems.IndexOf(button);
        OwnerComboBox.SelectionNotifier.PropagateHighlightedIndex(index, this);
        if (button != null && IsDroppedDown)
        {
            System.Drawing.Rectangle bounds = button.GetBounds((Element)DropDownPane.ScrollablePanel);
            if (includePrecedingHeader)
            {
                // Walks back past hidden elements to the nearest visible predecessor, which is
                // included in the scroll area only if it is a CollapsibleElement, so a group
                // header scrolls into view with its first item.
                while (index > 0)
                {
                    index--;
                    Element previous = DropDownPane.ContentItems[index];
                    if (previous.Visible)
                    {
                        if (previous is CollapsibleElement)
                            bounds = System.Drawing.Rectangle.Union(bounds, previous.GetBounds((Element)DropDownPane.ScrollablePanel));
                        break;
                    }
                }
            }
            DropDownPane.ScrollablePanel.ScrollIntoView(bounds);
            droppedButton.SetPressedState(true);
        }
    }

    /// <summary>
    /// Creates a new image cell each time and rebuilds the children with the icon inside it.
    /// </summary>
    private void SwitchToMenuLayout()
    {
        imageCellPanel = new RowPanel();
        Children.Clear();
        Children.Add(imageCellPanel);
        Children.Add(labelElement);
        Children.Add(dropDownPanel);
        imageCellPanel.Children.Add(IconElement);
        IsImageHidden = true;
    }

    /// <summary>
    /// Empties and drops the image cell, then restores the icon as a direct child.
    /// </summary>
    private void SwitchToDefaultLayout()
    {
        imageCellPanel?.Children.Clear();
        imageCellPanel = null;
        Children.Clear();
        Children.Add(IconElement);
        Children.Add(labelElement);
        Children.Add(dropDownPanel);
        IsImageHidden = false;
    }

    /// <summary>
    /// Acts only in menu layout: it focuses the host control and makes this item current in
    /// whichever panel, navigator or gallery behaviour is active.
    /// </summary>
    private void ReturnFocusToHost()
    {
        if (IsImageHidden)
        {
            HostControl.Focus();
            if (ActiveElement is DropDownPanel panel)
            {
                panel.ForceActiveElement(this);
                return;
            }
            if (ActiveElement is RibbonDropDownNavigator navigator)
            {
                navigator.SelectElement(this);
                return;
            }
            if (ActiveElement is GalleryPopupBehavior gallery)
                gallery.SelectElement(this);
        }
    }

    /// <summary>
    /// Writes the selected text into the box once per selection change, or clears it when nothing
    /// is selected and clearWhenNone is set; each write marks an edit and raises TextChanged. It
    /// then either keeps the list open with all text selected, or ends the edit and moves focus to
    /// the parent.
    /// </summary>
    private void CommitSelection(bool closeDropDown, bool clearWhenNone)
    {
        if (!textCommitted)
        {
            textCommitted = true;
            if (selectedButton != null)
            {
                string text = selectedButton.Text;
                if (Text != text)
                {
                    IsDragging = true;
                    SetDisplayedText(text);
                    OwnerComboBox.RaiseTextChanged();
                }
            }
            else if (clearWhenNone && TextBox.Text != string.Empty)
            {
                IsDragging = true;
                SetDisplayedText(string.Empty);
                OwnerComboBox.RaiseTextChanged();
            }
        }
        if (!closeDropDown)
        {
            editBox.SelectAll();
            return;
        }
        EndEdit(false);
        FocusParentControl(TextBox);
    }

    /// <summary>
    /// Unless keepOpen is set, closes the list, and if the text changed since the baseline, moves
    /// the baseline to the current text and raises ChangeCommitted once. The typed prefix is always
    /// cleared.
    /// </summary>
    private void EndEdit(bool keepOpen)
    {
        if (!keepOpen)
        {
            IsDroppedDown = false;
            if (IsDragging)
            {
                IsDragging = false;
                textOnFocus = Text;
                OwnerComboBox.RaiseChangeCommitted();
            }
        }
        ClearTypedPrefix();
    }
}
