/*
 * Attaches the toolbar items built by InitializeComponent to a ToolbarViewModel. The constructor
 * sets up the items, and BindToModel then connects each one, in one of two ways. Commands run on a
 * click. Property bindings copy model values into Checked, Enabled, Visible or Text. A few items
 * also get event handlers that write user input back into the model. The _disposed flag is set by
 * Dispose and read by the page-box bindings, so model notifications that arrive late do not touch
 * a disposed control.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Controls.Interfaces;
using GrapeCity.QuaveRen.Viewer.Win.Controls.Internal;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using Keys = System.Windows.Forms.Keys;
using DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle;
using FormControl = System.Windows.Forms.Control;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
    using System.Windows.Forms;

    internal partial class TouchModeToolstrip : ToolStrip
    {
        private bool _disposed;

        /// <summary>
        /// Yields null when the control hosted by tstbCurrentZoom is not a ZoomComboBox.
        /// </summary>
        private ZoomComboBox CurrentZoomComboBox => tstbCurrentZoom.Control as ZoomComboBox;

        public TouchModeToolstrip()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it works on the items that call creates.
            ToolStripTextBoxDisposeHelper.CreateToolStripDisposeHelpers(this);
            GripStyle = ToolStripGripStyle.Hidden;
            // Hidden at start; the AllowCancel listener in BindToModel later shows either this
            // button or tsbRefresh.
            cancelButton.Visible = false;
            // Scales a 17-pixel height from 96 DPI to the screen's DPI; for example, DpiX 144
            // gives 17 * 144 / 96 = 25.5, which is truncated to 25.
            CurrentZoomComboBox.ItemHeight = (int) ((float) 17 * CurrentZoomComboBox.DpiX / 96f);
            tstbCurrent.TextBox.Multiline = true;
        }

        /// <summary>
        /// Throws on a null model. Each call adds every handler again, so it should run once per
        /// toolbar. isTouchSupported is passed to Utility.ToBool for the touch-mode items.
        /// </summary>
        public void BindToModel(ToolbarViewModel model, bool isTouchSupported)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            // A negative wheel Delta goes to the next page; a zero or positive Delta goes to the
            // previous page. Either step runs only when CanExecute allows it.
            tstbCurrent.TextBox.MouseWheel += delegate (object _, MouseEventArgs e)
            {
                if (e.Delta < 0)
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

            // Each fit button has two bindings: Checked follows the model flag, and a click runs
            // SetZoomMode with that button's fixed mode.
            tsbFitWidth.Bind(model, m => m.IsFitWidth, (btn, b) => btn.Checked = b);
            tsbFitWidth.Bind(model.SetZoomMode, ZoomMode.FitWidth);
            tsbFitPage.Bind(model, m => m.IsFitPage, (btn, b) => btn.Checked = b);
            tsbFitPage.Bind(model.SetZoomMode, ZoomMode.FitPage);

            tsbPrint.Bind(model.Print);

            tsbToogleSidebar.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
            tsbToogleSidebar.Bind(model, m => m.SidebarVisible, (btn, b) => btn.Checked = b);
            // Pushes a user toggle back to SidebarVisible. A Checked change made by the binding
            // above raises this handler too, which writes the same value back.
            tsbToogleSidebar.CheckedChanged += delegate
            {
                model.SidebarVisible = tsbToogleSidebar.Checked;
            };

            tsbSinglePage.Bind(model, m => m.IsSinglePage, (btn, b) => btn.Checked = b);
            tsbSinglePage.Bind(model.SetViewType, new ViewTypeParameters(ViewType.SinglePage));
            tsbSinglePage.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);

            tsbMultiPageMode.Bind(model, m => m.IsUIEnabled, (btn, hd) => btn.Enabled = hd);
            // Switches to MultiPage using the chosen grid, passing its Height and then its Width.
            tsbMultiPageMode.GridSizeSelected += delegate (object sender, GridSizeEventArgs args)
            {
                model.SetViewType.Execute(new ViewTypeParameters(ViewType.MultiPage, args.NewGridSize.Height, args.NewGridSize.Width));
            };

            tsbContinuousMode.Bind(model, m => m.IsContinuous, (btn, b) => btn.Checked = b);
            tsbContinuousMode.Bind(model.SetViewType, new ViewTypeParameters(ViewType.Continuous));
            tsbContinuousMode.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);

            tsbFind.Bind(model.DisplayFindDialog);

            // Galley mode
            tsbGalleyMode.Bind(model, m => m.AllowGalleyMode, (btn, b) => btn.Visible = b);
            tsbGalleyMode.Bind(model, m => m.GalleyMode, (btn, b) => btn.Checked = b);
            tsbGalleyMode.Bind(model.SetGalleyMode);

            // Copy Selection
            tsbCopy.Bind(model.CopySelection);

            // The _disposed guard skips updates that arrive after Dispose has run.
            tstbCurrent.Bind(model, m => m.IsUIEnabled, (t, hd) =>
            {
                if (!_disposed)
                    t.Enabled = hd;
            });
            tstbCurrent.Bind(model, m => m.CurrentPageAndCount, (box, s) =>
            {
                if (!_disposed)
                    Viewer.SafeWin32Call(() => box.Text = s);
            });
            // Only true moves focus here; the LostFocus handler below sets the flag back to false.
            tstbCurrent.Bind(model, m => m.PageNumberHasFocus, (box, b) =>
            {
                if (b)
                    box.Focus();
            });
            tstbCurrent.KeyDown += delegate (object _, KeyEventArgs e)
            {
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        // Return commits the typed text to the model. Up and Down are marked
                        // Handled and page through the report the same way the mouse wheel does.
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
            // Swallows the Return character, so the multiline text box does not insert a line
            // break on commit.
            tstbCurrent.KeyPress += delegate (object _, KeyPressEventArgs e)
            {
                if (e.KeyChar == (char)Keys.Return)
                    e.Handled = true;
            };
            tstbCurrent.LostFocus += delegate { model.PageNumberHasFocus = false; };

            // Go To
            tsbFirstPage.Bind(model.GoFirstPage);
            tsbPrevPage.Bind(model.GoPreviousPage);
            tsbNextPage.Bind(model.GoNextPage);
            tsbLastPage.Bind(model.GoLastPage);

            // Navigation history
            tsbHistoryBack.Bind(model.GoHistoryBack);
            tsbHistoryForward.Bind(model.GoHistoryNext);

            // The separator shares the button's visibility rule, so neither appears without the
            // other.
            tsSep9.Bind(model, m => m.AllowBackToParent, (btn, b) => btn.Visible = b);
            tsbBackToParent.Bind(model.BackToParentReport);
            tsbBackToParent.Bind(model, m => m.AllowBackToParent, (btn, b) => btn.Visible = b);

            // Refresh
            tsbRefresh.Bind(model.RefreshReport);

            cancelButton.Bind(model.CancelLoading);
            // Refresh and Cancel swap places, so exactly one is visible. Layout is suspended so
            // the toolbar relayouts once, after both changes.
            model.Listen(m => m.AllowCancel, () =>
            {
                this.SuspendLayout();
                tsbRefresh.Visible = !model.AllowCancel;
                cancelButton.Visible = model.AllowCancel;
                this.ResumeLayout(performLayout: true);
            });

            // TouchMode
            tsbPanMode.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Pan);
            tsbPanMode.Bind(model.SetMouseMode, MouseMode.Pan);
            tsbSnapshot.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Snapshot);
            tsbSnapshot.Bind(model.SetMouseMode, MouseMode.Snapshot);
            tsbCopySelect.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.CopySelect);
            tsbCopySelect.Bind(model.SetMouseMode, MouseMode.CopySelect);
            annotationsDropdown.BindToModel(model);
            tsSep12.Bind(model, m => m.TouchModeButtonVisibility, (s, v) => s.Visible = Utility.ToBool(v, isTouchSupported));
            tsbTouchMode.Bind(model, m => m.TouchMode, (btn, mode) => btn.Checked = Utility.ToBool(mode, isTouchSupported));
            tsbTouchMode.Bind(model, m => m.TouchModeButtonVisibility, (btn, v) => btn.Visible = Utility.ToBool(v, isTouchSupported));
            // The parameter comes from a lambda, so it is read from Checked when the command runs
            // rather than fixed at bind time.
            tsbTouchMode.Bind(model.SetTouchMode, () => Utility.ToTouchMode(tsbTouchMode.Checked));
            tsbTouchMode.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
        }
    }
}
