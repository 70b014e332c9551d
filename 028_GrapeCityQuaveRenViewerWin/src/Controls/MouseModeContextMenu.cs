/*
 * A context menu with three mouse-mode items (pan, copy-select and snapshot) bound to a toolbar
 * view model, which also exposes its items for theme coloring. The Modern theme swaps in the
 * modern icons and gives each item a fixed DPI-scaled size. Each item is checked when the model's
 * mouse mode matches its own mode, and clicking it sets that mode on the model.
 */
using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Internal;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    internal partial class MouseModeContextMenu : ContextMenuStrip, IMouseModeContextMenu, IColorableControl
    {
        public MouseModeContextMenu(UITheme mode)
        {
            InitializeComponent();
            if (mode == UITheme.Modern)
            {
                this.tsbPanMode.Image = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModePan_modern;
                this.tsbSnapshot.Image = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeSnapshot_modern;
                this.tsbCopySelect.Image = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeCopySelect_modern;

                foreach (var ctr in Items.OfType<ToolStripMenuItem>())
                {
                    // AutoSize must be off, or the fixed size below would not hold. Each item is
                    // 210×32 at the base DPI and scales up at higher DPI.
                    ctr.AutoSize = false;
                    ctr.Size = new System.Drawing.Size(210, 32).ScaleToCurrentDpi();
                    ctr.ImageScaling = ToolStripItemImageScaling.None;
                    ctr.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    // ImageScaling is None, so the icon is rescaled here once for the current DPI.
                    ctr.Image = ctr.Image.ScaleToCurrentDpi(ctr.Image.Size);
                }
            }
            // Runs after the resource setup in InitializeComponent, so these localized strings
            // replace its text and tooltips.
            LocalizeComponent();
        }

        private void LocalizeComponent()
        {
            this.tsbCopySelect.ToolTipText = strings.MouseModeContextMenu_tsbCopySelectToolTipText;
            this.tsbCopySelect.Text = strings.MouseModeContextMenu_tsbCopySelectText;
            this.tsbPanMode.ToolTipText = strings.MouseModeContextMenu_tsbPanModeToolTipText;
            this.tsbPanMode.Text = strings.MouseModeContextMenu_tsbPanModeText;
            this.tsbSnapshot.ToolTipText = strings.MouseModeContextMenu_tsbSnapshotToolTipText;
            this.tsbSnapshot.Text = strings.MouseModeContextMenu_tsbSnapshotText;
        }

        public void BindToModel(ToolbarViewModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            // Each item gets two bindings: its check state follows the model's MouseMode, and a
            // click calls SetMouseMode with the item's own mode. The three items map to three
            // different modes, so at most one is checked.
            tsbPanMode.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Pan);
            tsbPanMode.Bind(model.SetMouseMode, MouseMode.Pan);
            tsbSnapshot.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Snapshot);
            tsbSnapshot.Bind(model.SetMouseMode, MouseMode.Snapshot);
            tsbCopySelect.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.CopySelect);
            tsbCopySelect.Bind(model.SetMouseMode, MouseMode.CopySelect);
        }

        public IEnumerable<ColorableElement> GetElements()
        {
            // Besides returning the elements, this switches the menu to the shared coloring
            // renderer.
            Renderer = ColorableToolStrip.Instance;
            return tsbPanMode.GetComponentElements().Concat(tsbCopySelect.GetComponentElements()).Concat(tsbSnapshot.GetComponentElements());
        }

        public IEnumerable<IColorableControl> GetChildControls()
        {
            // The menu holds only tool strip items, so it has no child controls to color.
            return Enumerable.Empty<IColorableControl>();
        }

        public Action<IColorableControl> ReApplyColors { get; set; }
    }
}
