/*
 * Draws and lays out one ribbon split button: a main part (ButtonElement) beside or above a
 * drop-down part (CheckButton), built from a shared icon, two text elements and an arrow.
 * ApplyStyleRecursive checks the host in a fixed order: compact menu, status bar, group panel,
 * toolbar or menu owner, drop-down owner, item list, large drop-down, extra owner, QAT, first in
 * status bar. It then rebuilds the child tree with one of the Create*Contents methods and assigns
 * the named styles. In a group panel the shape is chosen by ApplySizing instead. UpdateStyle is
 * called back per named style and fills colours, brushes and borders from the hot, pressed,
 * toggled and dropped-down states. Text splitting is deferred: setters raise IsPressedState, and
 * the next Layout or Render splits the text using a Graphics.
 */
using System;
using System.Collections.Generic;
using C1.Framework;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace C1.Win.Ribbon
{
/// <summary>
/// Element behind one split-button ribbon item. Its child tree is rebuilt whenever the host
/// changes. Four inherited flags (IsImageHidden, IsSizeLocked, IsTextWrapped, IsLabelHidden) record
/// which tree shape was last built, and style and hot-state code branch on them.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal class XRibbonSplitButton : XRibbonDropDownBase
{
// variables
private protected C1.Framework.DockPanel _dockPanel;
/// <summary>
/// Created only by CreateAppLargePartExt. It docks the image cell left, the text cell top and the
/// description cell fill inside the main part.
/// </summary>
private protected C1.Framework.DockPanel _buttonDockPanel;
/// <summary>
/// Exists only once a dock layout has been built. ProcessHotChanged and ProcessPressedChanged copy
/// the main part's states onto it.
/// </summary>
private protected C1.Framework.RowPanel _imageCell;
/// <summary>
/// Created by the dock layouts and by CreateVSplitContents, which wraps the text element in it
/// inside the main part.
/// </summary>
private protected C1.Framework.RowPanel _textCell;
private protected C1.Framework.RowPanel _descriptionCell;
/// <summary>
/// Paragraph holding the description text. It exists only after CreateAppLargePartExt and is
/// rebuilt only when the description string differs from _shownDescription.
/// </summary>
private protected C1.Framework.ParagraphElement _descriptionElement;
private protected C1.Framework.RowPanel _arrowCell;
/// <summary>
/// One icon element shared by every layout. It is moved between containers rather than recreated,
/// so its size, state and icon sets carry over between rebuilds.
/// </summary>
private protected IconElementWithStates _iconElement;
/// <summary>
/// First text line. It holds the whole text in single-line layouts and only the first part after a
/// split in the large layout.
/// </summary>
private protected RibbonTextElement _textElement;
/// <summary>
/// Second text line, kept in the bottom cell of the drop-down part. It is emptied on each Text
/// change and filled by the split or by the vertical layout.
/// </summary>
private protected C1.Framework.TextElement _text2Element;
private protected C1.Framework.ImageElement _arrowElement;
/// <summary>
/// Created once in Initialize and reused. In the horizontal and vertical trees it sits in the
/// drop-down part and holds the second text line followed by the arrow.
/// </summary>
private protected C1.Framework.RowPanel _bottomCell;
/// <summary>
/// Set by CreatePane. AddItems reads it, so the pane must be created before items are collected.
/// </summary>
private StackDropDownPane _dropDownPane;
private int _sizeLevel;
private int _layoutWidth;
private TextImageRelation _textImageRelation;
private bool _textOnly;
private bool _toggleMode;
private SplitButtonElement _buttonElement;
private ItemSize _itemSize;
/// <summary>
/// Last description string pushed into _descriptionElement. Comparing against it avoids clearing
/// and refilling the paragraph on every restyle.
/// </summary>
private string _shownDescription = string.Empty;
/// <summary>
/// The full text, which stays the source of truth. _textElement and _text2Element may each hold
/// only part of it after a split.
/// </summary>
private string _text = string.Empty;

internal XRibbonSplitButton(IRibbonItem owner) : base(owner)
{
// The constructor only sets flags. Child elements are built later in Initialize.
IsDropDownAllowed = true;
SetSuppressed(true, false);
}
// methods - abstract implementation
protected override void Initialize()
{
// base.Initialize must run first, and every element must exist before CreateHSplitContents,
// because that method adds all of them to containers.
base.Initialize();
ButtonElement = new SplitButtonElement(this);
_iconElement = new IconElementWithStates(RibbonItem);
_iconElement.Visible = false;
_textElement = new RibbonTextElement(null);
_arrowElement = new ImageElement();
_text2Element = new TextElement();
_bottomCell = new RowPanel();
// Default tree: the main part holds the icon then the text, and the drop-down part holds the
// bottom cell with the second line then the arrow. IsTextOnly relies on these child indexes.
CreateHSplitContents();
}
internal override void Dispose()
{
base.Dispose();
}
public override bool CanBeAddedToQat
{
get
{
return true;
}
}
internal override bool IsContextMenuHost
{
get
{
return true;
}
}
internal override bool IsSplit
{
get
{
// True only while one of the dock layouts is in place: image-and-text cell, app large part or its
// extended form. The horizontal and vertical trees set none of these flags.
return IsImageHidden || IsSizeLocked || IsTextWrapped;
}
}
public override bool SupportsImageProperty()
{
return true;
}
internal override bool IsPopupOpen()
{
// False only for a color picker. NotifyClosed uses this as its guard, so a color picker's icon is
// not resized to 32 units there.
return !IsColorPicker;
}
internal override bool IsMeasureOnly()
{
return true;
}
internal override void AddItems(List<IPopupLocator> list)
{
// Gathers the visible entries of the drop-down pane's item list into the locator list. It depends
// on CreatePane having stored _dropDownPane.
RibbonHelpers.CollectVisibleItems(list, _dropDownPane.GetItemList(ItemListType.Items));
}
// methods - accessibility
protected override System.Windows.Forms.AccessibleRole AccRole
{
get
{
return AccessibleRole.Grouping;
}
}
protected override string AccName
{
get
{
string s = Text;
// Accelerator markers are stripped from the caption. An empty caption falls back to the base name.
s = s.Length > 0 ? DisplayHelpers.RemoveAccelerators(s) : base.AccName;
return s;
}
}
protected override System.Windows.Forms.AccessibleStates AccState
{
get
{
// Reports whatever state the base computes, but with the HasPopup bit cleared.
return base.AccState & (~System.Windows.Forms.AccessibleStates.HasPopup);
}
}
protected override ArrayList AccChildren
{
get
{
// The split button is exposed as a grouping with two accessible children: the main part first,
// then the drop-down part.
return new ArrayList() {ButtonElement, base.CheckButton};
}
}
protected override string AccDefaultAction
{
get
{
// No default action at the group level. The empty DoAccDefaultAction below matches this, and
// actions live on the two child parts.
return string.Empty;
}
}
protected override void DoAccDefaultAction()
{
}
// Marks a split button whose drop-down part is laid out with AutoHeight off (read by the drop-down part's
// layout); nothing in this version sets the mark, so the parts lay out normally.
internal bool DoNotAutoHeight { get; set; }

/// <summary>
/// When true, each click in OnClickInternal flips the owning SplitButton2's Pressed value.
/// </summary>
internal bool IsToggleMode
{
get
{
return _toggleMode;
}
set
{
_toggleMode = value;
}
}
internal bool IsColorPicker
{
get
{
return RibbonItem.TypeCode == RibbonItemTypeCode.ColorPicker;
}
}
internal SplitButtonElement ButtonElement
{
get
{
return _buttonElement;
}
private set
{
_buttonElement = value;
}
}

/// <summary>
/// The toggled state is stored in ButtonElement.ArrowPressed. The setter also moves the icon
/// between its Pressed and Normal visual states, but only when the value actually changes.
/// </summary>
internal bool IsToggled
{
get
{
return ButtonElement.ArrowPressed;
}
set
{
if (ButtonElement.ArrowPressed != value)
{
ButtonElement.ArrowPressed = value;
_iconElement.State = value ? IconVisualState.Pressed : IconVisualState.Normal;
}
}
}
internal C1.Framework.RowPanel ImageCell
{
get
{
return _imageCell;
}
}
internal string Text
{
get
{
return _text;
}
set
{
// The comparison skips all work when the same string is assigned again.
if (_text != value)
{
_text = value;
// The whole string goes into the first line and the second is cleared. RewrapText then requests a
// new split if the large text-only layout is active, so "Paste Special" shows as one line until
// the next Layout or Render splits it.
_textElement.Text = value;
_text2Element.Text = string.Empty;
RewrapText();
RefreshIfVisible();
}
}
}
internal bool HasCustomImage
{
get
{
return !_iconElement.IsDefaultImage;
}
}
/// <summary>
/// The icon is shown when a custom image is set, or the item sits in tab items or an item list.
/// Otherwise the default image stays hidden.
/// </summary>
private void UpdateIconVisible()
{
_iconElement.Visible = HasCustomImage || IsInTabItems || IsInItemList;
}
/// <summary>
/// A change re-runs group sizing only when hosted in a panel. Elsewhere the new value is just
/// stored until the next panel sizing.
/// </summary>
internal override TextImageRelation TextImageRelation
{
get
{
return _textImageRelation;
}
set
{
if (_textImageRelation != value)
{
_textImageRelation = value;
if (IsInPanel)
{
TryApplySizing(GroupSizingMode);
RefreshIfVisible();
}
}
}
}
/// <summary>
/// Switches between the horizontal tree and the large text-only tree. The latter moves the text
/// element from index 1 of the main part (after the icon) to index 0 of the drop-down part (before
/// the bottom cell) and stacks both parts vertically.
/// </summary>
internal override bool IsTextOnly
{
get
{
return _textOnly;
}
set
{
if (IsTextOnly != value)
{
if (value == false)
{
// A pending split is dropped, or the full text restored, before the element moves back, so the
// main part never shows only the first half.
UnwrapText();
// Index 0 is the text element inserted by the text-only branch. Index 1 of the main part is again
// the slot after the icon.
CheckButton.Children.RemoveAt(0);
ButtonElement.Children.Insert(1, _textElement);
CheckButton.Orientation = Orientation.Horizontal;
Orientation = Orientation.Horizontal;
_textOnly = false;
}
else
{
// During item initialization, or outside a panel, the request is ignored and _textOnly stays
// false, so a later assignment can still switch.
if ((!RibbonItem.Initializing) && IsInPanel)
{
// Marks the text for splitting across the two lines on the next Layout or Render, where a Graphics
// is available for measuring.
IsPressedState = true;
ButtonElement.Children.RemoveAt(1);
CheckButton.Children.Insert(0, _textElement);
CheckButton.Orientation = Orientation.Vertical;
Orientation = Orientation.Vertical;
_textOnly = true;
}
}
}
}
}
/// <summary>
/// Only requests a split, and only in text-only layout. The actual split happens in Layout or
/// Render.
/// </summary>
public void RewrapText()
{
if (IsTextOnly)
{
IsPressedState = true;
}
}
/// <summary>
/// If a split is still pending, only the mark is cleared. Otherwise, in text-only layout, the full
/// text goes back into the first line and the second is emptied.
/// </summary>
public void UnwrapText()
{
if (IsPressedState)
{
IsPressedState = false;
return;
}
if (IsTextOnly)
{
_textElement.Text = _text;
_text2Element.Text = string.Empty;
}
return;
}
internal ItemSize ItemSize
{
get
{
return _itemSize;
}
set
{
_itemSize = value;
}
}
internal int SizeLevel
{
get
{
return _sizeLevel;
}
set
{
_sizeLevel = value;
}
}
internal int LayoutWidth
{
get
{
return _layoutWidth;
}
set
{
_layoutWidth = value;
}
}
// methods
internal void NotifyPressedChanged()
{
// Does nothing when the item has no owning control. Otherwise it re-runs UpdateTextImageRelation
// with that control's style set, which re-applies group sizing in a panel.
IRibbonControl ownerControl = RibbonItem.RibbonControl;
if (ownerControl!=null)
{
RibbonHelpers.ResetIndent(14);
// The sizing pass runs while holding RibbonHelpers.SyncRoot, between the paired RibbonHelpers
// reset calls.
lock (RibbonHelpers.SyncRoot)
{
RibbonHelpers.ResetPadding(14);
UpdateTextImageRelation(ownerControl.XStyleSet);
}
RibbonHelpers.ResetMargin(14);
}
}
internal override System.Drawing.Image GetImage2()
{
// The image is produced by the icon element from its current icon sets and state.
return _iconElement.CreateImage();
}
internal override string GetAccessibleTextInternal()
{
return Text;
}
internal override XRibbonDropDownPane CreatePane()
{
// The pane is kept so AddItems can read its item list later.
_dropDownPane = new StackDropDownPane(this);
return _dropDownPane;
}
internal override RibbonDropDownForm CreateForm()
{
RibbonDropDownForm acc;
// An item-list host gets an ApplicationMenuLayout form. Any other host gets a DropDownPanel.
if (IsInItemList)
{
acc = new ApplicationMenuLayout(this);
}
else
{
acc = new DropDownPanel(this);
}
return acc;
}
/// <summary>
/// Small-icon setup: syncs the icon state with IsToggled, sizes the icon to 16 logical units
/// converted to device units, and reapplies icon visibility.
/// </summary>
internal override void ResetLayout()
{
_iconElement.State = IsToggled ? IconVisualState.Pressed : IconVisualState.Normal;
int sz = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
_iconElement.UpdateSize(new System.Drawing.Size(sz, sz));
UpdateIconVisible();
}
/// <summary>
/// Medium-icon setup: the same steps with 20 logical units. It is used by the compact menu layouts.
/// </summary>
internal void NotifyOpened()
{
if (!IsMeasureOnly()) return;
_iconElement.State = IsToggled ? IconVisualState.Pressed : IconVisualState.Normal;
int sz = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(20);
_iconElement.UpdateSize(new System.Drawing.Size(sz, sz));
UpdateIconVisible();
}
/// <summary>
/// Large-icon setup with 32 logical units. For a color picker IsPopupOpen is false, so the method
/// returns at once and the icon keeps its earlier size and state.
/// </summary>
internal void NotifyClosed()
{
if (!IsPopupOpen()) return;
_iconElement.State = IsToggled ? IconVisualState.Pressed : IconVisualState.Normal;
int sz = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
_iconElement.UpdateSize(new System.Drawing.Size(sz, sz));
UpdateIconVisible();
}
/// <summary>
/// Chooses the group-panel shape. Compact menu gives medium. A custom image (unless the relation is
/// Overlay) gives small horizontal or vertical, except when small-to-CG is requested, a small image
/// exists and the item is SmallImageOnly. A large image with no small image, or without
/// medium-to-CG, gives large text-only. Anything else gives small. The method returns true on every
/// path.
/// </summary>
internal override bool ApplySizing(GroupSizing sizing, XStyleSet styleSet)
{
// fitsCG follows the MediumToCG bit. A LargeImageOnly item clears it and instead tests whether its
// normal icon is at least the large image size in both dimensions.
var fitsCG = (sizing & GroupSizing.MediumToCG) != 0;
var fitsLarge = false;
if (SupportedSizing == SupportedGroupSizing.LargeImageOnly)
{
fitsCG = false;
var size = _iconElement.GetMaxSize(IconVisualState.Normal);
var sz = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(RibbonConst.Ribbon_LargeImageSize);
fitsLarge = (size.Width >= sz.Width && size.Height >= sz.Height);
}
// IsDropTarget marks a tooltip that was generated from Text. It is cleared first so the image-only
// small case below can regenerate it, and other shapes drop it.
if (IsDropTarget)
{
ToolTip = string.Empty;
IsDropTarget = false;
}
var cs = styleSet.RibbonStyle;
if (!fitsLarge)
{
// Falls back to asking the icon whether it has a large image when the size test did not already
// succeed.
fitsLarge = _iconElement.HasLargeImage(IconVisualState.Normal);
}
var fitsSmall = _iconElement.HasSmallImage(IconVisualState.Normal);
// Compact menu: horizontal medium layout at the content-area height with a 20-unit icon. The
// second text line is hidden.
if (ShowsCompactMenu)
{
IsTextOnly = false;
Orientation = Orientation.Horizontal;
Height = styleSet.contentAreaHeight;
_iconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.LargeImage : XCommonStyles.SmallImage];
NotifyOpened();
Style = styleSet[XElementStyles.MediumSplit];
ButtonElement.Style = styleSet[XElementStyles.MediumSplitButton];
CheckButton.Style = styleSet[XElementStyles.MediumSplitDropDown];
_textElement.Style = styleSet[XCommonStyles.CenteredText];
_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
_textElement.Visible = true;
_text2Element.Visible = false;
}
else if ((TextImageRelation != TextImageRelation.Overlay) &&
(HasCustomImage) &&
((!fitsSmall) ||
((sizing & GroupSizing.SmallToCG) == 0) ||
(SupportedSizing != SupportedGroupSizing.SmallImageOnly)))
{
// Reached with a custom image and a relation other than Overlay when a small image is missing,
// SmallToCG is off, or the item is not SmallImageOnly. For example, ImageBeforeText in a group
// without SmallToCG gives the horizontal small layout.
IsTextOnly = false;
// Auto height is turned on and the element is marked dirty, so the new orientation is measured
// again rather than reusing the previous height.
SetFlags(C1.Framework.Element.ElementFlags.AutoHeight, true, false);
SetDirty(true, true);
if (TextImageRelation == TextImageRelation.ImageBeforeText)
{
Orientation = Orientation.Horizontal;
_textElement.Style = styleSet[XCommonStyles.NormalText];
_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
_textElement.Visible = true;
_text2Element.Visible = false;
Style = styleSet[XElementStyles.SmallSplit];
ButtonElement.Style = styleSet[XElementStyles.SmallSplitButton];
CheckButton.Style = styleSet[XElementStyles.SmallSplitDropDown];
}
else
{
// Any relation other than ImageBeforeText stacks vertically. The full text goes into the second
// line, which sits in the drop-down part under the main part, and the first line is hidden.
Orientation = Orientation.Vertical;
_text2Element.Text = _text;
_text2Element.Style = styleSet[XCommonStyles.NormalText];
_text2Element.Height = _text2Element.Style.InflateHeight(styleSet.textHeight);
_text2Element.Visible = true;
_textElement.Visible = false;
Style = styleSet[XElementStyles.LargeSplit];
ButtonElement.Style = styleSet[XElementStyles.VerticalSplitButton];
CheckButton.Style = styleSet[XElementStyles.VerticalSplitDropDown];
}
_iconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.LargeImage : XCommonStyles.SmallImage];
if ((!HasCustomImage) && (fitsCG))
{
ResetLayout();
}
else
{
NotifyClosed();
}
}
else if (fitsLarge && ((!fitsSmall) || (!fitsCG)))
{
// Large layout: IsTextOnly moves the text into the drop-down part, the height becomes the large
// item height, and the icon is sized to 32 units.
IsTextOnly = true;
Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(cs.ConstSet[StyleConst.LargeItemHeight]);
_iconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.LargeImage : XCommonStyles.SmallImage];
var textSize = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
NotifyClosed();
Style = styleSet[XElementStyles.LargeSplit];
ButtonElement.Style = styleSet[XElementStyles.LargeSplitButton];
// The bottom padding is set on a clone of the style, so the styleSet entry itself is left
// unchanged.
var dStyle = styleSet[XElementStyles.LargeSplitDropDown].Clone();
var dsz = _iconElement.Style.InflateHeight(textSize);
dsz = ButtonElement.Style.InflateHeight(dsz);
// Bottom padding fills what is left of the large height after two text lines, the 32-unit icon
// inflated by the icon and button styles, and one extra unit. With height 86, textHeight 16 and an
// inflated icon of 38, it is 86 − 32 − 38 − 1 = 15.
dsz = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(cs.ConstSet[StyleConst.LargeItemHeight]) - styleSet.textHeight*2 - dsz - 1;
dStyle.Padding = new Thickness(dStyle.Padding.Left, dStyle.Padding.Top, dStyle.Padding.Right, dsz);
CheckButton.Style = dStyle;
_textElement.Style = styleSet[XCommonStyles.CenteredText];
_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
_text2Element.Style = styleSet[XCommonStyles.CenteredText];
_text2Element.Height = _text2Element.Style.InflateHeight(styleSet.textHeight);
_textElement.Visible = true;
_text2Element.Visible = true;
}
else
{
// Small layout at the small item height with a 16-unit icon.
IsTextOnly = false;
Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(cs.ConstSet[StyleConst.SmallItemHeight]);
Style = styleSet[XElementStyles.SmallSplit];
ButtonElement.Style = styleSet[XElementStyles.SmallSplitButton];
CheckButton.Style = styleSet[XElementStyles.SmallSplitDropDown];
// Text is shown unless small-to-CG is requested for a SmallImageOnly item that has a custom image.
// In that case the item becomes image only.
if (((sizing & GroupSizing.SmallToCG) == 0) ||
(!HasCustomImage) ||
(SupportedSizing != SupportedGroupSizing.SmallImageOnly))
{
_textElement.Style = styleSet[XCommonStyles.NormalText];
_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
_textElement.Visible = true;
}
else
{
_textElement.Visible = false;
// An image-only item without its own tooltip gets the accelerator-free caption as tooltip.
// IsDropTarget marks that the tooltip was generated, so the next pass can clear it.
if (ToolTip.Length == 0)
{
ToolTip = DisplayHelpers.RemoveAccelerators(Text);
IsDropTarget = true;
}
}
_text2Element.Visible = false;
_iconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.LargeNormalImage : XCommonStyles.NormalImage];
ResetLayout();
}
// Each visible, styled text element is offered to UpdatingItemFont handlers as group-hosted, so
// they can change its font after sizing.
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
/// <summary>
/// Callback for each named dynamic style. It sets colours, brushes, borders or glyph images from
/// the current states and returns true for every listed name and false for any other. For text
/// styles the chosen colour first passes through UpdatingItemStyle handlers, and whatever they
/// leave in e.ForeColor is copied into the style.
/// </summary>
protected override bool UpdateStyle(C1.Framework.DynamicStyle ds, C1.Framework.Element te)
{
// The event arguments are filled up front, but only the text cases raise the event.
UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem2);
e.IsEnabled = IsEnabled;
e.IsHot = IsHot;
e.IsDroppedDown = IsDroppedDown;
XStyleSet styleSet = (XStyleSet)ds.Owner;
RibbonThemeStyle grpStyleSet = styleSet.RibbonStyle;
StyleColorSet cSet = grpStyleSet.ColorSet;
string dsName = ds.Name;

