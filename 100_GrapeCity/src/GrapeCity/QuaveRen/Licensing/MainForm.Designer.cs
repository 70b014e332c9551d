using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Licensing
{
	partial class MainForm : Form
	{
		System.ComponentModel.IContainer components;
		Label lblWebKey;
		TextBox txtWebKey;
		Button btnCopyWebKey;
		Label lblDescription;
		TextBox txtWebConfig;
		Button btnCopyWebConfig;
		Label lblSerial;
		TextBox txtSerial;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.lblWebKey = new System.Windows.Forms.Label();
			this.txtWebKey = new System.Windows.Forms.TextBox();
			this.btnCopyWebKey = new System.Windows.Forms.Button();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtWebConfig = new System.Windows.Forms.TextBox();
			this.btnCopyWebConfig = new System.Windows.Forms.Button();
			this.lblSerial = new System.Windows.Forms.Label();
			this.txtSerial = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lblWebKey
			// 
			resources.ApplyResources(this.lblWebKey, "lblWebKey");
			this.lblWebKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblWebKey.Name = "lblWebKey";
			// 
			// txtWebKey
			// 
			resources.ApplyResources(this.txtWebKey, "txtWebKey");
			this.txtWebKey.Name = "txtWebKey";
			this.txtWebKey.ReadOnly = true;
			// 
			// btnCopyWebKey
			// 
			resources.ApplyResources(this.btnCopyWebKey, "btnCopyWebKey");
			this.btnCopyWebKey.Name = "btnCopyWebKey";
			this.btnCopyWebKey.UseVisualStyleBackColor = true;
			this.btnCopyWebKey.Click += new System.EventHandler(this.btnCopyWebKey_Click);
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblDescription.Name = "lblDescription";
			// 
			// txtWebConfig
			// 
			resources.ApplyResources(this.txtWebConfig, "txtWebConfig");
			this.txtWebConfig.Name = "txtWebConfig";
			this.txtWebConfig.ReadOnly = true;
			// 
			// btnCopyWebConfig
			// 
			resources.ApplyResources(this.btnCopyWebConfig, "btnCopyWebConfig");
			this.btnCopyWebConfig.Name = "btnCopyWebConfig";
			this.btnCopyWebConfig.UseVisualStyleBackColor = true;
			this.btnCopyWebConfig.Click += new System.EventHandler(this.btnCopyWebConfig_Click);
			// 
			// lblSerial
			// 
			resources.ApplyResources(this.lblSerial, "lblSerial");
			this.lblSerial.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblSerial.Name = "lblSerial";
			// 
			// txtSerial
			// 
			resources.ApplyResources(this.txtSerial, "txtSerial");
			this.txtSerial.Name = "txtSerial";
			this.txtSerial.ReadOnly = true;
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnCopyWebConfig);
			this.Controls.Add(this.txtWebConfig);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.btnCopyWebKey);
			this.Controls.Add(this.txtSerial);
			this.Controls.Add(this.lblSerial);
			this.Controls.Add(this.txtWebKey);
			this.Controls.Add(this.lblWebKey);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "MainForm";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
