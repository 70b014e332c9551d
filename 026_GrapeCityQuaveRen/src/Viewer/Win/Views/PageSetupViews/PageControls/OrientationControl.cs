/*
 * Offers a portrait or landscape choice as two radio buttons in one group box, and BindToModel
 * ties each button's checked state to its own model flag.
 */
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews;
using System.ComponentModel;
using System.Windows.Forms;


namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews.PageControls
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal class OrientationControl : UserControl
    {
        private IContainer components;
        private GroupBox gbOrientation;
        private RadioButton rbPortrait;
        private RadioButton rbLandscape;

        public OrientationControl()
        {
            InitializeComponent();
        }

        public void BindToModel(GrapeCity.Viewer.Common.ViewModel.PageSetupViewModel model)
        {
            // The buttons are bound separately, to IsLandscape and IsPortrait, each through its
            // own RadioButtonAdapter. Because both buttons share a group box, checking one
            // unchecks the other.
            model.TwoWayBind(rbLandscape, m => m.IsLandscape, (m, v) => m.IsLandscape = v, new RadioButtonAdapter(rbLandscape));
            model.TwoWayBind(rbPortrait, m => m.IsPortrait, (m, v) => m.IsPortrait = v, new RadioButtonAdapter(rbPortrait));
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OrientationControl));
            gbOrientation = new GroupBox();
            rbLandscape = new RadioButton();
            rbPortrait = new RadioButton();
            gbOrientation.SuspendLayout();
            SuspendLayout();
            // 
            // gbOrientation
            // 
            gbOrientation.Controls.Add(rbLandscape);
            gbOrientation.Controls.Add(rbPortrait);
            resources.ApplyResources(gbOrientation, "gbOrientation");
            gbOrientation.Name = "gbOrientation";
            gbOrientation.TabStop = false;
            // 
            // rbLandscape
            // 
            resources.ApplyResources(rbLandscape, "rbLandscape");
            rbLandscape.Name = "rbLandscape";
            rbLandscape.TabStop = true;
            rbLandscape.UseVisualStyleBackColor = true;
            // 
            // rbPortrait
            // 
            resources.ApplyResources(rbPortrait, "rbPortrait");
            rbPortrait.Name = "rbPortrait";
            rbPortrait.TabStop = true;
            rbPortrait.UseVisualStyleBackColor = true;
            // 
            // OrientationControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(gbOrientation);
            Name = "OrientationControl";
            gbOrientation.ResumeLayout(false);
            gbOrientation.PerformLayout();
            ResumeLayout(false);
        }
    }
}