switch (dsName)
{
case "ButtonImage":
case "ButtonImageFlip":
case "InnerButtonImage":
case "InnerButtonImageFlip":
// In a group state the drop-down text colour is used, below the QAT the active title text colour,
// and otherwise the plain text colour.
if (IsInGroupState)
{
ds.ForeColor = cSet[StyleColor.DropDownText];
}
else if (IsBelowRibbonQat)
{
ds.ForeColor = cSet[StyleColor.FormActiveTitleText];
}
else
{
ds.ForeColor = cSet[StyleColor.Text];
}
return true;
case "MenuButtonImage":
case "MenuButtonImageFlip":
if (IsInContainerList)
{
ds.ForeColor = cSet[StyleColor.AppMenuItemText];
}
else
{
ds.ForeColor = cSet[StyleColor.DropDownText];
}
return true;
case "AppSubButtonImage":
case "AppSubButtonImageFlip":
ds.ForeColor = cSet[StyleColor.MenuBoldText];
return true;
case "ConfigButtonImage":
case "ConfigButtonImageFlip":
if (IsBelowRibbonQat && !IsInGroupState)
{
ds.ForeColor = cSet[StyleColor.FormActiveTitleText];
}
else
{
ds.ForeColor = cSet[StyleColor.ToolBarText];
}
return true;
case "QatButtonImage":
case "QatButtonImageFlip":
if (IsInGroupState)
{
ds.ForeColor = cSet[StyleColor.DropDownText];
}
else if (IsBelowRibbonQat)
{
ds.ForeColor = cSet[StyleColor.FormActiveTitleText];
}
else
{
ds.ForeColor = cSet[StyleColor.FormItemText];
}
return true;
case "OuterButtonImage":
case "OuterButtonImageFlip":
ds.ForeColor = cSet[StyleColor.StatusBarText];
return true;
case "MediumSplit":
case "LargeSplit":
case "SmallSplit":
// Below the QAT and outside a group state, form brushes are used: dropped or toggled gets a border
// plus the pressed brush, and hot gets the hot brush. Elsewhere, dropped gets a border, toggled
// uses ToggledHot while the main part is hot, and hot uses Hot.
if (IsBelowRibbonQat && !IsInGroupState)
{
if (IsDroppedDown || IsToggled)
{
ds.Border = (Thickness)ScaleToDeviceDPI(grpStyleSet.ConstSet[StyleConst.ElementBorder]);
ds.BorderBrush = cSet.GetBrush(StyleColor.ToolBarToggledBorder);
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
}
else if (IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormCheckedPressedBrush : StyleBrush.FormHotButton);
}
}
else
{
if (IsDroppedDown)
{
ds.Border = (Thickness)ScaleToDeviceDPI(grpStyleSet.ConstSet[StyleConst.ElementBorder]);
ds.BorderBrush = cSet.GetBrush(StyleColor.ToolBarToggledBorder);
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.Pressed);
}
else if (IsToggled)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(ButtonElement.IsHot ? StyleBrush.ToggledHot : StyleBrush.Toggled);
}
else if (IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.Hot);
}
}
return true;
case "ToolBarSplit":
if (IsBelowRibbonQat && !IsInGroupState)
{
if (IsDroppedDown || IsToggled)
{
ds.Border = (Thickness)ScaleToDeviceDPI(grpStyleSet.ConstSet[StyleConst.ElementBorder]);
ds.BorderBrush = cSet.GetBrush(StyleColor.ToolBarToggledBorder);
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
}
else if (IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormCheckedPressedBrush : StyleBrush.FormHotButton);
}
}
else
{
// The toolbar container starts from the tab background. The state checks below replace it when
// dropped, toggled or hot.
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.TabBackground2);
if (IsDroppedDown)
{
ds.Border = (Thickness)ScaleToDeviceDPI(grpStyleSet.ConstSet[StyleConst.ElementBorder]);
ds.BorderBrush = cSet.GetBrush(StyleColor.ToolBarToggledBorder);
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
}
else if (IsToggled)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(ButtonElement.IsHot ? StyleBrush.ToolBarToggledHot : StyleBrush.ToolBarToggled);
}
else if (IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
}
}
return true;
case "StatusSplit":
if (IsDroppedDown)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.StatusBarPressedItem);
}
return true;
case "VerticalSplitButton":
case "LargeSplitButton":
// While dropped down or disabled the style is left untouched. The border leaves one side at 0, the
// side that faces the drop-down part below.
if (IsDroppedDown || !IsEnabled) return true;
ds.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1, 1, 1, 0);
// border
if (ButtonElement.IsPressed || ButtonElement.IsHot)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder]>0)
{
ds.BorderBrush = cSet.GetBrush(IsToggled?StyleColor.ToggledButtonBorder:StyleColor.PressedButtonBorder);
}
}
// back
if (ButtonElement.IsPressed)
{
// A theme with no element border draws a pressed main part with no border at all.
if (grpStyleSet.ConstSet[StyleConst.ElementBorder] == 0)
{
ds.Border = Thickness.Empty;
}
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.Pressed);
}
else if (ButtonElement.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.Hot);
}
else if (IsToggled)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder] > 0)
{
ds.BorderBrush = cSet.GetBrush(StyleColor.ToolBarToggledBorder);
}
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.Toggled);
}
else if (IsHot)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder] > 0)
{
ds.BorderBrush = cSet.GetBrush(StyleColor.ToolBarPressedToggledBorder);
}
if (IsInGroupOwner())
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.SplitButtonHotBackground);
}
else
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.FormBackground);
}
}
// The below-QAT overrides come last, so they replace the background chosen above whenever that
// host applies.
if (IsBelowRibbonQat && !IsInGroupState)
{
if (ButtonElement.IsPressed)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
}
else if (ButtonElement.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(IsDesignerEnabled?StyleBrush.FormCheckedPressedBrush:StyleBrush.FormHotButton);
}
else if (IsToggled)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
}
else if (IsHot)
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.FormBackground);
}
}
return true;
case "SmallSplitButton":
case "MediumSplitButton":
if (IsDroppedDown || !IsEnabled) return true;
// The small and medium main part sit beside the drop-down part, so here the side facing it is the
// one left at 0.
ds.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1, 1, 0, 1);
// border
if (ButtonElement.IsPressed || ButtonElement.IsHot)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder]>0)
{
ds.BorderBrush = cSet.GetBrush(IsToggled?StyleColor.ToggledButtonBorder:StyleColor.PressedButtonBorder);
}
}
// back
if (ButtonElement.IsPressed)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder]==0)
{
ds.Border = Thickness.Empty;
}
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.Pressed);
}
else if (ButtonElement.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.Hot);
}
else if (IsToggled)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder] > 0)
{
ds.BorderBrush = cSet.GetBrush(StyleColor.ToolBarToggledBorder);
}
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.Toggled);
}
else if (IsHot)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder] > 0)
{
ds.BorderBrush = cSet.GetBrush(StyleColor.ToolBarPressedToggledBorder);
}
if (IsInGroupOwner())
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.SplitButtonHotBackground);
}
else
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.FormBackground);
}
}
if (IsBelowRibbonQat && !IsInGroupState)
{
if (ButtonElement.IsPressed)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
}
else if (ButtonElement.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormCheckedPressedBrush : StyleBrush.FormHotButton);
}
else if (IsToggled)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
}
else if (IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormCheckedButton : StyleBrush.FormButton);
}
}
return true;
case "ToolBarSplitButton":
if (IsDroppedDown || !IsEnabled) return true;
ds.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1, 1, 0, 1);
// border
if (ButtonElement.IsPressed || ButtonElement.IsHot)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder] > 0)
{
ds.BorderBrush = cSet.GetBrush(IsToggled?StyleColor.ToggledButtonBorder:StyleColor.PressedButtonBorder);
}
}
// back
if (ButtonElement.IsPressed)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder] == 0)
{
ds.Border = Thickness.Empty;
}
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
}
else if (ButtonElement.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
}
else if (IsToggled)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder] > 0)
{
ds.BorderBrush = cSet.GetBrush(StyleColor.ToolBarToggledBorder);
}
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.ToolBarToggled);
}
else if (IsHot)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder] > 0)
{
ds.BorderBrush = cSet.GetBrush(StyleColor.ToolBarPressedToggledBorder);
}
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.FormBackground);
}
return true;
case "ConfigToolBarSplitButton":
if (IsDroppedDown || !IsEnabled) return true;
ds.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1, 1, 0, 1);
// The config toolbar main part always uses the config border colour when the theme has borders,
// whatever the state.
if (grpStyleSet.ConstSet[StyleConst.ElementBorder] > 0)
{
ds.BorderBrush = cSet.GetBrush(StyleColor.ConfigToolBarElementBorder);
}
// back
if (ButtonElement.IsPressed)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder] == 0)
{
ds.Border = Thickness.Empty;
}
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
}
else if (ButtonElement.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
}
else if (IsToggled)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.ToolBarToggled);
}
else if (IsHot)
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.FormBackground);
}
return true;
case "StatusSplitButton":
// Pressed or toggled takes priority over hot. A dropped-down or disabled item keeps its default
// background.
if (!IsDroppedDown && IsEnabled && (ButtonElement.IsPressed || IsToggled))
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.StatusBarPressedItem);
}
else if (!IsDroppedDown && IsEnabled && ButtonElement.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.StatusBarHotItem);
}
return true;
case "VerticalSplitDropDown":
case "LargeSplitDropDown":
if (IsDroppedDown || !IsEnabled) return true;
// The drop-down part's shared top edge is 0 when the item is toggled and neither the item nor the
// drop-down part is hot. Otherwise it is the theme's element border width.
ds.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1, (IsToggled && !CheckButton.IsHot && !IsHot) ? 0 : grpStyleSet.ConstSet[StyleConst.ElementBorder], 1, 1);
// border
if (CheckButton.IsHot || IsToggled || IsHot)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder]>0)
{
ds.BorderBrush = cSet.GetBrush(IsToggled?StyleColor.ToggledButtonBorder:StyleColor.PressedButtonBorder);
}
}
// back
if (CheckButton.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.Hot);
}
else if (IsToggled || IsHot)
{
if (IsInGroupOwner())
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.SplitButtonHotBackground);
}
else
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.FormBackground);
}
}
// Below the QAT outside a group state, form brushes replace the background chosen just above.
if (IsBelowRibbonQat && !IsInGroupState)
{
if (CheckButton.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(IsDesignerEnabled?StyleBrush.FormCheckedPressedBrush:StyleBrush.FormHotButton);
}
else if (IsHot || IsToggled)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormCheckedButton : StyleBrush.FormButton);
}
}
return true;
case "ToolBarSplitDropDown":
if (IsDroppedDown || !IsEnabled) return true;
// Same edge rule as the large drop-down, applied to the left side because the toolbar drop-down
// part sits to the right of the main part.
ds.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits((IsToggled && !CheckButton.IsHot && !IsHot) ? 0 : grpStyleSet.ConstSet[StyleConst.ElementBorder], 1, 1, 1);
// border
if (CheckButton.IsHot || IsToggled || IsHot)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder]>0)
{
ds.BorderBrush = cSet.GetBrush(IsToggled?StyleColor.ToggledButtonBorder:StyleColor.PressedButtonBorder);
}
}
// back
if (CheckButton.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
}
else if (IsToggled || IsHot)
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.FormBackground);
}
return true;
case "ConfigToolBarSplitDropDown":
if (IsDroppedDown || !IsEnabled) return true;
ds.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits((IsToggled && !CheckButton.IsHot && !IsHot) ? 0 : grpStyleSet.ConstSet[StyleConst.ElementBorder], 1, 1, 1);
if (grpStyleSet.ConstSet[StyleConst.ElementBorder] > 0)
{
ds.BorderBrush = cSet.GetBrush(StyleColor.ConfigToolBarElementBorder);
}
// back
if (CheckButton.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
}
else if (IsHot || IsToggled)
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.FormBackground);
}
return true;
case "MediumSplitDropDown":
case "SmallSplitDropDown":
if (IsDroppedDown || !IsEnabled) return true;
ds.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits((IsToggled && !CheckButton.IsHot && !IsHot) ? 0 : grpStyleSet.ConstSet[StyleConst.ElementBorder], 1, 1, 1);
// border
if (CheckButton.IsHot || IsToggled || IsHot)
{
if (grpStyleSet.ConstSet[StyleConst.ElementBorder]>0)
{
ds.BorderBrush = cSet.GetBrush(IsToggled?StyleColor.ToggledButtonBorder:StyleColor.PressedButtonBorder);
}
}
// back
if (CheckButton.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.Hot);
}
else if (IsToggled || IsHot)
{
if (IsInGroupOwner())
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.SplitButtonHotBackground);
}
else
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.FormBackground);
}
}
if (IsBelowRibbonQat && !IsInGroupState)
{
if (CheckButton.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(IsDesignerEnabled?StyleBrush.FormCheckedPressedBrush:StyleBrush.FormHotButton);
}
else if (IsToggled)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormCheckedButton : StyleBrush.FormButton);
}
else if (IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormCheckedButton : StyleBrush.FormButton);
}
}
return true;
case "StatusSplitDropDown":
if (!IsDroppedDown && IsEnabled && CheckButton.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.StatusBarHotItem);
}
return true;
case "MenuSplit":
if (IsDroppedDown)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
}
else if (IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
}
return true;
case "MenuToggleImageCell":
// draw back
if (IsToggled)
{
if (!HasCustomImage)
{
ds.BackImage = grpStyleSet.GlyphSet.GetColored(StyleGlyph.MenuCheckMark, cSet[StyleColor.MenuCheckMark], false);
}
else
{
ds.Border = (Thickness)((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
ds.BorderBrush = cSet.GetBrush(StyleColor.MenuCheckBoxBorder);
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.MenuCheckBox);
}
}
return true;
case "MenuSplitDropDown":
if (!IsDroppedDown && IsEnabled)
{
// Only an enabled, closed item gets a border and background here. The hot drop-down part uses the
// hot item brush.
ds.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(0, 1, 1, 1);
if (CheckButton.IsHot)
{
ds.BackBrushProvider = grpStyleSet.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
}
else
{
ds.BackBrushProvider = cSet.GetBrushProvider(StyleColor.DropDownBackground);
}
}
return true;
case "SubmenuArrowElement":
StyleColor glyphColor;
// Priority is disabled, then dropped down, then drop-down part hot, then normal. The glyph is
// mirrored when the style is right-to-left.
if (!IsEnabled)
{
glyphColor = StyleColor.DisabledSubmenuArrow;
}
else if (IsDroppedDown)
{
glyphColor = StyleColor.PressedSubmenuArrow;
}
else if (CheckButton.IsHot)
{
glyphColor = StyleColor.HotSubmenuArrow;
}
else
{
glyphColor = StyleColor.SubmenuArrow;
}
ds.BackImage = grpStyleSet.GlyphSet.GetColored(StyleGlyph.SubmenuArrow, cSet[glyphColor], ds.RightToLeft);
return true;
case "BoldText":
// Menu bold caption: the same priority as the submenu arrow, with the bold menu colour as the
// default.
if (!IsEnabled)
{
e.ForeColor = cSet[StyleColor.DropDownDisabledText];
}
else if (IsDroppedDown)
{
e.ForeColor = cSet[StyleColor.DropDownPressedText];
}
else if (CheckButton.IsHot)
{
e.ForeColor = cSet[StyleColor.DropDownHotText];
}
else
{
e.ForeColor = cSet[StyleColor.MenuBoldText];
}
RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
ds.ForeColor = e.ForeColor;
return true;
case "DescriptionElement":
case "LabelText":
if (!IsEnabled)
{
e.ForeColor = cSet[StyleColor.DropDownDisabledText];
}
else if (IsDroppedDown)
{
e.ForeColor = cSet[StyleColor.DropDownPressedText];
}
else if (CheckButton.IsHot)
{
e.ForeColor = cSet[StyleColor.DropDownHotText];
}
else
{
e.ForeColor = cSet[StyleColor.DropDownText];
}
RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
ds.ForeColor = e.ForeColor;
return true;
case "OuterTextWithHotKey":
case "OuterText":
if (!IsEnabled)
{
e.ForeColor = cSet[StyleColor.StatusBarDisabledText];
}
else if (IsDroppedDown || ButtonElement.IsPressed || IsToggled)
{
e.ForeColor = cSet[StyleColor.StatusBarPressedText];
}
else if (ButtonElement.IsHot)
{
e.ForeColor = cSet[StyleColor.StatusBarHotText];
}
else
{
e.ForeColor = cSet[StyleColor.StatusBarText];
}
RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
ds.ForeColor = e.ForeColor;
return true;
case "NormalText":
case "CenteredText":
// In the horizontal layout the text sits in the main part, so it follows that part's pressed, hot
// and toggled states. In the vertical layout it follows only the drop-down part's hot state. For
// example, a vertical item with its drop-down part hot gets HotText.
var isH = Orientation == Orientation.Horizontal;
if (!IsEnabled)
{
e.ForeColor = cSet[StyleColor.DisabledText];
}
else if (IsDroppedDown || (isH && ButtonElement.IsPressed))
{
e.ForeColor = cSet[StyleColor.PressedText];
}
else if ((isH && ButtonElement.IsHot) || (!isH && CheckButton.IsHot))
{
e.ForeColor = cSet[StyleColor.HotText];
}
else if (isH && IsToggled)
{
e.ForeColor = cSet[StyleColor.ToggledText];
}
else
{
e.ForeColor = cSet[StyleColor.Text];
}
RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
ds.ForeColor = e.ForeColor;
return true;
case "ConfigText":
// Below the QAT only enabled versus disabled matters, so hover and toggle do not change the colour
// there.
if (IsBelowRibbonQat)
{
e.ForeColor = cSet[IsEnabled ? StyleColor.FormItemText : StyleColor.FormDisabledGlyph];
}
else if (!IsEnabled)
{
e.ForeColor = cSet[StyleColor.ToolBarDisabledText];
}
else if (IsDroppedDown || ButtonElement.IsPressed)
{
e.ForeColor = cSet[StyleColor.ToolBarPressedText];
}
else if (ButtonElement.IsHot)
{
e.ForeColor = cSet[StyleColor.ToolBarHotText];
}
else if (IsToggled)
{
e.ForeColor = cSet[StyleColor.ToolBarToggledText];
}
else
{
e.ForeColor = cSet[StyleColor.ToolBarText];
}
RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
ds.ForeColor = e.ForeColor;
return true;
case "QatText":
// QAT text has three colour sets: drop-down colours in a group state, title colours below the QAT,
// and form item colours otherwise.
if (IsInGroupState)
{
if (!IsEnabled)
{
e.ForeColor = cSet[StyleColor.DropDownDisabledText];
}
else if (IsDroppedDown || ButtonElement.IsPressed)
{
e.ForeColor = cSet[StyleColor.PressedText];
}
else if (ButtonElement.IsHot)
{
e.ForeColor = cSet[StyleColor.HotText];
}
else if (IsToggled)
{
e.ForeColor = cSet[StyleColor.ToggledText];
}
else
{
e.ForeColor = cSet[StyleColor.DropDownText];
}
}
else if (IsBelowRibbonQat)
{
if (IsEnabled)
{
e.ForeColor = cSet[StyleColor.FormActiveTitleText];
}
else
{
e.ForeColor = cSet[StyleColor.FormDisabledGlyph];
}
}
else
{
if (!IsEnabled)
{
e.ForeColor = cSet[StyleColor.FormItemDisabledText];
}
else if (IsDroppedDown || ButtonElement.IsPressed)
{
e.ForeColor = cSet[StyleColor.PressedText];
}
else if (ButtonElement.IsHot)
{
e.ForeColor = cSet[StyleColor.HotText];
}
else if (IsToggled)
{
e.ForeColor = cSet[StyleColor.ToggledText];
}
else
{
e.ForeColor = cSet[StyleColor.FormItemText];
}
}
RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
ds.ForeColor = e.ForeColor;
return true;
case "DropDownArrow":
// Below the QAT outside a group state, the arrow uses the form arrow colours. Elsewhere dropped
// down and drop-down-part hot come before the enabled and disabled defaults.
if (IsBelowRibbonQat && !IsInGroupState)
{
ds.BackImage = grpStyleSet.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cSet[(IsEnabled) ? StyleColor.FormDropDownArrow : StyleColor.FormDropDownArrowDisabled], false);
}
else
{
StyleColor arrowColor;
if (IsDroppedDown)
{
arrowColor = StyleColor.DropDownArrowPressed;
}
else if (CheckButton.IsHot)
{
arrowColor = StyleColor.DropDownArrowHot;
}
else if (IsInGroupState)
{
arrowColor = (IsEnabled) ? StyleColor.StatusDropDownArrow : StyleColor.StatusDropDownArrowDisabled;
}
else
{
arrowColor = (IsEnabled) ? StyleColor.SmallSplitDropDownArrow : StyleColor.SmallSplitDropDownArrowDisabled;
}
ds.BackImage = grpStyleSet.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cSet[arrowColor], false);
}
return true;
case "ToolBarArrow":
if (IsBelowRibbonQat)
{
ds.BackImage = grpStyleSet.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cSet[(IsEnabled) ? StyleColor.FormActiveTitleText : StyleColor.FormDisabledGlyph], false);
}
else
{
StyleColor arrowColor;
if (IsDroppedDown)
{
arrowColor = StyleColor.ToolBarArrowPressed;
}
else if (CheckButton.IsHot)
{
arrowColor = StyleColor.ToolBarArrowHot;
}
else
{
arrowColor = (IsEnabled) ? StyleColor.ToolBarArrow : StyleColor.ToolBarArrowDisabled;
}
ds.BackImage = grpStyleSet.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cSet[arrowColor], false);
}
return true;
case "OuterDropDownArrow":
StyleColor colorArrow;
if (!IsEnabled)
{
colorArrow = StyleColor.StatusDropDownArrowDisabled;
}
else if (IsDroppedDown)
{
colorArrow = StyleColor.StatusDropDownArrowPressed;
}
else if (CheckButton.IsHot)
{
colorArrow = StyleColor.StatusDropDownArrowHot;
}
else
{
colorArrow = StyleColor.StatusDropDownArrow;
}
ds.BackImage = grpStyleSet.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cSet[colorArrow], false);
return true;
}
// The name is not handled here.
return false;
}
/// <summary>
/// True when the item's owner is a RibbonGroup2, or a ToolBarItem owned by one. The hot backgrounds
/// above use this to choose the split-button hot colour over the form background.
/// </summary>
private bool IsInGroupOwner()
{
IRibbonItem owner = RibbonItem.Owner;
if (owner is RibbonGroup2)
{
return true;
}
if (owner is ToolBarItem && owner.Owner is RibbonGroup2)
{
return true;
}
return false;
}
/// <summary>
/// In the QAT the icon is always drawn monochrome. Elsewhere the palette recolour applies when it
/// is not fully transparent, and monochrome is left on Auto. The normal icon set comes from the
/// base and the pressed set from the shared SplitButtonItem2.
/// </summary>
protected virtual void UpdateImages(RibbonThemeStyle grpStyleSet, StyleImagePalette pal=StyleImagePalette.RibbonItem)
{
if (IsHostedInQAT)
{
_iconElement.ShowAsMonochrome = ShowAsMonochrome.Always;
}
else
{
Color clr = System.Drawing.Color.Transparent;
// The fore colour is first reset to transparent, so a recolour from a previous palette is dropped
// when the new palette's colour has alpha 0.
_iconElement.Style.ForeColor = clr;
if (grpStyleSet != null)
{
clr = grpStyleSet.GetImageRecolor(pal);
}
if (clr.A != 0)
{
_iconElement.Style.ForeColor = clr;
}
_iconElement.ShowAsMonochrome = ShowAsMonochrome.Auto;
}
C1.Framework.IconSet iconSet = base.GetIconSet();
if (iconSet != null)
{
_iconElement.SetIconSet(IconVisualState.Normal, iconSet);
}
SplitButtonItem2 controlItem = null;
if (RibbonItem is RibbonItem2)
{
controlItem = ((RibbonItem2)RibbonItem).SharedItem as SplitButtonItem2;
}
if (controlItem != null)
{
// The pressed-state icon set is taken from the shared item's IsVisible member and used only when
// non-null.
C1.Framework.IconSet dIconSet = controlItem.IsVisible;
if (dIconSet != null)
{
_iconElement.SetIconSet(IconVisualState.Pressed, dIconSet);
}
}
// Image scaling follows IsHitTestEnabled. Icon visibility is recomputed last, after the icon sets
// change.
_iconElement.AllowImageScaling = IsHitTestEnabled;
UpdateIconVisible();
}
internal override void ApplyStyleRecursive(XStyleSet styleSet)
{
// Each restyle starts from a released main part, no arrow image, spread contents and auto width.
// The first matching host branch below then overrides these.
ButtonElement.IsPressed = false;
_arrowElement.Image = null;
_bottomCell.Style = styleSet[XElementStyles.Text2ArrowCell];
Style = styleSet[XCommonStyles.SpreadContents];
AutoWidth = true;
// Compact menu: the horizontal tree is rebuilt only if the image-and-text-cell layout is present.
// Width 0 is set and the rest is left to ApplySizing.
if (ShowsCompactMenu && !IsSuppressed)
{
if (IsImageHidden)
{
CreateHSplitContents();
}
Width = 0;
return;
}
var gs = styleSet.RibbonStyle;
if (IsInStatusBar)
{
// IsImageHidden marks that the image-and-text-cell tree already exists, so it is built only once.
if (!IsImageHidden)
{
CreateImageAndTextCell();
}
UpdateImages(gs, StyleImagePalette.DropDown);
Style = styleSet[XMenuStyles.MenuSplit];
ButtonElement.Style = styleSet[XMenuStyles.MenuSplitButton];
CheckButton.Style = styleSet[XMenuStyles.MenuSplitDropDown];
// Height is the scaled menu item height plus the style's vertical padding and margins.
Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(gs.ConstSet[StyleConst.MoreMenuItemHeight]);
Height += Style.Padding.Height + Style.Margins.Height;
_dockPanel.Style = styleSet[XCommonStyles.SpreadContents];
_imageCell.Style = styleSet[XMenuStyles.MenuToggleImageCell];
int sz = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
_imageCell.Size = _imageCell.Style.Inflate(sz, sz);
_iconElement.Style = styleSet[IsBorderDrawn ? XMenuStyles.LargeImage : XMenuStyles.SmallImage];
ResetLayout();
_text2Element.Visible = false;
_textCell.Style = styleSet[XMenuStyles.MenuLabelCell];
_textElement.Style = styleSet[XMenuStyles.LabelText];
RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInGroup = true });
_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
_arrowCell.Style = styleSet[XMenuStyles.SubmenuArrowCell];
// Size (-1, -1) is passed for the arrow cell here. The arrow element itself takes the submenu
// glyph size.
_arrowCell.Size = new Size(-1, -1);
_arrowElement.Style = styleSet[XMenuStyles.SubmenuArrowElement];
_arrowElement.Size = gs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
return;
}
if (IsInPanel)
{
if (IsImageHidden) CreateHSplitContents();
UpdateImages(gs, StyleImagePalette.RibbonItem);
_arrowElement.Style = styleSet[XCommonStyles.DropDownArrow];
_arrowElement.Width = _arrowElement.Style.InflateWidth(gs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
UpdateTextImageRelation(styleSet);
// The arrow is made as tall as whichever text line is visible after sizing: the second line in the
// vertical and large layouts, otherwise the first.
if (_text2Element.Visible)
{
_arrowElement.Height = _text2Element.Height;
}
else
{
_arrowElement.Height = _textElement.Height;
}
return;
}
// Only the group panel uses the second text line, so every other host hides it.
_text2Element.Visible = false;
if (IsInMenuOwner)
{
if (IsImageHidden) CreateHSplitContents();
UpdateImages(gs, StyleImagePalette.FormItem);
Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(gs.ConstSet[StyleConst.QatItemHeight]);
// The inline layout uses the toolbar styles. Otherwise the small split styles are paired with QAT
// text and image styles.
if (ShowsInlineLayout)
{
Style = styleSet[XElementStyles.ToolBarSplit];
ButtonElement.Style = styleSet[XElementStyles.ToolBarSplitButton];
CheckButton.Style = styleSet[XElementStyles.ToolBarSplitDropDown];
_textElement.Style = styleSet[XCommonStyles.ConfigText];
_arrowElement.Style = styleSet[XCommonStyles.ToolBarArrow];
_iconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.LargeStaticImage : XCommonStyles.StaticImage];
}
else
{
Style = styleSet[XElementStyles.SmallSplit];
ButtonElement.Style = styleSet[XElementStyles.SmallSplitButton];
CheckButton.Style = styleSet[XElementStyles.SmallSplitDropDown];
_textElement.Style = styleSet[XQatStyles.QatText];
_arrowElement.Style = styleSet[XCommonStyles.DropDownArrow];
_iconElement.Style = styleSet[IsBorderDrawn ? XQatStyles.LargeImage : XQatStyles.SmallImage];
}
RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInToolBar = true });
_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
_arrowElement.Width = _arrowElement.Style.InflateWidth(gs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
_arrowElement.Height = _textElement.Height;
ResetLayout();
}
else if (IsInDropDownOwner && !IsInPanelWrapper && ShowsCompactMenu)
{
// Drop-down owner outside a panel wrapper with compact menu: medium layout at the content-area
// height with a 20-unit icon.
if (IsImageHidden) CreateHSplitContents();
UpdateImages(gs, StyleImagePalette.RibbonItem);
_textElement.Style = styleSet[XCommonStyles.NormalText];
RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInToolBar = true });
Style = styleSet[XElementStyles.MediumSplit];
ButtonElement.Style = styleSet[XElementStyles.MediumSplitButton];
CheckButton.Style = styleSet[XElementStyles.MediumSplitDropDown];
_arrowElement.Style = styleSet[XCommonStyles.DropDownArrow];
Height = ShowsCompactMenu ? styleSet.contentAreaHeight : ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(gs.ConstSet[StyleConst.MediumItemHeight]);
_iconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.LargeNormalImage : XCommonStyles.NormalImage];
_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
_arrowElement.Width = _arrowElement.Style.InflateWidth(gs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
_arrowElement.Height = _textElement.Height;
NotifyOpened();
}
else if (IsInDropDownOwner)
{
if (IsImageHidden) CreateHSplitContents();
// Inside a panel wrapper the config toolbar styles and form palette are used. Otherwise the small
// split styles and ribbon palette are used.
if (IsInPanelWrapper)
{
UpdateImages(gs, StyleImagePalette.FormItem);
_textElement.Style = styleSet[XCommonStyles.ConfigText];
Style = styleSet[XElementStyles.ToolBarSplit];
ButtonElement.Style = styleSet[XElementStyles.ConfigToolBarSplitButton];
CheckButton.Style = styleSet[XElementStyles.ConfigToolBarSplitDropDown];
_arrowElement.Style = styleSet[XCommonStyles.ToolBarArrow];
}
else
{
UpdateImages(gs, StyleImagePalette.RibbonItem);
_textElement.Style = styleSet[XCommonStyles.NormalText];
Style = styleSet[XElementStyles.SmallSplit];
ButtonElement.Style = styleSet[XElementStyles.SmallSplitButton];
CheckButton.Style = styleSet[XElementStyles.SmallSplitDropDown];
_arrowElement.Style = styleSet[XCommonStyles.DropDownArrow];
}
RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInToolBar = true });
Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(gs.ConstSet[StyleConst.SmallItemHeight]);
_iconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.LargeNormalImage : XCommonStyles.NormalImage];
_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
_arrowElement.Width = _arrowElement.Style.InflateWidth(gs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
_arrowElement.Height = _textElement.Height;
ResetLayout();
}
else if (IsInItemList)
{
// Item list: the app large part is built unless it is already present (IsSizeLocked), and icon and
// image cell are sized to 32 units with auto size.
if (!IsSizeLocked)
{
CreateAppLargePart();
}
UpdateImages(gs, StyleImagePalette.DropDown);
_iconElement.SetFlags(C1.Framework.Element.ElementFlags.AutoWidth, true, false);
_iconElement.SetFlags(C1.Framework.Element.ElementFlags.AutoHeight, true, false);
Style = styleSet[XMenuStyles.MenuSplit];
ButtonElement.Style = styleSet[XMenuStyles.MenuSplitButton];
CheckButton.Style = styleSet[XMenuStyles.MenuSplitDropDown];
_dockPanel.Style = styleSet[XCommonStyles.SpreadContents];
_imageCell.Style = styleSet[XMenuStyles.MenuToggleImageCell];
int sz = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
_imageCell.Size = _imageCell.Style.Inflate(sz, sz);
_iconElement.Style = styleSet[IsBorderDrawn ? XMenuStyles.LargeImage : XMenuStyles.SmallImage];
_iconElement.Size = _iconElement.Style.Inflate(sz, sz);
_textCell.Style = styleSet[XMenuStyles.MenuLabelCell];
_textElement.Style = styleSet[XMenuStyles.LabelText];
_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
_arrowCell.Style = styleSet[XMenuStyles.SubmenuArrowCell];
_arrowCell.Size = new Size(-1, -1);
_arrowElement.Style = styleSet[XMenuStyles.SubmenuArrowElement];
_arrowElement.Size = gs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
}
else if (IsLargeInDropDown)
{
// Large entry in a drop-down: the extended tree with a description is built unless already present
// (IsTextWrapped).
if (!IsTextWrapped)
{
CreateAppLargePartExt();
}
UpdateImages(gs, StyleImagePalette.DropDown);
_iconElement.SetFlags(C1.Framework.Element.ElementFlags.AutoWidth, true, false);
_iconElement.SetFlags(C1.Framework.Element.ElementFlags.AutoHeight, true, false);
Style = styleSet[XMenuStyles.MenuSplit];
ButtonElement.Style = styleSet[XMenuStyles.AppSubSplitButton];
CheckButton.Style = styleSet[XMenuStyles.MenuSplitDropDown];
// The paragraph is refilled only when the description string, read from IsFocusable2, changed
// since it was last shown.
if (this.IsFocusable2 != _shownDescription)
{
_descriptionElement.Children.Clear();
_descriptionElement.AddText(this.IsFocusable2);
_shownDescription = this.IsFocusable2;
}
// With no description the caption fills the button area. Otherwise it docks to the top and the
// description fills the rest.
_buttonDockPanel.SetDock(_textCell, string.IsNullOrEmpty(this.IsFocusable2)?DockStyle.Fill:DockStyle.Top);
IRibbonItemLayout menuPane = RibbonItem.Owner as IRibbonItemLayout;
// A menu pane narrower than 100 logical units counts as narrow, and then the item does not stretch
// to its parent's width. Only a ColumnPanel parent triggers the stretch.
var isNarrow = menuPane!= null && menuPane.LargeItemDropDownWidth < ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(100);
if (Parent is C1.Framework.ColumnPanel && !isNarrow)
{
Width = Parent.Width;
}
_dockPanel.Style = styleSet[XCommonStyles.SpreadContents];
_buttonDockPanel.Style = styleSet[XCommonStyles.SpreadContents];
_imageCell.Style = styleSet[XMenuStyles.MenuToggleImageCell];
int sz = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
_imageCell.Size = _imageCell.Style.Inflate(sz, sz);
_iconElement.Style = styleSet[IsBorderDrawn ? XMenuStyles.LargeAppSubImage : XMenuStyles.AppSubImage];
// A color picker keeps a 16-unit icon through ResetLayout. Any other entry uses 32 units through
// NotifyClosed.
if (IsColorPicker)
{
int sz2 = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
_iconElement.Size = _iconElement.Style.Inflate(sz2, sz2);
ResetLayout();
}
else
{
_iconElement.Size = _iconElement.Style.Inflate(sz, sz);
NotifyClosed();
}
_textCell.Style = styleSet[XMenuStyles.LargeLabelCell];
_textElement.Style = styleSet[XMenuStyles.BoldText];
// The caption uses the bold menu text height rather than the normal text height.
_textElement.Height = _textElement.Style.InflateHeight(styleSet.menuBoldHeight);
_descriptionCell.Style = styleSet[XMenuStyles.DescriptionCell];
_descriptionElement.Style = styleSet[XMenuStyles.DescriptionElement];
_arrowCell.Style = styleSet[XMenuStyles.SubmenuArrowCell];
_arrowCell.Size = new Size(-1, -1);
_arrowElement.Style = styleSet[XMenuStyles.SubmenuArrowElement];
_arrowElement.Size = gs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
}
else if (IsInExtraOwner)
{
// Same once-only build of the image-and-text-cell tree as the status bar branch, with menu styles
// and a 16-unit image cell.
if (!IsImageHidden)
{
CreateImageAndTextCell();
}
UpdateImages(gs, StyleImagePalette.DropDown);
Style = styleSet[XMenuStyles.MenuSplit];
ButtonElement.Style = styleSet[XMenuStyles.MenuSplitButton];
CheckButton.Style = styleSet[XMenuStyles.MenuSplitDropDown];
_dockPanel.Style = styleSet[XCommonStyles.SpreadContents];
_imageCell.Style = styleSet[XMenuStyles.MenuToggleImageCell];
int sz = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
_imageCell.Size = _imageCell.Style.Inflate(sz, sz);
_iconElement.Style = styleSet[IsBorderDrawn ? XMenuStyles.LargeImage : XMenuStyles.SmallImage];
ResetLayout();
_textCell.Style = styleSet[XMenuStyles.MenuLabelCell];
_textElement.Style = styleSet[XMenuStyles.LabelText];
RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInMenu = true });
_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
_arrowCell.Style = styleSet[XMenuStyles.SubmenuArrowCell];
_arrowCell.Size = new Size(-1, -1);
_arrowElement.Style = styleSet[XMenuStyles.SubmenuArrowElement];
_arrowElement.Size = gs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
}
else if (IsHostedInQAT)
{
if (IsImageHidden) CreateHSplitContents();
UpdateImages(gs, StyleImagePalette.FormItem);
Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(gs.ConstSet[StyleConst.QatItemHeight]);
Style = styleSet[XElementStyles.SmallSplit];
ButtonElement.Style = styleSet[XElementStyles.SmallSplitButton];
CheckButton.Style = styleSet[XElementStyles.SmallSplitDropDown];
_iconElement.Style = styleSet[IsBorderDrawn ? XQatStyles.LargeImage : XQatStyles.SmallImage];
ResetLayout();
_textElement.Style = styleSet[XQatStyles.QatText];
_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
// The caption shows in the QAT only when there is no custom image.
_textElement.Visible = !HasCustomImage;
_arrowElement.Style = styleSet[XCommonStyles.DropDownArrow];
_arrowElement.Width = _arrowElement.Style.InflateWidth(gs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
_arrowElement.Height = _textElement.Height;
// A tooltip that is empty, or was generated earlier, is rebuilt from the current caption and
// marked as generated.
if (IsDropTarget || ToolTip.Length == 0)
{
ToolTip = DisplayHelpers.RemoveAccelerators(Text);
IsDropTarget = true;
}
}
else if (IsFirstInStatusBar)
{
// IsLabelHidden marks that the vertical tree already exists, so it is built only once.
if (!IsLabelHidden)
{
CreateVSplitContents();
}
UpdateImages(gs, StyleImagePalette.StatusBar);
Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(gs.ConstSet[StyleConst.StatusBarHeight]);
Style = styleSet[XStatusBarStyles.StatusSplit];
ButtonElement.Style = styleSet[XStatusBarStyles.StatusSplitButton];
CheckButton.Style = styleSet[XStatusBarStyles.StatusSplitDropDown];
_iconElement.Style = styleSet[IsBorderDrawn ? XCommonStyles.LargeStatusBarImage : XCommonStyles.StatusBarImage];
_textCell.Style = styleSet[XCommonStyles.SpreadContents];
_bottomCell.Style = styleSet[XCommonStyles.SpreadContents];
var rc = RibbonItem.RibbonControl as StatusBarControl;
// When the status bar shows key tips, the caption uses the hot-key text style.
if (rc != null && rc.KeyTipsVisible)
{
_textElement.Style = styleSet[XCommonStyles.OuterTextWithHotKey];
}
else
{
_textElement.Style = styleSet[XCommonStyles.OuterText];
}
RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2,_textElement));
_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
_arrowElement.Style = styleSet[XCommonStyles.OuterDropDownArrow];
_arrowElement.Width = _arrowElement.Style.InflateWidth(gs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
_arrowElement.Height = _textElement.Height;
ResetLayout();
}
}
public override void Layout(Graphics g)
{
// A pending split is done here, with the real Graphics for measuring, before the base lays out the
// parts.
if (IsPressedState)
{
IsPressedState = false;
DisplayHelpers.SplitTextElements(g, _text, _textElement, _text2Element);
}
if (IsTextWrapped)
{
int width = _descriptionElement.Width;
base.Layout(g);
if (width != 0 && width != _descriptionElement.Width)
{
_descriptionElement.SetDirty();
}
}
else
{
base.Layout(g);
}
}
public override void Render(Graphics g, Rectangle r)
{
// Render repeats the pending-split check, so text changed after the last layout is split before
// drawing.
if (IsPressedState)
{
IsPressedState = false;
DisplayHelpers.SplitTextElements(g, _text, _textElement, _text2Element);
}
base.Render(g, r);
}
public override Rectangle GetTextRect(C1.Framework.XView xView)
{
// An empty rectangle is returned when the first text line is hidden, such as an image-only QAT
// item.
Rectangle rect = Rectangle.Empty;
if (_textElement.Visible)
{
rect = xView.GetBounds(_textElement);
}
return rect;
}
public override C1.Framework.Element GetDropDownSpot()
{
// The arrow element is reported as the point where the drop-down opens.
return _arrowElement;
}
protected override void ProcessHotChanged()
{
// The image cell exists only in the three dock layouts. The flags guard against using it in the
// horizontal or vertical tree.
if (IsSizeLocked || IsTextWrapped || IsImageHidden)
{
_imageCell.IsHot = ButtonElement.IsHot;
}
}
protected override void ProcessPressedChanged()
{
if (IsSizeLocked || IsTextWrapped || IsImageHidden)
{
_imageCell.IsPressed = ButtonElement.IsPressed;
}
}

