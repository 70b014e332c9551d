using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews
{
    partial class WatermarkControl
    {
        private IContainer components = null;
        private GroupBox gbSettings;
        private NumericUpDown nudAngle;
        private ComboBox cbFontSize;
        private ComboBox cbFontName;
        private Label lblAngle;
        private Label lblColor;
        private Label lblSize;
        private Label lblFont;
        private TextBox tbText;
        private Label lblText;
        private ColorBox cbColor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WatermarkControl));
            this.gbSettings = new System.Windows.Forms.GroupBox();
            this.cbColor = new ColorBox(this.components);
            this.nudAngle = new System.Windows.Forms.NumericUpDown();
            this.cbFontSize = new System.Windows.Forms.ComboBox();
            this.cbFontName = new System.Windows.Forms.ComboBox();
            this.lblAngle = new System.Windows.Forms.Label();
            this.lblColor = new System.Windows.Forms.Label();
            this.lblSize = new System.Windows.Forms.Label();
            this.lblFont = new System.Windows.Forms.Label();
            this.tbText = new System.Windows.Forms.TextBox();
            this.lblText = new System.Windows.Forms.Label();
            this.gbSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudAngle)).BeginInit();
            this.SuspendLayout();
            this.gbSettings.Controls.Add(this.cbColor);
            this.gbSettings.Controls.Add(this.nudAngle);
            this.gbSettings.Controls.Add(this.cbFontSize);
            this.gbSettings.Controls.Add(this.cbFontName);
            this.gbSettings.Controls.Add(this.lblAngle);
            this.gbSettings.Controls.Add(this.lblColor);
            this.gbSettings.Controls.Add(this.lblSize);
            this.gbSettings.Controls.Add(this.lblFont);
            this.gbSettings.Controls.Add(this.tbText);
            this.gbSettings.Controls.Add(this.lblText);
            resources.ApplyResources(this.gbSettings, "gbSettings");
            this.gbSettings.Name = "gbSettings";
            this.gbSettings.TabStop = false;
            this.cbColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbColor.FormattingEnabled = true;
            resources.ApplyResources(this.cbColor, "cbColor");
            this.cbColor.Name = "cbColor";
            this.cbColor.SelectedColor = System.Drawing.Color.Empty;
            this.nudAngle.Increment = new decimal(new int[] {
            15,
            0,
            0,
            0});
            resources.ApplyResources(this.nudAngle, "nudAngle");
            this.nudAngle.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.nudAngle.Name = "nudAngle";
            this.cbFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFontSize.FormattingEnabled = true;
            resources.ApplyResources(this.cbFontSize, "cbFontSize");
            this.cbFontSize.Name = "cbFontSize";
            this.cbFontName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFontName.FormattingEnabled = true;
            resources.ApplyResources(this.cbFontName, "cbFontName");
            this.cbFontName.Name = "cbFontName";
            resources.ApplyResources(this.lblAngle, "lblAngle");
            this.lblAngle.Name = "lblAngle";
            resources.ApplyResources(this.lblColor, "lblColor");
            this.lblColor.Name = "lblColor";
            resources.ApplyResources(this.lblSize, "lblSize");
            this.lblSize.Name = "lblSize";
            resources.ApplyResources(this.lblFont, "lblFont");
            this.lblFont.Name = "lblFont";
            resources.ApplyResources(this.tbText, "tbText");
            this.tbText.Name = "tbText";
            resources.ApplyResources(this.lblText, "lblText");
            this.lblText.Name = "lblText";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbSettings);
            this.Name = "WatermarkControl";
            this.gbSettings.ResumeLayout(false);
            this.gbSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudAngle)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
