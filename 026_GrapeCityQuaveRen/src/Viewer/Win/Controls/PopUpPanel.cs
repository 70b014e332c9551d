/*
 * A UserControl base for popup content that handles dialog keys. Alt+F4 hides the parent
 * container, Return clicks the focused button, and other keys get the default handling.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
  [ToolboxItem(false), EditorBrowsable(EditorBrowsableState.Never)]
  public class PopUpPanel : UserControl
  {
    public PopUpPanel()
    {
      InitializeComponent();
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // alt-f4 means close dialog
      if ((keyData & Keys.Alt) == Keys.Alt &&
        (keyData & Keys.F4) == Keys.F4)
      {
        // Hides the parent container rather than this panel; returning true marks the key as
        // handled.
        this.Parent.Hide();
        return true;
      }

      // enter clicks the active button
      if ((keyData & Keys.Return) == Keys.Return &&
        this.ActiveControl is Button)
      {
        (this.ActiveControl as Button).PerformClick();
        return true;
      }

      // other keys handled by parent
      return base.ProcessDialogKey(keyData);
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private IContainer components;

    private void InitializeComponent()
    {
      components = new Container();
      AutoScaleMode = AutoScaleMode.Font;
    }
  }
}
