using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Art;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Views
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
    using GrapeCity.Spreadsheet;

    using Controller = GrapeCity.Win.Views.MVC.Controller;
    // GrapeCity.Spreadsheet (imported above) holds the spreadsheet engine's (154) Color; the list draws with System.Drawing's.
    using Color = System.Drawing.Color;
    using TextEffect = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect;
    using DataDisplayType = GrapeCity.Win.Editors.DataDisplayType;
    /// <summary>
    /// Implements IDisposable so that Dispose can detach the handlers this controller attached and
    /// dispose the tip controls it created.
    /// </summary>
    internal class ListController : Controller, IDisposable
    {
        /// <summary>
        /// Signature used by both tip frames to ask their owning tip to hide when a WM_ACTIVATEAPP
        /// message reports that the application is being deactivated.
        /// </summary>
        internal delegate void Process_WM_ACTIVATEAPP_Hide();
        /// <summary>
        /// Each of these events is raised from the matching override after the base class handler
        /// has run, so subscribers run last in the chain for that notification.
        /// </summary>
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event EventHandler MouseLeave;
        public event MouseEventHandler MouseWheel;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event EventHandler GotFocus;
        public event EventHandler LostFocus;
        public event EventHandler CaptureChanged;

        /// <summary>
        /// True only while a column is being resized by dragging its split area; while set,
        /// OnMouseMove skips item hover, check hover, selection and tips, and reapplies the VSplit
        /// cursor.
        /// </summary>
        bool _isMouseDragingFromSplitArea;
        /// <summary>
        /// Width the captured column had when the resize drag began, kept so
        /// CancelDraggingHeaderAction can restore it; -1 means no width is saved.
        /// </summary>
        private int _originalWidthOfDraggingColumn = -1;
       
        /// <summary>
        /// Set by a mouse down inside the header band and cleared at the end of OnMouseUp; while
        /// set, ShowListItemTip and ShowListItemOverflowTip show nothing.
        /// </summary>
        protected bool _isMouseDragStartFromHeader;
        /// <summary>
        /// Index of the item whose tip was last requested, so repeated moves over the same item do
        /// not show its tip again; -1 means no item.
        /// </summary>
        private int _currentItemTipIndex = -1;
        /// <summary>
        /// The two Closed flags and the two Opened flags are set by the tip event handlers, and
        /// OnMouseMove discards one move message for each flag it finds set, clearing that flag.
        /// </summary>
        protected bool __overflowTipClosed;
        protected bool __toolTipClosed;
        protected bool __toolTipOpened;
        protected bool __overflowTipOpened;
        /// <summary>
        /// Set right after a tip is shown so the next mouse move is discarded; cleared when either
        /// tip closes.
        /// </summary>
        private bool __eatNextMouseMoveMsg;

        /// <summary>
        /// Placement of the overflow caption relative to the clipped text: for a text rectangle of
        /// 60x16 whose view location is (100,20), with no visible header, the caption goes to
        /// (98,19) and is sized 64x18, with padding 2,1,2,1 inside it.
        /// </summary>
        static readonly Point OVERFLOWTIP_OFFSET = new Point(-2, -1);
        static readonly int OVERFLOWTIP_WIDTH_INCREMENT = 4;
        static readonly int OVERFLOWTIP_HEIGHT_INCREMENT = 2;
        static readonly Padding OVERFLOWTIP_PADDING = new System.Windows.Forms.Padding(2, 1, 2, 1);
        /// <summary>
        /// One pixel of padding on every side of the item tip text.
        /// </summary>
        static readonly Padding ITEMTIP_PADDING = new System.Windows.Forms.Padding(1);

        /// <summary>
        /// Horizontal distance between the mouse and the left edge of the right half of the split
        /// area at drag start; OnHeaderMouseMove subtracts it so the column edge keeps the same
        /// distance from the cursor throughout the drag.
        /// </summary>
        private int _mouseHorizontalOffset;
        private DragRollController _dragRollController;
        private CheckController _checkController;
		
        private SubItem _currentOverflowSubItem;
        private ListToolTip _toolTip;
        private ListOverflowTip _overflowTip;
        private TipAssistant _toolTipAssistant;
        private TipAssistant _overflowTipAssistant;

        /// <summary>
        /// The four handlers subscribed here are the ones Dispose removes; this code expects
        /// ListData and its ListSelector to exist whenever a view is given.
        /// </summary>
        public ListController(ListRender listView)
        {
            View = listView;
            if (View != null)
            {
                View.LogicViewPortChanged += View_LogicViewPortChanged;
                View.LogicSizeChanged += View_LogicSizeChanged;
                View.ListData.ListSelector.FocusedItemChanged += ListSelector_FocusedItemChanged;
                View.ListData.ListSelector.NeedScrollToFocusItem += ListSelector_NeedScrollToFocusItem;
            }
        }
       
        // for overrideing.
        protected virtual DragRollController DragRollController
        {
            get
            {
                // Built on first use through the overridable CreateDragRollController;
                // OnOwnerChanged drops the instance so the next access builds a new one for the
                // new owner.
                if (_dragRollController == null)
                {
                    _dragRollController = this.CreateDragRollController();
                }
                return _dragRollController;
            }
        }

        /// <summary>
        /// Returns the specified instance of the DragRollController.
        /// </summary>
        /// <returns>The instance of the DragRollController.</returns>
        protected virtual DragRollController CreateDragRollController()
        { 
            // Builds the list flavour of the drag-roll controller bound to this controller.
            return DragRollController.CreateListDragRollController(this);
        }

        internal virtual CheckController CheckController
        {
            get
            {
                // Created lazily only once a view with ListData exists; until then the getter
                // returns null. The created instance reports item checks to OnItemCheck.
                if (_checkController == null && View != null && View.ListData != null)
                {
                    _checkController = new CheckController(View);
                    _checkController.ItemCheck += OnItemCheck;
                }
                return _checkController;
            }
            set
            {
                // Moves the ItemCheck subscription from the old instance to the new one, so only
                // the current check controller reports to OnItemCheck; assigning the instance
                // already held does nothing.
                if (_checkController != value)
                {
                    if (_checkController != null)
                    {
                        _checkController.ItemCheck -= OnItemCheck;
                    }
                    _checkController = value;
                    if (_checkController != null)
                    {
                        _checkController.ItemCheck += OnItemCheck;
                    }
                }
            }
        }

        /// <summary>
        /// Re-exposes the base Owner as internal without changing how it is stored.
        /// </summary>
        internal new IElement Owner
        {
            get
            {
                return base.Owner;
            }
            set
            {
                base.Owner = value;
            }
        }

        protected override void OnOwnerChanged()
        {
            // The roll handler is removed from the old roller before the controller is dropped,
            // and a new controller is created and subscribed only when there is a new owner, so at
            // most one roller feeds Roller_Roll.
            base.OnOwnerChanged();
            if (_dragRollController != null)
            {
                _dragRollController.Roller.Roll -= Roller_Roll;
                _dragRollController = null;
            }
            if (Owner != null)
            {
                this.DragRollController.Roller.Roll += Roller_Roll;
            }
        }

        /// <summary>
        /// Retrieve the current target view of the ListController.
        /// </summary>
        public new ListRender View
        {
            get
            {
                // The getter casts the base view, so the base view is expected to be a ListRender
                // or null.
                return (ListRender)base.View;
            }
            set
            {
                // Assigns to the base only when the value differs, so setting the same view again
                // does nothing.
                if (base.View != value)
                {
                    base.View = value;
                }
            }
        }

        /// <summary>
        /// Gets an instance of the tooltip control.
        /// </summary>
        protected ListToolTip ToolTip
        {
            get
            {
                // Created on first access with the Owner of that moment; a later owner change does
                // not replace it.
                if (_toolTip == null)
                {
                    _toolTip = new ListToolTip(Owner);
                }
                return _toolTip;
            }
        }

        protected ListOverflowTip OverfolwTip
        {
            get
            {
                // Same lazy creation as ToolTip, with the overflow tip type.
                if (_overflowTip == null)
                {
                    _overflowTip = new ListOverflowTip(Owner);
                }
                return _overflowTip;
            }
        }

        internal TipAssistant ToolTipAssistant
        {
            get
            {
                // Item tips wait 1000 ms before appearing and stay 3000 ms; the Opened and Closed
                // handlers feed the flags that OnMouseMove reads.
                if (_toolTipAssistant == null)
                {
                    _toolTipAssistant = new TipAssistant(Owner, this.ToolTip);
                    _toolTipAssistant.DelayInterval = 1000;
                    _toolTipAssistant.DisplayInterval = 3000;
                    _toolTipAssistant.Tip.Closed += OnToolTipClosed;
                    _toolTipAssistant.Tip.Opened += OnToolTipOpened;
                }
                return _toolTipAssistant;
            }
        }

        internal TipAssistant OverflowTipAssistant
        {
            get
            {
                // Overflow tips wait only 10 ms, so clipped text appears almost at once, and stay
                // 3000 ms.
                if (_overflowTipAssistant == null)
                {
                    _overflowTipAssistant = new TipAssistant(Owner, this.OverfolwTip);
                    _overflowTipAssistant.DelayInterval = 10;
                    _overflowTipAssistant.DisplayInterval = 3000;
                    _overflowTipAssistant.Tip.Closed += OnOverflowTipClosed;
                    _overflowTipAssistant.Tip.Opened += OnOverflowTipOpened;
                }
                return _overflowTipAssistant;
            }
        }

        private void OnOverflowTipClosed(object sender, EventArgs e)
        {
            // Marks the close so OnMouseMove discards the next move, clears the opened flag and
            // any pending discard, then updates the owner container's display.
            this.__overflowTipClosed = true;
            this.__overflowTipOpened = false;
            this.__eatNextMouseMoveMsg = false;

            if (Owner != null)
            {
                Owner.Container.Display.Update();
            }
        }

        private void OnToolTipClosed(object sender, EventArgs e)
        {
            // Same handshake as the overflow tip: one move is discarded after the close and any
            // pending discard from the show is dropped.
            this.__toolTipClosed = true;
            this.__toolTipOpened = false;
            this.__eatNextMouseMoveMsg = false;

            if (Owner != null)
            {
                Owner.Container.Display.Update();
            }
        }

        private void OnToolTipOpened(object sender, EventArgs e)
        {
            // Makes OnMouseMove discard the next move message after the tip appears.
            this.__toolTipOpened = true;
        }

        private void OnOverflowTipOpened(object sender, EventArgs e)
        {
            this.__overflowTipOpened = true;
        }
        
        private void HideToolTips()
        {
            // Each call returns without effect when its kind of tip is switched off in ListData.
            this.HideItemTip();
            this.HideOverflowTip();            
        }

        private void HideItemTip()
        {
            // With item tips switched off nothing is reset, including _currentItemTipIndex.
            if (View == null || !View.ListData.ShowItemTip)
            {
                return;
            }
            // Forgetting the index lets the same item show its tip again the next time the mouse
            // reaches it.
            _currentItemTipIndex = -1;
            if (ToolTipAssistant.TipState != TipState.Hide)
            {
                ToolTipAssistant.Hide();
            }
        }

        private void HideOverflowTip()
        {
            if (View == null || !View.ListData.ShowOverflowTip)
            {
                return;
            }
            _currentOverflowSubItem = null;
            if (OverflowTipAssistant.TipState != TipState.Hide)
            {
                OverflowTipAssistant.Hide();
            }
        }

        private void ShowListItemTip(int itemIndex)
        {
            ListData listData = this.View.ListData;

            // Nothing happens when item tips are off, when this item already had its tip
            // requested, or when a drag started in the header.
            if (!listData.ShowItemTip || _currentItemTipIndex == itemIndex || _isMouseDragStartFromHeader)
            {
                return;
            }

            ListItem focusedItem = this.View.ListData.Items.GetExistedListItem(itemIndex);

            // The index is recorded before the text is known, so an item with no tip text is not
            // retried until the mouse moves to another item and back.
            _currentItemTipIndex = itemIndex;

            // Text is chosen in this order: the item's own ToolTipText; if that is empty and
            // DescriptionFormat is empty, the value of the subitem at DescriptionSubItemIndex;
            // otherwise the formatted description. For example, empty ToolTipText, empty format,
            // DescriptionSubItemIndex 1 and subitem values "A" and 42 give the tip "42".
            string text = focusedItem.ToolTipText;

            if (string.IsNullOrEmpty(text))
            {
                if (string.IsNullOrEmpty(this.View.ListData.DescriptionFormat))
                {
                    int index = this.View.ListData.DescriptionSubItemIndex;

                    // An index of -1, or one past the last subitem, leaves the text as it was.
                    if (index != -1 && index < focusedItem.SubItems.Count)
                    {
                        object obj = focusedItem.SubItems[index].Value;
                        text = (obj == null) ? string.Empty : obj.ToString();
                    }
                }
                else
                {
                    text = ComboBaseElement.GetCustomizedText(focusedItem, this.View.ListData.DescriptionFormatNodeList);
                }
            }
            // Line breaks and tabs are removed so the tip shows the description as one unbroken
            // run of text.
            text = text.Replace(Environment.NewLine,string.Empty);
            text=text.Replace("\t", String.Empty);
            if (text.Length > 0)
            {
                ToolTipContentView o = new ToolTipContentView();
                o.Text = text;
                o.AutoSize = true;
                o.Padding = ITEMTIP_PADDING;
                o.BackColor = System.Drawing.Color.Transparent;
                o.ForeColor = System.Drawing.SystemColors.InfoText;

                // The closed flag is cleared before showing so an earlier close does not swallow a
                // move, and the discard flag is set after Show so the move that follows this tip
                // is dropped instead.
                this.__toolTipClosed = false;

                this.ToolTipAssistant.Show(o);
                this.__eatNextMouseMoveMsg = true;
            }
            else
            {
                // An empty description hides any tip still showing from a previous item.
                this.ToolTipAssistant.Hide();
            }
        }

        private void ShowListItemOverflowTip(int itemIndex, Point mousePoint)
        {
            ListData listData = this.View.ListData;
            ListHeaderPane listHeaderPane = listData.ListHeaderPane;
            // Hides any overflow tip when overflow tips are off, the index is outside the item
            // collection, or a drag started in the header.
            if (!this.View.ListData.ShowOverflowTip || !ListHelper.CheckIfIndexValid(itemIndex, (System.Collections.ICollection)this.View.ListData.Items) || _isMouseDragStartFromHeader)
            {
                HideOverflowTip();
                return;
            }

            ListItem item = this.View.ListData.Items[itemIndex];

            SubItem subItem = GetTargetSubItemForOverflowTip(item, mousePoint);

            // No subitem under the mouse, or an image subitem, means there is no text that can
            // overflow.
            if (subItem == null || subItem.DisplayType == DataDisplayType.Image)
            {
                HideOverflowTip();
                return;
            }

            // The cell bounds, the full text rectangle and the view port are intersected; the
            // result is the part of the text that is actually visible.
            Rectangle rect = GetSubItemAdjustedBounds(subItem);

            Rectangle textRect = GetSubItemTextRectangle(subItem);

            Rectangle rectWithinView = Rectangle.Intersect(Rectangle.Intersect(this.View.ViewPort, rect), textRect);

            // The tip is shown only when the mouse is over the visible part and that part is
            // smaller than the full text. For example, text 120 px wide starting at the left of an
            // 80 px cell leaves an 80 px intersection, which differs from the text rectangle, so a
            // tip appears; 50 px of text gives an intersection equal to the text rectangle and the
            // tip is hidden. An empty text rectangle never contains the mouse, so it always hides
            // the tip.
            bool isTextInvisible = rectWithinView.Contains(mousePoint) && rectWithinView != textRect;
            if (isTextInvisible)
            {
                // The same subitem already has its tip, so the existing tip is left as it is.
                if (subItem == _currentOverflowSubItem)
                {
                    return;
                }
                _currentOverflowSubItem = subItem;

                // A null or empty value hides the tip; the subitem stays recorded, so it is not
                // retried while the mouse stays on it.
                string ovTxt = (subItem.Value != null) ? subItem.Value.ToString() : string.Empty;
                if (ovTxt.Length == 0)
                {
                    this.OverflowTipAssistant.Hide();
                    return;
                }
                // Tabs and CR-LF pairs are removed before the text is shown.
                ovTxt = ovTxt.Replace("\t", "");
                ovTxt = ovTxt.Replace("\r\n", "");

                // The text rectangle is in logical view coordinates and is converted to view
                // coordinates; when the header pane is visible the location is moved down by its
                // display height.
                Point overflowLocation = this.View.LogicViewToView(textRect.Location);
                
                if (listHeaderPane.Visible)
                {
                    overflowLocation.Offset(0, listHeaderPane.GetDisplayHeight());
                }

                // The caption takes the item font and the subitem alignment and is sized from the
                // text rectangle plus the increments above, so its text lines up with the clipped
                // text beneath it.
                ListController.Caption o = new ListController.Caption();
                o.Text = ovTxt;
                overflowLocation.Offset(OVERFLOWTIP_OFFSET);
                o.Location = overflowLocation;
                o.Width = textRect.Width + OVERFLOWTIP_WIDTH_INCREMENT;
                o.Height = textRect.Height + OVERFLOWTIP_HEIGHT_INCREMENT;
                o.TextAlignment = subItem.ContentAlignment;
                o.Padding = OVERFLOWTIP_PADDING;
                o.BackColor = System.Drawing.Color.Transparent;
                o.ForeColor = System.Drawing.SystemColors.InfoText;
                o.Font = item.Font;
                // Same closed-flag and discard-flag handshake as the item tip.
                this.__overflowTipClosed = false;
                this.OverflowTipAssistant.Show(o);
                this.__eatNextMouseMoveMsg = true;
            }
            else
            {
                HideOverflowTip();
            }
        }

        private SubItem GetTargetSubItemForOverflowTip(ListItem item, Point mousePoint)
        {
            SubItem subItem = null;
            // With no columns, the first subitem is the only target, whatever the mouse position;
            // the point is in logical view coordinates, as passed from OnMouseMoveToolTip.
            if (this.View.ListData.Columns.Count == 0 && item.SubItems.Count > 0)
            {
                subItem = item.SubItems[0];
            }
            else
            {
                // A LeftColumnIndex outside the subitem range gives no target; otherwise the scan
                // starts there and returns the first subitem of a visible column whose bounds
                // contain the point.
                int startVisibleColumn = this.View.LeftColumnIndex;
                if (startVisibleColumn < 0 || startVisibleColumn >= item.SubItems.Count)
                {
                    subItem = null;
                }
                else
                {
                    for (int i = startVisibleColumn; i < item.SubItems.Count; i++)
                    {
                        SubItem si = item.SubItems[i];

                        ListColumn lc = si.OwnerColumn;
                        if (lc != null && lc.Visible)
                        {
                            if (si.Bounds.Contains(mousePoint))
                            {
                                subItem = si;
                                break;
                            }
                        }
                    }
                }
            }
            return subItem;
        }

        private Rectangle GetSubItemAdjustedBounds(SubItem subItem)
        {
            Rectangle rect = Rectangle.Empty;
            bool moveFirstString = false;
            // With no columns the cell is the item's row stretched to the view port width; with
            // columns it is the subitem's own bounds.
            bool suppositionalColumn = this.View.ListData.Columns.Count == 0;
            if (suppositionalColumn)
            {
                Rectangle itemRect = subItem.OwnerListItem.Bounds;
                rect = new Rectangle(itemRect.Left, itemRect.Top, this.View.ViewPort.Width, itemRect.Height);

                moveFirstString = true;
            }
            else
            {
                rect = subItem.Bounds;
                // Only the subitem of the first display column, or the single text when there are
                // no columns, carries the indent prefix.
                moveFirstString = subItem.OwnerColumn == this.View.ListData.FirstDisplayColumn;
            }

            // The prefix width for the item's indent is cut from the left. For example, bounds x=0
            // width 100 with a prefix of 20 become x=20 width 80.
            if (moveFirstString)
            {
                int l = this.View.ListData.GetItemPrefixWidth(subItem.OwnerListItem.Indent);
                rect.Offset(l, 0);
                rect.Width -= l;
            }
            // Subitem padding is applied only when columns exist; continuing the example, padding
            // 2 on the left and 2 on the right gives x=22 width 76.
            if (!suppositionalColumn)
            {
                int left = rect.Location.X + subItem.Padding.Left;
                int top = rect.Location.Y + subItem.Padding.Top;
                int width = rect.Width - subItem.Padding.Horizontal;
                int height = rect.Height - subItem.Padding.Vertical;
                rect = new Rectangle(left, top, width, height);
            }
            return rect;
        }

        private Rectangle GetSubItemTextRectangle(SubItem subItem)
        {
            Rectangle textRect = Rectangle.Empty;

            object obj = subItem.Value;
            String content = (obj == null) ? string.Empty : obj.ToString();
            // With no columns the text is measured as one line without ellipsis, placed after the
            // indent prefix and centred vertically using the font's pixel height; with columns the
            // subitem supplies its own text rectangle.
            if (this.View.ListData.Columns.Count == 0)
            {
                content = content.Replace("\t","");
                content = content.Replace(Environment.NewLine, string.Empty);
                TextFormat format1 = new TextFormat
                {
                    AutoEllipsis = false,
                    Multiline = false,
                    WordWrap = false,
                    HotkeyPrefix = HotkeyPrefix.None,
                    CompatibleRendering = false
                };
                Size textSize = TextRender.Measure(content, subItem.OwnerListItem.Font, format1);
                Rectangle itemRect = subItem.OwnerListItem.Bounds;

                textRect = new Rectangle(itemRect.Left, itemRect.Top, textSize.Width, textSize.Height);

                int left = this.View.ListData.GetItemPrefixWidth(subItem.OwnerListItem.Indent);

                //centered vertically to solve height issue
                int top = (itemRect.Height - (new MeasuredFontHeightCache(subItem.OwnerListItem.Font).FontHeightInPixel)) / 2;

                textRect.Offset(left + 2, top);//+2 is for border width,Padding
            }
            else
            {
                textRect = subItem.GetTextRect();
            }
            // A rectangle with no width or no height becomes Empty, which makes the visibility
            // test in ShowListItemOverflowTip hide the tip.
            if (textRect.Height <= 0 || textRect.Width <= 0)
            {
                textRect = Rectangle.Empty;
            }
            return textRect;
        }

        private void CancelDraggingHeaderAction()
        {
            if (!this.View.ListData.ListHeaderPane.IsResizing)
            {
                // Mouse has not begun dragging yet
                return;
            }

            // Ends the drag, then restores the saved width and header state, then releases the
            // captured column, and finally resets the cursors.
            _isMouseDragingFromSplitArea = false;

            this.View.ListData.ListHeaderPane.IsResizing = false;
            ListColumn capturedColumn = this.View.ListData.ListHeaderPane.CapturedColumn;
            // The width is restored only when a start width was saved, and the sentinel goes back
            // to -1 so the same width cannot be restored twice.
            if (capturedColumn != null && _originalWidthOfDraggingColumn != -1)
            {
                capturedColumn.Width = _originalWidthOfDraggingColumn;
                _originalWidthOfDraggingColumn = -1;
                capturedColumn.Header.State = HeaderState.Normal;

                View.ListData.ListHeaderPane.CapturedColumn = null;
            }
            // Both the global cursor and the container's mouse cursor are reset, the same pair
            // that is set to VSplit while dragging.
            Cursor.Current = Cursors.Default;
            IElementContainer container = this.Owner.Container;
            container.Mouse.Cursor = Cursors.Default;
        }
        #region event

        private void Roller_Roll(object sender, RollEventArgs e)
        {
            // Nothing happens for zero steps, an empty item list or an unfocused list.
            if (e.VerticalRollSteps == 0 || this.View.ListData == null || this.View.ListData.Items.Count == 0)
            {
                return;
            }

            if (!View.ListData.Focused)
            {
                return;
            }

            //SPREADNET-3397 mouse wheel behave roll
            int roll = -1;

            Rectangle viewport = this.View.ViewPort;
            ListItemCollection listItems = this.View.ListData.Items;
            int count = listItems.Count;
            int curIndex = this.View.ListData.ListSelector.CurrentIndex;
            // Scrolling down walks forward from the current index, or from 0 when there is none,
            // keeping the last visible and enabled item and stopping at the first such item whose
            // Top is below the view port bottom. For example, from item 3 with a view port bottom
            // of 100 and 20 px items starting at 0, item 5 at Top 100 is not past the bottom, so
            // the walk stops at item 6 at Top 120.
            if (e.VerticalRollSteps > 0) // scroll down
            {
                    roll = curIndex < 0 ? 0 : curIndex;
                for (int i = roll; i < count; i++)
                {
                    ListItem item = listItems[i];
                    if (item.ActualVisible && item.Enabled)
                    {
                        curIndex = i;
                        if (item.Top > viewport.Bottom)
                        {
                            break;
                        }
                    }
                }
            }
            else // (e.VertialRollSteps < 0), scroll up
            {
                // Scrolling up walks backward in the same way and stops at the first visible,
                // enabled item above the view port top; with no current index (-1) the loop does
                // not run and -1 is passed on.
                roll = curIndex;
                for (int i = roll; i >= 0; i--)
                {
                    ListItem item = listItems[i];
                    if (item.ActualVisible && item.Enabled)
                    {
                        curIndex = i;
                        if (item.Top < viewport.Top)
                        {
                            break;
                        }
                    }
                }
            }
            // The chosen index becomes the selector's mouse-hover target.
            this.View.ListData.ListSelector.MouseMoveTo(curIndex);
        }

        /// <summary>
        /// Fires when the check state of an item is changed.
        /// </summary>
        private void OnItemCheck(object sender, ItemCheckEventArgs e)
        {
        }

        private void ListSelector_NeedScrollToFocusItem(object sender, EventArgs e)
        {
            if (this.View != null)
            {
                // Scrolls only when the focused item is found in the collection.
                int focusedItemIndex = this.View.ListData.Items.IndexOf(this.View.ListData.ListSelector.FocusedItem);
                if (focusedItemIndex != -1)
                {
                    this.View.ScrollToItem(focusedItemIndex);
                }
            }
        }

        private void ListSelector_FocusedItemChanged(object sender, EventArgs e)
        {
            if (this.View != null)
            {
                // Scrolls to the selector's current index whenever the focused item changes.
                this.View.ScrollToItem(this.View.ListData.ListSelector.CurrentIndex);
            }
        }
        
        #region Event
        private void View_LogicSizeChanged(object sender, EventArgs e)
        {
            if (this.View.Visible)
            {
                Point mousePointInScreenCoords = System.Windows.Forms.Control.MousePosition;
                Point mousePointInClientCoords = this.View.ScreenToView(mousePointInScreenCoords);
            }
        }
        private void View_LogicViewPortChanged(object sender, EventArgs e)
        {
            // When the view port changes while the view is visible, tips are re-evaluated for the
            // item now under the unmoved cursor, unless another element holds mouse capture with
            // the left button down.
            if (this.View.Visible)
            {
                IElement capturedElement = Owner.Container.Mouse.CapturedElement;
                if (Owner.Container.Mouse.Capture && (System.Windows.Forms.Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left && capturedElement != Owner)
                {
                    return;
                }

                Point mousePointInScreenCoords = System.Windows.Forms.Control.MousePosition;
                Point mousePointInClientCoords = this.View.ScreenToView(mousePointInScreenCoords);
                // The mouse position goes through the same chain as in OnMouseMove: screen to
                // view, view to view port, view port to logical view.
                Point viewportLocation = this.View.ViewToViewPort(mousePointInClientCoords);

                int index = this.View.PointToItem(this.View.ViewPortToLogicView(viewportLocation));
                OnMouseMoveToolTip(new MouseEventArgs(System.Windows.Forms.Control.MouseButtons, 0, mousePointInClientCoords.X, mousePointInClientCoords.Y, 0), index);
            }
        }
        #endregion

        #region Override Event raiser
        protected override void OnGotFocus(INotifyObject module, EventArgs e)
        {
            base.OnGotFocus(module, e);

            // Raised after the base handler.
            if (this.GotFocus != null)
            {
                this.GotFocus(this, e);
            }
        }

        protected override void OnLostFocus(INotifyObject module, EventArgs e)
        {
            base.OnLostFocus(module, e);

            if (this.LostFocus != null)
            {
                this.LostFocus(this, e);
            }

            // Losing focus also releases any mouse capture held by the owner's container.
            IElement element = this.Owner;
            if (element.Container.Mouse.Capture)
            {
                element.Container.Mouse.Capture = false;
            }
        }

        protected override void OnMouseWheel(INotifyObject module, MouseEventArgs e)
        {
            base.OnMouseWheel(module, e);
            // The wheel first moves the hover target to the item under the cursor, then
            // subscribers are told.
            this.OnMouseWheelSelection(e);

            if (this.MouseWheel != null)
            {
                this.MouseWheel(this, e);
            }
        }

        protected override void OnMouseClick(INotifyObject module, MouseEventArgs e)
        {
            base.OnMouseClick(module, e);
        }

        protected override void OnMouseDown(INotifyObject module, MouseEventArgs e)
        {
            // A press inside the header band, measured from the view origin with the view's width
            // and the header's display height, marks the drag as starting in the header, which
            // suppresses tips until mouse up.
            if (this.View != null && this.View.ListData != null && this.View.ListData.ListHeaderPane != null && this.View.ListData.ListHeaderPane.Visible)
            {
                Point pt = e.Location;
                Rectangle headerRect = new Rectangle(Point.Empty, new Size(View.Size.Width, this.View.ListData.ListHeaderPane.GetDisplayHeight()));
                if (headerRect.Contains(pt))
                {
                    _isMouseDragStartFromHeader = true;
                }
            }

            if (this.View.ListData.ListHeaderPane.Visible)
            {
                this.OnHeaderMouseDown(e);
            }

            // Selection runs after header handling and before the base handler and the MouseDown
            // event.
            this.OnMouseDownSelection(e);

            base.OnMouseDown(module, e);
            if (this.MouseDown != null)
            {
                this.MouseDown(this, e);
            }
        }

        protected virtual void OnHeaderMouseDown(MouseEventArgs e)
        {
            // Header handling runs in two passes: the first sets the VSplit cursor for any button
            // over a resizable column's split area, and the second, for the left button only,
            // starts a resize, an auto-fit or a header press.
            Point pt = e.Location;
            Point locHeader = this.View.ListData.ListHeaderPane.Bounds.Location;
            Size sizeHeader = this.View.ListData.ListHeaderPane.Bounds.Size;
            int headerWidth = this.View.ViewPort.Width;

            Rectangle rectHeader = new Rectangle(locHeader, new Size(headerWidth, sizeHeader.Height));
            ListHeaderPane headerPane = this.View.ListData.ListHeaderPane;
            ListColumnCollection columns = this.View.ListData.Columns;
            ListHeader header = null;

            if (headerPane.Visible)
            {
                if (rectHeader.Contains(pt))
                {
                    // SPREADNET-199
                    // Change cursor shape in resize area.
                    for (int i = 0; i < columns.Count; i++)
                    {
                        header = columns[i].Header;
                        if (columns[i].Visible && header.AllowResize)
                        {
                            if (header.SplitArea.Contains(pt))
                            {
                                Cursor.Current = Cursors.VSplit;
                                this.Owner.Container.Mouse.Cursor = Cursors.VSplit;
                                break;
                            }
                        }
                    }
                }
            }

            // The captured column is chosen only for a left press inside the header rectangle.
            if (this.View.ListData.ListHeaderPane.Visible && rectHeader.Contains(pt) && e.Button == MouseButtons.Left)
            {
                Rectangle splitRect = Rectangle.Empty;
                Rectangle colTitleRect = Rectangle.Empty;
                // Cleared first so a press that hits no split area leaves no resize in progress.
                this.View.ListData.ListHeaderPane.IsResizing = false;
                bool findFlag = false;
                // Columns are scanned from last to first, and once one column has taken the press,
                // findFlag makes the scan ignore the rest.
                for (int i = this.View.ListData.Columns.Count - 1; i >= 0; i--)
                {
                    ListColumn col = this.View.ListData.Columns[i];
                    if (col.Visible)
                    {
                        if (!findFlag)
                        {
                            // Check whether the mouse is over inside the column's header or not
                            splitRect = col.Header.SplitArea;
                            splitRect.Offset(-this.View.ViewPort.X, 0);

                            colTitleRect = col.Header.Bounds;
                            colTitleRect.Offset(-this.View.ViewPort.X, 0);

                            // The split area is split into halves. For example, a split area 8 px
                            // wide at x=96, after the view port shift, gives an active half
                            // 96..100 and a next half 100..104; the active half counts only when
                            // the column is wider than 0.
                            Rectangle activeSplitRect = new Rectangle(splitRect.Location, new Size(splitRect.Width / 2, splitRect.Height));
                            Rectangle nextSplitRect = new Rectangle(activeSplitRect.Right, activeSplitRect.Top, splitRect.Width / 2, splitRect.Height);

                            // SPREADNET-1177
                            // Check resizable state here
                            if (col.Header.AllowResize)
                            {
                                // Check whether the mouse is in the display area of resizing cursor  
                                if (nextSplitRect.Contains(pt) || ((col.Width > 0) && activeSplitRect.Contains(pt)))
                                {
                                    // A single click starts a resize of this column, saving its
                                    // width and the mouse offset into the next half (pt.X - 100 in
                                    // the example above).
                                    if (e.Clicks == 1) // SPREADNET-425 Resizing on Mouse down
                                    {
                                        this.View.ListData.ListHeaderPane.CapturedColumn = col;
                                        this.View.ListData.ListHeaderPane.IsResizing = true;
                                        _mouseHorizontalOffset = pt.X - nextSplitRect.Left;
                                        _isMouseDragingFromSplitArea = true;
                                        this._originalWidthOfDraggingColumn = col.Width;
                                    }
                                    // A double click on the split area switches the column to
                                    // automatic width instead.
                                    if (e.Clicks == 2) // SPREADNET-425 AutoFix on Double clicking    
                                    {
                                        col.AutoWidth = true;
                                    }
                                    findFlag = true;
                                    continue;
                                }
                            }


                            // Nearest visible column to the left, found through
                            // GetLastVisibleColumn, whose split area may overlap this column's
                            // title.
                            ListColumn lastVisibleColumn = GetLastVisibleColumn(i, this.View.ListData.Columns);
                            Rectangle splitRectOfNextColumnBefore = Rectangle.Empty;
                            //Case where there is a visible Previous Column 
                            if (i != 0 && lastVisibleColumn != null) // Do not provide resizing inside the range of column header for the column at the left end or when the previous column is hidden
                            {
                                splitRectOfNextColumnBefore = lastVisibleColumn.Header.SplitArea;
                                splitRectOfNextColumnBefore.Offset(-this.View.ViewPort.X, 0);
                            }

                            // Check whether the mouse is over inside the column's header or not
                            if (colTitleRect.Contains(pt))
                            {
                                // #.Expand column range pressed
                                // #.The column shown at the last of the display and without AllowResize[T] case (Resizeable = true)
                                if ((lastVisibleColumn != null && !lastVisibleColumn.Header.AllowResize) || (i == 0 || ((!splitRectOfNextColumnBefore.Contains(pt)) && (lastVisibleColumn == null || lastVisibleColumn.Header.AllowResize))))
                                {
                                    // Only clickable headers show the pressed state, but any
                                    // column that takes the press becomes the captured column used
                                    // by move and mouse up.
                                    if (col.Header.Clickable)
                                    {
                                        col.Header.State = HeaderState.Pressed;
                                    }
                                    this.View.ListData.ListHeaderPane.CapturedColumn = col;
                                    findFlag = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        protected virtual void OnMouseMoveToolTip(MouseEventArgs e, int itemIndex)
        {
            // Finds the WinForms control hosting the owner; for a frame container with a parent,
            // the parent's container is used instead.
            if (this.View == null ||this.View.ListData == null)
            {
                return;
            }
            System.Windows.Forms.Control c = this.Owner.Container as System.Windows.Forms.Control;
            if (this.Owner.Container is FrameElementContainer
                && this.Owner.Container.Parent != null)
            {
                c = this.Owner.Container.Parent.Container as System.Windows.Forms.Control;
            }
            // Without a created window handle there is no form to check, so tips are left as they
            // are.
            if (c == null || !c.IsHandleCreated)
            {
                return;
            }

            Form form = c.FindForm();

            // Tips are shown only when the hosting form is the active form or the active MDI child
            // of the active form; otherwise both tips are hidden.
            if (form == null || Form.ActiveForm != form)
            {
                if (Form.ActiveForm == null || Form.ActiveForm.ActiveMdiChild != form)
                {
                    this.HideToolTips();
                    return;
                }
            }

            // Points outside WorkArea, or over no item (-1), hide both tips.
            if (!this.View.WorkArea.Contains(e.Location))
            {
                this.HideToolTips();
                return;
            }

            if (itemIndex == -1)
            {
                this.HideToolTips();
                return;
            }

            // The item tip gets the index, and the overflow tip also gets the point converted to
            // logical view coordinates, which is the space its hit tests use.
            this.ShowListItemTip(itemIndex);
            this.ShowListItemOverflowTip(itemIndex, this.View.ViewPortToLogicView(this.View.ViewToViewPort(e.Location)));
        }

        protected override void OnMouseLeave(INotifyObject module, EventArgs e)
        {
            // Leaving the control returns every header to Normal and hides both tips before the
            // check controller, the base handler and the MouseLeave event are told.
            if (View != null && this.View.ListData != null)
            {
                if (View.ListData.ListHeaderPane.Visible)
                {
                    foreach (ListColumn col in View.ListData.Columns)
                    {
                        col.Header.State = HeaderState.Normal;
                    }
                }

                this.HideToolTips();
            }
            this.CheckController.OnMouseLeave(e);
            base.OnMouseLeave(module, e);
            if (this.MouseLeave != null)
            {
                this.MouseLeave(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseMove(INotifyObject module, MouseEventArgs e)
        {
            #region modify to eat strange mosemove message, it would make closed tooltip pop up again
            // Each flag swallows exactly one move message and returns before any header,
            // selection, tip, base or event handling; when several flags are set, each consumes
            // its own message, so more than one move can be dropped in a row.
            if (this.__overflowTipClosed)
            {
                this.__overflowTipClosed = false;
                return;
            }

            if (this.__toolTipClosed)
            {
                this.__toolTipClosed = false;
                return;
            }

            if (this.__overflowTipOpened)
            {
                this.__overflowTipOpened = false;
                return;
            }

            if (this.__toolTipOpened)
            {
                this.__toolTipOpened = false;
                return;
            }

            if (this.__eatNextMouseMoveMsg)
            {
                this.__eatNextMouseMoveMsg = false;
                return;
            }

            #endregion

            // Header hover and resizing run first, so a move that resizes a column skips item
            // handling.
            if (View.ListData.ListHeaderPane.Visible)
            {
                OnHeaderMouseMove(e);
            }
            // Item hit testing uses logical view coordinates; check hover runs only when
            // checkboxes are shown, followed by hover selection and tips.
            if (!_isMouseDragingFromSplitArea)
            {
                Point locationMouseInLogicView = View.ViewToViewPort(e.Location);
                locationMouseInLogicView = View.ViewPortToLogicView(locationMouseInLogicView);
                int itemIndex = View.PointToItem(locationMouseInLogicView);
                if (View.ListData.ShowCheckBox)
                {
                    this.CheckController.MouseMoveHover(e, itemIndex);
                }
                this.OnMouseMoveSelection(e, itemIndex);
                OnMouseMoveToolTip(e, itemIndex);
            }
            base.OnMouseMove(module, e);
            if (this.MouseMove != null)
            {
                this.MouseMove(this, e);
            }
            // During a split drag the VSplit cursor is applied again after the base handler and
            // MouseMove subscribers have run.
            if (_isMouseDragingFromSplitArea)
            {
                Cursor.Current = Cursors.VSplit;
                IElementContainer container = this.Owner.Container;
                container.Mouse.Cursor = Cursors.VSplit;
            }
        }

        private ListColumn GetLastVisibleColumn(int index, ListColumnCollection columns)
        {
            // Returns the nearest visible column to the left of index, skipping columns that
            // cannot be resized and have a header width of 0. For example, from index 3 with
            // column 2 hidden, column 1 not resizable and 0 wide, and column 0 visible, the result
            // is column 0; index 0 gives null.
            --index;
            if (index >= 0)
            {
                for (int i = index; i >= 0; i--)
                {
                    ListColumn col = columns[i];
                    if ((col.Header.AllowResize == false) && (col.Header.Bounds.Width <= 0))
                    {
                        continue;
                    }
                    if (col.Visible)
                    {
                        return col;
                    }
                }
            }
            return null;
        }

        protected virtual void OnHeaderMouseMove(MouseEventArgs e)
        {
            // findFlag starts true while resizing, which keeps the cursor from being reset at the
            // end of the move.
            bool findFlag = this.View.ListData.ListHeaderPane.IsResizing;
            bool moveFlag = false;
            Point point = e.Location;
            Rectangle splitRect = Rectangle.Empty;
            Rectangle titleRect = Rectangle.Empty;
            ListColumnCollection columns = this.View.ListData.Columns;

            // Changing column width with the mouse when resizing
            if (this.View.ListData.ListHeaderPane.IsResizing)
            {
                ListColumn column = this.View.ListData.ListHeaderPane.CapturedColumn;
                // The new right edge is the mouse X minus the saved offset; the width changes by
                // its distance from the title's right edge in view coordinates. For example, a
                // title right of 150, an offset of 2 and the mouse at 162 widen the column by 10.
                int mouseScreenX = point.X - _mouseHorizontalOffset; // Arriving x coordinate in absolute
                titleRect = column.Header.Bounds;

                titleRect.Offset(-this.View.ViewPort.X, 0);

                int width = mouseScreenX - titleRect.Right;
                if (width > 0)
                {
                    column.Width = column.Width + width;
                }
                else
                {
                    // Shrinking is clamped at 0, so a drag far to the left leaves a zero-width
                    // column rather than a negative one.
                    int finalWidth = column.Width;                    
                    finalWidth = finalWidth + width; 
                    column.Width = finalWidth > 0 ? finalWidth : 0;
                }

                // Any real width change switches off automatic width, so the dragged width is
                // kept.
                if (width != 0 && column.AutoWidth)
                {
                    column.AutoWidth = false;
                }
            }

            // Hover pass: the first visible column whose split area or title contains the point
            // takes the hover state, and moveFlag makes every later visible column Normal.
            for (int i = 0; i < columns.Count; i++)
            {
                ListColumn column = columns[i];
                splitRect = Rectangle.Empty;
                titleRect = Rectangle.Empty;
                if (column.Visible)
                {
                    if (!moveFlag)
                    {
                        // Change cursor shape when mouse is in the display area for resize cursor
                        splitRect = column.Header.SplitArea;
                        splitRect.Offset(-this.View.ViewPort.X, 0);
                        //SPREADNET-1949 spreadsheet header column cannot auto expand
                        if ((splitRect.Contains(point)) && column.Header.AllowResize)
                        {
                            // The split hover state and VSplit cursor apply to the column being
                            // resized, or to any resizable column when the left button is up; a
                            // split area under a held button for another column only blocks later
                            // columns.
                            if ((this.View.ListData.ListHeaderPane.IsResizing && this.View.ListData.ListHeaderPane.CapturedColumn == column) || (System.Windows.Forms.Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left)
                            {
                                findFlag = true;
                                Cursor.Current = Cursors.VSplit;
                                IElementContainer container = this.Owner.Container;
                                container.Mouse.Cursor = Cursors.VSplit;
                                column.Header.State = HeaderState.MouseHoverSpliter;
                            }
                            moveFlag = true;
                        }
                        else
                        {
                            titleRect = column.Header.Bounds;
                            titleRect.Offset(-this.View.ViewPort.X, 0);
                            if (titleRect.Contains(point))
                            {
                                // Pressed is kept only for the column captured by the mouse down,
                                // with the left button still held, no resize running and a
                                // clickable header; otherwise the title shows hover.
                                if (!this.View.ListData.ListHeaderPane.IsResizing && column == this.View.ListData.ListHeaderPane.CapturedColumn && (System.Windows.Forms.Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left && column.Header.Clickable)
                                {
                                    column.Header.State = HeaderState.Pressed;
                                    moveFlag = true;
                                }
                                else
                                {
                                    column.Header.State = HeaderState.MouseHover;
                                    moveFlag = true;
                                }
                            }
                            else
                            {
                                column.Header.State = HeaderState.Normal;
                            }
                        }
                    }
                    else
                    {
                        column.Header.State = HeaderState.Normal;
                    }
                }
            }
            // When neither a resize nor a split hover was found, the container's mouse cursor goes
            // back to the host control's cursor.
            if (!findFlag)
            {
                System.Windows.Forms.Control control = this.Owner.Container as System.Windows.Forms.Control;
                this.Owner.Container.Mouse.Cursor = control.Cursor;
            }
        }

        /// <summary>
        /// To respond mouseup event.
        /// </summary>
        protected override void OnMouseUp(INotifyObject module, MouseEventArgs e)
        {
            // Mouse-up processing runs before the base handler and the MouseUp event, and the
            // header-drag flag is cleared last, so tips stay suppressed until subscribers have
            // run.
            ProcessMouseUp(module, e);
            
            base.OnMouseUp(module, e);

            OnRaisingMouseUpEvent(e);

            this._isMouseDragStartFromHeader = false;
        }

        /// <summary>
        /// Processes <see cref="OnMouseUp"/> with separating inconsistent events from <see cref="MouseUp"/> event.
        /// </summary>
        protected virtual void ProcessMouseUp(INotifyObject module, MouseEventArgs e)
        {
            // to respond when the mouse move over the splitbar. 
            _isMouseDragingFromSplitArea = false;

            this.View.ListData.ListHeaderPane.IsResizing = false;
            
            // Commits the selection state built up during a drag before the header's mouse up is
            // handled.
            this.View.ListData.ListSelector.UpdateSelectionDataForDragging();

            this.OnHeaderMouseUp(module, e);
        }

        /// <summary>
        /// Notifies mouse up event to each {<see cref="MouseUp"/> subscribers}.
        /// </summary>
        protected virtual void OnRaisingMouseUpEvent(MouseEventArgs e)
        {
            if (this.MouseUp != null)
            {
                this.MouseUp(this, e);
            }
        }

        protected void OnHeaderMouseUp(INotifyObject module, MouseEventArgs e)
        {
            // Only a left-button release over a visible header is handled; columns the pointer is
            // not over go back to Normal.
            if (this.View.ListData.ListHeaderPane.Visible && (e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                Point pt = e.Location;
                Rectangle rect = Rectangle.Empty;
                Rectangle splitRect = Rectangle.Empty;

                foreach (ListColumn column in this.View.ListData.Columns)
                {
                    rect = column.Header.Bounds;
                    rect.Offset(-this.View.ViewPort.X, 0);

                    if (rect.Contains(pt))
                    {
                        // The release counts only on the column captured at mouse down, which
                        // returns to hover; a release outside its split area on a clickable header
                        // sorts by that column, so finishing a resize inside the split area does
                        // not sort.
                        if (column == this.View.ListData.ListHeaderPane.CapturedColumn)
                        {
                            column.Header.State = HeaderState.MouseHover;
                            
                            splitRect = column.Header.SplitArea;
                            splitRect.Offset(-this.View.ViewPort.X, 0);
                            
                            if (column.Header.Clickable && !splitRect.Contains(pt))
                            {
                                column.MouseDownSort();
                            }
                        }
                    }
                    else
                    {
                        column.Header.State = HeaderState.Normal;
                    }
                }
            }
        }

        protected override void OnMouseCaptureChanged(INotifyObject module, EventArgs e)
        {
            // When the view no longer holds capture, the drag selection is committed and any
            // header resize still marked in progress is rolled back; after ProcessMouseUp has
            // cleared IsResizing the cancel returns at once and the new width is kept.
            if(!this.View.Context.Capture)
            {
                this.View.ListData.ListSelector.UpdateSelectionDataForDragging();
                this.CancelDraggingHeaderAction();
            }
            // The captured column is released on every capture change, after the header mouse up
            // has used it.
            View.ListData.ListHeaderPane.CapturedColumn = null;
            base.OnMouseCaptureChanged(module, e);
            if (this.CaptureChanged != null)
            {
                this.CaptureChanged(this, e);
            }
        }

        protected override void OnKeyDown(INotifyObject module, KeyEventArgs e)
        {
            // Escape, with or without modifiers thanks to the KeyCode mask, rolls back a header
            // resize in progress before the key reaches selection handling.
            if ((e.KeyCode & Keys.KeyCode) == Keys.Escape)
            {
                this.CancelDraggingHeaderAction();
            }
            this.OnKeyDownSelection(e);
            base.OnKeyDown(module, e);
            if (this.KeyDown != null)
            {
                this.KeyDown(this, e);
            }
        }

        protected override void OnKeyPress(INotifyObject module, KeyPressEventArgs e)
        {
            // A typed character starts an incremental search on the subitem at TextSubItemIndex.
            this.OnKeyPressSelection(e);
            base.OnKeyPress(module, e);
            if (this.KeyPress != null)
            {
                this.KeyPress(this, e);
            }
        }

        protected override void OnKeyUp(INotifyObject module, KeyEventArgs e)
        {
            // Key up only passes to the base handler and the KeyUp event.
            base.OnKeyUp(module, e);
            if (this.KeyUp != null)
            {
                this.KeyUp(this, e);
            }
        }

        #endregion
        #endregion
        #region NC
        internal bool IsNC(Point point)
        {
            bool result = false;
            ListRender listRender = this.View;
            ListData listData = listRender.ListData;
            ListHeaderPane headerPane = listData.ListHeaderPane;
            // Any point outside the view's bounds is non-client.
            Rectangle bounds = new Rectangle(listRender.Location, listRender.Size);
            result = !bounds.Contains(point);
            if (result)
            {
                result = true;
            }
            else if (headerPane.Visible)
            {
                // Inside the view, the empty header strip to the right of the last column also
                // counts as non-client. For example, a view at (0,0) 200 px wide with 150 px of
                // columns and a 20 px header gives the strip (150,0) sized 50x20, so (170,10) is
                // non-client.
                if (headerPane.ColumnsWidth < listRender.Size.Width)
                {
                    int width = listRender.Size.Width - headerPane.ColumnsWidth;
                    int height = headerPane.GetDisplayHeight();
                    Point northeast = new Point(bounds.Right - width, bounds.Y);
                    Rectangle headerPaneRectangle = new Rectangle(northeast, new Size(width, height));
                    result = headerPaneRectangle.Contains(point);
                }
            }

            return result;
        }

        internal void ProcessNCMouseMove(Point point, Cursor controlCursor)
        {
            //<UT1>		
            //<seq>1</seq>	
            //<expect>true</expect>
            //<desc>Action : move in headerpane. ; Expect : <![CDATA[result is true]]>.</desc>
            bool mouseMoveInSplitAreaOfHeaderPaneNC = this.IsMouseMoveInSplitAreaOfHeaderPaneNC(point);

            //<UT1>		
            //<seq>2,3</seq>	
            //<expect>true,false</expect>	
            //<desc>Action : move in headerpane. ; Expect : <![CDATA[result is true or false]]>.</desc>
            bool mouseMoveInHeaderPaneNC = this.IsMouseMoveInHeaderPaneNC(point);

            MouseDevice mouse = this.Owner.Container.Mouse;

            // VSplit is shown while a resize is running, or when the pointer is over the split
            // area at the right end without capture.
            if (this.View.ListData.ListHeaderPane.IsResizing || (mouseMoveInSplitAreaOfHeaderPaneNC && !mouse.Capture))
            {
                Cursor.Current = Cursors.VSplit;
                return;
            }
            // The host control's cursor is used when this owner holds capture, or when the pointer
            // is in the empty header strip without capture; in every other case the cursor is left
            // unchanged.
            if ((mouse.Capture && mouse.CapturedElement == Owner) || (mouseMoveInHeaderPaneNC && !mouse.Capture))
            {
                Cursor.Current = controlCursor;
            }
        }

        private bool IsMouseMoveInHeaderPaneNC(Point point)
        {
            bool result = false;
            ListRender listRender = this.View;
            ListData listData = this.View.ListData;
            ListHeaderPane headerPane = listData.ListHeaderPane;
            if (headerPane.Visible)
            {
                // Same strip as in IsNC: the part of the header band to the right of the columns,
                // present only when the columns are narrower than the view.
                if (headerPane.ColumnsWidth < listRender.Size.Width)
                {
                    int width = listRender.Size.Width - headerPane.ColumnsWidth;
                    int height = headerPane.GetDisplayHeight();
                    Rectangle bounds = new Rectangle(listRender.Location, listRender.Size);
                    Point northeast = new Point(bounds.Right - width, bounds.Y);
                    Rectangle headerPaneRectangle = new Rectangle(northeast, new Size(width, height));

                    //<UT1>		
                    //<seq>2</seq>	
                    //<expect>true</expect>
                    //<desc>Action : This point is inside headerpane. ; Expect : <![CDATA[result is true]]>.</desc>

                    //<UT1>		
                    //<seq>3</seq>	
                    //<expect>false</expect>
                    //<desc>Action : This point is out of headerpane.. ; Expect : <![CDATA[result is false]]>.</desc>
                    result = headerPaneRectangle.Contains(point);
                }
            }
            return result;
        }

        private bool IsMouseMoveInSplitAreaOfHeaderPaneNC(Point point)
        {
            bool result = false;
            ListColumnCollection columns = this.View.ListData.Columns;
            int columnsCount = columns.Count;
            // Only the split area of the rightmost visible, resizable column is tested, and only
            // for points in the empty header strip; with no such column the area stays Empty and
            // the result is false.
            if ((columnsCount > 0) && this.IsMouseMoveInHeaderPaneNC(point))
            {
                Rectangle splitArea = Rectangle.Empty;
                for (int i = columnsCount - 1; i > -1; i--)
                {
                    ListColumn column = columns[i];
                    if (column.Visible && column.Header.AllowResize)
                    {
                        splitArea = column.Header.SplitArea;
                        break;
                    }
                }
                result = splitArea.Contains(point);
            }
            return result;
        }

        protected override bool NonclientHitTest(Point point)
        {
            // The framework's non-client hit test uses the same rule as IsNC.
            return this.IsNC(point);
        }
        #endregion
        #region Protected Method

        #region KeyBoard Functions

        public virtual void OnMouseWheelSelection(MouseEventArgs e)
        {
            if (View != null)
            {
                // The hover target moves only for points inside WorkArea, converted to logical
                // view coordinates.
                if (this.View.WorkArea.Contains(e.Location))
                {
                    Point pointViewPort = this.View.ViewToViewPort(e.Location);
                    int itemIndex = View.PointToItem(View.ViewPortToLogicView(pointViewPort));
                    this.View.ListData.ListSelector.MouseMoveTo(itemIndex);
                }
            }
        }

        /// <summary>
        /// Change prefocus item .
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnMouseMoveSelection(MouseEventArgs e, int itemIndex)
        {
            // Hover moves the selector only while the list has focus.
            if (View != null && View.ListData.Focused)
            {
                this.View.ListData.ListSelector.MouseMoveTo(itemIndex);
            }
        }
        /// <summary>
        /// Change select item when mouse pull down .
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnMouseDownSelection(MouseEventArgs e)
        {
            if (View != null)
            {
                // Only left presses inside WorkArea change the selection.
                if (this.View.WorkArea.Contains(e.Location) && e.Button == MouseButtons.Left)
                {
                    Point pointViewPort = this.View.ViewToViewPort(e.Location);
                    int itemIndex = View.PointToItem(View.ViewPortToLogicView(pointViewPort));
                    bool isChecked = false;
                    if (View.ListData.ShowCheckBox)
                    {
                        // The checkbox hit test runs on every such press, including the second
                        // click of a double click.
                        isChecked = this.CheckController.MouseCheck(e, itemIndex);
                    }
                    // A press that toggled a checkbox, or any click count other than 1, leaves the
                    // selection unchanged.
                    if (e.Clicks != 1 || isChecked)
                    {
                        return;
                    }
                    this.View.ListData.ListSelector.MouseDownTo(itemIndex);
                }
            }
        }

        /// <summary>
        /// Mapping the fastkey to the item.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnKeyPressSelection(KeyPressEventArgs e)
        {
            if (View != null)
            {
                // Typed characters are matched against the text subitem to jump to an item.
                View.ListData.ListSelector.SearchInitial(e.KeyChar, View.ListData.TextSubItemIndex);
            }
        }

        /// <summary>
        /// Changes the Item selected when user press arrow keys.
        /// </summary>
        /// <param name="e">KeyEventArgs</param>
        protected virtual void OnKeyDownSelection(KeyEventArgs e)
        {
            if (View != null && View.ListData != null)
            {
                // The page size is computed before the switch, even for keys that do not use it.
                int offset = this.CaculatePageOffset();
                switch (e.KeyCode)
                {
                    case Keys.Left:
                    case Keys.Up:
                        this.View.ListData.ListSelector.MovePrevious();
                        break;
                    case Keys.Right:
                    case Keys.Down:
                        this.View.ListData.ListSelector.MoveNext();
                        break;
                    case Keys.PageUp:
                        this.View.ListData.ListSelector.MoveBackward(offset);
                        break;
                    case Keys.PageDown:
                        this.View.ListData.ListSelector.MoveForward(offset);
                        break;
                    case Keys.Home:
                        this.View.ListData.ListSelector.MoveFirst();
                        break;
                    case Keys.End:
                        this.View.ListData.ListSelector.MoveLast();
                        break;
                    case Keys.Space:
                        // Space toggles the focused item's check unless Alt is held, then selects
                        // the focused item in either case.
                        if (View.ListData.ShowCheckBox && (e.Modifiers & Keys.Alt) == 0)
                        {
                            this.CheckController.KeyDownCheckFocusedItem();
                        }
                        //To make subitem's state to "Selected" . -2008-11-05  
                        this.View.ListData.ListSelector.KeyDownSelectFocusedItem();
                        break;
                }

                // The display is updated after every key, handled or not.
                Owner.Container.Display.Update();
            }
        }

        internal int CaculatePageOffset()
        {
            int offset = 0;
            if (View != null && View.ListData != null)
            {
                // A page is the number of displayed items less 1 when the last item is shown
                // entirely, or less 2 otherwise. For example, 10 displayed items with the last one
                // cut off give 8.
                List<int> displayItemIndexes = View.DisplayItemList;
                if (View.ShowLastItemEntirely)
                {
                    offset = displayItemIndexes.Count - 1;
                }
                else
                {
                    offset = displayItemIndexes.Count - 2;
                }

                // if focus item is not visible, add one row more so that the first item after scroll is focused
                if (View.ListData.ListSelector.Current != null && View.ListData.ListSelector.Current is ListItem && !((ListItem)View.ListData.ListSelector.Current).ActualVisible)
                    offset = offset + 1;

                // The offset is never below 1 once a view exists, so a tiny list still moves by
                // one item; with no view or no ListData the result is 0.
                if (offset <= 0)
                    offset = 1;
            }
            return offset;
        }

        #endregion

        #endregion

        #region IDisposable Members
        // Remove all EventHandler that attach to each object.
        public void Dispose()
        {
            // Each handler is detached only from objects that were actually created, so Dispose
            // does not force the lazy getters to build them.
            if (_dragRollController != null)
            {
                _dragRollController.Roller.Roll -= Roller_Roll;
            }

            if (_checkController != null)
            {
                _checkController.ItemCheck -= OnItemCheck;
            }

            if (this._overflowTipAssistant != null)
            {
                this._overflowTipAssistant.Tip.Closed -= OnOverflowTipClosed;
            }


            // Removes the four handlers the constructor attached, through the same view and
            // selector path.
            if (View != null)
            {
                View.LogicViewPortChanged -= View_LogicViewPortChanged;
                View.LogicSizeChanged -= View_LogicSizeChanged;
                View.ListData.ListSelector.FocusedItemChanged -= ListSelector_FocusedItemChanged;
                View.ListData.ListSelector.NeedScrollToFocusItem -= ListSelector_NeedScrollToFocusItem;          
            }

            // Tip controls are disposed only if their lazy getters ever created them.
            if (_overflowTip != null)
            {
                this._overflowTip.Dispose();
            }
            if (_toolTip != null)
            {
                _toolTip.Dispose();
            }
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Non-selectable control that draws the overflow text with a chosen alignment, ellipsis,
        /// effect and text art; each setter repaints only when the value actually changes.
        /// </summary>
        private class Caption : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control
        {
            private bool _autoEllipsis;
            private TextEffect _textEffect;
            private System.Drawing.ContentAlignment _textAlignment = ContentAlignment.MiddleCenter;
            private TextArt _textArt;
            public Caption()
                : base()
            {
                // Marks the caption as not selectable in the framework's control styles.
                this.SetStyle(GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles.Selectable, false);
            }
            public virtual System.Drawing.ContentAlignment TextAlignment
            {
                get
                {
                    return _textAlignment;
                }
                set
                {
                    if (_textAlignment != value)
                    {
                        _textAlignment = value;
                        Refresh();
                    }
                }
            }
            public bool AutoEllipsis
            {
                get
                {
                    return _autoEllipsis;
                }
                set
                {
                    if (_autoEllipsis != value)
                    {
                        _autoEllipsis = value;
                        Refresh();
                    }
                }
            }
            
            public TextEffect TextEffect
            {
                get
                {
                    return _textEffect;
                }
                set
                {
                    if (_textEffect != value)
                    {
                        _textEffect = value;
                        this.Refresh();
                    }
                }
            }

            public TextArt TextArt
            {
                get
                {
                    return _textArt;
                }
                set
                {
                    if (_textArt != value)
                    {
                        // Moves the PropertyChanged subscription from the old text art to the new
                        // one, so changes to the current art repaint the caption.
                        if (_textArt != null)
                        {
                            _textArt.PropertyChanged -= this.OnTextArtPropertyChanged;
                        }
                        _textArt = value;
                        if (_textArt != null)
                        {
                            _textArt.PropertyChanged += this.OnTextArtPropertyChanged;
                        }
                        this.Refresh();
                    }
                }
            }

            private void OnTextArtPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                this.Refresh();
            }
            
            protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
            {
                base.OnPaintControl(e);

                // A disabled caption draws its text in the system gray text colour instead of
                // ForeColor.
                Color c = this.Enabled ? this.ForeColor : SystemColors.GrayText;

                // The client rectangle is reduced by Padding, then shifted and shrunk by Margin;
                // if nothing valid is left, nothing is drawn.
                Rectangle f = Alignmentor.DeflateRectangle(this.ClientRectangle, Padding);

                f.Offset(Margin.Left, Margin.Top);
                f.Width -= Margin.Horizontal;
                f.Height -= Margin.Vertical;

                if (!ComponentRender.IsValidBounds(f))
                {
                    return;
                }

                //Modify render codes for EffectTxtBox ,do not allow "\n" Ownerdraw in wordwrap mode,set Multiline=true to let "\n"
                //render correctly
                TextFormat format1 = TextFormat.Default;
                format1.AutoEllipsis = this.AutoEllipsis;
                format1.Multiline = true;
                format1.WordWrap = true;
                format1.Effect = this.TextEffect;
                format1.TextArt = this.TextArt;
                format1.CompatibleRendering = false;
                // Draws on the GDI+ graphics of the paint context with the caption's font,
                // alignment and colour.
                TextRender.Draw(e.Context.GdiplusGraphics, this.Text, this.Font, f, this.TextAlignment, format1, c);
            }

            protected override void OnFontChanged(EventArgs e)
            {
                // Reports a preferred-size change before the base handler, since the measured size
                // depends on font and text.
                this.OnPreferredSizeChanged(EventArgs.Empty);
                base.OnFontChanged(e);
            }

            protected override void OnTextChanged(EventArgs e)
            {
                this.OnPreferredSizeChanged(EventArgs.Empty);
                base.OnTextChanged(e);
            }

            /// <summary>
            /// The proposed size is ignored; the result is the measured text plus padding. For
            /// example, text measuring 50x14 with padding 2,1,2,1 gives 54x16.
            /// </summary>
            protected override Size GetPreferredSize(Size proposedSize)
            {
                TextFormat format1 = TextFormat.Default;
                format1.AutoEllipsis = this.AutoEllipsis; 
                format1.Multiline = true;
                format1.WordWrap = true;
                format1.Effect = this.TextEffect;
                format1.CompatibleRendering = false;
                Size r = TextRender.Measure(this.Text, this.Font, format1);
                return new Size(r.Width + Padding.Horizontal, r.Height + Padding.Vertical);
            }
        }
        /// <summary>
        /// Tooltip whose frame hides the tip when the application is deactivated.
        /// </summary>
        protected class ListToolTip : GrapeCity.Framework.Spread.InputMan.CellType.Views.ToolTip
        {
            public ListToolTip(IElement owner)
                : base(owner)
            {
            }
            protected override FrameElementContainer OnCreateFrame()
            {
                ListToolTipFrame frame = new ListToolTipFrame(Owner);
                // The frame calls back into this tip through the delegate, so the tip hides
                // itself.
                frame.WM_ACTIVATEAPP_Hide += new Process_WM_ACTIVATEAPP_Hide(() => { this.Hide(); });
                return frame;
            }
            protected class ListToolTipFrame : GrapeCity.Framework.Spread.InputMan.CellType.Views.Tip.TipFrameElementContainer
            {
                internal Process_WM_ACTIVATEAPP_Hide WM_ACTIVATEAPP_Hide;
                public ListToolTipFrame(IElement owner)
                    : base(owner)
                {
                }
                protected override void WndProc(ref Message m)
                {
                    // For WM_ACTIVATEAPP, a zero low word of wParam means the application is being
                    // deactivated; that message is handled by hiding the tip and is not passed to
                    // the base window procedure, while all other messages are.
                    if(m.Msg == NativeMethods.WM_ACTIVATEAPP 
                        && NativeMethods.LoIntPtrToInt(m.WParam) == 0 
                        && this.WM_ACTIVATEAPP_Hide != null)
                    {
                        this.WM_ACTIVATEAPP_Hide();
                    }
                    else
                    {
                        base.WndProc(ref m);
                    }
                }
            }
        }
        /// <summary>
        /// Overflow tip with the same deactivation handling, built on the transparent frame.
        /// </summary>
        protected class ListOverflowTip : OverflowTip
        {
            public ListOverflowTip(IElement owner)
                : base(owner)
            {
            }
            protected override FrameElementContainer OnCreateFrame()
            {
                ListOverflowTipFrame frame = new ListOverflowTipFrame(Owner);
                frame.WM_ACTIVATEAPP_Hide += new Process_WM_ACTIVATEAPP_Hide(() => { this.Hide(); });
                return frame;
            }
            protected class ListOverflowTipFrame : OverflowTip.TransparentFrameElementContainer
            {
                internal Process_WM_ACTIVATEAPP_Hide WM_ACTIVATEAPP_Hide;
                public ListOverflowTipFrame(IElement owner)
                    : base(owner)
                {
                }
                protected override void WndProc(ref Message m)
                {
                    // Same handling as ListToolTipFrame: deactivation hides the tip instead of
                    // reaching the base window procedure.
                    if(m.Msg == NativeMethods.WM_ACTIVATEAPP 
                        && NativeMethods.LoIntPtrToInt(m.WParam) == 0 
                        && this.WM_ACTIVATEAPP_Hide != null)
                    {
                        this.WM_ACTIVATEAPP_Hide();
                    }
                    else
                    {
                        base.WndProc(ref m);
                    }
                }
            }
        }
    }
}
