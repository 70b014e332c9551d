/*
 * Hosts a rich text editor and a tool strip inside one composite control, lays them out along a
 * chosen edge and frames the editor with a themed border. The editor and tool strip are each
 * wrapped in an embedded-control element: the editor's element sits inside the border, and both
 * the border and the tool strip element are children of the view. A nested controller subscribes
 * to editor and tool strip events. It turns toolbar clicks and combo box changes into formatting
 * calls on the editor, and it updates the checked and enabled state of toolbar items whenever the
 * selection, text or font changes. It also tracks whether focus is anywhere inside the view, so
 * the view raises one got-focus and one lost-focus call however focus moves between its parts. The
 * context menu is rebuilt on each read of TempSystemContextMenuStrip, with entries enabled from
 * the editor's current state.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Composite view for a GcRichTextBox owner, exposing the inner editor, tool strip and border
    /// to other code through internal properties. The display settings it keeps (dock position,
    /// toolbar visibility, flat style, border style) each trigger a relayout only when their value
    /// actually changes.
    /// </summary>
    internal class RichTextBoxView : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control
    {
        #region Field
        /// <summary>
        /// Element wrapping _toolStrip, added directly to the view's children; ShowToolBar toggles
        /// its visibility together with the tool strip itself, and OnLayout positions it along the
        /// docking edge.
        /// </summary>
        private GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.EmbeddedControlElement _toolStripHost;
        /// <summary>
        /// Element wrapping the editor; it is a child of _border, not of the view, so the border
        /// frames the editor and moving or sizing the border moves the editor with it.
        /// InnerRichTextBox reads the control back through this element.
        /// </summary>
        private RichTextBoxEmbeddedControlElement _richTextBoxHost;
        /// <summary>
        /// Border around the editor area; SyncBorderStyle and SyncUITheme set its style and theme,
        /// OnLayout gives it whatever space the tool strip leaves, and IsActivedState is switched
        /// on and off by focus and mouse hover.
        /// </summary>
        private ControlBorder _border = new ControlBorder();
        /// <summary>
        /// Created with the view; Dispose releases it only if it is not yet disposed and is being
        /// disposed on the thread that owns its handle.
        /// </summary>
        private ToolStrip _toolStrip = new ToolStrip();
        /// <summary>
        /// The editor instance, created eagerly so the hosts and the controller can be built in the
        /// constructor; Dispose applies the same disposed and thread checks as for the tool strip.
        /// </summary>
        private MSInnerRichTextBox _msInnerRichTextBox = new MSInnerRichTextBox();
        private bool _showContextMenu = true;
        /// <summary>
        /// Starts at Top; both OnLayout and GetPreferredSize branch on this value to decide which
        /// edge the tool strip uses.
        /// </summary>
        private GrapeCity.Win.Spread.InputMan.CellType.ToolBarDockPositionStyle _toolBarDockPosition = GrapeCity.Win.Spread.InputMan.CellType.ToolBarDockPositionStyle.Top;
        /// <summary>
        /// Starts true; when false, OnLayout gives the whole area to the border and
        /// GetPreferredSize adds no tool strip space.
        /// </summary>
        private bool _showToolBar = true;
        /// <summary>
        /// Starts at Standard. SyncBorderStyle and SyncUITheme run only from the setters when the
        /// value differs, so nothing syncs the border from these defaults at construction.
        /// </summary>
        private GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx _flatStyle = GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.Standard;
        /// <summary>
        /// Requested border style; SyncBorderStyle copies it to the border only for flat styles
        /// that do not force Fixed3D, while GetPreferredSize always pads by this value.
        /// </summary>
        private BorderStyle _borderStyle = BorderStyle.Fixed3D;
        /// <summary>
        /// Routes toolbar and context menu actions to the editor and tracks inner focus; created
        /// last in the constructor because it subscribes through InnerToolStrip and
        /// InnerRichTextBox, which read through the host elements.
        /// </summary>
        private RichTextBoxOpreationController _operationController;
        /// <summary>
        /// The GcRichTextBox this view belongs to; the IME open and close menu handlers set ImeMode
        /// on it.
        /// </summary>
        private GrapeCity.Win.Spread.InputMan.CellType.GcRichTextBox _owner;
        /// <summary>
        /// When false, RefreshItemState returns at once and leaves toolbar items as they are,
        /// letting other code pause item updates during bulk changes.
        /// </summary>
        internal bool ShouldRefreshToolBarItem = true;
        #endregion

        #region Constructor
        /// <summary>
        /// Layout is suspended while the tree is built, so the child additions and tool strip
        /// settings do not each trigger a layout pass.
        /// </summary>
        public RichTextBoxView(GrapeCity.Win.Spread.InputMan.CellType.GcRichTextBox owner)
        {
            this.SuspendLayout();
            // Both host elements are created before anything reads InnerToolStrip or
            // InnerRichTextBox, since those properties read the control back from the hosts.
            this._toolStripHost = new GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.EmbeddedControlElement(this._toolStrip);
            this._richTextBoxHost = new RichTextBoxEmbeddedControlElement(this._msInnerRichTextBox);
            this._owner = owner;

            // The editor's host goes inside the border, so the border, not the view, decides where
            // the editor appears.
            this._border.Children.Add(this._richTextBoxHost);

            // The tool strip host is added first and the border second; OnLayout later places the
            // two side by side along the docking edge.
            this.Children.Add(this._toolStripHost);
            this.Children.Add(this._border);

            //设置RichTextBox的BorderStyle属性0，防止看不见光标
            this.InnerRichTextBox.BorderStyle = BorderStyle.None;

            // Tooltips shown and the grip hidden, so the strip cannot be dragged out of its fixed
            // position.
            this.InnerToolStrip.ShowItemToolTips = true;
            this.InnerToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            // Resizing the tool strip, for example when items are added or removed, reruns layout
            // so the border keeps filling the remaining space.
            this.InnerToolStrip.SizeChanged += new EventHandler(InnerToolStrip_SizeChanged);

            // Must come after the hosts exist; the controller's constructor subscribes to events
            // on both inner controls at once.
            this._operationController = new RichTextBoxOpreationController(this);

            // Passing true performs the layout held back since SuspendLayout, so OnLayout places
            // the children once with all settings in effect.
            this.ResumeLayout(true);
        }
        #endregion

        #region Dispose & GetPreferredSize
        /// <summary>
        /// Unhooks the size handler and disposes the controller only when disposing is true, while
        /// the inner controls are disposed in either case, provided they are not disposed already
        /// and no cross-thread invoke would be needed. The host elements and border are released
        /// only when disposing, and base.Dispose runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.InnerToolStrip != null)
            {
                // Removal with a fresh delegate works because delegates compare equal when their
                // target and method match.
                this.InnerToolStrip.SizeChanged -= new EventHandler(InnerToolStrip_SizeChanged);
            }
            if (disposing && this._operationController != null)
            {
                this._operationController.Dispose();
            }
            // InvokeRequired is true on a thread other than the one that created the handle;
            // disposal is skipped in that case.
            if (this._msInnerRichTextBox != null && !this._msInnerRichTextBox.IsDisposed && !this._msInnerRichTextBox.InvokeRequired)
            {
                this._msInnerRichTextBox.Dispose();
            }
            if (this._toolStrip != null && !this._toolStrip.IsDisposed && !this._toolStrip.InvokeRequired)
            {
                this._toolStrip.Dispose();
            }
            if (disposing)
            {
                if (this._border != null)
                {
                    this._border.Dispose();
                }
                if (this._richTextBoxHost != null)
                {
                    this._richTextBoxHost.Dispose();
                }
                if (this._toolStripHost != null)
                {
                    this._toolStripHost.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Starts from the editor's own preferred size for the proposed size, then adds the tool
        /// strip's height when it is docked on top or bottom, or its width when docked left or
        /// right, and finally adds fixed padding per BorderStyle. Example: editor 200x60, a
        /// 25-pixel tool strip on top and Fixed3D give 204x92 (60+25+7, 200+4); with FixedSingle it
        /// would be 206x94. None adds nothing.
        /// </summary>
        internal Size GetPreferredSize(Size proposedSize)
        {
            Size preferredSize = InnerRichTextBox.GetPreferredSize(proposedSize);
            if (this.ShowToolBar)
            {
                // Only the tool strip's current size is read, so the result depends on that size
                // being up to date when this method runs.
                if (ToolBarDockPosition == GrapeCity.Win.Spread.InputMan.CellType.ToolBarDockPositionStyle.Top || ToolBarDockPosition == GrapeCity.Win.Spread.InputMan.CellType.ToolBarDockPositionStyle.Bottom)
                {
                    preferredSize.Height += this.InnerToolStrip.Height;
                }
                else
                {
                    preferredSize.Width += this.InnerToolStrip.Width;
                }
            }
            // Uses this view's BorderStyle, not the border's effective style, so a flat style that
            // forces Fixed3D on the border still pads by the value set here.
            switch (this.BorderStyle)
            {
                case BorderStyle.None:
                    break;
                case BorderStyle.FixedSingle:
                    preferredSize.Height += 9;
                    preferredSize.Width += 6;
                    break;
                case BorderStyle.Fixed3D:
                    preferredSize.Height += 7;
                    preferredSize.Width += 4;
                    break;
                default:
                    break;
            }

            return preferredSize;
        }
        #endregion

        #region Sync
        /// <summary>
        /// For ActiveFlat, Professional and the three Office2007 styles, the border is forced to
        /// Fixed3D whatever BorderStyle holds; for every other flat style the border simply copies
        /// BorderStyle. Example: BorderStyle None with Professional still draws a Fixed3D border.
        /// </summary>
        private void SyncBorderStyle()
        {
            if (this.FlatStyle == GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.ActiveFlat
                || this.FlatStyle == GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.Professional
                || this.FlatStyle == GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.Office2007Blue
                || this.FlatStyle == GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.Office2007Black
                || this.FlatStyle == GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.Office2007Silver)
            {
                this.InnerBorder.BorderStyle = BorderStyle.Fixed3D;
                return;
            }
            this.InnerBorder.BorderStyle = this.BorderStyle;
        }

        /// <summary>
        /// Gives the border a new theme object for the current flat style on every call; a value
        /// not listed leaves the previous theme in place.
        /// </summary>
        private void SyncUITheme()
        {
            switch (this.FlatStyle)
            {
                case GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.Flat:
                    this.InnerBorder.UITheme = new FlatUITheme();
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.Popup:
                    this.InnerBorder.UITheme = new PopupUITheme();
                    break;
                // Standard uses the system theme only when the application renders with visual
                // styles and client-area styling is enabled; otherwise it falls back to the
                // standard theme.
                case GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.Standard:
                    if (Application.RenderWithVisualStyles
                        && (Application.VisualStyleState == VisualStyleState.ClientAndNonClientAreasEnabled || Application.VisualStyleState == VisualStyleState.ClientAreaEnabled))
                    {
                        this.InnerBorder.UITheme = new SystemUITheme();
                    }
                    else
                    {
                        this.InnerBorder.UITheme = new StandardUITheme();
                    }
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.System:
                    this.InnerBorder.UITheme = new SystemUITheme();
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.ActiveFlat:
                    this.InnerBorder.UITheme = new ActiveFlatUITheme();
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.Professional:
                    this.InnerBorder.UITheme = new ProfessionalUITheme();
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.Office2007Black:
                    this.InnerBorder.UITheme = new Office2007BlackUITheme();
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.Office2007Blue:
                    this.InnerBorder.UITheme = new Office2007BlueUITheme();
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx.Office2007Silver:
                    this.InnerBorder.UITheme = new Office2007SilverUITheme();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Property
        /// <summary>
        /// Casts the hosted control with as, so this is null if the host holds something other than
        /// an MSInnerRichTextBox; the controller's null checks test this property.
        /// </summary>
        internal MSInnerRichTextBox InnerRichTextBox
        {
            get
            {
                return this._richTextBoxHost.EmbededControl as MSInnerRichTextBox;
            }
        }

        internal GrapeCity.Win.Spread.InputMan.CellType.GcRichTextBox Owner
        {
            get { return this._owner; }
        }

        /// <summary>
        /// True only while the controller's flag says focus is in the editor, the tool strip or one
        /// of its watched items; false when no controller exists.
        /// </summary>
        internal bool Focused
        {
            get
            {
                return (this._operationController != null && this._operationController.InnerControlFocused);
            }
        }

        /// <summary>
        /// Read back through the host with as, so it yields null if the hosted control is not a
        /// ToolStrip.
        /// </summary>
        internal ToolStrip InnerToolStrip
        {
            get
            {
                return this._toolStripHost.EmbededControl as ToolStrip;
            }
        }

        /// <summary>
        /// Exposes the border so the controller can toggle its active highlight on hover and focus.
        /// </summary>
        internal ControlBorder InnerBorder
        {
            get
            {
                return this._border;
            }
        }

        /// <summary>
        /// Assigning the same value does nothing; a new position reruns OnLayout to move the tool
        /// strip and resize the border.
        /// </summary>
        internal GrapeCity.Win.Spread.InputMan.CellType.ToolBarDockPositionStyle ToolBarDockPosition
        {
            get
            {
                return this._toolBarDockPosition;
            }
            set
            {
                if (value != this._toolBarDockPosition)
                {
                    this._toolBarDockPosition = value;
                    this.PerformLayout();
                }
            }
        }

        /// <summary>
        /// Hides or shows both the host element and the tool strip itself, then relays out so the
        /// border grows into, or gives back, the tool strip's space.
        /// </summary>
        internal bool ShowToolBar
        {
            get { return this._showToolBar; }
            set
            {
                if (value != this._showToolBar)
                {
                    this._showToolBar = value;
                    this._toolStripHost.Visible = value;
                    this._toolStrip.Visible = value;
                    this.PerformLayout();
                }
            }
        }

        /// <summary>
        /// Order matters: the border style is synced before the theme, layout reruns for the
        /// changed border, and Refresh repaints at once.
        /// </summary>
        internal GrapeCity.Win.Spread.InputMan.CellType.FlatStyleEx FlatStyle
        {
            get { return _flatStyle; }
            set
            {
                if (this._flatStyle != value)
                {
                    this._flatStyle = value;
                    this.SyncBorderStyle();
                    this.SyncUITheme();
                    this.PerformLayout();
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Changing it resyncs the border, though under the five flat styles handled in
        /// SyncBorderStyle the border stays Fixed3D; layout and repaint follow.
        /// </summary>
        internal BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                if (this._borderStyle != value)
                {
                    this._borderStyle = value;
                    this.SyncBorderStyle();
                    this.PerformLayout();
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Backing flag for whether a context menu should be shown; it starts true and any
        /// assignment is stored as given.
        /// </summary>
        internal bool ShowContextMenu
        {
            get { return this._showContextMenu; }
            set
            {
                this._showContextMenu = value;
            }
        }

        /// <summary>
        /// Creates an empty menu on first read, with RightToLeft fixed to No; a menu assigned
        /// through the setter keeps its own settings, and assigning null makes the next read create
        /// a fresh one.
        /// </summary>
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                if (base.ContextMenuStrip == null)
                {
                    base.ContextMenuStrip = new ContextMenuStrip();
                    base.ContextMenuStrip.RightToLeft = RightToLeft.No;
                }

                return base.ContextMenuStrip;
            }
            set
            {
                base.ContextMenuStrip = value;
            }
        }

        /// <summary>
        /// Builds the standard menu, then, if the container is a GcRichTextBox whose DeviceType is
        /// Touch, swaps in a renderer and taller items scaled by TouchContextMenuScale. Each read
        /// rebuilds the menu, so the items always reflect the current selection and clipboard.
        /// </summary>
        internal ContextMenuStrip TempSystemContextMenuStrip
        {
            get
            {
                ContextMenuStrip contextMenuStrip = TempSystemContextMenuStripWithoutTouch;

                var gcRichTextBox = Container as GrapeCity.Win.Spread.InputMan.CellType.GcRichTextBox;
                if (gcRichTextBox != null && gcRichTextBox.DeviceType == GrapeCity.Win.MultiTouch.User32.MessageDeviceType.Touch)
                    UpdateContextMenuStripWhenTouch(ref contextMenuStrip, gcRichTextBox.TouchContextMenuScale);

                return contextMenuStrip;
            }
        }

        /// <summary>
        /// Resets the renderer and clears all items first, so a touch renderer or padding from an
        /// earlier read does not carry over. The fixed layout is Undo 0, separator 1, Cut 2, Copy
        /// 3, Paste 4, Delete 5, separator 6, Select All 7, optionally followed by a separator, an
        /// IME open or close entry and Reconversion; the enabling code below depends on these
        /// indexes.
        /// </summary>
        private ContextMenuStrip TempSystemContextMenuStripWithoutTouch
        {
            get
            {
                this.ContextMenuStrip.Renderer = null;
                this.ContextMenuStrip.Items.Clear();

                this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.Undo"), null, new EventHandler(OnContextMenuUndo)));
                this.ContextMenuStrip.Items.Add(new ToolStripSeparator());
                this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.Cut"), null, new EventHandler(OnContextMenuCut)));
                this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.Copy"), null, new EventHandler(OnContextMenuCopy)));
                this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.Paste"), null, new EventHandler(OnContextMenuPaste)));
                this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.Delete"), null, new EventHandler(OnContextMenuDelete)));
                this.ContextMenuStrip.Items.Add(new ToolStripSeparator());
                this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.SelectAll"), null, new EventHandler(OnContextMenuSelectAll)));
                // IME entries are added only when the container has an enabled Ime, the editor is
                // writable and the current input language culture is zh-CN or ja-JP; the entry
                // offers closing when the IME is open and opening otherwise.
                if (Container != null && Container.Ime != null && Container.Ime.Enable)
                {
                    string cultureName = InputLanguage.CurrentInputLanguage.Culture.Name;
                    bool isSupport = (cultureName == "zh-CN" || cultureName == "ja-JP");
                    if (!this.InnerRichTextBox.ReadOnly)
                    {
                        if (isSupport)
                        {
                            this.ContextMenuStrip.Items.Add(new ToolStripSeparator());
                            if (Container.Ime.Opened)
                            {
                                this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.CloseIME"), null, new EventHandler(OnContextMenuCloseIME)));
                            }
                            else
                            {
                                this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.OpenIME"), null, new EventHandler(OnContextMenuOpenIME)));
                            }
                            this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.Reconversion"), null, new EventHandler(OnContextMenuReconversion)));
                        }
                    }
                }

                // Items 0 to 7 are always present at these positions, so the index-based enabling
                // below holds whatever IME entries follow.
                this.ContextMenuStrip.Items[0].Enabled = this.InnerRichTextBox.CanUndo;
                // Cut, Delete and Paste also require a writable editor, while Copy needs only a
                // selection. Select All is disabled when the text is empty or already fully
                // selected. Example: text length 10 with 10 selected disables Select All; 0
                // selected disables Cut, Copy and Delete.
                int textLength = this.InnerRichTextBox.TextLength;
                int selectedLength = this.InnerRichTextBox.SelectionLength;
                ((ToolStripMenuItem)this.ContextMenuStrip.Items[2]).Enabled = !this.InnerRichTextBox.ReadOnly && selectedLength != 0;
                ((ToolStripMenuItem)this.ContextMenuStrip.Items[3]).Enabled = selectedLength != 0;
                ((ToolStripMenuItem)this.ContextMenuStrip.Items[4]).Enabled = !this.InnerRichTextBox.ReadOnly && this.CanPaste();
                ((ToolStripMenuItem)this.ContextMenuStrip.Items[5]).Enabled = !this.InnerRichTextBox.ReadOnly && selectedLength != 0;
                ((ToolStripMenuItem)this.ContextMenuStrip.Items[7]).Enabled = (textLength != 0) && !(selectedLength == textLength);
                // More than 8 items means the IME block was added; its last item, Reconversion, is
                // enabled only when some text is selected.
                if (this.ContextMenuStrip.Items.Count > 8)
                    ((ToolStripMenuItem)this.ContextMenuStrip.Items[this.ContextMenuStrip.Items.Count - 1]).Enabled = selectedLength != 0;

                return this.ContextMenuStrip;
            }
        }

        #endregion Property

        #region virtualOverride
        /// <summary>
        /// Lights the border, then lets the base raise the focus event; the controller also calls
        /// this directly when focus first enters the editor or tool strip.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            this._border.IsActivedState = true;
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Clears the border highlight; the controller calls this only once focus has left the
        /// editor, the tool strip and the watched item drop-downs.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            this._border.IsActivedState = false;
            base.OnLostFocus(e);
        }
        #endregion virtualOverride

        #region EventHandle
        /// <summary>
        /// Keeps the border sized to the remaining space whenever the tool strip's own size
        /// changes.
        /// </summary>
        private void InnerToolStrip_SizeChanged(object sender, EventArgs e)
        {
            this.PerformLayout();
        }

        /// <summary>
        /// For each dock position, sets the tool strip's layout style and Dock, places its host
        /// along that edge using the strip's height (Top or Bottom) or width (Left or Right) on the
        /// short side and the view's full size on the long side, and gives the border the rest.
        /// Example: a 300x200 view with a 25-pixel strip at Bottom puts the host at (0,175) sized
        /// 300x25 and the border at (0,0) sized 300x175.
        /// </summary>
        protected override void OnLayout(EventArgs e)
        {
            base.OnLayout(e);
            if (this._showToolBar)
            {
                switch (this.ToolBarDockPosition)
                {
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolBarDockPositionStyle.Top:
                        // The Top and Left cases place the host at the origin.
                        this._toolStripHost.Location = new Point(0, 0);
                        this._toolStripHost.Size = new Size(this.Width, this.InnerToolStrip.Height);
                        // Top and Bottom stack items horizontally with overflow; Left and Right
                        // stack them vertically.
                        this.InnerToolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
                        this.InnerToolStrip.Dock = DockStyle.Top;
                        this.InnerToolStrip.Location = new Point(0, 0);
                        this._border.Location = new Point(0, this.InnerToolStrip.Height);
                        this._border.Size = new Size(this.Width, this.Height - this.InnerToolStrip.Height);
                        break;
                    // Left example: a 30-pixel-wide strip in a 300x200 view puts the host at (0,0)
                    // sized 30x200 and the border at (30,0) sized 270x200.
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolBarDockPositionStyle.Left:
                        this.InnerToolStrip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
                        this.InnerToolStrip.Dock = DockStyle.Left;
                        this._toolStripHost.Location = new Point(0, 0);
                        this._toolStripHost.Size = new Size(this.InnerToolStrip.Width, this.Height);
                        this._border.Location = new Point(this.InnerToolStrip.Width, 0);
                        this._border.Size = new Size(this.Width - this.InnerToolStrip.Width, this.Height);
                        break;
                    // Right places the host at the far edge (Width minus strip width) and leaves
                    // the border at the origin.
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolBarDockPositionStyle.Right:
                        this.InnerToolStrip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
                        this.InnerToolStrip.Dock = DockStyle.Right;
                        this._toolStripHost.Location = new Point(this.Width - this.InnerToolStrip.Width, 0);
                        this._toolStripHost.Size = new Size(this.InnerToolStrip.Width, this.Height);
                        this._border.Location = new Point(0, 0);
                        this._border.Size = new Size(this.Width - this.InnerToolStrip.Width, this.Height);
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolBarDockPositionStyle.Bottom:
                        this.InnerToolStrip.Dock = DockStyle.Bottom;
                        this.InnerToolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
                        this._toolStripHost.Size = new Size(this.Width, this.InnerToolStrip.Height);
                        this._toolStripHost.Location = new Point(0, this.Height - this.InnerToolStrip.Height);
                        this._border.Location = new Point(0, 0);
                        this._border.Size = new Size(this.Width, this.Height - this.InnerToolStrip.Height);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // With the toolbar hidden, the border covers the whole view and the hidden tool
                // strip host is not repositioned.
                this._border.Location = new Point(0, 0);
                this._border.Size = new Size(this.Width, this.Height);
            }
        }

        /// <summary>
        /// Each context menu handler forwards to the matching controller method, so the menu and
        /// the toolbar buttons share one code path into the editor.
        /// </summary>
        private void OnContextMenuUndo(object sender, EventArgs e)
        {
            this._operationController.Undo();
        }

        private void OnContextMenuCut(object sender, EventArgs e)
        {
            this._operationController.Cut();
        }

        private void OnContextMenuCopy(object sender, EventArgs e)
        {
            this._operationController.Copy();
        }

        private void OnContextMenuPaste(object sender, EventArgs e)
        {
            this._operationController.Paste();
        }

        private void OnContextMenuDelete(object sender, EventArgs e)
        {
            this._operationController.Delete();
        }

        private void OnContextMenuSelectAll(object sender, EventArgs e)
        {
            this._operationController.SelecteAll();
        }

        /// <summary>
        /// Turns the IME off by setting ImeMode on the owning GcRichTextBox, not on the inner
        /// editor.
        /// </summary>
        private void OnContextMenuCloseIME(object sender, EventArgs e)
        {
            this.Owner.ImeMode = ImeMode.Off;
        }

        /// <summary>
        /// Turns the IME on through the owner's ImeMode, matching the Open IME menu entry.
        /// </summary>
        private void OnContextMenuOpenIME(object sender, EventArgs e)
        {
            this.Owner.ImeMode = ImeMode.On;
        }

        /// <summary>
        /// Passes the editor's selected text to the container's Ime for reconversion; does nothing
        /// when there is no container or no Ime.
        /// </summary>
        private void OnContextMenuReconversion(object sender, EventArgs e)
        {
            if (Container != null && Container.Ime != null)
            {
                this.Container.Ime.ReConvert(this.InnerRichTextBox.SelectedText);
            }
        }

        /// <summary>
        /// Returns true as soon as any format on the clipboard is one the editor reports it can
        /// paste. An empty clipboard, a clipboard with no such format, or any exception while
        /// reading the clipboard gives false.
        /// </summary>
        private bool CanPaste()
        {
            try
            {
                IDataObject data = Clipboard.GetDataObject();
                if (data == null)
                {
                    return false;
                }

                string[] formats = data.GetFormats();
                for (int i = 0; i < formats.Length; i++)
                {
                    if (this.InnerRichTextBox.CanPaste(DataFormats.GetFormat(formats[i])))
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Replaces the renderer with one sized for this menu and adds bottom padding of (scale
        /// minus 1) times each item's height, truncated to an int. Example: scale 1.5 on a 22-pixel
        /// item adds 11 pixels; scale 1 adds none.
        /// </summary>
        private void UpdateContextMenuStripWhenTouch(ref ContextMenuStrip contextMenuStrip, float touchContextMenuScale)
        {
            GrapeCity.Win.Core.ContextMenuHelper.CustomSizeToolStripProfessionalRenderer renderer = 
                new Core.ContextMenuHelper.CustomSizeToolStripProfessionalRenderer(contextMenuStrip);
            contextMenuStrip.Renderer = renderer;
            foreach (ToolStripItem item in contextMenuStrip.Items)
                item.Padding += new Padding(0, 0, 0, (int)((touchContextMenuScale - 1) * item.Height));
        }

        #endregion EventHandle
        /// <summary>
        /// Wires the view's editor and tool strip together: it applies toolbar actions to the
        /// editor, keeps toolbar items in step with the selection, and keeps a single focus flag
        /// for the whole view. IsRefreshingItem guards against toolbar change events fired while
        /// the controller itself is updating items.
        /// </summary>
        internal class RichTextBoxOpreationController : IDisposable
        {
            private RichTextBoxView _owner;
            /// <summary>
            /// With a null owner nothing is subscribed and _owner stays null. Otherwise it hooks
            /// tool strip item add and remove, editor mouse, selection, text, font, undo-clear,
            /// focus and handle events, and the tool strip's own focus events.
            /// </summary>
            public RichTextBoxOpreationController(RichTextBoxView owner)
            {
                if (owner != null)
                {
                    this._owner = owner;

                    //联动与ICellType实例无关的操作以及ToolStrip
                    this._owner.InnerToolStrip.ItemAdded += new ToolStripItemEventHandler(InnerToolStrip_ItemAdded);
                    this._owner.InnerToolStrip.ItemRemoved += new ToolStripItemEventHandler(InnerToolStrip_ItemRemoved);
                    this._owner.InnerRichTextBox.MouseMove += new MouseEventHandler(InnerRichTextBox_MouseMove);
                    this._owner.InnerRichTextBox.MouseLeave += new EventHandler(InnerRichTextBox_MouseLeave);
                    this._owner.InnerRichTextBox.SelectionChanged += new EventHandler(InnerRichTextBox_SelectionChanged);
                    this._owner.InnerRichTextBox.TextChanged += new EventHandler(InnerRichTextBox_TextChanged);
                    this._owner.InnerRichTextBox.FontChanged += new EventHandler(InnerRichTextBox_FontChanged);
                    this._owner.InnerRichTextBox.ClearUndoEvent += new EventHandler(InnerRichTextBox_ClearUndoEvent);
                    this._owner.InnerRichTextBox.LostFocus += new EventHandler(InnerRichTextBox_LostFocus);
                    this._owner.InnerRichTextBox.GotFocus += new EventHandler(InnerRichTextBox_GotFocus);
                    this._owner.InnerRichTextBox.HandleCreated += new EventHandler(InnerRichTextBox_HandleCreated);

                    this._owner.InnerToolStrip.GotFocus += new EventHandler(InnerToolStrip_GotFocus);
                    this._owner.InnerToolStrip.LostFocus += new EventHandler(InnerToolStrip_LostFocus);
                }
            }

            /// <summary>
            /// Unsubscribes the same editor and tool strip handlers the constructor attached;
            /// per-item handlers added in InnerToolStrip_ItemAdded are removed only through
            /// InnerToolStrip_ItemRemoved.
            /// </summary>
            public void Dispose()
            {
                if (this._owner.InnerRichTextBox != null)
                {
                    this._owner.InnerRichTextBox.MouseMove -= new MouseEventHandler(InnerRichTextBox_MouseMove);
                    this._owner.InnerRichTextBox.MouseLeave -= new EventHandler(InnerRichTextBox_MouseLeave);
                    this._owner.InnerRichTextBox.SelectionChanged -= new EventHandler(InnerRichTextBox_SelectionChanged);
                    this._owner.InnerRichTextBox.TextChanged -= new EventHandler(InnerRichTextBox_TextChanged);
                    this._owner.InnerRichTextBox.FontChanged -= new EventHandler(InnerRichTextBox_FontChanged);
                    this._owner.InnerRichTextBox.ClearUndoEvent -= new EventHandler(InnerRichTextBox_ClearUndoEvent);
                    this._owner.InnerRichTextBox.LostFocus -= new EventHandler(InnerRichTextBox_LostFocus);
                    this._owner.InnerRichTextBox.GotFocus -= new EventHandler(InnerRichTextBox_GotFocus);
                    this._owner.InnerRichTextBox.HandleCreated -= new EventHandler(InnerRichTextBox_HandleCreated);
                }

                if (this._owner.InnerToolStrip != null)
                {

                    this._owner.InnerToolStrip.ItemAdded -= new ToolStripItemEventHandler(InnerToolStrip_ItemAdded);
                    this._owner.InnerToolStrip.ItemRemoved -= new ToolStripItemEventHandler(InnerToolStrip_ItemRemoved);
                    this._owner.InnerToolStrip.GotFocus -= new EventHandler(InnerToolStrip_GotFocus);
                    this._owner.InnerToolStrip.LostFocus -= new EventHandler(InnerToolStrip_LostFocus);
                }
                GC.SuppressFinalize(this);
            }

            #region Inner ToolStrip's RichTextBox
            #region ToolStrip
            /// <summary>
            /// A font change can alter which font name and size the selection reports, so the
            /// toolbar items are refreshed.
            /// </summary>
            private void InnerRichTextBox_FontChanged(object sender, EventArgs e)
            {
                this.RefreshItemState();
            }

            /// <summary>
            /// Text changes can change undo and redo availability and the formatting at the caret,
            /// so items are refreshed.
            /// </summary>
            private void InnerRichTextBox_TextChanged(object sender, EventArgs e)
            {
                this.RefreshItemState();
            }

            /// <summary>
            /// Hooks each recognised item type as it joins the tool strip. Action buttons get click
            /// and action-changed handlers; the color split buttons get color handlers plus focus
            /// handlers on their drop-downs; the font name and size combo boxes get selection,
            /// Enter, drop-down-closed, leave and focus handlers. Action buttons and combo boxes
            /// trigger an immediate refresh so a newly added item shows the current state; other
            /// item types get no handlers.
            /// </summary>
            private void InnerToolStrip_ItemAdded(object sender, ToolStripItemEventArgs e)
            {
                if (e.Item is GrapeCity.Win.Spread.InputMan.CellType.ToolStripActionButton)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ToolStripActionButton projButton = e.Item as GrapeCity.Win.Spread.InputMan.CellType.ToolStripActionButton;
                    if (projButton != null)
                    {
                        projButton.Click += new EventHandler(this.ActionButton_Click);
                        projButton.ToolStripButtonActionChanged += new EventHandler(actionButton_ToolStripButtonActionChanged);
                        this.RefreshItemState();
                    }
                }
                else if (e.Item is GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton backColor = e.Item as GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton;
                    if (backColor != null)
                    {
                        backColor.SelectedIndexChanged += new GrapeCity.Win.Spread.InputMan.CellType.ClickedEventHandler(this.BackColor_SelectedIndexChanged);
                        backColor.ButtonClick += BackColor_Click;
                        backColor.DropDown.GotFocus += new EventHandler(ToolStripItem_GotFocus);
                        backColor.DropDown.LostFocus += new EventHandler(ToolStripItem_LostFocus);
                    }
                }
                else if (e.Item is GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton foreColor = e.Item as GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton;
                    if (foreColor != null)
                    {
                        foreColor.SelectedIndexChanged += new GrapeCity.Win.Spread.InputMan.CellType.ClickedEventHandler(this.ForeColor_SelectedIndexChanged);
                        foreColor.ButtonClick += new EventHandler(this.ForeColor_ButtonClick);
                        foreColor.DropDown.GotFocus += new EventHandler(ToolStripItem_GotFocus);
                        foreColor.DropDown.LostFocus += new EventHandler(ToolStripItem_LostFocus);
                    }
                }
                else if (e.Item is GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox fontNameComboBox = e.Item as GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox;
                    if (fontNameComboBox != null)
                    {
                        fontNameComboBox.LostFocus += new EventHandler(ToolStripItem_LostFocus);
                        fontNameComboBox.GotFocus += new EventHandler(ToolStripItem_GotFocus);
                        fontNameComboBox.DropDownClosed += new EventHandler(fontNameComboBox_DropDownClosed);
                        fontNameComboBox.SelectedIndexChanged += new EventHandler(this.FontNameComboBox_SelectedIndexChanged);
                        fontNameComboBox.PressEnterKey += new EventHandler(fontNameComboBox_PressEnterKey);
                        fontNameComboBox.Leave += new EventHandler(fontNameComboBox_Leave);
                        this.RefreshItemState();
                    }
                }
                else if (e.Item is GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox fontSizeComboBox = e.Item as GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox;
                    if (fontSizeComboBox != null)
                    {
                        fontSizeComboBox.Leave += new EventHandler(this.FontSizeComboBox_Leave);
                        fontSizeComboBox.GotFocus += new EventHandler(ToolStripItem_GotFocus);
                        fontSizeComboBox.LostFocus += new EventHandler(ToolStripItem_LostFocus);
                        fontSizeComboBox.SelectedIndexChanged += new EventHandler(this.FontSizeComboBox_SelectedIndexChanged);
                        fontSizeComboBox.PressEnterKey += new EventHandler(this.FontSizeComboBox_PressEnter);
                        fontSizeComboBox.DropDownClosed += new EventHandler(fontSizeComboBox_DropDownClosed);
                        this.RefreshItemState();
                    }
                }
            }

            /// <summary>
            /// Mirror of InnerToolStrip_ItemAdded; each type's list of removals must match its
            /// additions, or a removed item keeps calling into this controller.
            /// </summary>
            private void InnerToolStrip_ItemRemoved(object sender, ToolStripItemEventArgs e)
            {
                if (e.Item is GrapeCity.Win.Spread.InputMan.CellType.ToolStripActionButton)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ToolStripActionButton projButton = e.Item as GrapeCity.Win.Spread.InputMan.CellType.ToolStripActionButton;
                    if (projButton != null)
                    {
                        projButton.Click -= new EventHandler(this.ActionButton_Click);
                        projButton.ToolStripButtonActionChanged -= new EventHandler(actionButton_ToolStripButtonActionChanged);
                    }
                }
                else if (e.Item is GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton backColor = e.Item as GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton;
                    if (backColor != null)
                    {
                        backColor.SelectedIndexChanged -= new GrapeCity.Win.Spread.InputMan.CellType.ClickedEventHandler(this.BackColor_SelectedIndexChanged);
                        backColor.ButtonClick -= BackColor_Click;
                        backColor.DropDown.GotFocus -= new EventHandler(ToolStripItem_GotFocus);
                        backColor.DropDown.LostFocus -= new EventHandler(ToolStripItem_LostFocus);
                    }
                }
                else if (e.Item is GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton foreColor = e.Item as GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton;
                    if (foreColor != null)
                    {
                        foreColor.SelectedIndexChanged -= new GrapeCity.Win.Spread.InputMan.CellType.ClickedEventHandler(this.ForeColor_SelectedIndexChanged);
                        foreColor.ButtonClick -= new EventHandler(this.ForeColor_ButtonClick);
                        foreColor.DropDown.GotFocus -= new EventHandler(ToolStripItem_GotFocus);
                        foreColor.DropDown.LostFocus -= new EventHandler(ToolStripItem_LostFocus);
                    }
                }
                else if (e.Item is GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox fontNameComboBox = e.Item as GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox;
                    if (fontNameComboBox != null)
                    {
                        fontNameComboBox.LostFocus -= new EventHandler(ToolStripItem_LostFocus);
                        fontNameComboBox.GotFocus -= new EventHandler(ToolStripItem_GotFocus);
                        fontNameComboBox.SelectedIndexChanged -= new EventHandler(this.FontNameComboBox_SelectedIndexChanged);
                        fontNameComboBox.DropDownClosed -= new EventHandler(fontNameComboBox_DropDownClosed);
                        fontNameComboBox.PressEnterKey -= new EventHandler(fontNameComboBox_PressEnterKey);
                        fontNameComboBox.Leave -= new EventHandler(fontNameComboBox_Leave);
                    }
                }
                else if (e.Item is GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox)
                {
                    GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox fontSizeComboBox = e.Item as GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox;
                    if (fontSizeComboBox != null)
                    {
                        fontSizeComboBox.Leave -= new EventHandler(this.FontSizeComboBox_Leave);
                        fontSizeComboBox.GotFocus -= new EventHandler(ToolStripItem_GotFocus);
                        fontSizeComboBox.LostFocus -= new EventHandler(ToolStripItem_LostFocus);
                        fontSizeComboBox.SelectedIndexChanged -= new EventHandler(this.FontSizeComboBox_SelectedIndexChanged);
                        fontSizeComboBox.PressEnterKey -= new EventHandler(this.FontSizeComboBox_PressEnter);
                        fontSizeComboBox.DropDownClosed -= new EventHandler(fontSizeComboBox_DropDownClosed);
                    }
                }
            }


            /// <summary>
            /// Ignored while RefreshItemState runs, so clicks raised during an item update are not
            /// applied to the editor. The sender is cast to ToolStripActionButton and its
            /// ButtonAction picks the editor operation; actions not listed do nothing.
            /// </summary>
            private void ActionButton_Click(object sender, EventArgs e)
            {
                if (IsRefreshingItem) return;

                switch (((GrapeCity.Win.Spread.InputMan.CellType.ToolStripActionButton)sender).ButtonAction)
                {
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.AlignmentCenter:
                        this.AlignmentCenter();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.AlignmentLeft:
                        this.AlignmentLeft();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.AlignmentRight:
                        this.AlignmentRight();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Bold:
                        this.Bold();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Bullet:
                        this.Bullet();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Copy:
                        this.Copy();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Cut:
                        Cut();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Delete:
                        this.Delete();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.IndentDecrease:
                        this.IndentDecrease();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.IndentIncrease:
                        this.IndentIncrease();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.InsertImage:
                        this.InsertImage();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Italic:
                        this.Italic();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Paste:
                        this.Paste();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Redo:
                        this.Redo();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Strikeout:
                        this.Strikeout();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Underline:
                        this.Underline();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Undo:
                        this.Undo();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.SaveFile:
                        this.SaveFile();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.LoadFile:
                        this.LoadFile();
                        break;
                }
            }

            /// <summary>
            /// When a button's action is swapped, its checked and enabled state must be recomputed
            /// for the new action.
            /// </summary>
            private void actionButton_ToolStripButtonActionChanged(object sender, EventArgs e)
            {
                this.RefreshItemState();
            }

            /// <summary>
            /// Walks every tool strip item and copies the editor's selection state into it, with
            /// IsRefreshingItem set so the change handlers ignore the updates; the finally block
            /// clears the flag even if an item throws. Nothing happens when
            /// ShouldRefreshToolBarItem is false or the tool strip is gone.
            /// </summary>
            private void RefreshItemState()
            {
                if (!_owner.ShouldRefreshToolBarItem || this._owner.InnerToolStrip == null) return;
                try
                {
                    IsRefreshingItem = true;
                    for (int i = 0; i < this._owner.InnerToolStrip.Items.Count; i++)
                    {
                        if (this._owner.InnerToolStrip.Items[i] is GrapeCity.Win.Spread.InputMan.CellType.ToolStripActionButton)
                        {
                            GrapeCity.Win.Spread.InputMan.CellType.ToolStripActionButton actionButton = this._owner.InnerToolStrip.Items[i] as GrapeCity.Win.Spread.InputMan.CellType.ToolStripActionButton;
                            if (actionButton != null)
                            {
                                this.RefreshActionButtonState(actionButton);
                                continue;
                            }
                        }

                        if (this._owner.InnerToolStrip.Items[i] is GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox)
                        {
                            GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox fontNameComboBox = this._owner.InnerToolStrip.Items[i] as GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox;
                            // A focused font name box is skipped so text the user is typing is not
                            // overwritten.
                            if (fontNameComboBox != null && !fontNameComboBox.Focused)
                            {
                                string tempFontName = this._owner.InnerRichTextBox.GetSelectionFontName();
                                fontNameComboBox.SelectedFontName = tempFontName;
                                // If the name is non-empty but not in the list (index -1), a Font
                                // is built from it and its Name is tried instead, since Font may
                                // resolve the requested name to a different family; the rest of
                                // the loop body is then skipped.
                                if (!string.IsNullOrEmpty(tempFontName) && fontNameComboBox.SelectedIndex == -1)
                                {
                                    Font font = new Font(tempFontName, SystemFonts.DefaultFont.Size);
                                    fontNameComboBox.SelectedFontName = font.Name;
                                    continue;
                                }
                            }

                        }

                        if (this._owner.InnerToolStrip.Items[i] is GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox)
                        {
                            GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox fontSizeComboBox = this._owner.InnerToolStrip.Items[i] as GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox;
                            // A focused size box is skipped for the same reason; a reported size
                            // of -1 clears the box's selection, and a size equal to the current
                            // one leaves the box untouched.
                            if (fontSizeComboBox != null && !fontSizeComboBox.Focused)
                            {
                                float fontSize = this._owner.InnerRichTextBox.GetSelectionFontSize();
                                if (fontSize != -1)
                                {
                                    if (fontSize == fontSizeComboBox.SelectedFontSize)
                                    {
                                        continue;
                                    }
                                    fontSizeComboBox.SelectedFontSize = fontSize;
                                }
                                else
                                {
                                    fontSizeComboBox.SelectedIndex = -1;
                                }
                            }
                        }

                        if (this._owner.InnerToolStrip.Items[i] is GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton)
                        {
                            GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton foreColor = this._owner.InnerToolStrip.Items[i] as GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton;
                            if (foreColor != null)
                            {
                                // Color.Empty as the selection color selects the first entry of
                                // the fore color drop-down; any other color is shown directly.
                                if (this._owner.InnerRichTextBox.SelectionColor == Color.Empty)
                                {
                                    foreColor.DropDownSelectedIndex = 0;
                                }
                                else
                                {
                                    foreColor.DropDownColor = this._owner.InnerRichTextBox.SelectionColor;
                                }
                            }
                            continue;
                        }

                        // The back color button always takes the selection's background color,
                        // with no special case for Color.Empty.
                        if (this._owner.InnerToolStrip.Items[i] is GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton)
                        {
                            GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton backColor = this._owner.InnerToolStrip.Items[i] as GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton;
                            if (backColor != null)
                            {
                                backColor.DropDownColor = this._owner.InnerRichTextBox.SelectionBackColor;
                            }
                        }
                    }
                }
                finally
                {
                    IsRefreshingItem = false;
                }
            }

            /// <summary>
            /// Sets a button's Checked or Enabled from the current selection. Alignment buttons are
            /// checked only when GetSelectionAlignment succeeds and reports their own alignment;
            /// Bold, Italic, Underline, Strikeout and Bullet mirror the selection's formatting.
            /// Copy, Cut and Delete are enabled only with selected text, and Undo and Redo follow
            /// CanUndo and CanRedo. Other actions are left unchanged.
            /// </summary>
            private void RefreshActionButtonState(GrapeCity.Win.Spread.InputMan.CellType.ToolStripActionButton actionButton)
            {
                HorizontalAlignment textAlign;
                // The alignment is read once up front, even for buttons that are not alignment
                // buttons.
                bool res = _owner.InnerRichTextBox.GetSelectionAlignment(out textAlign);
                switch (actionButton.ButtonAction)
                {
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.AlignmentCenter:
                        if (res && textAlign == HorizontalAlignment.Center)
                        {
                            actionButton.Checked = true;
                        }
                        else
                        {
                            actionButton.Checked = false;
                        }
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.AlignmentLeft:
                        if (res && textAlign == HorizontalAlignment.Left)
                        {
                            actionButton.Checked = true;
                        }
                        else
                        {
                            actionButton.Checked = false;
                        }
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.AlignmentRight:
                        if (res && textAlign == HorizontalAlignment.Right)
                        {
                            actionButton.Checked = true;
                        }
                        else
                        {
                            actionButton.Checked = false;
                        }
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Bold:
                        actionButton.Checked = _owner.InnerRichTextBox.SelectionIsBold();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Underline:
                        actionButton.Checked = _owner.InnerRichTextBox.SelectionIsUnderLine();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Strikeout:
                        actionButton.Checked = _owner.InnerRichTextBox.SelectionIsStrikeOut();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Bullet:
                        if (_owner.InnerRichTextBox.SelectionBullet)
                        {
                            actionButton.Checked = true;
                        }
                        else
                        {
                            actionButton.Checked = false;
                        }
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Copy:
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Cut:
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Delete:
                        if (_owner.InnerRichTextBox.SelectedText != string.Empty)
                        {
                            actionButton.Enabled = true;
                        }
                        else
                        {
                            actionButton.Enabled = false;
                        }
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Italic:
                        actionButton.Checked = _owner.InnerRichTextBox.SelectionIsItalic();
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Redo:
                        if (_owner.InnerRichTextBox.CanRedo)
                        {
                            actionButton.Enabled = true;
                        }
                        else
                        {
                            actionButton.Enabled = false;
                        }
                        break;
                    case GrapeCity.Win.Spread.InputMan.CellType.ToolStripButtonAction.Undo:
                        if (_owner.InnerRichTextBox.CanUndo)
                        {
                            actionButton.Enabled = true;
                        }
                        else
                        {
                            actionButton.Enabled = false;
                        }
                        break;

                }
            }
            #endregion

            #region InnerControl
            /// <summary>
            /// Leaving the editor with the mouse removes the hover highlight unless focus is inside
            /// the view, in which case the focused highlight stays.
            /// </summary>
            private void InnerRichTextBox_MouseLeave(object sender, EventArgs e)
            {
                if (!this.InnerControlFocused)
                {
                    _owner.InnerBorder.IsActivedState = false;
                }
            }

            /// <summary>
            /// Hovering lights the border only when focus is outside the view and the form holding
            /// the editor contains focus, so an inactive window shows no hover highlight.
            /// </summary>
            private void InnerRichTextBox_MouseMove(object sender, MouseEventArgs e)
            {
                if (!this.InnerControlFocused)
                {
                    Form form = null;
                    if (this._owner.InnerRichTextBox != null)
                    {
                        form = this._owner.InnerRichTextBox.FindForm();
                    }

                    if (form != null && form.ContainsFocus)
                    {
                        _owner.InnerBorder.IsActivedState = true;
                    }
                }
            }

            /// <summary>
            /// If focus left the tool strip for neither an item drop-down nor the editor, the focus
            /// flag is cleared, the selection is hidden when HideSelection is set, and the view
            /// gets one lost-focus call. Otherwise focus stayed inside, so the selection is kept
            /// visible for the toolbar to act on.
            /// </summary>
            private void InnerToolStrip_LostFocus(object sender, EventArgs e)
            {
                if (this._owner.InnerRichTextBox == null) return;
                if (!this.ToolstripItemGetFocus() && !this._owner.InnerRichTextBox.Focused)
                {
                    this.InnerControlFocused = false;
                    if (this._owner.InnerRichTextBox.HideSelection)
                    {
                        this._owner.InnerRichTextBox.ShowSelection(false);
                    }

                    this._owner.OnLostFocus(EventArgs.Empty);
                }
                else
                {
                    this._owner.InnerRichTextBox.ShowSelection(true);
                }
            }

            /// <summary>
            /// Only the first entry of focus into the view raises the view's got-focus call; later
            /// moves between the editor, tool strip and items find the flag already set.
            /// </summary>
            private void InnerToolStrip_GotFocus(object sender, EventArgs e)
            {
                if (!this.InnerControlFocused)
                {
                    this.InnerControlFocused = true;
                    this._owner.OnGotFocus(EventArgs.Empty);
                }
            }

            /// <summary>
            /// Same single-entry rule for the combo boxes and color drop-downs hooked in
            /// InnerToolStrip_ItemAdded.
            /// </summary>
            private void ToolStripItem_GotFocus(object sender, EventArgs e)
            {
                if (!this.InnerControlFocused)
                {
                    this.InnerControlFocused = true;
                    this._owner.OnGotFocus(EventArgs.Empty);
                }
            }

            /// <summary>
            /// The editor gaining focus counts as the view gaining focus only when it was not
            /// already inside.
            /// </summary>
            private void InnerRichTextBox_GotFocus(object sender, EventArgs e)
            {
                if (!this.InnerControlFocused)
                {
                    this.InnerControlFocused = true;
                    this._owner.OnGotFocus(EventArgs.Empty);
                }
            }

            /// <summary>
            /// Item state is refreshed once the editor has a handle, since the selection queries
            /// need the handle to answer.
            /// </summary>
            private void InnerRichTextBox_HandleCreated(object sender, EventArgs e)
            {
                this.RefreshItemState();
            }

            /// <summary>
            /// Unlike the tool strip handlers, this does not test the editor's Focused, since the
            /// editor is the control losing focus; moving into the tool strip or a watched
            /// drop-down keeps the selection shown.
            /// </summary>
            private void InnerRichTextBox_LostFocus(object sender, EventArgs e)
            {
                if (!(this.ToolstripItemGetFocus()))
                {
                    this.InnerControlFocused = false;


                    if (this._owner.InnerRichTextBox != null && this._owner.InnerRichTextBox.HideSelection)
                    {
                        this._owner.InnerRichTextBox.ShowSelection(false);
                    }

                    this._owner.OnLostFocus(EventArgs.Empty);
                }
                else
                {
                    if (this._owner.InnerRichTextBox != null)
                    {
                        this._owner.InnerRichTextBox.ShowSelection(true);
                    }
                }
            }

            /// <summary>
            /// Shared by the combo boxes and color drop-downs: focus counts as gone only if no
            /// watched item and not the editor has it.
            /// </summary>
            private void ToolStripItem_LostFocus(object sender, EventArgs e)
            {
                if (this._owner.InnerRichTextBox == null) return;
                if (!(this.ToolstripItemGetFocus()) && !this._owner.InnerRichTextBox.Focused)
                {
                    this.InnerControlFocused = false;


                    if (this._owner.InnerRichTextBox.HideSelection)
                    {
                        this._owner.InnerRichTextBox.ShowSelection(false);
                    }

                    this._owner.OnLostFocus(EventArgs.Empty);
                }
                else
                {
                    this._owner.InnerRichTextBox.ShowSelection(true);
                }
            }

            /// <summary>
            /// Reports whether focus is in the tool strip or in a color split button's drop-down;
            /// the drop-downs are checked one by one before falling back to ContainsFocus on the
            /// strip. Returns false without an owner or tool strip.
            /// </summary>
            private bool ToolstripItemGetFocus()
            {
                if (this._owner == null || this._owner.InnerToolStrip == null)
                    return false;

                for (int i = 0; i < this._owner.InnerToolStrip.Items.Count; i++)
                {
                    if (this._owner.InnerToolStrip.Items[i] is GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton)
                    {
                        if (((GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton)this._owner.InnerToolStrip.Items[i]).DropDown.Focused)
                        {
                            return true;
                        }
                    }

                    if (this._owner.InnerToolStrip.Items[i] is GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton)
                    {
                        if (((GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton)this._owner.InnerToolStrip.Items[i]).DropDown.Focused)
                        {
                            return true;
                        }
                    }
                }

                return _owner.InnerToolStrip.ContainsFocus;
            }

            /// <summary>
            /// Moving the caret or selection changes which formatting, alignment and clipboard
            /// actions apply, so every item is refreshed.
            /// </summary>
            private void InnerRichTextBox_SelectionChanged(object sender, EventArgs e)
            {
                this.RefreshItemState();
            }

            /// <summary>
            /// Clearing the undo buffer changes Undo and Redo availability.
            /// </summary>
            private void InnerRichTextBox_ClearUndoEvent(object sender, EventArgs e)
            {
                this.RefreshItemState();
            }

            /// <summary>
            /// Pressing Enter in the size box returns focus to the editor, which fires the leave
            /// and focus handlers that apply the size.
            /// </summary>
            private void FontSizeComboBox_PressEnter(object sender, EventArgs e)
            {
                this._owner.InnerRichTextBox.Focus();
            }

            private void fontNameComboBox_PressEnterKey(object sender, EventArgs e)
            {
                this._owner.InnerRichTextBox.Focus();
            }

            /// <summary>
            /// Skipped during a refresh, since RefreshItemState itself sets SelectedFontName; a
            /// user choice applies the font name to the selection, then items are refreshed to show
            /// the result.
            /// </summary>
            private void FontNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (IsRefreshingItem) return;

                GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox comboBox = sender as GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox;
                if (comboBox != null)
                {
                    this.SetFontName(comboBox.SelectedFontName);
                    this.RefreshItemState();
                }
            }

            /// <summary>
            /// Same guard as the font name handler; the size is applied through SetFontSize, which
            /// drops values outside its range.
            /// </summary>
            private void FontSizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (IsRefreshingItem) return;
                GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox comboBox = sender as GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox;
                if (comboBox != null)
                {
                    this.SetFontSize(comboBox.SelectedFontSize);
                    this.RefreshItemState();
                }
            }

            /// <summary>
            /// Closing the size drop-down hands focus back to the editor so typing continues there.
            /// </summary>
            private void fontSizeComboBox_DropDownClosed(object sender, EventArgs e)
            {
                this._owner.InnerRichTextBox.Focus();
            }

            private void fontNameComboBox_DropDownClosed(object sender, EventArgs e)
            {
                this._owner.InnerRichTextBox.Focus();
            }

            /// <summary>
            /// Re-applies the box's current size when focus leaves it, discarding any exception;
            /// SetFontSize still filters the value's range.
            /// </summary>
            private void FontSizeComboBox_Leave(object sender, EventArgs e)
            {
                if (IsRefreshingItem) return;
                GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox comboBox = sender as GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontSizeComboBox;
                if (comboBox != null)
                {
                    try
                    {
                        this.SetFontSize(Convert.ToSingle(comboBox.SelectedFontSize));
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Re-applies the box's current font name when focus leaves it; empty names are ignored
            /// by SetFontName and exceptions are discarded.
            /// </summary>
            private void fontNameComboBox_Leave(object sender, EventArgs e)
            {
                if (IsRefreshingItem)
                    return;

                GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox comboBox = sender as GrapeCity.Win.Spread.InputMan.CellType.ToolStripFontNameComboBox;
                if (comboBox != null)
                {
                    try
                    {
                        this.SetFontName(comboBox.SelectedFontName);
                    }
                    catch { }
                }
            }

            /// <summary>
            /// Picking from the drop-down applies the drop-down's color, while a button click
            /// applies the button's color.
            /// </summary>
            private void BackColor_SelectedIndexChanged(object sender, GrapeCity.Win.Spread.InputMan.CellType.ClickedEventArgs e)
            {
                this.SetBackColor(((GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton)sender).DropDownColor);
            }

            private void BackColor_Click(object sender, EventArgs e)
            {
                this.SetBackColor(((GrapeCity.Win.Spread.InputMan.CellType.ToolStripBackColorSplitButton)sender).ButtonColor);
            }

            private void ForeColor_SelectedIndexChanged(object sender, GrapeCity.Win.Spread.InputMan.CellType.ClickedEventArgs e)
            {
                this.SetForeColor(((GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton)sender).DropDownColor);
            }

            private void ForeColor_ButtonClick(object sender, EventArgs e)
            {
                SetForeColor(((GrapeCity.Win.Spread.InputMan.CellType.ToolStripForeColorSplitButton)sender).ButtonColor);
            }
            #endregion
            #endregion

            #region Process ToolBar Click
            /// <summary>
            /// These wrappers act on the editor's current selection and clipboard; Delete clears
            /// the selection rather than placing it on the clipboard.
            /// </summary>
            internal void Copy()
            {
                this._owner.InnerRichTextBox.Copy();
            }

            internal void Paste()
            {
                this._owner.InnerRichTextBox.Paste();
            }

            internal void Cut()
            {
                this._owner.InnerRichTextBox.Cut();
            }

            internal void Undo()
            {
                this._owner.InnerRichTextBox.Undo();
            }

            internal void Redo()
            {
                this._owner.InnerRichTextBox.Redo();
            }

            internal void Delete()
            {
                this._owner.InnerRichTextBox.ClearSelection();
            }

            /// <summary>
            /// Lets the user pick an image file, decodes it with Image.FromStream, places it on the
            /// clipboard and pastes it into the editor, then clears the clipboard; whatever the
            /// clipboard held beforehand is lost. A cancelled dialog, undecodable file or clipboard
            /// failure returns without changing the editor, and other exceptions are discarded.
            /// </summary>
            internal void InsertImage()
            {
                OpenFileDialog myImageOpenFileDialog = new OpenFileDialog();
                Image myImage = null;
                System.IO.Stream myStream = null;
                // The three placeholders are filled with the bitmap, all-pictures and all-files
                // labels from SR.GetString, and each pair of segments is one display label and its
                // pattern.
                myImageOpenFileDialog.Filter = string.Format("{0}(*.bmp)|*.BMP;|JPEG(*.JPG,*.JPEG,*.JPE,*.JFIF)|*.JPG;*.JPEG;*.JPE;*.JFIF|GIF(*.GIF)|*.GIF|TIFF(*.TIF,*.TIFF)" +
                                                                         "| *.TIF;*.TIFF|PNG(*.PNG)|*.PNG|ICO(*.ICO)|*.ICO|{1}|*.BMP;*.JPG;*.JPEG;*.JPE;*.JFIF;*.GIF;*.TIF;*.TIFF;*.PNG;*.ICO" +
                                                                         "|{2} (*.*)|*.*", SR.GetString("FileType.BitmapFiles"), SR.GetString("FileType.AllPictureFiles"), SR.GetString("FileType.AllFiles"));
                myImageOpenFileDialog.FilterIndex = 0;
                myImageOpenFileDialog.RestoreDirectory = true;

                if (myImageOpenFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        if ((myStream = myImageOpenFileDialog.OpenFile()) != null)
                        {
                            using (myStream)
                            {
                                try
                                {
                                    myImage = Image.FromStream(myStream);
                                }
                                catch
                                {
                                    return;
                                }

                                // The clipboard is cleared first so the paste below sees only the
                                // image.
                                Clipboard.Clear();
                                try
                                {
                                    // SetDataObject with copy true keeps the data after the
                                    // process exits, and retries the clipboard up to 10 times at
                                    // 100 ms intervals if it is busy.
                                    Clipboard.SetDataObject(myImage, true, 10, 100);
                                }
                                catch
                                {
                                    return;
                                }

                                this._owner.InnerRichTextBox.Paste();
                                Clipboard.Clear();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Asks for a target path and saves the editor's content there with
            /// RichTextBox.SaveFile(string), which writes RTF; a cancelled dialog or an empty name
            /// does nothing, and save errors are discarded.
            /// </summary>
            internal void SaveFile()
            {
                SaveFileDialog myFileDialog = new SaveFileDialog();
                //设置默认文件扩展名"RTF"
                myFileDialog.DefaultExt = "*.rtf";
                //设置默认文件类型的显示选项"Rich Text Format*.rtf|*.rtf"
                myFileDialog.Filter = string.Format("{0}|*.rtf", SR.GetString("FileType.RTFFiles"));
                if (myFileDialog.ShowDialog() == DialogResult.OK && myFileDialog.FileName.Length > 0)
                {
                    try
                    {
                        this._owner.InnerRichTextBox.SaveFile(myFileDialog.FileName);
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Loads a chosen file by trying RichText first, then PlainText, TextTextOleObjs and
            /// UnicodePlainText, stopping at the first format that loads. Example: a .txt file
            /// fails as RTF, since RichText loading throws on non-RTF content, and then loads as
            /// plain text. If all four throw, the editor is left unchanged.
            /// </summary>
            internal void LoadFile()
            {
                OpenFileDialog myFileDialog = new OpenFileDialog();
                myFileDialog.DefaultExt = "*.rtf";
                myFileDialog.Filter = string.Format("{0}(*.rtf)|*.rtf|{1}(*.txt)|*.txt|{2} (*.*)|*.*", SR.GetString("FileType.RTFFiles"),
                                                                                                  SR.GetString("FileType.TXTFiles"), SR.GetString("FileType.AllFiles"));

                if (myFileDialog.ShowDialog() == DialogResult.OK && myFileDialog.FileName.Length > 0)
                {
                    try
                    {
                        this._owner.InnerRichTextBox.LoadFile(myFileDialog.FileName, RichTextBoxStreamType.RichText);
                    }
                    catch
                    {

                        try
                        {
                            this._owner.InnerRichTextBox.LoadFile(myFileDialog.FileName, RichTextBoxStreamType.PlainText);
                        }
                        catch
                        {
                            try
                            {
                                this._owner.InnerRichTextBox.LoadFile(myFileDialog.FileName, RichTextBoxStreamType.TextTextOleObjs);
                            }
                            catch
                            {
                                try
                                {
                                    this._owner.InnerRichTextBox.LoadFile(myFileDialog.FileName, RichTextBoxStreamType.UnicodePlainText);
                                }
                                catch
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Alignment setters apply to the paragraphs of the current selection; the toolbar's
            /// checked state follows on the next selection or text refresh.
            /// </summary>
            internal void AlignmentLeft()
            {
                this._owner.InnerRichTextBox.SelectionAlignment = HorizontalAlignment.Left;
            }

            internal void AlignmentCenter()
            {
                this._owner.InnerRichTextBox.SelectionAlignment = HorizontalAlignment.Center;
            }

            internal void AlignmentRight()
            {
                this._owner.InnerRichTextBox.SelectionAlignment = HorizontalAlignment.Right;
            }

            /// <summary>
            /// Toggles bullets for the selection by flipping the current SelectionBullet value.
            /// </summary>
            internal void Bullet()
            {
                if (!_owner.InnerRichTextBox.SelectionBullet)
                {
                    _owner.InnerRichTextBox.SelectionBullet = true;
                }
                else
                {
                    _owner.InnerRichTextBox.SelectionBullet = false;
                }
            }

            /// <summary>
            /// Step size for the indent buttons, in the pixel units of SelectionIndent; static, so
            /// every controller uses the same step.
            /// </summary>
            private static int SELECTION_INDENT = 5;
            /// <summary>
            /// Each click shifts the selection's indent by the step, e.g. 0 to 5 to 10, then
            /// refreshes items.
            /// </summary>
            internal void IndentIncrease()
            {
                _owner.InnerRichTextBox.SelectionIndent += SELECTION_INDENT;
                this.RefreshItemState();
            }

            internal void IndentDecrease()
            {
                _owner.InnerRichTextBox.SelectionIndent -= SELECTION_INDENT;
                this.RefreshItemState();
            }

            /// <summary>
            /// Reads whether the selection is bold and sets the opposite, then refreshes so the
            /// Bold button's checked state matches.
            /// </summary>
            internal void Bold()
            {
                this._owner.InnerRichTextBox.SetSelectionBold(!this._owner.InnerRichTextBox.SelectionIsBold());
                this.RefreshItemState();
            }

            /// <summary>
            /// Same read-then-invert toggle for italic.
            /// </summary>
            internal void Italic()
            {
                this._owner.InnerRichTextBox.SetSelectionItalic(!this._owner.InnerRichTextBox.SelectionIsItalic());
                this.RefreshItemState();
            }

            /// <summary>
            /// Same toggle for underline via SelectionIsUnderLine and SetSelectionUnderLine.
            /// </summary>
            internal void Underline()
            {
                this._owner.InnerRichTextBox.SetSelectionUnderLine(!this._owner.InnerRichTextBox.SelectionIsUnderLine());
                this.RefreshItemState();
            }

            /// <summary>
            /// Same toggle for strikeout, using the editor's SetSelecitonStrikeout method as named.
            /// </summary>
            internal void Strikeout()
            {
                this._owner.InnerRichTextBox.SetSelecitonStrikeout(!this._owner.InnerRichTextBox.SelectionIsStrikeOut());
                this.RefreshItemState();
            }

            internal void SelecteAll()
            {
                this._owner.InnerRichTextBox.SelectAll();
            }

            /// <summary>
            /// Null or empty names are ignored, so clearing the font name box leaves the
            /// selection's font alone.
            /// </summary>
            internal void SetFontName(string fontName)
            {
                if (fontName != null && fontName != string.Empty)
                {
                    this._owner.InnerRichTextBox.SetSelectionFontName(fontName);
                }
            }

            /// <summary>
            /// Accepted only when the integer part is from 1 to 72: 0.5 truncates to 0 and is
            /// ignored, 72.9 truncates to 72 and is applied, 73 is ignored.
            /// </summary>
            internal void SetFontSize(float fontSize)
            {
                if (((int)fontSize > 0 && (int)fontSize <= 72))
                {
                    this._owner.InnerRichTextBox.SetSelectionSize(fontSize);
                }
            }

            /// <summary>
            /// Applies the color to the selection as given, including Color.Empty, unlike
            /// SetBackColor.
            /// </summary>
            internal void SetForeColor(Color foreColor)
            {
                this._owner.InnerRichTextBox.SelectionColor = foreColor;
            }

            /// <summary>
            /// Color.Empty means no background color, so the selection's back color is cleared
            /// instead of assigned.
            /// </summary>
            internal void SetBackColor(Color backColor)
            {

                if (backColor == Color.Empty)
                {
                    this._owner.InnerRichTextBox.ClearSelectionBackColor();
                }
                else
                {
                    this._owner.InnerRichTextBox.SelectionBackColor = backColor;
                }
            }
            #endregion Process ToolBar Click

            #region Service
            /// <summary>
            /// Set true by the first got-focus handler and false once focus leaves the editor, tool
            /// strip and watched items; the view's Focused property reads it.
            /// </summary>
            internal bool InnerControlFocused
            {
                get { return _isInnerControlGetFocus; }
                set { _isInnerControlGetFocus = value; }
            }

            #endregion Service

            private bool _isInnerControlGetFocus;
            /// <summary>
            /// Set only by RefreshItemState; the change handlers check it to ignore updates made
            /// while items are being synced.
            /// </summary>
            private bool IsRefreshingItem;
        }
    }
}
