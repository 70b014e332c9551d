/*
 * Builds a WinForms report-viewer toolbar and wires its buttons, page box and zoom box to a
 * ToolbarViewModel. It can switch between a large, touch-sized Modern look and a Default look. The
 * constructor runs the designer layout, then applies the Modern styles and icons, because _mode
 * starts as Modern. BindToModel should be called once with the view model: it hooks each item to a
 * model command or property and turns keys and mouse-wheel input on the page box into page
 * navigation. SetMode later swaps the zoom combo host at item index 10, rebinds it, and reapplies
 * icons and styles, while _disposed tells late binding callbacks to stop touching controls.
 */
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Model;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using static GrapeCity.QuaveRen.Viewer.Common.Internal.BindingExtensions;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
    /// <summary>
    /// A ToolStrip whose items are created by InitializeComponent in a fixed order, so code that
    /// addresses items by position depends on that order.
    /// </summary>
    class TouchModeToolstrip : ToolStrip
    {
        private IContainer components;
        /// <summary>
        /// Set by Dispose and read inside binding callbacks on the page box, so that model
        /// notifications arriving after disposal do not write to a disposed text box.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Reads the control of whatever host tstbCurrentZoom currently holds, so it follows the
        /// host that SetMode puts in its place. The as-cast gives null if that control is not a
        /// ZoomComboBox.
        /// </summary>
        private ZoomComboBox CurrentZoomComboBox { get => tstbCurrentZoom.Control as ZoomComboBox; }

        public TouchModeToolstrip()
        {
            // Must run first, because every item field used below is created here.
            InitializeComponent();
            // The _mode field initializer has already set Modern, so this branch configures the
            // combo box the designer created. The drop-down is made 2 pixels wider than the host
            // to cover the border of the toolbar button.
            if (CurrentZoomComboBox is ModernZoomComboBox modernZoom)
            {
                modernZoom.UITheme = _mode;
                modernZoom.DropDownOffsetX = -4;
                modernZoom.DropDownOffsetY = 18;
                modernZoom.DropDownWidth = tstbCurrentZoom.Width + 2;
            }
            // Both calls see Modern here. They replace the designer's 24px icons and Default sizes
            // with the 30px icons and 48-pixel touch sizes.
            SwitchStyles(_mode);
            SwitchIcons(_mode);

            ToolStripTextBoxDisposeHelper.CreateToolStripDisposeHelpers(this);

            this.GripStyle = ToolStripGripStyle.Hidden; // hide left tool bar drag
            cancelButton.Visible = false;
            // The height scales with the combo's horizontal DPI against the 96 DPI baseline, and
            // the cast truncates. For example, at 144 DPI, 17 * 144 / 96 = 25.5 becomes 25.
            CurrentZoomComboBox.ItemHeight = (int)(17 * CurrentZoomComboBox.DpiX / 96); // at normal zoom level it was slightly higher
            tstbCurrent.TextBox.Multiline = true;
        }

        /// <summary>
        /// Connects every toolbar item to the view model. Most items use the Bind extensions: one
        /// form runs a command, with an optional fixed parameter, and the other pushes a model
        /// property into a control setter. A null model is rejected before any handler is attached.
        /// </summary>
        public void BindToModel(ToolbarViewModel model, bool isTouchSupported)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            // A negative wheel delta (scrolling down) moves to the next page. A zero or positive
            // delta moves to the previous one. Each move first checks CanExecute, so nothing
            // happens at the first or last page.
            tstbCurrent.TextBox.MouseWheel += (_, e) => //when scrolling with the mouse, scroll pages
            {
                var delta = e.Delta;
                if (delta < 0)
                {
                    if (model.GoNextPage.CanExecute(null))
                        model.GoNextPage.Execute(null);
                }
                else if (model.GoPreviousPage.CanExecute(null))
                    model.GoPreviousPage.Execute(null);
            };

            tsbZoomIn.Bind(model.ZoomIn);
            tsbZoomOut.Bind(model.ZoomOut);
            CurrentZoomComboBox.BindToModel(model);
            // FitWidth and FitPage each get two bindings. One keeps Checked in step with the model
            // flag, and the other runs SetZoomMode with that button's zoom mode when it is
            // clicked.
            tsbFitWidth.Bind(model, m => m.IsFitWidth, (btn, b) => btn.Checked = b);
            tsbFitWidth.Bind(model.SetZoomMode, ZoomMode.FitWidth);
            tsbFitPage.Bind(model, m => m.IsFitPage, (btn, b) => btn.Checked = b);
            tsbFitPage.Bind(model.SetZoomMode, ZoomMode.FitPage);
            tsbPrint.Bind(model.Print);
            tsbToogleSidebar.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
            tsbToogleSidebar.Bind(model, m => m.SidebarVisible, (btn, b) => btn.Checked = b);
            // Together with the binding above, this makes the sidebar state two-way: a model
            // change sets Checked, and a click that flips Checked writes the value back to
            // SidebarVisible.
            tsbToogleSidebar.CheckedChanged += (a, b) => { model.SidebarVisible = tsbToogleSidebar.Checked; };

            tsbSinglePage.Bind(model, m => m.IsSinglePage, (btn, b) => btn.Checked = b);
            tsbSinglePage.Bind(model.SetViewType, new ViewTypeParameters(ViewType.SinglePage));
            tsbSinglePage.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
            tsbMultiPageMode.Bind(model, m => m.IsUIEnabled, (btn, hd) => btn.Enabled = hd);
            // The multi-page drop-down has no fixed parameter. The grid size picked by the user
            // becomes the row count (Height) and column count (Width) passed to SetViewType.
            tsbMultiPageMode.GridSizeSelected += (sender, args) => model.SetViewType.Execute(new ViewTypeParameters(ViewType.MultiplePages, args.NewGridSize.Height, args.NewGridSize.Width));
            tsbContinuousMode.Bind(model, m => m.IsContinuous, (btn, b) => btn.Checked = b);
            tsbContinuousMode.Bind(model.SetViewType, new ViewTypeParameters(ViewType.Continuous));
            tsbContinuousMode.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);

            tsbFind.Bind(model.DisplayFindDialog);
            // AllowGalleyMode can hide the whole button, while GalleyMode only controls its
            // checked state.
            tsbGalleyMode.Bind(model, m => m.AllowGalleyMode, (btn, b) => btn.Visible = b);
            tsbGalleyMode.Bind(model, m => m.GalleyMode, (btn, b) => btn.Checked = b);
            tsbGalleyMode.Bind(model.SetGalleyMode);
            tsbCopy.Bind(model.CopySelection);

            // These callbacks can still fire after the toolbar is disposed, so they check
            // _disposed before touching the text box.
            tstbCurrent.Bind(model, m => m.IsUIEnabled, (t, hd) => { if (!_disposed) t.Enabled = hd; });
            tstbCurrent.Bind(model, m => m.CurrentPageAndCount, (box, s) => { if (!_disposed) Viewer.SafeWin32Call(() => box.Text = s); });
            // Only a true value acts: it moves focus into the page box. A false value leaves focus
            // where it is.
            tstbCurrent.Bind(model, m => m.PageNumberHasFocus, (box, b) => { if (b) box.Focus(); });
            // Enter hands the typed text to CurrentPageAndCount, leaving its interpretation to the
            // model. Up and Down are marked handled so the multiline text box does not also act on
            // the arrow keys, and they page only when the command can execute.
            tstbCurrent.KeyDown += (_, e) =>
            {
                switch (e.KeyCode)
                {
                    case Keys.Enter:
                        model.CurrentPageAndCount = tstbCurrent.Text;
                        break;
                    case Keys.Up:
                        e.Handled = true;
                        if (model.GoPreviousPage.CanExecute(null))
                            model.GoPreviousPage.Execute(null);
                        break;
                    case Keys.Down:
                        e.Handled = true;
                        if (model.GoNextPage.CanExecute(null))
                            model.GoNextPage.Execute(null);
                        break;
                }
            };
            tstbCurrent.KeyPress += (_, e) =>
            {
                // Suppresses the ding sound each time the enter key is pressed
                if (e.KeyChar == '\r')
                    e.Handled = true;
            };
            // Resets the model flag once the box loses focus, so the flag does not stay true after
            // the user has left the page box.
            tstbCurrent.LostFocus += (_, e) => model.PageNumberHasFocus = false;

            tsbFirstPage.Bind(model.GoFirstPage);
            tsbPrevPage.Bind(model.GoPreviousPage);
            tsbNextPage.Bind(model.GoNextPage);
            tsbLastPage.Bind(model.GoLastPage);

            tsbHistoryBack.Bind(model.GoHistoryBack);
            tsbHistoryForward.Bind(model.GoHistoryNext);

            // The separator and the back-to-parent button share the AllowBackToParent binding, so
            // the separator never remains on its own.
            tsSep9.Bind(model, m => m.AllowBackToParent, (btn, b) => btn.Visible = b);
            tsbBackToParent.Bind(model.BackToParentReport);
            tsbBackToParent.Bind(model, m => m.AllowBackToParent, (btn, b) => btn.Visible = b);

            tsbRefresh.Bind(model.RefreshReport);
            cancelButton.Bind(model.CancelLoading);
            // While loading can be cancelled, the cancel button takes the place of Refresh, and
            // the two are never shown together. Layout is suspended around the two changes so the
            // strip is laid out once, after both take effect.
            model.Listen(m => m.AllowCancel, () =>
            {
                SuspendLayout();
                tsbRefresh.Visible = !model.AllowCancel;
                cancelButton.Visible = model.AllowCancel;
                ResumeLayout(true);
            });
            // The three mouse-mode buttons act as a radio group. Each one is checked only when
            // MouseMode equals its own mode, and a click sets that mode.
            tsbPanMode.Bind(model, m => m.MouseMode, (
                (btn, mode) => btn.Checked = mode == MouseMode.Pan));
            tsbPanMode.Bind(model.SetMouseMode, MouseMode.Pan);
            tsbSnapshot.Bind(model, m => m.MouseMode, (
                (btn, mode) => btn.Checked = mode == MouseMode.Snapshot));
            tsbSnapshot.Bind(model.SetMouseMode, MouseMode.Snapshot);
            tsbCopySelect.Bind(model, m => m.MouseMode, (
                (btn, mode) => btn.Checked = mode == MouseMode.CopySelect));
            tsbCopySelect.Bind(model.SetMouseMode, MouseMode.CopySelect);

            annotationsDropdown.BindToModel(model);

            // The separator's visibility and the touch button's visibility and checked state are
            // converted through isTouchSupported, so the same model values can yield different
            // results on machines without touch support.
            tsSep12.Bind(model, m => m.TouchModeButtonVisibility, (s, v) => s.Visible = v.ToBool(isTouchSupported));
            tsbTouchMode.Bind(model, m => m.TouchMode, (btn, mode) => btn.Checked = mode.ToBool(isTouchSupported));
            tsbTouchMode.Bind(model, m => m.TouchModeButtonVisibility, (btn, v) => btn.Visible = v.ToBool(isTouchSupported));
            // The command parameter is computed from the button's Checked state each time the
            // command runs, not fixed at bind time.
            tsbTouchMode.Bind(model.SetTouchMode, () => this.tsbTouchMode.Checked.ToTouchMode());
            tsbTouchMode.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
        }

        /// <summary>
        /// Starts as Modern. The constructor styles the toolbar for this value, and SetMode
        /// compares against it to skip a switch to the current theme.
        /// </summary>
        private UITheme _mode = UITheme.Modern;
        /// <summary>
        /// Does nothing when the theme is unchanged. Otherwise it records the theme, replaces the
        /// zoom combo host with one of the matching type, and then reapplies icons and styles for
        /// the new theme.
        /// </summary>
        public void SetMode(UITheme mode, ToolbarViewModel model)
        {
            if (_mode == mode)
                return;

            _mode = mode;
            switch (mode)
            {
                // The new host must be bound to the model before it enters the Items collection,
                // because the old host's bindings do not carry over.
                case UITheme.Default:
                    // change zoom combo box
                    tstbCurrentZoom = new ToolStripControlHost(new TouchModeZoomComboBox());
                    CurrentZoomComboBox.BindToModel(model);

                    // remove the old control
                    this.Items.RemoveAt(10);
                    this.Items.Insert(10, tstbCurrentZoom);

                    break;
                case UITheme.Modern:
                    // _mode was already set to mode above, so at this point it equals Modern and
                    // the code goes on to build the new combo box.
                    if (_mode != UITheme.Modern)
                        break;

                    // change zoom combo box
                    var zoomCombo = new ModernZoomComboBox
                    {
                        UITheme = _mode,
                        DropDownOffsetX = -4,
                        DropDownOffsetY = 18,
                        DropDownWidth = tstbCurrentZoom.Width + 2 //width + width of toolbar button's border
                    };
                    tstbCurrentZoom = new ToolStripControlHost(zoomCombo);
                    CurrentZoomComboBox.BindToModel(model);

                    // remove the old control
                    this.Items.RemoveAt(10);
                    this.Items.Insert(10, tstbCurrentZoom);
                    break;
            }

            // Runs after the swap, so SwitchStyles finds and styles the new zoom host while it
            // loops over Items.
            SwitchIcons(mode);
            SwitchStyles(mode);
        }

        /// <summary>
        /// Restyles each item for a theme. Modern uses the custom renderer, 4-pixel padding and
        /// margins, 48-pixel buttons, and rounded borders painted on the zoom host and the page
        /// box. Default goes back to the professional renderer and reapplies each item's designer
        /// resources.
        /// </summary>
        private void SwitchStyles(UITheme mode)
        {
            switch (mode)
            {
                // Each Modern pass adds the rounded-border handler to the zoom host and the text
                // box. The Default branch removes the same handler.
                case UITheme.Modern:
                    (tsbMultiPageMode.DropDown as MultiPageDropdown).SetMode(mode);
                    annotationsDropdown.SetMode(mode);
                    Renderer = new ModernToolStripRenderer();
                    for (int i = 0; i < Items.Count; i++)
                    {
                        Items[i].Padding = new Padding(4, 4, 4, 4);
                        Items[i].Margin = new Padding(4, 4, 4, 4);
                        if (Items[i] is ToolStripControlHost host &&
                            host.Control is ZoomComboBox zoommCombo)
                        {
                            host.Paint += PaintRoundedBorder;
                            zoommCombo.ArrowBackColor = System.Drawing.Color.Transparent;
                            zoommCombo.ArrowBackDisabledColor = System.Drawing.Color.Transparent;
                            zoommCombo.HoverArrowBackColor = System.Drawing.Color.Transparent;
                            zoommCombo.CheckedArrowBackColor = System.Drawing.Color.Transparent;
                            // The Region clips the combo box to exactly 90 by 48 pixels, matching
                            // the size set just before it.
                            zoommCombo.Size = new System.Drawing.Size(90, 48);
                            zoommCombo.Region = new Region(new Rectangle(0, 0, 90, 48));
                            zoommCombo.BorderStyle = ButtonBorderStyle.None;
                        }
                        else if (Items[i] is ToolStripTextBox text)
                        {
                            text.Size = new System.Drawing.Size(90, 56);
                            text.BackColor = Color.White;
                            text.Paint += PaintRoundedBorder;
                            text.BorderStyle = System.Windows.Forms.BorderStyle.None;
                        }
                        else if (Items[i] is ToolStripDropDownButton dropDown)
                        {
                            dropDown.ShowDropDownArrow = false;
                            dropDown.Size = new Size(48, 48);
                        }
                        else if (Items[i] is ToolStripButton btn)
                            btn.Size = new Size(48, 48);
                    }
                    break;
                case UITheme.Default:
                    (tsbMultiPageMode.DropDown as MultiPageDropdown).SetMode(mode);
                    annotationsDropdown.SetMode(mode);
                    // Default reloads each item's designer resources by the item's Name. This
                    // restores sizes and other designer-set values that the Modern branch
                    // overrode, so item names must match their resource keys.
                    Renderer = new ToolStripProfessionalRenderer();
                    ComponentResourceManager resources = new ComponentResourceManager(typeof(TouchModeToolstrip));
                    for (int i = 0; i < Items.Count; i++)
                    {
                        // The margin of 1 above and 2 below, with no padding, differs from the
                        // uniform 4-pixel values used by the Modern branch.
                        Items[i].Padding = new Padding(0, 0, 0, 0);
                        Items[i].Margin = new Padding(0, 1, 0, 2);
                        resources.ApplyResources(Items[i], Items[i].Name);
                        if (Items[i] is ToolStripControlHost host &&
                            host.Control is ZoomComboBox zoommCombo)
                        {
                            host.Paint -= PaintRoundedBorder;
                            zoommCombo.ArrowBackColor = System.Drawing.SystemColors.Control;
                            zoommCombo.ArrowBackDisabledColor = System.Drawing.SystemColors.Control;
                            // The hover color is an opaque light blue (alpha 255), while the other
                            // arrow colors follow the system control color.
                            zoommCombo.HoverArrowBackColor = Color.FromArgb(255, 179, 215, 243);
                            // Setting Region to null removes the 90 by 48 clip applied in the
                            // Modern branch.
                            zoommCombo.Region = null;
                            zoommCombo.BorderStyle = ButtonBorderStyle.Solid;
                        }
                        else if (Items[i] is ToolStripTextBox text)
                        {
                            text.BackColor = System.Drawing.SystemColors.Window;
                            text.Paint -= PaintRoundedBorder;
                            text.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                        }
                        else if (Items[i] is ToolStripDropDownButton dropDown)
                            dropDown.ShowDropDownArrow = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets every button image from one of two resource sets: the 30px modern icons or the 24px
        /// icons the designer also uses. Both lists cover the same buttons, so a new button needs
        /// an entry in each.
        /// </summary>
        private void SwitchIcons(UITheme mode)
        {
            switch (mode)
            {
                case UITheme.Modern:
                    tsbToogleSidebar.Image = Resources.CmdIcon_toc_modern_30px;
                    tsbPrint.Image = Resources.CmdIcon_print_modern_30px;
                    tsbGalleyMode.Image = Resources.CmdIcon_GalleyMode_modern_30px;
                    tsbCopy.Image = Resources.CmdIcon_Copy_modern_30px;
                    tsbFind.Image = Resources.CmdIcon_search_modern_30px;
                    tsbZoomOut.Image = Resources.CmdIcon_zoomout_modern_30px;
                    tsbZoomIn.Image = Resources.CmdIcon_zoomin_modern_30px;
                    tsbFitWidth.Image = Resources.CmdIcon_fitWidth_modern_30px;
                    tsbFitPage.Image = Resources.CmdIcon_fitPage_modern_30px;
                    tsbSinglePage.Image = Resources.CmdIcon_singlepage_modern_30px;
                    tsbContinuousMode.Image = Resources.CmdIcon_Continuous_modern_30px;
                    tsbMultiPageMode.Image = Resources.CmdIcon_multipage_modern_30px;
                    tsbFirstPage.Image = Resources.CmdIcon_firstpage_modern_30px;
                    tsbPrevPage.Image = Resources.CmdIcon_previouspage_modern_30px;
                    tsbNextPage.Image = Resources.CmdIcon_nextpage_modern_30px;
                    tsbLastPage.Image = Resources.CmdIcon_lastpage_modern_30px;
                    tsbHistoryBack.Image = Resources.CmdIcon_Backward_modern_30px;
                    tsbHistoryForward.Image = Resources.CmdIcon_forward_modern_30px;
                    tsbBackToParent.Image = Resources.CmdIcon_BackToParent_modern_30px;
                    tsbRefresh.Image = Resources.CmdIcon_Refresh_modern_30px;
                    tsbPanMode.Image = Resources.CmdIcon_MouseModePan_modern_30px;
                    tsbCopySelect.Image = Resources.CmdIcon_MouseModeCopySelect_modern_30px;
                    tsbSnapshot.Image = Resources.CmdIcon_MouseModeSnapshot_modern_30px;
                    tsbAnnotations.Image = Resources.CmdIcon_Annotation_modern_30px;
                    cancelButton.Image = Resources.Close_modern_30px;
                    tsbTouchMode.Image = Resources.CmdIcon_TouchMode_modern_30px;
                    break;
                case UITheme.Default:
                    tsbToogleSidebar.Image = Resources.CmdIcon_toc_24px;
                    tsbPrint.Image = Resources.CmdIcon_print_24px;
                    tsbGalleyMode.Image = Resources.CmdIcon_GalleyMode_24px;
                    tsbCopy.Image = Resources.CmdIcon_Copy_24px;
                    tsbFind.Image = Resources.CmdIcon_search_24px;
                    tsbZoomOut.Image = Resources.CmdIcon_zoomout_24px;
                    tsbZoomIn.Image = Resources.CmdIcon_zoomin_24px;
                    tsbFitWidth.Image = Resources.CmdIcon_fitWidth_24px;
                    tsbFitPage.Image = Resources.CmdIcon_fitPage_24px;
                    tsbSinglePage.Image = Resources.CmdIcon_singlepage_24px;
                    tsbContinuousMode.Image = Resources.CmdIcon_Continuous_24px;
                    tsbMultiPageMode.Image = Resources.CmdIcon_multipage_24px;
                    tsbFirstPage.Image = Resources.CmdIcon_firstpage_24px;
                    tsbPrevPage.Image = Resources.CmdIcon_previouspage_24px;
                    tsbNextPage.Image = Resources.CmdIcon_nextpage_24px;
                    tsbLastPage.Image = Resources.CmdIcon_lastpage_24px;
                    tsbHistoryBack.Image = Resources.CmdIcon_Backward_24px;
                    tsbHistoryForward.Image = Resources.CmdIcon_forward_24px;
                    tsbBackToParent.Image = Resources.CmdIcon_BackToParent_24px;
                    tsbRefresh.Image = Resources.CmdIcon_Refresh_24px;
                    tsbPanMode.Image = Resources.CmdIcon_MouseModePan_24px;
                    tsbCopySelect.Image = Resources.CmdIcon_MouseModeCopySelect_24px;
                    tsbSnapshot.Image = Resources.CmdIcon_MouseModeSnapshot_24px;
                    tsbAnnotations.Image = Resources.CmdIcon_Annotation_24px;
                    cancelButton.Image = Resources.Close_24px;
                    tsbTouchMode.Image = Resources.CmdIcon_TouchMode_24px;
                    break;
            }
        }

        /// <summary>
        /// Paint handler shared by the zoom host and the page box. The rectangle is inset 1 pixel
        /// on each side to leave room for the 2-pixel pen. For example, a 90 by 48 clip gives a
        /// rounded path at (1,1) sized 88 by 46.
        /// </summary>
        private void PaintRoundedBorder(object sender, PaintEventArgs e)
        {
            using (GraphicsPath borderPath = RenderingTools.CreateRoundedRect(new Rectangle(1, 1, e.ClipRectangle.Width - 2, e.ClipRectangle.Height - 2)))
            using (System.Drawing.Pen pen = new System.Drawing.Pen(ModernColors.Secondary, 2f))
            {
                RenderingTools.DrawPath(e.Graphics, pen, borderPath);
            }
        }

        /// <summary>
        /// Sets _disposed even when called from a finalizer (disposing false), so binding callbacks
        /// always see it before the base class releases the strip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            _disposed = true;
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GrapeCity.QuaveRen.Viewer.Win.Views.TouchModeToolstrip));
            this.tsbToogleSidebar = new System.Windows.Forms.ToolStripButton();
            this.tsSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPrint = new System.Windows.Forms.ToolStripButton();
            this.tsSep5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbCopy = new System.Windows.Forms.ToolStripButton();
            this.tsSep4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbZoomOut = new System.Windows.Forms.ToolStripButton();
            this.tsbZoomIn = new System.Windows.Forms.ToolStripButton();
            this.tsSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbFitWidth = new System.Windows.Forms.ToolStripButton();
            this.tsbFitPage = new System.Windows.Forms.ToolStripButton();
            this.tsSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbGalleyMode = new System.Windows.Forms.ToolStripButton();
            this.tsbSinglePage = new System.Windows.Forms.ToolStripButton();
            this.tsbContinuousMode = new System.Windows.Forms.ToolStripButton();
            this.tsbFind = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.cancelButton = new System.Windows.Forms.ToolStripButton();
            this.tsSep6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPanMode = new System.Windows.Forms.ToolStripButton();
            this.tsbCopySelect = new System.Windows.Forms.ToolStripButton();
            this.tsbSnapshot = new System.Windows.Forms.ToolStripButton();
            this.tsSep7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbFirstPage = new System.Windows.Forms.ToolStripButton();
            this.tsbPrevPage = new System.Windows.Forms.ToolStripButton();
            this.tstbCurrent = new GrapeCity.QuaveRen.Viewer.Win.Controls.TouchModeToolStripTextBox();
            this.tsbNextPage = new System.Windows.Forms.ToolStripButton();
            this.tsbLastPage = new System.Windows.Forms.ToolStripButton();
            this.tsSep8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbHistoryBack = new System.Windows.Forms.ToolStripButton();
            this.tsbHistoryForward = new System.Windows.Forms.ToolStripButton();
            this.tsSep9 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbBackToParent = new System.Windows.Forms.ToolStripButton();
            this.tsSep10 = new System.Windows.Forms.ToolStripSeparator();
            this.tsSep11 = new System.Windows.Forms.ToolStripSeparator();
            this.tsSep12 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbTouchMode = new System.Windows.Forms.ToolStripButton();
            this.tstbCurrentZoom = new System.Windows.Forms.ToolStripControlHost(new ModernZoomComboBox());
            this.tsbMultiPageMode = new GrapeCity.QuaveRen.Viewer.Win.Controls.MultiPageDropDownButton();
            this.tsbAnnotations = new System.Windows.Forms.ToolStripDropDownButton();
            this.annotationsDropdown = new GrapeCity.QuaveRen.Viewer.Win.Controls.ToolStripAnnotationDropDown();
            this.SuspendLayout();
            // 
            // tsbToogleSidebar
            // 
            resources.ApplyResources(this.tsbToogleSidebar, "tsbToogleSidebar");
            this.tsbToogleSidebar.CheckOnClick = true;
            this.tsbToogleSidebar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbToogleSidebar.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_toc_24px;
            this.tsbToogleSidebar.Name = "tsbToogleSidebar";
            // 
            // tsSep1
            // 
            this.tsSep1.Name = "tsSep1";
            resources.ApplyResources(this.tsSep1, "tsSep1");
            // 
            // tsbPrint
            // 
            resources.ApplyResources(this.tsbPrint, "tsbPrint");
            this.tsbPrint.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_print_24px;
            this.tsbPrint.Name = "tsbPrint";
            // 
            // tsSep5
            // 
            this.tsSep5.Name = "tsSep5";
            resources.ApplyResources(this.tsSep5, "tsSep5");
            // 
            // tsbCopy
            // 
            resources.ApplyResources(this.tsbCopy, "tsbCopy");
            this.tsbCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCopy.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Copy_24px;
            this.tsbCopy.Name = "tsbCopy";
            // 
            // tsSep4
            // 
            this.tsSep4.Name = "tsSep4";
            resources.ApplyResources(this.tsSep4, "tsSep4");
            // 
            // tsbZoomOut
            // 
            resources.ApplyResources(this.tsbZoomOut, "tsbZoomOut");
            this.tsbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbZoomOut.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_zoomout_24px;
            this.tsbZoomOut.Name = "tsbZoomOut";
            // 
            // tsbZoomIn
            // 
            resources.ApplyResources(this.tsbZoomIn, "tsbZoomIn");
            this.tsbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbZoomIn.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_zoomin_24px;
            this.tsbZoomIn.Name = "tsbZoomIn";
            // 
            // tsSep2
            // 
            this.tsSep2.Name = "tsSep2";
            resources.ApplyResources(this.tsSep2, "tsSep2");
            // 
            // tsbFitWidth
            // 
            resources.ApplyResources(this.tsbFitWidth, "tsbFitWidth");
            this.tsbFitWidth.CheckOnClick = true;
            this.tsbFitWidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFitWidth.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_fitWidth_24px;
            this.tsbFitWidth.Name = "tsbFitWidth";
            // 
            // tsbFitPage
            // 
            resources.ApplyResources(this.tsbFitPage, "tsbFitPage");
            this.tsbFitPage.CheckOnClick = true;
            this.tsbFitPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFitPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_fitPage_24px;
            this.tsbFitPage.Name = "tsbFitPage";
            // 
            // tsSep3
            // 
            this.tsSep3.Name = "tsSep3";
            resources.ApplyResources(this.tsSep3, "tsSep3");
            // 
            // tsbGalleyMode
            // 
            resources.ApplyResources(this.tsbGalleyMode, "tsbGalleyMode");
            this.tsbGalleyMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbGalleyMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_GalleyMode_24px;
            this.tsbGalleyMode.Name = "tsbGalleyMode";
            // 
            // tsbSinglePage
            // 
            resources.ApplyResources(this.tsbSinglePage, "tsbSinglePage");
            this.tsbSinglePage.CheckOnClick = true;
            this.tsbSinglePage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSinglePage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_singlepage_24px;
            this.tsbSinglePage.Name = "tsbSinglePage";
            // 
            // tsbContinuousMode
            // 
            resources.ApplyResources(this.tsbContinuousMode, "tsbContinuousMode");
            this.tsbContinuousMode.CheckOnClick = true;
            this.tsbContinuousMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbContinuousMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Continuous_24px;
            this.tsbContinuousMode.Name = "tsbContinuousMode";
            // 
            // tsbFind
            // 
            resources.ApplyResources(this.tsbFind, "tsbFind");
            this.tsbFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFind.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_search_24px;
            this.tsbFind.Name = "tsbFind";
            // 
            // tsbRefresh
            // 
            resources.ApplyResources(this.tsbRefresh, "tsbRefresh");
            this.tsbRefresh.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Refresh_24px;
            this.tsbRefresh.Name = "tsbRefresh";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.Close_24px;
            this.cancelButton.Name = "cancelButton";
            // 
            // tsSep6
            // 
            this.tsSep6.Name = "tsSep6";
            resources.ApplyResources(this.tsSep6, "tsSep6");
            // 
            // tsbPanMode
            // 
            resources.ApplyResources(this.tsbPanMode, "tsbPanMode");
            this.tsbPanMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPanMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModePan_24px;
            this.tsbPanMode.Name = "tsbPanMode";
            // 
            // tsbCopySelect
            // 
            resources.ApplyResources(this.tsbCopySelect, "tsbCopySelect");
            this.tsbCopySelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCopySelect.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeCopySelect_24px;
            this.tsbCopySelect.Name = "tsbCopySelect";
            // 
            // tsbSnapshot
            // 
            resources.ApplyResources(this.tsbSnapshot, "tsbSnapshot");
            this.tsbSnapshot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSnapshot.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeSnapshot_24px;
            this.tsbSnapshot.Name = "tsbSnapshot";
            // 
            // tsSep7
            // 
            this.tsSep7.Name = "tsSep7";
            resources.ApplyResources(this.tsSep7, "tsSep7");
            // 
            // tsbFirstPage
            // 
            resources.ApplyResources(this.tsbFirstPage, "tsbFirstPage");
            this.tsbFirstPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFirstPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_firstpage_24px;
            this.tsbFirstPage.Name = "tsbFirstPage";
            // 
            // tsbPrevPage
            // 
            resources.ApplyResources(this.tsbPrevPage, "tsbPrevPage");
            this.tsbPrevPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPrevPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_previouspage_24px;
            this.tsbPrevPage.Name = "tsbPrevPage";
            // 
            // tstbCurrent
            // 
            resources.ApplyResources(this.tstbCurrent, "tstbCurrent");
            this.tstbCurrent.Name = "tstbCurrent";
            // 
            // tsbNextPage
            // 
            resources.ApplyResources(this.tsbNextPage, "tsbNextPage");
            this.tsbNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbNextPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_nextpage_24px;
            this.tsbNextPage.Name = "tsbNextPage";
            // 
            // tsbLastPage
            // 
            resources.ApplyResources(this.tsbLastPage, "tsbLastPage");
            this.tsbLastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbLastPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_lastpage_24px;
            this.tsbLastPage.Name = "tsbLastPage";
            // 
            // tsSep8
            // 
            this.tsSep8.Name = "tsSep8";
            resources.ApplyResources(this.tsSep8, "tsSep8");
            // 
            // tsbHistoryBack
            // 
            resources.ApplyResources(this.tsbHistoryBack, "tsbHistoryBack");
            this.tsbHistoryBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbHistoryBack.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Backward_24px;
            this.tsbHistoryBack.Name = "tsbHistoryBack";
            // 
            // tsbHistoryForward
            // 
            resources.ApplyResources(this.tsbHistoryForward, "tsbHistoryForward");
            this.tsbHistoryForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbHistoryForward.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_forward_24px;
            this.tsbHistoryForward.Name = "tsbHistoryForward";
            // 
            // tsSep9
            // 
            this.tsSep9.Name = "tsSep9";
            resources.ApplyResources(this.tsSep9, "tsSep9");
            // 
            // tsbBackToParent
            // 
            resources.ApplyResources(this.tsbBackToParent, "tsbBackToParent");
            this.tsbBackToParent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbBackToParent.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_BackToParent_24px;
            this.tsbBackToParent.Name = "tsbBackToParent";
            // 
            // tsSep10
            // 
            this.tsSep10.Name = "tsSep10";
            resources.ApplyResources(this.tsSep10, "tsSep10");
            // 
            // tsSep11
            // 
            this.tsSep11.Name = "tsSep11";
            resources.ApplyResources(this.tsSep11, "tsSep11");
            // 
            // tsSep12
            // 
            this.tsSep12.Name = "tsSep12";
            resources.ApplyResources(this.tsSep12, "tsSep12");
            // 
            // tsbTouchMode
            // 
            resources.ApplyResources(this.tsbTouchMode, "tsbTouchMode");
            this.tsbTouchMode.CheckOnClick = true;
            this.tsbTouchMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTouchMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_TouchMode_24px;
            this.tsbTouchMode.Name = "tsbTouchMode";
            this.tsbTouchMode.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            // 
            // tstbCurrentZoom
            // 
            this.tstbCurrentZoom.Name = "tstbCurrentZoom";
            resources.ApplyResources(this.tstbCurrentZoom, "tstbCurrentZoom");
            // 
            // tsbMultiPageMode
            // 
            resources.ApplyResources(this.tsbMultiPageMode, "tsbMultiPageMode");
            this.tsbMultiPageMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbMultiPageMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_multipage_24px;
            this.tsbMultiPageMode.Name = "tsbMultiPageMode";
            // 
            // tsbAnnotations
            // 
            resources.ApplyResources(this.tsbAnnotations, "tsbAnnotations");
            this.tsbAnnotations.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAnnotations.DropDown = this.annotationsDropdown;
            this.tsbAnnotations.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Annotation_24px;
            this.tsbAnnotations.Name = "tsbAnnotations";
            // 
            // annotationsDropdown
            // 
            this.annotationsDropdown.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.annotationsDropdown.Name = "annotationsDropdown";
            this.annotationsDropdown.OwnerItem = this.tsbAnnotations;
            resources.ApplyResources(this.annotationsDropdown, "annotationsDropdown");
            // 
            // TouchModeToolstrip
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbToogleSidebar,
            this.tsSep1,
            this.tsbPrint,
            this.tsbGalleyMode,
            this.tsSep5,
            this.tsbCopy,
            this.tsbFind,
            this.tsSep4,
            this.tsbZoomOut,
            this.tsbZoomIn,
            this.tstbCurrentZoom,
            this.tsSep2,
            this.tsbFitWidth,
            this.tsbFitPage,
            this.tsSep3,
            this.tsbSinglePage,
            this.tsbContinuousMode,
            this.tsbMultiPageMode,
            this.tsSep7,
            this.tsbFirstPage,
            this.tsbPrevPage,
            this.tstbCurrent,
            this.tsbNextPage,
            this.tsbLastPage,
            this.tsSep8,
            this.tsbHistoryBack,
            this.tsbHistoryForward,
            this.tsSep9,
            this.tsbBackToParent,
            this.tsSep10,
            this.tsbRefresh,
            this.cancelButton,
            this.tsSep6,
            this.tsbPanMode,
            this.tsbCopySelect,
            this.tsbSnapshot,
            this.tsSep11,
            this.tsbAnnotations,
            this.tsSep12,
            this.tsbTouchMode});
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStripButton tsbCopy;
        private System.Windows.Forms.ToolStripSeparator tsSep1;
        private System.Windows.Forms.ToolStripButton tsbPrint;
        private System.Windows.Forms.ToolStripButton tsbZoomOut;
        /// <summary>
        /// The only item field that is replaced after construction. SetMode assigns a new host and
        /// puts it at Items index 10, so code should read it through CurrentZoomComboBox instead of
        /// keeping an earlier reference.
        /// </summary>
        private System.Windows.Forms.ToolStripControlHost tstbCurrentZoom;
        private System.Windows.Forms.ToolStripButton tsbZoomIn;
        private System.Windows.Forms.ToolStripSeparator tsSep2;
        private System.Windows.Forms.ToolStripButton tsbFitWidth;
        private System.Windows.Forms.ToolStripButton tsbFitPage;
        private System.Windows.Forms.ToolStripSeparator tsSep3;
        private System.Windows.Forms.ToolStripButton tsbSinglePage;
        private System.Windows.Forms.ToolStripButton tsbContinuousMode;
        private MultiPageDropDownButton tsbMultiPageMode;
        private System.Windows.Forms.ToolStripButton tsbFind;
        private System.Windows.Forms.ToolStripButton tsbRefresh;
        private ToolStripButton tsbGalleyMode;
        private ToolStripSeparator tsSep4;
        private ToolStripSeparator tsSep5;
        private System.Windows.Forms.ToolStripButton tsbToogleSidebar;
        /// <summary>
        /// Hidden by the constructor and shown in place of tsbRefresh only while the model's
        /// AllowCancel is true.
        /// </summary>
        private System.Windows.Forms.ToolStripButton cancelButton;
        private System.Windows.Forms.ToolStripSeparator tsSep6;
        private System.Windows.Forms.ToolStripButton tsbPanMode;
        private System.Windows.Forms.ToolStripButton tsbCopySelect;
        private System.Windows.Forms.ToolStripButton tsbSnapshot;
        private System.Windows.Forms.ToolStripSeparator tsSep7;
        private System.Windows.Forms.ToolStripButton tsbFirstPage;
        private System.Windows.Forms.ToolStripButton tsbPrevPage;
        /// <summary>
        /// The page-number box: it shows CurrentPageAndCount, sends its text back on Enter, and
        /// turns arrow keys and the mouse wheel into page steps.
        /// </summary>
        private TouchModeToolStripTextBox tstbCurrent;
        private System.Windows.Forms.ToolStripButton tsbNextPage;
        private System.Windows.Forms.ToolStripButton tsbLastPage;
        private System.Windows.Forms.ToolStripSeparator tsSep8;
        private System.Windows.Forms.ToolStripButton tsbHistoryBack;
        private System.Windows.Forms.ToolStripButton tsbHistoryForward;
        private System.Windows.Forms.ToolStripSeparator tsSep9;
        private System.Windows.Forms.ToolStripButton tsbBackToParent;
        private System.Windows.Forms.ToolStripSeparator tsSep10;
        private System.Windows.Forms.ToolStripSeparator tsSep11;
        private System.Windows.Forms.ToolStripDropDownButton tsbAnnotations;
        /// <summary>
        /// Attached as tsbAnnotations' drop-down, and its theme is set along with the toolbar's in
        /// SwitchStyles.
        /// </summary>
        private ToolStripAnnotationDropDown annotationsDropdown;
        private System.Windows.Forms.ToolStripSeparator tsSep12;
        /// <summary>
        /// The designer sets this button to never overflow, so it stays on the strip even when
        /// other items move into the overflow menu.
        /// </summary>
        private System.Windows.Forms.ToolStripButton tsbTouchMode;
    }
}
