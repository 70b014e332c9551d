/*
 * A pop-up panel for choosing the viewer's page layout: single page, continuous, galley (single
 * page with the galley flag), or a multi-page grid. Clicking a layout button applies it to the
 * viewer, marks that button active and all others inactive, and invokes ClickAction. The
 * multi-page button instead enlarges the panel to reveal a GridSizeEditor. Choosing a grid in the
 * editor executes the toolbar's SetViewType command. Cancelling restores the current mode's
 * highlight and shrinks the panel. Each time the panel becomes visible, the highlight is re-synced
 * from the viewer's state.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  [Obfuscation(Feature = "renaming", Exclude = true)]
  internal class ViewModePopUpPanel : PopUpPanel
  {
    private Viewer _viewer;
    
    /// <summary>
    /// This action is invoked after a completed choice. Opening the grid editor does not invoke it.
    /// </summary>
    internal Action ClickAction;
    
    /// <summary>
    /// These are the panel heights without and with the grid editor shown.
    /// </summary>
    private const int MinimizedHeight = 160, MaximizedHeight = 320;

    private System.ComponentModel.IContainer components;
    private Panel backgroundPanel;
    private Panel editorPanel;
    private ToolHoverButton singlePageBtn;
    private ToolHoverButton continuousBtn;
    private ToolHoverButton galleyBtn;
    private ToolHoverButton multiPageBtn;
    private GridSizeEditor editor;

    public ViewModePopUpPanel(Viewer viewer)
    {
      InitializeComponent();
      this._viewer = viewer;

      singlePageBtn.blockClick = true;
      continuousBtn.blockClick = true;
      galleyBtn.blockClick = true;
      multiPageBtn.blockClick = true;

      editor.GridSizeSelected += (sender, args) => InvokeGridSizeSelected(args);
      editor.GridSizeSelectionCancelled += (sender, args) => InvokeGridSizeCancelled(args);

      // The galley button is enabled only while the toolbar model's AllowGalleyMode is true.
      galleyBtn.Bind(_viewer.ViewModel.Toolbar, m => m.AllowGalleyMode, (btn, v) => btn.Enabled = v);
    }

    private void SinglePageViewSelected(object sender, EventArgs e)
    {
      SetViewMode(ViewType.SinglePage, isGalleyMode: false);
      ClickAction?.Invoke();
    }

    private void ContinuousViewSelected(object sender, EventArgs e)
    {
      SetViewMode(ViewType.Continuous, isGalleyMode: false);
      ClickAction?.Invoke();
    }

    private void GalleyModeSelected(object sender, EventArgs e)
    {
      SetViewMode(ViewType.SinglePage, isGalleyMode: true);
      ClickAction?.Invoke();
    }

    private void MultiPageViewSelected(object sender, EventArgs e)
    {
      // This only expands the panel. The view mode changes when the editor raises
      // GridSizeSelected.
      this.Height = MaximizedHeight;
      editor.Enabled = true;
      editor.Visible = true;
      editorPanel.Visible = true;
    }

    private void SetViewMode(ViewType viewMode, bool isGalleyMode)
    {
      if (_viewer != null)
      {
        _viewer.ViewType = viewMode;
        // GalleyMode ends up true only together with SinglePage, so continuous or multi-page modes
        // clear it.
        _viewer.GalleyMode = (viewMode == ViewType.SinglePage && isGalleyMode);
      }

      // The view type is read back from the viewer. In multi-page mode the editor shows the
      // current grid as columns by rows. Otherwise the editor is reset to 0 by 0.
      if (_viewer.ViewType == ViewType.MultiPage)
      {
        editor.SelectedSize = new Size(_viewer.MultiplePageCols, _viewer.MultiplePageRows);
      }
      else
      {
        editor.SelectedSize = new Size(0, 0);
      }

      HoverButton activeButton;
      // Galley is tested first because galley mode shares the SinglePage view type.
      if (isGalleyMode)
        activeButton = galleyBtn;
      else if (viewMode == ViewType.SinglePage)
        activeButton = singlePageBtn;
      else if (viewMode == ViewType.Continuous)
        activeButton = continuousBtn;
      else
        activeButton = multiPageBtn;
      
      activeButton.Active = true;

      // Toggle Active
      foreach (var control in backgroundPanel.Controls)
      {
        HoverButton loopBtn = control as HoverButton;
        if (loopBtn != null && loopBtn != activeButton)
        {
          loopBtn.Active = false;
        }
      }
    }

    private void InvokeGridSizeCancelled(EventArgs e)
    {
      // Re-applying the viewer's current mode restores the highlight that was active before the
      // editor was opened.
      SetViewMode(_viewer.ViewType, _viewer.GalleyMode);
      HideMultipageEditor();
    }

    private void InvokeGridSizeSelected(GridSizeEventArgs e)
    {
      // Galley is cleared before the multi-page view type is requested.
      _viewer.GalleyMode = false;
      _viewer.ViewModel.Toolbar.SetViewType.Execute(
        new ViewTypeParameters(ViewType.MultiPage, e.NewGridSize.Height, e.NewGridSize.Width));
      ClickAction?.Invoke();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      // This re-syncs the button highlight with the viewer every time the panel is shown.
      if (this.Visible)
        SetViewMode(_viewer.ViewType, _viewer.GalleyMode);
      base.OnVisibleChanged(e);
    }

    internal void HideMultipageEditor()
    {
      if (editorPanel.Visible)
      {
        editor.Visible = false;
        editor.Enabled = false;
        editorPanel.Visible = false;
      }
      // The height is reset even when the editor was already hidden.
      this.Height = MinimizedHeight;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewModePopUpPanel));
      this.backgroundPanel = new System.Windows.Forms.Panel();
      this.editorPanel = new System.Windows.Forms.Panel();
      this.editor = new GridSizeEditor();
      this.multiPageBtn = new ToolHoverButton();
      this.galleyBtn = new ToolHoverButton();
      this.continuousBtn = new ToolHoverButton();
      this.singlePageBtn = new ToolHoverButton();
      this.backgroundPanel.SuspendLayout();
      this.editorPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // backgroundPanel
      // 
      resources.ApplyResources(this.backgroundPanel, "backgroundPanel");
      this.backgroundPanel.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
      this.backgroundPanel.Controls.Add(this.editorPanel);
      this.backgroundPanel.Controls.Add(this.multiPageBtn);
      this.backgroundPanel.Controls.Add(this.galleyBtn);
      this.backgroundPanel.Controls.Add(this.continuousBtn);
      this.backgroundPanel.Controls.Add(this.singlePageBtn);
      this.backgroundPanel.Name = "backgroundPanel";
      // 
      // editorPanel
      // 
      this.editorPanel.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
      this.editorPanel.Controls.Add(this.editor);
      resources.ApplyResources(this.editorPanel, "editorPanel");
      this.editorPanel.Name = "editorPanel";
      // 
      // editor
      // 
      this.editor.CellSize = 30;
      this.editor.CellSpacing = 6;
      resources.ApplyResources(this.editor, "editor");
      this.editor.MaximumRange = new System.Drawing.Size(5, 4);
      this.editor.MinimumRange = new System.Drawing.Size(0, 0);
      this.editor.Name = "editor";
      this.editor.ReApplyColors = null;
      this.editor.SelectedSize = new System.Drawing.Size(0, 0);
      this.editor.VisibleRange = new System.Drawing.Size(5, 4);
      // 
      // multiPageBtn
      // 
      this.multiPageBtn.Active = false;
      this.multiPageBtn.ActiveColor = System.Drawing.Color.FromArgb(175, 175, 175);
      this.multiPageBtn.ActiveFontColor = System.Drawing.Color.Empty;
      resources.ApplyResources(this.multiPageBtn, "multiPageBtn");
      this.multiPageBtn.FlatAppearance.BorderSize = 0;
      this.multiPageBtn.HorizontalHotkeyTextOffset = 120;
      this.multiPageBtn.HorizontalTextOffset = 40;
      this.multiPageBtn.HotkeyText = "Ctrl+I";
      this.multiPageBtn.HoverColor = System.Drawing.Color.FromArgb(216, 216, 216);
      this.multiPageBtn.HoverFontColor = System.Drawing.Color.Empty;
      this.multiPageBtn.ImagePosition = new System.Drawing.Point(10, 7);
      this.multiPageBtn.ImageSize = new System.Drawing.Size(24, 24);
      this.multiPageBtn.IsTextShown = true;
      this.multiPageBtn.Name = "multiPageBtn";
      this.multiPageBtn.NonActiveColor = System.Drawing.Color.Empty;
      this.multiPageBtn.NonActiveFontColor = System.Drawing.Color.Empty;
      this.multiPageBtn.UseVisualStyleBackColor = true;
      this.multiPageBtn.Click += new System.EventHandler(this.MultiPageViewSelected);
      // 
      // galleyBtn
      // 
      this.galleyBtn.Active = false;
      this.galleyBtn.ActiveColor = System.Drawing.Color.FromArgb(175, 175, 175);
      this.galleyBtn.ActiveFontColor = System.Drawing.Color.Empty;
      resources.ApplyResources(this.galleyBtn, "galleyBtn");
      this.galleyBtn.FlatAppearance.BorderSize = 0;
      this.galleyBtn.HorizontalHotkeyTextOffset = 0;
      this.galleyBtn.HorizontalTextOffset = 40;
      this.galleyBtn.HotkeyText = null;
      this.galleyBtn.HoverColor = System.Drawing.Color.FromArgb(216, 216, 216);
      this.galleyBtn.HoverFontColor = System.Drawing.Color.Empty;
      this.galleyBtn.ImagePosition = new System.Drawing.Point(10, 7);
      this.galleyBtn.ImageSize = new System.Drawing.Size(24, 24);
      this.galleyBtn.IsTextShown = true;
      this.galleyBtn.Name = "galleyBtn";
      this.galleyBtn.NonActiveColor = System.Drawing.Color.Empty;
      this.galleyBtn.NonActiveFontColor = System.Drawing.Color.Empty;
      this.galleyBtn.UseVisualStyleBackColor = true;
      this.galleyBtn.Click += new System.EventHandler(this.GalleyModeSelected);
      // 
      // continuousBtn
      // 
      this.continuousBtn.Active = false;
      this.continuousBtn.ActiveColor = System.Drawing.Color.FromArgb(175, 175, 175);
      this.continuousBtn.ActiveFontColor = System.Drawing.Color.Empty;
      this.continuousBtn.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.continuousBtn, "continuousBtn");
      this.continuousBtn.FlatAppearance.BorderSize = 0;
      this.continuousBtn.HorizontalHotkeyTextOffset = 120;
      this.continuousBtn.HorizontalTextOffset = 40;
      this.continuousBtn.HotkeyText = "Ctrl+M";
      this.continuousBtn.HoverColor = System.Drawing.Color.FromArgb(216, 216, 216);
      this.continuousBtn.HoverFontColor = System.Drawing.Color.Empty;
      this.continuousBtn.ImagePosition = new System.Drawing.Point(10, 7);
      this.continuousBtn.ImageSize = new System.Drawing.Size(24, 24);
      this.continuousBtn.IsTextShown = true;
      this.continuousBtn.Name = "continuousBtn";
      this.continuousBtn.NonActiveColor = System.Drawing.Color.Empty;
      this.continuousBtn.NonActiveFontColor = System.Drawing.Color.Empty;
      this.continuousBtn.UseVisualStyleBackColor = false;
      this.continuousBtn.Click += new System.EventHandler(this.ContinuousViewSelected);
      // 
      // singlePageBtn
      // 
      this.singlePageBtn.Active = false;
      this.singlePageBtn.ActiveColor = System.Drawing.Color.FromArgb(175, 175, 175);
      this.singlePageBtn.ActiveFontColor = System.Drawing.Color.Empty;
      resources.ApplyResources(this.singlePageBtn, "singlePageBtn");
      this.singlePageBtn.FlatAppearance.BorderSize = 0;
      this.singlePageBtn.HorizontalHotkeyTextOffset = 120;
      this.singlePageBtn.HorizontalTextOffset = 40;
      this.singlePageBtn.HotkeyText = "Ctrl+S";
      this.singlePageBtn.HoverColor = System.Drawing.Color.FromArgb(216, 216, 216);
      this.singlePageBtn.HoverFontColor = System.Drawing.Color.Empty;
      this.singlePageBtn.ImagePosition = new System.Drawing.Point(10, 7);
      this.singlePageBtn.ImageSize = new System.Drawing.Size(24, 24);
      this.singlePageBtn.IsTextShown = true;
      this.singlePageBtn.Name = "singlePageBtn";
      this.singlePageBtn.NonActiveColor = System.Drawing.Color.Empty;
      this.singlePageBtn.NonActiveFontColor = System.Drawing.Color.Empty;
      this.singlePageBtn.UseVisualStyleBackColor = true;
      this.singlePageBtn.Click += new System.EventHandler(this.SinglePageViewSelected);
      // 
      // ViewModePopUpPanel
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
      this.Controls.Add(this.backgroundPanel);
      this.Name = "ViewModePopUpPanel";
      this.backgroundPanel.ResumeLayout(false);
      this.editorPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