internal override void UpdateHotState()
{
base.UpdateHotState();
// Every hot change also re-runs the pressed-state sizing pass.
NotifyPressedChanged();
}
internal override void OnClickInternal()
{
// Clicked is raised before the toggle flips, so handlers see the previous Pressed value. The
// sizing pass and NotifyItemClicked follow the flip.
RaiseClicked();
if (IsToggleMode)
{
SplitButton2 ownerItem=RibbonItem as SplitButton2;
if (ownerItem != null)
{
ownerItem.Pressed = !ownerItem.Pressed;
}
}
NotifyPressedChanged();
NotifyItemClicked();
}
internal override void SuspendTooltip()
{
// Hot state is re-read from the actual mouse position, because it may be stale after a tooltip or
// popup.
ButtonElement.IsHot = RibbonHelpers.IsMouseOver(ButtonElement);
base.SuspendTooltip();
NotifyPressedChanged();
}
internal override void EndClose()
{
// After the drop-down closes, the pressed-state pass runs again, followed by GetDaysLeft.
base.EndClose();
NotifyPressedChanged();
GetDaysLeft();
}
internal virtual void NotifyItemClicked()
{
// Only owners of type SplitButton2 act on a click here. Their LaunchLicenseManager is called.
SplitButton2 ownerControlItem = RibbonItem as SplitButton2;
if (ownerControlItem != null)
{
ownerControlItem.LaunchLicenseManager();
}
}
private void UpdateTextImageRelation(XStyleSet styleSet)
{
// Outside a group panel there is nothing to re-size, so the call is ignored.
if (IsInPanel)
{
ApplySizing(GroupSizingMode, styleSet);
}
}
private void ClearSplitContents()
{
// Every container is emptied and all four shape flags are reset. Each Create*Contents method calls
// this first and then sets at most one flag, so the flags always describe the tree just built.
Children.Clear();
ButtonElement.Children.Clear();
CheckButton.Children.Clear();
_bottomCell.Children.Clear();
_textCell?.Children.Clear();
_dockPanel?.Children.Clear();
_buttonDockPanel?.Children.Clear();
_imageCell?.Children.Clear();
_descriptionCell?.Children.Clear();
_arrowCell?.Children.Clear();
IsLabelHidden = false;
IsSizeLocked = false;
IsTextWrapped = false;
IsImageHidden = false;
}
private void CreateHSplitContents()
{
// The horizontal tree sets no flag, so IsSplit is false afterwards. The child order matches the
// indexes used by IsTextOnly.
ClearSplitContents();
CheckButton.Children.Add(_bottomCell);
ButtonElement.Children.Add(_iconElement);
ButtonElement.Children.Add(_textElement);
Children.Add(ButtonElement);
Children.Add(CheckButton);
_bottomCell.Children.Add(_text2Element);
_bottomCell.Children.Add(_arrowElement);
}
private void CreateVSplitContents()
{
ClearSplitContents();
// The text element is wrapped in a new text cell inside the main part, the icon is hidden, and
// IsLabelHidden records this shape.
_textCell = new RowPanel();
Children.Add(ButtonElement);
Children.Add(CheckButton);
CheckButton.Children.Add(_bottomCell);
_textCell.Children.Add(_textElement);
_bottomCell.Children.Add(_text2Element);
_bottomCell.Children.Add(_arrowElement);
ButtonElement.Children.Add(_iconElement);
ButtonElement.Children.Add(_textCell);
_iconElement.Visible = false;
IsLabelHidden = true;
}
private void CreateAppLargePart()
{
ClearSplitContents();
// Fresh containers are created on each build. The drop-down part docks right and the main part
// fills the rest.
_dockPanel = new C1.Framework.DockPanel();
_imageCell = new C1.Framework.RowPanel();
_textCell = new C1.Framework.RowPanel();
_arrowCell = new C1.Framework.RowPanel();
_imageCell.Children.Add(_iconElement);
_textCell.Children.Add(_textElement);
ButtonElement.Children.Add(_imageCell);
ButtonElement.Children.Add(_textCell);
_arrowCell.Children.Add(_arrowElement);
CheckButton.Children.Add(_arrowCell);
Children.Add(_dockPanel);
_dockPanel.AddChild(CheckButton, DockStyle.Right);
_dockPanel.AddChild(ButtonElement, DockStyle.Fill);
_iconElement.Visible = true;
// The image cell starts in the item's pressed state in toggle mode or when toggled, since
// ProcessPressedChanged only updates it on later changes.
if (IsToggleMode || IsToggled)
{
_imageCell.IsPressed = IsPressed;
}
IsSizeLocked = true;
}
private void CreateAppLargePartExt()
{
ClearSplitContents();
// Like the app large part, plus an inner dock panel holding image, caption and description. It
// sets IsTextWrapped, which Layout uses to reflow the description.
_dockPanel = new C1.Framework.DockPanel();
_imageCell = new C1.Framework.RowPanel();
_textCell = new C1.Framework.RowPanel();
_arrowCell = new C1.Framework.RowPanel();
_descriptionCell = new C1.Framework.RowPanel();
_descriptionElement = new C1.Framework.ParagraphElement();
_buttonDockPanel = new C1.Framework.DockPanel();
_imageCell.Children.Add(_iconElement);
_textCell.Children.Add(_textElement);
_descriptionCell.Children.Add(_descriptionElement);
_buttonDockPanel.AddChild(_imageCell, DockStyle.Left);
_buttonDockPanel.AddChild(_textCell, DockStyle.Top);
_buttonDockPanel.AddChild(_descriptionCell, DockStyle.Fill);
ButtonElement.Children.Add(_buttonDockPanel);
_arrowCell.Children.Add(_arrowElement);
CheckButton.Children.Add(_arrowCell);
Children.Add(_dockPanel);
_dockPanel.AddChild(CheckButton, DockStyle.Right);
_dockPanel.AddChild(ButtonElement, DockStyle.Fill);
_iconElement.Visible = true;
if (IsToggleMode || IsToggled)
{
_imageCell.IsPressed = IsPressed;
}
IsTextWrapped = true;
}
private void CreateImageAndTextCell()
{
ClearSplitContents();
// The same tree as CreateAppLargePart. It is recorded with IsImageHidden, which the status bar,
// extra owner and other branches use to recognise it.
_dockPanel = new C1.Framework.DockPanel();
_imageCell = new C1.Framework.RowPanel();
_textCell = new C1.Framework.RowPanel();
_arrowCell = new C1.Framework.RowPanel();
_imageCell.Children.Add(_iconElement);
_textCell.Children.Add(_textElement);
ButtonElement.Children.Add(_imageCell);
ButtonElement.Children.Add(_textCell);
_arrowCell.Children.Add(_arrowElement);
CheckButton.Children.Add(_arrowCell);
Children.Add(_dockPanel);
_dockPanel.AddChild(CheckButton, DockStyle.Right);
_dockPanel.AddChild(ButtonElement, DockStyle.Fill);
_iconElement.Visible = true;
if (IsToggleMode || IsToggled)
{
_imageCell.IsPressed = IsPressed;
}
IsImageHidden = true;
}
}
}
