/*
 * A user control for choosing an alpha level from 0 to 255 with a trackbar, previewed as a
 * translucent red square over a checkerboard. No separate field holds the value: AlphaLevel reads
 * and writes the trackbar directly. Scrolling only repaints the preview. Releasing the mouse
 * raises Picked and then closes the enclosing ToolStripDropDown, if there is one.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Designer
{
  internal partial class AlphaLevelPicker : UserControl
	{
    public event EventHandler Picked;

    public byte AlphaLevel
    {
      // InitializeComponent sets Maximum to 255, so the value fits in a byte.
      get { return (byte)tbAlpha.Value; }
      set { tbAlpha.Value = value; }
    }

    public AlphaLevelPicker()
    {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      InitializeComponent();
      // This must run after InitializeComponent because the labels have to exist first; it
      // replaces their resource text with localized strings.
      LocalizeComponent();
    }

    private void LocalizeComponent()
    {
      this.label1.Text = Globalization.strings.AlphaLevelPicker_label1Text;
      this.label2.Text = Globalization.strings.AlphaLevelPicker_label2Text;
      this.label3.Text = Globalization.strings.AlphaLevelPicker_label3Text;
    }
	
    #region Vendor overrided methods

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

    #endregion

    private void panelSample_Paint(object sender, PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      Rectangle rc = panelSample.Bounds;
      // Bounds is given in parent coordinates, so the location is reset to draw in the panel's own
      // space from (0,0).
      rc.Location = Point.Empty;
      using (Brush brush = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.White, Color.DarkGray))
      {
        g.FillRectangle(brush, rc);
      }
      using (Brush brush = new SolidBrush(Color.FromArgb(AlphaLevel, Color.Red)))
      {
        // Each side shrinks by a quarter, which centres a half-size square; for example, an 80x40
        // panel gives a 40x20 rectangle at (20,10).
        rc.Inflate(-rc.Width / 4, -rc.Height / 4);
        g.FillRectangle(brush, rc);
      }
    }

    private void tbAlpha_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      // Picked fires on mouse release rather than on every Scroll, so listeners see only the final
      // value.
      if (Picked != null)
        Picked(this, null);

      ToolStripDropDown dd = Parent as ToolStripDropDown;
      if (dd != null) dd.Close();
    }

    private void tbAlpha_Scroll(object sender, EventArgs e)
    {
      // Painting reads AlphaLevel, so invalidating is enough to show the new value.
      panelSample.Invalidate();
    }
  }
}
