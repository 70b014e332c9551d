/*
 * A user control with a toolbar and a picture box for choosing an image. Open loads a file picked
 * in an OpenFileDialog, and Clear removes the image. The Image property keeps the field and the
 * picture box showing the same value. After Open, the Picked delegate is called and the enclosing
 * drop-down is closed.
 */
namespace GrapeCity.QuaveRen.Chart.Designer
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  internal class PicturePicker : System.Windows.Forms.UserControl
  {
    private System.Windows.Forms.ToolStrip toolBar1;
    private System.Windows.Forms.ToolStripButton tbClear;
    private System.Windows.Forms.ImageList imageList1;
    private System.Windows.Forms.ToolStripButton tbOpen;
    private System.Windows.Forms.ToolStripSeparator tbSep1;
    private System.Windows.Forms.PictureBox pictureBox1;
    private OpenFileDialog openFileDialog;
    private System.ComponentModel.IContainer components;

    private Image image;
    /// <summary>
    /// A public delegate field, called with null EventArgs at the end of every Open click.
    /// </summary>
    public EventHandler Picked;
    private System.Windows.Forms.ToolStripButton toolStripButton1;

    public PicturePicker()
    {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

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
      this.toolBar1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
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

    public Image Image
    {
      get
      {
        return image;
      }
      set
      {
        image = value;
        pictureBox1.Image = value;
      }
    }

    private void tbOpen_Click(object sender, System.EventArgs e)
    {
      DropDownHost host = this.Parent as DropDownHost;
      // The dialog is owned by the parent's HostOwner, so this expects the control to sit in a
      // DropDownHost.
      DialogResult result = openFileDialog.ShowDialog(host.HostOwner);

      if (DialogResult.OK == result)
      {
        // create the image from the apppropriate source; a file that cannot be read keeps
        // the current image
        try
        {
          Image newImage = Image.FromFile(openFileDialog.FileName);
          Image = newImage;
        }
        catch (Exception)
        {
        }
      }
      // Picked is raised even when the dialog is cancelled or the file fails to load.
      if (null != Picked)
        Picked(this, null);

      // if we're in a dropdown control close it
      if (this.Parent is ToolStripDropDown)
        ((ToolStripDropDown)this.Parent).Close();
    }

    private void tbClear_Click(object sender, System.EventArgs e)
    {
      // Clearing neither raises Picked nor closes the drop-down.
      Image = null;
    }
  }
}
