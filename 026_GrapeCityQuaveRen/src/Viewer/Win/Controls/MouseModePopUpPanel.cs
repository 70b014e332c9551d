/*
 * Hosts three flat buttons for choosing the pan, copy-select or snapshot mouse mode of a Viewer.
 * Each button's Active flag is bound to the toolbar view model's MouseMode. Clicking a button runs
 * the SetMouseMode command with that button's mode and then ClickAction. The buttons' own click
 * toggling is blocked, so their highlight changes only through the binding.
 */
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    // The engine's own GrapeCity.QuaveRen.Resources would be found first.
    using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
    [Obfuscation(Feature = "renaming", Exclude = true)]
    internal class MouseModePopUpPanel : PopUpPanel
    {
        private Viewer _viewer;
        /// <summary>
        /// Optional callback run after each mode command; when it is null, nothing further happens
        /// on click.
        /// </summary>
        internal System.Action ClickAction;
        private IContainer components;
        private Panel panel1;
        private ToolHoverButton snapshotModeBtn;
        private ToolHoverButton selectionModeBtn;
        private ToolHoverButton panModeBtn;
        
        public MouseModePopUpPanel(Viewer viewer)
        {
            _viewer = viewer;
            InitializeComponent();

            // With blockClick set, HoverButton skips its own toggle on click, so a second click on
            // the active button does not clear it. The bindings below alone decide which button
            // looks active.
            panModeBtn.blockClick = true;
            selectionModeBtn.blockClick = true;
            snapshotModeBtn.blockClick = true;

            panModeBtn.Bind(_viewer.ViewModel.Toolbar, m => m.MouseMode,
                (btn, mode) => btn.Active = mode == MouseMode.Pan);

            snapshotModeBtn.Bind(_viewer.ViewModel.Toolbar, m => m.MouseMode,
                (btn, mode) => btn.Active = mode == MouseMode.Snapshot);

            selectionModeBtn.Bind(_viewer.ViewModel.Toolbar, m => m.MouseMode,
                (btn, mode) => btn.Active = mode == MouseMode.CopySelect);
        }

        private void panModeBtn_Click(object sender, System.EventArgs e)
        {
            // The command runs before ClickAction, so any callback runs after the new mouse mode
            // has been requested.
            _viewer.ViewModel.Toolbar.SetMouseMode.Execute(MouseMode.Pan);
            ClickAction?.Invoke();
        }

        private void selectionModeBtn_Click(object sender, System.EventArgs e)
        {
            _viewer.ViewModel.Toolbar.SetMouseMode.Execute(MouseMode.CopySelect);
            ClickAction?.Invoke();
        }

        private void snapshotModeBtn_Click(object sender, System.EventArgs e)
        {
            _viewer.ViewModel.Toolbar.SetMouseMode.Execute(MouseMode.Snapshot);
            ClickAction?.Invoke();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three buttons share the same colours, text offset, image position and 24x24 image
        /// size. Text and placement come from the panel's resource file, and each Click handler is
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MouseModePopUpPanel));
            this.panel1 = new Panel();
            this.snapshotModeBtn = new ToolHoverButton();
            this.selectionModeBtn = new ToolHoverButton();
            this.panModeBtn = new ToolHoverButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = Color.FromArgb(241, 241, 241);
            this.panel1.Controls.Add(this.snapshotModeBtn);
            this.panel1.Controls.Add(this.selectionModeBtn);
            this.panel1.Controls.Add(this.panModeBtn);
            this.panel1.Name = "panel1";
            // 
            // snapshotModeBtn
            // 
            this.snapshotModeBtn.Active = false;
            this.snapshotModeBtn.Image = Resources.CmdIcon_FlatMouseModeSnapshot;
            this.snapshotModeBtn.ActiveColor = Color.FromArgb(175, 175, 175);
            this.snapshotModeBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.snapshotModeBtn, "snapshotModeBtn");
            this.snapshotModeBtn.FlatAppearance.BorderSize = 0;
            this.snapshotModeBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.snapshotModeBtn.IsTextShown = true;
            this.snapshotModeBtn.Name = "snapshotModeBtn";
            this.snapshotModeBtn.NonActiveColor = Color.Empty;
            this.snapshotModeBtn.NonActiveFontColor = Color.Empty;
            this.snapshotModeBtn.UseVisualStyleBackColor = true;
            this.snapshotModeBtn.HorizontalTextOffset = 40;
            this.snapshotModeBtn.ImagePosition = new Point(10, 7);
            this.snapshotModeBtn.ImageSize = new Size(24, 24);
            this.snapshotModeBtn.Click += new System.EventHandler(this.snapshotModeBtn_Click);
            // 
            // selectionModeBtn
            // 
            this.selectionModeBtn.Active = false;
            this.selectionModeBtn.Image = Resources.CmdIcon_FlatMouseModeCopySelect;
            this.selectionModeBtn.ActiveColor = Color.FromArgb(175, 175, 175);
            this.selectionModeBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.selectionModeBtn, "selectionModeBtn");
            this.selectionModeBtn.FlatAppearance.BorderSize = 0;
            this.selectionModeBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.selectionModeBtn.IsTextShown = true;
            this.selectionModeBtn.Name = "selectionModeBtn";
            this.selectionModeBtn.NonActiveColor = Color.Empty;
            this.selectionModeBtn.NonActiveFontColor = Color.Empty;
            this.selectionModeBtn.UseVisualStyleBackColor = true;
            this.selectionModeBtn.HorizontalTextOffset = 40;
            this.selectionModeBtn.ImagePosition = new Point(10, 7);
            this.selectionModeBtn.ImageSize = new Size(24, 24);
            this.selectionModeBtn.Click += new System.EventHandler(this.selectionModeBtn_Click);
            // 
            // panModeBtn
            // 
            this.panModeBtn.Active = false;
            this.panModeBtn.Image = Resources.CmdIcon_FlatMouseModePan;
            this.panModeBtn.ActiveColor = Color.FromArgb(175, 175, 175);
            this.panModeBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(this.panModeBtn, "panModeBtn");
            this.panModeBtn.FlatAppearance.BorderSize = 0;
            this.panModeBtn.HoverColor = Color.FromArgb(216, 216, 216);
            this.panModeBtn.IsTextShown = true;
            this.panModeBtn.Name = "panModeBtn";
            this.panModeBtn.NonActiveColor = Color.Empty;
            this.panModeBtn.NonActiveFontColor = Color.Empty;
            this.panModeBtn.UseVisualStyleBackColor = true;
            this.panModeBtn.HorizontalTextOffset = 40;
            this.panModeBtn.ImagePosition = new Point(10, 7);
            this.panModeBtn.ImageSize = new Size(24, 24);
            this.panModeBtn.Click += new System.EventHandler(this.panModeBtn_Click);
            // 
            // MouseModePopUpPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(224, 224, 224);
            this.Controls.Add(this.panel1);
            this.Name = "MouseModePopUpPanel";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
