/*
 * User control for choosing an image: the Open button loads a file into the picture box, and the
 * Clear button empties it. The Image property keeps the stored image and the picture box in step.
 * The control expects to sit inside a DropDownHost, whose owner parents the file dialog, and after
 * Open it closes the drop-down that contains it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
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

        public PicturePicker()
		{
			InitializeComponent();
		}

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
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

		/// <summary>
		/// Raised after every Open click, whether or not a new image was loaded, with null event
		/// arguments.
		/// </summary>
		public EventHandler Picked;
		private Image image = null;

		public System.Drawing.Image Image 
		{
			set 
			{
				image = value;
				pictureBox1.Image = value;
			}
			get 
			{
				return image;
			}
		}

		private void tbOpen_Click(object sender, System.EventArgs e)
		{
			DropDownHost host = this.Parent as DropDownHost;
			if (this.openFileDialog.ShowDialog(host.HostOwner) == DialogResult.OK)
			{
				// A file that cannot be read as an image keeps the current image.
				try
				{
					Image = Image.FromFile(this.openFileDialog.FileName);
				}
				catch (Exception)
				{
				}
			}
			if (Picked != null)
				Picked(this, null);

			// Closing the containing drop-down ends the pick once listeners have seen the result.
			if (this.Parent is System.Windows.Forms.ToolStripDropDown)
				((ToolStripDropDown)this.Parent).Close();
		}

		private void tbClear_Click(object sender, System.EventArgs e)
		{
			// Clearing only updates the picture; Picked is not raised.
			this.Image = null;
		}
	}
}
