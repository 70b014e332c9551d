/*
 * A toolstrip dropdown that hosts an AlphaLevelPicker and forwards its AlphaLevel. It also draws
 * its own button face as a checkerboard with a red square at the current alpha. The level starts
 * at 255, which is fully opaque.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Chart.Designer
{
  internal class AlphaToolBtn : ToolStripDropDown, IAppearance2
	{
    private AlphaLevelPicker control = new AlphaLevelPicker();

    public AlphaToolBtn()
    {
      this.AlphaLevel = 255;
      ToolStripControlHost host = new ToolStripControlHost(control);
      // The host stays hidden until Draw first runs and makes it visible.
      host.Visible = false;
      this.Items.Add(host);
    }

    public byte AlphaLevel
    {
      get { return control.AlphaLevel; }
      set { control.AlphaLevel = value; }
    }

    void IAppearance2.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
    {
      // Items[0] is the host added in the constructor.
      ToolStripControlHost host = Items[0] as ToolStripControlHost;
      host.Visible = true;
      // The swatch is inset by 6 px on the left, 4 px top and bottom, and 14 px on the right; for
      // example, bounds (0,0,40,22) give (6,4,20,14).
      Rectangle rc = new Rectangle(bounds.X + 6, bounds.Y + 4, bounds.Width - 20, bounds.Height - 8);
      using (Brush brush = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.White, Color.DarkGray))
      {
        g.FillRectangle(brush, rc);
        g.DrawRectangle(SystemPens.ControlText, rc);
      }

      using (Brush brush = new SolidBrush(Color.FromArgb(AlphaLevel, Color.Red)))
      {
        // The translucent red square is centred at half the swatch's width and height.
        rc.Inflate(-rc.Width / 4, -rc.Height / 4);
        g.FillRectangle(brush, rc);
      }
      // When the button is disabled, VSToolBarRenderer2003.DrawDisabled is drawn over the full
      // bounds after the swatch.
      if (!enabled) VSToolBarRenderer2003.DrawDisabled(g, bounds);
    }
  }
}
