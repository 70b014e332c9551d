/*
 * Context menu that offers three mouse modes, pan, copy select and snapshot, as flat items with
 * icons. BindToModel, called once a ToolbarViewModel exists, makes each item's check mark follow
 * the model's MouseMode and passes each item its own mode for SetMouseMode. Theming asks
 * GetElements for the items' colorable elements.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using Res = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
  internal class FlatMouseModeContextMenu : ContextMenuStrip, IMouseModeContextMenu, IColorableControl
  {
    private IContainer components;
    private FlatToolStripMenuItem tsbPanMode;
    private FlatToolStripMenuItem tsbCopySelect;
    private FlatToolStripMenuItem tsbSnapshot;

    public FlatMouseModeContextMenu()
    {
      InitializeComponent();
    }

    public void BindToModel(ToolbarViewModel model)
    {
      if (model == null) throw new ArgumentNullException(nameof(model));

      // Each item is checked only when the mode equals its own, so at most one of the three shows
      // a check at a time.
      tsbPanMode.Bind(model, m => m.MouseMode,
        (btn, mode) => btn.Checked = mode == MouseMode.Pan);
      tsbPanMode.Bind(model.SetMouseMode, MouseMode.Pan);

      tsbSnapshot.Bind(model, m => m.MouseMode,
        (btn, mode) => btn.Checked = mode == MouseMode.Snapshot);
      tsbSnapshot.Bind(model.SetMouseMode, MouseMode.Snapshot);

      tsbCopySelect.Bind(model, m => m.MouseMode,
        (btn, mode) => btn.Checked = mode == MouseMode.CopySelect);
      tsbCopySelect.Bind(model.SetMouseMode, MouseMode.CopySelect);

    }

    public IEnumerable<ColorableElement> GetElements()
    {
      // Calling this also swaps the menu's renderer for the shared ColorableToolStrip instance
      // before the items' elements are collected.
      Renderer = ColorableToolStrip.Instance;
      return tsbPanMode.GetComponentElements()
        .Concat(tsbCopySelect.GetComponentElements())
        .Concat(tsbSnapshot.GetComponentElements());
    }

    public IEnumerable<IColorableControl> GetChildControls() => Enumerable.Empty<IColorableControl>();
    public Action<IColorableControl> ReApplyColors { get; set; }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Each item gets its icon and font here, while text and other settings come from resources;
    /// images are scaled to 24 by 24.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new ComponentResourceManager(typeof(FlatMouseModeContextMenu));
      tsbPanMode = new FlatToolStripMenuItem();
      tsbCopySelect = new FlatToolStripMenuItem();
      tsbSnapshot = new FlatToolStripMenuItem();
      SuspendLayout();
      // 
      // tsbPanMode
      // 
      tsbPanMode.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
      tsbPanMode.Image = Res.CmdIcon_FlatMouseModePan;
      resources.ApplyResources(tsbPanMode, "tsbPanMode");
      tsbPanMode.Name = "tsbPanMode";
      tsbPanMode.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 204);
      // 
      // tsbCopySelect
      // 
      tsbCopySelect.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
      tsbCopySelect.Image = Res.CmdIcon_FlatMouseModeCopySelect;
      resources.ApplyResources(tsbCopySelect, "tsbCopySelect");
      tsbCopySelect.Name = "tsbCopySelect";
      tsbCopySelect.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 204);
      // 
      // tsbSnapshot
      // 
      tsbSnapshot.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
      tsbSnapshot.Image = Res.CmdIcon_FlatMouseModeSnapshot;
      resources.ApplyResources(tsbSnapshot, "tsbSnapshot");
      tsbSnapshot.Name = "tsbSnapshot";
      tsbSnapshot.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 204);
      // 
      // FlatMouseModeContextMenu
      // 
      Items.AddRange(new ToolStripItem[] { tsbPanMode, tsbCopySelect, tsbSnapshot });
      ImageScalingSize = new Size(24, 24);
      BackColor = Color.FromArgb(241, 241, 241);
      Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 204);
      ResumeLayout(false);
    }
  }
}
