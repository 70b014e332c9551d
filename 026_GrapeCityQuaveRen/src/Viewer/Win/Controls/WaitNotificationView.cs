/*
 * A hidden, fill-docked control that shows the wait image centred on a white background. The
 * control starts invisible, so it appears only when shown.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  internal sealed class WaitNotificationView : Control
  {
    private readonly PictureBox _pictureBox;

    public WaitNotificationView()
    {
      SuspendLayout();
      Dock = DockStyle.Fill;
      
      _pictureBox = new PictureBox();
      _pictureBox.Image = Properties.Resources.WaitNotification;
      _pictureBox.BackColor = Color.White;
      // This sizes the picture box to the image before docking fills it to the parent.
      _pictureBox.Size = new Size(_pictureBox.Image.Width, _pictureBox.Image.Height);
      _pictureBox.TabStop = false;
      _pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
      _pictureBox.Dock = DockStyle.Fill;
      Controls.Add(_pictureBox);
      Name = "WaitNotificationView";
      Visible = false;
      ResumeLayout(false);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // This explicitly disposes the picture box that the constructor created.
        _pictureBox.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
