/*
 * Offers the pan, copy-select and snapshot mouse modes as context-menu items with icons and
 * localized resources. BindToModel ties each item to a ToolbarViewModel. The item's Checked state
 * follows the model's MouseMode, and the item is bound to SetMouseMode with its own mode as the
 * argument. GetElements supplies the three items for colouring and installs the shared colourable
 * renderer as a side effect.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    // The engine's own GrapeCity.QuaveRen.Resources would be found first.
    using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
    [Obfuscation(Feature = "renaming", Exclude = true)]
    internal class MouseModeContextMenu : ContextMenuStrip, IMouseModeContextMenu, IColorableControl
    {
        private IContainer components;
        private ToolStripMenuItem tsbPanMode;
        private ToolStripMenuItem tsbCopySelect;
        private ToolStripMenuItem tsbSnapshot;

        public MouseModeContextMenu()
        {
            InitializeComponent();
        }

        #region Model binding

        /// <summary>
        /// A null model throws. Each lambda checks only its own item when MouseMode equals that
        /// item's mode, so one MouseMode value leaves at most one item checked.
        /// </summary>
        public void BindToModel(ToolbarViewModel model)
        {
            if (model == null)
                throw new System.ArgumentNullException(nameof(model));

            this.tsbPanMode.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Pan);
            this.tsbPanMode.Bind(model.SetMouseMode, MouseMode.Pan);

            this.tsbSnapshot.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Snapshot);
            this.tsbSnapshot.Bind(model.SetMouseMode, MouseMode.Snapshot);

            this.tsbCopySelect.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.CopySelect);
            this.tsbCopySelect.Bind(model.SetMouseMode, MouseMode.CopySelect);
        }

        #endregion

        public IEnumerable<ColorableElement> GetElements()
        {
            // The menu switches to the shared colourable renderer the first time its elements are
            // requested, not at construction.
            this.Renderer = ColorableToolStrip.Instance;
            return tsbPanMode.GetComponentElements()
                .Concat(tsbCopySelect.GetComponentElements())
                .Concat(tsbSnapshot.GetComponentElements());
        }

        public IEnumerable<IColorableControl> GetChildControls()
        {
            // The items are ToolStripMenuItems rather than controls, so there are no child
            // controls to recolour.
            return Enumerable.Empty<IColorableControl>();
        }

        public System.Action<IColorableControl> ReApplyColors { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Images come straight from the viewer's resources, while text and other localizable
        /// properties come from the menu's resource file. Layout stays suspended until all three
        /// items are added.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MouseModeContextMenu));
            this.tsbPanMode = new ToolStripMenuItem();
            this.tsbCopySelect = new ToolStripMenuItem();
            this.tsbSnapshot = new ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // tsbPanMode
            // 
            this.tsbPanMode.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.tsbPanMode.Image = Resources.CmdIcon_MouseModePan;
            resources.ApplyResources(this.tsbPanMode, "tsbPanMode");
            this.tsbPanMode.Name = "tsbPanMode";
            // 
            // tsbCopySelect
            // 
            this.tsbCopySelect.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.tsbCopySelect.Image = Resources.CmdIcon_MouseModeCopySelect;
            resources.ApplyResources(this.tsbCopySelect, "tsbCopySelect");
            this.tsbCopySelect.Name = "tsbCopySelect";
            // 
            // tsbSnapshot
            // 
            this.tsbSnapshot.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.tsbSnapshot.Image = Resources.CmdIcon_MouseModeSnapshot;
            resources.ApplyResources(this.tsbSnapshot, "tsbSnapshot");
            this.tsbSnapshot.Name = "tsbSnapshot";
            // 
            // MouseModeContextMenu
            // 
            this.Items.AddRange(new ToolStripItem[] { this.tsbPanMode, this.tsbCopySelect, this.tsbSnapshot });
            this.ResumeLayout(false);
        }
    }
}
