/*
 * A horizontal tool strip with three items for choosing the mouse mode: pan, copy-select and
 * snapshot. BindToModel must run after construction to connect the items to a ToolbarViewModel.
 * InitializeComponent builds the items with their icons and resource settings.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  [Obfuscation(Feature = "renaming", Exclude = true)]
  internal class TouchModeContextMenu : HorizontalToolStrip
  {
    private IContainer components;
    private HorizontalMenuItem tsbPanMode;
    private HorizontalMenuItem tsbCopySelect;
    private HorizontalMenuItem tsbSnapshot;

    public TouchModeContextMenu()
    {
      this.InitializeComponent();
    }
    public void BindToModel(ToolbarViewModel model)
    {
      if (model == null)
      {
        throw new ArgumentNullException(nameof (model));
      }
      // Each item gets two Bind calls. The first checks the item when MouseMode equals the item's
      // mode. The second passes SetMouseMode with that mode. The three compare against different
      // modes, so at most one item is checked at a time.
      this.tsbPanMode.Bind(model, (m => m.MouseMode), (btn, mode) => btn.Checked = mode == MouseMode.Pan);
      this.tsbPanMode.Bind(model.SetMouseMode, MouseMode.Pan);

      this.tsbSnapshot.Bind(model, (m => m.MouseMode), (btn, mode) => btn.Checked = mode == MouseMode.Snapshot);
      this.tsbSnapshot.Bind(model.SetMouseMode, MouseMode.Snapshot);

      this.tsbCopySelect.Bind(model, (m => m.MouseMode), (btn, mode) => btn.Checked = mode == MouseMode.CopySelect);
      this.tsbCopySelect.Bind(model.SetMouseMode, MouseMode.CopySelect);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TouchModeContextMenu));
      this.tsbPanMode = new GrapeCity.QuaveRen.Viewer.Win.Controls.HorizontalToolStrip.HorizontalMenuItem();
      this.tsbCopySelect = new GrapeCity.QuaveRen.Viewer.Win.Controls.HorizontalToolStrip.HorizontalMenuItem();
      this.tsbSnapshot = new GrapeCity.QuaveRen.Viewer.Win.Controls.HorizontalToolStrip.HorizontalMenuItem();
      this.SuspendLayout();
      // 
      // tsbPanMode
      // 
      this.tsbPanMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModePan_24px;
      resources.ApplyResources(this.tsbPanMode, "tsbPanMode");
      this.tsbPanMode.Name = "tsbPanMode";
      // 
      // tsbCopySelect
      // 
      this.tsbCopySelect.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeCopySelect_24px;
      resources.ApplyResources(this.tsbCopySelect, "tsbCopySelect");
      this.tsbCopySelect.Name = "tsbCopySelect";
      // 
      // tsbSnapshot
      // 
      this.tsbSnapshot.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeSnapshot_24px;
      resources.ApplyResources(this.tsbSnapshot, "tsbSnapshot");
      this.tsbSnapshot.Name = "tsbSnapshot";
      // 
      // TouchModeContextMenu
      // 
      this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbPanMode,
            this.tsbCopySelect,
            this.tsbSnapshot});
      this.ResumeLayout(false);
    }
  }
}
