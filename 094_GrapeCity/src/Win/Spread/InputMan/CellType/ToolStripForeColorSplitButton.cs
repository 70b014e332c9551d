using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
  /// <summary>
  /// The rich text tool bar's text colour button, the twin of ToolStripBackColorSplitButton over the default colour
  /// drop-down.
  /// </summary>
  [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.None)]
  [Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.ToolStripItemDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
  internal class ToolStripForeColorSplitButton : ToolStripSplitButton
  {
    private ToolStripColorDropDown _foreColorDropDown;
    private Color _buttonColor = Color.Empty;

    internal event ClickedEventHandler SelectedIndexChanged;

    public ToolStripForeColorSplitButton()
    {
      // The drop-down's top item is the default one (DefaultTopText over ColorPickerControl.DefaultTopColor).
      _foreColorDropDown = new ToolStripColorDropDown();
      base.DropDown = (ToolStripDropDown) _foreColorDropDown;
      RefreshToolBarIconColor(Color.Empty);
      _foreColorDropDown.PickerHost.SelectedIndexChanged += new ClickedEventHandler(PickerHost_SelectedIndexChanged);
    }

    protected override void Dispose(bool disposing)
    {
      // Unhooks the picker handler so the picker host no longer holds a reference to this button.
      if (disposing && _foreColorDropDown.PickerHost != null)
        _foreColorDropDown.PickerHost.SelectedIndexChanged -= new ClickedEventHandler(PickerHost_SelectedIndexChanged);
      base.Dispose(disposing);
    }

    /// <summary>
    /// Setting this only repaints the icon; it does not change the drop-down's selection.
    /// </summary>
    internal Color ButtonColor
    {
      get
      {
        return _buttonColor;
      }
      set
      {
        _buttonColor = value;
        RefreshToolBarIconColor(value);
      }
    }

    internal Color DropDownColor
    {
      get
      {
        return _foreColorDropDown.SelectedColor;
      }
      set
      {
        _foreColorDropDown.SelectedColor = value;
      }
    }

    internal int DropDownSelectedIndex
    {
      get
      {
        return _foreColorDropDown.SelectedIndex;
      }
      set
      {
        _foreColorDropDown.SelectedIndex = value;
      }
    }

    [Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof (UITypeEditor))]
    public override Image Image
    {
      get
      {
        return base.Image;
      }
      set
      {
        base.Image = value;
        // A new image has no strip yet, so the current button color is painted onto it again.
        RefreshToolBarIconColor(ButtonColor);
      }
    }

    private void PickerHost_SelectedIndexChanged(object sender, ClickedEventArgs e)
    {
      // The drop-down closes before ButtonColor is updated and listeners run, so handlers see the
      // drop-down already closed.
      base.DropDown.Close();
      // The picked color becomes the button color, which repaints the icon strip.
      ButtonColor = DropDownColor;
      if (SelectedIndexChanged == null)
        return;
      SelectedIndexChanged((object) this, e);
    }

    private void RefreshToolBarIconColor(Color color)
    {
      Image image = Image;
      if (image == null)
        return;
      // Draws straight into the current Image, so the strip covers its bottom rows 12 to 15 across
      // columns 0 to 15 of a 16-pixel icon.
      using (Graphics graphics = Graphics.FromImage(image))
      {
        if (color.IsEmpty)
        {
          // No color is shown as an empty outlined strip in the control color, so the icon never
          // keeps a previous pick's color.
          graphics.FillRectangle(SystemBrushes.Control, new Rectangle(0, 12, 16, 4));
          graphics.DrawRectangle(SystemPens.ControlDark, new Rectangle(0, 12, 15, 3));
        }
        else
        {
          using (SolidBrush solidBrush = new SolidBrush(color))
            graphics.FillRectangle((Brush) solidBrush, new Rectangle(0, 12, 16, 4));
        }
      }
    }
  }
}
