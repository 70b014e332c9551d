/*
 * A Windows Forms tool strip for the report viewer: the constructor builds the items through
 * InitializeComponent, replaces their tooltips with localized strings, hides the grip and the
 * cancel button, and scales the zoom list's row height to the screen DPI. BindToModel must be
 * called once the strip exists; it connects each button, the page box and the zoom box to commands
 * and properties of a ToolbarViewModel, and throws ArgumentNullException if the model is null.
 * GetElements and GetChildControls expose the strip to the theming code. Dispose sets a flag that
 * the page-box bindings check before touching the text box.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
  internal partial class MainToolstrip : ToolStrip, IColorableControl
  {
    /// <summary>
    /// Typed access to the ZoomComboBox hosted by _tstbCurrentZoom, so its members can be used
    /// without casting at each call.
    /// </summary>
    private ZoomComboBox CurrentZoomComboBox { get => _tstbCurrentZoom.Control as ZoomComboBox; }

    public MainToolstrip()
    {
      // Must run first, because every later line uses items that InitializeComponent creates.
      InitializeComponent();
      LocalizeComponent();
      ToolStripTextBoxDisposeHelper.CreateToolStripDisposeHelpers(this);
      GripStyle = ToolStripGripStyle.Hidden;
      // Hidden at start; the AllowCancel listener in BindToModel later shows either this button or
      // Refresh.
      _cancelButton.Visible = false;
      // Scales a 17 pixel row from 96 DPI to the screen's horizontal DPI: at 144 DPI this gives 17
      // * 144 / 96 = 25.5, which the cast cuts to 25.
      CurrentZoomComboBox.ItemHeight = (int)(17 * CurrentZoomComboBox.DpiX / 96);
    }

    /// <summary>
    /// Runs after InitializeComponent, so these assignments replace any tooltip text that
    /// ApplyResources set.
    /// </summary>
    private void LocalizeComponent()
    {
      _cancelButton.ToolTipText = strings.MainToolstrip_cancelButtonToolTipText;
      _tsbAnnotations.ToolTipText = strings.MainToolstrip_tsbAnnotationsToolTipText;
      _tsbBackToParent.ToolTipText = strings.MainToolstrip_tsbBackToParentToolTipText;
      _tsbContinuousMode.ToolTipText = strings.MainToolstrip_tsbContinuousModeToolTipText;
      _tsbCopySelect.ToolTipText = strings.MainToolstrip_tsbCopySelectToolTipText;
      _tsbCopy.ToolTipText = strings.MainToolstrip_tsbCopyToolTipText;
      _tsbFind.ToolTipText = strings.MainToolstrip_tsbFindToolTipText;
      _tsbFirstPage.ToolTipText = strings.MainToolstrip_tsbFirstPageToolTipText;
      _tsbFitPage.ToolTipText = strings.MainToolstrip_tsbFitPageToolTipText;
      _tsbFitWidth.ToolTipText = strings.MainToolstrip_tsbFitWidthToolTipText;
      _tsbHistoryBack.ToolTipText = strings.MainToolstrip_tsbHistoryBackToolTipText;
      _tsbHistoryForward.ToolTipText = strings.MainToolstrip_tsbHistoryForwardToolTipText;
      _tsbLastPage.ToolTipText = strings.MainToolstrip_tsbLastPageToolTipText;
      _tsbMultiPageMode.ToolTipText = strings.MainToolstrip_tsbMultiPageModeToolTipText;
      _tsbNextPage.ToolTipText = strings.MainToolstrip_tsbNextPageToolTipText;
      _tsbPanMode.ToolTipText = strings.MainToolstrip_tsbPanModeToolTipText;
      _tsbPrevPage.ToolTipText = strings.MainToolstrip_tsbPrevPageToolTipText;
      _tsbPrint.ToolTipText = strings.MainToolstrip_tsbPrintToolTipText;
      _tsbRefresh.ToolTipText = strings.MainToolstrip_tsbRefreshToolTipText;
      _tsbSinglePage.ToolTipText = strings.MainToolstrip_tsbSinglePageToolTipText;
      _tsbSnapshot.ToolTipText = strings.MainToolstrip_tsbSnapshotToolTipText;
      _tsbToogleSidebar.ToolTipText = strings.MainToolstrip_tsbToogleSidebarToolTipText;
      _tsbTouchMode.ToolTipText = strings.MainToolstrip_tsbTouchModeToolTipText;
      _tsbZoomIn.ToolTipText = strings.MainToolstrip_tsbZoomInToolTipText;
      _tsbZoomOut.ToolTipText = strings.MainToolstrip_tsbZoomOutToolTipText;
      _tstbCurrent.ToolTipText = strings.MainToolstrip_tstbCurrentToolTipText;
    }

    public void BindToModel(ToolbarViewModel model, bool isTouchSupported)
    {
      if (model == null)
        throw new ArgumentNullException(nameof(model));

      // A negative delta (wheel turned down) goes to the next page and any other delta, zero
      // included, goes to the previous one. CanExecute is checked first, so nothing happens on the
      // last or first page.
      _tstbCurrent.TextBox.MouseWheel += (_, e) =>
      {
        if (e.Delta < 0)
        {
          if (model.GoNextPage.CanExecute(null))
          {
            model.GoNextPage.Execute(null);
          }
        }
        else
        {
          if (model.GoPreviousPage.CanExecute(null))
          {
            model.GoPreviousPage.Execute(null);
          }
        }
      };

      _tsbZoomIn.Bind(model.ZoomIn);
      _tsbZoomOut.Bind(model.ZoomOut);      
      CurrentZoomComboBox.BindToModel(model);

      // Each fit button has two bindings: Checked follows the model flag, and a click runs
      // SetZoomMode with that button's fixed mode.
      _tsbFitWidth.Bind(model, m => m.IsFitWidth, (btn, b) => btn.Checked = b);
      _tsbFitWidth.Bind(model.SetZoomMode, ZoomMode.FitWidth);

      _tsbFitPage.Bind(model, m => m.IsFitPage, (btn, b) => btn.Checked = b);
      _tsbFitPage.Bind(model.SetZoomMode, ZoomMode.FitPage);

      _tsbPrint.Bind(model.Print);

      // The sidebar button is two-way. Because CheckOnClick is set, a click flips Checked, and
      // CheckedChanged then writes that value back to SidebarVisible.
      _tsbToogleSidebar.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
      _tsbToogleSidebar.Bind(model, m => m.SidebarVisible, (btn, b) => btn.Checked = b);
      _tsbToogleSidebar.CheckedChanged += (a, b) =>
        model.SidebarVisible = _tsbToogleSidebar.Checked;

      _tsbSinglePage.Bind(model, m => m.IsSinglePage, (btn, b) => btn.Checked = b);
      _tsbSinglePage.Bind(model.SetViewType, new ViewTypeParameters(ViewType.SinglePage));
      _tsbSinglePage.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);

      _tsbMultiPageMode.Bind(model, m => m.IsUIEnabled, (btn, hd) => btn.Enabled = hd);
      // The grid's Height becomes the row count and its Width the column count; a grid 3 wide and
      // 2 high gives rows 2, columns 3.
      _tsbMultiPageMode.GridSizeSelected += (sender, args) => model
        .SetViewType
        .Execute(new ViewTypeParameters(ViewType.MultiPage, rows:args.NewGridSize.Height, columns:args.NewGridSize.Width));

      _tsbContinuousMode.Bind(model, m => m.IsContinuous, (btn, b) => btn.Checked = b);
      _tsbContinuousMode.Bind(model.SetViewType, new ViewTypeParameters(ViewType.Continuous));
      _tsbContinuousMode.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);

      _tsbFind.Bind(model.DisplayFindDialog);

      _tsbGalleyMode.Bind(model, m => m.AllowGalleyMode, (btn, b) => btn.Visible = b);
      _tsbGalleyMode.Bind(model, m => m.GalleyMode, (btn, b) => btn.Checked = b);
      _tsbGalleyMode.Bind(model.SetGalleyMode);

      _tsbCopy.Bind(model.CopySelection);

      // The _disposed check keeps model changes that arrive after Dispose from reaching the
      // disposed text box.
      _tstbCurrent.Bind(model, m => m.IsUIEnabled, (t, hd) =>
      {
        if (!_disposed)
          t.Enabled = hd;
      });
      _tstbCurrent.Bind(model, m => m.CurrentPageAndCount, (box, s) =>
      {
        if (!_disposed)
          Viewer.SafeWin32Call(() => box.Text = s);
      });
      // Only a true value acts; LostFocus below puts the flag back to false, so a later request
      // that sets it to true is a change again.
      _tstbCurrent.Bind(model, m => m.PageNumberHasFocus, (box, b) =>
      {
        if (b)
          box.Focus();
      });
      // Return hands the typed text to the model as-is. Up and Down are marked handled so the text
      // box does not process them, and they step the page the same way the wheel does, guarded by
      // CanExecute.
      _tstbCurrent.KeyDown += (_, e) =>
      {
        switch (e.KeyCode)
        {
          case Keys.Return:
            model.CurrentPageAndCount = _tstbCurrent.Text;
            break;
          case Keys.Up:
            e.Handled = true;
            if (model.GoPreviousPage.CanExecute(null))
            {
              model.GoPreviousPage.Execute(null);
            }

            break;
          case Keys.Down:
            e.Handled = true;
            if (model.GoNextPage.CanExecute(null))
            {
              model.GoNextPage.Execute(null);
            }

            break;
        }
      };
      _tstbCurrent.LostFocus += (_, e) => model.PageNumberHasFocus = false;

      _tsbFirstPage.Bind(model.GoFirstPage);
      _tsbPrevPage.Bind(model.GoPreviousPage);
      _tsbNextPage.Bind(model.GoNextPage);
      _tsbLastPage.Bind(model.GoLastPage);

      _tsbHistoryBack.Bind(model.GoHistoryBack);
      _tsbHistoryForward.Bind(model.GoHistoryNext);

      // The separator and the back-to-parent button follow the same flag, so they show and hide
      // together.
      _tsSep9.Bind(model, m => m.AllowBackToParent, (btn, b) => btn.Visible = b);
      _tsbBackToParent.Bind(model.BackToParentReport);
      _tsbBackToParent.Bind(model, m => m.AllowBackToParent, (btn, b) => btn.Visible = b);
      _tsbRefresh.Bind(model.RefreshReport);
      _cancelButton.Bind(model.CancelLoading);
      // Refresh and Cancel swap places: exactly one of them is visible. Suspending layout lets the
      // strip rearrange once for both changes.
      model.Listen(m => m.AllowCancel, () =>
      {
        SuspendLayout();
        _tsbRefresh.Visible = !model.AllowCancel;
        _cancelButton.Visible = model.AllowCancel;
        ResumeLayout();
      });

      // Each mouse-mode button is checked only when MouseMode equals its own value, so at most one
      // is checked. All three share a visibility flag with separator 6.
      _tsSep6.Bind(model, m => m.MouseModeButtonsVisible, (a, b) => a.Visible = b);
      _tsbPanMode.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Pan);
      _tsbPanMode.Bind(model.SetMouseMode, MouseMode.Pan);
      _tsbPanMode.Bind(model, m => m.MouseModeButtonsVisible, (a, b) => a.Visible = b);
      _tsbSnapshot.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Snapshot);
      _tsbSnapshot.Bind(model.SetMouseMode, MouseMode.Snapshot);
      _tsbSnapshot.Bind(model, m => m.MouseModeButtonsVisible, (a, b) => a.Visible = b);
      _tsbCopySelect.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.CopySelect);
      _tsbCopySelect.Bind(model.SetMouseMode, MouseMode.CopySelect);
      _tsbCopySelect.Bind(model, m => m.MouseModeButtonsVisible, (a, b) => a.Visible = b);

      _tsSep11.Bind(model, m => m.AnnotationButtonVisible, (btn, b) => btn.Visible = b);
      _tsbAnnotations.Bind(model, m => m.AnnotationButtonsAvailable, (btn, b) => btn.Enabled = b);
      _tsbAnnotations.Bind(model, m => m.AnnotationButtonVisible, (btn, b) => btn.Visible = b);
      annotationsDropdown.BindToModel(model);

      // Visibility and checked state come from the model value combined with isTouchSupported
      // through Utility.ToBool.
      _tsSep12.Bind(model, m => m.TouchModeButtonVisibility,
                    (s, v) => s.Visible = Utility.ToBool(v, isTouchSupported));
      _tsbTouchMode.Bind(model, m => m.TouchMode, (btn, mode) => btn.Checked = Utility.ToBool(mode, isTouchSupported));
      _tsbTouchMode.Bind(model, m => m.TouchModeButtonVisibility,
                    (btn, v) => btn.Visible = Utility.ToBool(v, isTouchSupported));
      // A lambda is passed instead of a fixed value, so the checked state is read when the command
      // runs, not when it is bound.
      _tsbTouchMode.Bind(model.SetTouchMode, () => Utility.ToTouchMode(_tsbTouchMode.Checked));

      _tsbTouchMode.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
    }

    public System.Collections.Generic.IEnumerable<ColorableElement> GetElements()
    {
      // Installs the shared renderer as a side effect, then returns the colorable parts of the
      // page box, the multi-page button and the zoom box.
      Renderer = ColorableToolStrip.Instance;
      return this.GetComponentElements(_tstbCurrent)
        .Concat(this.GetComponentElements(_tsbMultiPageMode))
        .Concat(this.GetComponentElements(CurrentZoomComboBox));
    }

    public System.Collections.Generic.IEnumerable<IColorableControl> GetChildControls()
    {
      // The strip reports no nested colorable controls.
      return Enumerable.Empty<IColorableControl>();
    }

    public Action<IColorableControl> ReApplyColors { get; set; }

    /// <summary>
    /// Read by the page-box bindings in BindToModel.
    /// </summary>
    private bool _disposed;
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      // Set whether or not disposing is true, and before the base class disposes the strip and its
      // items.
      _disposed = true;
      base.Dispose(disposing);
    }
  }
}
