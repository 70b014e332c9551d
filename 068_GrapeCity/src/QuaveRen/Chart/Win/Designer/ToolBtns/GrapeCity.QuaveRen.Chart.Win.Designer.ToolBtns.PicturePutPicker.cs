/*
 * Shows seven resource-laid-out buttons, each tagged in the constructor with a picture placement
 * style. Clicking one stores its style, raises Picked, and closes the parent if it is a
 * ToolStripDropDown.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;

  internal class PicturePutPicker : UserControl
  {
    private Controls.FlatButton buttonLeft;
    private Controls.FlatButton buttonRight;
    private Panel panel1;
    private Controls.FlatButton buttonTop;
    private Controls.FlatButton buttonBottom;
    private Controls.FlatButton buttonStretched;
    private Controls.FlatButton buttonTiled;
    private Controls.FlatButton buttonCentered;
    private ToolTip toolTip1;
    private IContainer components;

    public event EventHandler Picked;

    /// <summary>
    /// The last picked style. It stays Centered until a button is clicked.
    /// </summary>
    public Graphics.PicturePutStyle PictureAlign = Graphics.PicturePutStyle.Centered;

    public PicturePutPicker()
    {
      InitializeComponent();
      // button_Click casts each Tag back to PicturePutStyle, so every wired button needs one.
      buttonBottom.Tag = Graphics.PicturePutStyle.Bottom;
      buttonTop.Tag = Graphics.PicturePutStyle.Top;
      buttonLeft.Tag = Graphics.PicturePutStyle.Left;
      buttonRight.Tag = Graphics.PicturePutStyle.Right;
      buttonCentered.Tag = Graphics.PicturePutStyle.Centered;
      buttonStretched.Tag = Graphics.PicturePutStyle.Stretched;
      buttonTiled.Tag = Graphics.PicturePutStyle.Tiled;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new global::System.ComponentModel.Container();
      global::System.Resources.ResourceManager resources = new global::System.Resources.ResourceManager(typeof(global::GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.PicturePutPicker));
      this.buttonTop = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
      this.buttonBottom = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
      this.buttonLeft = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
      this.buttonRight = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
      this.buttonStretched = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
      this.buttonTiled = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
      this.buttonCentered = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
      this.panel1 = new global::System.Windows.Forms.Panel();
      this.toolTip1 = new global::System.Windows.Forms.ToolTip(this.components);
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonTop
      // 
      this.buttonTop.AccessibleDescription = resources.GetString("buttonTop.AccessibleDescription");
      this.buttonTop.AccessibleName = resources.GetString("buttonTop.AccessibleName");
      this.buttonTop.Anchor = ((global::System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonTop.Anchor")));
      this.buttonTop.BackgroundImage = ((global::System.Drawing.Image)(resources.GetObject("buttonTop.BackgroundImage")));
      this.buttonTop.Dock = ((global::System.Windows.Forms.DockStyle)(resources.GetObject("buttonTop.Dock")));
      this.buttonTop.Enabled = ((bool)(resources.GetObject("buttonTop.Enabled")));
      this.buttonTop.FlatStyle = ((global::System.Windows.Forms.FlatStyle)(resources.GetObject("buttonTop.FlatStyle")));
      this.buttonTop.Font = ((global::System.Drawing.Font)(resources.GetObject("buttonTop.Font")));
      this.buttonTop.Image = ((global::System.Drawing.Image)(resources.GetObject("buttonTop.Image")));
      this.buttonTop.ImageAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonTop.ImageAlign")));
      this.buttonTop.ImageIndex = ((int)(resources.GetObject("buttonTop.ImageIndex")));
      this.buttonTop.ImeMode = ((global::System.Windows.Forms.ImeMode)(resources.GetObject("buttonTop.ImeMode")));
      this.buttonTop.Location = ((global::System.Drawing.Point)(resources.GetObject("buttonTop.Location")));
      this.buttonTop.Name = "buttonTop";
      this.buttonTop.RightToLeft = ((global::System.Windows.Forms.RightToLeft)(resources.GetObject("buttonTop.RightToLeft")));
      this.buttonTop.Size = ((global::System.Drawing.Size)(resources.GetObject("buttonTop.Size")));
      this.buttonTop.TabIndex = ((int)(resources.GetObject("buttonTop.TabIndex")));
      this.buttonTop.Text = resources.GetString("buttonTop.Text");
      this.buttonTop.TextAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonTop.TextAlign")));
      this.toolTip1.SetToolTip(this.buttonTop, resources.GetString("buttonTop.ToolTip"));
      this.buttonTop.Visible = ((bool)(resources.GetObject("buttonTop.Visible")));
      this.buttonTop.Click += button_Click;
      // 
      // buttonBottom
      // 
      this.buttonBottom.AccessibleDescription = resources.GetString("buttonBottom.AccessibleDescription");
      this.buttonBottom.AccessibleName = resources.GetString("buttonBottom.AccessibleName");
      this.buttonBottom.Anchor = ((global::System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonBottom.Anchor")));
      this.buttonBottom.BackgroundImage = ((global::System.Drawing.Image)(resources.GetObject("buttonBottom.BackgroundImage")));
      this.buttonBottom.Dock = ((global::System.Windows.Forms.DockStyle)(resources.GetObject("buttonBottom.Dock")));
      this.buttonBottom.Enabled = ((bool)(resources.GetObject("buttonBottom.Enabled")));
      this.buttonBottom.FlatStyle = ((global::System.Windows.Forms.FlatStyle)(resources.GetObject("buttonBottom.FlatStyle")));
      this.buttonBottom.Font = ((global::System.Drawing.Font)(resources.GetObject("buttonBottom.Font")));
      this.buttonBottom.Image = ((global::System.Drawing.Image)(resources.GetObject("buttonBottom.Image")));
      this.buttonBottom.ImageAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonBottom.ImageAlign")));
      this.buttonBottom.ImageIndex = ((int)(resources.GetObject("buttonBottom.ImageIndex")));
      this.buttonBottom.ImeMode = ((global::System.Windows.Forms.ImeMode)(resources.GetObject("buttonBottom.ImeMode")));
      this.buttonBottom.Location = ((global::System.Drawing.Point)(resources.GetObject("buttonBottom.Location")));
      this.buttonBottom.Name = "buttonBottom";
      this.buttonBottom.RightToLeft = ((global::System.Windows.Forms.RightToLeft)(resources.GetObject("buttonBottom.RightToLeft")));
      this.buttonBottom.Size = ((global::System.Drawing.Size)(resources.GetObject("buttonBottom.Size")));
      this.buttonBottom.TabIndex = ((int)(resources.GetObject("buttonBottom.TabIndex")));
      this.buttonBottom.Text = resources.GetString("buttonBottom.Text");
      this.buttonBottom.TextAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonBottom.TextAlign")));
      this.toolTip1.SetToolTip(this.buttonBottom, resources.GetString("buttonBottom.ToolTip"));
      this.buttonBottom.Visible = ((bool)(resources.GetObject("buttonBottom.Visible")));
      this.buttonBottom.Click += button_Click;
      // 
      // buttonLeft
      // 
      this.buttonLeft.AccessibleDescription = resources.GetString("buttonLeft.AccessibleDescription");
      this.buttonLeft.AccessibleName = resources.GetString("buttonLeft.AccessibleName");
      this.buttonLeft.Anchor = ((global::System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonLeft.Anchor")));
      this.buttonLeft.BackgroundImage = ((global::System.Drawing.Image)(resources.GetObject("buttonLeft.BackgroundImage")));
      this.buttonLeft.Dock = ((global::System.Windows.Forms.DockStyle)(resources.GetObject("buttonLeft.Dock")));
      this.buttonLeft.Enabled = ((bool)(resources.GetObject("buttonLeft.Enabled")));
      this.buttonLeft.FlatStyle = ((global::System.Windows.Forms.FlatStyle)(resources.GetObject("buttonLeft.FlatStyle")));
      this.buttonLeft.Font = ((global::System.Drawing.Font)(resources.GetObject("buttonLeft.Font")));
      this.buttonLeft.Image = ((global::System.Drawing.Image)(resources.GetObject("buttonLeft.Image")));
      this.buttonLeft.ImageAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonLeft.ImageAlign")));
      this.buttonLeft.ImageIndex = ((int)(resources.GetObject("buttonLeft.ImageIndex")));
      this.buttonLeft.ImeMode = ((global::System.Windows.Forms.ImeMode)(resources.GetObject("buttonLeft.ImeMode")));
      this.buttonLeft.Location = ((global::System.Drawing.Point)(resources.GetObject("buttonLeft.Location")));
      this.buttonLeft.Name = "buttonLeft";
      this.buttonLeft.RightToLeft = ((global::System.Windows.Forms.RightToLeft)(resources.GetObject("buttonLeft.RightToLeft")));
      this.buttonLeft.Size = ((global::System.Drawing.Size)(resources.GetObject("buttonLeft.Size")));
      this.buttonLeft.TabIndex = ((int)(resources.GetObject("buttonLeft.TabIndex")));
      this.buttonLeft.Text = resources.GetString("buttonLeft.Text");
      this.buttonLeft.TextAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonLeft.TextAlign")));
      this.toolTip1.SetToolTip(this.buttonLeft, resources.GetString("buttonLeft.ToolTip"));
      this.buttonLeft.Visible = ((bool)(resources.GetObject("buttonLeft.Visible")));
      this.buttonLeft.Click += button_Click;
      // 
      // buttonRight
      // 
      this.buttonRight.AccessibleDescription = resources.GetString("buttonRight.AccessibleDescription");
      this.buttonRight.AccessibleName = resources.GetString("buttonRight.AccessibleName");
      this.buttonRight.Anchor = ((global::System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonRight.Anchor")));
      this.buttonRight.BackgroundImage = ((global::System.Drawing.Image)(resources.GetObject("buttonRight.BackgroundImage")));
      this.buttonRight.Dock = ((global::System.Windows.Forms.DockStyle)(resources.GetObject("buttonRight.Dock")));
      this.buttonRight.Enabled = ((bool)(resources.GetObject("buttonRight.Enabled")));
      this.buttonRight.FlatStyle = ((global::System.Windows.Forms.FlatStyle)(resources.GetObject("buttonRight.FlatStyle")));
      this.buttonRight.Font = ((global::System.Drawing.Font)(resources.GetObject("buttonRight.Font")));
      this.buttonRight.Image = ((global::System.Drawing.Image)(resources.GetObject("buttonRight.Image")));
      this.buttonRight.ImageAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonRight.ImageAlign")));
      this.buttonRight.ImageIndex = ((int)(resources.GetObject("buttonRight.ImageIndex")));
      this.buttonRight.ImeMode = ((global::System.Windows.Forms.ImeMode)(resources.GetObject("buttonRight.ImeMode")));
      this.buttonRight.Location = ((global::System.Drawing.Point)(resources.GetObject("buttonRight.Location")));
      this.buttonRight.Name = "buttonRight";
      this.buttonRight.RightToLeft = ((global::System.Windows.Forms.RightToLeft)(resources.GetObject("buttonRight.RightToLeft")));
      this.buttonRight.Size = ((global::System.Drawing.Size)(resources.GetObject("buttonRight.Size")));
      this.buttonRight.TabIndex = ((int)(resources.GetObject("buttonRight.TabIndex")));
      this.buttonRight.Text = resources.GetString("buttonRight.Text");
      this.buttonRight.TextAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonRight.TextAlign")));
      this.toolTip1.SetToolTip(this.buttonRight, resources.GetString("buttonRight.ToolTip"));
      this.buttonRight.Visible = ((bool)(resources.GetObject("buttonRight.Visible")));
      this.buttonRight.Click += button_Click;
      // 
      // buttonStretched
      // 
      this.buttonStretched.AccessibleDescription = resources.GetString("buttonStretched.AccessibleDescription");
      this.buttonStretched.AccessibleName = resources.GetString("buttonStretched.AccessibleName");
      this.buttonStretched.Anchor = ((global::System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonStretched.Anchor")));
      this.buttonStretched.BackgroundImage = ((global::System.Drawing.Image)(resources.GetObject("buttonStretched.BackgroundImage")));
      this.buttonStretched.Dock = ((global::System.Windows.Forms.DockStyle)(resources.GetObject("buttonStretched.Dock")));
      this.buttonStretched.Enabled = ((bool)(resources.GetObject("buttonStretched.Enabled")));
      this.buttonStretched.FlatStyle = ((global::System.Windows.Forms.FlatStyle)(resources.GetObject("buttonStretched.FlatStyle")));
      this.buttonStretched.Font = ((global::System.Drawing.Font)(resources.GetObject("buttonStretched.Font")));
      this.buttonStretched.Image = ((global::System.Drawing.Image)(resources.GetObject("buttonStretched.Image")));
      this.buttonStretched.ImageAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonStretched.ImageAlign")));
      this.buttonStretched.ImageIndex = ((int)(resources.GetObject("buttonStretched.ImageIndex")));
      this.buttonStretched.ImeMode = ((global::System.Windows.Forms.ImeMode)(resources.GetObject("buttonStretched.ImeMode")));
      this.buttonStretched.Location = ((global::System.Drawing.Point)(resources.GetObject("buttonStretched.Location")));
      this.buttonStretched.Name = "buttonStretched";
      this.buttonStretched.RightToLeft = ((global::System.Windows.Forms.RightToLeft)(resources.GetObject("buttonStretched.RightToLeft")));
      this.buttonStretched.Size = ((global::System.Drawing.Size)(resources.GetObject("buttonStretched.Size")));
      this.buttonStretched.TabIndex = ((int)(resources.GetObject("buttonStretched.TabIndex")));
      this.buttonStretched.Text = resources.GetString("buttonStretched.Text");
      this.buttonStretched.TextAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonStretched.TextAlign")));
      this.toolTip1.SetToolTip(this.buttonStretched, resources.GetString("buttonStretched.ToolTip"));
      this.buttonStretched.Visible = ((bool)(resources.GetObject("buttonStretched.Visible")));
      this.buttonStretched.Click += button_Click;
      // 
      // buttonTiled
      // 
      this.buttonTiled.AccessibleDescription = resources.GetString("buttonTiled.AccessibleDescription");
      this.buttonTiled.AccessibleName = resources.GetString("buttonTiled.AccessibleName");
      this.buttonTiled.Anchor = ((global::System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonTiled.Anchor")));
      this.buttonTiled.BackgroundImage = ((global::System.Drawing.Image)(resources.GetObject("buttonTiled.BackgroundImage")));
      this.buttonTiled.Dock = ((global::System.Windows.Forms.DockStyle)(resources.GetObject("buttonTiled.Dock")));
      this.buttonTiled.Enabled = ((bool)(resources.GetObject("buttonTiled.Enabled")));
      this.buttonTiled.FlatStyle = ((global::System.Windows.Forms.FlatStyle)(resources.GetObject("buttonTiled.FlatStyle")));
      this.buttonTiled.Font = ((global::System.Drawing.Font)(resources.GetObject("buttonTiled.Font")));
      this.buttonTiled.Image = ((global::System.Drawing.Image)(resources.GetObject("buttonTiled.Image")));
      this.buttonTiled.ImageAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonTiled.ImageAlign")));
      this.buttonTiled.ImageIndex = ((int)(resources.GetObject("buttonTiled.ImageIndex")));
      this.buttonTiled.ImeMode = ((global::System.Windows.Forms.ImeMode)(resources.GetObject("buttonTiled.ImeMode")));
      this.buttonTiled.Location = ((global::System.Drawing.Point)(resources.GetObject("buttonTiled.Location")));
      this.buttonTiled.Name = "buttonTiled";
      this.buttonTiled.RightToLeft = ((global::System.Windows.Forms.RightToLeft)(resources.GetObject("buttonTiled.RightToLeft")));
      this.buttonTiled.Size = ((global::System.Drawing.Size)(resources.GetObject("buttonTiled.Size")));
      this.buttonTiled.TabIndex = ((int)(resources.GetObject("buttonTiled.TabIndex")));
      this.buttonTiled.Text = resources.GetString("buttonTiled.Text");
      this.buttonTiled.TextAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonTiled.TextAlign")));
      this.toolTip1.SetToolTip(this.buttonTiled, resources.GetString("buttonTiled.ToolTip"));
      this.buttonTiled.Visible = ((bool)(resources.GetObject("buttonTiled.Visible")));
      this.buttonTiled.Click += button_Click;
      // 
      // buttonCentered
      // 
      this.buttonCentered.AccessibleDescription = resources.GetString("buttonCentered.AccessibleDescription");
      this.buttonCentered.AccessibleName = resources.GetString("buttonCentered.AccessibleName");
      this.buttonCentered.Anchor = ((global::System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonCentered.Anchor")));
      this.buttonCentered.BackgroundImage = ((global::System.Drawing.Image)(resources.GetObject("buttonCentered.BackgroundImage")));
      this.buttonCentered.Dock = ((global::System.Windows.Forms.DockStyle)(resources.GetObject("buttonCentered.Dock")));
      this.buttonCentered.Enabled = ((bool)(resources.GetObject("buttonCentered.Enabled")));
      this.buttonCentered.FlatStyle = ((global::System.Windows.Forms.FlatStyle)(resources.GetObject("buttonCentered.FlatStyle")));
      this.buttonCentered.Font = ((global::System.Drawing.Font)(resources.GetObject("buttonCentered.Font")));
      this.buttonCentered.Image = ((global::System.Drawing.Image)(resources.GetObject("buttonCentered.Image")));
      this.buttonCentered.ImageAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonCentered.ImageAlign")));
      this.buttonCentered.ImageIndex = ((int)(resources.GetObject("buttonCentered.ImageIndex")));
      this.buttonCentered.ImeMode = ((global::System.Windows.Forms.ImeMode)(resources.GetObject("buttonCentered.ImeMode")));
      this.buttonCentered.Location = ((global::System.Drawing.Point)(resources.GetObject("buttonCentered.Location")));
      this.buttonCentered.Name = "buttonCentered";
      this.buttonCentered.RightToLeft = ((global::System.Windows.Forms.RightToLeft)(resources.GetObject("buttonCentered.RightToLeft")));
      this.buttonCentered.Size = ((global::System.Drawing.Size)(resources.GetObject("buttonCentered.Size")));
      this.buttonCentered.TabIndex = ((int)(resources.GetObject("buttonCentered.TabIndex")));
      this.buttonCentered.Text = resources.GetString("buttonCentered.Text");
      this.buttonCentered.TextAlign = ((global::System.Drawing.ContentAlignment)(resources.GetObject("buttonCentered.TextAlign")));
      this.toolTip1.SetToolTip(this.buttonCentered, resources.GetString("buttonCentered.ToolTip"));
      this.buttonCentered.Visible = ((bool)(resources.GetObject("buttonCentered.Visible")));
      this.buttonCentered.Click += button_Click;
      // 
      // panel1
      // 
      this.panel1.AccessibleDescription = resources.GetString("panel1.AccessibleDescription");
      this.panel1.AccessibleName = resources.GetString("panel1.AccessibleName");
      this.panel1.Anchor = ((global::System.Windows.Forms.AnchorStyles)(resources.GetObject("panel1.Anchor")));
      this.panel1.AutoScroll = ((bool)(resources.GetObject("panel1.AutoScroll")));
      this.panel1.AutoScrollMargin = ((global::System.Drawing.Size)(resources.GetObject("panel1.AutoScrollMargin")));
      this.panel1.AutoScrollMinSize = ((global::System.Drawing.Size)(resources.GetObject("panel1.AutoScrollMinSize")));
      this.panel1.BackgroundImage = ((global::System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
      this.panel1.Controls.Add(this.buttonCentered);
      this.panel1.Controls.Add(this.buttonRight);
      this.panel1.Controls.Add(this.buttonLeft);
      this.panel1.Controls.Add(this.buttonBottom);
      this.panel1.Controls.Add(this.buttonTop);
      this.panel1.Dock = ((global::System.Windows.Forms.DockStyle)(resources.GetObject("panel1.Dock")));
      this.panel1.Enabled = ((bool)(resources.GetObject("panel1.Enabled")));
      this.panel1.Font = ((global::System.Drawing.Font)(resources.GetObject("panel1.Font")));
      this.panel1.ImeMode = ((global::System.Windows.Forms.ImeMode)(resources.GetObject("panel1.ImeMode")));
      this.panel1.Location = ((global::System.Drawing.Point)(resources.GetObject("panel1.Location")));
      this.panel1.Name = "panel1";
      this.panel1.RightToLeft = ((global::System.Windows.Forms.RightToLeft)(resources.GetObject("panel1.RightToLeft")));
      this.panel1.Size = ((global::System.Drawing.Size)(resources.GetObject("panel1.Size")));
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
      this.AutoScrollMargin = ((global::System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
      this.AutoScrollMinSize = ((global::System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
      this.BackgroundImage = ((global::System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.buttonTiled);
      this.Controls.Add(this.buttonStretched);
      this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
      this.Font = ((global::System.Drawing.Font)(resources.GetObject("$this.Font")));
      this.ImeMode = ((global::System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
      this.Location = ((global::System.Drawing.Point)(resources.GetObject("$this.Location")));
      this.Name = "PicturePutPicker";
      this.RightToLeft = ((global::System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
      this.Size = ((global::System.Drawing.Size)(resources.GetObject("$this.Size")));
      this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private void button_Click(object sender, EventArgs e)
    {
      // Senders that are not Buttons are ignored.
      if (sender is Button button)
      {
        PictureAlign = (Graphics.PicturePutStyle)button.Tag;
        // The event args are null, so handlers should read PictureAlign.
        if (Picked != null)
          Picked(this, null);
        // This dismisses a drop-down host after a choice. Under any other parent, the picker stays
        // open.
        if (Parent is ToolStripDropDown)
          ((ToolStripDropDown)Parent).Close();
      }
    }
  }
}
