/*
 * Edits the primary and secondary colours of material theme settings with two colour pickers.
 * SetSettings loads only C1MaterialThemeSettings and ignores null or any other type. GetSettings
 * builds a new C1MaterialThemeSettings from the pickers on each call. OK sets DialogResult.OK, and
 * Cancel works through its button's DialogResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1Themes.Design
{
	internal class ThemeSettingsForm : Form
	{
		private IContainer components;
		protected Button cancelButton;
		protected Button okButton;
		private Label primaryColorLabel;
		private ColorPickerControl primaryColorPicker;
		private ColorPickerControl secondaryColorPicker;
		private Label secondaryColorLabel;

		public ThemeSettingsForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Always returns the material settings type, whatever type was passed to SetSettings.
		/// </summary>
		public C1ThemeSettings GetSettings()
		{
			return new C1MaterialThemeSettings
			{
				PrimaryColor = primaryColorPicker.Color,
				SecondaryColor = secondaryColorPicker.Color
			};
		}

		public void SetSettings(C1ThemeSettings settings)
		{
			if (settings != null)
			{
				var materialSettings = settings as C1MaterialThemeSettings;
				if (materialSettings != null)
				{
					primaryColorPicker.Color = materialSettings.PrimaryColor;
					secondaryColorPicker.Color = materialSettings.SecondaryColor;
				}
			}
		}

		private void OnOkClick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.primaryColorLabel = new System.Windows.Forms.Label();
			this.primaryColorPicker = new ColorPickerControl();
			this.secondaryColorPicker = new ColorPickerControl();
			this.secondaryColorLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.primaryColorPicker)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.secondaryColorPicker)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btnCancel
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(240, 153);
			this.cancelButton.Name = "m_btnCancel";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_btnOK
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.Location = new System.Drawing.Point(159, 153);
			this.okButton.Name = "m_btnOK";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 7;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.OnOkClick);
			// 
			// label1
			// 
			this.primaryColorLabel.AutoSize = true;
			this.primaryColorLabel.Location = new System.Drawing.Point(12, 22);
			this.primaryColorLabel.Name = "label1";
			this.primaryColorLabel.Size = new System.Drawing.Size(67, 13);
			this.primaryColorLabel.TabIndex = 9;
			this.primaryColorLabel.Text = "Primary color";
			// 
			// c1ColorPicker1
			// 
			this.primaryColorPicker.AllowEmpty = false;
			this.primaryColorPicker.Color = System.Drawing.Color.Transparent;
			this.primaryColorPicker.ImagePadding = new System.Windows.Forms.Padding(0);
			this.primaryColorPicker.ImageTransparentColor = System.Drawing.Color.Empty;
			this.primaryColorPicker.Location = new System.Drawing.Point(115, 20);
			this.primaryColorPicker.Name = "c1ColorPicker1";
			this.primaryColorPicker.Size = new System.Drawing.Size(200, 18);
			this.primaryColorPicker.TabIndex = 10;
			this.primaryColorPicker.Tag = null;
			// 
			// c1ColorPicker2
			// 
			this.secondaryColorPicker.AllowEmpty = false;
			this.secondaryColorPicker.Color = System.Drawing.Color.Transparent;
			this.secondaryColorPicker.ImagePadding = new System.Windows.Forms.Padding(0);
			this.secondaryColorPicker.ImageTransparentColor = System.Drawing.Color.Empty;
			this.secondaryColorPicker.Location = new System.Drawing.Point(115, 54);
			this.secondaryColorPicker.Name = "c1ColorPicker2";
			this.secondaryColorPicker.Size = new System.Drawing.Size(200, 18);
			this.secondaryColorPicker.TabIndex = 12;
			this.secondaryColorPicker.Tag = null;
			// 
			// label2
			// 
			this.secondaryColorLabel.AutoSize = true;
			this.secondaryColorLabel.Location = new System.Drawing.Point(12, 56);
			this.secondaryColorLabel.Name = "label2";
			this.secondaryColorLabel.Size = new System.Drawing.Size(84, 13);
			this.secondaryColorLabel.TabIndex = 11;
			this.secondaryColorLabel.Text = "Secondary color";
			// 
			// ThemeSettingsForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(327, 188);
			this.Controls.Add(this.secondaryColorPicker);
			this.Controls.Add(this.secondaryColorLabel);
			this.Controls.Add(this.primaryColorPicker);
			this.Controls.Add(this.primaryColorLabel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Name = "ThemeSettingsForm";
			this.Text = "C1Themes: Settings";
			((System.ComponentModel.ISupportInitialize)(this.primaryColorPicker)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.secondaryColorPicker)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
