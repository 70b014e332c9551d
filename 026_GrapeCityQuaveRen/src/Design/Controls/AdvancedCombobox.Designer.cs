using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
    partial class AdvancedCombobox
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedCombobox));
            this.button = new AdvancedCombobox.AdvancedComboBoxButton();
            panel = new Panel();
            this.SuspendLayout();
            // 
            // button
            // 
            this.button.Active = false;
            this.button.ActiveColor = Color.Empty;
            this.button.ActiveFontColor = Color.Black;
            this.button.BackColor = Color.FromArgb(241, 241, 241);
            this.button.HoverColor = Color.FromArgb(216, 216, 216);
            this.button.Dock = DockStyle.Fill;
            this.button.Image = ((Image)(resources.GetObject("button.Image")));
            this.button.Text = " ";
            this.button.Location = new Point(0, 0);
            this.button.MinimumSize = new Size(50, 20);
            this.button.Name = "button";
            this.button.NonActiveColor = Color.Empty;
            this.button.NonActiveFontColor = Color.Black;
            this.button.Size = new Size(120, 40);
            this.button.TabIndex = 0;
            this.button.UseVisualStyleBackColor = false;
            this.button.Click += new System.EventHandler(this.button1_Click);
            // 
            // AdvancedCombobox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.button);
            this.Name = "AdvancedCombobox";
            this.Size = new Size(120, 40);
            this.ResumeLayout(false);

        }

        #endregion

        private AdvancedComboBoxButton button;
        private Panel panel;
    }
}
