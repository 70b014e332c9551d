/*
 * A context menu with three checkable items that choose the viewer's mouse mode: pan, copy-select
 * and snapshot. BindToModel ties each item both ways to a ToolbarViewModel. The check mark follows
 * MouseMode, and a click calls SetMouseMode with the item's mode. Since MouseMode holds one value,
 * at most one item is checked. GetElements installs the shared colorable renderer and hands the
 * three items to the theming code.
 */
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    internal partial class FlatMouseModeContextMenu : ContextMenuStrip, IMouseModeContextMenu, IColorableControl
    {
        public FlatMouseModeContextMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Throws ArgumentNullException for a null model. Each pair of Bind calls wires one mode:
        /// first the check state from MouseMode, then the click action.
        /// </summary>
        public void BindToModel(ToolbarViewModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }
            tsbPanMode.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Pan);
            tsbPanMode.Bind(model.SetMouseMode, MouseMode.Pan);

            tsbSnapshot.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Snapshot);
            tsbSnapshot.Bind(model.SetMouseMode, MouseMode.Snapshot);

            tsbCopySelect.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.CopySelect);
            tsbCopySelect.Bind(model.SetMouseMode, MouseMode.CopySelect);
        }

        /// <summary>
        /// The renderer is installed here, when theming asks for elements, not at construction;
        /// items are returned in menu order.
        /// </summary>
        public IEnumerable<ColorableElement> GetElements()
        {
            Renderer = ColorableToolStrip.Instance;
            return tsbPanMode.GetComponentElements()
                .Concat(tsbCopySelect.GetComponentElements())
                .Concat(tsbSnapshot.GetComponentElements());
        }

        /// <summary>
        /// Returns an empty set; the menu items are covered by GetElements.
        /// </summary>
        public IEnumerable<IColorableControl> GetChildControls() => new IColorableControl[0];

        public Action<IColorableControl> ReApplyColors { get; set; }

    }

    internal partial class FlatMouseModeContextMenu
    {
        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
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
            tsbPanMode.Image = Resources.CmdIcon_FlatMouseModePan;
            resources.ApplyResources(tsbPanMode, nameof(tsbPanMode));
            tsbPanMode.Name = nameof(tsbPanMode);
            tsbPanMode.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 204);
            // 
            // tsbCopySelect
            // 
            tsbCopySelect.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            tsbCopySelect.Image = Resources.CmdIcon_FlatMouseModeCopySelect;
            resources.ApplyResources(tsbCopySelect, nameof(tsbCopySelect));
            tsbCopySelect.Name = nameof(tsbCopySelect);
            tsbCopySelect.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 204);
            // 
            // tsbSnapshot
            // 
            tsbSnapshot.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            tsbSnapshot.Image = Resources.CmdIcon_FlatMouseModeSnapshot;
            resources.ApplyResources(tsbSnapshot, nameof(tsbSnapshot));
            tsbSnapshot.Name = nameof(tsbSnapshot);
            tsbSnapshot.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 204);
            // 
            // FlatMouseModeContextMenu
            // 
            Items.AddRange(new ToolStripItem[] { tsbPanMode, tsbCopySelect, tsbSnapshot});
            ImageScalingSize = new Size(24, 24);
            BackColor = Color.FromArgb(241, 241, 241);
            this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 204);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Created in InitializeComponent, each with its own icon and the same 9-point Segoe UI
        /// font as the menu.
        /// </summary>
        private FlatToolStripMenuItem tsbPanMode;
        private FlatToolStripMenuItem tsbCopySelect;
        private FlatToolStripMenuItem tsbSnapshot;
    }
}
