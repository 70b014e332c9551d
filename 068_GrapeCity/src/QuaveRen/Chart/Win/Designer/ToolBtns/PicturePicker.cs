/*
 * A user control for choosing a picture: a tool strip with Clear and Open buttons above a bordered
 * picture box, all laid out from resources. Setting Image keeps the field and the picture box in
 * step. Open shows a file dialog, loads the chosen file, raises Picked and closes the hosting
 * drop-down if there is one. Clear only empties the image and does not raise Picked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	////////////////////////////// PicturePicker //////////////////////////

	internal class PicturePicker : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ToolStrip toolBar1;
		private System.Windows.Forms.ToolStripButton tbClear;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolStripButton tbOpen;
		private System.Windows.Forms.ToolStripSeparator tbSep1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.ComponentModel.IContainer components;

		// Called when picture has been picked
		public EventHandler Picked;

		private Image image;
		
		public PicturePicker()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                // The components container owns imageList1, so disposing it releases the image
                // list.
                components?.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PicturePicker));
			this.toolBar1 = new System.Windows.Forms.ToolStrip();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.tbClear = new System.Windows.Forms.ToolStripButton();
			this.tbOpen = new System.Windows.Forms.ToolStripButton();
			this.tbSep1 = new System.Windows.Forms.ToolStripSeparator();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.toolBar1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			this.AutoSize = true;
			// 
			// toolBar1
			// 
			this.toolBar1.ImageList = this.imageList1;
			resources.ApplyResources(this.toolBar1, "toolBar1");
			this.toolBar1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbClear,
            this.tbOpen,
            this.tbSep1});
			this.toolBar1.Name = "toolBar1";
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Lime;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			// 
			// tbClear
			// 
			resources.ApplyResources(this.tbClear, "tbClear");
			this.tbClear.Name = "tbClear";
			this.tbClear.Click += new System.EventHandler(this.tbClear_Click);
			// 
			// tbOpen
			// 
			resources.ApplyResources(this.tbOpen, "tbOpen");
			this.tbOpen.Name = "tbOpen";
			this.tbOpen.Click += new System.EventHandler(this.tbOpen_Click);
			// 
			// tbSep1
			// 
			this.tbSep1.Name = "tbSep1";
			resources.ApplyResources(this.tbSep1, "tbSep1");
			// 
			// pictureBox1
			// 
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// openFileDialog
			// 
			resources.ApplyResources(this.openFileDialog, "openFileDialog");
			// 
			// PicturePicker
			// 
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.toolBar1);
			this.Name = "PicturePicker";
			resources.ApplyResources(this, "$this");
			this.toolBar1.ResumeLayout(false);
			this.toolBar1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public Image Image 
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
				// The picture box shows the same Image instance that the getter returns.
				pictureBox1.Image = value;
			}
		}

		private void tbOpen_Click(object sender, System.EventArgs e)
		{
			DialogResult dialogResult = openFileDialog.ShowDialog();
			if (dialogResult == DialogResult.OK)
			{
				// Image.FromFile throws on a file it cannot read; the current image is then
				// kept.
				try
				{
					Image = Image.FromFile(openFileDialog.FileName);
				}
				catch (Exception)
				{
				}
			}
			// Raised with null args after every Open click, including when the dialog was
			// cancelled or the file failed to load.
			if (Picked != null)
				Picked(this, null);
			// Closes the hosting drop-down only when this control sits directly inside one.
			if (Parent is ToolStripDropDown)
				((ToolStripDropDown)Parent).Close();
		}
		private void tbClear_Click(object sender, System.EventArgs e)
		{
			// Goes through the setter so the picture box is cleared as well; Picked is not raised.
			Image = null;
		}
	}
}
