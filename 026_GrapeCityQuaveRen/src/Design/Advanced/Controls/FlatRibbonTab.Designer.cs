namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
	partial class FlatRibbonTab
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlatRibbonTab));
			this.closeBtn = new ImageEnablingHoverButton();
			this.mainBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// closeBtn
			// 
			this.closeBtn.Active = false;
			this.closeBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.closeBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.closeBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.closeBtn, "closeBtn");
			this.closeBtn.ForeColor = System.Drawing.Color.Silver;
			this.closeBtn.HoverColor = System.Drawing.Color.Empty;
			this.closeBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.closeBtn.IsTextShown = false;
			this.closeBtn.Name = "closeBtn";
			this.closeBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.closeBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.closeBtn.UseVisualStyleBackColor = false;
			this.closeBtn.Click += new System.EventHandler(this.CloseBtn_Click);
			// 
			// mainBtn
			// 
			this.mainBtn.Active = false;
			this.mainBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.mainBtn.ActiveFontColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			resources.ApplyResources(this.mainBtn, "mainBtn");
			this.mainBtn.HoverColor = System.Drawing.Color.Empty;
			this.mainBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.mainBtn.IsTextShown = false;
			this.mainBtn.Name = "mainBtn";
			this.mainBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(166)))), ((int)(((byte)(154)))));
			this.mainBtn.NonActiveFontColor = System.Drawing.Color.WhiteSmoke;
			this.mainBtn.UseVisualStyleBackColor = false;
			this.mainBtn.Click += new System.EventHandler(this.ActivateTabClick);
			// 
			// FlatRibbonTab
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.closeBtn);
			this.Controls.Add(this.mainBtn);
			this.Name = "FlatRibbonTab";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton mainBtn;
		private ImageEnablingHoverButton closeBtn;
		private System.Windows.Forms.ToolTip toolTip;
	}
}
