/*
 * Provides three drop-down editors for a chart designer: an image picker, a picture-placement
 * picker and a style picker. The image picker loads a picture from a file or clears it. The
 * placement picker's buttons each carry a PicturePutStyle in their Tag. The style picker is a
 * ToolStripDropDown that hosts a StyleEditorControl and owner-draws the current style name. The
 * first two raise Picked when a choice is made and then close their parent drop-down if they sit
 * in one, while the third raises StyleChanged with the value StyleManager returns for the chosen
 * name.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using GrapeCity.QuaveRen.Chart.Graphics;
	using GrapeCity.QuaveRen.Chart.Styling;

	/// <summary>
	/// Shows the current picture in a bordered picture box; Clear empties it without raising
	/// Picked, and Open loads a file chosen through a dialog.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, Feature="renaming")]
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

		/// <summary>
		/// Picked is a public delegate field rather than an event, so code outside the class can
		/// assign or invoke it directly; it is raised with null event arguments.
		/// </summary>
		public EventHandler Picked;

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
				if(components != null)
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
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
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
			this.toolBar1.Items.AddRange(new ToolStripItem[] {
																 this.tbClear,
																 this.tbOpen,
																 this.tbSep1,
																 this.toolStripButton1});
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
			// toolStripButton1
			// 
			this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
			this.toolStripButton1.Name = "toolStripButton1";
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

		private System.Windows.Forms.ToolStripButton toolStripButton1;

		private System.Drawing.Image image;
		/// <summary>
		/// The setter keeps the field and the picture box in step and never raises Picked itself.
		/// </summary>
		public System.Drawing.Image Image 
		{
			get {return image;}
			set 
			{
				image = value;
				this.pictureBox1.Image = value;
			}
		}

		private void tbOpen_Click(object sender, EventArgs e)
		{
			DropDownHost host = this.Parent as DropDownHost;
			// The dialog is owned by the HostOwner of the parent DropDownHost, which is read
			// before the dialog opens.
			if (DialogResult.OK == this.openFileDialog.ShowDialog(host.HostOwner))
			{
				// A file that cannot be read as an image keeps the current image.
				try
				{
					this.Image = Image.FromFile(this.openFileDialog.FileName);
				}
				catch (Exception)
				{
				}
			}
			// Picked fires even when the dialog was cancelled or the file could not be loaded, so
			// handlers should read Image rather than assume it changed.
			if (this.Picked != null)
				this.Picked(this, null);
			if (Parent is ToolStripDropDown)
			{
				(Parent as ToolStripDropDown).Close();
			}
		}

		private void tbClear_Click(object sender, EventArgs e)
		{
			this.Image = null;
		}
	}

	[System.Reflection.Obfuscation(Exclude=true, Feature="renaming")]
	internal class PicturePutPicker : System.Windows.Forms.UserControl
	{
		private FlatButton buttonLeft;
		private FlatButton buttonRight;
		private System.Windows.Forms.Panel panel1;
		private FlatButton buttonTop;
		private FlatButton buttonBottom;
		private FlatButton buttonStretched;
		private FlatButton buttonTiled;
		private FlatButton buttonCentered;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;

		public event EventHandler Picked;

		/// <summary>
		/// Holds the last chosen placement; it stays Centered until a button is clicked.
		/// </summary>
		public PicturePutStyle PictureAlign = PicturePutStyle.Centered;

		public PicturePutPicker()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// button_Click copies these Tags into PictureAlign, so any new button needs a Tag here
			// and its Click wired to button_Click.
			this.buttonBottom.Tag = PicturePutStyle.Bottom;
			this.buttonTop.Tag = PicturePutStyle.Top;
			this.buttonLeft.Tag = PicturePutStyle.Left;
			this.buttonRight.Tag = PicturePutStyle.Right;
			this.buttonCentered.Tag = PicturePutStyle.Centered;
			this.buttonStretched.Tag = PicturePutStyle.Stretched;
			this.buttonTiled.Tag = PicturePutStyle.Tiled;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PicturePutPicker));
			this.buttonTop = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
			this.buttonBottom = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
			this.buttonLeft = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
			this.buttonRight = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
			this.buttonStretched = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
			this.buttonTiled = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
			this.buttonCentered = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonTop
			// 
			this.buttonTop.AccessibleDescription = resources.GetString("buttonTop.AccessibleDescription");
			this.buttonTop.AccessibleName = resources.GetString("buttonTop.AccessibleName");
			this.buttonTop.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonTop.Anchor")));
			this.buttonTop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonTop.BackgroundImage")));
			this.buttonTop.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonTop.Dock")));
			this.buttonTop.Enabled = ((bool)(resources.GetObject("buttonTop.Enabled")));
			this.buttonTop.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonTop.FlatStyle")));
			this.buttonTop.Font = ((System.Drawing.Font)(resources.GetObject("buttonTop.Font")));
			this.buttonTop.Image = ((System.Drawing.Image)(resources.GetObject("buttonTop.Image")));
			this.buttonTop.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonTop.ImageAlign")));
			this.buttonTop.ImageIndex = ((int)(resources.GetObject("buttonTop.ImageIndex")));
			this.buttonTop.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonTop.ImeMode")));
			this.buttonTop.Location = ((System.Drawing.Point)(resources.GetObject("buttonTop.Location")));
			this.buttonTop.Name = "buttonTop";
			this.buttonTop.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonTop.RightToLeft")));
			this.buttonTop.Size = ((System.Drawing.Size)(resources.GetObject("buttonTop.Size")));
			this.buttonTop.TabIndex = ((int)(resources.GetObject("buttonTop.TabIndex")));
			this.buttonTop.Text = resources.GetString("buttonTop.Text");
			this.buttonTop.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonTop.TextAlign")));
			this.toolTip1.SetToolTip(this.buttonTop, resources.GetString("buttonTop.ToolTip"));
			this.buttonTop.Visible = ((bool)(resources.GetObject("buttonTop.Visible")));
			this.buttonTop.Click += new System.EventHandler(this.button_Click);
			// 
			// buttonBottom
			// 
			this.buttonBottom.AccessibleDescription = resources.GetString("buttonBottom.AccessibleDescription");
			this.buttonBottom.AccessibleName = resources.GetString("buttonBottom.AccessibleName");
			this.buttonBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonBottom.Anchor")));
			this.buttonBottom.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonBottom.BackgroundImage")));
			this.buttonBottom.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonBottom.Dock")));
			this.buttonBottom.Enabled = ((bool)(resources.GetObject("buttonBottom.Enabled")));
			this.buttonBottom.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonBottom.FlatStyle")));
			this.buttonBottom.Font = ((System.Drawing.Font)(resources.GetObject("buttonBottom.Font")));
			this.buttonBottom.Image = ((System.Drawing.Image)(resources.GetObject("buttonBottom.Image")));
			this.buttonBottom.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonBottom.ImageAlign")));
			this.buttonBottom.ImageIndex = ((int)(resources.GetObject("buttonBottom.ImageIndex")));
			this.buttonBottom.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonBottom.ImeMode")));
			this.buttonBottom.Location = ((System.Drawing.Point)(resources.GetObject("buttonBottom.Location")));
			this.buttonBottom.Name = "buttonBottom";
			this.buttonBottom.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonBottom.RightToLeft")));
			this.buttonBottom.Size = ((System.Drawing.Size)(resources.GetObject("buttonBottom.Size")));
			this.buttonBottom.TabIndex = ((int)(resources.GetObject("buttonBottom.TabIndex")));
			this.buttonBottom.Text = resources.GetString("buttonBottom.Text");
			this.buttonBottom.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonBottom.TextAlign")));
			this.toolTip1.SetToolTip(this.buttonBottom, resources.GetString("buttonBottom.ToolTip"));
			this.buttonBottom.Visible = ((bool)(resources.GetObject("buttonBottom.Visible")));
			this.buttonBottom.Click += new System.EventHandler(this.button_Click);
			// 
			// buttonLeft
			// 
			this.buttonLeft.AccessibleDescription = resources.GetString("buttonLeft.AccessibleDescription");
			this.buttonLeft.AccessibleName = resources.GetString("buttonLeft.AccessibleName");
			this.buttonLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonLeft.Anchor")));
			this.buttonLeft.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonLeft.BackgroundImage")));
			this.buttonLeft.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonLeft.Dock")));
			this.buttonLeft.Enabled = ((bool)(resources.GetObject("buttonLeft.Enabled")));
			this.buttonLeft.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonLeft.FlatStyle")));
			this.buttonLeft.Font = ((System.Drawing.Font)(resources.GetObject("buttonLeft.Font")));
			this.buttonLeft.Image = ((System.Drawing.Image)(resources.GetObject("buttonLeft.Image")));
			this.buttonLeft.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonLeft.ImageAlign")));
			this.buttonLeft.ImageIndex = ((int)(resources.GetObject("buttonLeft.ImageIndex")));
			this.buttonLeft.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonLeft.ImeMode")));
			this.buttonLeft.Location = ((System.Drawing.Point)(resources.GetObject("buttonLeft.Location")));
			this.buttonLeft.Name = "buttonLeft";
			this.buttonLeft.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonLeft.RightToLeft")));
			this.buttonLeft.Size = ((System.Drawing.Size)(resources.GetObject("buttonLeft.Size")));
			this.buttonLeft.TabIndex = ((int)(resources.GetObject("buttonLeft.TabIndex")));
			this.buttonLeft.Text = resources.GetString("buttonLeft.Text");
			this.buttonLeft.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonLeft.TextAlign")));
			this.toolTip1.SetToolTip(this.buttonLeft, resources.GetString("buttonLeft.ToolTip"));
			this.buttonLeft.Visible = ((bool)(resources.GetObject("buttonLeft.Visible")));
			this.buttonLeft.Click += new System.EventHandler(this.button_Click);
			// 
			// buttonRight
			// 
			this.buttonRight.AccessibleDescription = resources.GetString("buttonRight.AccessibleDescription");
			this.buttonRight.AccessibleName = resources.GetString("buttonRight.AccessibleName");
			this.buttonRight.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonRight.Anchor")));
			this.buttonRight.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonRight.BackgroundImage")));
			this.buttonRight.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonRight.Dock")));
			this.buttonRight.Enabled = ((bool)(resources.GetObject("buttonRight.Enabled")));
			this.buttonRight.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonRight.FlatStyle")));
			this.buttonRight.Font = ((System.Drawing.Font)(resources.GetObject("buttonRight.Font")));
			this.buttonRight.Image = ((System.Drawing.Image)(resources.GetObject("buttonRight.Image")));
			this.buttonRight.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonRight.ImageAlign")));
			this.buttonRight.ImageIndex = ((int)(resources.GetObject("buttonRight.ImageIndex")));
			this.buttonRight.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonRight.ImeMode")));
			this.buttonRight.Location = ((System.Drawing.Point)(resources.GetObject("buttonRight.Location")));
			this.buttonRight.Name = "buttonRight";
			this.buttonRight.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonRight.RightToLeft")));
			this.buttonRight.Size = ((System.Drawing.Size)(resources.GetObject("buttonRight.Size")));
			this.buttonRight.TabIndex = ((int)(resources.GetObject("buttonRight.TabIndex")));
			this.buttonRight.Text = resources.GetString("buttonRight.Text");
			this.buttonRight.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonRight.TextAlign")));
			this.toolTip1.SetToolTip(this.buttonRight, resources.GetString("buttonRight.ToolTip"));
			this.buttonRight.Visible = ((bool)(resources.GetObject("buttonRight.Visible")));
			this.buttonRight.Click += new System.EventHandler(this.button_Click);
			// 
			// buttonStretched
			// 
			this.buttonStretched.AccessibleDescription = resources.GetString("buttonStretched.AccessibleDescription");
			this.buttonStretched.AccessibleName = resources.GetString("buttonStretched.AccessibleName");
			this.buttonStretched.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonStretched.Anchor")));
			this.buttonStretched.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonStretched.BackgroundImage")));
			this.buttonStretched.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonStretched.Dock")));
			this.buttonStretched.Enabled = ((bool)(resources.GetObject("buttonStretched.Enabled")));
			this.buttonStretched.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonStretched.FlatStyle")));
			this.buttonStretched.Font = ((System.Drawing.Font)(resources.GetObject("buttonStretched.Font")));
			this.buttonStretched.Image = ((System.Drawing.Image)(resources.GetObject("buttonStretched.Image")));
			this.buttonStretched.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonStretched.ImageAlign")));
			this.buttonStretched.ImageIndex = ((int)(resources.GetObject("buttonStretched.ImageIndex")));
			this.buttonStretched.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonStretched.ImeMode")));
			this.buttonStretched.Location = ((System.Drawing.Point)(resources.GetObject("buttonStretched.Location")));
			this.buttonStretched.Name = "buttonStretched";
			this.buttonStretched.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonStretched.RightToLeft")));
			this.buttonStretched.Size = ((System.Drawing.Size)(resources.GetObject("buttonStretched.Size")));
			this.buttonStretched.TabIndex = ((int)(resources.GetObject("buttonStretched.TabIndex")));
			this.buttonStretched.Text = resources.GetString("buttonStretched.Text");
			this.buttonStretched.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonStretched.TextAlign")));
			this.toolTip1.SetToolTip(this.buttonStretched, resources.GetString("buttonStretched.ToolTip"));
			this.buttonStretched.Visible = ((bool)(resources.GetObject("buttonStretched.Visible")));
			this.buttonStretched.Click += new System.EventHandler(this.button_Click);
			// 
			// buttonTiled
			// 
			this.buttonTiled.AccessibleDescription = resources.GetString("buttonTiled.AccessibleDescription");
			this.buttonTiled.AccessibleName = resources.GetString("buttonTiled.AccessibleName");
			this.buttonTiled.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonTiled.Anchor")));
			this.buttonTiled.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonTiled.BackgroundImage")));
			this.buttonTiled.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonTiled.Dock")));
			this.buttonTiled.Enabled = ((bool)(resources.GetObject("buttonTiled.Enabled")));
			this.buttonTiled.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonTiled.FlatStyle")));
			this.buttonTiled.Font = ((System.Drawing.Font)(resources.GetObject("buttonTiled.Font")));
			this.buttonTiled.Image = ((System.Drawing.Image)(resources.GetObject("buttonTiled.Image")));
			this.buttonTiled.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonTiled.ImageAlign")));
			this.buttonTiled.ImageIndex = ((int)(resources.GetObject("buttonTiled.ImageIndex")));
			this.buttonTiled.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonTiled.ImeMode")));
			this.buttonTiled.Location = ((System.Drawing.Point)(resources.GetObject("buttonTiled.Location")));
			this.buttonTiled.Name = "buttonTiled";
			this.buttonTiled.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonTiled.RightToLeft")));
			this.buttonTiled.Size = ((System.Drawing.Size)(resources.GetObject("buttonTiled.Size")));
			this.buttonTiled.TabIndex = ((int)(resources.GetObject("buttonTiled.TabIndex")));
			this.buttonTiled.Text = resources.GetString("buttonTiled.Text");
			this.buttonTiled.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonTiled.TextAlign")));
			this.toolTip1.SetToolTip(this.buttonTiled, resources.GetString("buttonTiled.ToolTip"));
			this.buttonTiled.Visible = ((bool)(resources.GetObject("buttonTiled.Visible")));
			this.buttonTiled.Click += new System.EventHandler(this.button_Click);
			// 
			// buttonCentered
			// 
			this.buttonCentered.AccessibleDescription = resources.GetString("buttonCentered.AccessibleDescription");
			this.buttonCentered.AccessibleName = resources.GetString("buttonCentered.AccessibleName");
			this.buttonCentered.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCentered.Anchor")));
			this.buttonCentered.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonCentered.BackgroundImage")));
			this.buttonCentered.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonCentered.Dock")));
			this.buttonCentered.Enabled = ((bool)(resources.GetObject("buttonCentered.Enabled")));
			this.buttonCentered.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCentered.FlatStyle")));
			this.buttonCentered.Font = ((System.Drawing.Font)(resources.GetObject("buttonCentered.Font")));
			this.buttonCentered.Image = ((System.Drawing.Image)(resources.GetObject("buttonCentered.Image")));
			this.buttonCentered.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCentered.ImageAlign")));
			this.buttonCentered.ImageIndex = ((int)(resources.GetObject("buttonCentered.ImageIndex")));
			this.buttonCentered.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonCentered.ImeMode")));
			this.buttonCentered.Location = ((System.Drawing.Point)(resources.GetObject("buttonCentered.Location")));
			this.buttonCentered.Name = "buttonCentered";
			this.buttonCentered.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonCentered.RightToLeft")));
			this.buttonCentered.Size = ((System.Drawing.Size)(resources.GetObject("buttonCentered.Size")));
			this.buttonCentered.TabIndex = ((int)(resources.GetObject("buttonCentered.TabIndex")));
			this.buttonCentered.Text = resources.GetString("buttonCentered.Text");
			this.buttonCentered.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonCentered.TextAlign")));
			this.toolTip1.SetToolTip(this.buttonCentered, resources.GetString("buttonCentered.ToolTip"));
			this.buttonCentered.Visible = ((bool)(resources.GetObject("buttonCentered.Visible")));
			this.buttonCentered.Click += new System.EventHandler(this.button_Click);
			// 
			// panel1
			// 
			this.panel1.AccessibleDescription = resources.GetString("panel1.AccessibleDescription");
			this.panel1.AccessibleName = resources.GetString("panel1.AccessibleName");
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panel1.Anchor")));
			this.panel1.AutoScroll = ((bool)(resources.GetObject("panel1.AutoScroll")));
			this.panel1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panel1.AutoScrollMargin")));
			this.panel1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panel1.AutoScrollMinSize")));
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Controls.Add(this.buttonCentered);
			this.panel1.Controls.Add(this.buttonRight);
			this.panel1.Controls.Add(this.buttonLeft);
			this.panel1.Controls.Add(this.buttonBottom);
			this.panel1.Controls.Add(this.buttonTop);
			this.panel1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panel1.Dock")));
			this.panel1.Enabled = ((bool)(resources.GetObject("panel1.Enabled")));
			this.panel1.Font = ((System.Drawing.Font)(resources.GetObject("panel1.Font")));
			this.panel1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panel1.ImeMode")));
			this.panel1.Location = ((System.Drawing.Point)(resources.GetObject("panel1.Location")));
			this.panel1.Name = "panel1";
			this.panel1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panel1.RightToLeft")));
			this.panel1.Size = ((System.Drawing.Size)(resources.GetObject("panel1.Size")));
			this.panel1.TabIndex = ((int)(resources.GetObject("panel1.TabIndex")));
			this.panel1.Text = resources.GetString("panel1.Text");
			this.toolTip1.SetToolTip(this.panel1, resources.GetString("panel1.ToolTip"));
			this.panel1.Visible = ((bool)(resources.GetObject("panel1.Visible")));
			// 
			// PicturePutPicker
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.buttonTiled);
			this.Controls.Add(this.buttonStretched);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "PicturePutPicker";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Reads the placement from the clicked button's Tag, raises Picked, then closes the
		/// hosting drop-down.
		/// </summary>
		private void button_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.Button btn = sender as System.Windows.Forms.Button;
			this.PictureAlign = (PicturePutStyle) btn.Tag;
			if (this.Picked != null)
				this.Picked(this, null);
			if (Parent is ToolStripDropDown)
			{
				(Parent as ToolStripDropDown).Close();
			}
		}

	}

	/// <summary>
	/// Holds one StyleEditorControl at Items[0]; ObjectType and ObjectValue forward to it, and
	/// styleName is the name drawn on the button.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, Feature="renaming")]
	internal sealed class StylePickerToolBtn : ToolStripDropDown, IOwnerDrawButton
	{
		private Type objectType;
		private object objectValue;

		private StyleEditorControl control = new StyleEditorControl();
		public StyleChangeEvent StyleChanged;

		private string styleName = string.Empty;

		public StylePickerToolBtn()
		{
			control.BackColor = Color.AliceBlue;
			control.Size = new Size(132, 98);
			control.Value = styleName;
			control.ValueChanged += ctl_Picked;
			// The host has AutoSize off and takes the editor's size, so the drop-down opens at 132
			// by 98 pixels.
			Items.Add(new ToolStripControlHost(control) {AutoSize = false, Size = control.Size});
		}

		protected override void OnOpened(EventArgs e)
		{
			base.OnOpened (e);
			// Focus is moved to the editor after opening so that keyboard input reaches it.
			control.Focus();
		}

		public Type ObjectType
		{
			get
			{ 
				return this.objectType;
			}
			// ObjectType and ObjectValue reach the editor through Items[0], which the constructor
			// adds as the only item.
			set
			{
				this.objectType = value;
				((Items[0] as ToolStripControlHost).Control as StyleEditorControl).Type = value;
			}
		}

		public object ObjectValue
		{
			get { return ((Items[0] as ToolStripControlHost).Control as StyleEditorControl).ObjectValue; }
			set
			{ 
				objectValue = value;
				(((Items[0] as ToolStripControlHost).Control) as StyleEditorControl).ObjectValue = value;
			}
		}

		public object SelectedStyleTemplate
		{
			get { return GrapeCity.QuaveRen.Chart.Styling.StyleManager.GetValue(this.ObjectType, this.styleName); }
		}

		#region Implementation of IOwnerDrawButton
		/// <summary>
		/// Recomputes styleName from the stored objectValue, so it must be called after ObjectValue
		/// is set for Draw to show the new name.
		/// </summary>
		public void OnObjectChanged()
		{
			styleName = StyleManager.GetName(objectValue,null);
		}

		void IOwnerDrawButton.Draw(System.Drawing.Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			// These steps shrink the area by one pixel at top and bottom and move the left edge
			// three pixels left while keeping the right edge; for example, bounds (10,5,50,20)
			// become (7,6,53,18).
			bounds.Inflate(0, -1);
			bounds.Offset(-3, 0);
			bounds.Width += 3;
			g.FillRectangle(SystemBrushes.Window, bounds);
			StringFormat fmt = new StringFormat();
			fmt.Alignment = StringAlignment.Near;
			fmt.LineAlignment = StringAlignment.Center;
			fmt.FormatFlags = StringFormatFlags.NoWrap;
			g.DrawString(styleName, this.Font, SystemBrushes.ControlText, bounds, fmt);
			Rectangle frame = bounds;
			// The outline is drawn 12 pixels wider than the text area.
			frame.Width += 12;
			g.DrawRectangle(new Pen(SystemColors.Window), frame);
			if (!enabled)
			{
				DrawHelper.DrawDisabled(g, bounds);
			}
		}
		#endregion

		private void ctl_Picked(object sender, EventArgs e)
		{
			StyleEditorControl ctl = sender as StyleEditorControl;
			if (ctl != null)
			{
				this.styleName = ctl.Value;
				// Choosing "(custom)" in any letter case updates styleName but raises no
				// StyleChanged.
				if (this.StyleChanged != null && this.styleName.ToLower() != "(custom)")
				{
					this.StyleChanged(this, StyleManager.GetValue(this.ObjectType, this.styleName));
				}
			}
			// The drop-down closes after every value change, including "(custom)".
			if (ctl.Parent is ToolStripDropDown)
			{
				(ctl.Parent as ToolStripDropDown).Close();
			}
		}
	}
}
